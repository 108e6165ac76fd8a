/*
 * Runs an enemy spell that heals every living enemy in the encounter. After the cast message,
 * animation and silence check, it rolls a recovery amount for each living enemy into lists aligned
 * with Encounter.Enemies. It creates an effect at each of their positions, then starts
 * EnemyRecover for all of them together and shows the heal-all message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/MagicRecoveryAll")]
public class EnemyMagicRecoveryAll : EnemyAction
{
    [SerializeField] private AllRecoveryMagic allRecoveryMagic;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        Enemy enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];

        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        yield return base.Action(RPGSceneManager, enemyNum);

        string message = Localize.Get("ENEMY_ACTION_MAGIC");
        message = message.Replace("{name}", enemy.Name).Replace("{magic}", allRecoveryMagic.Name);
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


        yield return RPGSceneManager.BattleSystem.MagicFlash(allRecoveryMagic.Color, true);

        List<bool> TargetList = new List<bool>();
        List<int> RecoverList = new List<int>();
        // Dead enemies keep a false entry and 0 recovery so the lists stay aligned with enemy
        // indexes; the caster is healed too when it is alive.
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Dead == false)
            {
                TargetList.Add(true);
                RecoverList.Add(RPGSceneManager.BattleManager.RandomInt(allRecoveryMagic.MinRecover, allRecoveryMagic.MaxRecover));
            }
            else
            {
                TargetList.Add(false);
                RecoverList.Add(0);
            }
        }


        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (TargetList[i])
            {
                // EnemiesPosition[i] is used both as the spawn position and again as the local
                // position under the enemy image controller.
                GameObject create = Instantiate(allRecoveryMagic.BattleEffect, RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i], Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
                create.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i];
                create.GetComponent<Animator>().SetFloat("speed", battleSpeed);
                // The sound flag is cleared after each effect is created and set back after the
                // loop, so it is still on when the first effect is created and off for the rest.
                AudioManager.IsEnablePlaySE = false;
            }
        }
        AudioManager.IsEnablePlaySE = true;

        yield return new WaitForSeconds(0.5f / battleSpeed);

        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (TargetList[i])
            {
                // Recoveries run as parallel coroutines on BattleSystem; the message is shown at
                // once, and the final 1.5-second wait covers them.
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyRecover(i, RecoverList[i]));
            }
        }

        RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MAGIC_MESSAGE_RECOVER_ALL");

        yield return new WaitForSeconds(1.5f / battleSpeed);
    }
}
