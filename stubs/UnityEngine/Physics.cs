// Stand-in for the Unity engine (UnityEngine): rigidbodies, box colliders, trigger/collision messages and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public class Rigidbody : Component {
	public Vector3 velocity;
	public bool useGravity = true, isKinematic;
}

// An axis-aligned box; a plain Collider is a unit box.
public class Collider : Component {
	public bool isTrigger, enabled = true;
	internal void Box(out Vector3 min, out Vector3 max) {
		Vector3 center = Vector3.zero, size = Vector3.one;
		if (this is BoxCollider b) { center = b.center; size = b.size; }
		Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(center, s);
		Vector3 half = Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))) / 2;
		min = c - half;
		max = c + half;
	}
}

public class BoxCollider : Collider {
	public Vector3 center, size = Vector3.one;
}

// What one side of a contact learns about the other.
public class Collision {
	public Collider collider;
	public Vector3 relativeVelocity;
	public GameObject gameObject => collider.gameObject;
	public Transform transform => collider.transform;
	public Rigidbody rigidbody => collider.rigidbody;
}

// Integrates bodies and reports box overlaps; nothing is pushed apart.
public static class Physics {
	public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	internal static Dictionary<(int, int), (Collider a, Collider b, bool trigger)> pairs = new Dictionary<(int, int), (Collider, Collider, bool)>();

	static List<Collider> Colliders() {
		var list = new List<Collider>();
		foreach (var go in Host.scene)
			if (go.activeSelf && !go.destroyed)
				foreach (var c in go.components) if (c is Collider col && col.enabled) list.Add(col);
		return list;
	}

	static bool Related(Transform a, Transform b) {
		for (var t = a._parent; t is not null; t = t._parent) if (ReferenceEquals(t, b)) return true;
		for (var t = b._parent; t is not null; t = t._parent) if (ReferenceEquals(t, a)) return true;
		return false;
	}

	internal static void Step(float dt) {
		foreach (var go in Host.scene.ToArray()) {
			var rb = go.activeSelf ? go.GetComponent<Rigidbody>() : null;
			if (rb is null || rb.isKinematic) continue;
			if (rb.useGravity) rb.velocity += gravity * dt;
			go.transform.position += rb.velocity * dt;
		}
		var cols = Colliders();
		var now = new Dictionary<(int, int), (Collider a, Collider b, bool trigger)>();
		for (int i = 0; i < cols.Count; i++)
			for (int j = i + 1; j < cols.Count; j++) {
				Collider a = cols[i], b = cols[j];
				if (ReferenceEquals(a.gameObject, b.gameObject) || Related(a.transform, b.transform)) continue;
				if (a.rigidbody is null && b.rigidbody is null || !Overlap(a, b)) continue;
				var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
				now[key] = (a, b, a.isTrigger || b.isTrigger);
			}
		foreach (var (key, p) in now) {
			// Pairs that stay touching get OnCollisionStay only. No OnTriggerStay is ever sent,
			// unlike Unity.
			if (pairs.ContainsKey(key)) { if (!p.trigger) Both(p.a, p.b, "OnCollisionStay", false); }
			else Both(p.a, p.b, p.trigger ? "OnTriggerEnter" : "OnCollisionEnter", p.trigger);
		}
		foreach (var (key, p) in pairs)
			if (!now.ContainsKey(key) && !p.a.destroyed && !p.b.destroyed) Both(p.a, p.b, p.trigger ? "OnTriggerExit" : "OnCollisionExit", p.trigger);
		// A body that a handler moved apart (a bounce) touches anew the next time.
		foreach (var key in new List<(int, int)>(now.Keys))
			if (!Overlap(now[key].a, now[key].b)) now.Remove(key);
		pairs = now;
	}

	static bool Overlap(Collider a, Collider b) {
		a.Box(out var amin, out var amax);
		b.Box(out var bmin, out var bmax);
		return !(amin.x >= bmax.x || bmin.x >= amax.x || amin.y >= bmax.y || bmin.y >= amax.y || amin.z >= bmax.z || bmin.z >= amax.z);
	}

	static void Both(Collider a, Collider b, string method, bool trigger) {
		Send(a, b, method, trigger);
		Send(b, a, method, trigger);
	}

	static void Send(Collider to, Collider other, string method, bool trigger) {
		var go = to.gameObject;
		if (!go.activeSelf || go.destroyed) return;
		object arg = other;
		if (!trigger) {
			Vector3 va = to.rigidbody is null ? Vector3.zero : to.rigidbody.velocity, vb = other.rigidbody is null ? Vector3.zero : other.rigidbody.velocity;
			arg = new Collision { collider = other, relativeVelocity = vb - va };
		}
		foreach (var c in go.components.ToArray()) Host.Deliver(c, method, arg, false);
	}

	public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, Mathf.Infinity);
	public static bool Raycast(Ray ray, out RaycastHit hit, float distance) {
		hit = default;
		float best = distance;
		Vector3 o = ray.origin, d = ray.direction.normalized;
		foreach (var col in Colliders()) {
			col.Box(out var min, out var max);
			// near starts at 0, so a ray whose origin lies inside a box hits it at distance 0,
			// whereas Unity's raycast does not report a collider that contains the origin.
			float near = 0, far = best;
			if (Slab(o.x, d.x, min.x, max.x, ref near, ref far) && Slab(o.y, d.y, min.y, max.y, ref near, ref far) && Slab(o.z, d.z, min.z, max.z, ref near, ref far)
					&& (hit.collider is null || near < best)) {
				best = near;
				hit = new RaycastHit { collider = col, distance = near, point = o + d * near };
			}
		}
		return hit.collider is not null;
	}

	static bool Slab(float o, float d, float min, float max, ref float near, ref float far) {
		if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
		float t1 = (min - o) / d, t2 = (max - o) / d;
		if (t1 > t2) (t1, t2) = (t2, t1);
		near = Math.Max(near, t1);
		far = Math.Min(far, t2);
		return near <= far;
	}
}

}
