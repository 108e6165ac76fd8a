/*
 * Defines a single-target enemy attack that deals strike damage and may also drain experience. The
 * drain roll reuses StatusAttack with Condition.ふつう and is skipped outright for level 1 targets
 * and for those with IsGuardDrain. When the drain lands on a target still alive after the damage
 * display, Exp is pulled down and the slot's IsDisableGetEXP flag is set. The amount taken is
 * added to ExpDrain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Enemy/EnemyAction/AttackDrain")]
public class EnemyAttackDrain : EnemyAction
{
    [SerializeField]
    private GameObject BattleEffect;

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
        var isHitCondition = false;
        // Level 1 and drain-guarded targets are never drained, whatever the roll would have been.
        if (targetPlayer.BattleParameter.Level == 1 || targetPlayer.BattleParameter.IsGuardDrain)
            isHitCondition = false;
        else
            isHitCondition = (RPGSceneManager.BattleManager.StatusAttack(Enemy.Data, targetPlayer.BattleParameter, Condition.ふつう));

        for (var i = 0; i < hit; i++)
        {
            damage += RPGSceneManager.BattleManager.AttackToEnemy(Enemy.Data, targetPlayer.BattleParameter, false);
        }

        if (hit != 0)
        {
            yield return RPGSceneManager.BattleSystem.PlayerHit(party, hit);
            yield return RPGSceneManager.BattleSystem.PlayerDamage(party, damage, false);
            //異常無効で死亡していないならば
            if (isHitCondition && !targetPlayer.BattleParameter.Dead)
            {
                // Saved before the overwrite so the drained amount can be measured afterwards.
                int lostExp = targetPlayer.BattleParameter.Exp;
                // Worked example: with Exp 150 and TotalExp(Level) 100, Exp becomes 99 and
                // ExpDrain grows by 150 − 99 = 51.
                targetPlayer.BattleParameter.Exp = targetPlayer.BattleParameter.TotalExp(targetPlayer.BattleParameter.Level) - 1;
                // IsDisableGetEXP is indexed by party slot, the same way as Party.
                RPGSceneManager.BattleSystem.IsDisableGetEXP[party] = true;
                targetPlayer.BattleParameter.ExpDrain += lostExp - targetPlayer.BattleParameter.Exp;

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
            else if (targetPlayer.BattleParameter.IsGuardDrain)
            {
                // Guard feedback is shown only for IsGuardDrain; a level 1 target or a failed roll
                // gets none.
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
