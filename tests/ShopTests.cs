/*
 * Drives the shop and guide screens with simulated taps, frame steps and preset player prefs, then
 * reads back what each slot, box and sound shows. Each test either starts a new game from the
 * menus or loads a slot saved at stage 5 and clears that stage to reach the shop. The helpers
 * build on one another: Buy taps an icon, waits for the box and answers Yes, while Slot and
 * IconOffset read the shop's icon objects. The checks compare drawn text or textures, money, the
 * player's levels and Time.timeScale.
 */
using UnityEngine;
using Xunit;

public class ShopTests : GameTest {
	const string Gear = "3,1,2,0,0,0,0,1,0;2;0;0,7,-1,-1";
	
	// A new game from the menus: slot 1, the class, easy.
	void NewGame(int cls) {
		Tap(90, 168);
		Tap(80, 110);
		// Class 0 taps at x 150; any other class taps at x 320.
		Tap(cls == 0 ? 150 : 320, 180);
		Tap(240, 120);
		Host.Frames(30);
	}
	
	// A device holding a game saved in slot 1 at stage 5, continued from the menus; then the shop.
	void SavedGameInShop(SceneOptions opt, int cls, int money) {
		GameScene.Build(opt);
		PlayerPrefs.SetInt("Slot0/Saved", 1);
		PlayerPrefs.SetInt("Slot0/Stage", 5);
		PlayerPrefs.SetInt("Slot0/Money", money);
		PlayerPrefs.SetInt("Slot0/Class", cls);
		PlayerPrefs.SetString("Slot0/Gear", Gear);
		PlayerPrefs.SetString("LastReviewShowVer", "1.0");
		PlayerPrefs.SetInt("ReviewShowed", 5);
		Host.Frames(2);
		gm = GameManager.instance;
		Tap(250, 168);
		Tap(80, 110);
		Host.Frames(5);
		ClearStage();
	}
	
	void ClearStage() {
		PlayerChar.instance.AddKey();
		gm.ClearStage();
		Host.Frame();
	}
	
	static void TapIcon(int i) {
		// Icons sit in world space, so their position is turned into screen pixels. The y is
		// flipped because Unity counts screen y from the bottom, while these taps count from the
		// top.
		Vector3 p = Camera.main.WorldToScreenPoint(Shop.instance.productIcons[i].transform.position);
		Tap(p.x, Screen.height - p.y);
	}
	
	// A tap on the box once half a second has passed.
	static void TapBox() {
		Host.Frames(15);
		Tap(240, 150);
	}
	
	static void Yes() { Tap(197, 298); }
	static void No() { Tap(283, 298); }
	
	static void Buy(int i) {
		TapIcon(i);
		TapBox();
		Yes();
	}
	
	static void Spawn(GameObject prefab) {
		ItemManager.instance.SpawnItemPrefab(prefab, PlayerChar.instance.transform.position);
		Host.Frames(3);
	}
	
	// What a shop slot shows: icon, level, price, the empty text.
	static string Slot(int i) {
		Transform t = Shop.instance.productIcons[i].transform;
		// The result is "icon" when the Icon child is active, followed by the text of each active
		// Level, Price and Text child. Trim drops the leading space an empty slot leaves, so such
		// a slot reads just "Empty".
		string s = t.Find("Icon").gameObject.active ? "icon" : "";
		foreach (string n in new[] { "Level", "Price", "Text" })
			if (t.Find(n).gameObject.active) s += " " + ((TextMesh)t.Find(n).GetComponent(typeof(TextMesh))).text;
		return s.Trim();
	}
	
	static Vector2 IconOffset(int i) {
		return Shop.instance.productIcons[i].transform.Find("Icon").renderer.material.mainTextureOffset;
	}
	
	static bool BoxShown() { return Drawn("Texture textBox"); }
	
	//-----------------------------------------------------------------
	[Fact]
	public void ShopSlotsShowTheNextLevelHealsAndPremiumOffers() {
		NewGame(0);
		TapBox();
		ClearStage();
		Host.Frames(15);
		No();
		Assert.Equal("Empty", Slot(0));	// level 2 needs stage 2
		Assert.Equal("icon Lv.1 120", Slot(1));
		Assert.Equal(new Vector2(0.625f, 0.9385f), IconOffset(1));
		Assert.Equal("icon Lv.1 280", Slot(9));
		Assert.Equal("icon 100", Slot(11));
		Assert.Equal("icon 3500 CP", Slot(12));
		Assert.Equal("icon 3500 CP", Slot(13));
		Assert.Equal("icon 2800 CP", Slot(14));
	}
	
