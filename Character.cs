/*
 * Keeps a character's hit points and two timed debuffs. Awake caches the transform and fills hp
 * from maxHP, so effects can only be attached after it has run. The debuff methods store end times
 * in Time.time seconds and attach one effect object each. UpdateDebuffs, run per frame, turns the
 * fire end time into damage through Damage and removes each effect once its time is over.
 */
using UnityEngine;

/// <summary>
/// Base of the player and the enemies: HP, damage, and the fire and ice debuffs.
/// </summary>
[System.Serializable]
public class Character : MonoBehaviour {
	public float maxHP = 100f;
	
	protected float hp;
	protected Transform transformObj;
	/// <summary>
	/// An end time of -1 marks no debuff; IsFrozen compares it with Time.time, so the ice needs no
	/// reset.
	/// </summary>
	protected float frozenEndTime = -1f;
	protected float fireEndTime = -1f;
	protected float fireDamagePerSec;
	protected GameObject fireEffect;
	protected GameObject iceEffect;
	
	//-----------------------------------------------------------------
	public virtual void Awake() {
		transformObj = transform;
		hp = maxHP;
	}
	
	//-----------------------------------------------------------------
	public virtual Transform GetTransform() {
		return transformObj;
	}
	
	public virtual float GetHP() {
		return hp;
	}
	
	public virtual bool IsFrozen() {
		return Time.time < frozenEndTime;
	}
	
	//-----------------------------------------------------------------
	public virtual void Damage(float damage) {
		// HP stops at zero, however large the damage.
		hp = Mathf.Max(0f, hp - damage);
	}
	
	//-----------------------------------------------------------------
	// Burns for the duration, losing damagePerSec each second.
	public virtual void AddFireDebuff(GameObject effectPrefab, float duration, float damagePerSec) {
		// A second burn replaces the end time and the rate instead of adding to them, and reuses
		// the effect already attached.
		fireEndTime = Time.time + duration;
		fireDamagePerSec = damagePerSec;
		if (!fireEffect) fireEffect = AttachEffect(effectPrefab);
	}
	
	// Frozen characters neither move nor attack for the duration.
	public virtual void AddIceDebuff(GameObject effectPrefab, float duration) {
		frozenEndTime = Time.time + duration;
		if (!iceEffect) iceEffect = AttachEffect(effectPrefab);
	}
	
	protected virtual GameObject AttachEffect(GameObject effectPrefab) {
		if (!effectPrefab)
			return null;
		GameObject effect = (GameObject)Instantiate(effectPrefab, transformObj.position, effectPrefab.transform.localRotation);
		effect.transform.parent = transformObj;
		return effect;
	}
	
	//-----------------------------------------------------------------
	protected virtual void UpdateDebuffs() {
		if (fireEndTime > 0f) {
			if (Time.time < fireEndTime) {
				// Scaling by deltaTime spreads the rate over the frames: damagePerSec 10 for a
				// 3-second burn takes about 30 HP.
				Damage(fireDamagePerSec * Time.deltaTime);
			}
			else {
				fireEndTime = -1f;
				if (fireEffect) Destroy(fireEffect);
			}
		}
		if (iceEffect && !IsFrozen())
			Destroy(iceEffect);
	}
}
