/*
 * Spell list for one magic class (Mage, Priest or Hero), used both in battle and from the field
 * menu. MagicRefresh fills the rows from the member's learned flags and the MagicManager table. It
 * greys out spells that can't be cast here, sets each row's next menu from the spell's target, and
 * writes the six MP labels. IndexSetting runs as the cursor moves: it updates the description and,
 * when the highlighted spell can't be used, points that row at the shared ErrorMessage menu with a
 * reason. The member is the one entering battle commands, or the field menu's selected member.
 */
using System;
using UnityEngine;
using TMPro;

public class BattleMagicMenuRoot : MenuRoot
{
    public MagicClass MagicClass;

    /// <summary>
    /// Error texts written into ErrorMessage's first row; IndexSetting picks one per blocked spell.
    /// </summary>
    [SerializeField] string NoMaster = "その\u3000じゅもんは\u3000おぼえていない！";
    [SerializeField] string NoMP = "ＭＰが\u3000たりない！";
    [SerializeField] string Silence = "じゅもんを\u3000ふうじられている！";
    [SerializeField] string NgLocation = "ここでは\u3000つかえない！";
    [SerializeField] string Dead = "じゅもんが\u3000つかえない！";

    [SerializeField] MenuRoot MenuEnemy;
    [SerializeField] MenuRoot MenuParty;
    [SerializeField] MenuRoot ErrorMessage;

