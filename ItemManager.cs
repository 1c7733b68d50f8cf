/*
 * Spawns pickup prefabs at world positions and records every spawned Item in itemArray, so items
 * can be collected by type, removed one by one or destroyed together. SpawnItem rolls one random
 * value that can choose a key, a buff item or a coin. Awake must run before gem drops, because it
 * sets the singleton and turns the gem weights into running totals for CheckRates. OnStageStart
 * destroys leftover items and sets the kill threshold for key drops.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ItemManager : MonoBehaviour {
	public static ItemManager instance;
	public GameObject coinPrefab;
	public GameObject healingItemPrefab;
	public GameObject powerupItemPrefab;
	public GameObject armorupItemPrefab;
	public GameObject speedupItemPrefab;
	public GameObject keyItemPrefab;
	public GameObject[] gemItemPrefabs;
	public GameObject stageClearItemPrefab;
	public int stageClearItemDropRate;
	public int[] gemItemDropCountRate;
	public float randomDropRange = 2.0f;
	
	protected Array itemArray = new Array();
	protected int coinSpawnKillCount=0;
	protected int[] _DropRateGems;
	
	public virtual void SpawnItem(Vector3 pos){
		float rVal = Random.value;
		GameObject prefab = null;
		int curKills = GameManager.instance.GetCurStageKills();
		
		// A key can drop only once this stage's kills reach coinSpawnKillCount and the player
		// holds no key, with a 30% chance.
		if( curKills >= coinSpawnKillCount && PlayerChar.instance.GetKeyCount() <= 0 ){
			if( rVal <= 0.3f ){
				SpawnItemPrefab( keyItemPrefab, pos );
				return;
			}else{
				// Rescales the rolls left over after the key check back to about 0..1, so the buff
				// and coin bands below keep their widths. For example 0.65 becomes 0.35 * 1.4286,
				// about 0.5.
				rVal -= 0.3f;
				rVal *= 1.4285714f; // 1.0f/(1 - 0.3f)
			}
		}
		
		float mul = Constants.instance.GetBuffItemDropRateMultiplier();
		// Each buff band is 0.05*mul wide; with mul 1, a roll of 0.12 gives armor and any roll at
		// or above 0.2 gives a coin.
		if (rVal < 0.05f*mul)		prefab = healingItemPrefab;
		else if (rVal < 0.1f*mul)	prefab = powerupItemPrefab;
		else if (rVal < 0.15f*mul)	prefab = armorupItemPrefab;
		else if (rVal < 0.2f*mul)	prefab = speedupItemPrefab;
		else 						prefab = coinPrefab;
		
		SpawnItemPrefab (prefab, pos);
	}
	
	public virtual Item SpawnItemPrefab(GameObject prefab, Vector3 pos){
		GameObject temp = Instantiate(prefab, pos, prefab.transform.rotation) as GameObject;
		Item item = temp.GetComponent(typeof(Item)) as Item;
		
		itemArray.Push( item );
		
		return item;
	}
	
	public virtual Item SpawnBuffItem(Vector3 pos){
		GameObject prefab;
		float rVal = Random.value;
		
		// There is no multiplier here, so 80% of rolls spawn nothing and return null.
		if (rVal < 0.05f)	prefab = healingItemPrefab;
		else if (rVal < 0.1f)	prefab = powerupItemPrefab;
		else if (rVal < 0.15f)	prefab = armorupItemPrefab;
		else if (rVal < 0.2f)	prefab = speedupItemPrefab;
		else 					return null;

		return SpawnItemPrefab( prefab, pos );
	}
	
	public virtual Item SpawnStageClearItem(Vector3 pos) {
		return SpawnItemPrefab( stageClearItemPrefab, pos );
	}
	
	public virtual int CheckRates(int[] rates) {
		int rlen = rates.Length;
		if( rlen == 0 )
			return 0;
		
		int i=0;
		
		// rates holds running totals, and r is drawn up to the last one; the loop picks the first
		// total at least r, e.g. totals {5,8,10} with r=6 give index 1.
		int r = CommonAction.RandomValue(0, rates[rlen-1]);
				
		for (i=0;i<rlen;i++){
			if(r<=rates[i])	return i;
		}
		
		return 0;
	}
	
	public virtual object SpawnGemItem(int type, Vector3 pos)
	{
		if( type < 0 || gemItemPrefabs.Length == 0 )
			return null;
		// Clamps too-large types to the last prefab.
		type = Mathf.Min( gemItemPrefabs.Length-1, type );
		
		// The chosen index plus one is the gem count, so index 1 drops two gems at one spot, each
		// sent off in its own random direction.
		int c = CheckRates(_DropRateGems) + 1;
		Vector3 v = pos;
		
		for(int i=0; i<c; ++i)
		{
			GameObject prefab = gemItemPrefabs[type];

			GameObject go = Instantiate(prefab, v, prefab.transform.rotation) as GameObject;
			GemItem gem = go.GetComponent(typeof(GemItem)) as GemItem;
			gem.SetGemType( type );
			gem.RandomDirection( -randomDropRange, randomDropRange );
			
			itemArray.Push( gem );
		}
		
		return null;
	}
	
	public virtual void RemoveItem(Item item) {
		for ( int i=0; i<itemArray.length; ++i ) {
			if ( item == itemArray[i] ){
				// Removes only the first match.
				itemArray.RemoveAt( i );
				break;
			}
		}
	}
	
	public virtual void GetItemAll(int type) {
		foreach(Item item in itemArray) {
			if( type == item.GetItemType() ) {
				item.OnGotItem();
			}
		}
	}
	
	public virtual void OnStageStart() {
		Clear();
		
		// For example, stage 3 needs 33 kills before a key can drop.
		coinSpawnKillCount = 30 + GameManager.instance.GetCurStage();
	}
	
	public virtual void Clear() {
		foreach(Item item in itemArray) {
			Destroy( item.gameObject );
		}
		
		itemArray.Clear();
	}
	
	public virtual void Awake() {
		instance = this;
		
		int val = 0;
		_DropRateGems = new int[ gemItemDropCountRate.Length ];
		
		for( int i=0; i<gemItemDropCountRate.Length; ++i )
		{
			// Weights {5,3,2} become totals {5,8,10}.
			_DropRateGems[ i ] = val + gemItemDropCountRate[ i ];
			val = _DropRateGems[ i ];
		}
	}
}
