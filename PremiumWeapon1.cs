/*
 * Offers a random weapon upgrade as a premium item. Refresh scans weapon types 0 to 4 and, for
 * each weapon the player has, looks up the shop prefab two levels higher, or one below that. It
 * then draws one candidate at random. The chosen type, level and icon rect are kept until the next
 * Refresh. OnPurchase hands that prefab to the player, saves and refreshes the shop. _weaponType
 * -1 means no candidate: the item is then unpurchasable and its description empty.
 */
using UnityEngine;
using UnityScript.Lang;

public class PremiumWeapon1 : PremiumItem {
	
	protected int _weaponType;
	protected int _weaponLevel;

	//-----------------------------------------------------------------
	public PremiumWeapon1() {
		// The item cannot be bought until Refresh finds a weapon.
		_weaponType = -1;
	}

	//-----------------------------------------------------------------
	public override bool IsPurchasable() {
		return _weaponType!=-1;
	}
	
	//-----------------------------------------------------------------
	public override bool Purchased() {
		// Never reports purchased, so GetDescription never shows the purchased tag for weapon
		// offers.
		return false;
	}

	//-----------------------------------------------------------------
	public override void Init(int ID,int price,string desc,Rect iconRect) {
		_ID = ID;
		_price = price;
		_description = desc;
		_iconRect = new Rect(0, 0, 0, 0); // hide in base class
	}

	//-----------------------------------------------------------------
	public override void Refresh() {
		SelectWeapon(0, 5, 2);
	}

	//-----------------------------------------------------------------
	public virtual void SelectWeapon(int weaponTypeStart, int weaponTypeEnd, int levelAdd) {
		_weaponType = -1;
		_weaponLevel = 0;
		_iconRect = new Rect(0, 0, 0, 0);
		
		Array prefabArray = new Array();
		// The end bound is exclusive: (0, 5) covers types 0 to 4.
		for (int weaponType = weaponTypeStart; weaponType < weaponTypeEnd; ++weaponType) {
			Weapon weaponObj = PlayerChar.instance.GetWeaponClassObj(weaponType);
			
			if (weaponObj != null) {
				// With current level 3 and levelAdd 2 the shop is asked for level 5, then level 4
				// if 5 does not exist.
				int productLevel = weaponObj.productLevel + levelAdd;
				GameObject prefab = Shop.instance.GetShopItemPrefabOf(weaponObj.productType, productLevel);
				if (prefab == null) prefab = Shop.instance.GetShopItemPrefabOf(weaponObj.productType, productLevel-1);
				// A type with no player weapon object, or with no prefab at either level, yields
				// no candidate.
				if (prefab != null) prefabArray.Add(prefab);
			}
		}
		
		if (prefabArray.Count > 0) {
			// Integer Random.Range excludes its maximum, so the draw is one of indices 0 to
			// Count-1.
			int selected = Random.Range(0, prefabArray.Count);
			GameObject prefab = (GameObject) prefabArray[selected];
			Weapon weapon = (Weapon)prefab.GetComponent(typeof(Weapon));
			_weaponType = weapon.productType;
			_weaponLevel = weapon.productLevel;
			
			float iconIndexX = weapon.iconIndex.x;
			float iconIndexY = weapon.iconIndex.y;
			_iconRect = new Rect((512 + iconIndexX*64)/1024f, 1-((iconIndexY*64 + 64)/1024f),64f/1024f, 64f/1024f);
		}
	}

	//-----------------------------------------------------------------
	public override bool OnPurchase() {
		// _weaponType is the prefab's productType; it serves both as the shop category and as the
		// type passed to TakeWeapon.
		GameObject prefab = Shop.instance.GetShopItemPrefabOf(_weaponType, _weaponLevel);
		if (prefab != null) {
			PlayerChar.instance.TakeWeapon(prefab, _weaponType);
			GameManager.instance.SaveGame();
			Shop.instance.RefreshAllProducts();
			return true;
		} else {
			return false;
		}
	}

	//-----------------------------------------------------------------
	public override string GetDescription() {
		if (_weaponType!=-1) {
			if (IsPurchasable()) {
				return "Level " + _weaponLevel + _description + _price + " CP";
			} else {
				if (Purchased()) {
					return _description + "[Purchased]";
				} else {
					return _weaponLevel + _description;
				}
			}
		} else {
			return string.Empty;
		}
	}
}
