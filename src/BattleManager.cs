/*
 * Keeps the party's money, item lists, roster and a five-slot party array in which null marks an
 * empty slot, and supplies the battle formulas. Party queries scan every slot and skip nulls. The
 * probability checks compare a rate against an integer roll from 0 to 19, so a rate of r succeeds
 * with chance r/20. Attack damage comes from AttackToEnemy and is summed over the hit count that
 * HitToEnemy rolls. InitParty hands each character the shared SkillManager before calling Init.
 */
#region using
using System;
using System.Collections.Generic;
using UnityEngine;
#endregion

[Serializable]
public class BattleManager : MonoBehaviour
{
    int money = 0;
    public int Money
    {
        get
        {
            return money;
        }
        set
        {
            // Keeps money within 0 to 999999; 1200000 becomes 999999 and a negative result becomes
            // 0, including after Money /= 2.
            money = Mathf.Clamp(value, 0, 999999);
        }
    }

    #region Field

    [SerializeField]
    bool formationFrontThree = false;

    public virtual bool FormationFrontThree
    {
        get
        {
            return formationFrontThree;
        }
        set
        {
            formationFrontThree = value;
        }
    }

    public List<Item> Items = new List<Item>();
    public List<Item> CursedItems = new List<Item>();
    public List<BattlePlayer> PlayableChara = new List<BattlePlayer>();
    public BattlePlayer[] Party = new BattlePlayer[5];
    #endregion

    #region Method

    /// <summary>
    /// The SkillManager is assigned before Init so initialization already sees it; null slots and
    /// null roster entries are skipped.
    /// </summary>
    public void InitParty()
    {
        foreach (BattlePlayer battlePlayer in Party)
        {
            if (battlePlayer != null)
            {
                battlePlayer.BattleParameter.SkillManager = SkillManager;
                battlePlayer.Init();
            }
        }

        foreach (BattlePlayer battlePlayer in PlayableChara)
        {
            if (battlePlayer != null)
            {
                battlePlayer.BattleParameter.SkillManager = SkillManager;
                battlePlayer.Init();
            }
        }
    }

    /// <summary>
    /// Builds the return-to-town text: on a wipe, a carried-back line with money halved (7 becomes
    /// 3), then each member's own text in slot order, and otherwise a resting line. The singular or
    /// plural wording follows NumberPartyMember == 1.
    /// </summary>
    public string ReturnTown()
    {
        string ret = "";

        // Read once, so the opening and closing branches are decided by the same state, before any
        // member's ReturnTown runs.
        bool isZenmetu = IsZenmetsu;
        if (isZenmetu)
        {
            if (NumberPartyMember == 1)
            {
                ret += MainCharacterName + "は　きがつけば　まちに　はこばれていた…\r\n\r\n";
            }
            else
            {
                ret += MainCharacterName + "たちは　きがつけば　まちに　はこばれていた…\r\n\r\n";
            }

            Money /= 2;
        }

        for (int i = 0; i < Party.Length; i++)
        {
            if (Party[i] != null)
            {
                ret += Party[i].ReturnTown();
            }
        }

        if (!isZenmetu)
        {
            if (NumberPartyMember == 1)
            {

                ret += "\r\nまちにもどった" + "　" + MainCharacterName + "は　ゆっくりと　からだをやすめた！";
            }
            else
            {
                ret += "\r\nまちにもどった" + "　" + MainCharacterName + "たちは　ゆっくりと　からだをやすめた！";
            }
        }

        return ret;
    }

    /// <summary>
    /// True unless some occupied slot has Dead false; an all-empty party therefore also counts as
    /// wiped.
    /// </summary>
    public bool IsZenmetsu
    {
        get
        {
            bool zenmetsu = true;
            for (int i = 0; i < Party.Length; i++)
            {
                if (Party[i] != null)
                {
                    if (Party[i].BattleParameter.Dead == false)
                    {
                        zenmetsu = false;
                        break;
                    }
                }
            }

            return zenmetsu;
        }
    }

    /// <summary>
    /// True only when a living member has ClassJob たんけんか; dead members of that job do not count.
    /// </summary>
    public bool IsEnableViewPos
    {
        get
        {
            bool enable = false;
            for (int i = 0; i < Party.Length; i++)
            {
                if (Party[i] != null)
                {
                    if (Party[i].BattleParameter.Dead == false)
                    {
                        if (Party[i].BattleParameter.ClassJob == ClassJob.たんけんか)
                        {
                            enable = true;
                            break;
                        }
                    }
                }
            }

            return enable;
        }
    }
    #endregion

