using UnityEngine;

public class CommonAction {
	
	//-----------------------------------------------------------------
	// Inclusive of both ends, as ItemManager.CheckRates compares the roll with its last total.
	public static int RandomValue(int min, int max) {
		return Random.Range(min, max + 1);
	}
}
