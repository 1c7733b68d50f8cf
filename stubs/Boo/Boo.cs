// Stand-in for the Unity engine (Boo.Lang): the attribute and runtime namespace that converted UnityScript refers to.
namespace Boo.Lang {

public class DuckTypedAttribute : System.Attribute { }

}

namespace Boo.Lang.Runtime {

public static class RuntimeServices { }

}
