using System.Linq;
using UnityEngine;
using Xunit;

public class OverlayTests : GameTest {
	// A new game in a slot of the top row through the menus, normal difficulty, the guide's box closed.
	void StartGame(int slot) {
		// x = 80 + 160 * slot, so slot 0 is tapped at x 80 and slot 1 at x 240. The eighteen
		// frames let the guide's box come up before the tap at (240,150) closes it.
		Tap(90, 168); Tap(80 + 160 * slot, 110); Tap(150, 180); Tap(240, 180);
		Host.Frames(18);
		Tap(240, 150);
	}
	
	// The stage cleared with a key at the door, the player put back from it.
	void ClearStage() {
		PlayerChar.instance.AddKey();
		PlayerChar.instance.ResetPosition(gm.stageMaxX);
		// The frame between the two moves is when the game sees the player at the door with a key.
		Host.Frame();
		PlayerChar.instance.ResetPosition(0);
	}
	
	static void Drag(float x0, float x1) {
		// Each phase gets its own frame. The pointer is then cleared so the next tap starts fresh.
		Host.SetPointer(x0, 150, TouchPhase.Began); Host.Frame();
		Host.SetPointer(x1, 150, TouchPhase.Moved); Host.Frame();
		Host.SetPointer(x1, 150, TouchPhase.Ended); Host.Frame();
		Host.ClearPointer();
	}
	
	static void See(string part) {
		// The expected text doubles as the failure message.
		Assert.True(Drawn(part), part);
	}
	
	static void Die() {
		// 1000 is well over the 100 HP the potion tests expect. One frame lets the death take
		// effect.
		PlayerChar.instance.Damage(1000);
		Host.Frame();
	}
	
	[Fact]
	public void MainMenuShopListsItemsWithTheCpHeldAndScrollsOnDrag() {
		SaveData.SetCPoint(1234);
		Tap(250, 260);
		Assert.Equal("OVS_PremiumShop", OverlayState());
		// Drawn labels carry their rectangle, so position and text are checked together as one
		// string.
		See("Label 340,5,120,40 1234 CP");
		See("Label 281,170,172,100 Increase drop rate\n of gold\n22000 CP");
		See("Label 972.2,170,172,100 Rebirth Potion x10\n3500 CP");
		Assert.Equal(10, Host.drawn.Count(d => d.StartsWith("Texture premiumIcon")));
		// A 300-point drag moves every label by 300: the first offer goes from x 281 to -19.
		Drag(400, 100);
		Assert.Equal("OVS_PremiumShop", OverlayState());
		See("Label -19,170,172,100 Increase drop rate");
		// Scrolling stops at the end of the list. The last offer rests at 301.2, 671 left of where
		// it began, not 1300.
		Drag(400, -600);
		See("Label 301.2,170,172,100 Rebirth Potion x10");
	}
	
	[Fact]
	public void EachBoostIsAskedForPaidLoggedFlaggedAndAppliesAtOnce() {
		SaveData.SetCPoint(100000);
		Tap(250, 260);
		Tap(345, 220);
		See("Label 20,20,440,90 Do you want to buy?\nYou have 100000 CP");
		Tap(197, 256);
		// 100000 - 22000 = 78000: the drop-rate boost costs 22000 CP.
		Assert.Equal(78000, SaveData.GetCPoint());
		Assert.Contains("Flurry: BuyPremiumItem 3", Host.logs);
		Assert.True(SaveData.GetPremiumItem(0, 3));
		Assert.Equal(2f, Constants.instance.GetGoldMultiplier());
		// A bought boost shows so and is no longer offered.
		Tap(345, 220);
		Assert.Equal("OVS_PremiumShop", OverlayState());
		See("Label 281,170,172,100 Increase drop rate\n of gold\n[Purchased]");
	}
	
	// An item of another game mode is left out; the next ones close up, as drawn and as tapped.
	[Fact]
	public void ItemsOfAnotherModeAreLeftOutAndTheRestCloseUp() {
		SaveData.SetCPoint(100000);
		Tap(250, 260);
		PremiumItemManager.instance.GetPremiumItem(0).SetGameModeID(GameMode.BLITZ);
		Host.Frame();
		// With item 0 out of the list, the drop-rate offer moves up from y 170 to y 60. A tap at
		// its new place buys it.
		See("Label 281,60,172,100 Increase drop rate");
		Tap(345, 110); Tap(197, 256);
		Assert.True(SaveData.GetPremiumItem(0, 3));
	}
	
