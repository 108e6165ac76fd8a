using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 味方のパラメータを管理するクラスです。<br/>
/// レベルは経験値から、攻撃力・防御力は装備から、能力値はスキルから求めます。
/// </summary>
[System.Serializable]
public class BattleParameterBase : ParameterBase
{
    /// <summary>
    /// Level stops here, so Exp past TotalExp(MaxLevel) gives no further level.
    /// </summary>
    const int MaxLevel = 99;
    // Bonus of an "up" skill to its stat, and of IsUpAll to every stat.
    const int UpStatusBonus = 5;
    const int UpAllStatusBonus = 3;

    public Race Race;
    public ClassJob ClassJob;
    /// <summary>
    /// Experience taken by level drain and not yet given back; ExpRefresh returns it.
    /// </summary>
    public int ExpDrain = 0;

    public List<Skill> Skills = new List<Skill>();
    public List<Skill> SkillsKeisho = new List<Skill>();   //転職で引き継いだスキル

    /// <summary>
    /// One slot per spell level: spells 0-2 of each class are level 1, 3-5 level 2, and so on.
    /// </summary>
    public int[] MP = new int[6];
    public int[] MaxMP = new int[6];
    public bool[] MageMagic = new bool[18];
    public bool[] PriestMagic = new bool[18];
    public bool[] HeroMagic = new bool[18];

    public Weapon AttackWeapon;
    public Shield Shield;
    public Armor Armor;
    public Helmet Helmet;
    /// <summary>
    /// The cursed slot. ItemKind.Item means no cursed equipment.
    /// </summary>
    public ItemKind CursedItem = ItemKind.Item;

    public bool IsDefense = false;  //ぼうぎょ中 (1ターン)
    public bool BreathGurad = false;    //ブレスガード (戦闘中)
    public bool IsActiveInTimeStop = false;
    public bool IsMamonoyobi = false;   //まものよび中 (1ターン)
    /// <summary>
    /// Meditation succeeds with chance 1/MeisouNum; it starts each battle at 1.
    /// </summary>
    public int MeisouNum = 1;

    /// <summary>
    /// Set by BattleManager.InitParty and CharaMake; while unset the member has no skill effects.
    /// </summary>
    [SerializeField] private SkillManager skillManager;
    private InitParameterManager initParameterManager;

    public SkillManager SkillManager
    {
        get { return skillManager; }
        set { skillManager = value; }
    }

    /// <summary>
    /// Found by scene object name, like PlayerImageManager in BattlePlayer, and kept until
    /// ResetManager.
    /// </summary>
    public InitParameterManager InitParameterManager
    {
        get
        {
            if (initParameterManager == null)
            {
                initParameterManager = GameObject.Find("InitParameterManager").GetComponent<InitParameterManager>();
            }
            return initParameterManager;
        }
    }

    /// <summary>
    /// Read by the current ClassJob on every access, so a class change takes effect at once.
    /// </summary>
    public ClassParameter ClassParameter => InitParameterManager.ClassParameters[(int)ClassJob];

    public RaceParameter RaceParameter => InitParameterManager.RaceParameters[(int)Race];

    /// <summary>
    /// Drops the manager found before and the drained experience, which belonged to the Exp that a
    /// class change has just zeroed.
    /// </summary>
    public void ResetManager()
    {
        initParameterManager = null;
        ExpDrain = 0;
    }

    /// <summary>
    /// Armour with a race command replaces the race's own; the skills 電光 and まものよび come next.
    /// </summary>
    public SpecialCommand RaceCommand
    {
        get
        {
            if (Armor != null && Armor.RaceCommand != null)
            {
                return Armor.RaceCommand;
            }
            if (SkillManager != null && SkillManager.IsDenkou(this))
            {
                return SkillManager.HeroRaceCommand;
            }
            if (SkillManager != null && SkillManager.IsMamonoyobi(this))
            {
                return SkillManager.MamonoyobiCommand;
            }
            return RaceParameter.RaceCommand;
        }
    }

    /// <summary>
    /// Armour, then a shield (ring), with a class command replaces the class's own.
    /// </summary>
    public SpecialCommand ClassCommand
    {
        get
        {
            if (Armor != null && Armor.ClassCommand != null)
            {
                return Armor.ClassCommand;
            }
            if (Shield != null && Shield.ClassCommand != null)
            {
                return Shield.ClassCommand;
            }
            return ClassParameter.ClassCommand;
        }
    }

