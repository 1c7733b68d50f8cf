/*
 * Base for thrown objects. Awake caches the rigidbody and transform, and the projectile carries
 * the weapon and character that launched it. With rotateOnVelocity set, it turns to face its
 * velocity every physics step. StartThrow mirrors the object for leftward throws before the first
 * turn. Subclasses call OnDamage after a hit to spawn the hit effect and, when the owner's last
 * attack was critical, show the critical effect and shake the camera. OnBlocked is an empty hook
 * for blocked hits.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

	public bool pierce = false;
	public bool pierceOnBlock = false;
	public GameObject damageEffectPrefab;
	public Vector3 damageEffectOffsetPos;
	public bool rotateOnVelocity = false;
	public float baseDegree = 0f;
	public float camShakeDistOnCritical = 0f;
	protected Weapon owner;
	protected Character attacker;
	protected Rigidbody rigidBodyObj;
	protected Transform transformObj;
	protected bool throwToLeft;

	/// <summary>
	/// Reference direction that the facing angle is measured from; it is mirrored to point left for
	/// leftward throws.
	/// </summary>
	protected Vector3 baseVec = new Vector3(1,0,0);

	//-----------------------------------------------------------------
	public virtual void SetOwner(Weapon weapon) {
		owner = weapon;
	}
	public virtual Weapon GetOwner() {
		return owner;
	}

	//-----------------------------------------------------------------
	public virtual Transform GetTransform() {
		return transformObj;
	}

	//-----------------------------------------------------------------
	public virtual void SetAttacker(Character attackerChar) {
		attacker = attackerChar;
	}
	public virtual Character GetAttacker() {
		return attacker;
	}

	//-----------------------------------------------------------------
	public virtual void SetThrowToLeft(bool throwLeft) {
		throwToLeft = throwLeft;
	}
	
	//-----------------------------------------------------------------
	public virtual void Awake() {
		rigidBodyObj = rigidbody;
		transformObj = transform;
		baseVec.Normalize();
	}
		
	//-----------------------------------------------------------------
	public virtual void StartThrow() {
		if (rotateOnVelocity) {
			// Rotating 180 degrees about x flips the object, and baseVec is mirrored so angles are
			// measured from the left; SetThrowToLeft must be called before StartThrow.
			if (throwToLeft) {
				Vector3 euler = transformObj.eulerAngles;
				euler.x = 180;
				transformObj.eulerAngles = euler;
				baseVec.x = -baseVec.x;
			}
			RotateOnVelocity();
		}
	}

	//-----------------------------------------------------------------
	public virtual void FixedUpdate () {
		if (rotateOnVelocity) {
			RotateOnVelocity();
		}
	}

	//-----------------------------------------------------------------
	public virtual void RotateOnVelocity() {
		Vector3 vel = rigidBodyObj.velocity;

		// Vector3.Angle is unsigned (0 to 180), so the sign comes from vertical velocity. Moving
		// right and down at 45 degrees gives -45, plus baseDegree.
		float degreeToRotateZ = Vector3.Angle(vel, baseVec);
		if (vel.y < 0) {
			degreeToRotateZ = - degreeToRotateZ;
		}
		degreeToRotateZ = degreeToRotateZ + baseDegree;
		
		Vector3 euler = transformObj.eulerAngles;
		euler.z = degreeToRotateZ;
		transformObj.eulerAngles = euler;
	}

	//-----------------------------------------------------------------
	public virtual void OnDamage(Character target) {
		if (damageEffectPrefab) {
			Vector3 charPos = target.GetTransform().position;
			Instantiate(damageEffectPrefab, charPos + damageEffectOffsetPos, damageEffectPrefab.transform.localRotation);
		}
		// owner must have been set through SetOwner before any hit reaches this point.
		if (owner.IsLastAttackCritical()) {
			float targetX = target.GetTransform().position.x;
			GameManager.instance.inputManager.ShowCriticalEffect(targetX);
			GameCamera.instance.StartShake(camShakeDistOnCritical, 0.7f);
		}
	}
		
	//-----------------------------------------------------------------
	public virtual void OnBlocked(Character target) {
	}
}
