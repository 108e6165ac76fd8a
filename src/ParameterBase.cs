/*
 * Battle stats for a character: raw stats, per-turn and per-battle buff counters, HP and
 * condition. Each effective stat is built in layers. First comes the raw field, then a virtual
 * Hosei value that subclasses can override, then BuffRank of the summed turn and battle buffs
 * scaled by Level, with the total floored at 1. The HP and Condition setters keep each other
 * consistent, so HP 0 means し and し means HP 0. Defense and the resistance methods return neutral
 * values here for subclasses such as EnemyParameterBase to override.
 */
using UnityEngine;

/// <summary>
/// プレイヤーや敵のパラメータを管理するクラスです。<br/>
/// 戦闘で使われるクラスです。
/// </summary>
[System.Serializable]
public class ParameterBase
{
    /// <summary>
    /// Both fields are private and serialized, so game code should change them only through the
    /// Condition and HP setters, which enforce the link between them.
    /// </summary>
    [SerializeField] private Condition condition;   //状態異常
    [SerializeField] private int hp = 1;    //HP

    public int MaxHP = 1;   //最大HP
    [Min(1)] public int str = 1;   //ちから
    [Min(1)] public int vit = 1;   //みのまもり
    [Min(1)] public int agi = 1;   //すばやさ
    [Min(1)] public int iq = 1;   //かしこさ
    [Min(1)] public int pie = 1;   //しんこう
    [Min(1)] public int luc = 1;   //うんのよさ
    public int strBuffTurn = 0, vitBuffTurn = 0, agiBuffTurn = 0, iqBuffTurn = 0, pieBuffTurn = 0, lucBuffTurn = 0, atkBuffTurn = 0, defBuffTurn = 0;  //1ターンの効果のバフデバフ
    public int strBuffBattle = 0, vitBuffBattle = 0, agiBuffBattle = 0, iqBuffBattle = 0, pieBuffBattle = 0, lucBuffBattle = 0, atkBuffBattle = 0, defBuffBattle = 0;  //戦闘が終わるまで有効なバフデバフ
    [Min(0)] public int Exp = 0;
    public Condition Condition
    {
        get { return condition; }
        set
        {
            // Setting し forces HP to 0. The HP setter then sets Condition to し again, but HP is
            // already 0 on that call, so the mutual calls stop there. Leaving し does not restore
            // any HP.
            if (value == Condition.し && HP != 0)
            {//法律面に配慮して……
                HP = 0;
            }
            condition = value;
        }
    }
    public virtual int Level
    {
        get
        {
            return 1;
        }
    }
    private bool back = false;
    public virtual bool Back
    {
        get
        {
            return back;
        }
        set
        {
            back = value;
        }
    }
    public virtual bool AttackBack
    {
        get
        {
            return Back;
        }
    }
    public virtual bool DefenseBack
    {
        get
        {
            return Back;
        }
    }
    public virtual int HP
    {
        get
        {
            return hp;
        }
        set
        {//ヒットポイントを制御するプロパティです
            //加算やアイテムによるヒットポイント増減に使われます
            hp = Mathf.Clamp(value, 0, MaxHP);
            if (hp == 0)
            {//HPがゼロに……。
                Condition = Condition.し;
            }
        }
    }
    public virtual bool Dead//すでにお亡くなりならtrue
    {
        get
        {
            // Only せきか and し count as dead. Any Condition without a case stays false.
            bool dead = false;
            switch (Condition)
            {
                case Condition.ふつう: dead = false; break;
                case Condition.どく: dead = false; break;
                case Condition.まひ: dead = false; break;
                case Condition.ねむり: dead = false; break;
                case Condition.せきか: dead = true; break;
                case Condition.ちんもく: dead = false; break;
                case Condition.くらやみ: dead = false; break;
                case Condition.のろい: dead = false; break;
                case Condition.し: dead = true; break;
            }
            return dead;
        }
    }

    public int[] ParameterList
    {
        get
        {
            // Each call builds a new array in the order str, vit, agi, iq, pie, luc, so writing
            // into it does not change the stats. ParameterListHosei uses the same order.
            return new int[]
            {
                str,
                vit,
                agi,
                iq,
                pie,
                luc
            };
        }
    }
    public int[] ParameterListHosei
    {
        get
        {
            return new int[]
            {
                StrHosei,
                VitHosei,
                AgiHosei,
                IqHosei,
                PieHosei,
                LucHosei
            };
        }
    }

