/*
 * First-play tutorial driven by game events. In the stage 1 shop it offers a tutorial and queues
 * pages about the shop, the inventory and the on-screen controls, with arrow positions chosen by
 * screen aspect. During a stage it explains the goal, then each item type the first time it is
 * picked up and the inventory the first time it is toggled. Pages come from textList, or from
 * "Guide/Guide<n>" images when Constants.instance.isKoreaVersion is set. Each page pauses the game
 * and blocks both gameplay and UI input until the last queued page is touched away or the offer is
 * declined.
 */
using UnityEngine;

[System.Serializable]
public class Guide : ToolTip
{
	protected bool[] itemGuideExplained;
	protected bool inventoryExplained;
	/// <summary>
	/// Set once the offer has been made, so later OnShopStarted calls on stage 1 return without
	/// asking again.
	/// </summary>
	protected bool showGuideAsked;
	
	protected string[] textList;

	public Guide(TextBox textBox)
	{
		// One flag per item type 0 to 6, so each item is explained only the first time it is
		// picked up.
		itemGuideExplained = new bool[7];
        // Entry 0 is the tutorial offer, 1 to 4 cover the controls and status, 5 the stage goal, 6
        // to 11 the items, and 12 to 15 the shop and inventory.
        textList = new string[16];
		Init(textBox);
        InitTexts();

		for (int i = 0; i < 7; i++)
			itemGuideExplained[i] = false;
	}

    public virtual void InitTexts()
    {
        textList[0] =
        "Welcome!\n" +
        "Would you like a tutorial?";

        textList[1] =
        "Touch these buttons to move your character.";

        textList[2] =
        "Touch these buttons to use weapons to attack enemies.";

        textList[3] =
        "This is the HP of your character.";

        textList[4] =
            "This is how much money you have.\n" +
            "You can buy weapons and equipment\n with money.";

        textList[5] =
        "Clear the stage by killing monsters\n and securing the key.";

        textList[6] =
        "This is the armor power up.\n" +
        "This item will power up armor and reduce damage for 10 seconds.";

        textList[7] =
        "This is the healing potion.\n" +
        "This item will restore your health.";

        textList[8] =
        "This is the attack power up.\n" +
        "This item will increase the attacking power for 10 seconds.";

        textList[9] =
        "This is the speed power up.\n" +
        "This item will increase the moving speed for 10 seconds.";

        textList[10] =
            "Use the key to clear the stage\n" +
            "by unlocking the door located\non the right side of the screen.";

        textList[11] =
        "This is money.\n" +
        "Earn more money by clearing higher stages.";

        textList[12] =
            "This is the item shop.\n" +
            "You can buy more weapons and equipment with money.\n" +
            "Tap the relevant icon to make your purchase.";

        textList[13] =
            "Melee weapons have short attacking range and usage time.\n" +
            "Ranged weapons have further attacking range and longer usage time.";

        textList[14] =
        "Your purchased item is located in the inventory.";

        textList[15] =
        "This is the weapon inventory.\n" +
        "To use the weapon, drag it to the attack button.";
    }

	public override void StartTextBox(int number)
	{
        // With the flag set, number n selects the image "Guide/Guide<n>"; for example, 15 gives
        // "Guide/Guide15".
        if (Constants.instance.isKoreaVersion)
            StartImage("Guide/Guide" + number);
        else
            StartTextBox(textList[number]);
	}

	public override void AddContent(int number)
	{
        if (Constants.instance.isKoreaVersion)
            AddImageContent("Guide/Guide" + number);
        else
            AddContent(textList[number]);
	}

	public override void AddContent(int number, Vector2 arrowPos)
	{
        // arrowPos is forwarded to either variant, so image and text pages place their arrow at
        // the same point.
        if (Constants.instance.isKoreaVersion)
            AddImageContent("Guide/Guide" + number, arrowPos);
        else
            AddContent(textList[number], arrowPos);
	}

	public override void AddContent(int number, bool showYesNo)
	{
        if (Constants.instance.isKoreaVersion)
            AddImageContent("Guide/Guide" + number, showYesNo);
        else
            AddContent(textList[number], showYesNo);
	}


	public override void StartTextBox(string text)
	{
		base.StartTextBox(text);
		GameManager.instance.Pause(true);
		GameManager.instance.inputManager.ActivateInput(false);
		// Unlike the shop tooltip, the guide also turns off UI input, so the on-screen UI stays
		// inactive while a page is up.
		GameManager.instance.inputManager.ActivateUIInput(false);
	}
	