	[Fact]
	public void LiteShopSellsFiveTypesUpToLevelTwo() {
		SavedGameInShop(new SceneOptions { lite = true }, 0, 2000);
		Assert.Equal("Empty", Slot(1));
		Assert.Equal("Empty", Slot(2));	// mace level 2 held
		Assert.Equal("icon Lv.1 220", Slot(6));
		Assert.Equal("Empty", Slot(9));
		Assert.Equal("icon Lv.1 300", Slot(10));
	}
	
	[Fact]
	public void TappingAProductDescribesItAndYesBuysIt() {
		SavedGameInShop(new SceneOptions(), 1, 2000);
		Assert.Equal("Empty", Slot(0));	// no level 4 sword
		Assert.Equal("icon Lv.3 940", Slot(2));
		Vector2 premiumArmour = IconOffset(14);
		// The tapped icon grows to 1.5 times its size, and its description appears in the box.
		TapIcon(10);
		Assert.Equal(Vector3.one * 1.5f, Shop.instance.productIcons[10].transform.localScale);
		Assert.True(Drawn("Higher level costume will greatly reduce damage."));
		TapBox();
		Assert.True(Drawn("Do you want to buy it?") && Drawn("Texture yes"));
		Yes();
		Assert.False(BoxShown());
		Assert.Equal(1, PlayerChar.instance.armorLevel);
		// The level 1 purchase costs 300 here, so 2000 becomes 1700, and both the money and the
		// gear string are written back to the slot prefs.
		Assert.Equal(1700, gm.GetMoney());
		Assert.Equal("buy", Host.sounds[Host.sounds.Count - 1]);
		Assert.Equal("icon Lv.2 600", Slot(10));
		Assert.NotEqual(premiumArmour, IconOffset(14));
		Assert.Equal("3,1,2,0,0,0,0,1,0;2;1;0,7,-1,-1", PlayerPrefs.GetString("Slot0/Gear"));
		Assert.Equal(1700, PlayerPrefs.GetInt("Slot0/Money"));
		Buy(1);
		Buy(9);
		Assert.Equal(2, PlayerChar.instance.GetProductLevelOfType(1));
		Assert.Equal(3, PlayerChar.instance.shieldLevel);
		// The two purchases cost 420 and 1080, which leaves 1700 - 420 - 1080 = 200.
		Assert.Equal(1700 - 420 - 1080, gm.GetMoney());
	}
	
	[Fact]
	public void WithTooLittleMoneyNothingIsBought() {
		SavedGameInShop(new SceneOptions(), 0, 90);
		// The 50 damage leaves 90 HP, as checked below. With only 90 money, neither the 300
		// purchase nor the 100 heal can be paid for.
		PlayerChar.instance.Damage(50f);
		Buy(10);
		Assert.Equal("cantBuy", Host.sounds[Host.sounds.Count - 1]);
		Assert.Equal(0, PlayerChar.instance.armorLevel);
		TapIcon(11);
		Assert.Equal(90f, PlayerChar.instance.GetHP());
		Assert.Equal(90, gm.GetMoney());
		Assert.Equal("icon Lv.1 300", Slot(10));
		Assert.Equal("cantBuy", Host.sounds[Host.sounds.Count - 1]);
	}
	
	[Fact]
	public void HealAndPremiumSlotsAreBoughtAtOnce() {
		SavedGameInShop(new SceneOptions(), 0, 2000);
		PlayerChar.instance.Damage(50f);
		// The heal is bought on a single tap with no box: HP goes from 90 to 140 and money from
		// 2000 to 1900.
		TapIcon(11);
		Assert.False(BoxShown());
		Assert.Equal(140f, PlayerChar.instance.GetHP());
		Assert.Equal(1900, gm.GetMoney());
		TapIcon(11);
		TapIcon(11);
		Assert.Equal("Empty", Slot(11));
		TapIcon(12);
		// Premium slots are priced in CP, and with none to spend the overlay switches to its
		// not-enough state.
		Assert.Equal("OVS_NotEnoughCPoint", OverlayState());
	}
	
