/*
 * Holds the player's run state and turns input calls into movement, attacks and HP changes. Gear
 * goes to and from a semicolon string: GetGearString writes it for SaveData, and SetGearString
 * rebuilds the weapons by looking up their prefabs in Shop. Move, Attack and Update all check
 * CanAct first. Buffs are end times compared with Time.time, and both speed and Damage read them.
 * Every change to HP, keys or weapons is reported to GameManager's InputManager so the HUD stays
 * current.
 */
using UnityEngine;

/// <summary>
/// The player: class, movement, gear (weapons by type and by attack slot, shield, armour), attack
/// cool times, keys, buffs and damage lowered by armour.
/// </summary>
[System.Serializable]
public class PlayerChar : Character {
	/// <summary>
	/// Set in Awake; SaveData and Shop reach the player only through it, so the last PlayerChar to
	/// wake is the one they use.
	/// </summary>
	public static PlayerChar instance;
	
	public int classID;
	public int armorLevel;
	public int shieldLevel;
	public float baseMaxHP = 100f;
	public float hpPerShieldLevel = 20f;
	public float moveSpeed = 4f;
	public float buffFactor = 1.5f;
	public AudioSource audioObj;
	
	/// <summary>
	/// Indexed by weapon type 0-8, with null meaning not owned; each entry is the Weapon component
	/// of a shop prefab.
	/// </summary>
	protected Weapon[] weapons = new Weapon[9];
	/// <summary>
	/// Weapon type held by each of the four attack slots, with -1 for an empty slot; SetWeaponSlot
	/// keeps each type in at most one slot.
	/// </summary>
	protected int[] slotWeaponTypes = new int[4];
	/// <summary>
	/// Time.time at which each slot may attack again; zero lets it attack at once.
	/// </summary>
	protected float[] slotCooltimeEnd = new float[4];
	protected int keyCount;
	protected int moveDir;
	protected int facing = 1;
	// Buff end times by item type: 1 armour, 3 attack, 4 speed.
	protected float[] buffEndTime = new float[5];
	
	//-----------------------------------------------------------------
	public override void Awake() {
		base.Awake();
		instance = this;
	}
	
	public virtual GameObject GetGameObj() {
		return gameObject;
	}
	
	public virtual void SetClass(int classID) {
		this.classID = classID;
	}
	
	//-----------------------------------------------------------------
	// A new game starts with the level 1 sword in slot 0 and the level 1 dagger in slot 1.
	public virtual void ResetGear() {
		// SetGearString reads this as nine weapon levels (types 0 and 7 at level 1), shield 0,
		// armour 0, then slot types 0, 7, -1, -1.
		SetGearString("1,0,0,0,0,0,0,1,0;0;0;0,7,-1,-1");
	}
	
	public virtual string GetGearString() {
		string levels = string.Empty;
		for (int i = 0; i < 9; i++)
			levels += (i > 0 ? "," : string.Empty) + GetProductLevelOfType(i);
		// An unowned weapon writes 0, so the string always holds nine levels; a fresh game gives
		// "1,0,0,0,0,0,0,1,0;0;0;0,7,-1,-1".
		return levels + ";" + shieldLevel + ";" + armorLevel + ";" + string.Join(",", slotWeaponTypes);
	}
	
	/// <summary>
	/// Expects exactly the layout GetGearString writes; missing parts or numbers make the indexing
	/// or int.Parse throw. Shop.instance must already be set. A level of 0 finds no prefab, so that
	/// weapon type becomes null.
	/// </summary>
	public virtual void SetGearString(string gear) {
		string[] parts = gear.Split(';');
		string[] levels = parts[0].Split(',');
		for (int i = 0; i < 9; i++) {
			GameObject prefab = Shop.instance.GetShopItemPrefabOf(i, int.Parse(levels[i]));
			weapons[i] = prefab ? (Weapon)prefab.GetComponent(typeof(Weapon)) : null;
		}
		shieldLevel = int.Parse(parts[1]);
		armorLevel = int.Parse(parts[2]);
		string[] slots = parts[3].Split(',');
		for (int i = 0; i < 4; i++)
			slotWeaponTypes[i] = int.Parse(slots[i]);
	}
	
	//-----------------------------------------------------------------
	public virtual void OnGameStart() {
		keyCount = 0;
		moveDir = 0;
		for (int i = 0; i < buffEndTime.Length; i++) buffEndTime[i] = 0f;
		for (int i = 0; i < 4; i++) slotCooltimeEnd[i] = 0f;
		// Same formula as TakeShield; with the default fields, shield level 2 gives 100 + 2 * 20 =
		// 140 HP.
		maxHP = baseMaxHP + shieldLevel * hpPerShieldLevel;
		hp = maxHP;
		InputManager inputManager = GameManager.instance.inputManager;
		inputManager.OnMaxHPChanged();
		inputManager.OnAttackWeaponChanged();
		inputManager.RefreshKeyIcon();
	}
	
	public virtual void ResetPosition(float x) {
		Vector3 pos = transformObj.position;
		pos.x = x;
		transformObj.position = pos;
		// facing goes back to +1, its starting value.
		facing = 1;
	}
	
	//-----------------------------------------------------------------
	public virtual Weapon GetWeaponClassObj(int weaponType) {
		return weapons[weaponType];
	}
	
	public virtual Weapon GetWeaponClassObjBySlot(int slot) {
		int weaponType = slotWeaponTypes[slot];
		// -1 marks an empty slot and returns null instead of indexing weapons.
		return weaponType < 0 ? null : weapons[weaponType];
	}
	
