// The host's part: builds the objects of the game's scene and sets their fields as the scene file
// would, with blank placeholder art and sounds. The tests build the same scene through this class.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inputs to Build; the default 480x320 equals the layout TextBox scales from.
/// </summary>
public class SceneOptions {
	public int width = 480;
	public int height = 320;
	public string prefsFile;
	public string rankingServer;
	public string facebookAccount;
	public bool lite;
	public bool korea;
	public bool galaxyTab;
}

public static class GameScene {
	public static GameObject scripts;
	
	/// <summary>
	/// A blank 64x64 texture that carries only a name.
	/// </summary>
	static Texture Tex(string name) {
		Texture2D tex = new Texture2D(64, 64);
		tex.name = name;
		return tex;
	}
	
	static AudioClip Clip(string name) {
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}
	
	/// <summary>
	/// The parent is set before localPosition, so pos is relative to the parent when one is given
	/// and in world space otherwise.
	/// </summary>
	static GameObject Obj(string name, Vector3 pos, Transform parent = null) {
		GameObject obj = new GameObject(name);
		if (parent != null) obj.transform.parent = parent;
		obj.transform.localPosition = pos;
		return obj;
	}
	
	static T Add<T>(GameObject obj) where T : Component {
		return obj.AddComponent<T>();
	}
	
	/// <summary>
	/// A trigger collider reports overlaps without blocking movement.
	/// </summary>
	static BoxCollider Box(GameObject obj, Vector3 center, Vector3 size, bool trigger) {
		BoxCollider box = Add<BoxCollider>(obj);
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}
	
	static TextMesh Text(string name, Vector3 pos, Transform parent = null) {
		return Add<TextMesh>(Obj(name, pos, parent));
	}
	
	static SpriteText SpriteText(string name, Transform parent) {
		return Add<SpriteText>(Obj(name, Vector3.zero, parent));
	}
	
	//-----------------------------------------------------------------
	// A prefab that falls and lands on the ground (items) or flies through triggers (projectiles).
	static GameObject Body(string name, bool trigger) {
		// Adds a Rigidbody and a 0.5 x 0.5 x 1 box; trigger decides whether the box collides
		// solidly or passes through.
		GameObject prefab = Host.NewPrefab(name);
		Add<Rigidbody>(prefab);
		Box(prefab, Vector3.zero, new Vector3(0.5f, 0.5f, 1f), trigger);
		return prefab;
	}
	
	static GameObject ItemPrefab(string name, int type) {
		GameObject prefab = Body(name, false);
		// Starts at y 0.5, above the ground's top face at y 0. Type 7 gets GemItem and every other
		// type gets a plain Item.
		prefab.transform.position = new Vector3(0f, 0.5f, 0f);
		(type == 7 ? Add<GemItem>(prefab) : Add<Item>(prefab)).itemType = type;
		return prefab;
	}
	
	static GameObject Projectile<T>(string name, bool rotateOnVelocity) where T : Projectile {
		GameObject prefab = Body(name, true);
		T projectile = Add<T>(prefab);
		// True for javelins, daggers and fire knives; false for axes and bombs.
		projectile.rotateOnVelocity = rotateOnVelocity;
		projectile.camShakeDistOnCritical = 0.1f;
		return prefab;
	}
	
	static T ShopItemPrefab<T>(List<GameObject> list, int type, int level) where T : ShopItem {
		GameObject prefab = Host.NewPrefab("Product" + type + "_" + level);
		T item = Add<T>(prefab);
		item.productType = type;
		item.productLevel = level;
		// Example: type 5 level 2 costs 100 * 4 + 20 * 5 = 500, and shield level 3 costs 900 + 180
		// = 1080.
		item.price = 100 * level * level + 20 * type;
		// The icon cell has column type % 7 and row (type / 7) * 3 + level - 1; type 9 level 2
		// gives (2, 4).
		item.iconIndex = new Vector2(type % 7, (type / 7) * 3 + level - 1);
		// Levels 1, 2 and 3 unlock at stages 0, 2 and 4.
		item.minStageToBuy = (level - 1) * 2;
		list.Add(prefab);
		return item;
	}
	
