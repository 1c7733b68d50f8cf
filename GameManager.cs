using UnityEngine;

/// <summary>
/// Runs the game: the main menu state, new and continued games, stages, kills and drops, money,
/// pause, death and rebirth, saving, the game event handler and the timed blitz mode.
/// </summary>
[System.Serializable]
public class GameManager : MonoBehaviour {
	public static GameManager instance;
	
	public InputManager inputManager;
	public OverlayDisplay overlayDisplay;
	public BGMManager bgmManager;
	public TextBox textBox;
	public TextMesh moneyText;
	
	public int lastStage = 10;
	public float stageMinX = -7f;
	public float stageMaxX = 7f;
	public float blitzTime = 60f;
	
	protected MyUIManager myUIManager;
	protected int curState = GameState.NONE;
	protected GameMode gameMode = new GameMode(GameMode.NORMAL);
	protected ToolTip gameEventHandler;
	
	protected int saveSlot;
	protected int difficulty;
	protected int curStage;
	protected int curStageKills;
	protected int totalKills;
	protected int money;
	protected int stageMoneyStart;
	protected int blitzScore;
	protected float blitzEndTime;
	
	//-----------------------------------------------------------------
	public bool isLiteVersion {
		get { return myUIManager._isLiteVersion; }
	}
	
	public virtual int GetCurState() { return curState; }
	public virtual GameMode GetGameMode() { return gameMode; }
	public virtual int GetSaveSlot() { return saveSlot; }
	public virtual int GetDifficulty() { return difficulty; }
	public virtual int GetCurStage() { return curStage; }
	public virtual int GetCurStageKills() { return curStageKills; }
	public virtual int GetTotalKills() { return totalKills; }
	public virtual int GetMoney() { return money; }
	
	//-----------------------------------------------------------------
	public virtual void Awake() {
		instance = this;
		myUIManager = (MyUIManager)GetComponent(typeof(MyUIManager));
	}
	
	public virtual void Start() {
		GoToMainMenuState();
	}
	
	//-----------------------------------------------------------------
	public virtual void Update() {
		// The overlay keeps its screen while these states last: a purchase that ends with no
		// state brings back the rebirth menu or the title.
		if (!(overlayDisplay.GetCurState() is OverlayState)) {
			if (curState == GameState.STANDBY) overlayDisplay.StartRebirthMenu();
			else if (curState == GameState.MAIN_MENU) overlayDisplay.StartMainMenu();
		}
		
		float playerX = PlayerChar.instance.GetTransform().position.x;
		if (gameMode.GetGameModeID() == GameMode.BLITZ) {
			if (curState == GameState.PLAY) {
				RefreshBlitzBoard();
				if (Time.time >= blitzEndTime) TimeUp();
			}
		}
		else if (curState == GameState.PLAY && PlayerChar.instance.GetKeyCount() > 0 && playerX >= stageMaxX) {
			ClearStage();
		}
		else if (curState == GameState.SHOP && playerX >= stageMaxX) {
			Shop.instance.EndShop();
			curStage++;
			StartStage();
		}
	}
	
	//-----------------------------------------------------------------
	// The main menu holds the selected slot's game, the saved one or a new game's start, so what
	// the premium shop sells there goes into that game and its save.
	protected virtual void GoToMainMenuState() {
		curState = GameState.MAIN_MENU;
		gameMode = new GameMode(GameMode.NORMAL);
		if (!SaveData.Load(saveSlot)) {
			SetLoadedGame(1, 0, 0, difficulty);
			PlayerChar.instance.ResetGear();
		}
		PremiumItemManager.instance.RefreshItems();
		Pause(false);
		inputManager.ActivateInput(true);
		myUIManager._blitzTimeObj.active = false;
		myUIManager._blitzGemboardObj.active = false;
		myUIManager._guiBackgroundObj.active = true;
		overlayDisplay.StartMainMenu();
		gameObject.SendMessage("MsgSaveExist", SaveData.HasAnySave());
	}
	
