/*
 * Same random weapon offer as PremiumWeapon1, but drawn from weapon types 5 to 8.
 */
using UnityEngine;

public class PremiumWeapon2 : PremiumWeapon1 {

	//-----------------------------------------------------------------
	public PremiumWeapon2() {
	}

	//-----------------------------------------------------------------
	public override void Refresh() {
		SelectWeapon(5, 9, 2);
	}
}
