/*
 * Shows one party member's equipment screen with portrait, name, race, class, attack, defense and
 * four slots, and marks cursed slots. Slot indexes 0–3 map to weapon, shield, armor and helmet in
 * both GetItem and GetItemKind. ChangeMenuRoot redraws the status, then gives each slot a menu
 * kind: cursed slots become Event entries, which lead to the error message, and the others become
 * NextMenu entries. If IsOpenCursed is set when the menu opens, the curse message and the Cursed
 * coroutine run once and the flag is cleared. The party index is read again from the main menu
 * each time it is used.
 */
using TMPro;
using UnityEngine;

public class EquipSetting : MenuRoot
{
    [SerializeField]
    BattlePlayerImage battlePlayerImage;

    [SerializeField]
    TextMeshProUGUI Name;
    [SerializeField]
    TextMeshProUGUI Status;
    [SerializeField]
    TextMeshProUGUI StatusChange;
    [SerializeField]
    TextMeshProUGUI description1;
    [SerializeField]
    TextMeshProUGUI description2;
    [SerializeField]
    MenuRoot errorMessage;

    [SerializeField]
    Sprite cursedSprite;

    [SerializeField]
    AudioClip cursedSE;

    /// <summary>
    /// When this is true on the next ChangeMenuRoot, the screen opens with the curse message. It is
    /// then reset to false, so the message shows only once.
    /// </summary>
    public bool IsOpenCursed;


    public MenuRoot ErrorMessage
    {
        get
        {
            return errorMessage;
        }
    }

    int party;

    /// <summary>
    /// The getter always overwrites the cached field with the main menu's current member. A value
    /// passed to the setter is therefore lost on the next read.
    /// </summary>
    private int Party
    {
        get
        {
            party = RPGSceneManager.MainMenu.Party;
            return party;
        }
        set
        {
            party = value;
        }
    }

    protected override void IndexSetting()
    {
        base.IndexSetting();
        // Moving the cursor clears any stat-change preview left from the previous slot.
        StatusChange.text = null;
        SetDescription(GetItem(_index));
    }

    public void SetDescription(Item item)
    {
        if (item == null)
        {
            description1.text = "";
            description2.text = "";
        }
        else
        {
            description1.text = item.Description;
            description2.text = item.DescriptionStatus;
        }
    }


    /// <summary>
    /// Returns the equipped item for a slot, or null when the slot is empty. Indexes outside 0–3
    /// also return null, so they show as empty.
    /// </summary>
    Item GetItem(int idx)
    {
        if (idx == 0)
            return RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon;
        else if (idx == 1)
            return RPGSceneManager.BattleManager.Party[Party].BattleParameter.Shield;
        else if (idx == 2)
            return RPGSceneManager.BattleManager.Party[Party].BattleParameter.Armor;
        else if (idx == 3)
            return RPGSceneManager.BattleManager.Party[Party].BattleParameter.Helmet;
        else
            return null;
    }

    /// <summary>
    /// Make sure idx≦3
    /// </summary>
    ItemKind GetItemKind(int idx)
    {
        // The order must match GetItem, because callers pair IsCursed(GetItemKind(i)) with
        // GetItem(i) for the same slot.
        if (idx == 0)
            return ItemKind.Weapon;
        else if (idx == 1)
            return ItemKind.Shield;
        else if (idx == 2)
            return ItemKind.Armor;
        else if (idx == 3)
            return ItemKind.Helmet;
        else
            return ItemKind.Item;
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        CurrentItem.MoveTargetObj.Refresh();
        CurrentItem.MoveTargetObj.ColorOff();
        UpdateStatus();

        // Holds the name from the last cursed slot that has an item. If no slot is cursed, the
        // messages get an empty name.
        string cursedName = "";
        for (int i = 0; i < MenuItems.Length; i++)
        {
            if (RPGSceneManager.BattleManager.Party[Party].IsCursed(GetItemKind(i)))
            {
                // Cursed slots cannot be opened normally; selecting one triggers the error message
                // instead.
                MenuItems[i].CurrentKind = MenuItem.Kind.Event;
                if (GetItem(i) != null)
                    cursedName = GetItem(i).NameItem;
                // This text is rewritten for each cursed slot, so it names the last one found. For
                // example, a cursed shield and helmet give the helmet's name.
                errorMessage.MenuItems[0].Text = Localize.Get("MENU_MESSAGE01").Replace("{item}", cursedName);
            }
            else
            {
                MenuItems[i].CurrentKind = MenuItem.Kind.NextMenu;
            }
        }

        if (IsOpenCursed)
        {
            // On a forced open, MENU_MESSAGE02 replaces the MENU_MESSAGE01 text set in the loop.
            errorMessage.MenuItems[0].Text = Localize.Get("MENU_MESSAGE02").Replace("{item}", cursedName);
            // The flag is cleared before switching menus, so returning to this screen does not
            // repeat the message.
            IsOpenCursed = false;
            MoveEventCursed();
        }

        SetDescription(GetItem(_index));
    }

