/*
 * Enemy battle parameters built on ParameterBase. Level and defense come from serialized fields,
 * and defense reacts to buffs through the same BuffRank scaling as the base stats. Two lookup
 * tables keyed by EnemyType give the magic and condition resistance rates, where 1 is the normal
 * judgement, 2 doubles it, 0.5 halves it and 0 zeroes it. CopyTo is what Enemy.Clone uses to fill
 * each clone's fresh parameter block. ResetBuffBattle starts the luck buff one rank down. An
 * element, condition or type without a case in a switch keeps the starting rate of 1.
 */
using UnityEngine;

/// <summary>
/// 敵のパラメータを管理するクラスです。<br/>
/// 敵を作る場合通常はこのスクリプトは見えません。しかし直接編集したい場合には表示されます。
/// </summary>
[System.Serializable]
public class EnemyParameterBase : ParameterBase
{
    /// <summary>
    /// This field is the enemy's only source of Level, so it also scales every BuffRank result for
    /// this enemy.
    /// </summary>
    public int level;
    /// <summary>
    /// Min only limits inspector input. The initializer is 0, so an instance built in code starts
    /// with defense 0.
    /// </summary>
    [Min(1)] public int defense = 0;
    public EnemyType EnemyType;

    public override int Level
    {
        get
        {
            return level;
        }
    }

    /// <summary>
    /// The base class returns 0 here. An enemy uses its raw defense plus BuffRank of its summed
    /// turn and battle defense buffs, floored at 0 rather than 1. For example, level 10, defense 5
    /// and buff -2 give max(0, 5 - 11) = 0.
    /// </summary>
    public override int Defense
    {
        get =>
            Mathf.Max(0, defense + BuffRank(defBuffTurn + defBuffBattle));
    }

    /// <summary>
    /// パラメータをコピーするメソッドです。
    /// </summary>
    public virtual void CopyTo(EnemyParameterBase dest)
    {
        // MaxHP must be set before HP, because the HP setter clamps to the destination's MaxHP.
        // Buff counters and the private Back flag are not copied, so the destination keeps its own
        // values. A source condition of し drives the copy's HP to 0 through the Condition setter.
        dest.MaxHP = MaxHP;
        dest.HP = HP;
        dest.Condition = Condition;
        dest.defense = defense;
        dest.EnemyType = EnemyType;
        dest.str = str;
        dest.iq = iq;
        dest.pie = pie;
        dest.vit = vit;
        dest.agi = agi;
        dest.luc = luc;
        // Level is read through the property, which for this class returns the level field itself.
        dest.level = Level;
        dest.Exp = Exp;
    }

    /// <summary>
    /// 戦闘の終了まで有効なバフを全て初期化します。
    /// </summary>
    public override void ResetBuffBattle()
    {
        // The base reset runs first and zeroes every battle buff. If the luck line ran before it,
        // its -1 would be overwritten. At level 10 the -1 rank lowers LUC by (int)(11 * 0.5) = 5.
        base.ResetBuffBattle();
        //敵の運のバフは-1から始まる
        lucBuffBattle = -1;
    }

