/*
 * Spawns enemies on a timer while the game is in the PLAY state and keeps them in enemyArray.
 * Update checks the state, the count and the time, then picks a side and a random prefab for
 * Spawn. Spawn scales the enemy's HP by stage and records the enemy. RemoveEnemy drops one entry
 * when asked, and OnStageStart calls Clear and then restarts the timer.
 */
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Spawns enemies at the stage's edges while a stage is played and keeps the living ones.
/// </summary>
[System.Serializable]
public class EnemyManager : MonoBehaviour {
	public static EnemyManager instance;
	
	public GameObject[] enemyPrefabs;
	public float spawnInterval = 2f;
	public int maxEnemies = 5;
	// Enemies of later stages have more HP: this share more per stage.
	public float hpPerStage = 0.2f;
	
	protected Array enemyArray = new Array();
	protected float nextSpawnTime;
	
	//-----------------------------------------------------------------
	public virtual void Awake() {
		instance = this;
	}
	
	public virtual Array GetEnemyArray() {
		return enemyArray;
	}
	
	//-----------------------------------------------------------------
	public virtual void OnStageStart() {
		Clear();
		nextSpawnTime = Time.time + spawnInterval;
	}
	
	public virtual void Update() {
		if (GameManager.instance.GetCurState() != GameState.PLAY || enemyArray.Count >= maxEnemies || Time.time < nextSpawnTime)
			return;
		nextSpawnTime = Time.time + spawnInterval;
		GameManager gm = GameManager.instance;
		// Enemies appear one unit beyond the left or the right edge, with even chance for each
		// side. enemyPrefabs needs at least one entry.
		float x = Random.value < 0.5f ? gm.stageMinX - 1f : gm.stageMaxX + 1f;
		Spawn(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)], x);
	}
	
	public virtual EnemyChar Spawn(GameObject prefab, float x) {
		GameObject obj = (GameObject)Instantiate(prefab, new Vector3(x, prefab.transform.position.y, 0f), prefab.transform.rotation);
		EnemyChar enemy = (EnemyChar)obj.GetComponent(typeof(EnemyChar));
		// Stage 1 keeps the prefab's maxHP. At stage 3 with hpPerStage 0.2 the factor is 1 + 0.2 ×
		// 2 = 1.4, so 100 HP becomes 140.
		enemy.SetMaxHP(enemy.maxHP * (1f + hpPerStage * (GameManager.instance.GetCurStage() - 1)));
		enemyArray.Add(enemy);
		return enemy;
	}
	
	//-----------------------------------------------------------------
	public virtual void RemoveEnemy(EnemyChar enemy) {
		// Only the first matching entry is removed.
		for (int i = 0; i < enemyArray.Count; i++) {
			if (enemyArray[i] == enemy) {
				enemyArray.RemoveAt(i);
				break;
			}
		}
	}
	
	public virtual void Clear() {
		foreach (EnemyChar enemy in enemyArray)
			Destroy(enemy.gameObject);
	}
}
