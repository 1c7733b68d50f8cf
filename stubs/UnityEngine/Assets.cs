// Stand-in for the Unity engine (UnityEngine): camera, renderers, materials, textures, fonts, audio, GUI drawing and Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

// An orthographic camera (perspective is not modelled).
public class Camera : Behaviour {
	public bool orthographic = true;
	public float orthographicSize = 5;
	public float aspect => (float)Screen.width / Screen.height;
	/// <summary>
	/// Unity picks the enabled camera tagged MainCamera; this stub takes the first enabled camera
	/// on any active scene object and ignores tags.
	/// </summary>
	public static Camera main {
		get {
			foreach (var go in Host.scene)
				if (go.activeSelf && !go.destroyed && go.GetComponent<Camera>() is Camera cam && cam.enabled) return cam;
			return null;
		}
	}
	public Ray ScreenPointToRay(Vector3 p) {
		Vector3 c = transform.position;
		return new Ray(new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
			c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z), Vector3.forward);
	}
	public Vector3 WorldToScreenPoint(Vector3 w) {
		Vector3 c = transform.position;
		return new Vector3(((w.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
			((w.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
	}
}

// Like Unity, reading material first makes this renderer's own copy (clones share until then).
public class Renderer : Component {
	Material _material;
	int owner;
	public bool enabled = true;
	public Material material {
		get {
			if (owner != id) { _material = _material ? (Material)_material.ShallowCopy() : new Material(); owner = id; }
			return _material;
		}
		set { _material = value; owner = id; }
	}
}

public class MeshRenderer : Renderer { }

public class Material : Object {
	public Texture mainTexture;
	public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;
	public Color color = Color.white;
}

public class TextMesh : Component {
	public string text;
}

public class Texture : Object {
	public int width, height;
}

public class Texture2D : Texture {
	public Texture2D(int width, int height) { this.width = width; this.height = height; }
}

public class Font : Object { }

public class AudioClip : Object { }

// Play records the clip name into Host.sounds.
public class AudioSource : Behaviour {
	public AudioClip clip;
	public bool loop, isPlaying;
	/// <summary>
	/// isPlaying stays true here until Stop, while Unity's turns false when a non-looping clip
	/// ends.
	/// </summary>
	public void Play() { isPlaying = true; Host.sounds.Add(clip is null ? "null" : clip.name); }
	public void Stop() { isPlaying = false; }
}

public class GUIStyle {
	public string name;
	public Font font;
}

public class GUISkin : Object {
	readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
	public GUIStyle GetStyle(string style) {
		if (!styles.TryGetValue(style, out var s)) styles[style] = s = new GUIStyle { name = style };
		return s;
	}
}

// Immediate-mode drawing: every call appends a line to Host.drawn.
public static class GUI {
	public static void Label(Rect r, string text) => Host.drawn.Add("Label " + Show(r) + " " + text);
	public static void Label(Rect r, string text, GUIStyle style) => Label(r, text);
	public static void DrawTexture(Rect r, Texture image) => Host.drawn.Add("Texture " + (image ? image.name : "null") + " " + Show(r));
	internal static string Show(Rect r) => string.Join(",", new[] { r.x, r.y, r.width, r.height }.Select(v => v.ToString("0.#", CultureInfo.InvariantCulture)));
}

public static class Graphics {
	public static void DrawTexture(Rect r, Texture texture) => GUI.DrawTexture(r, texture);
	/// <summary>
	/// The source rect, borders and color are ignored in this stub, so the whole texture is
	/// recorded as drawn.
	/// </summary>
	public static void DrawTexture(Rect r, Texture texture, Rect source, int left, int right, int top, int bottom) => GUI.DrawTexture(r, texture);
	public static void DrawTexture(Rect r, Texture texture, Rect source, int left, int right, int top, int bottom, Color color) => GUI.DrawTexture(r, texture);
}

// Loads <AppContext.BaseDirectory>/Resources/<path>.<ext> by extension; one object per path.
public static class Resources {
	internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
	public static Object Load(string path) {
		if (cache.TryGetValue(path, out var found)) return found;
		string full = Path.Combine(AppContext.BaseDirectory, "Resources", path), dir = Path.GetDirectoryName(full);
		Object obj = null;
		if (Directory.Exists(dir))
			foreach (var file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*")) {
				switch (Path.GetExtension(file).ToLowerInvariant()) {
				// Width and height stay 0 in this stub, unlike Unity, where a loaded texture has
				// the image's size.
				case ".png": obj = new Texture2D(0, 0); break;
				case ".ttf": obj = new Font(); break;
				default: continue;
				}
				obj.name = Path.GetFileNameWithoutExtension(file);
				break;
			}
		return cache[path] = obj;
	}
}

}
