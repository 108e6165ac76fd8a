/*
 * Defines an enemy action that runs two other configured actions back to back on the same enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/Double")]
public class EnemyDouble : EnemyAction
{
    [SerializeField]
    private EnemyAction enemyAction1;
    [SerializeField]
    private EnemyAction enemyAction2;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        // Each action runs to completion, including its own opening, before the next one starts.
        yield return enemyAction1.Action(RPGSceneManager, enemyNum);
        yield return enemyAction2.Action(RPGSceneManager, enemyNum);
    }
}
