/*
 * Base asset for enemy behaviours: subclasses override the Action coroutine. The shared helpers
 * pick a party target and decide whether a status condition lands on that target.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// 敵の行動抽象クラス
/// </summary>
public abstract class EnemyAction : ScriptableObject
{
    /// <summary>
    /// ターン終了時
    /// 各敵の行動を返す
    /// </summary>
    /// <param name="RPGSceneManager"></param>
    /// <param name="enemyNum">敵の管理番号</param>
    /// <returns></returns>
    virtual public IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        // Waits one frame; overriding actions yield this first, so each of them starts one frame
        // after it is begun.
        yield return null;
    }

    /// <summary>
    /// 続けて攻撃されにくいキャラを攻撃対象から外す
    /// </summary>
    protected int GetPartyTarget(RPGSceneManager RPGSceneManager)
    {
        BattlePlayer[] battlePlayers = RPGSceneManager.BattleManager.Party;
        int battlePlayerNum = GetPartyTargetRandom(RPGSceneManager);
        // Only one reroll is made when the first pick has Back set. Such a member is less likely
        // to be chosen, but the second result is kept even if it is also Back.
        if (battlePlayers[battlePlayerNum].BattleParameter.Back)
        {
            battlePlayerNum = GetPartyTargetRandom(RPGSceneManager);
        }
        return battlePlayerNum;
    }

    /// <summary>
    /// 攻撃相手をランダムに取得する
    /// </summary>
    protected int GetPartyTargetRandom(RPGSceneManager RPGSceneManager)
    {
        BattlePlayer[] battlePlayers = RPGSceneManager.BattleManager.Party;
        System.Collections.Generic.List<int> mamonoyobiMembers = new System.Collections.Generic.List<int>();
        // Living members with IsMamonoyobi set are collected first, and when any exist the target
        // is drawn only from them.
        for (int i = 0; i < battlePlayers.Length; i++)
        {
            if (battlePlayers[i] != null)
            {
                if (battlePlayers[i].BattleParameter.IsMamonoyobi)
                {
                    if (!battlePlayers[i].BattleParameter.Dead)
                        mamonoyobiMembers.Add(i);
                }
            }
        }
        int target = 0;
        if (mamonoyobiMembers.Count != 0)
        {
            int randomNum = UnityEngine.Random.Range(0, mamonoyobiMembers.Count);
            target = mamonoyobiMembers[randomNum];
        }
        else
        {
            // Otherwise, random indices are drawn until one lands on a non-null member that is not
            // dead.
            do
            {
                target = UnityEngine.Random.Range(0, battlePlayers.Length);
            } while (battlePlayers[target] == null || battlePlayers[target].BattleParameter.Dead);
        }
        return target;
    }


    /// <summary>
    /// 行動が起こるかの抽象クラス
    /// 特殊効果の時などはオーバーライドする
    /// </summary>
    /// <param name="RPGSceneManager"></param>
    /// <param name="targetPlayer">攻撃を受ける相手</param>
    /// <param name="enemy">攻撃している敵</param>
    /// <param name="condition">攻撃をしているステイタス異常</param>
    /// <returns></returns>
    protected bool IsHitCondition(
        RPGSceneManager RPGSceneManager,
        BattlePlayer targetPlayer,
        Enemy enemy,
        Condition condition)
    {
        // Except for し, a condition lands only on a target whose Condition is ふつう, so an already
        // afflicted member never takes a second condition.
        if (targetPlayer.BattleParameter.Condition != Condition.ふつう && condition != Condition.し)
        {
            return false;
        }
        else if (targetPlayer.BattleParameter.IsGuardCondition(condition))
        {
            return false;
        }
        else if (condition == Condition.せきか && targetPlayer.IsMainCharacter
            && RPGSceneManager.BattleManager.NumberPartyMember == 1)
        {
            // Reached when せきか targets the main character while the party has only one member; the
            // condition is refused.
            return false;
        }
        else
        {
            // Only after all three checks pass is the chance roll handed to
            // BattleManager.StatusAttack, using the enemy's data and the target's parameters.
            return RPGSceneManager.BattleManager.StatusAttack
                (enemy.Data, targetPlayer.BattleParameter, condition);
        }
    }
}
