/*
 * Builds the fixed catalog of premium items in its constructor and exposes it through a static
 * instance. Each item is initialized with an ID, a CP price, a description and an icon pixel rect.
 * List position is the index used by GetPremiumItem, and shop slots 12 to 14 reach the first three
 * entries. RefreshItems and OnPremiumShopOpen forward to every item: the weapon and armor offers
 * re-pick, and the rebirth items reload their counts.
 */
using UnityEngine;
using UnityScript.Lang;

public class PremiumItemManager {
	public static PremiumItemManager instance;
	protected Array _premiumItemArray;

	//-----------------------------------------------------------------
	public PremiumItemManager() {
		_premiumItemArray = new Array();
		// The static instance points to the manager constructed most recently.
		instance = this;

		{
			PremiumWeapon1 item = new PremiumWeapon1();
			// For base items the ID is also the save flag key; the weapon and armor items discard
			// the icon rect passed here in their own Init.
			item.Init(0, 3500, " \nweapon\n", new Rect(896, 64, 64, 64));
			_premiumItemArray.Add(item);
		}
		
		{
			PremiumWeapon2 item = new PremiumWeapon2();
			item.Init(1, 3500, " \nweapon\n", new Rect(896, 384, 64, 64));
			_premiumItemArray.Add(item);
		}
		
		{
			PremiumArmor item = new PremiumArmor();
			item.Init(2, 2800, " armor\n", new Rect(896, 704, 64, 64));
			_premiumItemArray.Add(item);
		}
		
		{
			BoostGoldDrop item = new BoostGoldDrop();
			item.Init(3, 22000, "Increase drop rate\n of gold\n", new Rect(704, 768, 64, 64));
			_premiumItemArray.Add(item);
		}
		
		{
			ReduceCooltime item = new ReduceCooltime();
			item.Init(4, 15000, "Reduce cool time of\nrange weapon by half\n", new Rect(768, 832, 64, 64));
			_premiumItemArray.Add(item);
		}
		
		{
			BoostCritical item = new BoostCritical();
			item.Init(5, 23000, "Double the chance\nof critical hit\n", new Rect(768, 768, 64, 64));
			_premiumItemArray.Add(item);
		}
		
		{
			BoostBuffDrop item = new BoostBuffDrop();
			item.Init(6, 17000, "Double the drop rate\nof buff item\n", new Rect(832, 768, 64, 64));
			_premiumItemArray.Add(item);
		}
		
		{
			BoostBuffDuration item = new BoostBuffDuration();
			item.Init(7, 15000, "Double the duration\nof buff item\n", new Rect(832, 832, 64, 64));
			_premiumItemArray.Add(item);
		}
		
		{
			RebirthItem item = new RebirthItem();
			item.Init(8, 400, "Revive without penalty\n", new Rect(896, 832, 64, 64));
			item.SetBundleCount(1);
			_premiumItemArray.Add(item);
		}
		{
			RebirthItem item = new RebirthItem();
			// This bundle shares ID 8 with the single potion and differs only in price and bundle
			// count; RebirthItem keeps a stored count rather than an ID flag.
			item.Init(8, 3500, "Revive without penalty\n", new Rect(896, 832, 64, 64));
			item.SetBundleCount(10);
			_premiumItemArray.Add(item);
		}
	}

	//-----------------------------------------------------------------
	public virtual Array GetPremiumItemArray() {
		return _premiumItemArray;
	}

	//-----------------------------------------------------------------
	public virtual int GetPremiumItemCount() {
		return _premiumItemArray.Count;
	}

	//-----------------------------------------------------------------
	public virtual PremiumItem GetPremiumItem( int index ) {
		// index is a list position, not an item ID. The two match for the first nine entries, but
		// the entry at index 9 has ID 8.
		return (PremiumItem) _premiumItemArray[index];
	}

	//-----------------------------------------------------------------
	public virtual void RefreshItems() {
		// Call this after the player's gear changes, so the weapon and armor offers re-pick
		// against the new levels.
		foreach (PremiumItem item in _premiumItemArray) {
			item.Refresh();
		}
	}

	//-----------------------------------------------------------------
	public virtual void OnPremiumShopOpen() {
		foreach (PremiumItem item in _premiumItemArray) {
			item.OnPremiumShopOpen();
		}
	}

}
