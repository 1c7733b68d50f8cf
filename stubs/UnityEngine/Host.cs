// Stand-in for the Unity engine (UnityEngine): Host, the driver that runs the scene frame by frame for the example and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {

public static class Host {
	public static List<string> drawn = new List<string>(), logs = new List<string>(), sounds = new List<string>(), events = new List<string>();
	public static List<Exception> exceptions = new List<Exception>();
	public static string prefsFile;
	public static IReadOnlyList<GameObject> objects => scene.AsReadOnly();

	internal static List<GameObject> scene = new List<GameObject>();
	static HashSet<GameObject> everything = new HashSet<GameObject>();
	internal static List<(Object obj, float when)> pendingDestroy = new List<(Object, float)>();
	internal static bool loading = true;
	static readonly Queue<(string obj, string method, string arg)> messages = new Queue<(string, string, string)>();
	static double fixedTime;

	static Host() { Reset(); }

	public static void Reset(int width = 480, int height = 320) {
		foreach (var go in everything) {
			go.destroyed = true;
			foreach (var c in go.components) c.destroyed = true;
		}
		scene.Clear(); everything.Clear(); pendingDestroy.Clear();
		lock (messages) messages.Clear();
		Physics.pairs.Clear();
		drawn.Clear(); logs.Clear(); sounds.Clear(); events.Clear(); exceptions.Clear();
		Debug.callback = null;
		Resources.cache.Clear();
		Input.Reset();
		Screen.width = width; Screen.height = height;
		Time.Reset();
		fixedTime = 0;
		// A fixed seed in this stub makes runs repeat; Unity seeds its generator differently at
		// each start.
		Random.seed = 12345;
		PlayerPrefs.Load();
		loading = true;
	}

	// Ends scene loading: Awake and OnEnable for the components of every active object.
	public static void StartScene() {
		loading = false;
		for (int i = 0; i < scene.Count; i++)
			foreach (var c in scene[i].components.ToArray()) Wake(c);
	}

	public static GameObject NewPrefab(string name) => new GameObject(name, true);
	public static GameObject NewPrefab(string name, GameObject parent) {
		var go = new GameObject(name, true);
		go.transform.parent = parent.transform;
		return go;
	}

	public static void UnitySendMessage(string objectName, string method, string arg) {
		lock (messages) messages.Enqueue((objectName, method, arg));
	}

	public static void SetPointer(float x, float y, TouchPhase phase) {
		var pos = new Vector2(x, y);
		Input.touch = new Touch { fingerId = 0, position = pos, deltaPosition = Input.touch.HasValue ? pos - Input.touch.Value.position : Vector2.zero, phase = phase, tapCount = 1 };
		Input.mousePosition = new Vector3(x, y, 0);
		Input.mouseHeld = phase != TouchPhase.Ended && phase != TouchPhase.Canceled;
	}
	public static void ClearPointer() { Input.touch = null; Input.mouseHeld = false; }
	public static void SetKey(KeyCode key, bool held) { if (held) Input.keys.Add(key); else Input.keys.Remove(key); }

	public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

	public static void Frame() {
		List<(string obj, string method, string arg)> queued;
		lock (messages) { queued = new List<(string, string, string)>(messages); messages.Clear(); }
		foreach (var m in queued) {
			var go = GameObject.Find(m.obj);
			if (go is null) { Debug.LogError("UnitySendMessage: no object named " + m.obj); continue; }
			try { go.SendMessage(m.method, m.arg, SendMessageOptions.DontRequireReceiver); }
			catch (Exception e) { Report(e); }
		}

		// Each frame lasts exactly 1/30 s of game time here, while Unity's frame time follows the
		// real clock.
		Time.Advance(1f / 30);
		Input.Advance();
		ForEachLive(false, c => { c.started = true; Call(c, Hooks.Of(c).Start); });

		fixedTime += Time.deltaTime;
		while (fixedTime >= Time.fixedDeltaTime - 1e-6) {
			fixedTime -= Time.fixedDeltaTime;
			float dt = Time.deltaTime;
			Time.deltaTime = Time.fixedDeltaTime;
			ForEachLive(true, c => Call(c, Hooks.Of(c).FixedUpdate));
			Physics.Step(Time.fixedDeltaTime);
			Time.deltaTime = dt;
		}
		ForEachLive(true, c => Call(c, Hooks.Of(c).Update));
		ForEachLive(true, c => Call(c, Hooks.Of(c).LateUpdate));
		drawn.Clear();
		// OnGUI runs once per frame here, whereas Unity calls it once per GUI event, several times
		// a frame.
		ForEachLive(true, c => Call(c, Hooks.Of(c).OnGUI));
		DestroyDue();
	}

