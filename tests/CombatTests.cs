/*
 * Drives the game through Host. Each test starts a new game with Play, puts enemies or items next
 * to the player, presses keys or taps screen points, and steps frames with Host.Frame or
 * Host.Frames. It then asserts on hit points, money, keys, game state and how many clones of a
 * named object exist. PlayerChar, EnemyManager and the other managers are read through their
 * static instance fields, so the helpers reach the objects of the game now running.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest {
	/// <summary>
	/// An expression-bodied property, so each use reads PlayerChar.instance afresh and follows the
	/// player of whichever game is current.
	/// </summary>
	static PlayerChar P => PlayerChar.instance;
	static float X => P.transform.position.x;
	static EnemyManager EM => EnemyManager.instance;
	/// <summary>
	/// The tests see a camera shake as the camera no longer standing at this point.
	/// </summary>
	static readonly Vector3 camPos = new Vector3(0f, 3f, -10f);
	
	// A new game through the menus; unless asked, no enemies come but the test's own.
	void Play(bool spawns = false) {
		Tap(90, 168); Tap(80, 110); Tap(150, 180); Tap(240, 120);
		Host.Frames(30);
		Dismiss();
		// Play(true) leaves maxEnemies as the game set it, which the spawning test needs.
		if (!spawns) EM.maxEnemies = 0;
	}
	
	// The guide's box takes a tap after half a second.
	static void Dismiss() {
		Host.Frames(16);
		Tap(240, 150);
	}
	
	/// <summary>
	/// Steps at most 600 frames and stops as soon as done() holds; the final assert fails the test,
	/// rather than hanging it, when the condition never comes true.
	/// </summary>
	static void Until(System.Func<bool> done) {
		for (int i = 0; i < 600 && !done(); i++) Host.Frame();
		Assert.True(done());
	}
	
	/// <summary>
	/// The enemy appears dx from the player's current x, so a negative dx puts it behind. hp 0
	/// keeps the prefab's hit points; Enemy(0, 1f, 100f) sets them to 100.
	/// </summary>
	static EnemyChar Enemy(int kind, float dx, float hp = 0f) {
		EnemyChar enemy = EM.Spawn(EM.enemyPrefabs[kind], X + dx);
		if (hp > 0f) enemy.SetMaxHP(hp);
		return enemy;
	}
	
	/// <summary>
	/// Three units above the player, so the item falls onto the player and is picked up there.
	/// </summary>
	static Item Drop(GameObject prefab) => ItemManager.instance.SpawnItemPrefab(prefab, P.transform.position + Vector3.up * 3);
	
	/// <summary>
	/// Only clones count, since Instantiate names them with the (Clone) suffix: Count("Dagger1")
	/// matches "Dagger1(Clone)".
	/// </summary>
	static int Count(string name) => Host.objects.Count(g => g.name == name + "(Clone)");
	
	// A first pick-up of a kind pauses for its guide box.
	static void PickUp(GameObject prefab) {
		Item item = Drop(prefab);
		// A picked-up item is destroyed, and a destroyed Object converts to false.
		Until(() => !item);
		Dismiss();
	}
	
	// A weapon bought and dragged onto an attack slot.
	static void Arm(int slot, int type, int level) {
		P.TakeWeapon(Shop.instance.GetShopItemPrefabOf(type, level), type);
		// SendMessage carries one argument, so slot and type travel as a Vector2: Arm(2, 5, 1)
		// sends (2, 5).
		GameScene.scripts.SendMessage("SetWeaponOfSlot", new Vector2(slot, type));
	}
	
	bool Shown(string sprite) => !Field<_Sprite>(Field<InGameGUI>(ui, "_ingameGUI"), sprite).hidden;
	
	/// <summary>
	/// The extra frame after the key is released lets that release take effect before the next
	/// step.
	/// </summary>
	static void Walk(int frames) {
		Host.SetKey(KeyCode.RightArrow, true);
		Host.Frames(frames);
		Host.SetKey(KeyCode.RightArrow, false);
		Host.Frame();
	}
	
	// The level 3 type 4 weapon in slot 2 kills with one blow.
	static void Kill() {
		Enemy(0, 1f);
		// Slot 2 fires on Alpha3, as keys map Alpha1 + slot (see CriticalHitsShowPlayAndShake).
		Key(KeyCode.Alpha3);
		Host.Frames(14);
	}
	
	[Fact]
	public void EnemiesComeFromTheEdgesAndHitThePlayerInReach() {
		Play(true);
		Until(() => EM.GetEnemyArray().Count == 1);
		// The one spawned enemy stands 8 units from x = 0, on either side.
		Assert.Equal(8f, Mathf.Abs(((EnemyChar)EM.GetEnemyArray()[0]).transform.position.x));
		Until(() => P.GetHP() < 100f);
		// One enemy hit takes 10 of the player's 100 hit points.
		Assert.Equal(90f, P.GetHP());
	}
	
	[Fact]
	public void TheSwordHurtsAndKnocksBackEnemiesInReachInFront() {
		Play();
		EnemyChar front = Enemy(0, 1f), far = Enemy(0, 3f), behind = Enemy(0, -1f);
		Key(KeyCode.Alpha1);
		// Only the enemy 1 unit in front loses 10 (30 to 20); the one 3 units ahead and the one
		// behind keep 30.
		Assert.Equal(new[] { 20f, 30f, 30f }, new[] { front.GetHP(), far.GetHP(), behind.GetHP() });
		Host.Frames(8);
		// Knock-back moves the front enemy from 1 unit to about 1.5 units ahead of the player.
		Assert.InRange(front.transform.position.x - X, 1.4f, 1.6f);
	}
	
	[Fact]
	public void AHitShowsBloodForAMomentUntilTheOptionTurnsItOff() {
		Play();
		Enemy(0, 1f);
		Key(KeyCode.Alpha1);
		Assert.Equal(1, Count("BloodEffect"));
		Host.Frames(16);
		Assert.Equal(0, Count("BloodEffect"));
		// Escape and the four taps leave the game and switch the blood option off through the
		// menus; Play then starts afresh.
		Key(KeyCode.Escape);
		Tap(197, 298);
		Tap(90, 214);
		Tap(320, 200);
		Tap(48, 296);
		Play();
		Enemy(0, 1f);
		Key(KeyCode.Alpha1);
		Assert.Equal(0, Count("BloodEffect"));
	}
	
	[Fact]
	public void AShieldBlocksTheDaggerButNotTheJavelin() {
		Play();
		Arm(2, 5, 1);
		EnemyChar shielded = Enemy(1, 3f);
		Key(KeyCode.Alpha2);
		Until(() => Count("Dagger1") == 0);
		// The shield blocks the dagger, so HP is still 40; the javelin takes 20.
		Assert.Equal(40f, shielded.GetHP());
		Key(KeyCode.Alpha3);
		Until(() => Count("Javelin1") == 0);
		Assert.Equal(20f, shielded.GetHP());
	}
	
	[Fact]
	public void TheHandAxeHurtsAndFromLevelTwoFreezes() {
		Play();
		Arm(2, 6, 1);
		EnemyChar enemy = Enemy(0, 3f, 100f);
		Key(KeyCode.Alpha3);
		Until(() => enemy.GetHP() < 100f);
		// Level 1 takes 22 (100 to 78) and does not freeze; level 2 takes 32 more (78 to 46) and
		// freezes.
		Assert.Equal(78f, enemy.GetHP());
		Assert.False(enemy.IsFrozen());
		Arm(2, 6, 2);
		Host.Frames(30);
		Key(KeyCode.Alpha3);
		Until(() => enemy.IsFrozen());
		Assert.Equal(46f, enemy.GetHP());
		Host.Frames(9);
		// While frozen, x stays fixed across 30 frames; afterwards the enemy moves toward lower x
		// again.
		float x = enemy.transform.position.x;
		Host.Frames(30);
		Assert.Equal(x, enemy.transform.position.x);
		Host.Frames(30);
		Assert.True(enemy.transform.position.x < x);
	}
	
	[Fact]
	public void TheFireKnifeBurnsEvenWhenTheShieldBlocksIt() {
		Play();
		Arm(1, 7, 2);
		EnemyChar shielded = Enemy(1, 3f);
		Key(KeyCode.Alpha2);
		Until(() => Count("FireEffect") == 1);
		// Precision 0 compares the values rounded to whole numbers.
		Assert.Equal(40f, shielded.GetHP(), 0);
		Host.Frames(100);
		// The burn takes 15 more (40 to 25) over 100 frames, and then its effect is gone.
		Assert.Equal(25f, shielded.GetHP(), 0);
		Assert.Equal(0, Count("FireEffect"));
	}
	
	// The blast's loop over the enemies survives the kills it makes.
	[Fact]
	public void TheBombBouncesThenBlowsUpEveryEnemyInRange() {
		Play();
		Arm(2, 8, 3);
		EnemyChar behind = Enemy(0, -1.5f);
		Enemy(0, 6f);
		Enemy(1, 7f);
		Key(KeyCode.Alpha3);
		Rigidbody bomb = Host.objects.First(g => g.name == "Bomb3(Clone)").rigidbody;
		float up = 0f, low = 1f;
		for (int i = 0; i < 40; i++) {
			Host.Frame();
			// Past the seventh frame, an upward velocity can only come from a bounce; low records
			// the lowest point the bomb reached.
			if (i > 6) up = Mathf.Max(up, bomb.velocity.y);
			low = Mathf.Min(low, bomb.transform.position.y);
		}
		Assert.True(up > 0f);
		Assert.InRange(low, 0.2f, 0.3f);
		Until(() => Count("ExplosionEffect") > 0);
		Host.Frames(2);
		Assert.Equal(1, Count("ExplosionEffect"));
		// The two enemies at 6 and 7 die; the one 1.5 units behind is out of range and keeps 30.
		Assert.Equal(2, gm.GetCurStageKills());
		Assert.Equal(30f, behind.GetHP());
		Assert.NotEqual(camPos, GameCamera.instance.transform.position);
	}
	
	[Fact]
	public void CriticalHitsShowPlayAndShake() {
		Play();
		foreach (int slot in new[] { 0, 1 }) {
			// A rate of 1 makes every hit critical: slot 0 (Alpha1) takes 20 and slot 1 (Alpha2)
			// takes 48.
			P.GetWeaponClassObjBySlot(slot).criticalRate = 1f;
			Host.sounds.Clear();
			EnemyChar enemy = Enemy(0, 1f, 100f);
			Key(KeyCode.Alpha1 + slot);
			Until(() => enemy.GetHP() < 100f);
			Assert.Equal(slot == 0 ? 80f : 52f, enemy.GetHP());
			Assert.True(Shown("_critical"));
			Assert.Contains("criticalHit", Host.sounds);
			Host.Frame();
			Assert.NotEqual(camPos, GameCamera.instance.transform.position);
			// Clears the enemy and waits 30 frames before the next slot's round.
			EM.Clear();
			Host.Frames(30);
		}
	}
	
	[Fact]
	public void KillsDropFallingItemsButNoKeyBefore31KillsNorWhileOneIsHeld() {
		Play();
		Arm(2, 4, 3);
		Enemy(0, 1f);
		Key(KeyCode.Alpha3);
		Item item = (Item)Field<UnityScript.Lang.Array>(ItemManager.instance, "itemArray")[0];
		Assert.True(item.transform.position.y > 0.25f);
		Until(() => item.rigidbody.isKinematic);
		Assert.InRange(item.transform.position.y, 0f, 0.25f);
		// An enemy killed 1 unit past stageMaxX drops its item at stageMaxX, not beyond it.
		EM.Spawn(EM.enemyPrefabs[0], gm.stageMaxX + 1f).Damage(1000f);
		Assert.Equal(gm.stageMaxX, ((Item)Field<UnityScript.Lang.Array>(ItemManager.instance, "itemArray")[1]).transform.position.x);
		while (Count("Key") == 0 && gm.GetCurStageKills() < 60) Kill();
		// Kills stop at the first key or at 60. A key must appear after at least 31 kills and
		// before 60.
		Assert.InRange(gm.GetCurStageKills(), 31, 59);
		// Walking picks the key up, and the Dismiss then closes the guide box of the first key
		// pick-up.
		Walk(10);
		Dismiss();
		Assert.Equal(1, P.GetKeyCount());
		// With a key held, 20 more kills drop no key.
		for (int i = 0; i < 20; i++) Kill();
		Assert.Equal(0, Count("Key"));
	}
	
	[Fact]
	public void PickUpsGiveMoneyKeyHealingAndUpsForTenSeconds() {
		Play();
		ItemManager items = ItemManager.instance;
		PickUp(items.coinPrefab);
		// One coin is worth 10.
		Assert.Equal(10, gm.GetMoney());
		PickUp(items.keyItemPrefab);
		Assert.True(Shown("_keyIcon"));
		PickUp(items.speedupItemPrefab);
		PickUp(items.powerupItemPrefab);
		EnemyChar enemy = Enemy(0, 1f, 100f);
		Key(KeyCode.Alpha1);
		// Under the power-up the sword takes 15, where it took 10 in
		// TheSwordHurtsAndKnocksBackEnemiesInReachInFront.
		Assert.Equal(85f, enemy.GetHP());
		Until(() => P.GetHP() < 100f);
		PickUp(items.healingItemPrefab);
		Assert.Equal(100f, P.GetHP());
		float x = X;
		Walk(10);
		// Under the speed-up, 10 frames of walking cover 2 units; after 270 more frames they cover
		// 1.33, a third less.
		Assert.Equal(x + 2f, X, 2);
		Host.Frames(270);
		x = X;
		Walk(10);
		Assert.Equal(x + 1.33f, X, 2);
	}
	
	[Fact]
	public void TheKeyOpensTheDoorToTheShopAndItsExitToTheNextStage() {
		Play();
		ItemManager items = ItemManager.instance;
		foreach (float x in new[] { -7f, -7.2f }) items.SpawnItemPrefab(items.coinPrefab, new Vector3(x, 1f, 0f));
		items.SpawnItemPrefab(items.keyItemPrefab, new Vector3(-7.4f, 1f, 0f));
		Walk(110);
		Assert.Equal(GameState.PLAY, gm.GetCurState());
		Drop(items.keyItemPrefab);
		// The state turns to SHOP only once this dropped key reaches the player.
		Until(() => gm.GetCurState() == GameState.SHOP);
		Host.Frame();
		Assert.Equal(0, Count("Key"));
		Assert.Equal(20, gm.GetMoney());
		Assert.Equal(1, PlayerPrefs.GetInt("BestStage"));
		Assert.True(SaveData.HasSave(0));
		Assert.True(Shop.instance.isCurrentShopping());
		Host.Frames(16);
		Tap(283, 298);
		Assert.Equal(GameState.SHOP, gm.GetCurState());
		Walk(110);
		Assert.Equal(2, gm.GetCurStage());
		Assert.False(Shop.instance.isCurrentShopping());
		Assert.Equal(32, Field<int>(items, "coinSpawnKillCount"));
	}
	
	[Fact]
	public void TheDoorTakesEveryKeySoNoneCarriesIntoTheNextStage() {
		Play();
		P.AddKey();
		P.AddKey();
		// Placing the player at stageMaxX holding two keys turns the state to SHOP in one frame
		// and takes both keys.
		P.transform.position = new Vector3(gm.stageMaxX, 0f, 0f);
		Host.Frame();
		Assert.Equal(GameState.SHOP, gm.GetCurState());
		Assert.Equal(0, P.GetKeyCount());
	}
	
	[Fact]
	public void TheClearItemDropsAtItsRateAndPickedUpClearsTheStageIntoTheShop() {
		Play();
		// A rate of 100 makes the one kill below drop the clear item.
		ItemManager.instance.stageClearItemDropRate = 100;
		Arm(2, 4, 3);
		Kill();
		Assert.Equal(1, Count("StageClearItem"));
		Walk(10);
		Assert.Equal(GameState.SHOP, gm.GetCurState());
	}
}
