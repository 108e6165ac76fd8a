/*
 * Removes each enemy accepted by TargetCheck for which BattleManager.StatusAttack succeeds. For
 * each hit it plays an effect and the EnemyFukitobashi animation, and sets the enemy's HP to 0. It
 * then reports success or the generic miss, starts miss animations on the targets that resisted,
 * and awaits EnemyHide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/SingleFukitobashi")]
public class FukitobashiMagic : Magic
{
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;
        yield return base.BattleAction(RPGSceneManager, party, target);
        List<bool> TargetList = new List<bool>();
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (RPGSceneManager.BattleSystem.TargetCheck(target, i))
            {
                TargetList.Add(true);
            }
            else
            {
                TargetList.Add(false);
            }
        }

        List<bool> HitList = new List<bool>();
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (TargetList[i])
            {
                // Each targeted enemy is rolled separately, using the caster's battle parameters
                // and Condition.ふつう. Untargeted enemies are never rolled.
                HitList.Add(BattleManager.StatusAttack(BattleManager.Party[party].BattleParameter, RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data, Condition.ふつう));
            }
            else
            {
                HitList.Add(false);
            }
        }

        var isSuccess = false;

        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {

            if (TargetList[i] && HitList[i])
            {
                GameObject effect = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i], Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
                effect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i];
                effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
                // The animation and the HP change wait for the effect's 0.3 second lead, so hit
                // enemies are handled one at a time.
                yield return new WaitForSeconds(0.3f / battleSpeed);
                RPGSceneManager.BattleSystem.EnemyImageController.PlayAnime(i, "EnemyFukitobashi");
                // HP is set straight to 0 without calling EnemyDamage.
                RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.HP = 0;
                isSuccess = true;
            }
        }
        if (isSuccess)
        {
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get(BattleMessageKey);
        }
        else
        {
            // On a complete miss, half a second passes before the miss text appears.
            yield return new WaitForSeconds(0.5f / battleSpeed);
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MISS_SKILL");
        }

        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (TargetList[i] && !HitList[i])
            {
                // Started without waiting, so these overlap the one-second pause that follows.
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyMiss(i));
            }
        }
        yield return new WaitForSeconds(1 / battleSpeed);
        // EnemyHide is awaited here, where the damage spells await EnemyDead.
        yield return RPGSceneManager.BattleSystem.EnemyHide();
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
}
