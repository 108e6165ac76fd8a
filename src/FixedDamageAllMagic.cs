/*
 * Deals the same fixed damage to every enemy that is alive when the spell is cast. Living enemies
 * are recorded first and can be flashed. The background then takes the spell's colour, with a
 * sound and the battle message, for 2 / battleSpeed seconds before it returns to black. Damage is
 * then started for each recorded enemy at once, and EnemyDead is awaited to settle defeated
 * enemies. Field use does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Magic/MiracleList/FixedDamageAll")]
public class FixedDamageAllMagic : Magic
{
    /// <summary>
    /// Applied unchanged to each target; no random spread is added here.
    /// </summary>
    [SerializeField] private int fixedDamage;
    [SerializeField] private AudioClip se;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        yield return base.BattleAction(RPGSceneManager, party, target);

        // Records which enemies were alive at cast time, indexed like Encounter.Enemies; the flash
        // loop and the damage loop both follow it.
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

        // flash comes from the Magic base asset and only controls the hit animation, not the
        // damage.
        if (flash)
        {
            for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
            {
                if (TargetList[i])
                {
                    RPGSceneManager.BattleSystem.EnemyImageController.PlayAnime(i, "EnemyHitMagic");
                }
            }
        }

        RPGSceneManager.BattleSystem.BackgroundColor = Color;
        AudioManager.PlaySE(se);
        RPGSceneManager.BattleSystem.SystemMessage = battleMessage;
        yield return new WaitForSeconds(2f / battleSpeed);
        RPGSceneManager.BattleSystem.BackgroundColor = Color.black;

        yield return new WaitForSeconds(0.5f / battleSpeed);
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (TargetList[i])
            {
                // Started without waiting, so all targets take damage together.
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyDamage(i, fixedDamage, false));
            }
        }
        // At battleSpeed 1 the whole cast takes 2 + 0.5 + 1.5 = 4 seconds before EnemyDead runs.
        yield return new WaitForSeconds(1.5f / battleSpeed);

        yield return RPGSceneManager.BattleSystem.EnemyDead();

        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
}
