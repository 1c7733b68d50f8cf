/*
 * Central UI controller. It owns one instance of each menu scene, tracks a current and a previous
 * GUIScene, and forwards input and per-frame updates to the current one. Every switch through
 * ChangeGUI records and sets the overlay object's active state, so ChangeToPrevGUI can restore it.
 * StartGame destroys and nulls the menu scenes, and each ChangeTo or Msg method recreates its
 * scene on demand before switching. Mode, save slot and character are held here and passed to the
 * game object by SendMessage. Sprites for the scenes are built here through _spriteUI.
 */
using UnityEngine;

public enum DeviceType {
	SMART_PHONE,
	GALAXY_TAB
};

public class MyUIManager : MonoBehaviour, _UIManager {
	
	public enum OSType {
		IPHONE,
		ANDROID
	};

	public string			_version;
	public bool				_isLiteVersion 	= false;
	public bool				_isKoreaVersion = false;
	
	public DeviceType 		_deviceType		= DeviceType.SMART_PHONE;
	public OSType			_osType			= OSType.IPHONE;
	
	public GameObject 		_blitzTimeObj;
	public GameObject 		_blitzGemboardObj;
	
	public _SpriteUI 		_spriteUI;
	public AudioSource		_audioObj;
	public AudioClip 		_buttonSound;
	public GameObject		_overlayDisplayObj;
	public GameObject		_guiBackgroundObj;
	
	
	public Camera			_mainCamera;

	// -------------------------------
	// Protected
	// -------------------------------
	protected GUIScene		_curGUIScene;
	/// <summary>
	/// This is the target of ChangeToPrevGUI. Every ChangeGUI overwrites it with the outgoing
	/// scene, so repeated back steps alternate between two scenes; StartGame clears it.
	/// </summary>
	protected GUIScene		_prevGUIScene;

	protected GameObject	_gameObj;
	protected bool 			_isNewGame;
	protected int			_charClassID;
	protected int			_gameModeID;
	protected int 			_selectedSaveSlot;
	
	/// <summary>
	/// Gates only the input forwarders. Update still runs the current scene while this is false.
	/// </summary>
	protected bool			_bActive 			= true;
	protected bool			_playButtonSound	= true;
	
	protected GameObject	_playerCharObj;
	
	// Game GUI Scenes
	protected InGameGUI			_ingameGUI			= new InGameGUI();
	protected MainMenuGUI		_mainMenuGUI		= new MainMenuGUI();
	protected InGameMenuGUI		_ingameMenuGUI		= new InGameMenuGUI();
	protected OptionGUI			_optionGUI			= new OptionGUI();
	protected DifficultyGUI		_difficultyGUI		= new DifficultyGUI();
	protected SaveSlotGUI		_saveSlotGUI		= new SaveSlotGUI();
	protected SelectCharGUI		_selectCharGUI		= new SelectCharGUI();
	protected LoadingGUI		_loadingGUI			= new LoadingGUI();
	
	/// <summary>
	/// A bare GUIScene that is not passed to Init. It holds no sprites, so Show does nothing; it
	/// serves as the current scene while ranking is up and as a check in ChangeGUI.
	/// </summary>
	protected GUIScene			_rankingGUI			= new GUIScene();
	protected CreditGUI			_creditGUI			= new CreditGUI();
	
	/// <summary>
	/// Overlay state saved just before the last ChangeGUI changed it, and reapplied by
	/// ChangeToPrevGUI.
	/// </summary>
	protected bool				_prevOverlayActive	= true;

	public GUIScene CurrentGUIScene
	{
		get { return _curGUIScene; }
	}
	
	public GameObject PlayerCharObj
	{
		get { return _playerCharObj; }
	}
	
	public bool IsPlayButtonSound
	{
		set { _playButtonSound = value; }
	}
	
	public bool IsNewGame
	{
		get { return _isNewGame; }
		set { _isNewGame = value; }
	}
	
	public int CharClassID
	{
		get { return _charClassID; }
		set { _charClassID = value; }
	}
	
