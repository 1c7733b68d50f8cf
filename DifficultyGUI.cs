/*
 * Shows three difficulty buttons and starts loading with the chosen difficulty.
 */
using UnityEngine;

// ------------------------------------
// Difficulty: easy, normal and hard below the overlay's title
// ------------------------------------
public class DifficultyGUI : GUIScene {
	
	protected Rect easyBtnPos = new Rect(170.0f, 100.0f, 140.0f, 40.0f);
	protected Rect btnNormal = new Rect(0.0f, 744.0f, 140.0f, 40.0f);
	protected Rect btnDown = new Rect(140.0f, 744.0f, 140.0f, 40.0f);
	protected _Sprite[] _buttons = new _Sprite[3];
	
	public override void Init()
	{
		Rect rc = easyBtnPos;
		Rect src = btnNormal;
		Rect srcDown = btnDown;
		// On screen the buttons stack 60 px apart, while their atlas images sit 40 px apart, so
		// button i takes the i-th image.
		for (int i = 0; i < 3; ++i) {
			_buttons[i] = AddButton(src, srcDown, rc, 9.0f);
			rc.y += 60.0f;
			src.y += 40.0f;
			srcDown.y += 40.0f;
		}
		
		Show(false);
	}
	
	public override void OnMouseUp(_Sprite sprite, Vector2 pos)
	{
		// The button's index in _buttons is the difficulty passed on: 0 for the top button, 2 for
		// the bottom one. Other sprites give -1 and are ignored.
		int difficulty = System.Array.IndexOf(_buttons, sprite);
		if (sprite == null || difficulty < 0)
			return;
		
		_myUIManager.PlayButtonSound();
		_myUIManager.ChangeToLoadingGUI(true, difficulty);
	}
}
