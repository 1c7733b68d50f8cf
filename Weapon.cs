using UnityEngine;

/// <summary>
/// A weapon of the player: melee weapons hit the enemies in reach, ranged ones throw their
/// projectile prefab.
/// </summary>
[System.Serializable]
public class Weapon : ShopItem {
	public float attackDamage = 10f;
	public float attackRange = 1.5f;
	public float cooltime = 0.5f;
	public float criticalRate = 0.1f;
	public float blowPower = 2f;
	public float damageStateTime = 0.3f;
	public float camShakeDistOnCritical = 0.1f;
	public GameObject projectilePrefab;
	public Vector3 throwVelocity = new Vector3(8f, 2f, 0f);
	
	protected bool lastAttackCritical;
	
	//-----------------------------------------------------------------
	public virtual bool IsRanged() {
		return projectilePrefab != null;
	}
	
	public virtual float GetCooltime() {
		return IsRanged() ? cooltime * Constants.instance.GetRangedCooltimeMultiplier() : cooltime;
	}
	
	//-----------------------------------------------------------------
	// Rolls the critical hit (double damage) each time; the attack buff adds its factor.
	public virtual float GetAttackDamage() {
		lastAttackCritical = Random.value < criticalRate * Constants.instance.GetCriticalMultiplier();
		return attackDamage * PlayerChar.instance.GetBuffFactor(3) * (lastAttackCritical ? 2f : 1f);
	}
	
	public virtual bool IsLastAttackCritical() {
		return lastAttackCritical;
	}
	
	//-----------------------------------------------------------------
	public virtual void Attack(Character attacker, int dir) {
		Vector3 pos = attacker.GetTransform().position;
		if (IsRanged()) {
			GameObject obj = (GameObject)Instantiate(projectilePrefab, pos + new Vector3(dir * 0.5f, 0.5f, 0f), projectilePrefab.transform.rotation);
			Projectile projectile = (Projectile)obj.GetComponent(typeof(Projectile));
			projectile.SetOwner(this);
			projectile.SetAttacker(attacker);
			projectile.SetThrowToLeft(dir < 0);
			obj.rigidbody.velocity = new Vector3(throwVelocity.x * dir, throwVelocity.y, throwVelocity.z);
			projectile.StartThrow();
			return;
		}
		// Melee reaches the enemies in front within attackRange; shields do not block it.
		foreach (EnemyChar enemy in EnemyManager.instance.GetEnemyArray()) {
			float dx = enemy.GetTransform().position.x - pos.x;
			if (dx * dir >= -0.2f && Mathf.Abs(dx) <= attackRange) {
				enemy.Damage(GetAttackDamage(), attacker, blowPower, damageStateTime);
				if (lastAttackCritical) {
					GameManager.instance.inputManager.ShowCriticalEffect(enemy.GetTransform().position.x);
					GameCamera.instance.StartShake(camShakeDistOnCritical, 0.7f);
				}
			}
		}
	}
}