	public int GameModeID
	{
		get{ return _gameModeID; }
		set{ _gameModeID = value; }
	}
	
	public int SelectedSaveSlot
	{
		get { return _selectedSaveSlot; }
		set { _selectedSaveSlot = value; }
	}
	
	public bool IsIPAD
	{
		get{ 
			// A 4:3 screen (aspect 1.333) counts as iPad; a 3:2 screen (aspect 1.5) or anything
			// wider does not.
			return Camera.main.aspect < 1.5f; 
		}
	}
	
	public void Awake()
	{
		this.enabled = true;
		
		_gameObj = this.gameObject;
		
		
		// The blitz timer and gem board get different local positions depending on the aspect
		// test.
		if (IsIPAD) {
			_blitzTimeObj.transform.localPosition = new Vector3 (3.207106f, 1.621258f, 1.0f);
			_blitzGemboardObj.transform.localPosition = new Vector3 (1.407745f, 2.18712f, 1.0f);
		} else {
			_blitzTimeObj.transform.localPosition = new Vector3 (3.664152f, 1.621258f, 1.0f);
			_blitzGemboardObj.transform.localPosition = new Vector3 (1.837711f, 2.18712f, 1.0f);
		}
	}
	
	public void Activate(bool b)
	{
		_bActive = b;
	}
	
	// Use this for initialization
	void Start () {
		
		// Assigned before the scenes are initialised below, because their Init calls create
		// sprites through _spriteUI.
		_spriteUI.uiManager = this;
		// Game GUI Management for optimization, ver 0.9
		_mainMenuGUI.Init(this, _gameObj, _spriteUI);
		_ingameMenuGUI.Init(this, _gameObj, _spriteUI);
		_optionGUI.Init(this, _gameObj, _spriteUI);
		_difficultyGUI.Init(this, _gameObj, _spriteUI);
		_ingameGUI.Init(this, _gameObj, _spriteUI);
		_saveSlotGUI.Init(this, _gameObj, _spriteUI);
		_selectCharGUI.Init(this, _gameObj, _spriteUI);
		_loadingGUI.Init(this, _gameObj, _spriteUI);
		_creditGUI.Init(this, _gameObj, _spriteUI);
		
		// Only the main menu is shown. _prevGUIScene stays null, so ChangeToPrevGUI does nothing
		// until a ChangeGUI happens.
		_curGUIScene = _mainMenuGUI;
		_curGUIScene.Show(true);
		
		GamevilBinding.sendProfileData("203.0.113.18",32153, 22339, 1);
		// The banner and live views are created only on non-iPad screens, and not on the first two
		// iPod touch generations.
		if (!IsIPAD && (iPhoneSettings.generation != iPhoneGeneration.iPodTouch1Gen && iPhoneSettings.generation != iPhoneGeneration.iPodTouch2Gen)) {
			GamevilBinding.createNewsBanner(50, GamevilBinding.GVDirection.GV_DIRECTION_BOTTOM);
			GamevilBinding.showNewsBanner(true);
		
			GamevilBinding.createLive(20, 100f, Screen.height-20f);
			GamevilBinding.showLive(true);
		}
	}
	
