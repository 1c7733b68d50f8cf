// Playing: the player's moves and attacks, the HUD, the inventory, the exit question, death and BGM.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest {
	/// <summary>
	/// Both are read again on each use, so a rebuilt scene is always the one seen.
	/// </summary>
	PlayerChar pc => PlayerChar.instance;
	InGameGUI hud => Field<InGameGUI>(ui, "_ingameGUI");
	
	// A tap at a point of the 480x320 layout, on any screen size.
	static void TapL(float x, float y) {
		// f scales layout points to the screen's height, and the x offset keeps the layout
		// centred. On 1136x640, f = 2 and (90,168) becomes (268,336). On 480x320 the point is
		// unchanged.
		float f = Screen.height / 320f;
		Tap((x - 240) * f + Screen.width / 2, y * f);
	}
	
	// New game, slot 1, first class, easy; then the guide's first box is tapped away.
	void StartGame(bool skipGuide = true) {
		TapL(90, 168); TapL(80, 118); TapL(154, 184); TapL(240, 120); Host.Frames(3);
		// Fifteen frames let the guide's first box appear before the tap closes it.
		if (skipGuide) { Host.Frames(15); TapL(240, 150); }
	}
	
	void Rebuild(SceneOptions o) {
		GameScene.Build(o);
		Host.Frames(2);
		// The references from before the rebuild point at the old scene, so both are read again.
		ui = (MyUIManager)GameScene.scripts.GetComponent(typeof(MyUIManager));
		gm = GameManager.instance;
	}
	
	// Holds a touch for the given frames and returns the projectiles thrown meanwhile.
	static int Thrown(float x, float y, int frames) {
		HashSet<GameObject> seen = new HashSet<GameObject>();
		for (int i = 0; i <= frames; i++) {
			// The loop runs frames + 1 times: Began on the first pass, Ended on the last,
			// Stationary in between. The y value is flipped so callers pass points measured from
			// the top.
			Host.SetPointer(x, Screen.height - y, i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : TouchPhase.Stationary);
			Host.Frame();
			// A set is used because a dagger seen in several frames must count once.
			seen.UnionWith(Host.objects.Where(g => g.name.StartsWith("Dagger")));
		}
		Host.ClearPointer();
		return seen.Count;
	}
	
	static bool Hidden(_Sprite s) => s.hidden;
	float X => pc.transform.position.x;
	
	[Fact]
	public void TouchButtonsAndKeysMoveThePlayerAndReleaseStopsIt() {
		StartGame();
		float x = X;
		Program.Hold(120, 270, 10);
		// Ten held frames move nine steps of 4/30 each: x + 1.2, since the frame that begins the
		// touch moves nothing.
		Assert.Equal(x + 9 * 4f / 30, X, 4);
		Host.Frames(5);
		// Five more frames with no touch leave x unchanged, so the release stopped the player.
		Assert.Equal(x + 9 * 4f / 30, X, 4);
		x = X;
		Program.Hold(40, 270, 4);
		Assert.Equal(x - 3 * 4f / 30, X, 4);
		x = X;
		Host.SetKey(KeyCode.RightArrow, true); Host.Frames(6); Host.SetKey(KeyCode.RightArrow, false); Host.Frames(3);
		// A key moves in every frame it is held, so six frames give six steps: x + 0.8.
		Assert.Equal(x + 6 * 4f / 30, X, 4);
		Key(KeyCode.Alpha2);
		Assert.Contains(Host.objects, g => g.name == "Dagger1(Clone)");
	}
	
	[Fact]
	public void AttackButtonAttacksOncePerCooldownAndTheHudRestartsIt() {
		StartGame();
		// Forty-one frames of holding throw only two daggers, because the cooldown lets one
		// through per period.
		Assert.Equal(2, Thrown(375, 270, 40));
		Assert.Equal(1f, Field<float[]>(hud, "_coolTime")[1]);
		Assert.False(Hidden(Field<_Sprite[]>(hud, "_coolIcons")[1]));
		Assert.True(Hidden(Field<_Sprite[]>(hud, "_coolIcons")[0]));
	}
	
	// (415, 295) is slot 0 on the phone layout, slot 1 (the dagger) on these.
	[Fact]
	public void GalaxyTabAndFourThreeScreensPutTheButtonsWhereStartDoes() {
		Rebuild(new SceneOptions { galaxyTab = true });
		StartGame();
		// One dagger in three frames shows the tap reached the dagger's slot on this layout.
		Assert.Equal(1, Thrown(415, 295, 3));
		float x = X;
		Program.Hold(60, 290, 4);
		Assert.True(X > x);
		Rebuild(new SceneOptions { width = 640, height = 480 });
		StartGame();
		Assert.Equal(1, Thrown(582, 435, 3));
	}
	
	[Fact]
	public void HudFollowsHpWeaponsKeyItemAndCritical() {
		StartGame();
		_Sprite bar = Field<_Sprite>(hud, "_hpBar");
		Assert.Equal(146f, bar.width, 3);
		pc.Damage(30f);
		// After 30 damage the bar is 146 * 0.7 = 102.2 wide.
		Assert.Equal(146f * 0.7f, bar.width, 3);
		pc.TakeShield(Shop.instance.GetShopItemPrefabOf(9, 2));
		// The shield leaves 70 HP against a maximum of 140, so the bar shrinks to half its width.
		Assert.Equal(146f * 70 / 140, bar.width, 3);
		_Sprite[] icons = Field<_Sprite[]>(hud, "_weaponIcons");
		Assert.Equal(new Vector2(0.5f, 0.75f), icons[1].uv);
		Assert.Equal(new[] { false, false, true, true }, icons.Select(Hidden));
		_Sprite key = Field<_Sprite>(hud, "_keyIcon");
		Assert.True(key.hidden);
		pc.AddKey();
		Assert.False(key.hidden);
		pc.UseKey();
		Assert.True(key.hidden);
		// The item is spawned on the player, so the next frame picks it up.
		Object.Instantiate(ItemManager.instance.speedupItemPrefab, pc.transform.position, Quaternion.identity);
		Host.Frame();
		_Sprite effect = Field<_Sprite>(hud, "_itemEffect");
		Assert.False(effect.hidden);
		Assert.Equal(new Vector2(0f, 186f), effect.position);
		gm.inputManager.ShowCriticalEffect(3f);
		_Sprite critical = Field<_Sprite>(hud, "_critical");
		Assert.False(critical.hidden);
		Assert.Equal(new Vector2(288f, 206f), critical.position);
		Assert.Equal("criticalHit", Host.sounds.Last());
	}
	
	// Each armour level takes 10% off, the armour buff 30% more.
	[Fact]
	public void DamageIsCutByArmourAndTheArmourBuff() {
		StartGame();
		pc.TakeArmorSuit(Shop.instance.GetShopItemPrefabOf(10, 2));
		pc.Damage(50f);
		// Armour level 2 takes 20%: 50 * 0.8 = 40 damage, leaving 100 - 40 = 60.
		Assert.Equal(60f, pc.GetHP(), 3);
		pc.AddBuff(1, 10f);
		pc.Damage(50f);
		// With the buff the cut is 50%: 50 * 0.5 = 25, leaving 60 - 25 = 35.
		Assert.Equal(35f, pc.GetHP(), 3);
		Assert.Equal(146f * 0.35f, Field<_Sprite>(hud, "_hpBar").width, 3);
	}
	
	[Fact]
	public void InventoryPausesAndDragSetsASlotAndTheButtonResumes() {
		StartGame();
		Tap(40, 80);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(hud.inventory.IsShow);
		_Sprite[] cells = Field<_Sprite[]>(hud.inventory, "_icons");
		// At the start only cells 0 and 7 hold something.
		Assert.Equal(new[] { 0, 7 }, Enumerable.Range(0, 9).Where(i => !cells[i].hidden));
		// The guide's inventory box holds the pause: the button is not taken meanwhile.
		Tap(40, 80);
		Assert.True(hud.inventory.IsShow);
		Host.Frames(15); Tap(240, 100);
		Assert.Equal(0f, Time.timeScale);
		// The points are measured from the top as 320 minus the layout y. The drag moves item 7
		// into slot 2, and slot 1 is left empty.
		Host.SetPointer(238, 320 - 186, TouchPhase.Began); Host.Frame();
		Host.SetPointer(300, 320 - 270, TouchPhase.Moved); Host.Frame();
		Host.SetPointer(300, 320 - 270, TouchPhase.Ended); Host.Frame();
		Host.ClearPointer();
		Assert.Same(pc.GetWeaponClassObj(7), pc.GetWeaponClassObjBySlot(2));
		Assert.Null(pc.GetWeaponClassObjBySlot(1));
		_Sprite[] icons = Field<_Sprite[]>(hud, "_weaponIcons");
		Assert.Equal(new[] { false, true, false, true }, icons.Select(Hidden));
		Tap(40, 80);
		Assert.False(hud.inventory.IsShow);
		Assert.Equal(1f, Time.timeScale);
	}
	
	[Fact]
	public void ExitQuestionNoResumesAndYesSavesAndReturnsToTheMainMenu() {
		StartGame();
		Key(KeyCode.Escape);
		Assert.True(Drawn("Do you want to exit to main menu?"));
		Assert.Equal(0f, Time.timeScale);
		// A tap on "No" closes the question and restores time.
		Tap(283, 298);
		Assert.False(gm.textBox.IsShow());
		Assert.Equal(1f, Time.timeScale);
		float x = X;
		Program.Hold(120, 270, 3);
		Assert.True(X > x);
		// This tap opens the same question that Escape does.
		Tap(452, 27);
		Assert.True(gm.textBox.IsShow());
		Tap(197, 298);
		Assert.Equal(GameState.MAIN_MENU, gm.GetCurState());
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
		Assert.Equal("OVS_MainMenu", OverlayState());
		Assert.True(SaveData.HasSave(0));
		Assert.Equal(1f, Time.timeScale);
	}
	
	[Fact]
	public void ExitQuestionYesEndsTheShopAndQuitsAtTheMainMenu() {
		StartGame();
		pc.AddKey();
		// Clearing the stage with a key opens the shop.
		gm.ClearStage();
		Assert.True(Shop.instance.isCurrentShopping());
		Key(KeyCode.Escape);
		Tap(197, 298);
		Assert.False(Shop.instance.isCurrentShopping());
		// Answering yes during the shop ends it and saves the next stage.
		Assert.Equal(2, PlayerPrefs.GetInt("Slot0/Stage"));
		Assert.DoesNotContain("Quit", Host.events);
		Key(KeyCode.Escape);
		Assert.True(Drawn("Do you want to exit?"));
		Tap(197, 298);
		Assert.Contains("Quit", Host.events);
	}
	
	[Fact]
	public void DeathPutsTheGameInStandbyWithTheRebirthOverlayKeptUp() {
		StartGame();
		pc.Damage(500f);
		Host.Frame();
		Assert.Equal(GameState.STANDBY, gm.GetCurState());
		Assert.Equal("OVS_RebirthMenu", OverlayState());
		Assert.Equal(0f, Time.timeScale);
		Tap(240, 110);
		// With no CP the rebirth button leads to the not-enough-CP question. Declining it returns
		// to the rebirth menu, still in STANDBY.
		Assert.Equal("OVS_NotEnoughCPoint", OverlayState());
		Tap(283, 236);
		Host.Frame();
		Assert.Equal("OVS_RebirthMenu", OverlayState());
		Assert.Equal(GameState.STANDBY, gm.GetCurState());
	}
	
	[Fact]
	public void BgmPlaysWhenAGameStartsAndTheOptionStopsIt() {
		// The source is captured before the game starts so its state can be followed.
		AudioSource bgm = gm.bgmManager.audioObj;
		StartGame(false);
		Assert.True(bgm.isPlaying);
		Assert.Equal("bgm0", bgm.clip.name);
		Key(KeyCode.Escape);
		Tap(197, 298);
		Assert.False(bgm.isPlaying);
		Tap(90, 214);
		Tap(320, 80);
		Assert.False(Option.bgmON);
		Tap(320, 80);
		// BGM turned back on at the menu starts playing at once.
		Assert.True(bgm.isPlaying);
		Tap(320, 80);
		Assert.False(bgm.isPlaying);
		int played = Host.sounds.Count(s => s.StartsWith("bgm"));
		Tap(48, 296);
		StartGame(false);
		// With BGM off, a new game adds no bgm sounds.
		Assert.Equal(played, Host.sounds.Count(s => s.StartsWith("bgm")));
	}
}
