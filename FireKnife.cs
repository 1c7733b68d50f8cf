/*
 * An arrow that sets its target on fire both when it deals damage and when the hit is blocked.
 */
using UnityEngine;

public class FireKnife : Arrow {
	public GameObject fireEffectPrefab;
	public float fireEffectDuration;
	public float damagePerSec;

	//-----------------------------------------------------------------
	public override void OnDamage(Character target) {
		base.OnDamage (target);
		target.AddFireDebuff(fireEffectPrefab, fireEffectDuration, damagePerSec);
	}
	
	//-----------------------------------------------------------------
	public override void OnBlocked(Character target) {
		// A blocked hit skips base OnDamage, so it shows no hit effect or critical shake, but the
		// burn still applies.
		target.AddFireDebuff(fireEffectPrefab, fireEffectDuration, damagePerSec);
	}

}