	//-----------------------------------------------------------------
	// Weapon types 0-4 are melee, 5 javelin, 6 hand axe, 7 dagger, 8 bomb; three levels each.
	static void Weapons(List<GameObject> list) {
		// One effect prefab of each kind, shared by every level that uses it.
		GameObject fireEffect = Host.NewPrefab("FireEffect");
		GameObject iceEffect = Host.NewPrefab("IceEffect");
		GameObject explosionEffect = Host.NewPrefab("ExplosionEffect");
		for (int type = 0; type < 9; type++) {
			for (int level = 1; level <= 3; level++) {
				Weapon weapon = ShopItemPrefab<Weapon>(list, type, level);
				// Example: type 8 level 3 deals 10 * 3 + 2 * 8 = 46.
				weapon.attackDamage = 10f * level + 2f * type;
				weapon.criticalRate = type == 1 ? 0.3f : 0.1f;
				weapon.blowPower = type == 2 ? 4f : 2f;
				weapon.attackRange = type == 4 ? 2.5f : 1.5f;
				weapon.cooltime = type < 5 ? 0.5f : 1f;
				// No branch matches types 0-4, so those weapons keep a null projectile.
				GameObject projectile = null;
				if (type == 5) {
					projectile = Projectile<Arrow>("Javelin" + level, true);
					projectile.GetComponent<Arrow>().pierceOnBlock = true;
				}
				else if (type == 6 && level == 1) {
					// Level 1 is a plain spinning axe; levels 2 and 3 take the IceAxe branch
					// below, with the ice effect.
					projectile = Projectile<SpinningProjectile>("HandAxe" + level, false);
				}
				else if (type == 6) {
					projectile = Projectile<IceAxe>("IceAxe" + level, false);
					IceAxe iceAxe = projectile.GetComponent<IceAxe>();
					iceAxe.iceEffectPrefab = iceEffect;
					iceAxe.iceEffectDuration = 2f;
				}
				else if (type == 7 && level == 1) {
					projectile = Projectile<Arrow>("Dagger" + level, true);
				}
				else if (type == 7) {
					projectile = Projectile<FireKnife>("FireKnife" + level, true);
					FireKnife fireKnife = projectile.GetComponent<FireKnife>();
					fireKnife.fireEffectPrefab = fireEffect;
					fireKnife.fireEffectDuration = 3f;
					fireKnife.damagePerSec = 5f;
				}
				else if (type == 8) {
					projectile = Projectile<Bomb>("Bomb" + level, false);
					Bomb bomb = projectile.GetComponent<Bomb>();
					bomb.explosionEffectPrefab = explosionEffect;
					bomb.explosionTime = 1.5f;
					bomb.camShakeDist = 0.3f;
				}
				weapon.projectilePrefab = projectile;
			}
		}
		// Adds shield (type 9) and armour (type 10) at three levels each: 27 weapons plus 6 gives
		// 33 prefabs, all at levels 1-3, so a level of 0 never matches in Shop.
		for (int level = 1; level <= 3; level++) {
			ShopItemPrefab<ShopItem>(list, 9, level);
			ShopItemPrefab<ArmorSuit>(list, 10, level);
		}
	}
	
	//-----------------------------------------------------------------
	public static void Build(SceneOptions o) {
		// Host is set up before any object is created.
		Host.prefsFile = o.prefsFile;
		Host.Reset(o.width, o.height);
		// A null option keeps RankingData's existing address.
		if (o.rankingServer != null) RankingData.serverAddress = o.rankingServer;
		Facebook_IOS.accountFile = o.facebookAccount;
		
		// An orthographic size of 5 shows 10 units of height, centred on y 3.
		GameObject cameraObj = Obj("Main Camera", new Vector3(0f, 3f, -10f));
		Camera camera = Add<Camera>(cameraObj);
		camera.orthographic = true;
		camera.orthographicSize = 5f;
		Add<GameCamera>(cameraObj);
		
		GameObject blitzTime = Obj("BlitzTime", Vector3.zero, cameraObj.transform);
		Add<TextMesh>(blitzTime);
		GameObject blitzGemboard = Obj("BlitzGemboard", Vector3.zero, cameraObj.transform);
		Add<TextMesh>(blitzGemboard);
		GameObject guiBackground = Obj("GUIBackground", Vector3.zero);
		
		GUISkin skin = new GUISkin();
		GameObject overlayObj = Obj("Overlay", Vector3.zero);
		OverlayDisplay overlay = Add<OverlayDisplay>(overlayObj);
		overlay.guiSkin = skin;
		// Each name must be a public field of OverlayDisplay, or GetField returns null and
		// SetValue throws; the texture drops the suffix, so titleTexture gets a texture named
		// title.
		foreach (string name in new string[] { "titleTexture", "saveSlotTexture", "selectSlotTexture", "selectCharTexture",
			"charWarriorTexture", "charVampireTexture", "backButtonTexture", "backgroundTexture", "premiumShopTitleTexture",
			"premiumIconTexture", "cpointTexture", "loadingTexture", "difficultyTitleTexture", "creditTexture",
			"yesButtonTexture", "noButtonTexture" })
			typeof(OverlayDisplay).GetField(name).SetValue(overlay, Tex(name.Replace("Texture", string.Empty)));
		overlay.audioObj = Add<AudioSource>(overlayObj);
		overlay.buttonSound = Clip("button");
		
		// Player and ground.
		GameObject playerObj = Obj("Player", new Vector3(-6f, 0f, 0f));
		// The player starts at x -6.
		PlayerChar player = Add<PlayerChar>(playerObj);
		player.audioObj = Add<AudioSource>(playerObj);
		// The trigger box spans y 0 to 2 above the player's pivot.
		Box(playerObj, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1f), true);
		GameObject groundObj = Obj("Ground", Vector3.zero);
		Add<Ground>(groundObj);
		// Solid ground 40 units wide whose top face is at y 0.
		Box(groundObj, new Vector3(0f, -0.5f, 0f), new Vector3(40f, 1f, 10f), false);
		
