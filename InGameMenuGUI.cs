/*
 * Builds the in-game menu, a row of three buttons (menu, ranking, retry). On release, any non-null
 * sprite plays the click sound. The sprite is then matched against the three buttons, and each one
 * hands off to the manager or its game object.
 */
using UnityEngine;

// ------------------------------------
// IngameMenu with 2D
// ------------------------------------
public class InGameMenuGUI : GUIScene {
	
	protected Rect menuBtnPos = new Rect(80.0f, 220.0f, 80.0f, 32.0f);
	protected Rect menuBtnNormal = new Rect(512.0f, 928.0f, 80.0f, 32.0f);
	/// <summary>
	/// The pressed state samples a rectangle 2 pixels wider and taller, from the same origin as the
	/// normal state.
	/// </summary>
	protected Rect menuBtnDown = new Rect(512.0f, 928.0f, 82.0f, 34.0f);
	protected _Sprite _menuButton;
	
	
	protected Rect rankBtnPos = new Rect(200.0f, 220.0f, 80.0f, 32.0f);
	protected Rect rankBtnNormal = new Rect(325.0f, 1023.0f, 80.0f, 32.0f);
	protected Rect rankBtnDown = new Rect(325.0f, 1023.0f, 82.0f, 34.0f);
	protected _Sprite _rankButton;

	
	protected Rect retryBtnPos = new Rect(320.0f, 220.0f, 80.0f, 32.0f);
	protected Rect retryBtnNormal = new Rect(416.0f, 1024.0f, 80.0f, 32.0f);
	protected Rect retryBtnDown = new Rect(416.0f, 1024.0f, 82.0f, 34.0f);
	protected _Sprite _retryButton;
	

	public override void Init()
	{
		// main menu items
		_menuButton = AddButton(menuBtnNormal, menuBtnDown, menuBtnPos, 9.0f);
		_rankButton = AddButton(rankBtnNormal, rankBtnDown, rankBtnPos, 9.0f);
		_retryButton = AddButton(retryBtnNormal, retryBtnDown, retryBtnPos, 9.0f);

		// The scene starts hidden; the manager shows it when MsgShowInGameMenu arrives.
		Show(false);
	}
		
	public override void OnMouseUp(_Sprite sprite, Vector2 pos) 
	{
		if( sprite==null )
			return;
		
		// The sound plays before the match, so a sprite that fits no button still clicks.
		_myUIManager.PlayButtonSound();
		
		if (sprite == _menuButton) {
			_myUIManager.gameObject.SendMessage("OnMenuButtonDown");
		}
		else if( sprite==_rankButton ) {
			_myUIManager.ChangeToRankingGUI();
		}
		else if (sprite == _retryButton) {
			// Switches back to the in-game scene before the retry message is sent to the game
			// object.
			_myUIManager.ChangeToInGameGUI();
			_myUIManager.gameObject.SendMessage("MsgRetryGame");
		}
		else 
			return;
	}
}
