/*
 * Enemy action in which the acting enemy runs. After a message, a sound and the EnemyRun
 * animation, it sets that enemy's HP to 0 and raises BattleSystem.IsRunEnemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[CreateAssetMenu(menuName = "Enemy/EnemyAction/Run")]
public class EnemyRun : EnemyAction
{
    [SerializeField] AudioClip se;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        Enemy enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        yield return base.Action(RPGSceneManager, enemyNum);

        // Comment
        string comt = Localize.Get("BATTLE_EMENY_ACTION6");
        comt = comt.Replace("{name}", enemy.Name);
        RPGSceneManager.BattleSystem.SystemMessage = comt;

        // 効果音
        AudioManager.PlaySE(se);

        // Animation
        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyRun", 0, 0.0f);
        // HP is set to 0 directly with no damage step, and IsRunEnemy is set alongside it.
        RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum].Data.HP = 0;
        RPGSceneManager.BattleSystem.IsRunEnemy = true;
        yield return new WaitForSeconds(1.5f / battleSpeed);
    }
}
