/*
 * Reads touch, mouse and keyboard input each frame and turns it into player movement and attacks,
 * and relays game state to the UI. Screen positions are mapped into a 480 by 320 space and tested
 * against button rectangles, whose layout Start picks by device type and aspect ratio. The raw
 * pixel position is kept for raycasts against shop objects. UI traffic runs through SendMessage on
 * this object: Msg* notifications go out, and Msg* calls come in to change options or start games.
 * Dialogs switch gameplay input through ActivateInput.
 */
using UnityEngine;

[System.Serializable]
public class InputManager : MonoBehaviour
{
	public AudioSource audioObj;
	public AudioClip criticalHitSound;

	public TextBox textBox;

	/// <summary>
	/// When false, Update skips all gameplay input, but Escape is still read.
	/// </summary>
	protected bool inputActive = true;
	
	protected Rect pauseButtonRect = new Rect(180, 0, 120, 80);
	protected Rect cheatButtonRect = new Rect(400, 0, 80, 80);
	protected Rect leftButtonRect = new Rect(0, 220, 80, 100);
	protected Rect rightButtonRect = new Rect(80, 220, 100, 100);
	protected Rect[] attackButtonRects = new Rect[4];				// 0 ~ 3
	protected Rect keyItemImageRect = new Rect(250, 0, 30, 58);
	
	/// <summary>
	/// Set by MsgSetSaveSlot and read by MsgStartNewGame and MsgContinueGame, so the slot message
	/// must arrive first.
	/// </summary>
	protected int selectedSaveSlot;

	/// <summary>
	/// True while the inventory is shown. It blocks movement, attacks and shop raycasts, and it
	/// keeps the game paused after dialogs close.
	/// </summary>
	protected bool showInventory;

	protected GameObject gameObj;

	protected float xFactor;
	protected float yFactor;
	
	/// <summary>
	/// Buffers reused for every icon and attack message; intArray holds up to 10 icon coordinate
	/// pairs.
	/// </summary>
	protected int[] intArray;
	protected float[] floatArray;
	
	public InputManager()
	{
		intArray = new int[20];
		floatArray = new float[10];
	}
	
	public virtual void ActivateInput(bool bActive)
	{
		inputActive = bActive;
	}

	public virtual void ActivateUIInput(bool bActive)
	{
		// SendMessage reaches every component on this game object; every UI message here uses it,
		// so these calls need Awake to have cached gameObj.
		gameObj.SendMessage("Activate", bActive);
	}

	public virtual bool IsShowInventory()
	{
		return showInventory;
	}
	
	public virtual void ActiveInventoryButton(bool active)
	{
		if (active) gameObj.SendMessage("MsgActiveInvenButton");
		else gameObj.SendMessage("MsgDeactiveInvenButton");
	}

	public virtual void Awake()
	{
        gameObj = gameObject;

		// Enables multi-touch, keeps the screen from dimming and turns off automatic rotation to
		// every orientation.
		Input.multiTouchEnabled = true;
		iPhoneSettings.screenCanDarken = false;
		iPhoneKeyboard.autorotateToPortrait = false;
		iPhoneKeyboard.autorotateToPortraitUpsideDown = false;
		iPhoneKeyboard.autorotateToLandscapeLeft = false ;
		iPhoneKeyboard.autorotateToLandscapeRight = false ;

		// Ratios from real pixels to 480 by 320; for a 960 by 640 screen, both are 0.5.
		xFactor = 480.0f / Screen.width;
		yFactor = 320.0f / Screen.height;
	}

	public virtual void Start()
	{
		// Default layout: four 70-wide attack buttons placed side by side leftwards from x 410,
		// with slot 0 rightmost.
		attackButtonRects[0] = new Rect(410, 220, 70, 100);
		attackButtonRects[1] = new Rect(340, 220, 70, 100);
		attackButtonRects[2] = new Rect(270, 220, 70, 100);
		attackButtonRects[3] = new Rect(200, 220, 70, 100);


		// This device-type layout starts the left button at x -40. The part below 0 can be reached
		// only on screens wider than 3:2, whose left edge maps to negative x.
		if (Constants.instance.deviceType == DeviceType.GALAXY_TAB)
		{
            leftButtonRect = new Rect(-40, 250, 70, 70);
            rightButtonRect = new Rect(30, 250, 70, 70);

            attackButtonRects[0] = new Rect(460, 270, 50, 50);
			attackButtonRects[1] = new Rect(405, 270, 50, 50);
			attackButtonRects[2] = new Rect(350, 270, 50, 50);
			attackButtonRects[3] = new Rect(295, 270, 50, 50);
		}

        // Checked last, so on screens narrower than 3:2 (4:3 is about 1.33) this smaller layout
        // wins even over the device-type layout.
        if (Camera.main.aspect < 1.5f)
        {
            leftButtonRect = new Rect(10, 230, 60, 60);
            rightButtonRect = new Rect(70, 230, 60, 60);

            attackButtonRects[0] = new Rect(410, 230, 40, 40);
            attackButtonRects[1] = new Rect(390, 270, 40, 40);
            attackButtonRects[2] = new Rect(370, 230, 40, 40);
            attackButtonRects[3] = new Rect(350, 270, 40, 40);
        }
	}

