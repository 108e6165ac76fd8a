/*
 * Runs an enemy spell that heals the single enemy missing the most HP. After the usual cast
 * message, animation and silence check, it scans the encounter for a target and rolls one recovery
 * amount. It then shows the effect and a message naming the target, and waits for EnemyRecover to
 * finish.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/MagicSingleRecovery")]
public class EnemyMagicRecoverySingle : EnemyAction
{
    [SerializeField] private SingleRecoveryMagic singleRecoveryMagic;
    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        Enemy enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];

        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        yield return base.Action(RPGSceneManager, enemyNum);

        string message = Localize.Get("ENEMY_ACTION_MAGIC");
        message = message.Replace("{name}", enemy.Name).Replace("{magic}", singleRecoveryMagic.Name);
        RPGSceneManager.BattleSystem.SystemMessage = message;

        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        yield return new WaitForSeconds(0.4f / battleSpeed);

        if (enemy.Data.Condition == Condition.ちんもく)
        {
            yield return new WaitForSeconds(0.5f / battleSpeed);
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MAGIC_SILENCE");
            yield return new WaitForSeconds(0.8f / battleSpeed);
            yield break;
        }


        yield return RPGSceneManager.BattleSystem.MagicFlash(singleRecoveryMagic.Color, true);

        int target = 0;

        // target starts at 0 and moves off dead enemies; among living ones it moves only on
        // strictly more missing HP, so ties keep the earlier enemy. Example: missing HP of [dead,
        // 5, 12] gives target 1 at i = 1 and target 2 at i = 2. If every enemy is dead, target
        // ends on the last index.
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            Enemy targetEnemy = RPGSceneManager.BattleSystem.Encounter.Enemies[target];
            Enemy currentEnemy = RPGSceneManager.BattleSystem.Encounter.Enemies[i];

            if (targetEnemy.Data.Dead)
            {
                target = i;
            }
            else if (!currentEnemy.Data.Dead)
            {
                if (targetEnemy.Data.MaxHP - targetEnemy.Data.HP < currentEnemy.Data.MaxHP - currentEnemy.Data.HP)
                {
                    target = i;
                }
            }
        }

        int Recover = RPGSceneManager.BattleManager.RandomInt(singleRecoveryMagic.MinRecover, singleRecoveryMagic.MaxRecover);

        // The effect sits on the enemy layer at the healed enemy's place, like the heal for all.
        GameObject create = Instantiate(singleRecoveryMagic.BattleEffect, Vector3.zero, Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
        create.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[target];
        create.GetComponent<Animator>().SetFloat("speed", battleSpeed);

        message = Localize.Get("BATTLE_MAGIC_MESSAGE_RECOVER_SINGLE");
        message = message.Replace("{enemy}", RPGSceneManager.BattleSystem.Encounter.Enemies[target].Name);
        RPGSceneManager.BattleSystem.SystemMessage = message;

        // The 1.2-second pause lets the effect and message show before EnemyRecover is awaited,
        // unlike the all-enemy heal, which starts its recoveries without waiting.
        yield return new WaitForSeconds(1.2f / battleSpeed);

        yield return RPGSceneManager.BattleSystem.EnemyRecover(target, Recover);

        yield return null;
    }
}