	public void StartGame(bool bNewGame, int difficulty)
	{
		// The character choice is sent before the switch to the in-game scene, which happens with
		// the overlay off.
		SendMsg_SelectChar (_charClassID);
		
		ChangeGUI(_ingameGUI, false);
		
		// Cleared so that back navigation cannot return to one of the menu scenes destroyed below.
		_prevGUIScene = null;
		
		// Game GUI Management for optimization, ver 0.9
		if (_mainMenuGUI != null) {
			// Each menu scene loses its sprites and is nulled. The in-game, loading and ranking
			// scenes are kept, and the ChangeTo and Msg methods rebuild the others when needed.
			_mainMenuGUI.Destroy ();
			_mainMenuGUI = null;
		}
		
		if (_optionGUI != null) {
			_optionGUI.Destroy ();
			_optionGUI = null;
		}
		if (_difficultyGUI != null) {
			_difficultyGUI.Destroy ();
			_difficultyGUI = null;
		}
		if (_saveSlotGUI != null) {
			_saveSlotGUI.Destroy ();
			_saveSlotGUI = null;
		}
		if (_selectCharGUI != null) {
			_selectCharGUI.Destroy ();
			_selectCharGUI = null;
		}
		if (_ingameMenuGUI != null) {
			_ingameMenuGUI.Destroy ();
			_ingameMenuGUI = null;
		}
		if (_creditGUI != null) {
			_creditGUI.Destroy ();
			_creditGUI = null;
		}

		
		// The slot and mode go to the game object ahead of the start or continue message.
		_gameObj.SendMessage("MsgSetSaveSlot", _selectedSaveSlot);
		_gameObj.SendMessage("MsgSetGameMode", _gameModeID);
		if (bNewGame || _gameModeID == GameMode.BLITZ)
			_gameObj.SendMessage ("MsgStartNewGame", difficulty);
		else
			_gameObj.SendMessage ("MsgContinueGame");
	}
	
	public void MsgActiveInvenButton()
	{
		_ingameGUI.ActiveInvenButton(true);
	}
	
	public void MsgDeactiveInvenButton()
	{
		_ingameGUI.ActiveInvenButton(false);
	}
	
	public void MsgShowInGameMenu()
	{
		// Game GUI Management for optimization, ver 0.9
		if (_ingameMenuGUI == null) {
			// Rebuilt here if StartGame has destroyed it.
			_ingameMenuGUI = new InGameMenuGUI();
			_ingameMenuGUI.Init(this, _gameObj, _spriteUI);
		}
		
		// Set directly rather than through ChangeGUI, so the in-game HUD stays visible behind the
		// menu and the previous scene and overlay state are left as they were.
		_curGUIScene = _ingameMenuGUI;
		_curGUIScene.Show (true);
	}
	
	public void MsgBackToMainMenu()
	{
		// Game GUI Management for optimization, ver 0.9
		if (_mainMenuGUI == null) {
			_mainMenuGUI = new MainMenuGUI();
			_mainMenuGUI.Init(this, _gameObj, _spriteUI);
		}
		
		ChangeGUI(_mainMenuGUI);
	}
	
	// GUI Functions
	public void ChangeGUI(GUIScene destScene) {
		ChangeGUI(destScene, true);
	} 
	
	public void ChangeGUI(GUIScene destScene, bool overlayActive) {
		// Saved before the overlay is overwritten, so ChangeToPrevGUI can undo it.
		_prevOverlayActive = _overlayDisplayObj.active;
		_overlayDisplayObj.active = overlayActive;
		
		// Leaving the in-game menu also hides the HUD that MsgShowInGameMenu left visible. The
		// exception is going to ranking, where the HUD stays up behind the ranking panel.
		if( _curGUIScene == _ingameMenuGUI && _ingameGUI != null && _rankingGUI != destScene ) {
			_ingameGUI.Show (false);
		}
		
		_prevGUIScene = _curGUIScene;
		
		_curGUIScene.Show(false);
		_curGUIScene = destScene;
		_curGUIScene.Show(true);
	
		// Every switch also brings in the panel named EmptyPanel on the UI panel manager.
		UIPanelManager.instance.BringIn("EmptyPanel");
		
	}
	
	public void ChangeToPrevGUI() {
		// Nothing happens when there is no previous scene or it is already current.
		if (_prevGUIScene == null || _prevGUIScene == _curGUIScene) return;
		ChangeGUI(_prevGUIScene, _prevOverlayActive);
		// Restores the object that ChangeToRankingGUI deactivated, so Update and input resume.
		if (!gameObject.active) {
			gameObject.active = true;
		}
	}
	
	public void ChangeToOptionGUI() {
		// Game GUI Management for optimization, ver 0.9
		if (_optionGUI == null) {
			_optionGUI = new OptionGUI();
			_optionGUI.Init(this, _gameObj, _spriteUI);
		}

		ChangeGUI(_optionGUI, false);
	}
	
