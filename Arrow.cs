using UnityEngine;

/// <summary>
/// Thrown projectile that flies along its velocity and reports hits through SendMessage.
/// </summary>
public class Arrow : Projectile {
	
	//-----------------------------------------------------------------
	public override void FixedUpdate() {
		base.FixedUpdate();
		// A miss falls out of the stage and is removed.
		if (transformObj.position.y < -1)
			Destroy(gameObject);
	}
	
	//-----------------------------------------------------------------
	public virtual void OnTriggerEnter(Collider other) {
		GameObject other_obj = other.gameObject;
		if (other_obj != Ground.instance.gameObject)
			other_obj.SendMessage("OnArrowHit", this, SendMessageOptions.DontRequireReceiver);
	}
}
