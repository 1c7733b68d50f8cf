using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest {
	static PlayerChar P => PlayerChar.instance;
	static float X => P.GetTransform().position.x;
	
	// A new game through the menus (slot 1, first class, easy), the stage's guide box tapped away;
	// unless asked, no enemy comes but the test's own.
	void Play(bool spawns = false) {
		Tap(90, 168); Tap(80, 110); Tap(150, 180); Tap(240, 120);
		Host.Frames(30);
		Dismiss();
		if (!spawns) EnemyManager.instance.maxEnemies = 0;
	}
	
	// The guide's box takes a tap after half a second.
	static void Dismiss() {
		Host.Frames(16);
		Tap(240, 150);
	}
	
	static void Until(Func<bool> done, int frames = 900) {
		for (int i = 0; i < frames && !done(); i++) Host.Frame();
		Assert.True(done());
	}
	
	static EnemyChar Enemy(int kind, float dx, float hp = 0f) {
		EnemyChar enemy = EnemyManager.instance.Spawn(EnemyManager.instance.enemyPrefabs[kind], X + dx);
		if (hp > 0f) enemy.SetMaxHP(hp);
		return enemy;
	}
	
	static Item Drop(GameObject prefab, float dx = 0f) {
		return ItemManager.instance.SpawnItemPrefab(prefab, P.GetTransform().position + new Vector3(dx, 3f, 0f));
	}
	
	// A weapon bought and dragged onto an attack slot, as the shop and the inventory do.
	static Weapon Arm(int slot, int type, int level) {
		P.TakeWeapon(Shop.instance.GetShopItemPrefabOf(type, level), type);
		GameScene.scripts.SendMessage("SetWeaponOfSlot", new Vector2(slot, type));
		return P.GetWeaponClassObjBySlot(slot);
	}
	
	static void Hold(KeyCode key, int frames) {
		Host.SetKey(key, true);
		Host.Frames(frames);
		Host.SetKey(key, false);
		Host.Frame();
	}
	
	static int Count(string name) {
		return Host.objects.Count(g => g.name == name + "(Clone)");
	}
	
	//-----------------------------------------------------------------
	[Fact]
	public void EnemiesComeFromTheEdgesWalkUpAndHitThroughArmour() {
		Play(true);
		Until(() => EnemyManager.instance.GetEnemyArray().Count == 1);
		Assert.Equal(8f, Mathf.Abs(((EnemyChar)EnemyManager.instance.GetEnemyArray()[0]).GetTransform().position.x));
		Until(() => P.GetHP() < 100f);
		Assert.Equal(90f, P.GetHP());
		Assert.Contains(EnemyManager.instance.GetEnemyArray().Cast<EnemyChar>(), e => Mathf.Abs(e.GetTransform().position.x - X) <= 1f);
		Drop(ItemManager.instance.armorupItemPrefab);
		Until(() => Time.timeScale == 0f);
		Dismiss();
		Until(() => P.GetHP() < 90f);
		Assert.Equal(83f, P.GetHP(), 3);
	}
	
	[Fact]
	public void TheSwordHurtsEnemiesInReachInFrontAndKnocksThemBack() {
		Play();
		EnemyChar front = Enemy(0, 1f), far = Enemy(0, 3f), behind = Enemy(0, -1f);
		Key(KeyCode.Alpha1);
		Assert.Equal(new float[] { 20f, 30f, 30f }, new float[] { front.GetHP(), far.GetHP(), behind.GetHP() });
		Host.Frames(8);
		Assert.InRange(front.GetTransform().position.x - X, 1.4f, 1.6f);
	}
	
	[Fact]
	public void AShieldBlocksTheDaggerButNotTheJavelin() {
		Play();
		Arm(2, 5, 1);
		EnemyChar shielded = Enemy(1, 3f);
		Key(KeyCode.Alpha2);
		Until(() => Count("Dagger1") == 0, 30);
		Assert.Equal(40f, shielded.GetHP());
		Key(KeyCode.Alpha3);
		Until(() => Count("Javelin1") == 0, 30);
		Assert.Equal(20f, shielded.GetHP());
	}
	
	[Fact]
	public void TheHandAxeHurtsAndFromLevelTwoFreezes() {
		Play();
		Arm(2, 6, 1);
		EnemyChar enemy = Enemy(0, 3f, 100f);
		Key(KeyCode.Alpha3);
		Until(() => enemy.GetHP() < 100f, 30);
		Assert.Equal(78f, enemy.GetHP());
		Assert.False(enemy.IsFrozen());
		Arm(2, 6, 2);
		Host.Frames(30);
		Key(KeyCode.Alpha3);
		Until(() => enemy.IsFrozen(), 30);
		Assert.Equal(46f, enemy.GetHP());
		Host.Frames(10);
		float x = enemy.GetTransform().position.x;
		Host.Frames(30);
		Assert.Equal(x, enemy.GetTransform().position.x);
		Assert.Equal(1, Count("IceEffect"));
		Host.Frames(30);
		Assert.True(enemy.GetTransform().position.x < x);
		Assert.Equal(0, Count("IceEffect"));
	}
	
	[Fact]
	public void TheFireKnifeBurnsEvenWhenTheShieldBlocksIt() {
		Play();
		Arm(1, 7, 2);
		EnemyChar shielded = Enemy(1, 3f);
		Key(KeyCode.Alpha2);
		Until(() => Count("FireEffect") == 1, 30);
		Assert.Equal(40f, shielded.GetHP(), 0);
		Host.Frames(100);
		Assert.Equal(25f, shielded.GetHP(), 0);
		Assert.Equal(0, Count("FireEffect"));
	}
	
	[Fact]
	public void TheBombBouncesThenBlowsUpEveryEnemyInRangeAndShakesTheCamera() {
		Play();
		Arm(2, 8, 3);
		EnemyChar near = Enemy(0, 6f), shielded = Enemy(1, 7f), behind = Enemy(0, -1.5f);
		Key(KeyCode.Alpha3);
		Rigidbody bomb = Host.objects.First(g => g.name == "Bomb3(Clone)").rigidbody;
		float up = 0f, low = 1f;
		for (int i = 0; i < 40; i++) {
			Host.Frame();
			if (bomb.velocity.y > 0f && i > 5) up++;
			low = Mathf.Min(low, bomb.transform.position.y);
		}
		Assert.True(up > 0);
		Assert.InRange(low, 0.2f, 0.3f);
		Until(() => Count("ExplosionEffect") == 1, 10);
		Assert.Equal(2, gm.GetCurStageKills());
		Assert.Equal(30f, behind.GetHP());
		Assert.NotEqual(3f, GameCamera.instance.transform.position.y);
		Host.Frames(25);
		Assert.Equal(new Vector3(0f, 3f, -10f), GameCamera.instance.transform.position);
		Assert.Single(EnemyManager.instance.GetEnemyArray().Cast<EnemyChar>());
	}
	
	[Fact]
	public void CriticalHitsShowTheirEffectPlayTheSoundAndShakeTheCamera() {
		Play();
		InGameGUI hud = Field<InGameGUI>(ui, "_ingameGUI");
		foreach (int slot in new int[] { 0, 1 }) {
			P.GetWeaponClassObjBySlot(slot).criticalRate = 1f;
			Host.sounds.Clear();
			EnemyChar enemy = Enemy(0, 1f, 100f);
			Key(slot == 0 ? KeyCode.Alpha1 : KeyCode.Alpha2);
			Until(() => enemy.GetHP() < 100f, 20);
			Assert.Equal(slot == 0 ? 80f : 52f, enemy.GetHP());
			Assert.False(Field<_Sprite>(hud, "_critical").hidden);
			Assert.Contains("criticalHit", Host.sounds);
			Host.Frame();
			Assert.NotEqual(new Vector3(0f, 3f, -10f), GameCamera.instance.transform.position);
			EnemyManager.instance.Clear();
			Host.Frames(30);
		}
	}
}