    public void MoveEventCursed()
    {
        StartCoroutine(Cursed());
        // The sound coroutine runs alongside the switch to the error message, which opens as this
        // menu's next menu.
        MenuParent.NextMenuRoot(this, errorMessage);
    }

    /// <summary>
    /// Plays the same curse effect without opening the error message.
    /// </summary>
    public void CursedME()
    {
        StartCoroutine(Cursed());
    }

    System.Collections.IEnumerator Cursed()
    {
        // Input stays locked for 2.5 s while the sound plays. The BGM resumes 0.5 s after input
        // returns, 3 s after the start.
        RPGSceneManager.IsInputEnable = false;
        AudioManager.PauseBgm();
        AudioManager.PlaySE(cursedSE);
        yield return new WaitForSeconds(2.5f);
        RPGSceneManager.IsInputEnable = true;
        yield return new WaitForSeconds(0.5f);
        AudioManager.ResumeBgm();
    }

    void UpdateStatus()
    {
        // The Race and ClassJob enum values are cast to ints and used as indexes into the portrait
        // table.
        int RaceIdx = (int)RPGSceneManager.BattleManager.Party[Party].BattleParameter.Race;
        int ClassIdx = (int)RPGSceneManager.BattleManager.Party[Party].BattleParameter.ClassJob;
        battlePlayerImage.SetImages(RPGSceneManager.PlayerImageManager.RaceImage[RaceIdx].classImage[ClassIdx]);

        // Rebuilt from null on every call, so the text holds exactly three lines: name, race and
        // class.
        Name.text = null;
        Name.text += RPGSceneManager.BattleManager.Party[Party].charaName + "\n";
        Name.text += "しゅぞく：" + RPGSceneManager.BattleManager.Party[Party].BattleParameter.Race.ToString() + "\n";
        Name.text += "クラス　：" + RPGSceneManager.BattleManager.Party[Party].BattleParameter.ClassJob.ToString() + "\n";

        Status.text = null;
        Status.text += "こうげきりょく：　";
        Status.text += RPGSceneManager.BattleManager.Party[Party].BattleParameter.Attack.ToString() + "\n";
        Status.text += "ぼうぎょりょく：　";
        Status.text += RPGSceneManager.BattleManager.Party[Party].BattleParameter.Defense.ToString() + "\n";

        StatusChange.text = null;

        // Any menu entry beyond index 3 shows "-" with no icon, because GetItem returns null for
        // it.
        for (int i = 0; i < MenuItems.Length; i++)
        {
            if (GetItem(i) == null)
            {
                MenuItems[i].Text = "　-";
                MenuItems[i].Icon.GetComponent<SpriteRenderer>().sprite = null;
            } else
            {
                MenuItems[i].Text = "　" + GetItem(i).NameItem;
                if (RPGSceneManager.BattleManager.Party[Party].IsCursed(GetItemKind(i)))
                {
                    // A cursed item shows the curse sprite in place of its own icon.
                    MenuItems[i].Icon.GetComponent<SpriteRenderer>().sprite = cursedSprite;
                } else
                {
                    MenuItems[i].Icon.GetComponent<SpriteRenderer>().sprite = GetItem(i).Icon;
                }

            }
        }
    }
}