	public void ChangeToInGameGUI() {
		ChangeGUI(_ingameGUI, false);
	}
	
	public void ChangeToMainMenuGUI() {
		
		// Game GUI Management for optimization, ver 0.9
		if (_mainMenuGUI == null) {
			_mainMenuGUI = new MainMenuGUI();
			_mainMenuGUI.Init(this, _gameObj, _spriteUI);
		}
		
		ChangeGUI(_mainMenuGUI);
		
		_overlayDisplayObj.active = true;
		_overlayDisplayObj.SendMessage("StartMainMenu");
		
	}
	
	public void ChangeToDifficultyGUI() {
		// Game GUI Management for optimization, ver 0.9
		if (_difficultyGUI == null) {
			_difficultyGUI = new DifficultyGUI();
			_difficultyGUI.Init(this, _gameObj, _spriteUI);
		}
		
		ChangeGUI(_difficultyGUI, false);
		
		_overlayDisplayObj.active = true;
		_overlayDisplayObj.SendMessage("StartDifficulty");
	}
	
	public void ChangeToSaveSlotGUI() {
		// Game GUI Management for optimization, ver 0.9
		if (_saveSlotGUI == null) {
			_saveSlotGUI = new SaveSlotGUI();
			_saveSlotGUI.Init(this, _gameObj, _spriteUI);
		}
		
		// Reactivated first, because this is reached from the ranking panel's challenge button
		// after ChangeToRankingGUI switched the object off.
		gameObject.active = true;
		ChangeGUI(_saveSlotGUI);
		
		_overlayDisplayObj.active = true;
		_overlayDisplayObj.SendMessage("StartSaveSlotSelection");
	}
	
	public void ChangeToSelectCharGUI() {
		// Game GUI Management for optimization, ver 0.9
		if (_selectCharGUI == null) {
			_selectCharGUI = new SelectCharGUI();
			_selectCharGUI.Init(this, _gameObj, _spriteUI);
		}
		
		ChangeGUI(_selectCharGUI);
		
		_overlayDisplayObj.SendMessage("StartSelectChar");
	}
	
	public void ChangeToRankingGUI()
	{
		ChangeGUI(_rankingGUI, false);
		// With this object inactive, its Update stops running while the ranking data loads.
		gameObject.active = false;
		RankingData._instance.Begin();		
	}
	
	public void ChangeToLoadingGUI(bool bNewGame, int difficulty)
	{
		// These static fields are read by LoadingGUI when its countdown calls StartGame.
		LoadingGUI._newGame = bNewGame;
		LoadingGUI._difficulty = difficulty;
		ChangeGUI(_loadingGUI);
		_overlayDisplayObj.SendMessage("StartLoading");
	}
	
	public void ChangeToCreditGUI() {
		if (_creditGUI == null) {
			_creditGUI = new CreditGUI();
			_creditGUI.Init(this, _gameObj, _spriteUI);
		}
		
		ChangeGUI(_creditGUI);
		
		_overlayDisplayObj.SendMessage("StartCredit");
	}

	// Input Event Listener
	public void OnInputDown(Vector2 pos)
	{
		// Input reaches only the current scene, and only while Activate has left _bActive true.
		if (_bActive)
			_curGUIScene.OnInputDown (pos);
	}
	
	public void OnInputUp(Vector2 pos)
	{
		if(_bActive)
			_curGUIScene.OnInputUp(pos);
	}
	
	public void OnInputMoved(Vector2 pos)
	{
		if(_bActive)
			_curGUIScene.OnInputMoved(pos);
	}
	
	public void OnMouseDown(_Sprite sprite, Vector2 pos) 
	{
		if (_bActive)
			_curGUIScene.OnMouseDown(sprite, pos);
	}
	
	public void OnMouseUp(_Sprite sprite, Vector2 pos) 
	{
		if (_bActive)
			_curGUIScene.OnMouseUp(sprite, pos);
		
	}
	
	public void OnMouseMoved(_Sprite sprite, Vector2 pos) 
	{
		if (_bActive)
			_curGUIScene.OnMouseMoved(sprite, pos);
	}
	
