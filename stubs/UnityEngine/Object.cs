// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

// Base of every engine object; a destroyed object compares equal to null.
public class Object {
	static int lastId;
	internal int id = ++lastId;
	internal bool destroyed;
	string _name;
	public virtual string name { get => _name; set => _name = value; }

	public static Object Instantiate(Object original) => Host.Clone(original, false, default, default);
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, true, position, rotation);
	public static void Destroy(Object obj) => Destroy(obj, 0);
	public static void Destroy(Object obj, float t) { if (obj) Host.pendingDestroy.Add((obj, Time.time + t)); }
	internal Object ShallowCopy() { var o = (Object)MemberwiseClone(); o.id = ++lastId; return o; }

	static bool IsNull(Object o) => o is null || o.destroyed;
	public static implicit operator bool(Object o) => !IsNull(o);
	public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
	public static bool operator !=(Object a, Object b) => !(a == b);
	public override bool Equals(object o) => ReferenceEquals(this, o);
	public override int GetHashCode() => id;
	public override string ToString() => name + " (" + GetType().FullName + ")";
}

// A scene object (or, when made by Host.NewPrefab, a prefab asset) holding components.
public sealed class GameObject : Object {
	internal readonly List<Component> components = new List<Component>();
	internal bool activeSelf = true, prefab;
	public Transform transform { get; private set; }

	public GameObject() : this("New Game Object") { }
	public GameObject(string name) : this(name, false) { }
	internal GameObject(string name, bool prefab) {
		this.name = name;
		this.prefab = prefab;
		Host.Register(this);
		transform = (Transform)Attach(typeof(Transform));
	}

	public bool active {
		get => activeSelf;
		set {
			if (activeSelf == value) return;
			activeSelf = value;
			foreach (var c in components.ToArray()) {
				if (value) Host.Wake(c);
				else Host.Sleep(c);
			}
		}
	}
	public void SetActiveRecursively(bool state) {
		active = state;
		foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
	}
	public Renderer renderer => GetComponent<Renderer>();
	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public Collider collider => GetComponent<Collider>();

	public Component GetComponent(Type type) {
		foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
		return null;
	}
	public T GetComponent<T>() where T : Component => GetComponent(typeof(T)) as T;
	internal Component Attach(Type type) {
		var c = (Component)Activator.CreateInstance(type, true);
		c.gameObject = this;
		components.Add(c);
		return c;
	}
	public Component AddComponent(Type type) {
		var c = Attach(type);
		Host.Wake(c);
		return c;
	}
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

	public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
	public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
	public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
	public void SendMessage(string method, object value, SendMessageOptions options) {
		if (!activeSelf || destroyed) return;
		bool received = false;
		foreach (var c in components.ToArray()) received |= Host.Deliver(c, method, value, true);
		if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
	}

	public static GameObject Find(string name) {
		foreach (var go in Host.scene) if (go.activeSelf && go.name == name) return go;
		return null;
	}
}

// A part of a GameObject.
public class Component : Object {
	internal bool awoken, live, started;
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public Rigidbody rigidbody => gameObject.rigidbody;
	public Renderer renderer => gameObject.renderer;
	public Collider collider => gameObject.collider;
	public override string name { get => gameObject.name; set => gameObject.name = value; }
	public Component GetComponent(Type type) => gameObject.GetComponent(type);
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	public void SendMessage(string method) => gameObject.SendMessage(method);
	public void SendMessage(string method, object value) => gameObject.SendMessage(method, value);
	public void SendMessage(string method, SendMessageOptions options) => gameObject.SendMessage(method, options);
	public void SendMessage(string method, object value, SendMessageOptions options) => gameObject.SendMessage(method, value, options);
}

// A component that can be switched on and off.
public class Behaviour : Component {
	internal bool _enabled = true;
	public bool enabled {
		get => _enabled;
		set {
			if (_enabled == value) return;
			_enabled = value;
			if (value) Host.Wake(this);
			else Host.Sleep(this);
		}
	}
}

// Base of the game's scripts; the lifecycle methods are found by name (see Host).
public class MonoBehaviour : Behaviour {
	public bool useGUILayout = true;
}

// Position, rotation and scale, and the parent/child tree. Rotation of parents is ignored for positions.
public class Transform : Component, IEnumerable {
	internal Transform _parent;
	internal readonly List<Transform> children = new List<Transform>();
	public Vector3 localPosition { get; set; }
	public Quaternion localRotation { get; set; } = Quaternion.identity;
	public Vector3 localScale { get; set; } = Vector3.one;

	public Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
	public Vector3 position {
		get => _parent is null ? localPosition : _parent.position + Vector3.Scale(localPosition, _parent.lossyScale);
		set {
			if (_parent is null) { localPosition = value; return; }
			Vector3 s = _parent.lossyScale, d = value - _parent.position;
			localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}
	}
	public Quaternion rotation {
		// The world rotation adds the parent's Euler angles to the local ones, where Unity
		// multiplies quaternions. The two agree only for turns about one shared axis.
		get => _parent is null ? localRotation : Quaternion.Euler(_parent.rotation.eulerAngles + localEulerAngles);
		set => localRotation = _parent is null ? value : Quaternion.Euler(value.eulerAngles - _parent.rotation.eulerAngles);
	}
	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

	public Transform parent {
		get => _parent;
		set {
			if (ReferenceEquals(value, _parent)) return;
			// Only the world position is kept across a reparent; local rotation and scale stay as
			// they were. Unity also keeps the world rotation and scale.
			Vector3 world = position;
			_parent?.children.Remove(this);
			_parent = value;
			value?.children.Add(this);
			position = world;
			if (value is not null && value.gameObject.prefab) Host.MakePrefab(gameObject);
		}
	}
	public Transform Find(string path) {
		Transform t = this;
		foreach (var part in path.Split('/')) {
			t = t.children.Find(c => c.gameObject.name == part);
			if (t is null) return null;
		}
		return t;
	}
	public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
}

}