    /// <summary>
    /// 装備補正などを含んだStr値です
    /// </summary>
    public virtual int StrHosei
    {
        get
        {
            return str;
        }
    }
    /// <summary>
    /// バフ補正を含んだStr値です
    /// </summary>
    public virtual int STR
    {
        get
        {
            int Hosei = StrHosei;
            int Buff = strBuffTurn + strBuffBattle;
            // For example, at level 1 with str 5 and a +1 buff, BuffRank(1) = (int)1.5 = 1, giving
            // 6. VIT, AGI, IQ, PIE and LUC follow the same pattern.
            return Mathf.Max(1, Hosei + BuffRank(Buff));
        }
    }
    /// <summary>
    /// 装備補正などを含んだVit値です
    /// </summary>
    public virtual int VitHosei
    {
        get
        {
            return vit;
        }
    }
    /// <summary>
    /// バフ補正を含んだVit値です
    /// </summary>
    public virtual int VIT
    {
        get
        {
            int Hosei = VitHosei;
            int Buff = vitBuffTurn + vitBuffBattle;
            return Mathf.Max(1, Hosei + BuffRank(Buff));
        }
    }
    /// <summary>
    /// 装備補正などを含んだAgi値です
    /// </summary>
    public virtual int AgiHosei
    {
        get
        {
            return agi;
        }
    }
    /// <summary>
    /// バフ補正を含んだAgi値です
    /// </summary>
    public virtual int AGI
    {
        get
        {
            int Hosei = AgiHosei;
            int Buff = agiBuffTurn + agiBuffBattle;
            return Mathf.Max(1, Hosei + BuffRank(Buff));
        }
    }
    /// <summary>
    /// 装備補正などを含んだIq値です
    /// </summary>
    public virtual int IqHosei
    {
        get
        {
            return iq;
        }
    }
    /// <summary>
    /// バフ補正を含んだIq値です
    /// </summary>
    public virtual int IQ
    {
        get
        {
            int Hosei = IqHosei;
            int Buff = iqBuffTurn + iqBuffBattle;
            return Mathf.Max(1, Hosei + BuffRank(Buff));
        }
    }
    /// <summary>
    /// 装備補正などを含んだPie値です
    /// </summary>
    public virtual int PieHosei
    {
        get
        {
            return pie;
        }
    }
    /// <summary>
    /// バフ補正を含んだPie値です
    /// </summary>
    public virtual int PIE
    {
        get
        {
            int Hosei = PieHosei;
            int Buff = pieBuffTurn + pieBuffBattle;
            return Mathf.Max(1, Hosei + BuffRank(Buff));
        }
    }
    /// <summary>
    /// 装備補正などを含んだLuc値です
    /// </summary>
    public virtual int LucHosei
    {
        get
        {
            return luc;
        }
    }
    /// <summary>
    /// バフ補正を含んだLuc値です
    /// </summary>
    public virtual int LUC
    {
        get
        {
            int Hosei = LucHosei;
            int Buff = lucBuffTurn + lucBuffBattle;
            return Mathf.Max(1, Hosei + BuffRank(Buff));
        }
    }

    public virtual int Attack
    {
        get
        {
            // STR already includes the str buffs, so Attack stacks the atk buff rank on top, and
            // both ranks apply.
            int Hosei = STR;
            int Buff = atkBuffTurn + atkBuffBattle;
            return Mathf.Max(1, Hosei + BuffRank(Buff));
        }
    }
    public virtual int Defense
    {
        get
        {
            return 0;
        }
    }

    /// <summary>
    /// バフランクに応じた倍率で実際の値を返します。<br/>
    /// -2以下のバフは-2に、2以上のバフは2に補正して計算されます。
    /// </summary>
    protected int BuffRank(int buffRank)
    {
        // The effect grows with Level and is asymmetric. At level 10, -2 gives -11, -1 gives -5,
        // +1 gives 15 and +2 gives 30. After clamping, the default branch cannot be reached.
        buffRank = Mathf.Clamp(buffRank, -2, 2);
        switch (buffRank)
        {
            case -2: return -(Level + 1);
            case -1: return -(int)((Level + 1) * 0.5f);
            case 0: return 0;
            case 1: return (int)(Level * 1.5f);
            case 2: return Level * 3;
            default: return 0;
        }
    }

    public virtual void ResetBuff()
    {
        // Both resets are virtual, so on an enemy the battle reset applies its luck start of -1.
        ResetBuffTurn();
        ResetBuffBattle();
    }

    /// <summary>
    /// 1ターンしか有効でないバフをすべて初期化します。
    /// </summary>
    public virtual void ResetBuffTurn()
    {
        strBuffTurn = 0;
        vitBuffTurn = 0;
        agiBuffTurn = 0;
        iqBuffTurn = 0;
        pieBuffTurn = 0;
        lucBuffTurn = 0;
        atkBuffTurn = 0;
        defBuffTurn = 0;
    }
    /// <summary>
    /// 戦闘の終了まで有効なバフを全て初期化します。
    /// </summary>
    public virtual void ResetBuffBattle()
    {
        strBuffBattle = 0;
        vitBuffBattle = 0;
        agiBuffBattle = 0;
        iqBuffBattle = 0;
        pieBuffBattle = 0;
        lucBuffBattle = 0;
        atkBuffBattle = 0;
        defBuffBattle = 0;
    }

    /// <summary>
    /// 魔法に対する抵抗力をレート(1が等倍判定)で返します。
    /// </summary>
    public virtual float MagicResistance(MagicType MagicType)
    {
        return 1f;
    }

    /// <summary>
    /// 状態異常に対する抵抗力をレート(1が等倍判定)で返します。
    /// </summary>
    public virtual float ConditionResistance(Condition Condition)
    {
        return 1f;
    }
}
