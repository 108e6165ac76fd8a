/*
 * Provides skill assets and a MonoBehaviour that answers skill questions about characters and the
 * party. At Start, each Skill in SkillNumberList receives its list position as SkillNumber. Each
 * query checks whether a Skills collection contains one specific serialized Skill asset.
 * Per-character queries take a BattleParameterBase and do not look at death. Party queries take
 * the BattlePlayer array and pass if any living, non-null member has the skill.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Skill")]
public class Skill : ScriptableObject
{
    [SerializeField]
    private string skillName;
    /// <summary>
    /// When set, the displayed name gets a star prefix; skillName itself is left unchanged.
    /// </summary>
    public bool IsInheritable;
    /// <summary>
    /// Overwritten by SkillManager.Start with the skill's index in SkillNumberList; skills missing
    /// from that list keep whatever value they held.
    /// </summary>
    public int SkillNumber;

    public string SkillName
    {
        get
        {
            if (IsInheritable)
            {
                // For example, an inheritable skill named "Guard" displays as "★Guard".
                return "★" + skillName;
            }
            return skillName;
        }
    }

    public string Description;
}

public class SkillManager : MonoBehaviour
{
    [SerializeField]
    private List<Skill> SkillNumberList = new List<Skill>();

    public List<SpecialCommand> SpecialCommandList = new List<SpecialCommand>();

    public List<Skill> MageMagicSkillList = new List<Skill>();//マジックナンバー整理用 (連続なことが望ましい)

    public List<Skill> PriestMagicSkillList = new List<Skill>();

    public List<Skill> HeroMagicSkillList = new List<Skill>();

    /// <summary>
    /// Each field below names the one asset its query compares against. A null field makes that
    /// query look for null in the collection.
    /// </summary>
    [SerializeField] private Skill fukkatsu;

    [SerializeField] private Skill equipSword;

    [SerializeField] private Skill equipAx;

    [SerializeField] private Skill equipShield;

    [SerializeField] private Skill equipArmor;

    [SerializeField] private Skill getTreasure;

    [SerializeField] private Skill upRunRate;

    [SerializeField] private Skill visibleTrap;

    [SerializeField] private Skill openDoor;

    [SerializeField] private Skill notSensei;

    [SerializeField] private Skill getDoubleItem;

    [SerializeField] private Skill allRecoveryMagic;

    [SerializeField] private Skill guardSilent;

    [SerializeField] private Skill autoMapping;

    [SerializeField] private Skill kubikiri;

    [SerializeField] private Skill kouretsu;

    [SerializeField] private Skill doubleAttack;

    [SerializeField] private Skill firstAttack;

    [SerializeField] private Skill doubleMP;

    [SerializeField] private Skill upStr;

    [SerializeField] private Skill upVit;

    [SerializeField] private Skill upAgi;

    [SerializeField] private Skill upIq;

    [SerializeField] private Skill upPie;

    [SerializeField] private Skill upLuc;

    [SerializeField] private Skill upAll;

    [SerializeField] private Skill denkou;

    [SerializeField] private SpecialCommand heroRaceCommand;

    [SerializeField] private Skill mamonoyobi;

    [SerializeField] private SpecialCommand mamonoyobiCommand;

    [SerializeField] private Skill specialOrga;

    [SerializeField] private Skill specialGolem;

    [SerializeField] private Skill specialMetal;

    void Start()
    {
        // The numbers are written onto the shared Skill assets themselves, so every character
        // referencing a skill sees the same SkillNumber.
        for (int i = 0; i < SkillNumberList.Count; i++)
        {
            SkillNumberList[i].SkillNumber = i;
        }
    }

    //スキル判定
    private bool PartyContainsSkill(BattlePlayer[] party, Skill skill)
    {
        bool result = false;

        for (int i = 0; i < party.Length; i++)
        {
            if (party[i] != null && !party[i].BattleParameter.Dead)
            {
                if (party[i].BattleParameter.Skills.Contains(skill))
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }

    public bool IsFukkatsu(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(fukkatsu);
    }

    public bool IsEnableEquipSword(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(equipSword);
    }

    public bool IsEnableEquipAx(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(equipAx);
    }

    public bool IsEnableEquipShield(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(equipShield);
    }

    public bool IsEnableEquipArmor(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(equipArmor);
    }

    /// <summary>
    /// The party-wide queries use PartyContainsSkill, while the per-character ones check only the
    /// given parameter set.
    /// </summary>
    public bool IsHighProbabilityGetTreasure(BattlePlayer[] party)
    {
        return PartyContainsSkill(party, getTreasure);
    }

    public bool IsUpRunRate(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(upRunRate);
    }

    public bool IsVisibleTrap(BattlePlayer[] party)
    {
        return PartyContainsSkill(party, visibleTrap);
    }

    public bool IsEnableOpenDoor(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(openDoor);
    }
    public bool IsNotSensei(BattlePlayer[] party)
    {
        return PartyContainsSkill(party, notSensei);
    }

    public bool IsEnableGetDoubleItem(BattlePlayer[] party)
    {
        return PartyContainsSkill(party, getDoubleItem);
    }

    public bool IsAllRecoveryMagic(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(allRecoveryMagic);
    }

    public bool IsGuardSilent(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(guardSilent);
    }

    public bool IsEnableAutoMapping(BattlePlayer[] party)
    {
        return PartyContainsSkill(party, autoMapping);
    }

    public bool IsEnableKubikiri(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(kubikiri);
    }

    public bool IsEnableAttackFromKouretsu(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(kouretsu);
    }

    public bool IsEnableDoubleAttack(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(doubleAttack);
    }

    public bool IsEnableFirstAttack(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(firstAttack);
    }
    public bool IsDoubleMP(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(doubleMP);
    }

    public bool IsUpStr(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(upStr);
    }

    public bool IsUpVit(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(upVit);
    }

    public bool IsUpAgi(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(upAgi);
    }

    public bool IsUpIq(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(upIq);
    }

    public bool IsUpPie(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(upPie);
    }

    public bool IsUpLuc(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(upLuc);
    }

    public bool IsUpAll(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(upAll);
    }

    public bool IsDenkou(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(denkou);
    }

    /// <summary>
    /// Exposes a serialized command asset, so callers get the same instance that ShortCutCommand
    /// compares by reference.
    /// </summary>
    public SpecialCommand HeroRaceCommand => heroRaceCommand;

    public bool IsMamonoyobi(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(mamonoyobi);
    }

    /// <summary>
    /// Exposed alongside IsMamonoyobi, which checks the matching skill.
    /// </summary>
    public SpecialCommand MamonoyobiCommand => mamonoyobiCommand;

    /// <summary>
    /// The last three queries each test for a single dedicated skill asset.
    /// </summary>
    public bool IsSpecialOrga(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(specialOrga);
    }

    public bool IsSpecialGolem(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(specialGolem);
    }

    public bool IsSpecialMetal(BattleParameterBase battleParameter)
    {
        return battleParameter.Skills.Contains(specialMetal);
    }
}
