/*
 * Drives one shop slot. RefreshInfo decides from productType what the slot sells, then shows or
 * hides the icon, price, level and text child nodes, found by name. Types 0 to 10 show the next
 * level of the player's gear from the shop, 11 shows heals, and 12 to 14 show the first three
 * premium items. A touch enlarges the slot and notifies the shop. Buy spends money on gear or
 * passes premium slots to the overlay purchase flow, then refreshes premium offers, saves and
 * refreshes all products. Update eases the touch scale back.
 */
using UnityEngine;

public class ProductIcon : MonoBehaviour {
	public Vector2 iconOffset;
	public Vector2 iconSize;
	public string iconNodeName;
	public string priceNodeName;
	public string textNodeName;
	public string levelNodeName;
	protected GameObject productPrefab;
	protected ShopItem shopItemClass;
	protected int productType;
	protected int productLevel;
	protected Transform transformObj;
	protected Vector3 originalScale;
	protected float touchedTime;

	//-----------------------------------------------------------------
	public ProductIcon() {
		// productType -1 means no product is assigned; touchedTime -1 means no touch animation is
		// running.
		productType = -1;
		touchedTime = -1;
	}

	//-----------------------------------------------------------------
	public virtual GameObject GetProductPrefab() {
		return productPrefab;
	}

	//-----------------------------------------------------------------
	public virtual int GetProductType() {
		return productType;
	}

	//-----------------------------------------------------------------
	public virtual void SetProductType(int typeID) {
		productType = typeID;
	}

	//-----------------------------------------------------------------
	public virtual int GetProductLevel() {
		return productLevel;
	}

	//-----------------------------------------------------------------
	public virtual void Awake() {
		enabled = true;
		transformObj = transform;
		originalScale = transformObj.localScale;
	}

	//-----------------------------------------------------------------
	public virtual void RefreshInfo() {
		if (productType <= 10) {
			int playerProductLevel = PlayerChar.instance.GetProductLevelOfType(productType);
			if (GameManager.instance.isLiteVersion ) {
				// In the lite version every other type gets level 999, so the lookup asks for
				// level 1000. Types 0, 2, 6, 9 and 10 get the same once the player owns level 2 or
				// more.
				if (productType!=0 && productType!=2 && productType!=6 && productType!=9 && productType!=10)
					playerProductLevel = 999;
				else {
					if (playerProductLevel>=2) playerProductLevel = 999;
				}
			}
			GameObject neededItem = Shop.instance.GetShopItemPrefabOf(productType, playerProductLevel+1);
			if (neededItem) {
				ShopItem neededItemClass = (ShopItem) neededItem.GetComponent(typeof(ShopItem));
				// An item whose minStageToBuy is above the current stage counts as missing, and
				// the slot is emptied.
				if (GameManager.instance.GetCurStage() < neededItemClass.minStageToBuy) neededItem = null;
			}
			if (neededItem != null) {
				SetProductPrefab(neededItem);
				// The stored level is the one on offer: a player at level 2 sees "Lv.3".
				productLevel = playerProductLevel + 1;
				SetLevel(productLevel);
			}
			else {
				SetEmpty();
			}
		}
		else if (productType == 11) {
			Shop shopObj = Shop.instance;
			int remainHeals = shopObj.GetHealRemain();
			// The heal slot stays filled only while the shop reports heals remaining.
			if (remainHeals>0) {
				ShowText(false);
				ShowLevel(false);
				SetIcon(shopObj.healIconIndex);
				SetPrice(shopObj.healPrice);
			}
			else {
				SetEmpty();
			}
		}
		else if (productType==12) {
			SetPremiumItem(0);
		}
		else if (productType==13) {
			SetPremiumItem(1);
		}
		else if (productType==14) {
			SetPremiumItem(2);
		}
	}

	//-----------------------------------------------------------------
	public virtual void SetPremiumItem(int ID) {
		productPrefab = null;
		shopItemClass = null;
		PremiumItem item = PremiumItemManager.instance.GetPremiumItem(ID);
		if (item.IsPurchasable()) {
			SetIcon(item.GetShopIconIndex());
			ShowLevel(false);
			ShowText(false);
			GameObject priceObj = transformObj.Find(priceNodeName).gameObject;
			priceObj.active = true;
			TextMesh priceText = (TextMesh)priceObj.GetComponent(typeof(TextMesh));
			// Premium prices carry a CP suffix, while SetPrice shows the bare number.
			priceText.text = item.GetPrice() + " CP";
		} else {
			SetEmpty();
		}
	}

	//-----------------------------------------------------------------
	public virtual void SetEmpty() {
		productPrefab = null;
		shopItemClass = null;
		ShowIcon(false);
		ShowPrice(false);
		ShowLevel(false);
		ShowText(true);
	}