	[Fact]
	public void BoostsApplyOnlyInTheSlotTheyWereBoughtFor() {
		SaveData.SetCPoint(22000);
		// The boost is bought while slot 0 is current, so it is flagged for slot 0 only.
		Tap(250, 260); Tap(345, 220); Tap(197, 256); Tap(240, 294);
		Assert.Equal(2f, Constants.instance.GetGoldMultiplier());
		StartGame(1);
		Assert.Equal(1f, Constants.instance.GetGoldMultiplier());
	}
	
	[Fact]
	public void WeaponAndArmourOffersFromTheShopGoIntoTheGearAndTheSave() {
		SaveData.SetCPoint(20000);
		StartGame(0);
		PlayerChar.instance.TakeWeapon(Shop.instance.GetShopItemPrefabOf(0, 2), 0);
		ClearStage();
		Tap(283, 298);
		// The armour offer comes up after the stage, priced from the gear worn.
		Tap(368, 144);
		See("Label 185.6,120,172,100 Level 2 armor\n2800 CP");
		Tap(197, 256);
		// Re-rolled from the new gear: level 4 does not exist, so one level less.
		Tap(240, 144);
		See("Label 185.6,120,172,100 Level 3 \nweapon\n3500 CP");
		Tap(197, 256);
		Tap(304, 144);
		Tap(197, 256);
		Assert.Equal("off", OverlayState());
		// 20000 - 2800 - 3500 - 3500 = 10200.
		Assert.Equal(10200, SaveData.GetCPoint());
		Assert.Equal("3,0,0,0,0,0,0,3,0;0;2;0,7,-1,-1", PlayerPrefs.GetString("Slot0/Gear"));
		Assert.False(Shop.instance.productIcons[12].transform.Find("Price").gameObject.active);
		Tap(368, 144);
		See("Level 3 armor\n2800 CP");
		// At the main menu the premium shop sells into the slot's saved game.
		Tap(283, 256);
		Key(KeyCode.Escape);
		Tap(197, 298);
		Tap(250, 246);
		Tap(345, 110);
		Tap(197, 256);
		// The second armour level costs 2800 again: 10200 - 2800 = 7400. In the saved gear, one
		// field goes from 2 to 3.
		Assert.Equal(7400, SaveData.GetCPoint());
		Assert.Equal("3,0,0,0,0,0,0,3,0;0;3;0,7,-1,-1", PlayerPrefs.GetString("Slot0/Gear"));
	}
	
	[Fact]
	public void WithoutASaveTheMainMenusWeaponOfferIsSavedAsANewGameToContinue() {
		SaveData.SetCPoint(20000);
		Tap(250, 260); Tap(115, 110); Tap(197, 256); Tap(240, 294);
		// 20000 - 3500 = 16500. With no save, the weapon goes into a new game in slot 0.
		Assert.Equal(16500, SaveData.GetCPoint());
		Tap(250, 168);
		See("Slot 1 Warrior\nStage : 1\nMoney : 0");
		Tap(80, 118);
		// Loading waits on the review popup, as in the menu tests.
		Host.UnitySendMessage("iOSMessageHandler", "ReviewPopupCancel", "");
		Host.Frames(2);
		Assert.Equal(new[] { GameState.PLAY, 1, 3 }, new[] { gm.GetCurState(), gm.GetCurStage(), PlayerChar.instance.GetProductLevelOfType(0) });
	}
	
	[Fact]
	public void TooLittleCpLeadsToTheCpStoreWhichAnswersUnpaid() {
		Tap(250, 260);
		Tap(345, 220);
		See("Label 40,60,400,100 Not enough CP\nDo you want to buy CP?");
		Tap(197, 236);
		Assert.Equal("OVS_PurchaseCPoint", OverlayState());
		Tap(120, 50);
		See("Connecting to Server...");
		// The store answers unpaid here, so the label shows the offer but CP stays at 0.
		Assert.Contains("iOSStoreKit.RequestForBuy 0 CH_3000CP (unpaid)", Host.logs);
		Host.Frame();
		See("Label 20,20,200,60 3,000 CP");
		Assert.Equal(0, SaveData.GetCPoint());
		Tap(240, 300);
		Assert.Equal("OVS_PremiumShop", OverlayState());
	}
	
