using UnityEngine;

/// <summary>
/// Plays the background music tracks in turn while the BGM option is on.
/// </summary>
[System.Serializable]
public class BGMManager : MonoBehaviour {
	public AudioSource audioObj;
	public AudioClip[] bgmClips;
	
	protected int nextIndex;
	
	//-----------------------------------------------------------------
	public virtual void PlayNext() {
		if (!Option.bgmON || bgmClips.Length == 0)
			return;
		audioObj.clip = bgmClips[nextIndex];
		audioObj.loop = true;
		audioObj.Play();
		nextIndex = (nextIndex + 1) % bgmClips.Length;
	}
	
	public virtual void Stop() {
		audioObj.Stop();
	}
}
