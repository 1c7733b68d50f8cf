using UnityEngine;

// ------------------------------------
// Credits: the overlay draws them; a tap anywhere goes back
// ------------------------------------
public class CreditGUI : GUIScene {
	
	public override void Init()
	{
		Show(false);
	}
	
	// Input events come for every mouse release, over a button or not.
	public override void OnInputUp(Vector2 pos)
	{
		_myUIManager.ChangeToMainMenuGUI();
	}
	
	// A second finger's release reaches only the mouse handlers.
	public override void OnMouseUp(_Sprite sprite, Vector2 pos)
	{
		_myUIManager.ChangeToMainMenuGUI();
	}
}
