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
		// As the overlay draws them: stretched across the screen (w is its width in layout units),
		// squared to the smaller side, the second portrait 0.3583 of the width to the right.
		float w = 320.0f * Screen.width / Screen.height;
		Rect rc = char1stPos;
		rc.x = (rc.x / 480.0f - 0.5f) * w + 240.0f;
		rc.width = rc.height = Mathf.Min(rc.width * w / 480.0f, rc.height);
		_charButtons[0] = AddButton(charNormal, charDown, rc, 9.0f);
		rc.x += 0.3583f * w;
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
