/*
 * Defines a single-target melee enemy action: announce the attack, pick one party member, roll how
 * many strikes land, then play hit and damage feedback or a miss.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Enemy/EnemyAction/Attack")]
public class EnemyAttack : EnemyAction
{
    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        var Enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];
        var battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        yield return base.Action(RPGSceneManager, enemyNum);

        string db = Localize.Get("ENEMY_ACTION_ATTACK");
        db = db.Replace("{name}", Enemy.Name);
        RPGSceneManager.BattleSystem.SystemMessage = db;
        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        yield return new WaitForSeconds(0.4f / battleSpeed);

        // The target comes from GetPartyTarget, while the bow and single breath actions use
        // GetPartyTargetRandom.
        int party = GetPartyTarget(RPGSceneManager);
        var targetPlayer = RPGSceneManager.BattleManager.Party[party];

        int damage = 0;
        // hit is a strike count, and 0 means the attack missed entirely. Damage is worked out from
        // that count even on a miss, but it is only shown when hit is nonzero.
        int hit = RPGSceneManager.BattleManager.HitToEnemy(Enemy.Data, targetPlayer.BattleParameter);
        damage = RPGSceneManager.BattleManager.Damage(Enemy.Data, targetPlayer.BattleParameter, hit, false);

        if (hit != 0)
        {
            // Yielding the nested coroutines runs them one after another, so the hit display
            // finishes before damage is shown.
            yield return RPGSceneManager.BattleSystem.PlayerHit(party, hit);
            yield return RPGSceneManager.BattleSystem.PlayerDamage(party, damage, false);
        }
        else
        {
            yield return RPGSceneManager.BattleSystem.PlayerMiss(party, false);
        }
        yield return null;
    }
}