	public virtual void Update()
	{
		// Touches take precedence; the mouse, and through it the keyboard, is read only when no
		// finger is down.
		if (inputActive) {
			if (Input.touchCount > 0)
				UpdateTouchInput();
			else
				UpdateMouseInput();
		}

		// Read even while input is inactive, so Escape opens the exit prompt during pauses and
		// dialogs.
		UpdateSpecialKeyInput();
	}

	public virtual void UpdateSpecialKeyInput()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
			ShowExitMenu();
	}

	public virtual void ShowExitMenu()
	{
		if (GameManager.instance.GetCurState() == GameState.MAIN_MENU)
			textBox.SetText("\n\n     Do you want to exit?\n\n\n");
		else
			textBox.SetText("\n     Do you want to exit to main menu?\n");

		textBox.Show(true);
		textBox.ShowYesNoButton(true);
		// The answer goes to OnYesNoSelected, which undoes the pause and input lock set below.
		textBox.callback_onYesNo = OnYesNoSelected;

		GameManager.instance.Pause(true);
		ActivateInput(false);
		gameObj.SendMessage("Activate", false);
	}

	public virtual void UpdateMouseInput()
	{
		bool bPressingInput = false;
		
		Vector2 orgPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

		// Flips y to a top-left origin and scales by height, centring x on 240, so extra width on
		// wide screens falls outside 0 to 480. On a 1024 by 768 screen, a click at pixel (512,
		// 384) becomes (240, 160).
		Vector2 touchPos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		float yFactor = 320.0f / Screen.height;
		touchPos.x = (touchPos.x - Screen.width * 0.5f) * yFactor + 240.0f;
		touchPos.y = touchPos.y / Screen.height * 320.0f;
		
		// Began
		if (Input.GetMouseButtonDown(0))
			HandleDownInput(touchPos, orgPos);

		// Ended
		else if (Input.GetMouseButtonUp(0))
			HandleUpInput(touchPos);
		
		// Stationary or Moving
		else if (Input.GetMouseButton(0))
		{
			if (HandlePressingInput(touchPos))
				bPressingInput = true;
		}
		
		else
		{
			// With no mouse button held, the arrow keys and number keys drive the same moves and
			// attacks.
			if (HandleKeyInput())
				bPressingInput = true;
		}

		// Movement stops on any frame without a held move button or key; attack input alone does
		// not keep the player moving.
		if (!bPressingInput)
			PlayerChar.instance.StopMove();
	}

	public virtual void UpdateTouchInput()
	{
		bool bPressingInput = false;
		
		float yFactor = 320.0f / Screen.height;
		// Every touch is handled, so one finger can move while another attacks; any single touch
		// held on a move button keeps movement going.
		foreach (Touch touch in Input.touches)
		{
			Vector2 orgPos = touch.position;
			
			Vector2 touchPos = touch.position;
			touchPos.y = Screen.height - touchPos.y;
			touchPos.x = (touchPos.x - Screen.width * 0.5f) * yFactor + 240.0f;
			touchPos.y = touchPos.y / Screen.height * 320.0f;
			
			// Began
			if (touch.phase == TouchPhase.Began)
				HandleDownInput(touchPos, orgPos);

			// Ended
			else if (touch.phase == TouchPhase.Ended)
				HandleUpInput(touchPos);
			
			// Stationary or Moving
			else if (touch.phase != TouchPhase.Canceled)
			{
				// Canceled touches do nothing; only stationary and moving touches count as held.
				if (HandlePressingInput(touchPos))
					bPressingInput = true;
			}
		}
		
		if (!bPressingInput)
			PlayerChar.instance.StopMove();
	}
	
	public virtual void HandleDownInput(Vector2 pos, Vector2 orgPos)
	{
		// A touch start matters only in the shop with the inventory hidden. The ray uses raw
		// pixels because the camera expects real screen coordinates, and the closest collider hit
		// gets OnTouchBegan if it handles it.
		if (!showInventory && Shop.instance.isCurrentShopping())
		{
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(orgPos.x, orgPos.y, 0));
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast(ray, out hit))
			{
				GameObject obj = hit.collider.gameObject;
				obj.SendMessage("OnTouchBegan", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public virtual void OnYesNoSelected(bool bYesNo)
	{
		textBox.Show(false);
        gameObj.SendMessage("Activate", true);

		// In the main menu a yes quits the application instead of returning to the menu, so there is
		// no need to resume.
		if (GameManager.instance.GetCurState() != GameState.MAIN_MENU)
		{
			if (!IsShowInventory())
				GameManager.instance.Pause(false);
			ActivateInput(true);
		}

		if (bYesNo)
		{
			// On yes, the inventory flag is cleared. Then the application quits from the main
			// menu; elsewhere shopping ends and play returns to the menu.
			showInventory = false;
			if (GameManager.instance.GetCurState() == GameState.MAIN_MENU)
				Application.Quit();
			else
			{
				Shop.instance.EndShop();
				GameManager.instance.BackToMainMenu();
			}
		}
	}

	public virtual void OnMenuButtonDown()
	{
		GameManager.instance.BackToMainMenu();
	}

	public virtual void HandleUpInput(Vector2 pos)
	{
	}
	
	public virtual bool HandlePressingInput(Vector2 pos)
	{
		bool bPressingInput = false;
		
		PlayerChar pChar = PlayerChar.instance;

		// An attack rectangle calls Attack for its slot but does not set the return value.
		if (!showInventory)
		{
			if (leftButtonRect.Contains(pos))
			{
				bPressingInput = true;
				pChar.Move(-1);
			}
			if (rightButtonRect.Contains(pos))
			{
				bPressingInput = true;
				pChar.Move(1);
			}
			for (int i = 0; i < 4; i++)
				if (attackButtonRects[i].Contains(pos))
					pChar.Attack(i);
		}
		
		return bPressingInput;
	}
	
	public virtual bool HandleKeyInput()
	{
		bool bPressingInput = false;

		PlayerChar pChar = PlayerChar.instance;
        if (!showInventory)
        {
            if (Input.GetKey(KeyCode.LeftArrow))
            {
                bPressingInput = true;
                pChar.Move(-1);
            }
            if (Input.GetKey(KeyCode.RightArrow))
            {
                bPressingInput = true;
                pChar.Move(1);
            }
            // Keys 1 to 4 attack with slots 0 to 3, matching attack buttons 0 to 3.
            if (Input.GetKey(KeyCode.Alpha1)) pChar.Attack(0);
            if (Input.GetKey(KeyCode.Alpha2)) pChar.Attack(1);
            if (Input.GetKey(KeyCode.Alpha3)) pChar.Attack(2);
            if (Input.GetKey(KeyCode.Alpha4)) pChar.Attack(3);
        }

		return bPressingInput;
	}

	public virtual void OnAttackWeaponChanged()
	{
		// Slot i writes its weapon's icon x and y, truncated to int, into intArray[2i] and [2i+1],
		// or -1 and -1 when the slot is empty; for example, slot 2 uses indices 4 and 5.
		for (int i = 0; i < 4; i++)
		{
			Weapon w = PlayerChar.instance.GetWeaponClassObjBySlot(i);
			if (w == null)
			{
				intArray[i * 2] = -1;
				intArray[i * 2 + 1] = -1;
			}
			else
			{
				Vector2 iconIndex = w.iconIndex;
				intArray[i * 2] = (int) iconIndex.x;
				intArray[i * 2 + 1] = (int) iconIndex.y;
			}
		}

		// Only the first 8 entries are refreshed here; later entries keep whatever an earlier
		// inventory message wrote.
		gameObj.SendMessage("MsgRefreshAtkIcons", intArray);
	}

	public virtual void OnMaxHPChanged()
	{
		gameObj.SendMessage("MsgSetMaxHP", PlayerChar.instance.maxHP);
		gameObj.SendMessage("MsgSetHP", PlayerChar.instance.GetHP());
	}

	public virtual void OnHPChanged()
	{
		gameObj.SendMessage("MsgSetHP", PlayerChar.instance.GetHP());
	}

	public virtual void OnPlayerAttack(int slotIndex, float cooltime)
	{
		// The slot index travels as a float because it shares the float buffer with the cooldown.
		floatArray[0] = slotIndex;
		floatArray[1] = cooltime;
		gameObj.SendMessage("MsgPlayerAttack", floatArray);
	}

	public virtual void OnInvenButtonDown()
	{
		// Ignored while gameplay input is off, so the inventory cannot be toggled during dialogs
		// or the exit prompt.
		if (!inputActive)
			return;

		showInventory = !showInventory;
		if (showInventory)
		{
			// Nine inventory weapons fill entries 0 to 17 in the same pair format, with -1 pairs
			// for empty slots; icons are sent only when the inventory opens.
			for (int i = 0; i < 9; i++)
			{
				Weapon w = PlayerChar.instance.GetWeaponClassObj(i);

				if (w)
				{
					Vector2 iconIndex = w.iconIndex;
					intArray[i * 2] = (int) iconIndex.x;
					intArray[i * 2 + 1] = (int) iconIndex.y;
				}
				else
				{
					intArray[i * 2] = -1;
					intArray[i * 2 + 1] = -1;
				}
			}
			gameObj.SendMessage("MsgSetInvenIcons", intArray);
		}

		// The pause follows the inventory, and the dialog handlers check IsShowInventory before
		// resuming.
		GameManager.instance.Pause(showInventory);
		gameObj.SendMessage("MsgShowInven", showInventory);
		GameManager.instance.OnInventory(showInventory);
	}

	public virtual void SetWeaponOfSlot(Vector2 info)
	{
		// x and y are truncated to ints and passed to SetWeaponSlot, then the attack icons are
		// refreshed to match.
		PlayerChar.instance.SetWeaponSlot((int) info.x, (int) info.y);
		OnAttackWeaponChanged();
	}

	public virtual void RefreshKeyIcon()
	{
        gameObj.SendMessage("MsgShowKeyIcon", PlayerChar.instance.GetKeyCount() > 0);
	}

	public virtual void MsgSetSaveSlot(int slotNum)
	{
		selectedSaveSlot = slotNum;
	}

	public virtual void MsgStartNewGame(int difficulty)
	{
		GameManager.instance.StartNewGame(difficulty, selectedSaveSlot);
	}

	public virtual void MsgContinueGame()
	{
		GameManager.instance.ContinueSavedGame(selectedSaveSlot);
	}

	public virtual void MsgRetryGame()
	{
		GameManager.instance.RetryGame();
	}

	public virtual void BackToMainMenu()
	{
		gameObj.SendMessage("MsgBackToMainMenu");
	}

	public virtual void ShowInGameMenu()
	{
		gameObj.SendMessage("MsgShowInGameMenu");
	}

	public virtual void SetBasicObj()
	{
	}

	public virtual void ShowItemEffectText(int itemEffectIndex)
	{
		gameObj.SendMessage("MsgSetPlayerCharObj", PlayerChar.instance.GetGameObj());
		gameObj.SendMessage("MsgShowItemEffect", itemEffectIndex);
	}

	public virtual void ShowCriticalEffect(float posX)
	{
		gameObj.SendMessage("MsgShowCriticalEffect", posX);
		if (Option.soundON)
		{
			audioObj.clip = criticalHitSound;
			audioObj.Play();
		}
	}

	public virtual void MsgTurnBGM(bool bON)
	{
		// Each option setter stores its value and saves at once; this one also starts the next
		// track or stops the music.
		Option.bgmON = bON;
		Option.Save();
		if (bON)
			GameManager.instance.bgmManager.PlayNext();
		else
			GameManager.instance.bgmManager.Stop();
	}

	public virtual void MsgTurnSound(bool bON)
	{
		Option.soundON = bON;
		Option.Save();
	}

	public virtual void MsgTurnLifeCount(bool bON)
	{
		Option.lifeCountON = bON;
		Option.Save();
	}
	
	public virtual void MsgTurnBlood(bool bON)
	{
		Option.bloodON = bON;
		Option.Save();
	}

	public virtual void MsgSelectChar(int charNum)
	{
		GameManager.instance.SelectClass(charNum);
	}

	public virtual void MsgSetGameMode(int modeIndex)
	{
		GameManager.instance.SetGameMode(modeIndex);
	}

	public virtual void MsgGotoMenu()
	{
		// Opens the same prompt that Escape opens.
		ShowExitMenu();
	}
}