    #region MonoBehaviour

    private void Start()
    {
    }
    #endregion

    /// <summary>
    /// Highest level among occupied slots, or 0 when the party is empty.
    /// </summary>
    public int LevelParty
    {
        get
        {
            int ret = 0;
            for (int i = 0; i < Party.Length; i++)
            {
                if (Party[i] != null)
                {
                    if (ret < Party[i].BattleParameter.Level)
                    {
                        ret = Party[i].BattleParameter.Level;
                    }
                }
            }

            return ret;
        }
    }

    /// <summary>
    /// Empty slots count as LUC 0, so the result is never below 0.
    /// </summary>
    public int LucParty
    {
        get
        {
            int ret = 0;
            for (int i = 0; i < Party.Length; i++)
            {
                int luc = 0;
                if (Party[i] != null)
                {
                    luc = Party[i].BattleParameter.LUC;
                }

                if (ret < luc)
                {
                    ret = luc;
                }
            }

            return ret;
        }
    }

    public int NumberPartyMember
    {
        get
        {
            int num = 0;
            for (int i = 0; i < Party.Length; i++)
            {
                if (Party[i] != null)
                {
                    num++;
                }
            }

            return num;
        }
    }

    /// <summary>
    /// When several members are flagged as main, the last slot wins; an empty string means none is
    /// flagged.
    /// </summary>
    public string MainCharacterName
    {
        get
        {
            string ret = "";
            for (int i = 0; i < Party.Length; i++)
            {
                if (Party[i] != null)
                {
                    if (Party[i].IsMainCharacter)
                    {
                        ret = Party[i].CharaName;
                    }
                }
            }

            return ret;
        }
    }

    /// <summary>
    /// Returns -1 when no member is flagged, which MainCharacter turns into null.
    /// </summary>
    public int MainCharacterNumber
    {
        get
        {
            int mainNumber = -1;
            for (int i = 0; i < Party.Length; i++)
            {
                if (Party[i] != null)
                {
                    if (Party[i].IsMainCharacter)
                    {
                        mainNumber = i;
                    }
                }
            }

            return mainNumber;
        }
    }

    public BattlePlayer MainCharacter
    {
        get
        {
            if (MainCharacterNumber < 0)
            {
                return null;
            }
            return Party[MainCharacterNumber];
        }
    }

    /// <summary>
    /// Picks the first roster entry whose Armor is the same object as the serialized shuurengi;
    /// ExpPlayer stays null when none matches. Unlike InitParty, roster entries are not
    /// null-checked here.
    /// </summary>
    public void SetExpPlayer()
    {
        ExpPlayer = null;
        for (int i = 0; i < PlayableChara.Count; i++)
        {
            if (PlayableChara[i].BattleParameter.Armor == shuurengi)
            {
                ExpPlayer = PlayableChara[i];
                break;
            }
        }
    }

    public BattlePlayer ExpPlayer;

    [SerializeField]
    SkillManager SkillManager;
    [SerializeField]
    Armor shuurengi;

    /// <summary>
    /// Adds two uniform draws that each span half the range, giving a triangular spread peaked
    /// mid-range. For min 1 and max 9, ret = 1 + 4u1 + 4u2, so about 5 is common while 1 and 9 are
    /// rare; the float is truncated and clamped back into range.
    /// </summary>
    public int RandomInt(int min, int max)
    {
        float minF = min;
        float maxF = max;

        float ret = minF;
        int N = 2;
        for (int i = 0; i < N; i++)
        {
            ret += UnityEngine.Random.Range(0.0f, 1.0f) * (maxF - minF) / N;
        }

        return Mathf.Clamp((int)ret, min, max);
    }

