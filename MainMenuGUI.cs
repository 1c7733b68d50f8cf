/*
 * Shows the main menu's six buttons and routes each press to a MyUIManager screen change. The
 * continue button is the only one with its own visibility. Show and SetSaveExist both hide it
 * unless the menu is shown and a save exists. Either of them may run first, so both check that the
 * sprites are built. New game and continue both lead to the save slot screen, and IsNewGame tells
 * them apart.
 */
using UnityEngine;

// ------------------------------------
// Main menu: kept below the overlay's title and left of its best record text
// ------------------------------------
public class MainMenuGUI : GUIScene {
	
	/// <summary>
	/// The buttons form two columns at x 20 and x 180 and three rows 42 px apart. In the atlas,
	/// their images sit 36 px apart, with the normal image on the left and the pressed one on the
	/// right.
	/// </summary>
	protected Rect newGameBtnPos = new Rect(20.0f, 144.0f, 140.0f, 36.0f);
	protected Rect newGameBtnNormal = new Rect(0.0f, 36.0f, 140.0f, 36.0f);
	protected Rect newGameBtnDown = new Rect(140.0f, 36.0f, 140.0f, 36.0f);
	protected _Sprite _newGameButton;
	
	protected Rect continueBtnPos = new Rect(180.0f, 144.0f, 140.0f, 36.0f);
	protected Rect continueBtnNormal = new Rect(0.0f, 72.0f, 140.0f, 36.0f);
	protected Rect continueBtnDown = new Rect(140.0f, 72.0f, 140.0f, 36.0f);
	protected _Sprite _continueButton;
	
	protected Rect optionBtnPos = new Rect(20.0f, 186.0f, 140.0f, 36.0f);
	protected Rect optionBtnNormal = new Rect(0.0f, 108.0f, 140.0f, 36.0f);
	protected Rect optionBtnDown = new Rect(140.0f, 108.0f, 140.0f, 36.0f);
	protected _Sprite _optionButton;
	
	protected Rect creditBtnPos = new Rect(180.0f, 186.0f, 140.0f, 36.0f);
	protected Rect creditBtnNormal = new Rect(0.0f, 144.0f, 140.0f, 36.0f);
	protected Rect creditBtnDown = new Rect(140.0f, 144.0f, 140.0f, 36.0f);
	protected _Sprite _creditButton;
	
	protected Rect rankBtnPos = new Rect(20.0f, 228.0f, 140.0f, 36.0f);
	protected Rect rankBtnNormal = new Rect(0.0f, 180.0f, 140.0f, 36.0f);
	protected Rect rankBtnDown = new Rect(140.0f, 180.0f, 140.0f, 36.0f);
	protected _Sprite _rankButton;
	
	protected Rect shopBtnPos = new Rect(180.0f, 228.0f, 140.0f, 36.0f);
	protected Rect shopBtnNormal = new Rect(0.0f, 216.0f, 140.0f, 36.0f);
	protected Rect shopBtnDown = new Rect(140.0f, 216.0f, 140.0f, 36.0f);
	protected _Sprite _shopButton;
	
	// MsgSaveExist may arrive before Init, so the flag outlives the sprites.
	protected bool _saveExist;
	protected bool _shown;
	
	public override void Init()
	{
		_newGameButton = AddButton(newGameBtnNormal, newGameBtnDown, newGameBtnPos, 9.0f);
		_continueButton = AddButton(continueBtnNormal, continueBtnDown, continueBtnPos, 9.0f);
		_optionButton = AddButton(optionBtnNormal, optionBtnDown, optionBtnPos, 9.0f);
		_creditButton = AddButton(creditBtnNormal, creditBtnDown, creditBtnPos, 9.0f);
		_rankButton = AddButton(rankBtnNormal, rankBtnDown, rankBtnPos, 9.0f);
		_shopButton = AddButton(shopBtnNormal, shopBtnDown, shopBtnPos, 9.0f);
		
		Show(false);
	}
	
	public override void Show(bool bShow)
	{
		_shown = bShow;
		base.Show(bShow);
		// This runs after base.Show, so the continue button's own rule decides last. Before Init
		// there is no sprite to touch.
		if (_continueButton != null)
			_spriteUI.SetHidden(_continueButton, !(bShow && _saveExist));
	}
	
	public void SetSaveExist(bool bExist)
	{
		_saveExist = bExist;
		if (_continueButton != null)
			_spriteUI.SetHidden(_continueButton, !(_shown && _saveExist));
	}
	
	public override void OnMouseUp(_Sprite sprite, Vector2 pos)
	{
		if( sprite==null )
			return;
		
		// Any released sprite of this scene plays the click, before the button is identified.
		_myUIManager.PlayButtonSound();
		
		if (sprite == _newGameButton || sprite == _continueButton) {
			_myUIManager.IsNewGame = (sprite == _newGameButton);
			// Both paths set the mode to NORMAL before the save slot screen opens.
			_myUIManager.GameModeID = GameMode.NORMAL;
			_myUIManager.ChangeToSaveSlotGUI();
		}
		else if (sprite == _optionButton)
			_myUIManager.ChangeToOptionGUI();
		else if (sprite == _creditButton)
			_myUIManager.ChangeToCreditGUI();
		else if (sprite == _rankButton)
			_myUIManager.ChangeToRankingGUI();
		else if (sprite == _shopButton)
			_myUIManager.ShowPremiumShop();
	}
}
