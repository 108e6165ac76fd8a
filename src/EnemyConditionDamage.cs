/*
 * Defines an enemy action that tries to inflict the configured condition on every living party
 * member at once; no hit-point damage is dealt here. Targets, per-target condition rolls and guard
 * flags are fixed first in lists aligned with Party. Hits get an effect and the condition, one
 * after another. Misses get miss feedback started in parallel, and condition displays are
 * refreshed only when at least one target was hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Enemy/EnemyAction/ConditionDamage")]
public class EnemyConditionDamage : EnemyAction
{
    /// <summary>
    /// messageKey1 is the announcement and gets the enemy name; messageKey2 is shown as-is once
    /// anything is hit.
    /// </summary>
    [SerializeField]
    private string messageKey1;
    [SerializeField]
    private string messageKey2;

    [SerializeField]
    private Condition condition;
    [SerializeField]
    private GameObject BattleEffect;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        var Enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];
        var battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;

        yield return base.Action(RPGSceneManager, enemyNum);
        string db = Localize.Get(messageKey1);
        db = db.Replace("{name}", Enemy.Name);
        RPGSceneManager.BattleSystem.SystemMessage = db;
        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        yield return new WaitForSeconds(0.6f / battleSpeed);

        var TargetList = new List<bool>();
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (BattleManager.Party[i] != null && !BattleManager.Party[i].BattleParameter.Dead)
                TargetList.Add(true);
            else
                TargetList.Add(false);
        }

        var HitList = new List<bool>();
        var GuardList = new List<bool>();
        for (var i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i])
            {
                HitList.Add(IsHitCondition(RPGSceneManager, BattleManager.Party[i], Enemy, condition));
                // Recorded for every living target, even ones that are hit, but only read for
                // misses, to choose the guard form of PlayerMiss.
                GuardList.Add(BattleManager.Party[i].BattleParameter.IsGuardCondition(condition));
            }
            else
            {
                HitList.Add(false);
                GuardList.Add(false);
            }
        }

        var isHit = false;
        for (var i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i] && HitList[i])
            {
                var g = GameObject.Instantiate(BattleEffect, Vector3.zero, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
                g.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition;
                g.gameObject.transform.localScale = new Vector3Int(-1, 1, 1);
                g.GetComponent<Animator>().SetFloat("speed", battleSpeed);
                // Set without checking the current condition, so it replaces any condition the
                // target already has.
                BattleManager.Party[i].BattleParameter.Condition = condition;
                isHit = true;
                // Each hit adds 0.2 s, so three hits spend 0.6 s here at battleSpeed 1.
                yield return new WaitForSeconds(0.2f / battleSpeed);
            }
        }
        if(isHit == true)
        {
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get(messageKey2);
        }
        else
        {
            // On a total miss the wait comes before the message; on a hit the message shows at
            // once.
            yield return new WaitForSeconds(0.5f / battleSpeed);
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MISS_SKILL");
        }

        for (var i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i] && !HitList[i])
            {
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.PlayerMiss(i, GuardList[i]));
            }
        }

        yield return new WaitForSeconds(1.5f / battleSpeed);
        if (isHit)
            RPGSceneManager.BattleSystem.RefreshCondition();
        yield return RPGSceneManager.BattleSystem.PlayerDead();
    }
}
