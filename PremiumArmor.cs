/*
 * Offers the armor suit two levels above the player's as a premium item. Refresh looks the suit up
 * under shop product type 10, falls back one level, and derives its atlas icon rect. OnPurchase
 * gives that suit to the player, saves and refreshes the shop. _armorLevel -1 means no suit was
 * found: the item is then unpurchasable and its description is empty.
 */
using UnityEngine;

public class PremiumArmor : PremiumItem {
	
	protected int _armorLevel;
	
	//-----------------------------------------------------------------
	public PremiumArmor() {
		// The item stays unpurchasable until Refresh finds a suit.
		_armorLevel = -1;
	}
	
	//-----------------------------------------------------------------
	public override bool IsPurchasable() {
		return _armorLevel!=-1;
	}
	
	//-----------------------------------------------------------------
	public override bool Purchased() {
		return false;
	}
	
	//-----------------------------------------------------------------
	public override void Init(int ID,int price,string desc,Rect iconRect) {
		_ID = ID;
		_price = price;
		_description = desc;
		// The icon rect passed in is ignored; SelectArmor computes the icon from the chosen suit.
		_iconRect = new Rect(0, 0, 0, 0);
	}

	//-----------------------------------------------------------------
	public override void Refresh() {
		SelectArmor(2);
	}

	//-----------------------------------------------------------------
	public virtual void SelectArmor(int levelAdd) {
		_armorLevel = -1;
		_iconRect = new Rect(0, 0, 0, 0);
		int productLevel = PlayerChar.instance.armorLevel + levelAdd;
		GameObject prefab = Shop.instance.GetShopItemPrefabOf(10, productLevel);
		// If the target level does not exist, one level lower is tried: armor level 4 plus 2 asks
		// for 6, then 5.
		if (prefab == null) prefab = Shop.instance.GetShopItemPrefabOf(10, productLevel-1);
		if (prefab != null) {
			ArmorSuit armorSuit = (ArmorSuit) prefab.GetComponent(typeof(ArmorSuit));
			_armorLevel = armorSuit.productLevel;
			
			float iconIndexX = armorSuit.iconIndex.x;
			float iconIndexY = armorSuit.iconIndex.y;
			// Turns the suit's grid cell into UV in a 1024 atlas of 64-pixel cells starting at x
			// 512, with y flipped; cell (1, 2) gives x 0.5625, y 0.8125 and size 0.0625.
			_iconRect = new Rect((512 + iconIndexX*64)/1024f, 1-((iconIndexY*64 + 64)/1024f),64f/1024f, 64f/1024f);
		}
	}
	
	//-----------------------------------------------------------------
	public override bool OnPurchase() {
		// Buys the level picked by the last SelectArmor call.
		GameObject prefab = Shop.instance.GetShopItemPrefabOf(10, _armorLevel);
		if (prefab != null) {
			PlayerChar.instance.TakeArmorSuit(prefab);
			GameManager.instance.SaveGame();
			Shop.instance.RefreshAllProducts();
			return true;
		} else {
			return false;
		}
	}
	
	//-----------------------------------------------------------------
	public override string GetDescription() {
		if (_armorLevel!=-1) {
			if (IsPurchasable()) {
				return "Level " + _armorLevel + _description + _price + " CP";
			} else {
				if (Purchased()) {
					return _description + "[Purchased]";
				} else {
					return _armorLevel + _description;
				}
			}
		} else {
			return string.Empty;
		}
	}
}
