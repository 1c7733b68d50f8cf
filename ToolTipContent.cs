using UnityEngine;

/// <summary>
/// One queued text box of a ToolTip: a text or an image, with an arrow or the yes/no buttons.
/// </summary>
public class ToolTipContent {
	public string text;
	public string imageName;
	public bool showArrow;
	public Vector2 arrowPos;
	public bool showYesNo;
}
