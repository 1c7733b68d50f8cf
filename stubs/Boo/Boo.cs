// Stand-in for the Unity engine (Boo.Lang): the DuckTyped attribute that OverlayDisplay.GetCurState carries.
namespace Boo.Lang {

public class DuckTypedAttribute : System.Attribute { }

}