	public virtual void BackToMainMenu() {
		if (curState == GameState.PLAY || curState == GameState.SHOP || curState == GameState.STANDBY)
			SaveGame();
		EnemyManager.instance.Clear();
		ItemManager.instance.Clear();
		bgmManager.Stop();
		inputManager.BackToMainMenu();
		GoToMainMenuState();
	}
	
	//-----------------------------------------------------------------
	public virtual void SetGameMode(int gameModeID) {
		gameMode = new GameMode(gameModeID);
	}
	
	public virtual void SelectClass(int classID) {
		PlayerChar.instance.SetClass(classID);
	}
	
	public virtual void StartNewGame(int difficulty, int slot) {
		this.difficulty = difficulty;
		saveSlot = slot;
		curStage = 1;
		money = 0;
		totalKills = 0;
		PlayerChar.instance.ResetGear();
		StartGame();
	}
	
	public virtual void ContinueSavedGame(int slot) {
		saveSlot = slot;
		if (SaveData.Load(slot))
			StartGame();
	}
	
	public virtual void RetryGame() {
		StartNewGame(difficulty, saveSlot);
	}
	
	public virtual void SetLoadedGame(int stage, int money, int kills, int difficulty) {
		curStage = stage;
		this.money = money;
		totalKills = kills;
		this.difficulty = difficulty;
	}
	
	protected virtual void StartGame() {
		// The slot's boosts apply and the premium offers are rolled from the gear just set.
		Constants.instance.RefreshPremiumItemEffects();
		PremiumItemManager.instance.RefreshItems();
		
		if (IsGuideNeeded()) gameEventHandler = new Guide(textBox);
		else SetEmptyGameEventHandler();
		
		bool blitz = gameMode.GetGameModeID() == GameMode.BLITZ;
		myUIManager._blitzTimeObj.active = blitz;
		myUIManager._blitzGemboardObj.active = blitz;
		blitzScore = 0;
		blitzEndTime = Time.time + blitzTime;
		
		Pause(false);
		inputManager.ActivateInput(true);
		inputManager.ActiveInventoryButton(true);
		if (Option.bgmON) bgmManager.PlayNext();
		PlayerChar.instance.OnGameStart();
		StartStage();
	}
	
	protected virtual void StartStage() {
		curState = GameState.PLAY;
		curStageKills = 0;
		stageMoneyStart = money;
		AddMoney(0);
		PlayerChar.instance.ResetPosition(stageMinX + 1f);
		ItemManager.instance.OnStageStart();
		EnemyManager.instance.OnStageStart();
		gameEventHandler.OnStageStarted();
	}
	
	//-----------------------------------------------------------------
	// With a key at the door, or with the stage clear item: coins are collected, the record and
	// the slot saved, then the shop opens; after the last stage the banners show.
	public virtual void ClearStage() {
		if (curState != GameState.PLAY)
			return;
		// Coins are collected; the other items left on the ground go with the stage.
		ItemManager.instance.GetItemAll(6);
		ItemManager.instance.Clear();
		PlayerChar.instance.UseKey();
		EnemyManager.instance.Clear();
		SaveData.SaveBestRecord(curStage, totalKills, difficulty);
		if (curStage >= lastStage) {
			curState = GameState.ENDING;
			overlayDisplay.StartBanner();
			return;
		}
		curState = GameState.SHOP;
		SaveGame();
		// The shop is left at the right edge, so it opens with the player back at the left.
		PlayerChar.instance.ResetPosition(stageMinX + 1f);
		Shop.instance.StartShop();
		gameEventHandler.OnShopStarted();
	}
	
	protected virtual void TimeUp() {
		curState = GameState.TIME_UP;
		RefreshBlitzBoard();
		PlayerPrefs.SetInt("BlitzMode/LastScore", blitzScore);
		EnemyManager.instance.Clear();
		Pause(true);
		inputManager.ShowInGameMenu();
	}
	