	// As the engine's delayed destroy: at the frame's end.
	static void DestroyDue() {
		var due = pendingDestroy.FindAll(p => p.when <= Time.time);
		pendingDestroy.RemoveAll(p => p.when <= Time.time);
		foreach (var p in due) {
			if (p.obj is GameObject go) DestroyTree(go);
			else if (p.obj is Component c) { if (!(c is Transform)) DestroyComponent(c); }
			else p.obj.destroyed = true;
		}
	}

	// Runs f on each enabled behaviour of the active scene objects that has (started) or has not (!started) had Start.
	static void ForEachLive(bool started, Action<Component> f) {
		foreach (var go in scene.ToArray())
			foreach (var c in go.components.ToArray())
				if (c is Behaviour b && b.enabled && c.awoken && c.started == started && !c.destroyed && go.activeSelf && !go.destroyed) f(c);
	}

	static void DestroyTree(GameObject go) {
		if (go.destroyed) return;
		go.transform._parent?.children.Remove(go.transform);
		foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
		foreach (var c in go.components.ToArray()) DestroyComponent(c);
		go.destroyed = true;
		scene.Remove(go);
		everything.Remove(go);
	}

	static void DestroyComponent(Component c) {
		if (c.destroyed) return;
		Sleep(c);
		if (c.awoken) Call(c, Hooks.Of(c).OnDestroy);
		c.destroyed = true;
		c.gameObject.components.Remove(c);
	}

	internal static void Register(GameObject go) {
		everything.Add(go);
		if (!go.prefab) scene.Add(go);
	}

	internal static void MakePrefab(GameObject go) {
		go.prefab = true;
		scene.Remove(go);
		foreach (Transform child in go.transform) MakePrefab(child.gameObject);
	}

	static bool Live(GameObject go) => !loading && !go.prefab && !go.destroyed && go.activeSelf;

	// Awake once, then OnEnable if it is an enabled behaviour, when its object is live.
	internal static void Wake(Component c) {
		if (c.destroyed || !Live(c.gameObject)) return;
		if (!c.awoken) { c.awoken = true; Call(c, Hooks.Of(c).Awake); }
		if (c is Behaviour b && b.enabled && !c.live && !c.destroyed && Live(c.gameObject)) { c.live = true; Call(c, Hooks.Of(c).OnEnable); }
	}

	internal static void Sleep(Component c) {
		if (!c.live) return;
		c.live = false;
		Call(c, Hooks.Of(c).OnDisable);
	}

	static void Call(Component c, MethodInfo m) {
		if (m is null) return;
		try { m.Invoke(c, null); }
		catch (TargetInvocationException e) { Report(e.InnerException); }
	}

	internal static void Report(Exception e) {
		lock (exceptions) exceptions.Add(e);
		Debug.LogError(e.ToString());
	}

	// Methods of that name with at most one parameter, most derived first; the type is null for none.
	static readonly Dictionary<(Type, string), (MethodInfo m, Type p)[]> methodCache = new Dictionary<(Type, string), (MethodInfo, Type)[]>();
	internal static (MethodInfo m, Type p)[] Methods(Type type, string name) {
		lock (methodCache) {
			if (methodCache.TryGetValue((type, name), out var found)) return found;
			var list = new List<(MethodInfo, Type)>();
			for (var t = type; t != null; t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters();
					if (ps.Length <= 1) list.Add((m, ps.Length == 0 ? null : ps[0].ParameterType));
				}
			return methodCache[(type, name)] = list.ToArray();
		}
	}

