/*
 * Per-class data asset holding a localized name and description looked up by key, a levelling
 * base, a class command, growth settings and six starting stats. InitParameter exposes those stats
 * by index, and EnableChangeClass compares them with a character's current stats. The IsGrowing
 * methods each roll a random growth check for one stat, using that stat's configured rate.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ClassParameter")]
public class ClassParameter : ScriptableObject
{
    public ClassJob ClassJob;

    [SerializeField] string classJobNameKey;
    public string ClassJobName
    {
        get
        {
            // Only the key is stored, and the text is looked up through Localize.Get on every
            // read.
            return Localize.Get(classJobNameKey);
        }
    }

    public int LevelUpExpBase;
    public SpecialCommand ClassCommand;
    public int atkHosei = 0;

    [SerializeField] string descriptionKey;
    public string Description
    {
        get
        {
            return Localize.Get(descriptionKey);
        }
    }

    [SerializeField] List<Sprite> enableEquipWepon;
    public List<Sprite> EnableEquipWeapon
    {
        get
        {
            return enableEquipWepon;
        }
    }

    public enum HpGrowthRate
    {
        すごく上がりやすい = 12,
        上がりやすい = 10,
        普通 = 8,
        上がりにくい = 6,
        すごく上がりにくい = 4,
    }
    public HpGrowthRate hpGrowthRate;

    public List<MagicClass> MpUpList = new List<MagicClass>();

    public List<Skill> SkillList = new List<Skill>();

    public int StrInit, VitInit, AgiInit, IqInit, PieInit, LucInit;

    /// <summary>
    /// Index order is 0 Str, 1 Vit, 2 Agi, 3 Iq, 4 Pie and 5 Luc; any other index yields 0.
    /// </summary>
    public int InitParameter(int num)
    {
        switch (num)
        {
            case 0:
                return StrInit;
            case 1:
                return VitInit;
            case 2:
                return AgiInit;
            case 3:
                return IqInit;
            case 4:
                return PieInit;
            case 5:
                return LucInit;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns true only when every one of the six stats on the given parameters is at least this
    /// class's starting value. For example, str 10 against StrInit 11 fails the whole check.
    /// </summary>
    public bool EnableChangeClass(BattleParameterBase BattleParameterBase)
    {
        bool str = StrInit <= BattleParameterBase.str;
        bool vit = VitInit <= BattleParameterBase.vit;
        bool agi = AgiInit <= BattleParameterBase.agi;
        bool iq = IqInit <= BattleParameterBase.iq;
        bool pie = PieInit <= BattleParameterBase.pie;
        bool luc = LucInit <= BattleParameterBase.luc;

        return str && vit && agi && iq && pie && luc;
    }

    enum StatusGrowthRate
    {
        上がりやすい,
        普通,
        上がりにくい,
    }
    [SerializeField] StatusGrowthRate StrRate;
    [SerializeField] StatusGrowthRate VitRate;
    [SerializeField] StatusGrowthRate AgiRate;
    [SerializeField] StatusGrowthRate IqRate;
    [SerializeField] StatusGrowthRate PieRate;
    [SerializeField] StatusGrowthRate LucRate;

    private bool Growth(StatusGrowthRate statusGrowthRate)
    {
        // The integer overload of Random.Range excludes its max, so r is 0 to 3 with equal odds.
        // 上がりやすい passes 3 of 4 rolls, 普通 passes 2 of 4, and 上がりにくい or any other value passes 1 of
        // 4.
        int r = Random.Range(0, 4);
        switch (statusGrowthRate)
        {
            case StatusGrowthRate.上がりやすい:
                return r <= 2;
            case StatusGrowthRate.普通:
                return r <= 1;
            case StatusGrowthRate.上がりにくい:
                return r <= 0;
            default:
                return r <= 0;
        }

    }
    /// <summary>
    /// Each call makes a fresh roll, so two calls give two independent results.
    /// </summary>
    public bool IsGrowingStr()
    {
        return Growth(StrRate);
    }

    public bool IsGrowingVit()
    {
        return Growth(VitRate);
    }

    public bool IsGrowingAgi()
    {
        return Growth(AgiRate);
    }

    public bool IsGrowingIq()
    {
        return Growth(IqRate);
    }

    public bool IsGrowingPie()
    {
        return Growth(PieRate);
    }

    public bool IsGrowingLuc()
    {
        return Growth(LucRate);
    }
}
