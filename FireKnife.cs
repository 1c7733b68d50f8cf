using UnityEngine;

/// <summary>
/// Knife that sets a fire debuff on any character it damages.
/// </summary>
public class FireKnife : Arrow {
	public GameObject fireEffectPrefab;
	public float fireEffectDuration;
	public float damagePerSec;

	//-----------------------------------------------------------------
	public override void OnDamage(Character char1) {
		base.OnDamage (char1);
		char1.AddFireDebuff(fireEffectPrefab, fireEffectDuration, damagePerSec);
	}
	
	//-----------------------------------------------------------------
	public override void OnBlocked(Character char1) {
		// Fire is applied even when the hit is blocked, unlike base damage effects.
		char1.AddFireDebuff(fireEffectPrefab, fireEffectDuration, damagePerSec);
	}

	//-----------------------------------------------------------------
	public override void Main() {
	}

}
