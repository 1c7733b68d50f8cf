// Test helpers: every test builds the scene through the example's own code and drives it as the
// host does. The engine's state is global, so tests run one at a time.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	protected MyUIManager ui;
	protected GameManager gm;
	
	protected GameTest() : this(new SceneOptions()) { }
	
	protected GameTest(SceneOptions options) {
		GameScene.Build(options);
		Host.Frames(2);
		ui = (MyUIManager)GameScene.scripts.GetComponent(typeof(MyUIManager));
		gm = GameManager.instance;
	}
	
	// Game code must not have thrown inside the engine's calls.
	public virtual void Dispose() {
		Assert.Empty(Host.exceptions);
	}
	
	protected static void Tap(float x, float y) {
		Program.Hold(x, y, 1);
	}
	
	protected static void Key(KeyCode key) {
		Host.SetKey(key, true);
		Host.Frame();
		Host.SetKey(key, false);
		Host.Frame();
	}
	
	protected static bool Drawn(string part) {
		return Host.drawn.Any(d => d.Contains(part));
	}
	
	protected static T Field<T>(object obj, string name) {
		for (Type t = obj.GetType(); t != null; t = t.BaseType) {
			var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
			if (f != null) return (T)f.GetValue(obj);
		}
		throw new ArgumentException(name);
	}
	
	protected string OverlayState() {
		object state = gm.overlayDisplay.GetCurState();
		return gm.overlayDisplay.gameObject.active ? state.GetType().Name : "off";
	}
}
