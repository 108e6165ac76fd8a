/*
 * Drives the field main menu: it reacts to choices and keys in its nested menu roots, identified
 * by their GameObject names, to swap party order, toggle the formation, use field items and cast
 * field magic. DecideNext routes each confirmed choice, ChangeFormationCo and FieldMagic carry out
 * the longer actions as coroutines, and UpdateParameters redraws portraits, status, money, play
 * time and the formation icon afterwards. State chosen in one menu step, such as the first
 * formation slot, the picked item or the magic class and number, is kept in fields until the next
 * step uses it. The Party property picks whose data the equipment and magic screens show, and it
 * skips empty party slots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MainMenu : Menu
{
    /// <summary>
    /// One menu per party slot, indexed the same as BattleManager.Party; UpdateParameters writes
    /// slot k's member into entry k.
    /// </summary>
    [SerializeField]
    CharacterMenu[] CharacterMenu = new CharacterMenu[5];

    [SerializeField]
    BattleImageController CharacterImage;
    public BattleImageController MagicImage;

    [SerializeField]
    BattleStatusWindow MagicStatus;

    [SerializeField]
    MagicMenuField MagicMenuField;

    /// <summary>
    /// Slot picked in the Formation1 menu, kept until Formation2 picks the slot to swap it with.
    /// </summary>
    int formation1;
    int formation2;
    /// <summary>
    /// Scratch holder for the member being moved during a party swap.
    /// </summary>
    BattlePlayer tempBattlePlayer;
    /// <summary>
    /// Item chosen in ItemInventory, kept so an ItemTarget choice can use and remove it.
    /// </summary>
    Item decideItem;
    ItemInventoryMenuRoot tempItemInventoryMenuRoot;
    /// <summary>
    /// Last magic list opened, kept so UpdateParameters and FieldMagic can refresh its entries.
    /// </summary>
    BattleMagicMenuRoot tempBattleMagicMenuRoot;

    [SerializeField]
    private AudioClip openSE;

    /// <summary>
    /// Root that FieldMagic moves to while a spell runs; Cancel at its end goes back to the spell
    /// list.
    /// </summary>
    [SerializeField]
    private MenuRoot dummyMenuRoot;

    [SerializeField]
    TextMeshProUGUI moneyText;
    [SerializeField]
    TextMeshProUGUI timeText;

    [SerializeField]
    MenuRoot saveRoot;
    [SerializeField]
    MenuRoot chudanRoot;
    [SerializeField]
    MenuRoot zenmetsuRoot;

    [SerializeField]
    GameObject FormationObj;

    int party;
    int magicClass;
    int magicNumber;
    /// <summary>
    /// Setting wraps past either end and then keeps stepping the way the value moved until it finds
    /// a filled slot. Example with five slots, party 2 and slots 3 and 4 empty: setting 3 makes
    /// isRight true, so 3 steps to 4 and wraps to 0. Setting -1 wraps to 4. It needs at least one
    /// filled slot to stop.
    /// </summary>
    public int Party
    {
        set
        {
            int target = value;
            // Direction is taken from the raw value, before wrapping, so a wrap from 0 to the last
            // slot still counts as moving left.
            bool isRight = party <= target;
            if (target < 0)
            {
                target = RPGSceneManager.BattleManager.Party.Length - 1;
            }
            else if (target > RPGSceneManager.BattleManager.Party.Length -1)
            {
                target = 0;
            }

            while (RPGSceneManager.BattleManager.Party[target] == null)
            {
                if (isRight)
                {
                    target++;
                }
                else
                {
                    target--;
                }
                if (target < 0)
                {
                    target = RPGSceneManager.BattleManager.Party.Length - 1;
                }
                else if (target > RPGSceneManager.BattleManager.Party.Length - 1)
                {
                    target = 0;
                }
            }
            party = target;
        }

        get
        {
            return party;
        }
    }

    public void UseItem()
    {
        UpdateUI();
    }

    public override IEnumerator OpenMenuCo()
    {
        yield return base.OpenMenuCo();
    }

    public override void Open()
    {
        base.Open();
        AudioManager.PlaySE(openSE);
        // The last four entries of the first menu are configured here: entries Length-4, Length-3
        // and Length-2 are greyed with a null target in one state and white with a target in the
        // other, so saveRoot is reachable only outside a dungeon and chudanRoot and zenmetsuRoot
        // only inside.
        if (RPGSceneManager.InDungeon)
        {
            FirstMenuRoot.MenuItems[FirstMenuRoot.MenuItems.Length - 4].TextObj.color = new Color(117f/255,117f/255,117f/255);
            FirstMenuRoot.MenuItems[FirstMenuRoot.MenuItems.Length - 3].TextObj.color = Color.white;
            FirstMenuRoot.MenuItems[FirstMenuRoot.MenuItems.Length - 2].TextObj.color = Color.white;

            FirstMenuRoot.MenuItems[FirstMenuRoot.MenuItems.Length - 4].MoveTargetObj = null;
            FirstMenuRoot.MenuItems[FirstMenuRoot.MenuItems.Length - 3].MoveTargetObj = chudanRoot;
            FirstMenuRoot.MenuItems[FirstMenuRoot.MenuItems.Length - 2].MoveTargetObj = zenmetsuRoot;
        }
        else
        {
            FirstMenuRoot.MenuItems[FirstMenuRoot.MenuItems.Length - 4].TextObj.color = Color.white;
            FirstMenuRoot.MenuItems[FirstMenuRoot.MenuItems.Length - 3].TextObj.color = new Color(117f / 255, 117f / 255, 117f / 255);
            FirstMenuRoot.MenuItems[FirstMenuRoot.MenuItems.Length - 2].TextObj.color = new Color(117f / 255, 117f / 255, 117f / 255);

            FirstMenuRoot.MenuItems[FirstMenuRoot.MenuItems.Length - 4].MoveTargetObj = saveRoot;
            FirstMenuRoot.MenuItems[FirstMenuRoot.MenuItems.Length - 3].MoveTargetObj = null;
            FirstMenuRoot.MenuItems[FirstMenuRoot.MenuItems.Length - 2].MoveTargetObj = null;
        }

        // Reassigning runs the setter again, so a selection that now points at an empty slot moves
        // to a filled one.
        Party = Party;
        MagicStatus.InitializeStatus();
        UpdateUI();

        // The formation panel starts hidden each time the menu opens.
        FormationObj.SetActive(false);
    }

    void UpdateUI()
    {
        UpdateParameters();
    }

    /// <summary>
    /// Handles a confirm press by the name of the current root's GameObject. Cases that need a
    /// further menu fall through to the base call below only when the chosen entry has a
    /// MoveTargetObj; entries without one act at once or play the cancel sound.
    /// </summary>
    protected override IEnumerator DecideNext(MenuRoot current)
    {
        switch (current.gameObject.name)
        {
            case "FirstMenuGroup":
                // A null target here marks an entry disabled by Open, so it only gives the cancel
                // sound.
                if (current.CurrentItem.MoveTargetObj == null)
                {
                    AudioManager.PlayCancelSE();
                }
                break;
            case "Formation1":
                formation1 = current.Index;
                // Starts the second formation cursor on the same slot; confirming it there without
                // moving toggles the formation instead of swapping.
                current.CurrentItem.MoveTargetObj.Index = formation1;
                break;
            case "Formation2":
                formation2 = current.Index;
                yield return ChangeFormationCo(formation1, formation2);
                // After the swap the menu steps back one level and puts the cursor on the slot the
                // member moved to.
                Cancel(_menuRootStack.Peek());
                _menuRootStack.Peek().Index = formation2;
                break;
            case "MainMenuPlayer":
                Party = current.Index;
                break;
            case "ItemInventory":
                // Finds the inventory item whose name matches the text of the selected entry,
                // stopping at the first match.
                Item item = null;
                for (int i = 0; RPGSceneManager.BattleManager.Items.Count > i; i++)
                {
                    item = RPGSceneManager.BattleManager.Items[i];
                    if (item.NameItem == current.MenuItems[current.Index].content)
                    {
                        break;
                    }
                }
                decideItem = item;
                tempItemInventoryMenuRoot = (ItemInventoryMenuRoot)current;
                if (decideItem.Magic != null)
                {
                    if (decideItem.Magic.Field)
                    {
                        // Items whose entry has no target root act at once with target 0; items
                        // that need a target open the ItemTarget root through the base call below.
                        if (current.CurrentItem.MoveTargetObj == null)
                        {
                            if (RPGSceneManager.BattleManager.Items.Contains(decideItem))
                            {
                                IEnumerator coroutine = decideItem.Magic.FieldAction(RPGSceneManager, 0, 0);
                                Coroutine ItemCoroutine = StartCoroutine(coroutine);
                                yield return ItemCoroutine;
                                UpdateParameters();
                                // The finished coroutine's last yielded value is read as a success
                                // flag; the item is removed only when it is true.
                                if ((bool)coroutine.Current)
                                {
                                    RPGSceneManager.BattleManager.Items.Remove(decideItem);
                                    tempItemInventoryMenuRoot.Refresh();
                                    if (decideItem.Magic.IsCloseMenu)
                                    {
                                        Close();
                                    }
                                }
                                else
                                {
                                    AudioManager.PlayCancelSE();
                                }
                            }
                        }
                    }
                    else
                    {
                        AudioManager.PlayCancelSE();
                    }
                }
                else
                {
                    AudioManager.PlayCancelSE();
                }
                break;
            case "ItemTarget":
                int target = current.Index;
                if (RPGSceneManager.BattleManager.Items.Contains(decideItem))
                {
                    IEnumerator coroutine = decideItem.Magic.FieldAction(RPGSceneManager, 0, target);
                    Coroutine ItemCoroutine = StartCoroutine(coroutine);
                    // The target list plays its inactive animation while the item acts and returns
                    // to active afterwards.
                    current.StartAnime("InActive");
                    yield return ItemCoroutine;
                    current.StartAnime("Active");
                    UpdateParameters();
                    if ((bool)coroutine.Current)
                    {
                        RPGSceneManager.BattleManager.Items.Remove(decideItem);
                        if (decideItem.Magic.IsCloseMenu)
                        {
                            Close();
                        }
                    }
                    else
                    {
                        AudioManager.PlayCancelSE();
                    }
                }
                // Redraws the inventory whether or not the item was used, and clears its
                // highlight.
                tempItemInventoryMenuRoot.Refresh();
                tempItemInventoryMenuRoot.ColorOff();
                break;
            case "MagicClass":
                magicClass = current.Index;
                break;
            case "MagicNumber":
                tempBattleMagicMenuRoot = (BattleMagicMenuRoot)current;
                magicNumber = current.Index;
                if (current.CurrentItem.MoveTargetObj == null)
                {
                    // A spell with no target root runs at once with target -1; yield break skips
                    // the base call that would open another menu.
                    yield return FieldMagic(-1);
                    yield break;
                }
                else
                {
                    break;
                }
            case "MagicTarget":
                yield return FieldMagic(current.Index);
                break;
        }

        // Moves to the next root only when the chosen entry has one; otherwise the menu stays
        // where it is.
        if (current.CurrentItem.MoveTargetObj != null)
        {
            yield return base.DecideNext(current);
        }
        yield return null;
    }

    /// <summary>
    /// Passing the same slot twice toggles FormationFrontThree; different slots swap the two
    /// members and hide both portraits and menus for 0.3 seconds. Input stays disabled until the
    /// end, and both objects are shown again and every panel redrawn in either case.
    /// </summary>
    IEnumerator ChangeFormationCo(int changing,int changed)
    {
        RPGSceneManager.IsInputEnable = false;
        AudioManager.PlayDecideLargeSE();

        if(changing == changed)
        {
            RPGSceneManager.BattleManager.FormationFrontThree = ! RPGSceneManager.BattleManager.FormationFrontThree;
        }
        else
        {
            tempBattlePlayer = RPGSceneManager.BattleManager.Party[changing];
            RPGSceneManager.BattleManager.Party[changing] = RPGSceneManager.BattleManager.Party[changed];
            RPGSceneManager.BattleManager.Party[changed] = tempBattlePlayer;
            CharacterImage.battlePlayerImages[changing].gameObject.SetActive(false);
            CharacterImage.battlePlayerImages[changed].gameObject.SetActive(false);
            CharacterMenu[changing].gameObject.SetActive(false);
            CharacterMenu[changed].gameObject.SetActive(false);
            yield return new WaitForSeconds(0.3f);
        }
        MagicStatus.InitializeStatus();
        CharacterImage.battlePlayerImages[changing].gameObject.SetActive(true);
        CharacterImage.battlePlayerImages[changed].gameObject.SetActive(true);
        CharacterMenu[changing].gameObject.SetActive(true);
        CharacterMenu[changed].gameObject.SetActive(true);
        UpdateParameters();

        RPGSceneManager.IsInputEnable = true;
        yield return null;
    }

    /// <summary>
    /// Casts the spell picked by magicClass and magicNumber for the member at Party on the given
    /// target. Spells are grouped three to a level sharing one MP counter: magicNumber 7 gives
    /// level 7 / 3 = 2.
    /// </summary>
    IEnumerator FieldMagic(int target)
    {
        NextMenuRoot(CurrentMenuObj, dummyMenuRoot);

        BattleManager BattleManager = RPGSceneManager.BattleManager;
        MagicManager magicManager = RPGSceneManager.MagicManager;
        int magicLevel = magicNumber / 3;
        Magic[] listMagic = magicManager.MageMagic;
        // Class 0 is the mage list, 1 the priest list, 2 the hero list; any other value falls back
        // to the mage list.
        switch (magicClass)
        {
            case 0:
                listMagic = magicManager.MageMagic;
                break;
            case 1:
                listMagic = magicManager.PriestMagic;
                break;
            case 2:
                listMagic = magicManager.HeroMagic;
                break;
            default:
                listMagic = magicManager.MageMagic;
                break;
        }

        if (BattleManager.Party[Party].BattleParameter.MP[magicLevel] != 0)
        {
            IEnumerator magicAction = listMagic[magicNumber].FieldAction(RPGSceneManager, Party, target);
            Coroutine magicCoroutine =   StartCoroutine(magicAction);

            yield return magicCoroutine;
            // The spell's last yielded value decides whether it cost MP; a false result plays the
            // cancel sound and leaves MP as it was.
            bool consumeMP = (bool)magicAction.Current;
            Debug.Log("magic");
            if (consumeMP)
            {
                BattleManager.Party[Party].BattleParameter.MP[magicLevel]--;
                UpdateParameters();
                tempBattleMagicMenuRoot.MagicRefresh();
                if (listMagic[magicNumber].IsCloseMenu)
                {
                    // Spells that close the menu flash the screen first, and yield break skips the
                    // Cancel below since the menu is closed.
                    yield return RPGSceneManager.Flash.FlashMagic(default(Color),null,true);
                    Close();
                    yield break;
                }
            }
            else
            {
                AudioManager.PlayCancelSE();
            }
        }
        else
        {
            AudioManager.PlayCancelSE();
        }
        // Leaves dummyMenuRoot and returns to the spell list.
        Cancel(CurrentMenuObj);
    }

    protected override void ChangeMenuItem(MenuRoot menuRoot)
    {
        base.ChangeMenuItem(menuRoot);
    }

    /// <summary>
    /// Cancelling from SkillKeisho backs out one extra level.
    /// </summary>
    protected override IEnumerator InputCancel(MenuRoot current)
    {
        if (current.gameObject.name == "SkillKeisho")
        {
            yield return base.InputCancel(current);
            Cancel(_menuRootStack.Peek());
        }
        else
        {
            yield return base.InputCancel(current);
        }
    }

    protected override IEnumerator InputRight(MenuRoot current)
    {
        switch (current.gameObject.name)
        {
            case "Formation1":
                // Left or right on a formation menu toggles the front-three formation by passing
                // the same slot twice. It runs only while countH is 0 and then increments it, so
                // it will not run again until countH is back at 0.
                if (countH == 0)
                {
                    yield return ChangeFormationCo(formation1, formation1);
                    countH++;
                }
                yield return null;
                break;
            case "Formation2":
                if (countH == 0)
                {
                    yield return ChangeFormationCo(formation1, formation1);
                    countH++;
                    // In Formation2 the toggle also steps back to the first formation menu and
                    // puts its cursor on the slot chosen so far in the second.
                    Cancel(_menuRootStack.Peek());
                    _menuRootStack.Peek().Index = formation2;
                }
                yield return null;
                break;
            case "SkillKeisho":
                // Right on SkillKeisho acts as cancel but plays the decide sound.
                yield return base.InputCancel(current);
                DecideSE();
                break;
            default:
                yield return base.InputRight(current);
                break;
        }
    }

    protected override IEnumerator InputLeft(MenuRoot current)
    {
        switch (current.gameObject.name)
        {
            case "Formation1":
                if (countH == 0)
                {
                    yield return ChangeFormationCo(formation1, formation1);
                    countH++;
                }
                yield return null;
                break;
            case "Formation2":
                if (countH == 0)
                {
                    yield return ChangeFormationCo(formation1, formation1);
                    countH++;
                    Cancel(_menuRootStack.Peek());
                    _menuRootStack.Peek().Index = formation2;
                }
                yield return null;
                break;
            case "Skill":
                {
                    // Left on Skill opens the skill root's NextMenuRoot on top of the stack and
                    // hides the skill list.
                    MenuRootSkill menuRootSkill = (MenuRootSkill)current;
                    _menuRootStack.Push(menuRootSkill.NextMenuRoot);
                    ChangeMenuItem(_menuRootStack.Peek());
                    current.StartAnime("Hidden");
                    current.ColorOff();
                    DecideSE();
                    yield break;
                }
            default:
                yield return base.InputLeft(current);
                break;
        }
    }

    protected override IEnumerator InputLKey(MenuRoot current)
    {
        switch (current.gameObject.name)
        {
            // L and R switch to the previous or next filled party member on the equipment and
            // magic screens, once per countH cycle.
            case "Equipment":
                if (countH == 0)
                {
                    int itemMenuIndex = current.Index;
                    Party--;
                    // Index is set to 0 only while ChangeMenuItem redraws for the new member, then
                    // the cursor goes back to where it was.
                    current.Index = 0;
                    ChangeMenuItem(current);
                    current.Index = itemMenuIndex;
                    countH++;
                    DecideSE();
                }
                break;
            case "MagicClass":
                if (countH == 0)
                {
                    Party--;
                    current.Index = current.Index;
                    UpdateParameters();
                    ChangeMenuItem(current);
                    countH++;
                    DecideSE();
                }
                break;
            case "MagicNumber":
                if (countH == 0)
                {
                    Party--;
                    current.Index = current.Index;
                    ((BattleMagicMenuRoot)current).MagicRefresh();
                    UpdateParameters();
                    ChangeMenuItem(current);
                    countH++;
                    DecideSE();
                }
                break;
        }
        yield return base.InputLKey(current);
    }

    protected override IEnumerator InputRKey(MenuRoot current)
    {
        switch (current.gameObject.name)
        {
            case "Equipment":
                if (countH == 0)
                {
                    int itemMenuIndex = current.Index;
                    Party++;
                    current.Index = 0;
                    ChangeMenuItem(current);
                    current.Index = itemMenuIndex;
                    countH++;
                    DecideSE();
                }
                break;
            case "MagicClass":
                if (countH == 0)
                {
                    Party++;
                    current.Index = current.Index;
                    UpdateParameters();
                    ChangeMenuItem(current);
                    countH++;
                    DecideSE();
                }
                break;
            case "MagicNumber":
                if (countH == 0)
                {
                    Party++;
                    current.Index = current.Index;
                    ((BattleMagicMenuRoot)current).MagicRefresh();
                    UpdateParameters();
                    ChangeMenuItem(current);
                    countH++;
                    DecideSE();
                }
                break;
        }
        yield return base.InputRKey(current);
    }

    /// <summary>
    /// Redraws every panel that shows party data; it is called after any change to party order,
    /// items, MP or formation.
    /// </summary>
    public void UpdateParameters()
    {
        CharacterImage.Refresh(1);
        MagicImage.Refresh(1);
        MagicStatus.UpdateStatus();
        MagicMenuField.Refresh();

        // Money is shown in full-width characters followed by G.
        moneyText.text = StringWidthConverter.ConvertToFullWidth(RPGSceneManager.BattleManager.Money.ToString() + "G");
        timeText.text = "プレイじかん\r\n" + GameManager.TimeCounter2Text(GameManager.TimeCounter);

        if (tempBattleMagicMenuRoot != null)
        {
            tempBattleMagicMenuRoot.MagicRefresh();
        }
        
        for (int k = 0; k < RPGSceneManager.BattleManager.Party.Length; k++)
        {
            CharacterMenu[k].UpdateText(RPGSceneManager.BattleManager.Party[k]);
        }

        // The formation icon is mirrored horizontally when FormationFrontThree is false.
        if (RPGSceneManager.BattleManager.FormationFrontThree)
        {
            FormationObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            FormationObj.transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    /// <summary>
    /// Sorts the inventory by ascending ItemNumber.
    /// </summary>
    public void ItemReflesh()
    {
        AudioManager.PlayDecideLargeSE();
        RPGSceneManager.BattleManager.Items.Sort((a, b) => a.ItemNumber - b.ItemNumber);
    }



}
