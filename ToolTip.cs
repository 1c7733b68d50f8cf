/*
 * Base for chains of messages. AddContent queues text or image boxes, each with an optional arrow
 * or yes/no buttons, and each tap on the shared TextBox hides the current box and opens the next.
 * Init must supply the TextBox before anything opens.
 */
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Opens text boxes one after another and receives their taps; also the game's event handler,
/// whose hooks do nothing here and are taken by Guide and GameToolTip.
/// </summary>
public class ToolTip {
	public TextBox textBox;
	/// <summary>
	/// A first-in, first-out queue of ToolTipContent: Add puts an item at the end and Shift takes
	/// one from the front.
	/// </summary>
	protected Array contentsArray = new Array();
	
	//-----------------------------------------------------------------
	public virtual void Init(TextBox textBox) {
		this.textBox = textBox;
	}
	
	//-----------------------------------------------------------------
	public virtual void StartTextBox(int number) {
	}
	
	public virtual void StartTextBox(string text) {
		textBox.SetText(text);
		OpenTextBox();
	}
	
	// Opens like a text box, so a subclass's pause applies to images too.
	public virtual void StartImage(string filename) {
		StartTextBox(string.Empty);
		// SetImage clears the empty text, so only the image is drawn.
		textBox.SetImage((Texture)Resources.Load(filename));
	}
	
	protected virtual void OpenTextBox() {
		// Takes over the shared box so its taps come here, and drops any pending yes/no callback
		// set by another owner.
		textBox.toolTip = this;
		textBox.callback_onYesNo = null;
		textBox.Show(true);
	}
	
	//-----------------------------------------------------------------
	public virtual void AddContent(int number) {
	}
	
	public virtual void AddContent(int number, Vector2 arrowPos) {
	}
	
	public virtual void AddContent(int number, bool showYesNo) {
	}
	
	public virtual void AddContent(string text) {
		AddContent(text, null, false, Vector2.zero, false);
	}
	
	public virtual void AddContent(string text, Vector2 arrowPos) {
		AddContent(text, null, true, arrowPos, false);
	}
	
	public virtual void AddContent(string text, bool showYesNo) {
		AddContent(text, null, false, Vector2.zero, showYesNo);
	}
	
	public virtual void AddImageContent(string filename) {
		AddContent(null, filename, false, Vector2.zero, false);
	}
	
	public virtual void AddImageContent(string filename, Vector2 arrowPos) {
		AddContent(null, filename, true, arrowPos, false);
	}
	
	public virtual void AddImageContent(string filename, bool showYesNo) {
		AddContent(null, filename, false, Vector2.zero, showYesNo);
	}
	
	/// <summary>
	/// A non-null filename makes this an image entry.
	/// </summary>
	protected virtual void AddContent(string text, string filename, bool showArrow, Vector2 arrowPos, bool showYesNo) {
		ToolTipContent content = new ToolTipContent();
		content.text = text;
		content.imageName = filename;
		content.showArrow = showArrow;
		content.arrowPos = arrowPos;
		content.showYesNo = showYesNo;
		contentsArray.Add(content);
	}
	
	public virtual void ExecuteContent(ToolTipContent content) {
		// When both an image and text are set, the image wins.
		if (content.imageName != null) StartImage(content.imageName);
		else StartTextBox(content.text);
		// Applied after opening because the Show(false) before it cleared the arrow and the
		// buttons.
		if (content.showArrow) textBox.ShowArrow(content.arrowPos);
		if (content.showYesNo) textBox.ShowYesNoButton(true);
	}
	
	//-----------------------------------------------------------------
	public virtual void OnTextBoxTouched() {
		// Hiding first clears the old arrow and buttons; when the queue is empty the chain simply
		// ends.
		textBox.Show(false);
		if (contentsArray.length > 0)
			ExecuteContent((ToolTipContent)contentsArray.Shift());
	}
	
	public virtual void OnTextBoxYesNoButtonSelected(bool YesNo) {
		textBox.Show(false);
	}
	
	//-----------------------------------------------------------------
	public virtual void OnStageStarted() {
	}
	
	public virtual void OnGotItem(Item item) {
	}
	
	public virtual void OnShopStarted() {
	}
	
	public virtual void OnInventory(bool isShow) {
	}
	
	public virtual void OnProductTouched(ProductIcon productIcon) {
	}
}