	public void OnMouseExit (_Sprite sprite)
	{
		
	}

	
	// Update is called once per frame
	public void Update () {
		_curGUIScene.Update();
	}
	
	public virtual void OnTouchDown(_Sprite sprite, Vector2 pos, int touch)
	{
		// Forwards only when touch is above zero; a touch value of 0 is ignored.
		if( touch > 0 )
			OnMouseDown(sprite, pos);
	}
	
	public virtual void OnTouchUp(_Sprite sprite, Vector2 pos, int touch)
	{
		if( touch > 0 )
			OnMouseUp(sprite, pos);
	}
	
	public virtual void OnTouchMoved(_Sprite sprite, Vector2 pos, int touch)
	{
		if( touch > 0 )
			OnMouseMoved(sprite, pos);
	}
	
	public virtual void OnTouchExit(_Sprite sprite, int touch)
	{
		// OnMouseExit is empty, so exits are dropped.
		if( touch > 0 )
			OnMouseExit(sprite);
	}
	
	public void SendMsg_TurnBGM(bool bON) {
		// The SendMsg helpers all target this manager's own game object by message name.
		_gameObj.SendMessage("MsgTurnBGM", bON);
	}
	
	public void SendMsg_TurnSound(bool bON) {
		_gameObj.SendMessage("MsgTurnSound", bON);
	}
	
	public void SendMsg_TurnLifeCount(bool bON) {
		_gameObj.SendMessage("MsgTurnLifeCount", bON);
	}
	
	public void SendMsg_TurnBlood(bool bON) {
		_gameObj.SendMessage("MsgTurnBlood", bON);
	}
	
	public void SendMsg_SelectChar(int charNum) {
		_gameObj.SendMessage("MsgSelectChar", charNum);
	}
	
	public void SendMsg_GotoMenu() {
		_gameObj.SendMessage("MsgGotoMenu");
	}
	
	public void ShowPremiumShop() {
		_overlayDisplayObj.active = true;
		_overlayDisplayObj.SendMessage("StartPremiumShop");
	}
	
	// gui Center 에게 보내는 메시지
	public void MsgSetMaxHP(float maxHP) {
		_ingameGUI.SetMaxHP(maxHP);
	}
	
	public void MsgSetHP(float HP) {
		_ingameGUI.SetHP(HP);
	}
	
	public void MsgRefreshAtkIcons(int[] iconIndexArray)
	{
		for (int i=0 ; i<4 ;i++) {
			// The array holds four (index, level) pairs and needs at least 8 entries. For example,
			// {3,1, 0,0, 5,2, 1,1} gives slot 2 weapon 5 at level 2.
			int weaponIndex = iconIndexArray[i*2];
			int weaponLevel = iconIndexArray[i*2+1];
			_ingameGUI.SetWeaponIcon(i, weaponIndex, weaponLevel);
		}
	}
	
	public void MsgPlayerAttack(float[] info) {
		// The first element is truncated to an int; the second is passed on as a float.
		_ingameGUI.RestartCooltime((int)info[0], info[1]);
	}
	
	// 인벤토리
	public void MsgShowInven(bool isShow) {
		_ingameGUI.inventory.Show(isShow);
	}
	
	public void MsgSetInvenIcons(int[] info) {
		// Nine (index, level) pairs, so the array needs at least 18 entries.
		for (int i=0 ; i < 9 ;i++) {
			_ingameGUI.inventory.SetWeaponIcon(i, info[i*2], info[i*2+1]);
		}
	}
	
	// 열쇠
	public void MsgShowKeyIcon(bool bShow) {
		_ingameGUI.ShowKeyIcon(bShow);
	}
	
	// 저장된 게임 존재 유무
	public void MsgSaveExist(bool bExist) {
		// After StartGame the main menu is null, so this message is ignored.
		if (_mainMenuGUI != null)
			_mainMenuGUI.SetSaveExist(bExist);
	}
	