    /// <summary>
    /// A rate of 0 or less never succeeds and a rate above 1 always does.
    /// </summary>
    public bool RandomChance(float rate)
    {
        if (rate > UnityEngine.Random.Range(0.0f, 1.0f))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each hit is rolled separately and scaled by 0.9 to the power of its index; three rolls of 10
    /// give 10 + 9 + 8 = 27, because 10 × 0.81 truncates to 8. The total is never below the hit
    /// count, and zero hits give 0.
    /// </summary>
    public int Damage(ParameterBase param, ParameterBase enemy, int hit, bool isBow = false)
    {
        int ret = 0;

        for (int i = 0; i < hit; i++)
        {
            ret += (int)(AttackToEnemy(param, enemy, isBow) * Mathf.Pow(0.9f, i));
        }

        return Mathf.Max(ret, hit);
    }

    /// <summary>
    /// The roll ceiling is Attack + Level - Defense, at least 1. Non-bow attacks are halved when
    /// the attacker is in the back and halved again when the defender is, so 12 becomes 6 then 3.
    /// Bows skip both halvings; every result is at least 1.
    /// </summary>
    public int AttackToEnemy(ParameterBase param, ParameterBase enemy, bool isBow = false)
    {
        int maxAttack;
        int attackIndexAtk = param.AttackBack ? 2 : 1;
        int attackIndexDef = enemy.DefenseBack ? 2 : 1;
        maxAttack = param.Attack + param.Level - enemy.Defense;
        maxAttack = Math.Max(maxAttack, 1);
        int attack = RandomInt(1, maxAttack);

        if (!isBow)
        {
            attack = attack / attackIndexAtk / attackIndexDef;
        }

        attack = Mathf.Max(attack, 1);

        return attack;
    }

    public int HitToEnemy(ParameterBase param, ParameterBase enemy)
    {
        int numHit = 0;
        // Swing count: for AGI 17 and Level 6 this is 1 + 2 + 2 = 5. Below AGI 9 the agility term
        // is floored at 0.
        int max = 1 + Math.Max((param.AGI - 9) / 4, 0) + param.Level / 3;

        // A class atkHosei of 0 costs one swing and a negative one costs three, before the count
        // is clamped to 1 to 16.
        if (param is BattleParameterBase)
        {
            if (((BattleParameterBase)param).ClassParameter.atkHosei == 0)
            {
                max -= 1;
            }
            else if (((BattleParameterBase)param).ClassParameter.atkHosei < 0)
            {
                max -= 3;
            }
        }

        max = Mathf.Clamp(max, 1, 16);

        int rate;
        if (enemy.Condition == Condition.ねむり)
        {
            // A rate of 20 beats every roll from 0 to 19, so the first swing against a sleeping
            // target always lands.
            rate = 20;
        }
        else
        {
            rate = Mathf.Clamp(5 + param.STR / 2 + param.LUC / 2 + param.Level * 2 - enemy.Level * 2, 5, 19);
        }

        if (param.Condition == Condition.くらやみ)
        {
            // Blindness shrinks a rate of 5 to 20 down to 1 or 2; for example 19 becomes 28 / 10 =
            // 2.
            rate = (rate + 9) / 10;
        }
        for (int i = 0; i < max; i++)
        {
            int roll = UnityEngine.Random.Range(0, 20);
            // Later swings get harder: the threshold falls by i*4/max in integer steps, which for
            // 5 swings is 0, 0, 1, 2, 3.
            if (rate - i * 4 / max > roll)
            {
                numHit++;
            }
        }

        // Missing with every swing still lands one hit half the time, so hit counts of 0 occur
        // only half as often.
        if (numHit == 0)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                numHit = 1;
            }
        }

