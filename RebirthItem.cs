/*
 * A consumable premium item that is always for sale: each purchase adds bundleCount potions to the
 * save slot's rebirth count. itemCount caches that count for the description; it is reloaded when
 * the premium shop opens and updated after each purchase.
 */
using UnityEngine;

public class RebirthItem : PremiumItem {
	protected int bundleCount;
	protected int itemCount;
	
	//-----------------------------------------------------------------
	public RebirthItem() {
		bundleCount = 1;
	}

	//-----------------------------------------------------------------
	public virtual void SetBundleCount(int n) {
		bundleCount = n;
	}

	//-----------------------------------------------------------------
	public override string GetDescription() {
		// A 10-bundle priced 3500 with 3 owned reads "Rebirth Potion x10", "3500 CP", "(You have 3
		// items)" on three lines.
		string desc = "Rebirth Potion x" + bundleCount + "\n" + _price + " CP";
		if (itemCount>0) {
			desc = desc + ("\n(You have " + itemCount + " items)");
		}
		return desc;
	}

	//-----------------------------------------------------------------
	public override bool IsPurchasable() {
		return true;
	}
	
	//-----------------------------------------------------------------
	public override bool Purchased() {
		return false;
	}
	
	//-----------------------------------------------------------------
	public override bool OnPurchase() {
		int slot = GameManager.instance.GetSaveSlot();
		// The new total is built from the saved count, not the cached one: buying 1 with 4 stored
		// saves 5.
		itemCount = SaveData.GetRebirthItemCount(slot) + bundleCount;
		SaveData.SetRebirthItemCount(slot, itemCount);
		return true;
	}

	//-----------------------------------------------------------------
	public override void OnPremiumShopOpen() {
		int slot = GameManager.instance.GetSaveSlot();
		itemCount = SaveData.GetRebirthItemCount(slot);
	}
}
