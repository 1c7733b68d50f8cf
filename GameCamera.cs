using UnityEngine;

/// <summary>
/// The game camera; shakes around its place on hits and explosions.
/// </summary>
[System.Serializable]
public class GameCamera : MonoBehaviour {
	public static GameCamera instance;
	
	protected Vector3 basePosition;
	protected float shakeDist;
	protected float shakeEndTime;
	protected float shakeTime;
	
	//-----------------------------------------------------------------
	public virtual void Awake() {
		instance = this;
		basePosition = transform.position;
	}
	
	// Shakes up to dist, fading out over time seconds.
	public virtual void StartShake(float dist, float time) {
		shakeDist = dist;
		shakeTime = time;
		shakeEndTime = Time.time + time;
	}
	
	public virtual void Update() {
		if (Time.time < shakeEndTime) {
			float d = shakeDist * (shakeEndTime - Time.time) / shakeTime;
			transform.position = basePosition + new Vector3(Random.Range(-d, d), Random.Range(-d, d), 0f);
		}
		else {
			transform.position = basePosition;
		}
	}
}
