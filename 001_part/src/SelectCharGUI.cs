using UnityEngine;

// ------------------------------------
// Character selection: buttons on the overlay's two portraits (OVS_SelectChar)
// ------------------------------------
public class SelectCharGUI : GUIScene {
	
	protected Rect char1stPos = new Rect(90.0f, 120.0f, 128.0f, 128.0f);
	protected Rect charNormal = new Rect(0.0f, 576.0f, 128.0f, 128.0f);
	protected Rect charDown = new Rect(128.0f, 576.0f, 128.0f, 128.0f);
	protected _Sprite[] _charButtons = new _Sprite[2];
	
	public override void Init()
	{
		Rect rc = char1stPos;
		_charButtons[0] = AddButton(charNormal, charDown, rc, 9.0f);
		// The second portrait sits 0.3583 of the width to the right.
		rc.x += 0.3583f * 480.0f;
		_charButtons[1] = AddButton(charNormal, charDown, rc, 9.0f);
		
		Show(false);
	}
	
	public override void OnMouseUp(_Sprite sprite, Vector2 pos)
	{
		int classID = System.Array.IndexOf(_charButtons, sprite);
		if (sprite == null || classID < 0)
			return;
		
		_myUIManager.PlayButtonSound();
		_myUIManager.CharClassID = classID;
		_myUIManager.ChangeToDifficultyGUI();
	}
}
