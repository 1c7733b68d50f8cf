/*
 * Counts down a fuse from the moment the bomb is created and explodes in the first physics step
 * after explosionTime seconds. A falling bomb that enters the ground trigger is set back to a
 * fixed height and bounces with damped velocity. Explode spawns the effect and damages every enemy
 * within explosionRange on the XY plane, using the owning weapon's stats. It then shakes the
 * camera and destroys the bomb.
 */
using UnityEngine;

public class Bomb : Projectile {

	public float explosionTime = 5.0f;
	public float explosionRange = 3f;
	public GameObject explosionEffectPrefab;
	public float effectScale = 1f;
	public float camShakeDist = 0f;
	protected float creationTime;
	
	//-----------------------------------------------------------------
	public override void Awake () {
		// The time is recorded before base.Awake, so with explosionTime 5 the fuse ends at
		// creation time plus 5 seconds.
		creationTime = Time.time;
		base.Awake ();
	}

	//-----------------------------------------------------------------
	public override void FixedUpdate () {
		base.FixedUpdate ();
		if (Time.time - creationTime > explosionTime) {
			Explode();
		}

	}

	//-----------------------------------------------------------------
	public virtual void OnTriggerEnter(Collider other) {
		GameObject other_obj = other.gameObject;
		if (other_obj == Ground.instance.gameObject) {
			// Only a downward contact bounces; a bomb rising or rolling through the trigger keeps
			// its velocity.
			float velY = rigidBodyObj.velocity.y;
			if (velY < -0.1f) {
				// 땅에 멈추는 효과
				Vector3 pos = transformObj.position;
				pos.y = 0.25f;
				transformObj.position = pos;
				
				Vector3 vel = rigidBodyObj.velocity;
				// Vertical speed is reversed and cut to 30%, so falling at -10 becomes +3 upward.
				vel.y = -rigidBodyObj.velocity.y * 0.3f;
				rigidBodyObj.velocity = vel;
				
				
				vel = rigidBodyObj.velocity;
				// Each bounce also costs 20% of horizontal speed, so 5 becomes 4.
				vel.x = rigidBodyObj.velocity.x * 0.8f;
				rigidBodyObj.velocity = vel;
			}
		}
	}
	
	//-----------------------------------------------------------------
	public virtual void Explode() {
		Vector3 bombPos = transform.position;
		Quaternion effectRot = explosionEffectPrefab.transform.localRotation;
		GameObject effectInst = (GameObject) Instantiate(explosionEffectPrefab, new Vector3(bombPos.x, bombPos.y, -1f), effectRot);
		effectInst.transform.localScale = new Vector3(effectScale, effectScale, effectScale);
		// Comparing squared distances avoids a square root; a range of 3 gives a threshold of 9.
		float explosionRange2 = explosionRange * explosionRange;
		foreach (EnemyChar enemy in EnemyManager.instance.GetEnemyArray()) {
			Vector3 enemyPos = enemy.GetTransform().position;
			// Only x and y count, so a difference in depth never keeps an enemy out of range.
			Vector2 diffVec = new Vector2(bombPos.x - enemyPos.x, bombPos.y-enemyPos.y);
			if (diffVec.sqrMagnitude < explosionRange2) {
				// Damage, blow power and stun time come from the owning weapon, so SetOwner must
				// have been called before the fuse runs out.
				enemy.Damage(owner.GetAttackDamage(), attacker, owner.blowPower, owner.damageStateTime);
			}
		}
		GameCamera.instance.StartShake(camShakeDist, 0.7f);
		
		// The bomb stops its fuse and removes itself after one explosion, so it cannot trigger twice
		// in the physics steps left before the destroy at the frame's end.
		enabled = false;
		Destroy(gameObject);
	}

}