    /// <summary>
    /// Total experience needed to reach level. Going from level n to n+1 costs
    /// LevelUpExpBase × n, so with base 100 levels 2, 3, 4 need 100, 300, 600.
    /// </summary>
    public int TotalExp(int level)
    {
        long total = (long)ClassParameter.LevelUpExpBase * level * (level - 1) / 2;
        return (int)System.Math.Min(System.Math.Max(total, 0), int.MaxValue);
    }

    public override int Level
    {
        get
        {
            int level = 1;
            while (level < MaxLevel && Exp >= TotalExp(level + 1))
            {
                level++;
            }
            return level;
        }
    }

    /// <summary>
    /// Experience still missing for the next level; 0 at MaxLevel.
    /// </summary>
    public int NextExp
    {
        get
        {
            if (Level >= MaxLevel)
            {
                return 0;
            }
            return TotalExp(Level + 1) - Exp;
        }
    }

    /// <summary>
    /// Run after experience is gained: drained experience comes back with it.
    /// </summary>
    public void ExpRefresh()
    {
        Exp += ExpDrain;
        ExpDrain = 0;
    }

    /// <summary>
    /// Per spell level; the double-MP skill doubles each maximum. A new array on each read.
    /// </summary>
    public int[] MaxMPHosei
    {
        get
        {
            int rate = SkillManager != null && SkillManager.IsDoubleMP(this) ? 2 : 1;
            int[] hosei = new int[MaxMP.Length];
            for (int i = 0; i < MaxMP.Length; i++)
            {
                hosei[i] = MaxMP[i] * rate;
            }
            return hosei;
        }
    }

    /// <summary>
    /// The learned flags themselves, so writing to the result teaches the spell.
    /// </summary>
    public bool[] MagicList(MagicClass magicClass)
    {
        switch (magicClass)
        {
            case MagicClass.Priest:
                return PriestMagic;
            case MagicClass.Hero:
                return HeroMagic;
            default:
                return MageMagic;
        }
    }