	public void MsgSetPlayerCharObj(GameObject obj) {
		_playerCharObj = obj;
	}
	
	public void MsgShowItemEffect(int itemEffectIndex) {
		// Dropped unless the in-game scene is current, for example while the in-game menu is open.
		if (_curGUIScene == _ingameGUI)
			_ingameGUI.ShowItemEffectText(itemEffectIndex);
	}
	
	public void MsgShowCriticalEffect(float posX) {
		
		if (_curGUIScene == _ingameGUI)
			_ingameGUI.ShowCriticalEffect(posX);
	}
	
	public void StartLoading()
	{
		// Only starts the countdown when the loading scene is current.
		if( _curGUIScene==_loadingGUI )
			_loadingGUI.StartLoading();
	}
	
	// Sprite Util
	public _Sprite AddButton(Rect srcRect, Rect destRect, float depth)
	{
		// Pixel rectangles are truncated to int. This manager is passed as the button's listener,
		// so its touch methods receive the events.
		_Sprite sprite = _spriteUI.AddButton(new Vector2(destRect.x, destRect.y), destRect.width, destRect.height,
                                         depth, (int)srcRect.x, (int)srcRect.y, (int)srcRect.width, (int)srcRect.height, this);
		
		return sprite;
	}
	
	public _Sprite AddButton(Rect srcRect, Rect srcRect_Down, Rect destRect, float depth)
	{
		_Sprite sprite = _spriteUI.AddButton(new Vector2(destRect.x, destRect.y), destRect.width, destRect.height,
                                         depth, (int)srcRect.x, (int)srcRect.y, (int)srcRect.width, (int)srcRect.height, this);
		
		_SpriteButton spriteButton = _spriteUI.GetSpriteButton(sprite);
		// The pressed rectangle becomes the button's mouse-over UV region.
		spriteButton.mouseOverUV = _spriteUI.PixelCoordToUVCoord((int)srcRect_Down.x, (int)srcRect_Down.y);
		spriteButton.mouseOverUVDimensions = _spriteUI.PixelSpaceToUVSpace((int)srcRect_Down.width, (int)srcRect_Down.height);
		
		return sprite;
	}
	
	public _Sprite AddButton(Rect srcRect, Rect srcRect_Down, Rect srcRect_Deactive, Rect destRect, float depth)
	{
		_Sprite sprite = _spriteUI.AddButton(new Vector2(destRect.x, destRect.y), destRect.width, destRect.height,
                                         depth, (int)srcRect.x, (int)srcRect.y, (int)srcRect.width, (int)srcRect.height, this);
		
		_SpriteButton spriteButton = _spriteUI.GetSpriteButton(sprite);
		spriteButton.mouseOverUV = _spriteUI.PixelCoordToUVCoord((int)srcRect_Down.x, (int)srcRect_Down.y);
		spriteButton.mouseOverUVDimensions = _spriteUI.PixelSpaceToUVSpace((int)srcRect_Down.width, (int)srcRect_Down.height);
		
		// The third rectangle becomes the UV region for the deactivated state.
		spriteButton.deactivateUV = _spriteUI.PixelCoordToUVCoord((int)srcRect_Deactive.x, (int)srcRect_Deactive.y);
		spriteButton.deactivateUVDimensions = _spriteUI.PixelSpaceToUVSpace((int)srcRect_Deactive.width, (int)srcRect_Deactive.height);
		
		return sprite;
	}
	
	public _Sprite AddElement(Rect srcRect, Rect destRect, float depth)
	{
		// Elements are added without a listener, unlike buttons.
		_Sprite sprite = _spriteUI.AddElement(new Vector2(destRect.x, destRect.y), destRect.width, destRect.height, depth, (int)srcRect.x, (int)srcRect.y, (int)srcRect.width, (int)srcRect.height);
		
		return sprite;
	}
	
	// Sound Util
	public void PlayButtonSound ()
	{
		if (_playButtonSound) {
			// The clip is reassigned on every call before it plays.
			_audioObj.clip = _buttonSound;
			_audioObj.Play();
		}
	}
}
