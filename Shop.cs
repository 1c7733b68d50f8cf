/*
 * Runs the shop between stages: StartShop shows the icons and refreshes them, BuyHeal spends money
 * on full heals, and GetShopItemPrefabOf is the lookup PlayerChar uses to turn stored gear levels
 * back into prefabs.
 */
using UnityEngine;

/// <summary>
/// The shop between stages: the product icons, the list of every product prefab, heals, and the
/// product descriptions through its GameToolTip.
/// </summary>
[System.Serializable]
public class Shop : MonoBehaviour {
	public static Shop instance;
	
	/// <summary>
	/// Every product prefab; each one must carry a ShopItem component, or the lookup throws.
	/// </summary>
	public GameObject[] shopItemPrefabs;
	public GameObject shopObj;
	public ProductIcon[] productIcons;
	public int healPrice = 100;
	public Vector2 healIconIndex;
	public int healCount = 3;
	public AudioClip buySound;
	public AudioClip cantBuySound;
	
	protected bool shopping;
	protected int healRemain;
	protected GameToolTip toolTip;
	
	//-----------------------------------------------------------------
	public virtual void Awake() {
		instance = this;
	}
	
	public virtual void Start() {
		// Built in Start, which runs after every object's Awake.
		toolTip = new GameToolTip(GameManager.instance.textBox);
		shopObj.SetActiveRecursively(false);
	}
	
	//-----------------------------------------------------------------
	public virtual GameObject GetShopItemPrefabOf(int productType, int productLevel) {
		foreach (GameObject prefab in shopItemPrefabs) {
			ShopItem item = (ShopItem)prefab.GetComponent(typeof(ShopItem));
			// The first match wins; an unknown type or a level with no prefab, such as 0, returns
			// null.
			if (item.productType == productType && item.productLevel == productLevel)
				return prefab;
		}
		return null;
	}
	
	//-----------------------------------------------------------------
	public virtual bool isCurrentShopping() {
		return shopping;
	}
	
	public virtual void StartShop() {
		shopping = true;
		// The heal allowance resets at each shop, to 3 by default.
		healRemain = healCount;
		shopObj.SetActiveRecursively(true);
		RefreshAllProducts();
	}
	
	public virtual void EndShop() {
		shopping = false;
		shopObj.SetActiveRecursively(false);
	}
	
	public virtual void RefreshAllProducts() {
		foreach (ProductIcon icon in productIcons)
			icon.RefreshInfo();
	}
	
	public virtual void OnProductTouched(ProductIcon productIcon) {
		toolTip.OnProductTouched(productIcon);
	}
	
	//-----------------------------------------------------------------
	public virtual int GetHealRemain() {
		return healRemain;
	}
	
	// A heal restores the full HP, a limited number of times each shop.
	public virtual void BuyHeal() {
		// The && skips UseMoney once no heals remain, so no money is taken then.
		if (healRemain > 0 && GameManager.instance.UseMoney(healPrice)) {
			healRemain--;
			PlayerChar.instance.Revive();
			PlayerChar.instance.PlayAudioClip(0, buySound);
		}
		else {
			PlayerChar.instance.PlayAudioClip(0, cantBuySound);
		}
	}
}
