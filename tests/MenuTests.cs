// Menus, options, save slots, loading and continuing a saved game, the review popup.
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {
	/// <summary>
	/// Each test instance gets its own temporary file, so PlayerPrefs written after a Restart stay
	/// within one test.
	/// </summary>
	string prefs = Path.GetTempFileName();
	
	public override void Dispose() {
		// The file is deleted before the base assertion runs, so it is removed even when that
		// assertion fails.
		File.Delete(prefs);
		base.Dispose();
	}
	
	// The game started again, with PlayerPrefs kept in the file.
	void Restart(SceneOptions o = null) {
		// Passing options replaces the defaults entirely, so a caller that gives its own options
		// runs without the prefs file.
		GameScene.Build(o ?? new SceneOptions { prefsFile = prefs });
		Host.Frames(2);
		// The scene was rebuilt, so ui and gm are fetched again; the old references belong to the
		// discarded scene.
		ui = (MyUIManager)GameScene.scripts.GetComponent(typeof(MyUIManager));
		gm = GameManager.instance;
	}
	
	// New Game, a slot, a character, a difficulty, then the two loading frames.
	static void NewGame(float slotX, float slotY, float charX, float difficultyY) {
		Tap(90, 168);
		Tap(slotX, slotY);
		Tap(charX, 180);
		Tap(240, difficultyY);
		// As the first test shows, the first frame brings LoadingGUI and the second brings
		// InGameGUI.
		Host.Frames(2);
	}
	
	// The exit question answered yes: the game is saved and the main menu shows.
	static void ExitToMenu() {
		Key(KeyCode.Escape);
		// This tap answers yes to the question that Escape raised.
		Tap(197, 298);
	}
	
	static void Send(string method) {
		Host.UnitySendMessage("iOSMessageHandler", method, string.Empty);
		// One frame lets the game act on the message before the test checks it.
		Host.Frame();
	}
	
	[Fact]
	public void NewGameGoesThroughSlotCharacterAndDifficultyToStageOne() {
		Tap(90, 168);
		Assert.IsType<SaveSlotGUI>(ui.CurrentGUIScene);
		Assert.Equal("OVS_SaveSlot", OverlayState());
		// A freshly built scene lists all six slots as empty.
		for (int i = 1; i <= 6; i++) Assert.True(Drawn("Slot " + i + "\nEmpty"));
		Tap(240, 220);
		Assert.IsType<SelectCharGUI>(ui.CurrentGUIScene);
		Tap(320, 180);
		Assert.IsType<DifficultyGUI>(ui.CurrentGUIScene);
		Tap(240, 240);
		Host.Frame();
		Assert.IsType<LoadingGUI>(ui.CurrentGUIScene);
		Host.Frame();
		Assert.IsType<InGameGUI>(ui.CurrentGUIScene);
		Assert.Null(Field<MainMenuGUI>(ui, "_mainMenuGUI"));
		// The in-game scene's sprites match those registered with _spriteUI, so no menu sprites
		// remain registered.
		Assert.Equal(Field<ArrayList>(ui.CurrentGUIScene, "_sprArray").Count, ui._spriteUI.sprites.Count);
		// The slot tapped at (240,220) is stored as 4. The tap at x=320 gives class 1, and the tap
		// at y=240 gives difficulty 2.
		Assert.Equal(new[] { 4, 0, 1, 2, 1, GameState.PLAY }, new[] { gm.GetSaveSlot(), gm.GetGameMode().GetGameModeID(),
			PlayerChar.instance.classID, gm.GetDifficulty(), gm.GetCurStage(), gm.GetCurState() });
	}
	
	[Fact]
	public void SaveSlotBackAndCreditReturnToTheMainMenu() {
		Tap(90, 168);
		Tap(48, 296);
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
		Assert.Equal("OVS_MainMenu", OverlayState());
		Tap(250, 214);
		Assert.IsType<CreditGUI>(ui.CurrentGUIScene);
		Assert.True(Drawn("Texture credit"));
		Tap(400, 40);
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
		Assert.Equal("OVS_MainMenu", OverlayState());
		// No slot holds a save: Continue is not offered.
		Tap(250, 168);
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
	}
	
	[Fact]
	public void OptionsAreSavedLoadedAndSilenceTheButtons() {
		Restart();
		Tap(90, 214);
		Assert.IsType<OptionGUI>(ui.CurrentGUIScene);
		Tap(320, 80);
		Tap(320, 140);
		Tap(320, 200);
		// The default of 1 passed to GetInt means an unsaved key would fail the check, so each
		// toggle must really have stored 0.
		Assert.Equal(new[] { 0, 0, 0 }, new[] { PlayerPrefs.GetInt("BGM_ON", 1), PlayerPrefs.GetInt("Sound_ON", 1), PlayerPrefs.GetInt("Blood_ON", 1) });
		// Only sounds from the Back tap are counted from here.
		Host.sounds.Clear();
		Tap(48, 296);
		Assert.IsType<MainMenuGUI>(ui.CurrentGUIScene);
		Assert.Empty(Host.sounds);
		
		Restart();
		// The options come back off after a restart from the same prefs file.
		Assert.False(Option.bgmON || Option.soundON || Option.bloodON);
		Tap(90, 168);
		Assert.IsType<SaveSlotGUI>(ui.CurrentGUIScene);
		Assert.Empty(Host.sounds);
	}
	
	[Fact]
	public void ASavedGameShowsInItsSlotAndContinuesWhereItWasSaved() {
		Restart();
		// Before any save, the Continue button is hidden.
		Assert.True(Field<_Sprite>(Field<MainMenuGUI>(ui, "_mainMenuGUI"), "_continueButton").hidden);
		NewGame(80, 220, 150, 180);
		gm.AddMoney(250);
		PlayerChar.instance.TakeWeapon(Shop.instance.GetShopItemPrefabOf(5, 2), 5);
		// Clearing stage 1 moves the game to stage 2, which the slot text and the loaded stage
		// both show.
		gm.ClearStage();
		ExitToMenu();
		
		Restart();
		Assert.True(Drawn("-Best Record-\nStage : 1\nKills : 0\nDifficulty : Normal"));
		Tap(250, 168);
		Assert.True(Drawn("Slot 4 Warrior\nStage : 2\nMoney : 250\nNormal"));
		Tap(80, 118);
		Assert.IsType<SaveSlotGUI>(ui.CurrentGUIScene);
		Tap(80, 220);
		Assert.IsType<LoadingGUI>(ui.CurrentGUIScene);
		// Loading waits for the review popup, and cancelling lets it go on to the game.
		Send("ReviewPopupCancel");
		Host.Frame();
		Assert.IsType<InGameGUI>(ui.CurrentGUIScene);
		// Slot 3 is drawn as "Slot 4". The weapon of type 5 that was taken is restored at level 2,
		// and difficulty 1 is drawn as Normal.
		Assert.Equal(new[] { 3, 2, 250, 1, 0, 2, GameState.PLAY }, new[] { gm.GetSaveSlot(), gm.GetCurStage(), gm.GetMoney(),
			gm.GetDifficulty(), PlayerChar.instance.classID, PlayerChar.instance.GetProductLevelOfType(5), gm.GetCurState() });
	}
	
	[Fact]
	public void ReviewPopupHoldsTheLoadingAndOkGivesCPoints() {
		NewGame(80, 118, 150, 120);
		ExitToMenu();
		Tap(250, 168);
		Tap(80, 118);
		Assert.Contains(Host.logs, l => l.StartsWith("Review popup: Thank you for playing"));
		// Ten frames later the game is still loading, because the popup holds it.
		Host.Frames(10);
		Assert.IsType<LoadingGUI>(ui.CurrentGUIScene);
		Send("ReviewPopupOK");
		Assert.Equal(2000, PlayerPrefs.GetInt("CPoint"));
		Assert.Contains(Host.events, e => e.StartsWith("OpenURL "));
		Host.Frame();
		Assert.IsType<InGameGUI>(ui.CurrentGUIScene);
	}
	
	[Fact]
	public void ReviewPopupStopsAfterFiveCancelsUntilTheVersionChanges() {
		NewGame(80, 118, 150, 120);
		ExitToMenu();
		// These lines act as if four cancels had already happened under version "1.0". Clearing
		// shown lets the test see whether the popup appears again.
		PlayerPrefs.SetString("LastReviewShowVer", "1.0");
		PlayerPrefs.SetInt("ReviewShowed", 4);
		iOSReviewPopup.shown = false;
		Tap(250, 168);
		Tap(80, 118);
		Assert.True(iOSReviewPopup.shown);
		Send("ReviewPopupCancel");
		// This cancel is the fifth.
		Assert.Equal(5, PlayerPrefs.GetInt("ReviewShowed"));
		Host.Frame();
		Assert.IsType<InGameGUI>(ui.CurrentGUIScene);
		
		ExitToMenu();
		iOSReviewPopup.shown = false;
		Tap(250, 168);
		Tap(80, 118);
		Host.Frames(2);
		// After five cancels the popup is skipped, and loading finishes without any answer.
		Assert.False(iOSReviewPopup.shown);
		Assert.IsType<InGameGUI>(ui.CurrentGUIScene);
		
		ExitToMenu();
		// A different stored version resets the count to 0 and brings the popup back.
		PlayerPrefs.SetString("LastReviewShowVer", "0.9");
		Tap(250, 168);
		Tap(80, 118);
		Assert.True(iOSReviewPopup.shown);
		Assert.Equal(0, PlayerPrefs.GetInt("ReviewShowed"));
	}
	
	// On a wider screen the overlay stretches the slot grid and the portraits; the buttons follow.
	[Fact]
	public void SlotAndCharacterButtonsLieWhereTheOverlayDrawsThemOnAWideScreen() {
		Restart(new SceneOptions { width = 1136, height = 640 });
		Tap(270, 336);
		Assert.True(Drawn("Texture saveSlot 397.2,140,350.3,192"));
		Tap(740, 200);
		Assert.IsType<SelectCharGUI>(ui.CurrentGUIScene);
		// On this screen size, the slot tapped at (740,200) is slot 1.
		Assert.Equal(1, ui.SelectedSaveSlot);
		Assert.True(Drawn("Texture charVampire 620,240,256,256"));
		Tap(872, 360);
		Assert.IsType<DifficultyGUI>(ui.CurrentGUIScene);
		Assert.Equal(1, ui.CharClassID);
	}
}
