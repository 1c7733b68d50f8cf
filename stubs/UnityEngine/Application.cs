// Stand-in for the Unity engine (UnityEngine): Debug logging, Application and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {

public enum LogType { Error, Assert, Warning, Log, Exception }

// Prints to the console, records into Host.logs and calls the registered log callback.
public static class Debug {
	static readonly object gate = new object();
	static bool inCallback;
	internal static Application.LogCallback callback;
	public static void Log(object message) => Write(message, LogType.Log, "");
	public static void LogWarning(object message) => Write(message, LogType.Warning, "Warning: ");
	public static void LogError(object message) => Write(message, LogType.Error, "Error: ");
	static void Write(object message, LogType type, string prefix) {
		string text = message == null ? "Null" : message.ToString();
		lock (gate) {
			Console.Out.WriteLine(prefix + text);
			Host.logs.Add(prefix + text);
			if (callback == null || inCallback) return;
			inCallback = true;
			try { callback(text, "", type); }
			catch (Exception e) { lock (Host.exceptions) Host.exceptions.Add(e); }
			finally { inCallback = false; }
		}
	}
}

public static class Application {
	public delegate void LogCallback(string condition, string stackTrace, LogType type);
	/// <summary>
	/// Always IPhonePlayer in this stub, whatever machine runs it, unlike Unity, which reports the
	/// platform the player is running on.
	/// </summary>
	public static RuntimePlatform platform => RuntimePlatform.IPhonePlayer;
	public static void RegisterLogCallback(LogCallback handler) { Debug.callback = handler; }
	/// <summary>
	/// Opens nothing in this stub; the URL is only recorded and logged, while Unity hands it to the
	/// system browser.
	/// </summary>
	public static void OpenURL(string url) { Host.events.Add("OpenURL " + url); Debug.Log("OpenURL " + url); }
	/// <summary>
	/// The process keeps running in this stub, unlike Unity's Quit, which closes the player.
	/// </summary>
	public static void Quit() { Host.events.Add("Quit"); Debug.Log("Quit"); }
}

// Kept in memory; saved to Host.prefsFile (when set) after every change, one "i|s key value" line each.
public static class PlayerPrefs {
	static readonly Dictionary<string, object> values = new Dictionary<string, object>();
	public static int GetInt(string key) => GetInt(key, 0);
	public static int GetInt(string key, int defaultValue) { lock (values) return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
	public static string GetString(string key) => GetString(key, "");
	public static string GetString(string key, string defaultValue) { lock (values) return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
	public static void SetInt(string key, int value) => Change(() => values[key] = value);
	public static void SetString(string key, string value) => Change(() => values[key] = value ?? "");
	/// <summary>
	/// Does nothing in this stub, because Change already writes the file after every set; Unity
	/// writes pending changes to disk here.
	/// </summary>
	public static void Save() { }

	static void Change(Action change) {
		lock (values) {
			change();
			if (Host.prefsFile == null) return;
			var sb = new StringBuilder();
			foreach (var (k, v) in values) sb.Append(v is int ? "i\t" : "s\t").Append(Escape(k)).Append('\t').Append(Escape(v.ToString())).Append('\n');
			File.WriteAllText(Host.prefsFile, sb.ToString());
		}
	}

	internal static void Load() {
		lock (values) {
			values.Clear();
			if (Host.prefsFile == null || !File.Exists(Host.prefsFile)) return;
			foreach (var line in File.ReadAllLines(Host.prefsFile)) {
				var f = line.Split('\t');
				if (f.Length != 3) continue;
				values[Unescape(f[1])] = f[0] == "i" ? int.Parse(f[2]) : Unescape(f[2]);
			}
		}
	}

	static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");
	static string Unescape(string s) {
		var sb = new StringBuilder();
		for (int i = 0; i < s.Length; i++) {
			if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
			char c = s[++i];
			sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c == 't' ? '\t' : c);
		}
		return sb.ToString();
	}
}

}