	public override void StartImage(string filename)
	{
		// Image pages get the same pause and input lock as text pages.
		base.StartImage(filename);
		GameManager.instance.Pause(true);
		GameManager.instance.inputManager.ActivateInput(false);
		GameManager.instance.inputManager.ActivateUIInput(false);
	}
	
	
	public override void OnStageStarted()
	{
		// If no guide is needed, GameManager's empty handler is installed; otherwise entry 5
		// explains how to clear the stage.
		if (!GameManager.instance.IsGuideNeeded())
			GameManager.instance.SetEmptyGameEventHandler();
		else
			StartTextBox(5);
	}
	
	public override void OnGotItem(Item item)
	{
		int type = item.GetItemType();

		// Type 0 has no explanation, yet its flag is still set.
		if (type >= 0 && type < 7 && !itemGuideExplained[type])
		{
            // Item type t shows entry t + 5; for example, type 2 shows entry 7, the healing potion
            // text.
            if (type == 1) StartTextBox(6);
            else if (type == 2) StartTextBox(7);
            else if (type == 3) StartTextBox(8);
            else if (type == 4) StartTextBox(9);
            else if (type == 5) StartTextBox(10);
            else if (type == 6) StartTextBox(11);

			itemGuideExplained[type] = true;
		}
	}
	
	public override void OnShopStarted()
	{
        // The tutorial is offered only on stage 1; on any other stage the empty handler is
        // installed.
        if (GameManager.instance.GetCurStage() != 1)
            GameManager.instance.SetEmptyGameEventHandler();
        else
        {
            if (showGuideAsked)
                return;

            StartTextBox(0);
            // The offer page carries the yes/no buttons; the pages added below wait behind it and
            // play in the order 12, 13, 14, 1, 2, 3, 4 if the player accepts.
            textBox.ShowYesNoButton(true);
            showGuideAsked = true;

            AddContent(12);
            AddContent(13);
            AddContent(14, new Vector2(40, 80));

            // An aspect of 1.5 is 480 by 320. Wider screens, such as 16:9 at about 1.78, use the
            // first set of arrow positions, and narrower ones use the second; InputManager.Start
            // rearranges its buttons at the same 1.5 threshold.
            if (Camera.main.aspect >= 1.5f)
            {
                AddContent(1, new Vector2(80, 260));
                AddContent(2, new Vector2(410, 260));
                AddContent(3, new Vector2(140, 60));
                AddContent(4, new Vector2(440, 60));
            }
            else
            {
                AddContent(1, new Vector2(50, 240));
                AddContent(2, new Vector2(440, 230));
                AddContent(3, new Vector2(120, 60));
                AddContent(4, new Vector2(440, 60));
            }
        }
	}
	
	public override void OnTextBoxTouched()
	{
		// A touch within 0.5 s of a page appearing is ignored, so one tap cannot skip two pages.
		if (Time.realtimeSinceStartup - textBox.GetTimeOnShow() < 0.5f)
			return;

		textBox.Show(false);
		if (contentsArray.length > 0)
			ExecuteContent((ToolTipContent)contentsArray.Shift());
		else
		{
			// After the last page, play resumes unless the inventory is open, and both gameplay
			// and UI input come back.
			if (!GameManager.instance.inputManager.IsShowInventory())
				GameManager.instance.Pause(false);
			GameManager.instance.inputManager.ActivateInput(true);
			GameManager.instance.inputManager.ActivateUIInput(true);
		}
	}
	
	public override void OnTextBoxYesNoButtonSelected(bool YesNo)
	{
		// Yes acts like touching the offer page, which moves on to the first queued page.
		if (YesNo)
			OnTextBoxTouched();
		else
		{
			// No closes the box, installs the empty handler, and resumes play and both inputs
			// without checking the inventory.
			textBox.Show(false);
			GameManager.instance.SetEmptyGameEventHandler();
			GameManager.instance.Pause(false);
			GameManager.instance.inputManager.ActivateInput(true);
			GameManager.instance.inputManager.ActivateUIInput(true);
		}
	}
	
	public override void OnInventory(bool isShow)
	{
		// isShow is not checked, so the first toggle, opening or closing, shows entry 15 exactly
		// once.
		if (!inventoryExplained)
		{
			StartTextBox(15);
			inventoryExplained = true;
		}
	}
}