	[Fact]
	public void TheGuideWalksThroughTheTutorialOnYes() {
		NewGame(0);
		Assert.True(Drawn("Clear the stage by killing monsters"));
		TapBox();
		ClearStage();
		Assert.True(Drawn("Would you like a tutorial?"));
		Host.Frames(15);
		Yes();
		// Each guide page keeps the game paused until its box is tapped, and time runs again after
		// the last page.
		foreach (string text in new[] { "This is the item shop.", "Melee weapons", "Texture arrow 24,48,32,32",
				"Touch these buttons to move", "Texture arrow 394,228", "This is the HP", "This is how much money" }) {
			Assert.True(Drawn(text), text);
			Assert.Equal(0f, Time.timeScale);
			TapBox();
		}
		Assert.False(BoxShown());
		Assert.Equal(1f, Time.timeScale);
	}
	
	[Fact]
	public void TheGuideExplainsEachItemAndTheInventoryOnceAndNoEndsIt() {
		NewGame(1);
		TapBox();
		ItemManager items = ItemManager.instance;
		// The first coin and the first potion each open an explanation, but a second coin opens
		// none.
		Spawn(items.coinPrefab);
		Assert.True(Drawn("This is money."));
		TapBox();
		Spawn(items.coinPrefab);
		Assert.False(BoxShown());
		Spawn(items.healingItemPrefab);
		Assert.True(Drawn("This is the healing potion."));
		TapBox();
		GameScene.scripts.SendMessage("OnInvenButtonDown");
		Host.Frame();
		Assert.True(Drawn("This is the weapon inventory."));
		TapBox();
		// Closing and reopening the inventory does not repeat its explanation.
		GameScene.scripts.SendMessage("OnInvenButtonDown");
		GameScene.scripts.SendMessage("OnInvenButtonDown");
		Host.Frame();
		Assert.False(BoxShown());
		GameScene.scripts.SendMessage("OnInvenButtonDown");
		ClearStage();
		Host.Frames(15);
		// Answering No to the tutorial prompt ends the guide, so a later speed item brings up no
		// box.
		No();
		Assert.False(BoxShown());
		Assert.Equal(1f, Time.timeScale);
		Spawn(items.speedupItemPrefab);
		Assert.False(BoxShown());
	}
	
	[Fact]
	public void TheKoreanVersionShowsImages() {
		// This build draws guide and shop text as textures such as Guide5 and ShopText1.
		GameScene.Build(new SceneOptions { korea = true });
		Host.Frames(2);
		gm = GameManager.instance;
		NewGame(0);
		Assert.True(Drawn("Texture Guide5"));
		TapBox();
		ClearStage();
		Host.Frames(15);
		No();
		TapIcon(1);
		Assert.True(Drawn("Texture ShopText1"));
		Assert.Equal(0f, Time.timeScale);
	}
	
	[Fact]
	public void ABoxPausesAndBlocksInputAndRoutesYesNo() {
		SavedGameInShop(new SceneOptions(), 0, 2000);
		TapIcon(10);
		Assert.Equal(0f, Time.timeScale);
		// While a box is up, the inventory button is ignored.
		GameScene.scripts.SendMessage("OnInvenButtonDown");
		Assert.False(gm.inputManager.IsShowInventory());
		// A tap before the half-second wait leaves the box unchanged, for the description and for
		// the question alike.
		Tap(240, 150);
		Assert.True(Drawn("Suit of armor reduces damage."));
		TapBox();
		Tap(240, 150);
		Assert.True(Drawn("Do you want to buy it?"));
		No();
		Assert.False(BoxShown());
		Assert.Equal(1f, Time.timeScale);
		// Escape asks about leaving, and Yes returns to the main menu with the armour still
		// unbought.
		Key(KeyCode.Escape);
		Assert.True(Drawn("Do you want to exit to main menu?"));
		Yes();
		Assert.Equal(0, PlayerChar.instance.armorLevel);
		Assert.Equal(GameState.MAIN_MENU, gm.GetCurState());
	}
}
