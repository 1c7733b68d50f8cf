using UnityEngine;

/// <summary>
/// A dropped item, by type: 0 stage clear, 1 armour up, 2 healing, 3 attack up, 4 speed up, 5 key,
/// 6 coin, 7 gem. It falls, stops on the ground and is taken when the player touches it.
/// </summary>
[System.Serializable]
public class Item : MonoBehaviour {
	public int itemType;
	public int value = 10;
	public float healAmount = 50f;
	public float buffDuration = 10f;
	
	protected bool gotten;
	
	//-----------------------------------------------------------------
	public virtual int GetItemType() {
		return itemType;
	}
	
	public virtual void OnTriggerEnter(Collider other) {
		if (other.gameObject == PlayerChar.instance.GetGameObj())
			OnGotItem();
	}
	
	public virtual void OnGroundCollided() {
		rigidbody.velocity = Vector3.zero;
		rigidbody.isKinematic = true;
	}
	
	//-----------------------------------------------------------------
	public virtual void OnGotItem() {
		if (gotten)
			return;
		gotten = true;
		GameManager.instance.OnGotItem(this);
		
		PlayerChar player = PlayerChar.instance;
		if (itemType == 0) GameManager.instance.ClearStage();
		else if (itemType == 2) player.Heal(healAmount);
		else if (itemType == 5) player.AddKey();
		else if (itemType == 6) GameManager.instance.AddMoney((int)(value * Constants.instance.GetGoldMultiplier()));
		else if (itemType == 1 || itemType == 3 || itemType == 4) player.AddBuff(itemType, buffDuration);
		if (itemType >= 1 && itemType <= 4)
			GameManager.instance.inputManager.ShowItemEffectText(itemType);
		
		Destroy(gameObject);
	}
	
	// Leaves ItemManager's array only once destroyed, so GetItemAll's loop survives a pick-up.
	public virtual void OnDestroy() {
		ItemManager.instance.RemoveItem(this);
	}
}
