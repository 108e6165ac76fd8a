/*
 * Enemy action that only shows messages. It announces the enemy with one localized line, plays its
 * action animation and waits, then shows a second line naming the enemy and waits again; it never
 * touches the party.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[CreateAssetMenu(menuName = "Enemy/EnemyAction/NoBreath")]
public class EnemyNoBreath : EnemyAction
{
    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        Enemy enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        yield return base.Action(RPGSceneManager, enemyNum);

        // Comment
        string comt = Localize.Get("BATTLE_EMENY_ACTION2");
        comt = comt.Replace("{name}", enemy.Name);
        RPGSceneManager.BattleSystem.SystemMessage = comt;

        // Animation
        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0.0f);
        // After base.Action the two waits each last 1 s divided by battleSpeed, 2 s in total at
        // speed 1.
        yield return new WaitForSeconds(1f / battleSpeed);

        comt = Localize.Get("BATTLE_NONE_SKILL");
        comt = comt.Replace("{name}", enemy.Name);
        RPGSceneManager.BattleSystem.SystemMessage = comt;
        yield return new WaitForSeconds(1f / battleSpeed);
    }
}