	// A weapon held in another slot moves to this one.
	public virtual void SetWeaponSlot(int slot, int weaponType) {
		// Types the player does not own are ignored. Example: with slots 0,7,-1,-1,
		// SetWeaponSlot(2, 0) gives -1,7,0,-1.
		if (weapons[weaponType] == null)
			return;
		for (int i = 0; i < 4; i++)
			if (slotWeaponTypes[i] == weaponType) slotWeaponTypes[i] = -1;
		slotWeaponTypes[slot] = weaponType;
	}
	
	public virtual int GetProductLevelOfType(int productType) {
		// Product types 9 and 10 are stored as plain levels, not as Weapon objects.
		if (productType == 9) return shieldLevel;
		if (productType == 10) return armorLevel;
		return weapons[productType] ? weapons[productType].productLevel : 0;
	}
	
	public virtual void TakeWeapon(GameObject prefab, int weaponType) {
		weapons[weaponType] = (Weapon)prefab.GetComponent(typeof(Weapon));
		GameManager.instance.inputManager.OnAttackWeaponChanged();
	}
	
	public virtual void TakeShield(GameObject prefab) {
		shieldLevel = ((ShopItem)prefab.GetComponent(typeof(ShopItem))).productLevel;
		// maxHP grows, but the current hp stays where it is.
		maxHP = baseMaxHP + shieldLevel * hpPerShieldLevel;
		GameManager.instance.inputManager.OnMaxHPChanged();
	}
	
	public virtual void TakeArmorSuit(GameObject prefab) {
		armorLevel = ((ShopItem)prefab.GetComponent(typeof(ShopItem))).productLevel;
	}
	
	//-----------------------------------------------------------------
	protected virtual bool CanAct() {
		int state = GameManager.instance.GetCurState();
		// SHOP counts as well as PLAY, so the player can walk and attack while shopping.
		return (state == GameState.PLAY || state == GameState.SHOP) && !IsFrozen();
	}
	
	public virtual void Move(int dir) {
		if (!CanAct())
			return;
		moveDir = dir;
		facing = dir;
	}
	
	public virtual void StopMove() {
		moveDir = 0;
	}
	
	// Each slot attacks at most once per cool time; the HUD restarts that slot's cool time.
	public virtual void Attack(int slot) {
		Weapon weapon = GetWeaponClassObjBySlot(slot);
		// The cool time is per slot. At Time.time 10 with a 0.5 s weapon, this slot is locked
		// until 10.5, while other slots can still attack.
		if (!CanAct() || weapon == null || Time.time < slotCooltimeEnd[slot])
			return;
		float cooltime = weapon.GetCooltime();
		slotCooltimeEnd[slot] = Time.time + cooltime;
		weapon.Attack(this, facing);
		GameManager.instance.inputManager.OnPlayerAttack(slot, cooltime);
	}
	
	public virtual void Update() {
		// Runs every frame, before the movement check and whether or not the player can act.
		UpdateDebuffs();
		if (moveDir != 0 && CanAct()) {
			GameManager gm = GameManager.instance;
			Vector3 pos = transformObj.position;
			// Buff index 4 is speed. Example: 4 * 1.5 * 0.02 s = 0.12 units in a frame, clamped to
			// GameManager's stage bounds.
			pos.x = Mathf.Clamp(pos.x + moveDir * moveSpeed * GetBuffFactor(4) * Time.deltaTime, gm.stageMinX, gm.stageMaxX);
			transformObj.position = pos;
		}
	}
	
	//-----------------------------------------------------------------
	public virtual int GetKeyCount() {
		return keyCount;
	}
	
	public virtual void AddKey() {
		keyCount++;
		GameManager.instance.inputManager.RefreshKeyIcon();
	}
	
	// The door takes every key held, so none carries into the next stage.
	public virtual void UseKey() {
		keyCount = 0;
		GameManager.instance.inputManager.RefreshKeyIcon();
	}
	
	//-----------------------------------------------------------------
	public virtual void AddBuff(int itemType, float duration) {
		// itemType must be 0-4. A new buff of the same type replaces the old end time instead of
		// adding to it, and the duration is scaled by Constants.
		buffEndTime[itemType] = Time.time + duration * Constants.instance.GetBuffDurationMultiplier();
	}
	
	public virtual float GetBuffFactor(int itemType) {
		// Returns buffFactor (1.5 by default) while the buff lasts and 1 otherwise, so callers can
		// either multiply by it or test whether it is above 1.
		return Time.time < buffEndTime[itemType] ? buffFactor : 1f;
	}
	
	//-----------------------------------------------------------------
	// Each armour level takes 10% off, the armour buff another 30%; at least 10% gets through.
	public override void Damage(float damage) {
		// This guard stops a dead player from being hit again, so OnPlayerDied fires only once.
		if (hp <= 0f)
			return;
		// Example: armour 3 with the armour buff gives 0.3 + 0.3 = 0.6, so 20 damage becomes 8; at
		// armour 10 the floor still lets 2 of 20 through.
		float reduce = armorLevel * 0.1f + (GetBuffFactor(1) > 1f ? 0.3f : 0f);
		base.Damage(damage * Mathf.Max(0.1f, 1f - reduce));
		GameManager.instance.inputManager.OnHPChanged();
		if (hp <= 0f) {
			// Stops Update from moving the dead player.
			moveDir = 0;
			GameManager.instance.OnPlayerDied();
		}
	}
	
	public virtual void Heal(float amount) {
		hp = Mathf.Min(maxHP, hp + amount);
		GameManager.instance.inputManager.OnHPChanged();
	}
	
	public virtual void Revive() {
		// Adding maxHP fills hp to the maximum whenever hp is at least zero.
		Heal(maxHP);
	}
	
	//-----------------------------------------------------------------
	public virtual void PlayAudioClip(int channel, AudioClip clip) {
		if (Option.soundON) {
			audioObj.clip = clip;
			audioObj.Play();
		}
	}
}
