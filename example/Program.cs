// The host: builds the scene, runs frames and reads commands from standard input, one a line:
// tap x y / hold x y frames / drag x1 y1 x2 y2 frames / key name frames / frames n / send object method [arg] / screen / quit
// (positions in screen pixels from the top left).
using System;
using System.Text;
using UnityEngine;

public static class Program {
	
	public static int Main(string[] args) {
		SceneOptions o = new SceneOptions();
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
			case "--prefs": o.prefsFile = args[++i]; break;
			case "--ranking": o.rankingServer = args[++i]; break;
			case "--facebook": o.facebookAccount = args[++i]; break;
			case "--lite": o.lite = true; break;
			case "--korea": o.korea = true; break;
			case "--galaxy-tab": o.galaxyTab = true; break;
			case "--size":
				string[] wh = args[++i].Split('x');
				o.width = int.Parse(wh[0]);
				o.height = int.Parse(wh[1]);
				break;
			default:
				Console.Error.WriteLine("usage: Example [--prefs FILE] [--ranking HOST:PORT] [--facebook FILE] [--lite] [--korea] [--galaxy-tab] [--size WxH]");
				return 2;
			}
		}
		GameScene.Build(o);
		realTime = true;
		Frames(2);
		
		string line;
		while ((line = Console.ReadLine()) != null && !Host.events.Contains("Quit")) {
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			try {
				if (!Run(w)) break;
			}
			catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
				Console.WriteLine("bad command: " + line);
			}
		}
		return 0;
	}
	
	static bool Run(string[] w) {
		switch (w[0]) {
		case "tap": Hold(float.Parse(w[1]), float.Parse(w[2]), 1); break;
		case "hold": Hold(float.Parse(w[1]), float.Parse(w[2]), int.Parse(w[3])); break;
		case "drag": Drag(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]), int.Parse(w[5])); break;
		case "key":
			KeyCode key = Enum.Parse<KeyCode>(w[1], true);
			Host.SetKey(key, true);
			Frames(w.Length > 2 ? int.Parse(w[2]) : 1);
			Host.SetKey(key, false);
			Frames(1);
			break;
		case "frames": Frames(int.Parse(w[1])); break;
		case "send":
			// Only the native side's and EZGUI's receivers: the host plays nothing else.
			if (w[1] != "iOSMessageHandler" && w[1] != "RankingPanel") { Console.WriteLine("send: only iOSMessageHandler and RankingPanel receive messages"); break; }
			Host.UnitySendMessage(w[1], w[2], w.Length > 3 ? string.Join(" ", w, 3, w.Length - 3) : string.Empty);
			Frames(1);
			break;
		case "screen": Console.Write(Screen()); break;
		case "quit": return false;
		default: Console.WriteLine("unknown command: " + w[0]); break;
		}
		return true;
	}
	
	// The example runs frames at their real pace (30 a second), so the ranking socket's answers
	// arrive between them as they would on the device; the tests run them at once.
	static bool realTime;
	
	static void Frames(int n) {
		for (int i = 0; i < n; i++) {
			Host.Frame();
			if (realTime) System.Threading.Thread.Sleep(33);
		}
	}
	
	// A touch held for the given frames at a position measured from the top left, then released.
	public static void Hold(float x, float y, int frames) {
		float sy = UnityEngine.Screen.height - y;
		Host.SetPointer(x, sy, TouchPhase.Began);
		Frames(1);
		for (int i = 1; i < frames; i++) {
			Host.SetPointer(x, sy, TouchPhase.Stationary);
			Frames(1);
		}
		Host.SetPointer(x, sy, TouchPhase.Ended);
		Frames(1);
		Host.ClearPointer();
	}
	
	// A touch moved in steps from one position to another over the given frames, then released.
	static void Drag(float x1, float y1, float x2, float y2, int frames) {
		float h = UnityEngine.Screen.height;
		Host.SetPointer(x1, h - y1, TouchPhase.Began);
		Frames(1);
		for (int i = 1; i <= frames; i++) {
			float t = (float)i / frames;
			Host.SetPointer(x1 + (x2 - x1) * t, h - (y1 + (y2 - y1) * t), TouchPhase.Moved);
			Frames(1);
		}
		Host.SetPointer(x2, h - y2, TouchPhase.Ended);
		Frames(1);
		Host.ClearPointer();
	}
	
	//-----------------------------------------------------------------
	// What the renderer would show this frame.
	public static string Screen() {
		MyUIManager ui = (MyUIManager)GameScene.scripts.GetComponent(typeof(MyUIManager));
		OverlayDisplay overlay = GameManager.instance.overlayDisplay;
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("scene: " + (ui.CurrentGUIScene == null ? "none" : ui.CurrentGUIScene.GetType().Name)
			+ "  state: " + GameManager.instance.GetCurState() + "  stage: " + GameManager.instance.GetCurStage()
			+ "  money: " + GameManager.instance.GetMoney() + "  HP: " + PlayerChar.instance.GetHP());
		// Visible sprites: buttons, then the other elements.
		sb.Append("buttons:");
		foreach (_Sprite s in ui._spriteUI.sprites)
			if (s.isButton && !s.hidden) sb.Append(" (" + s.position.x + "," + s.position.y + "," + s.width + "," + s.height + ")");
		sb.AppendLine();
		sb.Append("elements:");
		foreach (_Sprite s in ui._spriteUI.sprites)
			if (!s.isButton && !s.hidden) sb.Append(" (" + s.position.x + "," + s.position.y + "," + s.width + "," + s.height + " uv " + s.uv.x + "," + s.uv.y + ")");
		sb.AppendLine();
		sb.AppendLine("overlay: " + (overlay.gameObject.active ? overlay.GetCurState().GetType().Name : "off"));
		foreach (string d in Host.drawn) sb.AppendLine("  " + d.Replace("\n", " | "));
		sb.AppendLine("panel: " + UIPanelManager.instance.CurrentPanel);
		foreach (GameObject obj in Host.objects) {
			if (!IsActive(obj)) continue;
			TextMesh text = (TextMesh)obj.GetComponent(typeof(TextMesh));
			SpriteText spriteText = (SpriteText)obj.GetComponent(typeof(SpriteText));
			if (text != null && !string.IsNullOrEmpty(text.text)) sb.AppendLine("text " + obj.name + ": " + text.text.Replace("\n", " | "));
			// EZGUI texts show while a panel other than the empty one is brought in.
			if (spriteText != null && !string.IsNullOrEmpty(spriteText.Text) && (obj.name == "LogGUIText" || UIPanelManager.instance.CurrentPanel != "EmptyPanel"))
				sb.AppendLine("text " + obj.name + ": " + spriteText.Text.Replace("\r", string.Empty).Replace("\n", " | "));
		}
		return sb.ToString();
	}
	
	static bool IsActive(GameObject obj) {
		for (Transform t = obj.transform; t != null; t = t.parent)
			if (!t.gameObject.active) return false;
		return true;
	}
}
