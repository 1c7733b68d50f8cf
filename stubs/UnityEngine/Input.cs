// Stand-in for the Unity engine (UnityEngine): Time, Screen, Input, Random and the iPhone settings.
using System.Collections.Generic;

namespace UnityEngine {

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android }
public enum iPhoneGeneration { Unknown, iPhone, iPhone3G, iPhone3GS, iPodTouch1Gen, iPodTouch2Gen, iPodTouch3Gen, iPad1Gen, iPhone4, iPodTouch4Gen, iPad2Gen, iPhone4S, iPad3Gen, iPhone5, iPodTouch5Gen, iPadMini1Gen }
public enum KeyCode {
	None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
	Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
	A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319
}

// Game time; advanced by Host.Frame.
public static class Time {
	static double t, real;
	public static float time => (float)t;
	public static float deltaTime { get; internal set; }
	public static float fixedDeltaTime { get; set; } = 0.02f;
	public static float realtimeSinceStartup => (float)real;
	public static float timeScale { get; set; } = 1;
	public static int frameCount { get; private set; }
	internal static void Reset() { t = real = 0; deltaTime = 1f / 30; timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0; }
	internal static void Advance(float frame) {
		deltaTime = frame * timeScale;
		t += deltaTime;
		real += frame;
		frameCount++;
	}
}

public static class Screen {
	/// <summary>
	/// The size stays at 480 by 320 unless code in this assembly sets it, whereas Unity reports the
	/// real display size.
	/// </summary>
	public static int width { get; internal set; } = 480;
	public static int height { get; internal set; } = 320;
}

public struct Touch {
	public int fingerId;
	public Vector2 position, deltaPosition;
	public TouchPhase phase;
	public int tapCount;
}

// Pointer and key state, set by the Host; only mouse button 0 exists.
public static class Input {
	internal static Touch? touch;
	internal static bool mouseHeld, mouseWas, mouseDown, mouseUp;
	internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysWere = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
	public static Vector3 mousePosition { get; internal set; }
	public static bool multiTouchEnabled { get; set; }
	/// <summary>
	/// multiTouchEnabled is only stored. touches never holds more than one touch here, whereas
	/// Unity reports every finger when it is set.
	/// </summary>
	public static Touch[] touches => touch.HasValue ? new[] { touch.Value } : new Touch[0];
	public static int touchCount => touch.HasValue ? 1 : 0;
	public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
	public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
	public static bool GetMouseButtonUp(int button) => button == 0 && mouseUp;
	public static bool GetKey(KeyCode key) => keys.Contains(key);
	public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

	internal static void Reset() {
		touch = null;
		mouseHeld = mouseWas = mouseDown = mouseUp = false;
		mousePosition = Vector3.zero;
		keys.Clear(); keysWere.Clear(); keysDown.Clear();
	}
	// The edges of this frame, against the state of the previous one.
	internal static void Advance() {
		mouseDown = mouseHeld && !mouseWas;
		mouseUp = !mouseHeld && mouseWas;
		mouseWas = mouseHeld;
		keysDown = new HashSet<KeyCode>(keys);
		keysDown.ExceptWith(keysWere);
		keysWere = new HashSet<KeyCode>(keys);
	}
}

// Repeatable randomness: Host.Reset reseeds it.
public static class Random {
	static System.Random rng = new System.Random(12345);
	static int _seed = 12345;
	public static int seed { get => _seed; set { _seed = value; rng = new System.Random(value); } }
	public static float value => (float)rng.NextDouble();
	public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
	public static float Range(float min, float max) => min + (max - min) * value;
}

public static class iPhoneSettings {
	public static iPhoneGeneration generation = iPhoneGeneration.iPhone4;
	public static bool screenCanDarken = true;
	public static string uniqueIdentifier = "0f1e2d3c4b5a69788796a5b4c3d2e1f00f1e2d3c";
}

public static class iPhoneKeyboard {
	public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
}

}
