/*
 * Shop tooltip that describes a product before purchase and asks for confirmation.
 * OnProductTouched picks a description from textList, or a "ShopText/ShopText<n>" image when
 * Constants.instance.isKoreaVersion is set, queues a yes/no prompt behind it and remembers the
 * touched icon. Each touch on the box shows the next queued content, and the yes/no answer buys
 * the remembered icon. A text box pauses the game and turns off gameplay input; both come back
 * once the queue is empty or an answer is given, but the pause stays while the inventory is open.
 */
using UnityEngine;

[System.Serializable]
public class GameToolTip : ToolTip
{
    /// <summary>
    /// Set by OnProductTouched and bought by OnTextBoxYesNoButtonSelected on a yes answer.
    /// </summary>
    protected ProductIcon selectedProductIcon;

    protected string[] textList;

    public GameToolTip(TextBox textBox)
    {
        // Entries 0 to 10 describe products for class 0, entries 14 to 24 describe them for class
        // 1, and entries 11 to 13 are shop messages.
        textList = new string[25];
        InitTexts();
        Init(textBox);
    }

    public virtual void InitTexts()
    {
        textList[0] =
            "Sword is a well-balanced melee weapon.\n" +
            "Damage: Medium\nRange: Medium\nAttack Speed: Medium";

        textList[1] =
            "Axe has greater chance of making critical hits.\n" +
            "Damage: Medium\nRange: Short\nAttack Speed: Medium";

        textList[2] =
            "Mace knocks the enemy back the furthest.\n" +
            "Damage: Medium\nRange: Short\nAttack Speed: Medium";

        textList[3] =
            "Katana is the fastest of all melee weapons.\n" +
            "Damage: Weak\nRange: Short\nAttack Speed: Fast";

        textList[4] =
            "Dragon Slayer is the most powerful weapon, but cannot be used with a shield.\n" +
            "Damage: Strongest\nRange: Long\nAttack Speed: Medium";

        textList[5] =
            "Javelin can pierce through a shield.\n" +
            "Damage: Strong\nRange: Longest\nAttack Speed: Fastest";

        textList[6] =
            "Hand axe is a ranged weapon that deals heavy damage.\n" +
            "Damage: Stronger\nRange: Longest\nAttack Speed: Fastest\n" +
            "Higher level hand axes can freeze enemies";

        textList[7] =
            "Dagger is a basic ranged weapon.\n" +
            "Damage: Weak\nRange: Longest\nAttack Speed: Fastest\n" +
            "Higher level daggers also deal fire damage.\n" +
            "Fire will continue to damage over time.";

        textList[8] =
            "Bomb can damage monsters with shield.\n" +
            "Damage: Stronger\nRange: Longest\nAttack Speed: Fastest";

        textList[9] =
            "The Shield can block ranged attacks\n" +
            "but cannot block melee attacks.\n" +
            "Higher level shields increase maximum HP";

        textList[10] =
            "Suit of armor reduces damage.";

        textList[11] =
            "You can only buy level 1 weapons";

        textList[12] =
            "Do you want to buy it?";

        textList[13] =
            "You can only buy sword, mace and hand ax in the lite version";

        textList[14] =
            "Damascus is the fastest melee weapon.\n" +
            "Damage: Weak\nRange: Short\nAttack Speed: Fast";

        textList[15] =
            "Whip has greater chance of making critical hits.\n" +
            "Damage: Medium\nRange: Medium\nAttack Speed: Medium";

        textList[16] =
            "Musket deals heavy damage\nbut cannot pierce through shields.\n" +
            "Damage: Stronger\nRange: Longest\nAttack Speed: Fastest";

        textList[17] =
            "Crossbow can pierce through a shield.\n" +
            "Damage: Strong\nRange: Longest\nAttack Speed: Fastest";

        textList[18] =
            "Berserker magic temporarily increases power and speed.";

        textList[19] =
            "Summon bats to attack automatically.";

        textList[20] =
            "Blood is absorbed when you kill a monster.";

        textList[21] =
            "Fear magic makes monsters run away with fear.";

        textList[22] =
            "Meteo Magic can damage monsters with shield.\n" +
            "Damage: Stronger\nRange: Longest\nAttack Speed: Fastest";

        textList[23] =
            "Shield can block ranged attacks\nbut cannot block melee attacks.\n" +
            "Higher level shield increases the maximum HP.";

        textList[24] =
            "Higher level costume will greatly reduce damage.";
    }

