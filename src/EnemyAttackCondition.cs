/*
 * Defines a single-target enemy attack that deals strike damage and may also inflict the
 * configured condition. Whether the condition lands is rolled once through IsHitCondition before
 * any damage is shown. It is applied only when the strikes connect and the target is still in
 * Condition.ふつう. On that path it spawns BattleEffect over the target, shows the messageKey text
 * and refreshes condition displays. A guarded target gets the guard form of the miss feedback
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Enemy/EnemyAction/AttackCondition")]
public class EnemyAttackCondition : EnemyAction
{
    /// <summary>
    /// Prefab spawned over the player sprite when the condition lands; it needs an Animator, since
    /// its speed parameter is set.
    /// </summary>
    [SerializeField]
    private GameObject BattleEffect;

    [SerializeField]
    private Condition condition;

    /// <summary>
    /// Localization key for the success message; its {name} placeholder is replaced with the
    /// target's name.
    /// </summary>
    [SerializeField]
    private string messageKey;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        var Enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];
        var battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        yield return base.Action(RPGSceneManager, enemyNum);

        string db = Localize.Get("ENEMY_ACTION_ATTACK");
        db = db.Replace("{name}", RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum].Name);
        RPGSceneManager.BattleSystem.SystemMessage = db;
        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        yield return new WaitForSeconds(0.4f / battleSpeed);

        var party = GetPartyTarget(RPGSceneManager);
        var targetPlayer = RPGSceneManager.BattleManager.Party[party];

        int damage = 0;
        int hit = RPGSceneManager.BattleManager.HitToEnemy(Enemy.Data, targetPlayer.BattleParameter);
        var isHitCondition = IsHitCondition(RPGSceneManager, targetPlayer, Enemy, condition);
        // Damage is the sum of one AttackToEnemy roll per strike, so hit 0 leaves it at 0.
        for (var i = 0; i < hit; i++)
        {
            damage += RPGSceneManager.BattleManager.AttackToEnemy(Enemy.Data, targetPlayer.BattleParameter, false);
        }

        if (hit != 0)
        {
            yield return RPGSceneManager.BattleSystem.PlayerHit(party, hit);
            yield return RPGSceneManager.BattleSystem.PlayerDamage(party, damage, false);
            // A target that already has any condition keeps it; the new one never overwrites it.
            if (isHitCondition && targetPlayer.BattleParameter.Condition == Condition.ふつう)
            {
                targetPlayer.BattleParameter.Condition = condition;
                var g = GameObject.Instantiate(BattleEffect, Vector3.zero, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
                g.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[party].gameObject.transform.localPosition;
                g.gameObject.transform.localScale = new Vector3Int(-1, 1, 1);
                g.GetComponent<Animator>().SetFloat("speed", battleSpeed);
                yield return new WaitForSeconds(1.0f / battleSpeed);
                var mes = Localize.Get(messageKey);
                mes = mes.Replace("{name}", targetPlayer.CharaName);
                RPGSceneManager.BattleSystem.SystemMessage = mes;
                RPGSceneManager.BattleSystem.RefreshCondition();
                yield return new WaitForSeconds(1.0f / battleSpeed);
            }
            else if (targetPlayer.BattleParameter.IsGuardCondition(condition) && targetPlayer.BattleParameter.Condition == Condition.ふつう)
            {
                // Reached only for a guarded target that has no condition. A plain failed roll
                // shows nothing extra.
                yield return RPGSceneManager.BattleSystem.PlayerMiss(party, true);
            }
        }
        else
        {
            yield return RPGSceneManager.BattleSystem.PlayerMiss(party, false);
        }
        yield return null;
    }
}
