using UnityEngine;

/// <summary>
/// The armour suit sold as product type 10; its level lowers the damage the player takes.
/// </summary>
[System.Serializable]
public class ArmorSuit : ShopItem {
}
