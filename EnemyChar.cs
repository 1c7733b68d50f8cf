using UnityEngine;

/// <summary>
/// An enemy: walks to the player and hits in reach; takes damage with knockback and stun; a
/// shielded one blocks projectiles that do not pierce shields.
/// </summary>
[System.Serializable]
public class EnemyChar : Character {
	public float attackDamage = 10f;
	public float moveSpeed = 1.5f;
	public float attackRange = 1f;
	public float attackInterval = 1f;
	public bool hasShield;
	public int gemType;
	public GameObject bloodEffectPrefab;
	
	protected float nextAttackTime;
	protected float stunEndTime;
	protected float knockbackSpeed;
	protected bool isDead;
	
	//-----------------------------------------------------------------
	public virtual void SetMaxHP(float maxHP) {
		this.maxHP = maxHP;
		hp = maxHP;
	}
	
	public virtual void Update() {
		UpdateDebuffs();
		if (isDead || GameManager.instance.GetCurState() != GameState.PLAY)
			return;
		Vector3 pos = transformObj.position;
		if (Time.time < stunEndTime) {
			pos.x += knockbackSpeed * Time.deltaTime;
			transformObj.position = pos;
			return;
		}
		if (IsFrozen())
			return;
		float dx = PlayerChar.instance.GetTransform().position.x - pos.x;
		if (Mathf.Abs(dx) > attackRange) {
			pos.x += Mathf.Sign(dx) * moveSpeed * Time.deltaTime;
			transformObj.position = pos;
		}
		else if (Time.time >= nextAttackTime) {
			nextAttackTime = Time.time + attackInterval;
			PlayerChar.instance.Damage(attackDamage);
		}
	}
	
	//-----------------------------------------------------------------
	// Knocked away from the attacker at blowPower and stunned for damageStateTime.
	public virtual void Damage(float damage, Character attacker, float blowPower, float damageStateTime) {
		if (isDead)
			return;
		knockbackSpeed = Mathf.Sign(transformObj.position.x - attacker.GetTransform().position.x) * blowPower;
		stunEndTime = Time.time + damageStateTime;
		// With the blood option on, a hit shows blood at the enemy for a moment.
		if (Option.bloodON) Destroy(Instantiate(bloodEffectPrefab, transformObj.position, bloodEffectPrefab.transform.localRotation), 0.5f);
		Damage(damage);
	}
	
	public override void Damage(float damage) {
		if (isDead)
			return;
		base.Damage(damage);
		if (hp <= 0f) {
			isDead = true;
			GameManager.instance.OnEnemyKilled(this);
			Destroy(gameObject);
		}
	}
	
	//-----------------------------------------------------------------
	public virtual void OnArrowHit(Projectile projectile) {
		if (isDead)
			return;
		if (hasShield && !projectile.pierceOnBlock) {
			projectile.OnBlocked(this);
			Destroy(projectile.gameObject);
			return;
		}
		Weapon weapon = projectile.GetOwner();
		Damage(weapon.GetAttackDamage(), projectile.GetAttacker(), weapon.blowPower, weapon.damageStateTime);
		projectile.OnDamage(this);
		if (!projectile.pierce)
			Destroy(projectile.gameObject);
	}
	
	// Leaves EnemyManager's array only once destroyed, so loops over it survive a kill.
	public virtual void OnDestroy() {
		EnemyManager.instance.RemoveEnemy(this);
	}
}
