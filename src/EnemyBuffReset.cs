/*
 * Defines an enemy action that clears battle buffs on both sides and returns every living
 * combatant to Condition.ふつう. After the announcement and an effect over the enemy area,
 * ResetBuffBattle and ResetBuffTurn are called. Then each living enemy and each living, non-null
 * party member has its condition overwritten.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/BuffReset")]
public class EnemyBuffReset : EnemyAction
{
    [SerializeField]
    private GameObject BattleEffect;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        var Enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];
        var battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        yield return base.Action(RPGSceneManager, enemyNum);
        string db = Localize.Get("BATTLE_EMENY_ACTION9");
        db = db.Replace("{name}", Enemy.Name);
        RPGSceneManager.BattleSystem.SystemMessage = db;
        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        yield return new WaitForSeconds(0.4f / battleSpeed);
        //エフェクト
        var g = GameObject.Instantiate(BattleEffect, RPGSceneManager.BattleSystem.EnemyImageController.transform);
        // Placed at a fixed local position under the enemy image controller, not at this enemy's
        // position.
        g.gameObject.transform.localPosition = new Vector3(0f, 2.25f, 0f);
        g.GetComponent<Animator>().SetFloat("speed", battleSpeed);
        yield return new WaitForSeconds(0.5f / battleSpeed);

        RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_EMENY_ACTION10");
        RPGSceneManager.BattleSystem.ResetBuffBattle();
        RPGSceneManager.BattleSystem.ResetBuffTurn();

        for (var i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            // Dead enemies keep whatever condition they had.
            if(!RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Dead)
            RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Condition = Condition.ふつう;
        }

        for (var i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            // Empty party slots are skipped, and dead members also keep their condition.
            if (RPGSceneManager.BattleManager.Party[i] != null && !RPGSceneManager.BattleManager.Party[i].BattleParameter.Dead)
            {
                RPGSceneManager.BattleManager.Party[i].BattleParameter.Condition = Condition.ふつう;
            }
        }

        yield return new WaitForSeconds(1.5f / battleSpeed);
    }
}
