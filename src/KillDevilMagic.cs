/*
 * Deals 999 damage to one enemy, but only when that enemy's EnemyType equals the configured
 * enemyType; any other enemy is missed. The target index comes from TargetNumber, and TargetChange
 * may replace it before the type check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/KillDevil")]
public class KillDevilMagic : Magic
{
    /// <summary>
    /// The only enemy type this spell can damage.
    /// </summary>
    [SerializeField]
    EnemyType enemyType = default;
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;
        yield return base.BattleAction(RPGSceneManager, party, target);

        var targetNumber = RPGSceneManager.BattleSystem.TargetNumber(target);
        var damage = 999;
        // Passed by ref, so the type check and all later indexing use whatever index TargetChange
        // leaves.
        RPGSceneManager.BattleSystem.TargetChange(ref targetNumber, damage);
        if (RPGSceneManager.BattleSystem.Encounter.Enemies[targetNumber].Data.EnemyType != enemyType)
        {
            // Any other enemy type zeroes the damage, which sends control down the miss path.
            damage = 0;
        }

        if (damage == 0)
        {
            RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyMiss(targetNumber));
            // The miss path waits 1.5 seconds scaled by speed; the hit path's timing comes from
            // waitTime and EnemyDamage.
            yield return new WaitForSeconds(1.5f / battleSpeed);
        }
        else
        {
            if (flash)
            {
                RPGSceneManager.BattleSystem.EnemyImageController.PlayAnime(targetNumber, "EnemyHitMagic");
            }
            GameObject effect = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[targetNumber], Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
            effect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[targetNumber];
            effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
            yield return new WaitForSeconds(waitTime / battleSpeed);
            // {name} is replaced with the name of the final target.
            var message = Localize.Get(BattleMessageKey).Replace("{name}", RPGSceneManager.BattleSystem.Encounter.Enemies[targetNumber].Name);
            RPGSceneManager.BattleSystem.SystemMessage = message;
            // Awaited here, unlike in the group spells, so the damage finishes before EnemyDead
            // runs.
            yield return RPGSceneManager.BattleSystem.EnemyDamage(targetNumber, damage, false);
        }

        yield return RPGSceneManager.BattleSystem.EnemyDead();
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
}
