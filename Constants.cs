/*
 * Holds one globally reachable instance with the version settings and the premium boost factors.
 * Awake stores itself in the static instance and takes MyUIManager from the same GameObject, whose
 * fields the two version properties read. RefreshPremiumItemEffects reads the current save slot
 * from GameManager, checks the slot's items in SaveData and turns each bought item into a factor.
 * Until it runs, every factor is 1.
 */
using UnityEngine;

/// <summary>
/// Version flags (read from MyUIManager's settings) and the factors of the premium boosts bought
/// for the current save slot.
/// </summary>
[System.Serializable]
public class Constants : MonoBehaviour {
	public static Constants instance;
	
	protected MyUIManager myUIManager;
	protected float goldMultiplier = 1f;
	protected float rangedCooltimeMultiplier = 1f;
	protected float criticalMultiplier = 1f;
	protected float buffItemDropRateMultiplier = 1f;
	protected float buffDurationMultiplier = 1f;
	
	//-----------------------------------------------------------------
	public virtual void Awake() {
		instance = this;
		myUIManager = (MyUIManager)GetComponent(typeof(MyUIManager));
	}
	
	//-----------------------------------------------------------------
	public bool isKoreaVersion {
		get { return myUIManager._isKoreaVersion; }
	}
	
	public DeviceType deviceType {
		get { return myUIManager._deviceType; }
	}
	
	//-----------------------------------------------------------------
	// Premium items 3 to 7 of the slot: gold, ranged cool time, critical, buff drop, buff duration.
	public virtual void RefreshPremiumItemEffects() {
		int slot = GameManager.instance.GetSaveSlot();
		// A missing item leaves its factor at 1. A bought ranged cool time item drops that factor
		// to 0.5, while each of the other items raises its factor to 2.
		goldMultiplier = SaveData.GetPremiumItem(slot, 3) ? 2f : 1f;
		rangedCooltimeMultiplier = SaveData.GetPremiumItem(slot, 4) ? 0.5f : 1f;
		criticalMultiplier = SaveData.GetPremiumItem(slot, 5) ? 2f : 1f;
		buffItemDropRateMultiplier = SaveData.GetPremiumItem(slot, 6) ? 2f : 1f;
		buffDurationMultiplier = SaveData.GetPremiumItem(slot, 7) ? 2f : 1f;
	}
	
	//-----------------------------------------------------------------
	public virtual float GetGoldMultiplier() {
		return goldMultiplier;
	}
	
	public virtual float GetRangedCooltimeMultiplier() {
		return rangedCooltimeMultiplier;
	}
	
	public virtual float GetCriticalMultiplier() {
		return criticalMultiplier;
	}
	
	public virtual float GetBuffItemDropRateMultiplier() {
		return buffItemDropRateMultiplier;
	}
	
	public virtual float GetBuffDurationMultiplier() {
		return buffDurationMultiplier;
	}
}