		// The "Scripts" object holds the managers; StoreKit answers it by name.
		scripts = new GameObject("Scripts");
		MyUIManager ui = Add<MyUIManager>(scripts);
		InputManager input = Add<InputManager>(scripts);
		GameManager gm = Add<GameManager>(scripts);
		Add<Constants>(scripts);
		Shop shop = Add<Shop>(scripts);
		ItemManager items = Add<ItemManager>(scripts);
		EnemyManager enemies = Add<EnemyManager>(scripts);
		Add<Option>(scripts);
		BGMManager bgm = Add<BGMManager>(scripts);
		_SpriteUI spriteUI = Add<_SpriteUI>(scripts);
		TextBox textBox = Add<TextBox>(scripts);
		AudioSource audio = Add<AudioSource>(scripts);
		
		ui._version = "1.0";
		ui._isLiteVersion = o.lite;
		ui._isKoreaVersion = o.korea;
		ui._deviceType = o.galaxyTab ? DeviceType.GALAXY_TAB : DeviceType.SMART_PHONE;
		ui._blitzTimeObj = blitzTime;
		ui._blitzGemboardObj = blitzGemboard;
		ui._spriteUI = spriteUI;
		ui._audioObj = audio;
		ui._buttonSound = Clip("button");
		ui._overlayDisplayObj = overlayObj;
		ui._guiBackgroundObj = guiBackground;
		ui._mainCamera = camera;
		
		input.audioObj = audio;
		input.criticalHitSound = Clip("criticalHit");
		// GameManager gets this same TextBox below; Shop builds its GameToolTip from GameManager's
		// copy.
		input.textBox = textBox;
		
		gm.inputManager = input;
		gm.overlayDisplay = overlay;
		gm.bgmManager = bgm;
		gm.textBox = textBox;
		gm.moneyText = Text("Money", new Vector3(6.25f, 6.1f, 0f));
		
		bgm.audioObj = Add<AudioSource>(Obj("BGM", Vector3.zero));
		bgm.bgmClips = new AudioClip[] { Clip("bgm0"), Clip("bgm1") };
		
		textBox.guiSkin = skin;
		textBox.boxTexture = Tex("textBox");
		textBox.arrowTexture = Tex("arrow");
		textBox.yesButtonTexture = Tex("yes");
		textBox.noButtonTexture = Tex("no");
		
