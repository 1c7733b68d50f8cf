// Stand-in for the Unity engine (UnityEngine): vectors, rotations, colours, rects, rays and Mathf.
using System;
using System.Globalization;

namespace UnityEngine {

// A 2D point or direction.
public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new Vector2(0, 0);
	public static Vector2 one => new Vector2(1, 1);
	public float sqrMagnitude => x * x + y * y;
	public float magnitude => (float)Math.Sqrt(sqrMagnitude);
	public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	public void Normalize() { this = normalized; }
	public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
	public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
	public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
	public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
	public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
	public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	public override bool Equals(object o) => o is Vector2 v && v.x == x && v.y == y;
	public override int GetHashCode() => HashCode.Combine(x, y);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
}

// A 3D point or direction.
public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 down => new Vector3(0, -1, 0);
	public static Vector3 left => new Vector3(-1, 0, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);
	public static Vector3 back => new Vector3(0, 0, -1);
	public float sqrMagnitude => x * x + y * y + z * z;
	public float magnitude => (float)Math.Sqrt(sqrMagnitude);
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	public void Normalize() { this = normalized; }
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	public static float Angle(Vector3 a, Vector3 b) {
		if (a.sqrMagnitude < 1e-10f || b.sqrMagnitude < 1e-10f) return 0;
		return (float)Math.Acos(Mathf.Clamp(Dot(a.normalized, b.normalized), -1, 1)) * Mathf.Rad2Deg;
	}
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public override bool Equals(object o) => o is Vector3 v && v.x == x && v.y == y && v.z == z;
	public override int GetHashCode() => HashCode.Combine(x, y, z);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
}

// A rotation, kept as Euler angles in degrees (each in 0..360).
public struct Quaternion {
	Vector3 euler;
	/// <summary>
	/// A default Quaternion here is the identity, since its Euler angles are all zero; in Unity
	/// default(Quaternion) has all four components zero and is not a valid rotation.
	/// </summary>
	public static Quaternion identity => new Quaternion();
	public static Quaternion Euler(float x, float y, float z) => new Quaternion { euler = new Vector3(Wrap(x), Wrap(y), Wrap(z)) };
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
	/// <summary>
	/// The getter gives back exactly the set angles, wrapped into 0..360. Unity derives them from
	/// the stored quaternion, so it can return a different triple for the same rotation.
	/// </summary>
	public Vector3 eulerAngles { get => euler; set => this = Euler(value); }
	static float Wrap(float a) { a %= 360; return a < 0 ? a + 360 : a; }
	/// <summary>
	/// Rotations are equal only when their wrapped angles match, so (180, 0, 180) and (0, 180, 0),
	/// which name the same orientation, compare unequal here, unlike Unity.
	/// </summary>
	public static bool operator ==(Quaternion a, Quaternion b) => a.euler == b.euler;
	public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
	public override bool Equals(object o) => o is Quaternion q && q.euler.Equals(euler);
	public override int GetHashCode() => euler.GetHashCode();
	public override string ToString() => "Euler" + euler;
}

// An RGBA colour with components in 0..1.
public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public Color(float r, float g, float b) : this(r, g, b, 1) { }
	public static Color white => new Color(1, 1, 1);
	public static Color clear => new Color(0, 0, 0, 0);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
}

// A screen or texture rectangle.
public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	public float xMin => x;
	public float yMin => y;
	public float xMax => x + width;
	public float yMax => y + height;
	public Vector2 center => new Vector2(x + width / 2, y + height / 2);
	public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
	public bool Contains(Vector3 p) => Contains(new Vector2(p.x, p.y));
	public static bool operator ==(Rect a, Rect b) => a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
	public static bool operator !=(Rect a, Rect b) => !(a == b);
	public override bool Equals(object o) => o is Rect r && r == this;
	public override int GetHashCode() => HashCode.Combine(x, y, width, height);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
}

public struct Ray {
	public Vector3 origin, direction;
	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
}

public struct RaycastHit {
	public Collider collider;
	public Vector3 point;
	public float distance;
	public Transform transform => collider is null ? null : collider.transform;
	public Rigidbody rigidbody => collider is null ? null : collider.rigidbody;
}

public static class Mathf {
	public const float PI = (float)Math.PI;
	public const float Infinity = float.PositiveInfinity;
	public const float Epsilon = float.Epsilon;
	public const float Deg2Rad = PI / 180f;
	public const float Rad2Deg = 180f / PI;
	public static float Min(float a, float b) => a < b ? a : b;
	public static int Min(int a, int b) => a < b ? a : b;
	public static float Max(float a, float b) => a > b ? a : b;
	public static int Max(int a, int b) => a > b ? a : b;
	public static float Abs(float f) => Math.Abs(f);
	public static int Abs(int i) => Math.Abs(i);
	public static float Sign(float f) => f >= 0 ? 1 : -1;
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
	public static float Clamp01(float v) => Clamp(v, 0, 1);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float Sqrt(float f) => (float)Math.Sqrt(f);
	public static float Sin(float f) => (float)Math.Sin(f);
	public static float Cos(float f) => (float)Math.Cos(f);
	public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
	public static float Pow(float f, float p) => (float)Math.Pow(f, p);
	public static float Floor(float f) => (float)Math.Floor(f);
	public static float Round(float f) => (float)Math.Round(f);
	public static int CeilToInt(float f) => (int)Math.Ceiling(f);
}

}