	protected virtual void RefreshBlitzBoard() {
		int remain = Mathf.Max(0, Mathf.CeilToInt(blitzEndTime - Time.time));
		((TextMesh)myUIManager._blitzTimeObj.GetComponent(typeof(TextMesh))).text = remain.ToString();
		((TextMesh)myUIManager._blitzGemboardObj.GetComponent(typeof(TextMesh))).text = blitzScore.ToString();
	}
	
	//-----------------------------------------------------------------
	public virtual void OnEnemyKilled(EnemyChar enemy) {
		curStageKills++;
		totalKills++;
		// Enemies come from beyond the edges; what they drop falls inside the stage.
		Vector3 pos = enemy.GetTransform().position;
		pos.x = Mathf.Clamp(pos.x, stageMinX, stageMaxX);
		ItemManager itemManager = ItemManager.instance;
		if (gameMode.GetGameModeID() == GameMode.BLITZ) {
			itemManager.SpawnGemItem(enemy.gemType, pos);
			itemManager.SpawnBuffItem(pos);
		}
		else {
			itemManager.SpawnItem(pos);
			if (Random.Range(0, 100) < itemManager.stageClearItemDropRate)
				itemManager.SpawnStageClearItem(pos);
		}
	}
	
	public virtual void OnGotItem(Item item) {
		if (item.GetItemType() == 7)
			blitzScore++;
		gameEventHandler.OnGotItem(item);
	}
	
	public virtual void OnInventory(bool isShow) {
		gameEventHandler.OnInventory(isShow);
	}
	
	public virtual void OnPlayerDied() {
		curState = GameState.STANDBY;
		overlayDisplay.StartRebirthMenu();
	}
	
	public virtual void Rebirth() {
		PlayerChar.instance.Revive();
		curState = GameState.PLAY;
	}
	
	// Money earned during this stage is lost.
	public virtual void PenaltyRebirth() {
		money = stageMoneyStart;
		AddMoney(0);
		Rebirth();
	}
	
	//-----------------------------------------------------------------
	public virtual void AddMoney(int amount) {
		money += amount;
		if (moneyText) moneyText.text = money.ToString();
	}
	
	public virtual bool UseMoney(int price) {
		if (money < price)
			return false;
		AddMoney(-price);
		return true;
	}
	
	//-----------------------------------------------------------------
	public virtual void Pause(bool bPause) {
		Time.timeScale = bPause ? 0f : 1f;
	}
	
	public virtual void PauseWithInput(bool bPause) {
		Pause(bPause);
		inputManager.ActivateInput(!bPause);
		myUIManager.Activate(!bPause);
	}
	
	public virtual void SaveGame() {
		if (curState == GameState.PLAY || curState == GameState.SHOP || curState == GameState.STANDBY
			|| curState == GameState.MAIN_MENU)
			SaveData.Save(saveSlot);
		// A game saved at the main menu is offered to Continue there.
		if (curState == GameState.MAIN_MENU)
			gameObject.SendMessage("MsgSaveExist", SaveData.HasAnySave());
	}
	
	//-----------------------------------------------------------------
	public virtual bool IsGuideNeeded() {
		return curStage == 1 && gameMode.GetGameModeID() == GameMode.NORMAL;
	}
	
	public virtual void SetEmptyGameEventHandler() {
		ToolTip toolTip = new ToolTip();
		toolTip.Init(textBox);
		gameEventHandler = toolTip;
	}
	
	//-----------------------------------------------------------------
	// StoreKit answers this object by name; the CP store screen takes them.
	public virtual void PurchaseSucceed(string productID) {
		((OVS_PurchaseCPoint)overlayDisplay.GetState(8)).PurchaseSucceed(productID);
	}
	
	public virtual void PurchaseFail(string message) {
		((OVS_PurchaseCPoint)overlayDisplay.GetState(8)).PurchaseFail();
	}
}