    /// <summary>
    /// 魔法に対する抵抗力をレート(1が等倍判定)で返します。
    /// </summary>
    public override float MagicResistance(MagicType MagicType)
    {
        // Starting at 1 means any MagicType without a case, or an EnemyType missing from an inner
        // switch, gets the normal judgement.
        float rate = 1f;
        // Across every MagicType case, メタル is always 0 and ボス always 0.5. あくま is 0.5 everywhere
        // except せい, where it is 2.
        switch (MagicType)
        {
            // Non-elemental magic hits every type at full rate except あくま and ボス at half and メタル
            // at none.
            case MagicType.Typeless:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 1f; break;
                    case EnemyType.まじゅう: rate = 1f; break;
                    case EnemyType.ひとがた: rate = 1f; break;
                    case EnemyType.ぶっしつ: rate = 1f; break;
                    case EnemyType.しょくぶつ: rate = 1f; break;
                    case EnemyType.こんちゅう: rate = 1f; break;
                    case EnemyType.アンデッド: rate = 1f; break;
                    case EnemyType.すいせい: rate = 1f; break;
                    case EnemyType.あくま: rate = 0.5f; break;
                    case EnemyType.ドラゴン: rate = 1f; break;
                    case EnemyType.ひこう: rate = 1f; break;
                    case EnemyType.ほのお: rate = 1f; break;
                    case EnemyType.こおり: rate = 1f; break;
                    case EnemyType.かみなり: rate = 1f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0.5f; break;
                }
                break;
            // ほのお doubles on しょくぶつ, こんちゅう, アンデッド and こおり, and halves on すいせい, あくま, ドラゴン, ほのお and
            // ボス.
            case MagicType.ほのお:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 1f; break;
                    case EnemyType.まじゅう: rate = 1f; break;
                    case EnemyType.ひとがた: rate = 1f; break;
                    case EnemyType.ぶっしつ: rate = 1f; break;
                    case EnemyType.しょくぶつ: rate = 2f; break;
                    case EnemyType.こんちゅう: rate = 2f; break;
                    case EnemyType.アンデッド: rate = 2f; break;
                    case EnemyType.すいせい: rate = 0.5f; break;
                    case EnemyType.あくま: rate = 0.5f; break;
                    case EnemyType.ドラゴン: rate = 0.5f; break;
                    case EnemyType.ひこう: rate = 1f; break;
                    // Each elemental type halves its own element: ほのお here, こおり under こおり and かみなり
                    // under かみなり. ほのお and こおり types each take double from the other's element.
                    case EnemyType.ほのお: rate = 0.5f; break;
                    case EnemyType.こおり: rate = 2f; break;
                    case EnemyType.かみなり: rate = 1f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0.5f; break;
                }
                break;
            // こおり doubles on スライム, しょくぶつ, こんちゅう, ドラゴン and ほのお, and halves on あくま, こおり and ボス.
            case MagicType.こおり:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 2f; break;
                    case EnemyType.まじゅう: rate = 1f; break;
                    case EnemyType.ひとがた: rate = 1f; break;
                    case EnemyType.ぶっしつ: rate = 1f; break;
                    case EnemyType.しょくぶつ: rate = 2f; break;
                    case EnemyType.こんちゅう: rate = 2f; break;
                    case EnemyType.アンデッド: rate = 1f; break;
                    case EnemyType.すいせい: rate = 1f; break;
                    case EnemyType.あくま: rate = 0.5f; break;
                    case EnemyType.ドラゴン: rate = 2f; break;
                    case EnemyType.ひこう: rate = 1f; break;
                    case EnemyType.ほのお: rate = 2f; break;
                    case EnemyType.こおり: rate = 0.5f; break;
                    case EnemyType.かみなり: rate = 1f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0.5f; break;
                }
                break;
            // かみなり doubles only on すいせい and ひこう, and halves on あくま, かみなり and ボス.
            case MagicType.かみなり:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 1f; break;
                    case EnemyType.まじゅう: rate = 1f; break;
                    case EnemyType.ひとがた: rate = 1f; break;
                    case EnemyType.ぶっしつ: rate = 1f; break;
                    case EnemyType.しょくぶつ: rate = 1f; break;
                    case EnemyType.こんちゅう: rate = 1f; break;
                    case EnemyType.アンデッド: rate = 1f; break;
                    case EnemyType.すいせい: rate = 2f; break;
                    case EnemyType.あくま: rate = 0.5f; break;
                    case EnemyType.ドラゴン: rate = 1f; break;
                    case EnemyType.ひこう: rate = 2f; break;
                    case EnemyType.ほのお: rate = 1f; break;
                    case EnemyType.こおり: rate = 1f; break;
                    case EnemyType.かみなり: rate = 0.5f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0.5f; break;
                }
                break;
            // せい doubles on アンデッド and あくま. Among the non-zero rates, only ボス is halved.
            case MagicType.せい:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 1f; break;
                    case EnemyType.まじゅう: rate = 1f; break;
                    case EnemyType.ひとがた: rate = 1f; break;
                    case EnemyType.ぶっしつ: rate = 1f; break;
                    case EnemyType.しょくぶつ: rate = 1f; break;
                    case EnemyType.こんちゅう: rate = 1f; break;
                    case EnemyType.アンデッド: rate = 2f; break;
                    case EnemyType.すいせい: rate = 1f; break;
                    case EnemyType.あくま: rate = 2f; break;
                    case EnemyType.ドラゴン: rate = 1f; break;
                    case EnemyType.ひこう: rate = 1f; break;
                    case EnemyType.ほのお: rate = 1f; break;
                    case EnemyType.こおり: rate = 1f; break;
                    case EnemyType.かみなり: rate = 1f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0.5f; break;
                }
                break;
        }
        return rate;
    }

    /// <summary>
    /// 状態異常に対する抵抗力をレート(1が等倍判定)で返します。
    /// </summary>
    public override float ConditionResistance(Condition Condition)
    {
        // As with magic, a Condition without a case or an EnemyType missing from an inner switch
        // keeps the rate of 1.
        float rate = 1f;
        // メタル and ボス are 0 under every Condition case below, including ふつう, so no condition
        // changes their rate.
        switch (Condition)
        {
            case global::Condition.ふつう:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 1f; break;
                    case EnemyType.まじゅう: rate = 1f; break;
                    case EnemyType.ひとがた: rate = 1f; break;
                    case EnemyType.ぶっしつ: rate = 1f; break;
                    case EnemyType.しょくぶつ: rate = 1f; break;
                    case EnemyType.こんちゅう: rate = 1f; break;
                    case EnemyType.アンデッド: rate = 1f; break;
                    case EnemyType.すいせい: rate = 1f; break;
                    case EnemyType.あくま: rate = 1f; break;
                    case EnemyType.ドラゴン: rate = 1f; break;
                    case EnemyType.ひこう: rate = 1f; break;
                    case EnemyType.ほのお: rate = 1f; break;
                    case EnemyType.こおり: rate = 1f; break;
                    case EnemyType.かみなり: rate = 1f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0f; break;
                }
                break;
            // どく doubles on まじゅう and ひとがた, and halves on ぶっしつ, アンデッド, あくま, ドラゴン and the three
            // elemental types.
            case global::Condition.どく:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 1f; break;
                    case EnemyType.まじゅう: rate = 2f; break;
                    case EnemyType.ひとがた: rate = 2f; break;
                    case EnemyType.ぶっしつ: rate = 0.5f; break;
                    case EnemyType.しょくぶつ: rate = 1f; break;
                    case EnemyType.こんちゅう: rate = 1f; break;
                    case EnemyType.アンデッド: rate = 0.5f; break;
                    case EnemyType.すいせい: rate = 1f; break;
                    case EnemyType.あくま: rate = 0.5f; break;
                    case EnemyType.ドラゴン: rate = 0.5f; break;
                    case EnemyType.ひこう: rate = 1f; break;
                    case EnemyType.ほのお: rate = 0.5f; break;
                    case EnemyType.こおり: rate = 0.5f; break;
                    case EnemyType.かみなり: rate = 0.5f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0f; break;
                }
                break;
            // まひ doubles on まじゅう and ひこう, and halves on ぶっしつ, あくま, ドラゴン, ほのお and こおり.
            case global::Condition.まひ:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 1f; break;
                    case EnemyType.まじゅう: rate = 2f; break;
                    case EnemyType.ひとがた: rate = 1f; break;
                    case EnemyType.ぶっしつ: rate = 0.5f; break;
                    case EnemyType.しょくぶつ: rate = 1f; break;
                    case EnemyType.こんちゅう: rate = 1f; break;
                    case EnemyType.アンデッド: rate = 1f; break;
                    case EnemyType.すいせい: rate = 1f; break;
                    case EnemyType.あくま: rate = 0.5f; break;
                    case EnemyType.ドラゴン: rate = 0.5f; break;
                    case EnemyType.ひこう: rate = 2f; break;
                    case EnemyType.ほのお: rate = 0.5f; break;
                    case EnemyType.こおり: rate = 0.5f; break;
                    // かみなり is immune to まひ, which the other two elemental types only halve.
                    case EnemyType.かみなり: rate = 0f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0f; break;
                }
                break;
            // ねむり is zero for ぶっしつ and all three elemental types, doubled only for まじゅう, and
            // halved for しょくぶつ, アンデッド, あくま and ひこう.
            case global::Condition.ねむり:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 1f; break;
                    case EnemyType.まじゅう: rate = 2f; break;
                    case EnemyType.ひとがた: rate = 1f; break;
                    case EnemyType.ぶっしつ: rate = 0f; break;
                    case EnemyType.しょくぶつ: rate = 0.5f; break;
                    case EnemyType.こんちゅう: rate = 1f; break;
                    case EnemyType.アンデッド: rate = 0.5f; break;
                    case EnemyType.すいせい: rate = 1f; break;
                    case EnemyType.あくま: rate = 0.5f; break;
                    case EnemyType.ドラゴン: rate = 1f; break;
                    case EnemyType.ひこう: rate = 0.5f; break;
                    case EnemyType.ほのお: rate = 0f; break;
                    case EnemyType.こおり: rate = 0f; break;
                    case EnemyType.かみなり: rate = 0f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0f; break;
                }
                break;
            // ParameterBase.Dead treats せきか the same as し. Here ぶっしつ and the three elemental types
            // take 0, and あくま and ドラゴン take half.
            case global::Condition.せきか:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 1f; break;
                    case EnemyType.まじゅう: rate = 1f; break;
                    case EnemyType.ひとがた: rate = 1f; break;
                    case EnemyType.ぶっしつ: rate = 0f; break;
                    case EnemyType.しょくぶつ: rate = 1f; break;
                    case EnemyType.こんちゅう: rate = 1f; break;
                    case EnemyType.アンデッド: rate = 1f; break;
                    case EnemyType.すいせい: rate = 1f; break;
                    case EnemyType.あくま: rate = 0.5f; break;
                    case EnemyType.ドラゴン: rate = 0.5f; break;
                    case EnemyType.ひこう: rate = 1f; break;
                    case EnemyType.ほのお: rate = 0f; break;
                    case EnemyType.こおり: rate = 0f; break;
                    case EnemyType.かみなり: rate = 0f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0f; break;
                }
                break;
            // ちんもく doubles only on ひとがた, and halves on ぶっしつ, ドラゴン and the three elemental types.
            case global::Condition.ちんもく:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 1f; break;
                    case EnemyType.まじゅう: rate = 1f; break;
                    case EnemyType.ひとがた: rate = 2f; break;
                    case EnemyType.ぶっしつ: rate = 0.5f; break;
                    case EnemyType.しょくぶつ: rate = 1f; break;
                    case EnemyType.こんちゅう: rate = 1f; break;
                    case EnemyType.アンデッド: rate = 1f; break;
                    case EnemyType.すいせい: rate = 1f; break;
                    case EnemyType.あくま: rate = 1f; break;
                    case EnemyType.ドラゴン: rate = 0.5f; break;
                    case EnemyType.ひこう: rate = 1f; break;
                    case EnemyType.ほのお: rate = 0.5f; break;
                    case EnemyType.こおり: rate = 0.5f; break;
                    case EnemyType.かみなり: rate = 0.5f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0f; break;
                }
                break;
            // くらやみ doubles only on ひとがた, and halves on ぶっしつ, しょくぶつ, ドラゴン, ひこう and the three
            // elemental types.
            case global::Condition.くらやみ:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 1f; break;
                    case EnemyType.まじゅう: rate = 1f; break;
                    case EnemyType.ひとがた: rate = 2f; break;
                    case EnemyType.ぶっしつ: rate = 0.5f; break;
                    case EnemyType.しょくぶつ: rate = 0.5f; break;
                    case EnemyType.こんちゅう: rate = 1f; break;
                    case EnemyType.アンデッド: rate = 1f; break;
                    case EnemyType.すいせい: rate = 1f; break;
                    case EnemyType.あくま: rate = 1f; break;
                    case EnemyType.ドラゴン: rate = 0.5f; break;
                    case EnemyType.ひこう: rate = 0.5f; break;
                    case EnemyType.ほのお: rate = 0.5f; break;
                    case EnemyType.こおり: rate = 0.5f; break;
                    case EnemyType.かみなり: rate = 0.5f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0f; break;
                }
                break;
            // のろい is neutral for every type except the always-zero メタル and ボス.
            case global::Condition.のろい:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 1f; break;
                    case EnemyType.まじゅう: rate = 1f; break;
                    case EnemyType.ひとがた: rate = 1f; break;
                    case EnemyType.ぶっしつ: rate = 1f; break;
                    case EnemyType.しょくぶつ: rate = 1f; break;
                    case EnemyType.こんちゅう: rate = 1f; break;
                    case EnemyType.アンデッド: rate = 1f; break;
                    case EnemyType.すいせい: rate = 1f; break;
                    case EnemyType.あくま: rate = 1f; break;
                    case EnemyType.ドラゴン: rate = 1f; break;
                    case EnemyType.ひこう: rate = 1f; break;
                    case EnemyType.ほのお: rate = 1f; break;
                    case EnemyType.こおり: rate = 1f; break;
                    case EnemyType.かみなり: rate = 1f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0f; break;
                }
                break;
            // し is halved for ぶっしつ, あくま and the three elemental types.
            case global::Condition.し:
                switch (EnemyType)
                {
                    case EnemyType.スライム: rate = 1f; break;
                    case EnemyType.まじゅう: rate = 1f; break;
                    case EnemyType.ひとがた: rate = 1f; break;
                    case EnemyType.ぶっしつ: rate = 0.5f; break;
                    case EnemyType.しょくぶつ: rate = 1f; break;
                    case EnemyType.こんちゅう: rate = 1f; break;
                    // アンデッド is immune to instant death, though せい hits it double.
                    case EnemyType.アンデッド: rate = 0f; break;
                    case EnemyType.すいせい: rate = 1f; break;
                    case EnemyType.あくま: rate = 0.5f; break;
                    case EnemyType.ドラゴン: rate = 1f; break;
                    case EnemyType.ひこう: rate = 1f; break;
                    case EnemyType.ほのお: rate = 0.5f; break;
                    case EnemyType.こおり: rate = 0.5f; break;
                    case EnemyType.かみなり: rate = 0.5f; break;
                    case EnemyType.メタル: rate = 0f; break;
                    case EnemyType.ボス: rate = 0f; break;
                }
                break;
        }
        return rate;
    }
}