        return numHit;
    }

    /// <summary>
    /// The skill checks against beast, matter and metal enemy types are tried in order; otherwise a
    /// wielded weapon's SpecialAttackTypes list is searched, and no weapon means false.
    /// </summary>
    public bool EnemySpecialAttack(BattleParameterBase battleParameterBase, Enemy enemy)
    {
        bool isSpecial = false;

        if (battleParameterBase.SkillManager.IsSpecialOrga(battleParameterBase) && enemy.Data.EnemyType == EnemyType.まじゅう)
        {
            isSpecial = true;
        }
        else if (battleParameterBase.SkillManager.IsSpecialGolem(battleParameterBase) && enemy.Data.EnemyType == EnemyType.ぶっしつ)
        {
            isSpecial = true;
        }
        else if (battleParameterBase.SkillManager.IsSpecialMetal(battleParameterBase) && enemy.Data.EnemyType == EnemyType.メタル)
        {
            isSpecial = true;
        }
        else if (battleParameterBase.AttackWeapon == null)
        {
            isSpecial = false;
        }
        else
        {
            for (int i = 0; i < battleParameterBase.AttackWeapon.SpecialAttackTypes.Count; i++)
            {
                if (battleParameterBase.AttackWeapon.SpecialAttackTypes[i] == enemy.Data.EnemyType)
                {
                    isSpecial = true;
                    break;
                }
            }
        }

        return isSpecial;
    }

    public bool StatusAttack(ParameterBase param, ParameterBase enemy, Condition Condition)
    {
        bool hit = false;

        int rate = 0;
        // A rate is computed only when the target's condition or the requested condition is ふつう;
        // in every other case rate stays 0 and no roll can succeed.
        if (enemy.Condition == Condition.ふつう || Condition == Condition.ふつう)
        {
            rate = param.Level + param.LUC - enemy.Level - enemy.LUC + 10;
            rate = Mathf.Clamp(rate, 1, 19);
            // The clamped rate is scaled by the target's resistance and truncated, so 15 at 0.5
            // becomes 7 and succeeds with rolls 0 to 6, a 7 in 20 chance.
            rate = (int)(rate * enemy.ConditionResistance(Condition));
        }

        int roll = UnityEngine.Random.Range(0, 20);

        if (rate > roll)
        {
            hit = true;
        }

        return hit;
    }

    public bool PriestSkill(ParameterBase param, ParameterBase enemy)
    {
        bool hit = false;

        // Like StatusAttack but adds PIE and uses base 5, with no resistance; the 1 to 19 clamp
        // keeps every attempt between 5% and 95%.
        int rate = Mathf.Clamp(param.Level + param.PIE + param.LUC - enemy.Level
            - enemy.LUC + 5, 1, 19);
        int roll = UnityEngine.Random.Range(0, 20);

        if (rate > roll)
        {
            hit = true;
        }

        return hit;
    }

    /// <summary>
    /// Adds a random bonus that keeps growing until a 1-in-8 roll stops it, averaging 7 and having
    /// no upper bound, so low AGI can still act early.
    /// </summary>
    public int SortAgi(ParameterBase param)
    {
        int agi = param.AGI;

        while (true)
        {
            if (UnityEngine.Random.Range(0, 8) == 0)
            {
                break;
            }
            agi++;
        }

        return agi;
    }

    /// <summary>
    /// Dead characters never act; any condition value that no case lists leaves ret at true.
    /// </summary>
    public bool ActionEnable(ParameterBase param)
    {
        if (param.Dead)
        {
            return false;
        }
        else
        {
            bool ret = true;
            switch (param.Condition)
            {
                case Condition.ふつう:
                    ret = true;
                    break;
                case Condition.どく:
                    ret = true;
                    break;
                case Condition.まひ:
                    ret = false;
                    break;
                case Condition.ねむり:
                    ret = false;
                    break;
                case Condition.せきか:
                    ret = false;
                    break;
                case Condition.ちんもく:
                    ret = true;
                    break;
                case Condition.くらやみ:
                    ret = true;
                    break;
                case Condition.のろい:
                    ret = true;
                    break;
                case Condition.し:
                    ret = false;
                    break;
            }

            return ret;
        }
    }

    /// <summary>
    /// Rolls Level + 1 dice of 1 to N, each plus half the VIT above 10. For N 8, Level 2 and VIT 14
    /// that is three rolls of 1 to 8, each plus 2.
    /// </summary>
    public void RefreshMaxHP(BattleParameterBase BattleParameterBase)
    {
        int N = (int)BattleParameterBase.ClassParameter.hpGrowthRate;
        int ret = 0;
        for (int i = 0; i < BattleParameterBase.Level + 1; i++)
        {
            ret += UnityEngine.Random.Range(0, N) + 1 + Mathf.Clamp(BattleParameterBase.VIT - 10, 0, 999) / 2;
        }

        // A total below N is raised to N.
        ret = Mathf.Clamp(ret, N, ret);

        // A better roll replaces MaxHP, and a worse one still adds 1, so MaxHP never decreases.
        if (ret > BattleParameterBase.MaxHP)
        {
            BattleParameterBase.MaxHP = ret;
        }
        else
        {
            BattleParameterBase.MaxHP += 1;
        }
    }
    #region Battle
    #endregion
}