		// Shop: every product prefab and the fifteen product icons (types 0-14).
		List<GameObject> products = new List<GameObject>();
		Weapons(products);
		// This array is what GetShopItemPrefabOf searches.
		shop.shopItemPrefabs = products.ToArray();
		shop.healPrice = 100;
		shop.healIconIndex = new Vector2(4, 6);
		shop.buySound = Clip("buy");
		shop.cantBuySound = Clip("cantBuy");
		// The shop shows and hides this parent, which carries every icon under it.
		shop.shopObj = Obj("ShopIcons", Vector3.zero);
		shop.productIcons = new ProductIcon[15];
		for (int i = 0; i < 15; i++) {
			// Five columns 2 units apart, from x -4 to 4, in three rows at y 6.5, 5 and 3.5; icon
			// 7 sits at (0, 5).
			GameObject iconObj = Obj("ProductIcon" + i, new Vector3(-4f + (i % 5) * 2f, 6.5f - (i / 5) * 1.5f, 0f), shop.shopObj.transform);
			Box(iconObj, Vector3.zero, new Vector3(1.2f, 1.2f, 1f), true);
			ProductIcon icon = Add<ProductIcon>(iconObj);
			icon.iconSize = new Vector2(0.0625f, 0.0625f);
			icon.iconOffset = new Vector2(0.5f, 0f);
			// These names must match the child objects created just below.
			icon.iconNodeName = "Icon";
			icon.priceNodeName = "Price";
			icon.textNodeName = "Text";
			icon.levelNodeName = "Level";
			// Icon i shows product type i.
			icon.SetProductType(i);
			Add<MeshRenderer>(Obj("Icon", Vector3.zero, iconObj.transform)).material = new Material();
			Text("Price", new Vector3(0f, -0.5f, 0f), iconObj.transform);
			Text("Text", Vector3.zero, iconObj.transform).text = "Empty";
			Text("Level", new Vector3(0f, 0.5f, 0f), iconObj.transform);
			shop.productIcons[i] = icon;
		}
		
		// Items and enemies.
		items.coinPrefab = ItemPrefab("Coin", 6);
		items.healingItemPrefab = ItemPrefab("HealingItem", 2);
		items.powerupItemPrefab = ItemPrefab("PowerUpItem", 3);
		// The item type numbers match PlayerChar's buff slots (1 armour, 3 attack, 4 speed), so
		// AddBuff can index by item type.
		items.armorupItemPrefab = ItemPrefab("ArmorUpItem", 1);
		items.speedupItemPrefab = ItemPrefab("SpeedUpItem", 4);
		items.keyItemPrefab = ItemPrefab("Key", 5);
		items.stageClearItemPrefab = ItemPrefab("StageClearItem", 0);
		items.stageClearItemDropRate = 1;
		// Three gem prefabs, all of item type 7.
		items.gemItemPrefabs = new GameObject[] { ItemPrefab("Gem0", 7), ItemPrefab("Gem1", 7), ItemPrefab("Gem2", 7) };
		items.gemItemDropCountRate = new int[] { 5, 3, 2 };
		enemies.enemyPrefabs = new GameObject[2];
		GameObject bloodEffect = Host.NewPrefab("BloodEffect");
		for (int i = 0; i < 2; i++) {
			GameObject enemyObj = Host.NewPrefab(i == 0 ? "Enemy" : "ShieldEnemy");
			// Pivot at the middle, so drops fall from there.
			enemyObj.transform.position = new Vector3(0f, 1f, 0f);
			Box(enemyObj, Vector3.zero, new Vector3(1f, 2f, 1f), true);
			EnemyChar enemy = Add<EnemyChar>(enemyObj);
			// The plain enemy has 30 HP; the shield enemy has 40 HP and hasShield set.
			enemy.maxHP = 30f + 10f * i;
			enemy.hasShield = i == 1;
			// gemType follows the prefab index, 0 or 1.
			enemy.gemType = i;
			enemy.bloodEffectPrefab = bloodEffect;
			enemies.enemyPrefabs[i] = enemyObj;
		}
		
		// The ranking panel (EZGUI), its handlers and the native message receiver.
		GameObject panelObj = Obj("RankingPanel", Vector3.zero);
		// The panel's handlers report to the UI manager wired above.
		Add<EZGUIEventHandler>(panelObj)._myUIManager = ui;
		RankingData ranking = Add<RankingData>(panelObj);
		ranking._rankListText = SpriteText("RankList", panelObj.transform);
		ranking._refreshTimeText = SpriteText("RefreshTime", panelObj.transform);
		ranking._messageText = SpriteText("Message", panelObj.transform);
		Add<UIPanelManager>(panelObj);
		// Native messages also go to the same UI manager.
		Add<iOSMessageHandler>(Obj("iOSMessageHandler", Vector3.zero)).myUIManager = ui;
		
		GameObject logObj = Obj("LogGUIText", Vector3.zero);
		// The logger writes through a SpriteText on its own object.
		Add<LogGUIText>(logObj)._spriteText = Add<SpriteText>(logObj);
		
		// Runs last, once every field above is wired.
		Host.StartScene();
	}
}