	[Fact]
	public void APaidAnswerAddsTheOptionsCpAndGoesOnToThePurchase() {
		// The store is set to answer paid. The finally block puts it back so other tests still get
		// unpaid answers.
		iOSStoreKit.AnswerPaidForTest(true);
		try {
			Tap(250, 260);
			Tap(345, 220); Tap(197, 236); Tap(120, 245);
			Host.Frame();
			Assert.Contains("Flurry: BuyCP 3", Host.logs);
			// The option tapped adds 40000 CP, and the purchase it was bought for is asked again.
			See("Label 20,20,440,90 Do you want to buy?\nYou have 40000 CP");
			See("Label 185.6,120,172,100 Increase drop rate");
		}
		finally {
			iOSStoreKit.AnswerPaidForTest(false);
		}
	}
	
	[Fact]
	public void RebirthPotionsStack() {
		SaveData.SetCPoint(3900);
		Tap(250, 260);
		Drag(400, -600);
		Tap(365, 110); Tap(197, 256);
		Tap(365, 220); Tap(197, 256);
		// 3900 - 3500 - 400 = 0, and 10 + 1 = 11: the bundle and one single potion.
		Assert.Equal(11, SaveData.GetRebirthItemCount(0));
		Assert.Equal(0, SaveData.GetCPoint());
		See("Rebirth Potion x10\n3500 CP\n(You have 11 items)");
	}
	
	[Fact]
	public void APotionRevivesAtFullHpAndIsUsedUp() {
		SaveData.SetRebirthItemCount(0, 2);
		StartGame(0);
		Die();
		// Death waits in STANDBY until a rebirth choice is made.
		Assert.Equal(GameState.STANDBY, gm.GetCurState());
		See("Use rebirth item\nRemains : 2");
		Tap(240, 110);
		Assert.Equal(GameState.PLAY, gm.GetCurState());
		Assert.Equal("off", OverlayState());
		Assert.Equal(100f, PlayerChar.instance.GetHP());
		Assert.Equal(1, SaveData.GetRebirthItemCount(0));
		Assert.True(SaveData.HasSave(0));
	}
	
	[Fact]
	public void WithoutPotionsTheButtonBuysTheBundleAndTheMenuStaysUp() {
		SaveData.SetCPoint(3500);
		StartGame(0);
		Die();
		See("Buy rebirth item");
		Tap(240, 110);
		// With no potions the same button opens the bundle's buy question.
		See("Label 185.6,120,172,100 Rebirth Potion x10");
		Tap(197, 256);
		Host.Frame();
		Assert.Equal("OVS_RebirthMenu", OverlayState());
		See("Remains : 10");
		Assert.Equal(0, SaveData.GetCPoint());
		Assert.True(SaveData.HasSave(0));
	}
	
	[Fact]
	public void PenaltyRebirthLosesTheMoneyOfThisStage() {
		StartGame(0);
		gm.AddMoney(100);
		ClearStage();
		Tap(283, 298);
		PlayerChar.instance.ResetPosition(gm.stageMaxX);
		Host.Frame();
		Assert.Equal(2, gm.GetCurStage());
		gm.AddMoney(50);
		Die();
		Tap(240, 230);
		Assert.Equal(GameState.PLAY, gm.GetCurState());
		// The 50 earned on stage 2 is lost. The 100 kept was held when that stage began.
		Assert.Equal(100, gm.GetMoney());
		Assert.Equal(100f, PlayerChar.instance.GetHP());
	}
	
	[Fact]
	public void BannersCycleEveryThreeSecondsAfterTheLastStage() {
		// With lastStage 1, clearing the first stage ends the game and shows the banners.
		gm.lastStage = 1;
		StartGame(0);
		ClearStage();
		Assert.Equal("OVS_BannerMode", OverlayState());
		See("Texture Banner0 0,0,480,320");
		See("Texture BannerText 0,0,391,175");
		Host.Frames(89);
		// Banner0 is still up after 89 frames and Banner1 two frames later, so the switch falls
		// between them.
		See("Texture Banner0 ");
		Host.Frames(2);
		See("Texture Banner1 ");
		Host.Frames(360);
		See("Texture Banner0 ");
		Tap(400, 100);
		// A tap ends the banners. The main menu shows after one frame.
		Host.Frame();
		Assert.Equal("OVS_MainMenu", OverlayState());
	}
}