	// Calls the method named so on c, as SendMessage does; false when c has none. Exceptions propagate
	// unwrapped when rethrow is set, else they are reported.
	internal static bool Deliver(Component c, string method, object value, bool rethrow) {
		MethodInfo zero = null, one = null;
		foreach (var (m, p) in Methods(c.GetType(), method)) {
			if (p == null) zero ??= m;
			else if (one == null && (value == null || p.IsInstanceOfType(value))) one = m;
		}
		var pick = value == null ? zero ?? one : one ?? zero;
		if (pick == null) return false;
		try { pick.Invoke(c, pick == zero ? null : new[] { value }); }
		catch (TargetInvocationException e) {
			if (rethrow) ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			Report(e.InnerException);
		}
		return true;
	}

	// The lifecycle methods of a component type.
	sealed class Hooks {
		internal MethodInfo Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnDisable, OnDestroy;
		static readonly Dictionary<Type, Hooks> cache = new Dictionary<Type, Hooks>();
		internal static Hooks Of(Component c) {
			var t = c.GetType();
			if (cache.TryGetValue(t, out var h)) return h;
			MethodInfo Get(string name) => Array.Find(Methods(t, name), x => x.p == null).m;
			return cache[t] = new Hooks { Awake = Get("Awake"), OnEnable = Get("OnEnable"), Start = Get("Start"), Update = Get("Update"),
				FixedUpdate = Get("FixedUpdate"), LateUpdate = Get("LateUpdate"), OnGUI = Get("OnGUI"), OnDisable = Get("OnDisable"), OnDestroy = Get("OnDestroy") };
		}
	}

	// Instantiate: clones the object (with its children, for a GameObject or a Component) into the scene.
	internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation) {
		if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
		if (!(original is GameObject) && !(original is Component)) {
			var copy = original.ShallowCopy();
			copy.name = original.name + "(Clone)";
			return copy;
		}
		var root = original as GameObject ?? ((Component)original).gameObject;
		var map = new Dictionary<object, object>();
		var made = new List<GameObject>();
		var pairs = new List<(Component src, Component dst)>();
		var clone = CloneTree(root, null, map, made, pairs);
		clone.name = root.name + "(Clone)";
		clone.transform.localPosition = place ? position : root.transform.position;
		clone.transform.localRotation = place ? rotation : root.transform.rotation;
		foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
		foreach (var go in made) foreach (var c in go.components.ToArray()) Wake(c);
		return (Object)map[original];
	}

	static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> made, List<(Component, Component)> pairs) {
		var go = new GameObject(src.name);
		go.activeSelf = src.activeSelf;
		made.Add(go);
		map[src] = go;
		map[src.transform] = go.transform;
		var t = go.transform;
		t._parent = parent;
		parent?.children.Add(t);
		t.localPosition = src.transform.localPosition;
		t.localRotation = src.transform.localRotation;
		t.localScale = src.transform.localScale;
		foreach (var c in src.components) {
			if (c is Transform) continue;
			var d = go.Attach(c.GetType());
			if (c is Behaviour b) ((Behaviour)d)._enabled = b._enabled;
			map[c] = d;
			pairs.Add((c, d));
		}
		foreach (var child in src.transform.children) CloneTree(child.gameObject, t, map, made, pairs);
		return go;
	}

	static void CopyFields(Component src, Component dst, Dictionary<object, object> map) {
		// Copies every instance field, including private and non-serializable ones, unlike Unity's
		// Instantiate, which copies only serialized fields.
		for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (f.Name != nameof(Behaviour._enabled)) f.SetValue(dst, Remap(f.GetValue(src), map));
	}

	// Object references into the cloned tree point to the clones; collections are copied so clones share none.
	static object Remap(object v, Dictionary<object, object> map) {
		if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
		if (v is Array a) {
			var c = (Array)a.Clone();
			if (!a.GetType().GetElementType().IsValueType) for (int i = 0; i < c.Length; i++) c.SetValue(Remap(c.GetValue(i), map), i);
			return c;
		}
		if (v is UnityScript.Lang.Array ua) {
			var c = new UnityScript.Lang.Array();
			foreach (var x in ua) c.Add(Remap(x, map));
			return c;
		}
		if (v is IEnumerable && !(v is string)) {
			try { return Activator.CreateInstance(v.GetType(), v); } catch (Exception) { }
		}
		return v;
	}
}

}
