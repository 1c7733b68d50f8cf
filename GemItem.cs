using UnityEngine;

/// <summary>
/// A gem dropped in blitz mode; each one taken is a point.
/// </summary>
[System.Serializable]
public class GemItem : Item {
	protected int gemType;
	
	//-----------------------------------------------------------------
	public virtual void SetGemType(int type) {
		gemType = type;
	}
	
	// Thrown up and sideways at a random speed between min and max.
	public virtual void RandomDirection(float min, float max) {
		rigidbody.velocity = new Vector3(Random.Range(min, max), 4f, 0f);
	}
}
