/*
 * Shows three on/off settings and a back button, and sends each change on through MyUIManager.
 * Show copies the stored Option values into _values. RefreshToggles then hides the ON or the OFF
 * button of each row to match. A press on either button flips the value and sends it out.
 */
using UnityEngine;

// ------------------------------------
// Options: BGM, sound and blood toggles, each with an ON and an OFF button of which one shows
// ------------------------------------
public class OptionGUI : GUIScene {
	
	protected const int BGM = 0;
	protected const int SOUND = 1;
	protected const int BLOOD = 2;
	
	protected Rect label1stPos = new Rect(120.0f, 60.0f, 140.0f, 40.0f);
	protected Rect labelSrc = new Rect(512.0f, 40.0f, 140.0f, 40.0f);
	protected Rect toggle1stPos = new Rect(280.0f, 60.0f, 80.0f, 40.0f);
	protected Rect onSrc = new Rect(672.0f, 40.0f, 80.0f, 40.0f);
	protected Rect offSrc = new Rect(752.0f, 40.0f, 80.0f, 40.0f);
	protected _Sprite[] _onButtons = new _Sprite[3];
	protected _Sprite[] _offButtons = new _Sprite[3];
	protected bool[] _values = new bool[3];
	
	protected Rect backBtnPos = new Rect(8.0f, 280.0f, 80.0f, 32.0f);
	protected Rect backBtnNormal = new Rect(0.0f, 288.0f, 80.0f, 32.0f);
	protected Rect backBtnDown = new Rect(80.0f, 288.0f, 80.0f, 32.0f);
	protected _Sprite _backButton;
	
	public override void Init()
	{
		// The overlay is off on this screen, so it brings its own background.
		AddElement(backgroundSrc, backgroundRect, 10.0f);
		
		Rect labelPos = label1stPos;
		Rect togglePos = toggle1stPos;
		Rect src = labelSrc;
		// On screen the rows stand 60 px apart, while their label images are 40 px apart in the
		// atlas. ON and OFF share one position, so only one of them may show.
		for (int i = 0; i < 3; ++i) {
			AddElement(src, labelPos, 9.0f);
			_onButtons[i] = AddButton(onSrc, togglePos, 9.0f);
			_offButtons[i] = AddButton(offSrc, togglePos, 9.0f);
			labelPos.y += 60.0f;
			togglePos.y += 60.0f;
			src.y += 40.0f;
		}
		_backButton = AddButton(backBtnNormal, backBtnDown, backBtnPos, 9.0f);
		
		// Button clicks follow the stored sound setting from the start, before this screen is ever
		// opened.
		_myUIManager.IsPlayButtonSound = Option.soundON;
		Show(false);
	}
	
	public override void Show(bool bShow)
	{
		base.Show(bShow);
		if (bShow) {
			_values[BGM] = Option.bgmON;
			_values[SOUND] = Option.soundON;
			_values[BLOOD] = Option.bloodON;
			RefreshToggles();
		}
	}
	
	protected void RefreshToggles()
	{
		for (int i = 0; i < 3; ++i) {
			_spriteUI.SetHidden(_onButtons[i], !_values[i]);
			_spriteUI.SetHidden(_offButtons[i], _values[i]);
		}
	}
	
	public override void OnMouseUp(_Sprite sprite, Vector2 pos)
	{
		if( sprite==null )
			return;
		
		// The click plays before the toggle, so switching sound off still clicks once and
		// switching it on is silent.
		_myUIManager.PlayButtonSound();
		
		if (sprite == _backButton) {
			_myUIManager.ChangeToPrevGUI();
			return;
		}
		
		// Row i matches the BGM, SOUND and BLOOD constants, which decide which message goes out.
		for (int i = 0; i < 3; ++i) {
			if (sprite != _onButtons[i] && sprite != _offButtons[i])
				continue;
			
			bool b = !_values[i];
			_values[i] = b;
			if (i == BGM)
				_myUIManager.SendMsg_TurnBGM(b);
			else if (i == SOUND) {
				_myUIManager.SendMsg_TurnSound(b);
				_myUIManager.IsPlayButtonSound = b;
			}
			else
				_myUIManager.SendMsg_TurnBlood(b);
			RefreshToggles();
		}
	}
}
