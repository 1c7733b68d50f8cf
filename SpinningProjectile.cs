/*
 * A projectile that spins about z at rotSpeed degrees per second and destroys itself once below y
 * -1. It reports trigger hits on anything but the ground to the touched object through an
 * OnArrowHit message.
 */
using UnityEngine;

public class SpinningProjectile : Projectile {
	public float rotSpeed = 180;
	
	protected float rotZ = 0;

	public virtual void Start() {
		if (throwToLeft) {
			Vector3 euler = transformObj.eulerAngles;
			euler.x = 180;
			transformObj.eulerAngles = euler;
		}
	}

	public override void FixedUpdate() {
		// This replaces the base FixedUpdate without calling it, so velocity-based rotation is not
		// applied here; the angle wraps past 360.
		rotZ += Time.deltaTime * rotSpeed;
		if (rotZ > 360) rotZ -= 360;
		Vector3 euler = transformObj.eulerAngles;
		euler.z = rotZ;
		transformObj.eulerAngles = euler;
		
		if (transformObj.position.y < -1)
			Destroy(transformObj.gameObject);
	}
	
	public virtual void OnTriggerEnter(Collider other) {
		GameObject other_obj = other.gameObject;
		if (other_obj != Ground.instance.gameObject) {
			other_obj.SendMessage("OnArrowHit", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