    public override void StartTextBox(int number)
    {
        // With the flag set, the number selects an image resource instead of a text entry; for
        // example, 12 becomes "ShopText/ShopText12".
        if (Constants.instance.isKoreaVersion)
            StartImage("ShopText/ShopText" + number);
        else
            StartTextBox(textList[number]);
    }

    public override void AddContent(int number)
    {
        if (Constants.instance.isKoreaVersion)
            AddImageContent("ShopText/ShopText" + number);
        else
            AddContent(textList[number]);
    }

    public override void AddContent(int number, bool showYesNo)
    {
        // showYesNo is passed on to either variant, so an image page can also carry the yes/no
        // buttons.
        if (Constants.instance.isKoreaVersion)
            AddImageContent("ShopText/ShopText" + number, showYesNo);
        else
            AddContent(textList[number], showYesNo);
    }

    public override void StartTextBox(string text)
    {
        base.StartTextBox(text);
        // OnTextBoxTouched and OnTextBoxYesNoButtonSelected undo this pause and input lock.
        GameManager.instance.Pause(true);
        GameManager.instance.inputManager.ActivateInput(false);
    }

    public override void OnTextBoxTouched()
    {
        // A touch less than 0.5 s after the box appeared, for example at 0.3 s, is ignored, so the
        // tap that opened the box does not also close it.
        if (Time.realtimeSinceStartup - textBox.GetTimeOnShow() < 0.5f)
            return;

        textBox.Show(false);
        // Queued contents are shown one per touch, oldest first, and play resumes only after the
        // queue is empty.
        if (contentsArray.length > 0)
            ExecuteContent((ToolTipContent)contentsArray.Shift());
        else
        {
            // An open inventory keeps the game paused, so the pause is lifted only when the
            // inventory is hidden.
            if (!GameManager.instance.inputManager.IsShowInventory())
                GameManager.instance.Pause(false);

            GameManager.instance.inputManager.ActivateInput(true);
        }
    }

    public override void OnTextBoxYesNoButtonSelected(bool YesNo)
    {
        textBox.Show(false);

        // A purchase needs both a yes answer and a remembered icon; a no answer only closes the
        // box.
        if (YesNo && selectedProductIcon)
            selectedProductIcon.Buy();

        if (!GameManager.instance.inputManager.IsShowInventory())
            GameManager.instance.Pause(false);

        GameManager.instance.inputManager.ActivateInput(true);
    }

    public override void OnProductTouched(ProductIcon productIcon)
    {
        // While a box is showing, touches on products are ignored, so a pending purchase cannot be
        // replaced.
        if (textBox.IsShow())
            return;

        int pType = productIcon.GetProductType();
        // Product types outside 0 to 10 are bought at once, with no description and no
        // confirmation.
        if (pType < 0 || pType > 10)
        {
            productIcon.Buy();
            return;
        }

        // Without a product prefab no text is queued, but the icon is still remembered below.
        if (productIcon.GetProductPrefab())
        {
            if (pType >= 0 && pType <= 10)
            {
                // Class 0 uses entries 0 to 10, and class 1 uses entries 14 to 24; for example,
                // type 3 under class 1 shows entry 17. Any other class gets no description, but
                // the prompt below is still queued.
                if (PlayerChar.instance.classID == 0)
                    StartTextBox(pType);
                else if (PlayerChar.instance.classID == 1)
                    StartTextBox(pType + 14);
            }
            // Entry 12 asks whether to buy and carries the yes/no buttons; it appears once the
            // description is touched away.
            AddContent(12, true);
        }
        selectedProductIcon = productIcon;
    }
}
