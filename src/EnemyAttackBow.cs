/*
 * Defines a ranged single-target enemy action that works like the plain attack. It picks its
 * target with GetPartyTargetRandom and plays one projectile effect and sound per landed strike
 * before the hit and damage feedback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/AttackBow")]
public class EnemyAttackBow : EnemyAction
{
    /// <summary>
    /// Played once per landed strike.
    /// </summary>
    [SerializeField]
    private AudioClip se;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        var Enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];
        var battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        yield return base.Action(RPGSceneManager, enemyNum);

        string db = Localize.Get("ENEMY_ACTION_ATTACK_BOW");
        db = db.Replace("{name}", Enemy.Name);
        RPGSceneManager.BattleSystem.SystemMessage = db;
        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        yield return new WaitForSeconds(0.4f / battleSpeed);

        var party = GetPartyTargetRandom(RPGSceneManager);
        var targetPlayer = RPGSceneManager.BattleManager.Party[party];

        int damage = 0;
        int hit = RPGSceneManager.BattleManager.HitToEnemy(Enemy.Data, targetPlayer.BattleParameter);
        damage = RPGSceneManager.BattleManager.Damage(Enemy.Data, targetPlayer.BattleParameter, hit, true);
        
        if (hit != 0)
        {
            yield return new WaitForSeconds(0.2f / battleSpeed);
            // One projectile per strike: with hit 3 at battleSpeed 1 the volley takes 0.2 + 3 ×
            // 0.09 + 0.2 = 0.67 s before PlayerHit.
            for(var i = 0; i < hit; i++)
            {
                RPGSceneManager.BattleSystem.ToutekiController.EnemyToutekiEffectOpen(party, enemyNum);
                yield return new WaitForSeconds(0.09f / battleSpeed);
                // The sound plays after each 0.09 s wait, so it trails its projectile effect
                // instead of starting with it.
                AudioManager.PlaySE(se);
            }
            yield return new WaitForSeconds(0.2f / battleSpeed);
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
