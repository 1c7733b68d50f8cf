using UnityEngine;

/// <summary>
/// What the shop sells: a product type (0-8 weapons, 9 shield, 10 armour) at a level.
/// </summary>
[System.Serializable]
public class ShopItem : MonoBehaviour {
	public int productType;
	public int productLevel = 1;
	public int price;
	public Vector2 iconIndex;
	public int minStageToBuy;
}
