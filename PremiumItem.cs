/*
 * Base shop item priced in CP. It holds an ID, a price, a description and an icon UV rect. By
 * default a purchase sets a per-save-slot flag keyed by the ID, and IsPurchasable and Purchased
 * read that flag, so a plain item can be bought once per slot. GetDescription appends the price or
 * a purchased tag to match. Subclasses override Init, Refresh, the purchase checks and OnPurchase
 * to change how an offer is chosen and what buying does.
 */
using UnityEngine;

public class PremiumItem {
	protected int _ID;
	protected int _price;
	protected string _description;
	protected Rect _iconRect;
	protected int _gameModeID;
	
	//-----------------------------------------------------------------
	public PremiumItem() {
	}

	//-----------------------------------------------------------------
	public virtual int GetID() {
		return _ID;
	}

	//-----------------------------------------------------------------
	public virtual int GetPrice() {
		return _price;
	}

	//-----------------------------------------------------------------
	public virtual int GetGameModeID() {
		return _gameModeID;
	}

	//-----------------------------------------------------------------
	public virtual void SetGameModeID(int m) {
		_gameModeID = m;
	}

	//-----------------------------------------------------------------
	public virtual string GetDescription() {
		if (IsPurchasable()) {
			return _description + _price + " CP";
		} else {
			if (Purchased()) {
				return _description + "[Purchased]";
			} else {
				return _description;
			}
		}
	}

	//-----------------------------------------------------------------
	public virtual Rect GetIconRect() {
		return _iconRect;
	}
	
	//-----------------------------------------------------------------
	public virtual Vector2 GetShopIconIndex() {
		// Reverses the cell formula used by the weapon and armor items, turning UV back into a
		// 64-pixel atlas cell: x 0.5625 and y 0.8125 give cell (1, 2).
		float x = (_iconRect.x*1024 - 512)/64;
		float y = ((1-_iconRect.y)*1024 - 64)/64;
		return new Vector2(x, y);
	}
	
	//-----------------------------------------------------------------
	public virtual bool IsPurchasable() {
		int slot = GameManager.instance.GetSaveSlot();
		return ! SaveData.GetPremiumItem(slot, _ID);
	}
	
	//-----------------------------------------------------------------
	public virtual bool Purchased() {
		int slot = GameManager.instance.GetSaveSlot();
		return SaveData.GetPremiumItem(slot, _ID);
	}

	//-----------------------------------------------------------------
	public virtual void Init(int ID,int price,string desc,Rect iconRect) {
		_ID = ID;
		_price = price;
		_description = desc;
		// Converts a pixel rect in a 1024 atlas to UV with y flipped; (896, 64, 64, 64) gives x
		// 0.875, y 0.9375 and size 0.0625.
		_iconRect = new Rect(iconRect.x/1024f, 1-iconRect.y/1024f, iconRect.width/1024f, iconRect.height/1024f);
	}

	//-----------------------------------------------------------------
	public virtual void Refresh() {
	}
	
	//-----------------------------------------------------------------
	public virtual bool OnPurchase() {
		int slot = GameManager.instance.GetSaveSlot();
		// Once set, this flag makes IsPurchasable false. Premium effects are recomputed
		// immediately after the flag is written.
		SaveData.SetPremiumItem(slot, _ID, true);
		Constants.instance.RefreshPremiumItemEffects();
		return true;
	}

	//-----------------------------------------------------------------
	public virtual void OnPremiumShopOpen() {
	}

}
