/*
 * Puts the configured condition on every enemy alive at cast time. Living enemies are recorded
 * first. Each then gets the effect at its position and the new condition, one after another. The
 * battle message, a redraw of conditions and an EnemyDead check follow. Field use does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Magic/MiracleList/StatusDamageAll")]
public class StatusDamageAllMagic : Magic
{
    /// <summary>
    /// This field shares its name with the Condition type, so inside this class the bare name
    /// Condition used as a value refers to the field.
    /// </summary>
    [SerializeField] Condition Condition;


    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        yield return base.BattleAction(RPGSceneManager, party, target);

        List<bool> TargetList = new List<bool>();
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Dead)
            {
                TargetList.Add(false);
            }
            else
            {
                TargetList.Add(true);
            }
        }

        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (TargetList[i])
            {
                GameObject fab = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i], Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
                fab.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i];
                fab.GetComponent<Animator>().SetFloat("speed", battleSpeed);

                RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Condition = Condition;
                // Each target adds 0.2 / battleSpeed seconds, so four living enemies at
                // battleSpeed 1 spend 0.8 seconds here before the message.
                yield return new WaitForSeconds(0.2f / battleSpeed);
            }
        }
        RPGSceneManager.BattleSystem.SystemMessage = battleMessage;
        yield return new WaitForSeconds(1.5f / battleSpeed);
        RPGSceneManager.BattleSystem.RefreshCondition();

        // Awaited last, after every condition has been set and redrawn.
        yield return RPGSceneManager.BattleSystem.EnemyDead();

        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
}
