using UnityEngine;

// ------------------------------------
// Save slots: buttons on the overlay's 3x2 slot grid (OVS_SaveSlot)
// ------------------------------------
public class SaveSlotGUI : GUIScene {
	
	protected Rect slot1stPos = new Rect(8.0f, 70.0f, 148.0f, 96.0f);
	protected Rect slotNormal = new Rect(0.0f, 352.0f, 148.0f, 96.0f);
	protected Rect slotDown = new Rect(148.0f, 352.0f, 148.0f, 96.0f);
	protected _Sprite[] _slotButtons = new _Sprite[6];
	
	protected Rect backBtnPos = new Rect(8.0f, 280.0f, 80.0f, 32.0f);
	protected Rect backBtnNormal = new Rect(0.0f, 288.0f, 80.0f, 32.0f);
	protected Rect backBtnDown = new Rect(80.0f, 288.0f, 80.0f, 32.0f);
	protected _Sprite _backButton;
	
	public override void Init()
	{
		// The overlay stretches its grid across the screen, while the layout keeps 320 of height
		// and centres: w is the screen's width in layout units. Steps: 0.333 of the width across,
		// 0.325 of the height down, and the second row starting at 0.017 of the width.
		float w = 320.0f * Screen.width / Screen.height;
		Rect rc = slot1stPos;
		rc.x = (rc.x / 480.0f - 0.5f) * w + 240.0f;
		rc.width *= w / 480.0f;
		for (int i = 0; i < 6; ++i) {
			_slotButtons[i] = AddButton(slotNormal, slotDown, rc, 9.0f);
			if (i == 2) {
				rc.x = (0.017f - 0.5f) * w + 240.0f;
				rc.y += 0.325f * 320.0f;
			}
			else
				rc.x += 0.333f * w;
		}
		_backButton = AddButton(backBtnNormal, backBtnDown, backBtnPos, 9.0f);
		
		Show(false);
	}
	
	public override void OnMouseUp(_Sprite sprite, Vector2 pos)
	{
		if( sprite==null )
			return;
		
		if (sprite == _backButton) {
			_myUIManager.PlayButtonSound();
			// Reached by Challenge from a ranking opened after a blitz game: back to its menu.
			if (GameManager.instance.GetCurState() == GameState.TIME_UP) {
				_myUIManager.ChangeToInGameGUI();
				_myUIManager.MsgShowInGameMenu();
			}
			else
				_myUIManager.ChangeToMainMenuGUI();
			return;
		}
		
		int slot = System.Array.IndexOf(_slotButtons, sprite);
		if (slot < 0)
			return;
		
		bool newGame = _myUIManager.IsNewGame || _myUIManager.GameModeID == GameMode.BLITZ;
		// Continuing from an empty slot does nothing.
		if (!newGame && !SaveData.HasSave(slot))
			return;
		
		_myUIManager.PlayButtonSound();
		_myUIManager.SelectedSaveSlot = slot;
		if (newGame)
			_myUIManager.ChangeToSelectCharGUI();
		else
			_myUIManager.ChangeToLoadingGUI(false, 0);
	}
}
