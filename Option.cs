/*
 * Keeps sound and blood settings as static flags, stored in PlayerPrefs as 1 or 0, and loads them
 * on Awake.
 */
using UnityEngine; 

[System.Serializable]
public class Option : MonoBehaviour {
    public static bool bgmON = true;
	public static bool soundON = true;
	public static bool lifeCountON;
	public static bool bloodON = true;
	
	public static void Load() {
		// A missing key reads as 1, so on.
		bgmON = PlayerPrefs.GetInt( "BGM_ON", 1 ) == 1;
		soundON = PlayerPrefs.GetInt( "Sound_ON", 1 ) == 1;
		// Always starts off and is never saved.
		lifeCountON = false;
		bloodON = PlayerPrefs.GetInt("Blood_ON", 1) == 1;
	}
	
	public static void Save() {
		PlayerPrefs.SetInt( "BGM_ON", bgmON == false ? 0 : 1 );
		PlayerPrefs.SetInt( "Sound_ON", soundON == false ? 0 : 1 );
		PlayerPrefs.SetInt( "Blood_ON", bloodON == false ? 0 : 1 );
	}
    
	public virtual void Awake() {
		Load();  
    }
}
