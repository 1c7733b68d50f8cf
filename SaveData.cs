/*
 * Reads and writes all persistent data through PlayerPrefs. The CP count and the best record are
 * shared; everything else is stored per save slot under keys built by Key, for six slots. Save
 * pulls the run from GameManager and PlayerChar. Load pushes it back in this order: stage data,
 * then class, then gear.
 */
using UnityEngine;

/// <summary>
/// Everything kept in PlayerPrefs: the CP held, per-slot premium flags, rebirth potions and the
/// saved game, and the best record.
/// </summary>
public class SaveData {
	public static int bestStage;
	public static int bestKills;
	public static int bestDifficulty;
	
	/// <summary>
	/// Display names indexed by the stored class and difficulty; GetSaveSlotInfo clamps the index
	/// into range, so a stray stored value still picks a name.
	/// </summary>
	protected static string[] className = { "Warrior", "Vampire" };
	protected static string[] difficultyName = { "Easy", "Normal", "Hard" };
	
	//-----------------------------------------------------------------
	protected static string Key(int slot, string name) {
		// Example: Key(2, "Money") gives "Slot2/Money"; every per-slot value goes through here.
		return "Slot" + slot + "/" + name;
	}
	
	//-----------------------------------------------------------------
	public static int GetCPoint() {
		// Shared by all slots; reads 0 when it was never set.
		return PlayerPrefs.GetInt("CPoint", 0);
	}
	
	public static void SetCPoint(int cpoint) {
		PlayerPrefs.SetInt("CPoint", cpoint);
	}
	
	//-----------------------------------------------------------------
	public static bool GetPremiumItem(int slot, int ID) {
		return PlayerPrefs.GetInt(Key(slot, "Premium" + ID), 0) == 1;
	}
	
	public static void SetPremiumItem(int slot, int ID, bool purchased) {
		PlayerPrefs.SetInt(Key(slot, "Premium" + ID), purchased ? 1 : 0);
	}
	
	//-----------------------------------------------------------------
	public static int GetRebirthItemCount(int slot) {
		return PlayerPrefs.GetInt(Key(slot, "Rebirth"), 0);
	}
	
	public static void SetRebirthItemCount(int slot, int count) {
		PlayerPrefs.SetInt(Key(slot, "Rebirth"), count);
	}
	
	//-----------------------------------------------------------------
	public static bool HasSave(int slot) {
		return PlayerPrefs.GetInt(Key(slot, "Saved"), 0) == 1;
	}
	
	public static bool HasAnySave() {
		// Checks slots 0 to 5.
		for (int i = 0; i < 6; i++)
			if (HasSave(i)) return true;
		return false;
	}
	
	//-----------------------------------------------------------------
	public static string GetSaveSlotInfo(int slot) {
		if (!HasSave(slot))
			return "Slot " + (slot + 1) + "\nEmpty";
		// Slots are shown one-based, so slot 0 reads as Slot 1.
		return "Slot " + (slot + 1) + " " + className[Mathf.Clamp(PlayerPrefs.GetInt(Key(slot, "Class")), 0, 1)]
			+ "\nStage : " + PlayerPrefs.GetInt(Key(slot, "Stage"))
			+ "\nMoney : " + PlayerPrefs.GetInt(Key(slot, "Money"))
			+ "\n" + difficultyName[Mathf.Clamp(PlayerPrefs.GetInt(Key(slot, "Difficulty")), 0, 2)];
	}
	
	//-----------------------------------------------------------------
	// Writes the running normal game into the slot; a blitz game is never saved.
	public static void Save(int slot) {
		GameManager gm = GameManager.instance;
		if (gm.GetGameMode().GetGameModeID() != GameMode.NORMAL)
			return;
		PlayerChar pc = PlayerChar.instance;
		// This flag is what HasSave, and so Load, tests.
		PlayerPrefs.SetInt(Key(slot, "Saved"), 1);
		// Saved from the shop, the game goes on at the next stage.
		PlayerPrefs.SetInt(Key(slot, "Stage"), gm.GetCurState() == GameState.SHOP ? gm.GetCurStage() + 1 : gm.GetCurStage());
		PlayerPrefs.SetInt(Key(slot, "Money"), gm.GetMoney());
		PlayerPrefs.SetInt(Key(slot, "Kills"), gm.GetTotalKills());
		PlayerPrefs.SetInt(Key(slot, "Difficulty"), gm.GetDifficulty());
		PlayerPrefs.SetInt(Key(slot, "Class"), pc.classID);
		// The string from GetGearString; Load hands it straight back to SetGearString.
		PlayerPrefs.SetString(Key(slot, "Gear"), pc.GetGearString());
	}
	
	//-----------------------------------------------------------------
	// Puts the slot's game back into GameManager and the player; false on an empty slot.
	public static bool Load(int slot) {
		if (!HasSave(slot))
			return false;
		// Stage data goes first, then the class, then the gear, which needs Shop.instance to find
		// the weapon prefabs.
		GameManager.instance.SetLoadedGame(PlayerPrefs.GetInt(Key(slot, "Stage")), PlayerPrefs.GetInt(Key(slot, "Money")),
			PlayerPrefs.GetInt(Key(slot, "Kills")), PlayerPrefs.GetInt(Key(slot, "Difficulty")));
		GameManager.instance.SelectClass(PlayerPrefs.GetInt(Key(slot, "Class")));
		PlayerChar.instance.SetGearString(PlayerPrefs.GetString(Key(slot, "Gear")));
		return true;
	}
	
	//-----------------------------------------------------------------
	public static void LoadBestRecord() {
		// Keys that were never written read as 0.
		bestStage = PlayerPrefs.GetInt("BestStage", 0);
		bestKills = PlayerPrefs.GetInt("BestKills", 0);
		bestDifficulty = PlayerPrefs.GetInt("BestDifficulty", 0);
	}
	
	// Kept when it reaches a later stage, or the same stage with more kills.
	public static void SaveBestRecord(int stage, int kills, int difficulty) {
		// Reloads first so the comparison uses the stored record. Example: with a best of stage 5
		// and 40 kills, stage 5 with 40 kills is dropped, 41 kills is kept, and stage 6 with 0
		// kills is kept.
		LoadBestRecord();
		if (stage < bestStage || (stage == bestStage && kills <= bestKills))
			return;
		PlayerPrefs.SetInt("BestStage", stage);
		PlayerPrefs.SetInt("BestKills", kills);
		PlayerPrefs.SetInt("BestDifficulty", difficulty);
		// Reread so the statics match what was just written.
		LoadBestRecord();
	}
}
