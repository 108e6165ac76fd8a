/*
 * Attempts to destroy undead enemies outright. After the base Magic action, it marks living
 * enemies of EnemyType.アンデッド as targets and rolls PriestSkill only for targets in Condition.ふつう.
 * It then plays animations and a fixed-position effect, zeroes the HP of hits, shows misses, and
 * resolves deaths with EnemyDeadNoExp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/Command/PriestCommand")]
public class PriestCommandMagic : Magic
{
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager battleManager = RPGSceneManager.BattleManager;

        yield return base.BattleAction(RPGSceneManager, party, target);

        // lucBuffTurn is lowered by 2 for the duration of the action and restored at the end, so
        // any read of it during the rolls sees the lowered value.
        battleManager.Party[party].BattleParameter.lucBuffTurn -= 2;

        // TargetList and HitList hold one entry per enemy index, in encounter order.
        List<bool> TargetList = new List<bool>();

        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++) {
            if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Dead) {
                TargetList.Add(false);
            }
            else if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.EnemyType == EnemyType.アンデッド) {
                TargetList.Add(true);
            }
            else {
                TargetList.Add(false);
            }
        }

        List<bool> HitList = new List<bool>();

        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++) {
            // A target in any condition other than ふつう counts as a miss without a roll.
            if (TargetList[i] && RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Condition == Condition.ふつう) {
                HitList.Add(battleManager.PriestSkill(battleManager.Party[party].BattleParameter, RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data));
            }
            else {
                HitList.Add(false);
            }
        }

        if (flash) {
            for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++) {
                if (TargetList[i]) {
                    RPGSceneManager.BattleSystem.EnemyImageController.PlayAnime(i, "EnemyHitMagic");
                }
            }
        }

        GameObject ob = Instantiate(BattleEffect,
           RPGSceneManager.BattleSystem.EnemyImageController.transform);
        // The effect sits at a fixed local position in the enemy image container, whatever the
        // number of enemies.
        ob.gameObject.transform.localPosition = new Vector3(-8.5f, 2.25f, 0);
        ob.GetComponent<Animator>().SetFloat("speed", battleSpeed);

        RPGSceneManager.BattleSystem.SystemMessage = battleMessage;

        yield return new WaitForSeconds(1.5f / battleSpeed);

        bool HitNone = true;
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++) {
            if (TargetList[i] && HitList[i]) {
                // A hit sets HP to 0 and leaves death handling to EnemyDeadNoExp below.
                RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.HP = 0;
                HitNone = false;
            }
            else if (TargetList[i]) {
                // Misses start EnemyMiss as separate coroutines, so all miss reactions play at
                // once rather than in turn.
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyMiss(i, false));
            }
        }

        // With no hits, the extra wait gives the miss reactions time to play before deaths are
        // resolved.
        if (HitNone) {
            yield return new WaitForSeconds(1 / battleSpeed);
        }

        yield return new WaitForSeconds(0.5f / battleSpeed);

        yield return RPGSceneManager.BattleSystem.EnemyDeadNoExp();
        battleManager.Party[party].BattleParameter.lucBuffTurn += 2;

        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
}
