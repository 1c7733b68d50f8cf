/*
 * A spinning projectile that adds an ice debuff to each target it damages.
 */
using UnityEngine;

public class IceAxe : SpinningProjectile {
	public GameObject iceEffectPrefab;
	public float iceEffectDuration;

	public override void OnDamage(Character target) {
		base.OnDamage (target);
		target.AddIceDebuff(iceEffectPrefab, iceEffectDuration);
	}
}
