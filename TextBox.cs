/*
 * Draws one modal box with OnGUI on a 480x320 layout scaled to the screen, and reads taps in
 * Update. It belongs to whichever ToolTip opened it last. Yes/no taps go first to a one-shot
 * callback and otherwise to that ToolTip.
 */
using UnityEngine;

/// <summary>
/// The dialog box drawn over the game: a text or an image, an optional arrow and yes/no buttons.
/// A tap goes to the ToolTip that opened it; yes/no go to callback_onYesNo when one is set.
/// </summary>
[System.Serializable]
public class TextBox : MonoBehaviour {
	public GUISkin guiSkin;
	public Texture boxTexture;
	public Texture arrowTexture;
	public Texture yesButtonTexture;
	public Texture noButtonTexture;
	
	public ToolTip toolTip;
	public System.Action<bool> callback_onYesNo;
	
	/// <summary>
	/// These rects are in the 480x320 layout and are scaled by AdjustRectAndSize whenever they are
	/// drawn or hit-tested.
	/// </summary>
	protected Rect boxRect = new Rect(40, 90, 400, 130);
	protected Rect yesButtonRect = new Rect(165, 282, 64, 32);
	protected Rect noButtonRect = new Rect(251, 282, 64, 32);
	protected string text = string.Empty;
	protected Texture image;
	protected bool show;
	protected bool showYesNo;
	protected bool showArrow;
	protected Vector2 arrowPos;
	/// <summary>
	/// Uses real time, so it keeps counting when Time.timeScale is 0.
	/// </summary>
	protected float timeOnShow;
	
	//-----------------------------------------------------------------
	protected virtual Rect AdjustRectAndSize(Rect rc) {
		// Example: on a 960x640 screen, boxRect (40, 90, 400, 130) becomes (80, 180, 800, 260).
		return new Rect(rc.x/480 * Screen.width, rc.y/320 * Screen.height, rc.width/480 * Screen.width, rc.height/320 * Screen.height);
	}
	
	public virtual void SetText(string text) {
		this.text = text;
		image = null;
	}
	
	public virtual void SetImage(Texture image) {
		this.image = image;
		text = string.Empty;
	}
	
	// The arrow points at a place in the 480x320 layout.
	public virtual void ShowArrow(Vector2 pos) {
		showArrow = true;
		arrowPos = pos;
	}
	
	public virtual void ShowYesNoButton(bool b) {
		showYesNo = b;
	}
	
	public virtual void Show(bool b) {
		show = b;
		if (b) {
			timeOnShow = Time.realtimeSinceStartup;
		}
		else {
			// Hiding clears the arrow and the buttons so the next box starts without them; the
			// text and image stay.
			showYesNo = false;
			showArrow = false;
		}
	}
	
	public virtual bool IsShow() {
		return show;
	}
	
	public virtual float GetTimeOnShow() {
		return timeOnShow;
	}
	
	//-----------------------------------------------------------------
	public virtual void Update() {
		if (!show || !Input.GetMouseButtonUp(0))
			return;
		// Mouse y counts up from the bottom and GUI y counts down from the top, so y is flipped to
		// match the rects.
		Vector2 mpos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		// While the buttons show, only a tap on a button counts, and a tap anywhere else does
		// nothing.
		if (showYesNo) {
			if (AdjustRectAndSize(yesButtonRect).Contains(mpos)) OnYesNo(true);
			else if (AdjustRectAndSize(noButtonRect).Contains(mpos)) OnYesNo(false);
		}
		else if (toolTip != null) {
			toolTip.OnTextBoxTouched();
		}
	}
	
	protected virtual void OnYesNo(bool yes) {
		System.Action<bool> callback = callback_onYesNo;
		// Cleared before the call, so the callback can set a new one without it being wiped.
		callback_onYesNo = null;
		if (callback != null) callback(yes);
		else if (toolTip != null) toolTip.OnTextBoxYesNoButtonSelected(yes);
	}
	
	public virtual void OnGUI() {
		if (!show)
			return;
		Rect rc = AdjustRectAndSize(boxRect);
		GUI.DrawTexture(rc, boxTexture);
		if (image) GUI.DrawTexture(rc, image);
		else GUI.Label(rc, text, guiSkin.GetStyle("textarea"));
		// Draws a 32x32 arrow whose bottom centre sits on arrowPos.
		if (showArrow)
			GUI.DrawTexture(AdjustRectAndSize(new Rect(arrowPos.x - 16, arrowPos.y - 32, 32, 32)), arrowTexture);
		if (showYesNo) {
			GUI.DrawTexture(AdjustRectAndSize(yesButtonRect), yesButtonTexture);
			GUI.DrawTexture(AdjustRectAndSize(noButtonRect), noButtonTexture);
		}
	}
}
