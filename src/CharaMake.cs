/*
 * Drives the guild menu for character creation, using each current root's GameObject name to
 * choose behaviour. ChangeMenuItem sets the guide message for the root that has just become
 * current. The input overrides handle race choice, naming, spending and refunding bonus points,
 * and finishing each flow. The character being built lives in newBattlePlayer from race choice
 * until GenerateCharacter copies it into a new registered instance. UpdateMenuItem routes the
 * create entry to an error menu once the combined party and roster reach the limit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class CharaMake : Menu
{
    [SerializeField] private TextMeshProUGUI bonusText;
    /// <summary>
    /// Spendable points left. bonusPointMax holds the amount rolled when the flow starts, so
    /// refunds can never exceed it.
    /// </summary>
    private int bonusPoint = 5;
    public int Party { get; set; } = 0;
    private int bonusPointMax = 5;
    public int BonusPoint
    {
        get { return bonusPoint; }
        // The label is updated on every write, so the value and its display cannot drift apart.
        set
        {
            bonusText.text = "ボーナスポイント：" + value.ToString();
            bonusPoint = value;
        }
    }
    [SerializeField] private CharaClassMenuRoot CharaClassMenuRoot;
    [SerializeField] private DeleteCharacter DeleteCharacter;
    /// <summary>
    /// Prefab template that every in-progress and registered character is instantiated from.
    /// </summary>
    public BattlePlayer defaultBattlePlayer;
    public InitParameterManager InitParameterManager;
    /// <summary>
    /// The character under construction. It is replaced on each race choice and destroyed when
    /// creation is cancelled.
    /// </summary>
    public BattlePlayer newBattlePlayer;
    public BattlePlayer tempBattlePlayer;


    [SerializeField] private TextMeshKeyIcon message;
    public string Message
    {
        get { return message.text; }
        set { message.text = value; }
    }


    [SerializeField] private StatusMenu statusMenu;

    public BattlePlayerImage BattlePlayerImage;

    public override void Open()
    {
        // The flag makes the first FirstMenuGroup message a greeting and later visits a shorter
        // prompt.
        isFirstOpen = true;
        // The character limit is re-checked each time the menu opens.
        UpdateMenuItem();
        base.Open();
    }


    private bool isFirstOpen = false;

    protected override void ChangeMenuItem(MenuRoot menuRoot)
    {
        base.ChangeMenuItem(menuRoot);
        // Cases match scene object names, so renaming a menu root GameObject silently drops its
        // message.
        switch (menuRoot.gameObject.name)
        {
            case "FirstMenuGroup":
                if (isFirstOpen)
                {
                    Message = "レーシア「きょうは　なんのよう？」";
                    isFirstOpen = false;
                }
                else
                {
                    Message = "レーシア「まだ　なんかよう？」";
                }
                break;
            case "Race":
                Message = "キャラクターのしゅぞくを　えらんでください";
                break;
            case "Hiragana":
                Message = "キャラクターのなまえを　きめてください";
                // Lines are joined with CRLF into the single message box.
                Message += "\r\n　・左右　：もじの　へんこう";
                break;
            case "Point":
                Message = "キャラクターのステータスを　きめてください";
                Message += "\r\n　・↑↓　：カーソルをうごかす";
                Message += "\r\n　・←→　：ボーナスポイントをふりわけ";
                Message += "\r\n　・決　　：ふりわけをおわる";
                break;
            case "Class":
                Message = "キャラクターのクラスを　きめてください";
                Message += "\r\n　・見　：くわしくみる";
                break;
            case "ConfirmCharaMake":
                Message = "このキャラクターを　さくせいしてよろしいですか？";
                break;
            case "StatusMenuCharaMake":
                // Reads newBattlePlayer, so this message needs a character already named.
                Message = "レーシア「" + newBattlePlayer.charaName + "さんね　ギルドに　とうろくしといたから」";
                break;
            case "PartyMake":
                Message = "レーシア「だれと　パーティーをくむの？」";
                break;
            case "ClassChange":
                Message = "レーシア「だれが　てんしょくするの？」";
                break;
            case "SelectClassChange":
                Message = "レーシア「どのクラスに　てんしょくする？」";
                Message += "\r\n　・見　：くわしくみる";
                break;
            case "ConfirmClassChange":
                Message = "レーシア「てんしょくすると　レベルが１に　もどるけど　だいじょうぶ？」";
                break;
            case "SelectKeishoSkill":
                Message = "てんしょくごも　ひきつぎたい　スキルを　えらんでください";
                break;
            case "KeishoSkill":
                Message = "これらの　スキルは　じどうで　すべてひきつがれます";
                break;
            case "StatusMenuClassChange":
                Message = "レーシア「ぶじ　てんしょくできたみたいね」";
                break;
            case "DeleteCharacter":
                Message = "レーシア「だれと　おわかれするの？」";
                break;
            case "ConfirmCharaDelete1":
                // Needs DeleteCharacter.DeleteBattlePlayer to be set before this root opens.
                Message = "レーシア「" + DeleteCharacter.DeleteBattlePlayer.charaName + "さんと　おわかれするの？」";
                break;
            case "ConfirmCharaDelete2":
                Message = "レーシア「おわかれしたら　もう、あうことはできないけど　ほんとうにいいの？」";
                break;
            case "ConfirmCharaDelete3":
                Message = DeleteCharacter.DeleteBattlePlayer.charaName + "と　おわかれした…";
                break;

        }
    }
    protected override IEnumerator DecideNext(MenuRoot current)
    {
        switch (current.gameObject.name)
        {
            case "FirstMenuGroup":
                // Unity's integer Random.Range excludes its maximum, so the roll is 5 to 10
                // inclusive. It becomes both the spendable amount and the refund ceiling.
                BonusPoint = UnityEngine.Random.Range(5, 11);
                bonusPointMax = BonusPoint;
                break;
            case "Race":
                {
                    // Race choice advances two menus in one decision. The race menu's target is
                    // pushed, and after one frame the new top's currently selected item target is
                    // pushed as well.
                    current.StartAnime("InActive");
                    current.CurrentItem.MoveTargetObj.IsActive = true;
                    _menuRootStack.Push(current.CurrentItem.MoveTargetObj);
                    current.ColorOff();
                    ChangeMenuItem(_menuRootStack.Peek());

                    // Waiting one frame lets the first pushed menu settle before its own current
                    // item is read.
                    yield return null;

                    var next = _menuRootStack.Peek();
                    next.StartAnime("InActive");
                    next.CurrentItem.MoveTargetObj.IsActive = true;
                    _menuRootStack.Push(next.CurrentItem.MoveTargetObj);
                    next.ColorOff();
                    ChangeMenuItem(_menuRootStack.Peek());

                    // Any character from an earlier race choice is destroyed first, so going back
                    // and choosing again leaves no extra instance under BattleManager.
                    if (newBattlePlayer != null)
                    {
                        Destroy(newBattlePlayer.gameObject);
                        newBattlePlayer = null;
                    }
                    newBattlePlayer = Instantiate(defaultBattlePlayer, RPGSceneManager.BattleManager.transform);
                    // The race is taken from the menu index. InputLeft and InputCancel later look
                    // up RaceParameters through BattleParameter.Race, so the menu order must match
                    // those indices.
                    InitParameterManager.RaceParameters[current.Index].InitialParameter.Data.CopyTo(newBattlePlayer.BattleParameter);
                    // Exits without the shared DecideNext below, because both pushes were done by
                    // hand.
                    yield break;
                }
            case "Hiragana":
                DecideSE();
                // Only the last item with a target commits the typed name; other items just play
                // the sound.
                if (current.Index == current.MenuItems.Length - 1 && current.CurrentItem.MoveTargetObj != null)
                {
                    newBattlePlayer.CharaName = ((TextInputMenuRoot)current).CharaName;
                    AudioManager.PlayDecideSE();
                }
                break;
            case "Point":
                // Leaving the point screen is routed to the error menu until every point has been
                // spent.
                if (BonusPoint != 0)
                {
                    current.CurrentItem.MoveTargetObj = ((BonusPointMenuRoot)current).MoveTargetError;
                }
                else
                {
                    current.CurrentItem.MoveTargetObj = ((BonusPointMenuRoot)current).MoveTarget;
                }
                break;
        }
        // Items without a target do nothing more than the case-specific work above.
        if (current.CurrentItem.MoveTargetObj != null)
        {
            yield return base.DecideNext(current);
        }
        yield return null;
    }


    protected override IEnumerator InputRight(MenuRoot current)
    {
        switch (current.gameObject.name)
        {
            case "Point":
                // A point is spent only when some remain and countH is zero. Incrementing countH
                // afterwards allows one change per press until the counter is zero again.
                if (BonusPoint != 0 && countH == 0)
                {
                    BonusPoint--;
                    // Indices 0 to 5 map to str, vit, agi, iq, pie and luc, the same order
                    // CharaMakeParam displays.
                    switch (current.Index)
                    {
                        case 0:
                            newBattlePlayer.BattleParameter.str++;
                            break;
                        case 1:
                            newBattlePlayer.BattleParameter.vit++;
                            break;
                        case 2:
                            newBattlePlayer.BattleParameter.agi++;
                            break;
                        case 3:
                            newBattlePlayer.BattleParameter.iq++;
                            break;
                        case 4:
                            newBattlePlayer.BattleParameter.pie++;
                            break;
                        case 5:
                            newBattlePlayer.BattleParameter.luc++;
                            break;
                    }
                    countH++;
                    // Self-assignment keeps the cursor in place while passing through the Index
                    // setter again.
                    current.Index = current.Index;
                }
                yield return null;
                // After the break, the base InputRight still runs for this root.
                break;
            case "NowParty":
                {
                    // On the party list, right acts like cancel with a decide sound, and the base
                    // right handler is skipped.
                    yield return base.InputCancel(current);
                    AudioManager.PlayDecideSE();
                    yield break;
                }
        }
        yield return base.InputRight(current);
    }

    protected override IEnumerator InputLeft(MenuRoot current)
    {
        switch (current.gameObject.name)
        {
            case "Point":
                // Refunds are possible only while some points are spent and no horizontal step is
                // pending.
                if (BonusPoint != bonusPointMax && countH == 0)
                {
                    // A stat can be lowered only while it is above the race's starting value. For
                    // example, with a base str of 8, a str of 10 refunds to 9, but a str of 8
                    // refunds nothing.
                    bool isAboveBase = false;
                    switch (current.Index)
                    {
                        case 0:
                            isAboveBase = newBattlePlayer.BattleParameter.str > InitParameterManager.RaceParameters[(int)newBattlePlayer.BattleParameter.Race].InitialParameter.Data.str;
                            break;
                        case 1:
                            isAboveBase = newBattlePlayer.BattleParameter.vit > InitParameterManager.RaceParameters[(int)newBattlePlayer.BattleParameter.Race].InitialParameter.Data.vit;
                            break;
                        case 2:
                            isAboveBase = newBattlePlayer.BattleParameter.agi > InitParameterManager.RaceParameters[(int)newBattlePlayer.BattleParameter.Race].InitialParameter.Data.agi;
                            break;
                        case 3:
                            isAboveBase = newBattlePlayer.BattleParameter.iq > InitParameterManager.RaceParameters[(int)newBattlePlayer.BattleParameter.Race].InitialParameter.Data.iq;
                            break;
                        case 4:
                            isAboveBase = newBattlePlayer.BattleParameter.pie > InitParameterManager.RaceParameters[(int)newBattlePlayer.BattleParameter.Race].InitialParameter.Data.pie;
                            break;
                        case 5:
                            isAboveBase = newBattlePlayer.BattleParameter.luc > InitParameterManager.RaceParameters[(int)newBattlePlayer.BattleParameter.Race].InitialParameter.Data.luc;
                            break;
                    }
                    if (isAboveBase)
                    {
                        BonusPoint++;
                        switch (current.Index)
                        {
                            case 0:
                                newBattlePlayer.BattleParameter.str--;
                                break;
                            case 1:
                                newBattlePlayer.BattleParameter.vit--;
                                break;
                            case 2:
                                newBattlePlayer.BattleParameter.agi--;
                                break;
                            case 3:
                                newBattlePlayer.BattleParameter.iq--;
                                break;
                            case 4:
                                newBattlePlayer.BattleParameter.pie--;
                                break;
                            case 5:
                                newBattlePlayer.BattleParameter.luc--;
                                break;
                        }
                        countH++;
                        current.Index = current.Index;
                    }
                }
                yield return null;
                break;
        }
        yield return base.InputLeft(current);
    }

    protected override IEnumerator InputLKey(MenuRoot current)
    {
        switch (current.gameObject.name)
        {
        }
        yield return base.InputLKey(current);
    }
    protected override IEnumerator InputRKey(MenuRoot current)
    {
        switch (current.gameObject.name)
        {
        }
        yield return base.InputRKey(current);
    }
    protected override IEnumerator InputCancel(MenuRoot current)
    {
        switch (current.gameObject.name)
        {
            case "Point":
                // Cancel is acted on only when neither counter is pending.
                if (countV == 0 && countH == 0)
                {
                    // The first cancel resets all six stats to the race values and refunds
                    // everything. A cancel with nothing spent leaves the screen.
                    if (BonusPoint != bonusPointMax)
                    {
                        InitParameterManager.RaceParameters[(int)newBattlePlayer.BattleParameter.Race].InitialParameter.Data.CopyTo(newBattlePlayer.BattleParameter);
                        BonusPoint = bonusPointMax;
                        current.Index = current.Index;
                    }
                    else
                    {
                        yield return base.InputCancel(current);
                    }
                }
                break;
            case "NowParty":
                {
                    yield return base.InputCancel(current);
                    // The party list cancels twice, closing itself and then the root beneath it.
                    Cancel(_menuRootStack.Peek());
                    yield break;
                }
            case "StatusMenuCharaMake":
                // On the finished status screens, cancel closes the whole flow back to the top
                // menu.
                ConfirmCharaMake();
                break;
            case "StatusMenuClassChange":
                ConfirmClassChange();
                break;
            case "ConfirmCharaDelete3":
                ConfirmCharaDelete();
                break;
            default:
                yield return base.InputCancel(current);
                break;
        }
    }



    public void GenerateCharacter()
    {
        // Class, max HP, full HP and status are finalised on the working character before copying,
        // so the registered copy gets the finished values.
        newBattlePlayer.BattleParameter.ClassJob = CharaClassMenuRoot.TempClass;
        RPGSceneManager.BattleManager.RefreshMaxHP(newBattlePlayer.BattleParameter);
        newBattlePlayer.BattleParameter.HP = newBattlePlayer.BattleParameter.MaxHP;
        newBattlePlayer.InitialBattleParameter = null;
        newBattlePlayer.RefreshStatus();
        newBattlePlayer.BattleParameter.SkillManager = RPGSceneManager.SkillManager;

        // A separate instance is registered, and newBattlePlayer stays as the source for the
        // status display below.
        var registered = Instantiate(defaultBattlePlayer, RPGSceneManager.BattleManager.transform);
        newBattlePlayer.BattleParameter.CopyTo(registered.BattleParameter);
        // The name is copied on its own because CopyTo only copies the parameter object, not this
        // BattlePlayer-level name.
        registered.CharaName = newBattlePlayer.CharaName;
        RPGSceneManager.BattleManager.PlayableChara.Add(registered);

        statusMenu.UpdateText(newBattlePlayer);
    }

    public void CharaMakeSE()
    {
        AudioManager.PlayDecideLargeSE();
    }
    public void CancelCharaMake()
    {
        Destroy(newBattlePlayer.gameObject);
        AudioManager.PlayCancelSE();
        ReturnTopMenu();
    }
    public void ConfirmCharaMake()
    {
        // The limit is re-checked, since the roster may have just grown.
        UpdateMenuItem();
        ReturnTopMenu();
    }
    public void ConfirmClassChange()
    {
        UpdateMenuItem();
        ReturnTopMenu();
    }
    public void ConfirmCharaDelete()
    {
        UpdateMenuItem();
        ReturnTopMenu();
    }

    [SerializeField] private MenuItem menuItemMakeCharacter;
    [SerializeField] private MenuRoot MakeCharacterMenuRoot;
    [SerializeField] private MenuRoot errorMenuRoot;


    public void UpdateMenuItem()
    {
        // The limit of 255 counts roster characters plus party members together. At or above it,
        // the create entry opens the error menu instead.
        if (RPGSceneManager.BattleManager.PlayableChara.Count + RPGSceneManager.BattleManager.NumberPartyMember >= 255)
        {
            menuItemMakeCharacter.MoveTargetObj = errorMenuRoot;
            errorMenuRoot.MenuItems[0].Text = "これいじょう　なかまは　とうろくできない！";
        }
        else
        {
            menuItemMakeCharacter.MoveTargetObj = MakeCharacterMenuRoot;
        }
    }
}
