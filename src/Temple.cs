/*
 * Runs the temple menu that cures party members of death, poison, stoning or curse for money.
 * UpdateStatus sorts party and roster members into one list per condition, and PlayerList returns
 * the list for the current TempleType, which the SetTempleType methods choose. ConfirmCure prices
 * the cure for TargetPlayer into cureMoney, and Cure must come after it. Cure checks the payment,
 * changes the condition and starts CureCo. CureCo plays the cure music until a decide press or
 * until 7.5 seconds pass, then refreshes the lists and the money display.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class Temple : Menu
{
    public TempleType TempleType;

    [SerializeField]
    Item itemInochinoTama;

    [SerializeField]
    TextMeshProUGUI inochinoTamaText;
    [SerializeField]
    TextMeshProUGUI moneyText;

    public TextMeshKeyIcon Message;
    public BattlePlayer TargetPlayer;

    /// <summary>
    /// Set by ConfirmCure and charged by Cure, so it holds the price for the last confirmed target.
    /// </summary>
    int cureMoney;

    [SerializeField]
    AudioClip cureME;

    public int Money
    {
        get => RPGSceneManager.BattleManager.Money;
        set => RPGSceneManager.BattleManager.Money = value;
    }

    /// <summary>
    /// Prices are shown in full width: a price of 300 becomes "300G" and then "３００Ｇ".
    /// </summary>
    string CureMoneyText => StringWidthConverter.ConvertToFullWidth(cureMoney.ToString() + "G");

    public List<BattlePlayer> PlayerList
    {
        get
        {
            switch(TempleType)
            {
                case TempleType.Dead:
                    return PlayerDeadList;
                case TempleType.Poisoned:
                    return PlayerPoisonedList;
                case TempleType.Stoned:
                    return PlayerStonedList;
                case TempleType.Cursed:
                    return PlayerCursedList;
            }
            // Any TempleType outside the four handled cases returns null.
            return null;
        }
    }

    public List<BattlePlayer> PlayerDeadList = new List<BattlePlayer>();
    public List<BattlePlayer> PlayerPoisonedList = new List<BattlePlayer>();
    public List<BattlePlayer> PlayerStonedList = new List<BattlePlayer>();
    public List<BattlePlayer> PlayerCursedList = new List<BattlePlayer>();


    public override void Open()
    {
        // The lists are rebuilt before the menu opens, so the first selection reflects current
        // conditions.
        UpdateStatus();
        base.Open();
    }

    protected override void ChangeMenuItem(MenuRoot menuRoot)
    {
        base.ChangeMenuItem(menuRoot);
        if (menuRoot == FirstMenuRoot)
        {
            Message.text = "サリア「なにか　おこまりでしょうか？」";
        }
    }

    public void UpdateStatus()
    {
        PlayerDeadList.Clear();
        PlayerPoisonedList.Clear();
        PlayerStonedList.Clear();
        PlayerCursedList.Clear();
        // Both the active party and the playable roster are scanned. SetList skips empty party
        // slots.
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            SetList(RPGSceneManager.BattleManager.Party[i]);
        }
        for (int i = 0; i < RPGSceneManager.BattleManager.PlayableChara.Count; i++)
        {
            SetList(RPGSceneManager.BattleManager.PlayableChara[i]);
        }

        moneyText.text = StringWidthConverter.ConvertToFullWidth(Money.ToString() + "G");
        // Counts each entry equal to the revival item, then converts the number to full width.
        inochinoTamaText.text = "いのちのたま:" + StringWidthConverter.ConvertToFullWidth(RPGSceneManager.BattleManager.Items.Count(i => i == itemInochinoTama).ToString()) + "こ";
    }

    private void SetList(BattlePlayer battlePlayer)
    {
        if (battlePlayer == null)
        {
            return;
        }
        switch (battlePlayer.BattleParameter.Condition)
        {
            case Condition.し:
                PlayerDeadList.Add(battlePlayer);
                break;
            case Condition.どく:
                PlayerPoisonedList.Add(battlePlayer);
                break;
            case Condition.せきか:
                PlayerStonedList.Add(battlePlayer);
                break;
            case Condition.のろい:
                PlayerCursedList.Add(battlePlayer);
                break;
            // These conditions, and any others not listed, leave the member out of every list.
            case Condition.ちんもく:
            case Condition.くらやみ:
                break;
        }
    }

    public void ConfirmCure()
    {
        switch (TempleType)
        {
            case TempleType.Dead:
                // Revival cost scales with level: a level 12 member costs 1200.
                cureMoney = TargetPlayer.BattleParameter.Level * 100;
                Message.text = "サリア「" + TargetPlayer.CharaName + "さんを　いきらえらせるには　" + CureMoneyText + "と\r\nいのちのたまを　いただきます」";
                break;
            case TempleType.Poisoned:
                cureMoney = 50;
                Message.text = "サリア「" + TargetPlayer.CharaName + "さんの　どくを　ちりょうするには　" + CureMoneyText + "を　いただきます」";
                break;
            case TempleType.Stoned:
                // Stoning costs half the revival rate per level, so a level 12 member costs 600.
                cureMoney = TargetPlayer.BattleParameter.Level * 50;
                Message.text = "サリア「" + TargetPlayer.CharaName + "さんの　せきかを　なおすには　" + CureMoneyText + "を　いただきます」";
                break;
            case TempleType.Cursed:
                // Curse removal costs the cursed equipment's sell price, if any, plus 100.
                Item cursedEquip = TargetPlayer.BattleParameter.CursedEquip;
                cureMoney = (cursedEquip == null ? 0 : cursedEquip.MoneySell) + 100;
                Message.text = "サリア「" + TargetPlayer.CharaName + "さんの　のろいを　とくには　" + CureMoneyText + "を　いただきます」";
                break;
        }

    }

    public void Cure()
    {
        // Without a revival item, revival is refused before the money check, so no money is taken.
        if (TempleType == TempleType.Dead && !RPGSceneManager.BattleManager.Items.Contains(itemInochinoTama))
        {
            Message.text = "サリア「すみません…\u3000いのちのたまが\u3000ないと\r\nいきかえらせることは\u3000できないんです…」";
            return;
        }

        if (RPGSceneManager.BattleManager.Money < cureMoney) // お金が足りないとき
        {
            Message.text = "サリア「すみません…\u3000おかねがないひとは\u3000たすけられないんです…」";
        }
        else
        {
            // Money and the item are taken before the condition changes, and only on this branch.
            RPGSceneManager.BattleManager.Money -= cureMoney;
            if (TempleType == TempleType.Dead)
            {
                RPGSceneManager.BattleManager.Items.Remove(itemInochinoTama);
            }

            switch (TempleType)
            {
                case TempleType.Dead:
                    TargetPlayer.BattleParameter.HP = TargetPlayer.BattleParameter.MaxHP;
                    // A revived member who still holds a cursed item comes back with のろい instead
                    // of ふつう.
                    if (TargetPlayer.BattleParameter.CursedItem == default)
                    {
                        TargetPlayer.BattleParameter.Condition = Condition.ふつう;
                    }
                    else
                    {
                        TargetPlayer.BattleParameter.Condition = Condition.のろい;
                    }
                    break;
                case TempleType.Poisoned:
                    TargetPlayer.BattleParameter.Condition = Condition.ふつう;
                    break;
                case TempleType.Stoned:
                    TargetPlayer.BattleParameter.Condition = Condition.ふつう;
                    break;
                case TempleType.Cursed:
                    TargetPlayer.CureCurse();
                    break;
            }

            // The status refresh and the closing message are left to CureCo, which runs over
            // several frames.
            StartCoroutine(CureCo());
        }
    }

    private IEnumerator CureCo()
    {
        Message.text = "サリアは　ねんぶつのような　なにかを　ぶつぶつと　となえている…";
        // Input stays disabled until the music ends or is skipped, so no menu action can start in
        // the meantime.
        IsEnableInput = false;
        AudioManager.PauseBgm();
        AudioManager.PlayOneSE(cureME);
        float time = 0;
        bool isTimeOver = false;
        do
        {
            // Yielding before the first check keeps the decide press that started the cure from
            // also skipping the music.
            yield return null;
            time += Time.deltaTime;
            // After 7.5 seconds the wait ends without a press, and the sound is left to finish
            // instead of being destroyed.
            if (time >= 7.5)
            {
                yield return null;
                isTimeOver = true;
                break;
            }
        } while (!RPGSceneManager.PlayerInput.currentActionMap[RPGSceneManager.INPUT_DECIDE].triggered);
        if (!isTimeOver)
        {
            // A press cuts the music short by destroying the sound effect, then waits one more
            // frame.
            AudioManager.DestroySE();
            yield return null;
        }
        AudioManager.ResumeBgm();
        UpdateStatus();
        Message.text = "サリア「" + TargetPlayer.CharaName + "さんは　げんきになりました」";
        IsEnableInput = true;
    }
    public void ReturnTempleMenu()
    {
        // Calls CancelMulti with 2, then runs the setter for the current temple type again to
        // restore its prompt and replay the decide sound.
        CancelMulti(2);
        switch (TempleType)
        {
            case TempleType.Dead:
                SetTempleTypeDead();
                break;
            case TempleType.Poisoned:
                SetTempleTypePoisoned();
                break;
            case TempleType.Stoned:
                SetTempleTypeStoned();
                break;
            case TempleType.Cursed:
                SetTempleTypeCursed();
                break;

        }
    }

    /// <summary>
    /// Each SetTempleType method sets the type that PlayerList and ConfirmCure switch on, plays the
    /// decide sound and shows that cure's prompt.
    /// </summary>
    public void SetTempleTypeDead()
    {
        TempleType = TempleType.Dead;
        AudioManager.PlayDecideSE();
        Message.text = "サリア「どなたを　いきかえらせますか？」";
    }
    public void SetTempleTypePoisoned()
    {
        TempleType = TempleType.Poisoned;
        AudioManager.PlayDecideSE();
        Message.text = "サリア「どなたの　どくを　ちりょうしますか？」";
    }
    public void SetTempleTypeStoned()
    {
        TempleType = TempleType.Stoned;
        AudioManager.PlayDecideSE();
        Message.text = "サリア「どなたの　せきかを　ときますか？」";
    }
    public void SetTempleTypeCursed()
    {
        TempleType = TempleType.Cursed;
        AudioManager.PlayDecideSE();
        Message.text = "サリア「どなたの　のろいを　ときますか？」";
    }

}
