/*
 * Defines an enemy action that targets every living party member at once and halves the MP of each
 * one it lands on. Targets are fixed once into per-slot lists that stay index-aligned with Party,
 * and the later loops read those lists instead of rechecking the party. The sound plays once
 * whether or not anyone is hit. Hits get the magic-hit animation and misses get miss feedback
 * started in parallel. The action ends by refreshing conditions, only after a hit, and then
 * waiting on the death check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/Noise")]
public class EnemyActionNoise : EnemyAction
{
    /// <summary>
    /// Sound played once as the noise goes off, before any hit feedback.
    /// </summary>
    [SerializeField]
    private AudioClip se;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        var Enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];
        var battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;

        yield return base.Action(RPGSceneManager, enemyNum);

        string db = Localize.Get("BATTLE_EMENY_ACTION3");
        db = db.Replace("{name}", Enemy.Name);
        RPGSceneManager.BattleSystem.SystemMessage = db;
        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        // Every wait divides by battleSpeed, so at speed 2 this 0.6 s pause lasts 0.3 s.
        yield return new WaitForSeconds(0.6f / battleSpeed);

        // One entry per party slot, true only for a non-null, living member, so HitList below can
        // be read with the same index.
        var TargetList = new List<bool>();
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (BattleManager.Party[i] != null && !BattleManager.Party[i].BattleParameter.Dead)
                TargetList.Add(true);
            else
                TargetList.Add(false);
        }

        var HitList = new List<bool>();
        for(var i = 0; i < BattleManager.Party.Length; i++)
        {
            // StatusAttack is only asked about living targets; other slots are stored as misses so
            // HitList keeps one entry per slot.
            if (TargetList[i])
                HitList.Add(BattleManager.StatusAttack(Enemy.Data, BattleManager.Party[i].BattleParameter, Condition.ふつう));
            else
                HitList.Add(false);
        }

        AudioManager.PlaySE(se);

        var isHit = false;
        for (var i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i] && HitList[i])
            {
                RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(i, "PlayerHitMagic");
                isHit = true;
                // Each MP entry is halved with integer division, rounding down: 7 becomes 3 and 1
                // becomes 0.
                for (var m = 0; m < BattleManager.Party[i].BattleParameter.MP.Length; m++)
                {
                    int mp = BattleManager.Party[i].BattleParameter.MP[m];
                    BattleManager.Party[i].BattleParameter.MP[m] = mp / 2;
                }
            }
        }
        if(isHit == true)
        {
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_EMENY_ACTION4");
            yield return new WaitForSeconds(2f / battleSpeed);
        }
        else
        {
            yield return new WaitForSeconds(0.5f / battleSpeed);
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MISS_SKILL");
        }

        for (var i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i] && !HitList[i])
            {
                // Started without waiting, so all miss animations run together during the 1.5 s
                // pause below.
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.PlayerMiss(i, false));
            }
        }

        yield return new WaitForSeconds(1.5f / battleSpeed);
        if (isHit)
            RPGSceneManager.BattleSystem.RefreshCondition();
        yield return RPGSceneManager.BattleSystem.PlayerDead();
    }
}