    /// <summary>
    /// True when at least one spell of the class is learned.
    /// </summary>
    public bool IsMasterMagic(MagicClass magicClass)
    {
        bool[] list = MagicList(magicClass);
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Spells learned at one spell level (0 = level 1) over all three classes, 0 to 9.
    /// </summary>
    public int MagicMasterNumAll(int level)
    {
        int num = 0;
        for (int i = level * 3; i < level * 3 + 3; i++)
        {
            if (MageMagic[i]) num++;
            if (PriestMagic[i]) num++;
            if (HeroMagic[i]) num++;
        }
        return num;
    }

    private Item[] Equips => new Item[] { AttackWeapon, Shield, Armor, Helmet };

    /// <summary>
    /// The equipment in the cursed slot, or null when no slot is cursed.
    /// </summary>
    public Item CursedEquip
    {
        get
        {
            switch (CursedItem)
            {
                case ItemKind.Weapon: return AttackWeapon;
                case ItemKind.Shield: return Shield;
                case ItemKind.Armor: return Armor;
                case ItemKind.Helmet: return Helmet;
                default: return null;
            }
        }
    }

    /// <summary>
    /// Strength of the curse: the Power of the cursed equipment, 0 with none.
    /// </summary>
    public int CursedPower
    {
        get
        {
            Item item = CursedEquip;
            if (item is Weapon) return ((Weapon)item).Power;
            if (item is Shield) return ((Shield)item).Power;
            if (item is Armor) return ((Armor)item).Power;
            if (item is Helmet) return ((Helmet)item).Power;
            return 0;
        }
    }

    public override int StrHosei => str + StatusBonus(SkillManager != null && SkillManager.IsUpStr(this));
    public override int VitHosei => vit + StatusBonus(SkillManager != null && SkillManager.IsUpVit(this));
    public override int AgiHosei => agi + StatusBonus(SkillManager != null && SkillManager.IsUpAgi(this));
    public override int IqHosei => iq + StatusBonus(SkillManager != null && SkillManager.IsUpIq(this));
    public override int PieHosei => pie + StatusBonus(SkillManager != null && SkillManager.IsUpPie(this));
    public override int LucHosei => luc + StatusBonus(SkillManager != null && SkillManager.IsUpLuc(this));

    private int StatusBonus(bool isUp)
    {
        int bonus = isUp ? UpStatusBonus : 0;
        if (SkillManager != null && SkillManager.IsUpAll(this))
        {
            bonus += UpAllStatusBonus;
        }
        return bonus;
    }

    /// <summary>
    /// The buffed STR and attack ranks, plus the weapon's power and the class's attack bonus.
    /// </summary>
    public override int Attack
    {
        get
        {
            int power = AttackWeapon != null ? AttackWeapon.Power : 0;
            return Mathf.Max(1, base.Attack + power + ClassParameter.atkHosei);
        }
    }

    /// <summary>
    /// Shield, armour and helmet power plus the defense buff ranks.
    /// </summary>
    public override int Defense
    {
        get
        {
            int power = 0;
            if (Shield != null) power += Shield.Power;
            if (Armor != null) power += Armor.Power;
            if (Helmet != null) power += Helmet.Power;
            return Mathf.Max(0, power + BuffRank(defBuffTurn + defBuffBattle));
        }
    }

    public bool IsCutBreathDamage
    {
        get
        {
            foreach (Item item in Equips)
            {
                if (item != null && item.IsCutBreathDamage) return true;
            }
            return false;
        }
    }

    public bool IsCutMagicDamage
    {
        get
        {
            foreach (Item item in Equips)
            {
                if (item != null && item.IsCutMagicDamage) return true;
            }
            return false;
        }
    }

    public bool IsGuardDrain
    {
        get
        {
            foreach (Item item in Equips)
            {
                if (item != null && item.IsGuardDrain) return true;
            }
            return false;
        }
    }

    public bool IsHealing => Armor != null && Armor.IsHealing;

    //先制攻撃 (武器) と先制呪文 (鎧)
    public bool IsSensei => AttackWeapon != null && AttackWeapon.IsSensei;
    public bool IsSenseiMagic => Armor != null && Armor.IsSensei;

    /// <summary>
    /// True when any equipment lists the condition, or for silence with the guard-silent skill.
    /// </summary>
    public bool IsGuardCondition(Condition condition)
    {
        if (condition == Condition.ちんもく && SkillManager != null && SkillManager.IsGuardSilent(this))
        {
            return true;
        }
        foreach (Item item in Equips)
        {
            if (item != null && item.GuardConditons != null && item.GuardConditons.Contains(condition))
            {
                return true;
            }
        }
        return false;
    }

    public override void ResetBuffTurn()
    {
        base.ResetBuffTurn();
        IsDefense = false;
        IsMamonoyobi = false;
    }

    public override void ResetBuffBattle()
    {
        base.ResetBuffBattle();
        BreathGurad = false;
        MeisouNum = 1;
    }

    /// <summary>
    /// パラメータをコピーするメソッドです。配列とリストは複製するので共有されません。
    /// </summary>
    public virtual void CopyTo(BattleParameterBase dest)
    {
        // MaxHP before HP, then Condition over the death the HP setter may set, as in
        // EnemyParameterBase.
        dest.MaxHP = MaxHP;
        dest.HP = HP;
        dest.Condition = Condition;
        dest.str = str;
        dest.vit = vit;
        dest.agi = agi;
        dest.iq = iq;
        dest.pie = pie;
        dest.luc = luc;
        dest.Exp = Exp;
        dest.ExpDrain = ExpDrain;
        dest.Race = Race;
        dest.ClassJob = ClassJob;
        dest.Skills = new List<Skill>(Skills);
        dest.SkillsKeisho = new List<Skill>(SkillsKeisho);
        dest.MP = (int[])MP.Clone();
        dest.MaxMP = (int[])MaxMP.Clone();
        dest.MageMagic = (bool[])MageMagic.Clone();
        dest.PriestMagic = (bool[])PriestMagic.Clone();
        dest.HeroMagic = (bool[])HeroMagic.Clone();
        dest.AttackWeapon = AttackWeapon;
        dest.Shield = Shield;
        dest.Armor = Armor;
        dest.Helmet = Helmet;
        dest.CursedItem = CursedItem;
        dest.SkillManager = SkillManager;
    }
}
