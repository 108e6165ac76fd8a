/*
 * Defines an enemy action in which the acting enemy raises its own defence. After the announcement
 * and an effect at its position, it increments defBuffBattle by one and shows a fixed message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/Defense")]
public class EnemyDefense : EnemyAction
{
    [SerializeField]
    private GameObject BattleEffect;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        var battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        yield return base.Action(RPGSceneManager, enemyNum);
        string db = Localize.Get("ENEMY_ACTION_DEFENSE");
        db = db.Replace("{name}", RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum].Name);
        RPGSceneManager.BattleSystem.SystemMessage = db;
        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        yield return new WaitForSeconds(0.6f / battleSpeed);
        //エフェクト
        var g = GameObject.Instantiate(BattleEffect, RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[enemyNum], Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
        // Instantiate treats its position as world space, so the same vector is applied again as a
        // local position under the enemy image controller.
        g.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[enemyNum];
        g.GetComponent<Animator>().SetFloat("speed", battleSpeed);
        yield return new WaitForSeconds(0.4f / battleSpeed);

        // Each use adds one step; no cap is applied here.
        RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum].Data.defBuffBattle++;

        // Built from the enemy name and a fixed literal instead of a Localize key.
        RPGSceneManager.BattleSystem.SystemMessage = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum].Name + "の\u3000ぼうぎょりょくが\u3000あがった！";
        yield return new WaitForSeconds(0.6f / battleSpeed);
        yield return null;
    }
}
