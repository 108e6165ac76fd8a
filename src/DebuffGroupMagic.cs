/*
 * Lowers one stat of the enemies that BattleSystem.TargetCheck accepts for the chosen target
 * value. The first pass fills TargetList and HitList in enemy order. It keeps the first targeted
 * enemy's name, notes whether more than one enemy was targeted, and applies the rank unless the
 * enemy is a boss or its counter is already at -2. Later passes spawn a staggered effect on each
 * lowered enemy and start miss animations on targeted enemies that were not lowered. The final
 * message is built from {name} and {plural}.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/DebuffGroup")]
public class DebuffGroupMagic : Magic
{
    /// <summary>
    /// The stat to lower: attack, defense, agility or luck.
    /// </summary>
    [SerializeField]
    StatusType statusType = default;

    /// <summary>
    /// Subtracted on success. The floor check happens first, so a counter at -1 with a rank of 1
    /// ends at -2 and blocks further lowering.
    /// </summary>
    [SerializeField]
    int buffRank = default;
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;
        yield return base.BattleAction(RPGSceneManager, party, target);
        // An empty string means no targeted enemy has been seen yet; the first name found is kept
        // for the message.
        string targetName = "";
        // Set once a second enemy is targeted; it selects the plural form of the message.
        bool targetMulti = false;
        List<bool> TargetList = new List<bool>();
        List<bool> HitList = new List<bool>();
        bool isHit = false;
        string messageMiss = "";
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            // TargetCheck alone decides which enemies count; this loop only records its answer for
            // each index.
            if (RPGSceneManager.BattleSystem.TargetCheck(target, i))
            {
                TargetList.Add(true);
                if (targetName == "")
                {
                    targetName = RPGSceneManager.BattleSystem.Encounter.Enemies[i].Name;
                }
                else
                {
                    // With three targeted enemies, targetName keeps the first one's name and this
                    // flag is true.
                    targetMulti = true;
                }
                // Bosses are targeted but never lowered, so they get the miss animation and the
                // generic skill-miss text.
                if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.EnemyType == EnemyType.ボス)
                {
                    HitList.Add(false);
                    // Any later refused enemy overwrites this, so the last refusal reason is the
                    // one shown when nothing was lowered.
                    messageMiss = Localize.Get("BATTLE_MISS_SKILL");
                }
                else
                {
                    switch (statusType)
                    {
                        case StatusType.Attack:
                            if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.atkBuffBattle > -2)
                            {
                                HitList.Add(true);
                                RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.atkBuffBattle -= buffRank;
                                isHit = true;
                            }
                            else
                            {
                                HitList.Add(false);
                                messageMiss = Localize.Get("BATTLE_BUFF_ATK_NO_DOWN");
                            }
                            break;
                        case StatusType.Defense:
                            if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.defBuffBattle > -2)
                            {
                                HitList.Add(true);
                                RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.defBuffBattle -= buffRank;
                                isHit = true;
                            }
                            else
                            {
                                HitList.Add(false);
                                messageMiss = Localize.Get("BATTLE_BUFF_DEF_NO_DOWN");
                            }
                            break;
                        case StatusType.Agi:
                            if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.agiBuffBattle > -2)
                            {
                                HitList.Add(true);
                                RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.agiBuffBattle -= buffRank;
                                isHit = true;
                            }
                            else
                            {
                                HitList.Add(false);
                                messageMiss = Localize.Get("BATTLE_BUFF_AGI_NO_DOWN");
                            }
                            break;
                        case StatusType.Luc:
                            if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.lucBuffBattle > -2)
                            {
                                HitList.Add(true);
                                RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.lucBuffBattle -= buffRank;
                                isHit = true;
                            }
                            else
                            {
                                HitList.Add(false);
                                messageMiss = Localize.Get("BATTLE_BUFF_LUC_NO_DOWN");
                            }
                            break;
                    }
                }
            }
            else
            {
                // Untargeted enemies get false in both lists, which keeps the indexes aligned with
                // Encounter.Enemies.
                TargetList.Add(false);
                HitList.Add(false);
            }
        }

        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {

            if (TargetList[i] && HitList[i])
            {
                GameObject effect = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i], Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
                effect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i];
                effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
                // Each effect delays the next by 0.2 seconds at speed 1, so effects appear in
                // enemy order.
                yield return new WaitForSeconds(0.2f / battleSpeed);
            }
        }

        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (TargetList[i] && !HitList[i])
            {
                // Started on BattleSystem and not awaited, so all misses animate together during
                // the final wait.
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyMiss(i));
            }
        }
        if (isHit)
        {
            // The name is always the first targeted enemy's, even if that enemy was a boss and was
            // not lowered.
            var message = Localize.Get(BattleMessageKey).Replace("{name}", targetName);
            if (targetMulti)
            {
                // With several targets, {plural} is filled from the PLURAL localization key; with
                // one target it is removed.
                RPGSceneManager.BattleSystem.SystemMessage = message.Replace("{plural}", Localize.Get("PLURAL"));
            }
            else
            {
                RPGSceneManager.BattleSystem.SystemMessage = message.Replace("{plural}", "");
            }
        }
        else
        {
            RPGSceneManager.BattleSystem.SystemMessage = messageMiss;
        }

        yield return new WaitForSeconds(1.5f / battleSpeed);
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

}