	//-----------------------------------------------------------------
	public virtual void SetProductPrefab(GameObject prefab) {
		productPrefab = prefab;
		shopItemClass = (ShopItem)productPrefab.GetComponent(typeof(ShopItem));
		// productType is taken from the prefab, so the slot follows whatever type the shop item
		// declares.
		productType = shopItemClass.productType;
		SetIcon(shopItemClass.iconIndex);
		int price = shopItemClass.price;
		SetPrice(price);
		ShowText(false);
	}

	//-----------------------------------------------------------------
	public virtual void SetIcon(Vector2 iconIndex) {
		GameObject icon = transformObj.Find(iconNodeName).gameObject;
		icon.active = true;
		Material mat = icon.renderer.material;

		// The negative x scale mirrors the texture, so the x offset starts at the cell's right
		// edge, hence the +1. With iconSize (0.0625, 0.0625), zero iconOffset and cell (1, 2), the
		// offset is (0.125, 0.8125).
		Vector2 texOffset = new Vector2(iconSize.x*(iconIndex.x+1) + iconOffset.x, 1-iconSize.y*(iconIndex.y+1) + iconOffset.y);
		texOffset.y = texOffset.y + 0.001f;
		mat.mainTextureOffset = texOffset;
		mat.mainTextureScale = new Vector2(-iconSize.x, iconSize.y);
	}

	//-----------------------------------------------------------------
	public virtual void ShowIcon(bool bShow) {
		GameObject icon = transformObj.Find(iconNodeName).gameObject;
		icon.active = bShow;
	}

	//-----------------------------------------------------------------
	public virtual void SetPrice(int price) {
		GameObject priceObj = transformObj.Find(priceNodeName).gameObject;
		priceObj.active = true;
		TextMesh priceText = (TextMesh)priceObj.GetComponent(typeof(TextMesh));
		priceText.text = price.ToString();
	}

	//-----------------------------------------------------------------
	public virtual void SetLevel(int lvl) {
		GameObject levelObj = transformObj.Find(levelNodeName).gameObject;
		levelObj.active = true;
		TextMesh textMesh = (TextMesh)levelObj.GetComponent(typeof(TextMesh));
		textMesh.text = "Lv." + lvl;
	}

	//-----------------------------------------------------------------
	public virtual void ShowPrice(bool bShow) {
		GameObject priceObj = transformObj.Find(priceNodeName).gameObject;
		priceObj.active = bShow;
	}

	//-----------------------------------------------------------------
	public virtual void ShowText(bool bShow) {
		GameObject textObj = transformObj.Find(textNodeName).gameObject;
		textObj.active = bShow;
	}
	
	//-----------------------------------------------------------------
	public virtual void ShowLevel(bool bShow) {
		GameObject levelObj = transformObj.Find(levelNodeName).gameObject;
		levelObj.active = bShow;
	}

	//-----------------------------------------------------------------
	public virtual void OnTouchBegan() {
		touchedTime = Time.time;
		// The slot jumps to 1.5 times its scale; Update eases it back.
		transformObj.localScale = originalScale*1.5f;
		Shop.instance.OnProductTouched(this);
	}

	//-----------------------------------------------------------------
	public virtual void Buy() {
		if (productType == 11) {
			Shop.instance.BuyHeal();
		}
		else if (productType == 12) {
			GameManager.instance.overlayDisplay.PurchasePremiumItem(0);
		}
		else if (productType == 13) {
			GameManager.instance.overlayDisplay.PurchasePremiumItem(1);
		}
		else if (productType == 14) {
			GameManager.instance.overlayDisplay.PurchasePremiumItem(2);
		}
		else if (productType>=0 && productType<=10 && shopItemClass) {
			int price = shopItemClass.price;
			if (GameManager.instance.UseMoney(price)) {
				// Types 0 to 8 go to TakeWeapon, 9 to TakeShield and 10 to TakeArmorSuit.
				if (productType <= 8)
					PlayerChar.instance.TakeWeapon(productPrefab, productType);
				else if (productType == 9)
					PlayerChar.instance.TakeShield(productPrefab);
				else if (productType == 10)
					PlayerChar.instance.TakeArmorSuit(productPrefab);
				PlayerChar.instance.PlayAudioClip(0, Shop.instance.buySound);
			}
			else {
				PlayerChar.instance.PlayAudioClip(0, Shop.instance.cantBuySound);
			}
		}

		// Premium weapon and armor offers depend on gear levels, so they re-pick after any gear
		// slot is tapped, whether or not money was spent.
		if (productType<=10) {
			PremiumItemManager.instance.RefreshItems();
		}
		GameManager.instance.SaveGame();
		Shop.instance.RefreshAllProducts();
	}

	//-----------------------------------------------------------------
	public virtual void Update() {
		if (touchedTime >= 0) {
			// The slot shrinks from 1.5x back to 1x over 0.5 seconds after a touch, ending at 1x.
			float t = Mathf.Min((Time.time - touchedTime)/0.5f, 1.0f);
			// 0.25 seconds after a touch, t is 0.5 and the scale is 1.25 times the original.
			transformObj.localScale = originalScale * (1.5f - t*0.5f);
			if (t >= 1.0f) {
				touchedTime = -1;
			}
		}
	}
}