    [SerializeField] TextMeshProUGUI[] mpText = new TextMeshProUGUI[6];
    [SerializeField] TextMeshProUGUI Description;
    /// <summary>
    /// Set per instance; only when true does ResetIndex restore the remembered spell row.
    /// </summary>
    [SerializeField] bool isInBattle;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Each enable blanks the description and rebuilds the rows, so a different member or class
        // shows current data.
        Description.text = "";
        MagicRefresh();
    }

    int Party
    {
        get
        {
            // Battle takes precedence when both menus are active; with neither active, member 0 is
            // used.
            if (Battle)
            {
                return RPGSceneManager.BattleSystem.NowInputtingParty;
            }
            else if (Field)
            {
                return RPGSceneManager.MainMenu.Party;
            }
            return 0;
        }
    }
    /// <summary>
    /// Where the menu is being used is decided by which of the two GameObjects is active in the
    /// hierarchy.
    /// </summary>
    bool Battle => RPGSceneManager.BattleSystem.gameObject.activeInHierarchy;
    bool Field => RPGSceneManager.MainMenu.gameObject.activeInHierarchy;

    protected override void ResetIndex()
    {
        base.ResetIndex();

        if (GameManager.IsRememberCommand&&isInBattle)
        {
            int party = Party;
            // The remembered command's Number is used directly as the row index.
            Index = RPGSceneManager.BattleManager.Party[party].PreInputCommand.Number;
        }
    }

    protected override void IndexSetting()
    {
        base.IndexSetting();

        BattleManager battleManager = RPGSceneManager.BattleManager;
        MagicManager magicManager = RPGSceneManager.MagicManager;
        int party = Party;
        // Starts on the Mage lists; the switch then picks the lists for MagicClass, and unknown
        // values stay on Mage.
        bool[] master = battleManager.Party[party].BattleParameter.MageMagic;
        Magic[] magics = magicManager.MageMagic;
        switch (MagicClass)
        {
            case MagicClass.Mage:
                master = battleManager.Party[party].BattleParameter.MageMagic;
                magics = magicManager.MageMagic;
                break;
            case MagicClass.Priest:
                master = battleManager.Party[party].BattleParameter.PriestMagic;
                magics = magicManager.PriestMagic;
                break;
            case MagicClass.Hero:
                master = battleManager.Party[party].BattleParameter.HeroMagic;
                magics = magicManager.HeroMagic;
                break;
            default:
                master = battleManager.Party[party].BattleParameter.MageMagic;
                magics = magicManager.MageMagic;
                break;
        }

        // Unlearned spells show a placeholder instead of their description.
        if (master[Index])
        {
            Description.text = magics[Index].Description;
        }
        else
        {
            Description.text = "？？？";
        }

        // MP is kept per spell level, three rows to a level: Index 7 gives 7 / 3 = 2, the pool
        // MpTextRefresh labels Lv3.
        if (battleManager.Party[party].BattleParameter.MP[Index/3] == 0)
        {
            // These checks only ever set the error target. The normal target is set again by
            // MagicRefresh, so a stale error stays until it runs.
            MenuItems[Index].MoveTargetObj = ErrorMessage;
            ErrorMessage.MenuItems[0].Text = NoMP;
        }

        // Each later check overwrites the text set by earlier ones, so the message shown follows
        // this priority, lowest first: no MP, wrong place, not learned, silenced, unable to act.
        if (magics[Index] != null)
        {
            // && binds tighter than ||. The spell is blocked when in battle and it isn't usable in
            // battle, or on the field and it isn't usable on the field.
            if (Battle && !magics[Index].Battle || Field && !magics[Index].Field)
            {
                MenuItems[Index].MoveTargetObj = ErrorMessage;
                ErrorMessage.MenuItems[0].Text = NgLocation;
            }
        }

        if (!master[Index])
        {
            MenuItems[Index].MoveTargetObj = ErrorMessage;
            ErrorMessage.MenuItems[0].Text = NoMaster;
        }

        if (battleManager.Party[party].BattleParameter.Condition == Condition.ちんもく)
        {
            MenuItems[Index].MoveTargetObj = ErrorMessage;
            ErrorMessage.MenuItems[0].Text = Silence;
        }

        if (!battleManager.ActionEnable(battleManager.Party[party].BattleParameter))
        {
            MenuItems[Index].MoveTargetObj = ErrorMessage;
            ErrorMessage.MenuItems[0].Text = Dead;
        }
    }

    public override void close()
    {
        base.close();
        Description.text = "";
    }

    public void MagicRefresh()
    {
        BattleManager battleManager = RPGSceneManager.BattleManager;
        MagicManager magicManager = RPGSceneManager.MagicManager;
        int count, i;
        int party = Party;

        // An empty slot leaves the rows as they were.
        if (battleManager.Party[party] == null)
        {
            return;
        }

        switch (MagicClass)
        {
            case MagicClass.Mage:
                // Rows are filled up to the length of the member's learned-flag list, so MenuItems
                // and the MagicManager list need at least that many entries.
                count = battleManager.Party[party].BattleParameter.MageMagic.Length;
                for (i = 0; i < count; i++)
                {
                    // Names appear only for learned spells. Every row starts grey (0.46) and is
                    // turned white further down when it can be cast.
                    MenuItems[i].Text = battleManager.Party[party].BattleParameter.MageMagic[i] ? magicManager.MageMagic[i].Name : "- ？ -";
                    MenuItems[i].TextObj.color = new Color(0.46f, 0.46f, 0.46f, 1f);
                    if (magicManager.MageMagic[i] != null)
                    {
                        switch (magicManager.MageMagic[i].MagicBattleTarget)
                        {
                            case BattleTarget.Enemy:
                                MenuItems[i].MoveTargetObj = MenuEnemy;
                                break;
                            case BattleTarget.Party:
                                MenuItems[i].MoveTargetObj = MenuParty;
                                break;
                            case BattleTarget.None:
                                MenuItems[i].MoveTargetObj = null;
                                break;
                        }
                    }
                    else
                    {
                        // A null table entry has no target, so its row opens ErrorMessage.
                        MenuItems[i].MoveTargetObj = ErrorMessage;
                    }
                    if (magicManager.MageMagic[i] != null)
                    {
                        // Turns white only when the spell exists, can be used in the current
                        // place, and has been learned.
                        if (Battle && magicManager.MageMagic[i].Battle || Field && magicManager.MageMagic[i].Field)
                        {
                            if (battleManager.Party[party].BattleParameter.MageMagic[i])
                            {
                                MenuItems[i].TextObj.color = new Color(1f, 1f, 1f, 1f);
                            }
                        }
                    }
                }
                break;

            // Same steps as the Mage case, using the Priest lists.
            case MagicClass.Priest:
                count = battleManager.Party[party].BattleParameter.PriestMagic.Length;
                for (i = 0; i < count; i++)
                {
                    MenuItems[i].Text = battleManager.Party[party].BattleParameter.PriestMagic[i] ? magicManager.PriestMagic[i].Name : "- ？ -";
                    MenuItems[i].TextObj.color = new Color(0.46f, 0.46f, 0.46f, 1f);
                    if (magicManager.PriestMagic[i] != null)
                    {
                        switch (magicManager.PriestMagic[i].MagicBattleTarget)
                        {
                            case BattleTarget.Enemy:
                                MenuItems[i].MoveTargetObj = MenuEnemy;
                                break;
                            case BattleTarget.Party:
                                MenuItems[i].MoveTargetObj = MenuParty;
                                break;
                            case BattleTarget.None:
                                MenuItems[i].MoveTargetObj = null;
                                break;
                        }
                    }
                    else
                    {
                        MenuItems[i].MoveTargetObj = ErrorMessage;
                    }
                    if (magicManager.PriestMagic[i] != null)
                    {
                        if (Battle && magicManager.PriestMagic[i].Battle || Field && magicManager.PriestMagic[i].Field)
                        {
                            if (battleManager.Party[party].BattleParameter.PriestMagic[i])
                            {
                                MenuItems[i].TextObj.color = new Color(1f, 1f, 1f, 1f);
                            }
                        }
                    }
                }
                break;

            // Same steps as the Mage case, using the Hero lists.
            case MagicClass.Hero:
                count = battleManager.Party[party].BattleParameter.HeroMagic.Length;
                for (i = 0; i < count; i++)
                {
                    MenuItems[i].Text = battleManager.Party[party].BattleParameter.HeroMagic[i] ? magicManager.HeroMagic[i].Name : "- ？ -";
                    MenuItems[i].TextObj.color = new Color(0.46f, 0.46f, 0.46f, 1f);
                    if (magicManager.HeroMagic[i] != null)
                    {
                        switch (magicManager.HeroMagic[i].MagicBattleTarget)
                        {
                            case BattleTarget.Enemy:
                                MenuItems[i].MoveTargetObj = MenuEnemy;
                                break;
                            case BattleTarget.Party:
                                MenuItems[i].MoveTargetObj = MenuParty;
                                break;
                            case BattleTarget.None:
                                MenuItems[i].MoveTargetObj = null;
                                break;
                        }
                    }
                    else
                    {
                        MenuItems[i].MoveTargetObj = ErrorMessage;
                    }
                    if (magicManager.HeroMagic[i] != null)
                    {
                        if (Battle && magicManager.HeroMagic[i].Battle || Field && magicManager.HeroMagic[i].Field)
                        {
                            if (battleManager.Party[party].BattleParameter.HeroMagic[i])
                            {
                                MenuItems[i].TextObj.color = new Color(1f, 1f, 1f, 1f);
                            }
                        }
                    }
                }
                break;

            // Unknown classes fall back to the Mage lists.
            default:
                count = battleManager.Party[party].BattleParameter.MageMagic.Length;
                for (i = 0; i < count; i++)
                {
                    MenuItems[i].Text = battleManager.Party[party].BattleParameter.MageMagic[i] ? magicManager.MageMagic[i].Name : "- ？ -";
                    MenuItems[i].TextObj.color = new Color(0.46f, 0.46f, 0.46f, 1f);
                    if (magicManager.MageMagic[i] != null)
                    {
                        switch (magicManager.MageMagic[i].MagicBattleTarget)
                        {
                            case BattleTarget.Enemy:
                                MenuItems[i].MoveTargetObj = MenuEnemy;
                                break;
                            case BattleTarget.Party:
                                MenuItems[i].MoveTargetObj = MenuParty;
                                break;
                            case BattleTarget.None:
                                MenuItems[i].MoveTargetObj = null;
                                break;
                        }
                    }
                    else
                    {
                        MenuItems[i].MoveTargetObj = ErrorMessage;
                    }
                    if (magicManager.MageMagic[i] != null)
                    {
                        if (Battle && magicManager.MageMagic[i].Battle || Field && magicManager.MageMagic[i].Field)
                        {
                            if (battleManager.Party[party].BattleParameter.MageMagic[i])
                            {
                                MenuItems[i].TextObj.color = new Color(1f, 1f, 1f, 1f);
                            }
                        }
                    }
                }
                break;
        }
        // The MP labels are rewritten on every refresh.
        MpTextRefresh(party);
    }

    void MpTextRefresh(int party)
    {
        for (int i = 0; i < mpText.Length; i++)
        {
            // One label per level. With MP[0] = 3 and MaxMPHosei[0] = 5, label 0 reads Lv1:3/5,
            // with the prefix tinted by the rich-text color tag and the numbers white.
            mpText[i].text = "<color=#00E8D8>Lv" + (i + 1).ToString() + ":<color=#FFFFFF>" + RPGSceneManager.BattleManager.Party[party].BattleParameter.MP[i].ToString() + "/" + RPGSceneManager.BattleManager.Party[party].BattleParameter.MaxMPHosei[i].ToString();
        }
    }
}
