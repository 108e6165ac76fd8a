/*
 * Lowers one stat of every living enemy by a configured rank. A first pass fills TargetList, which
 * marks living enemies, and HitList, which marks those actually lowered. Bosses, and enemies whose
 * counter is already at -2, count as targeted but not hit, and they set the refusal message. Later
 * passes read both lists by the same index to play one staggered effect per hit. They also start
 * miss animations for enemies that were targeted but not hit, and choose between the success
 * message and the refusal message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/DebuffAll")]
public class DebuffAllMagic : Magic
{
    /// <summary>
    /// The stat to lower; the switch handles attack, defense, agility and luck.
    /// </summary>
    [SerializeField]
    StatusType statusType = default;

    /// <summary>
    /// Subtracted from the enemy's counter. The floor test happens before subtracting, so a counter
    /// at -1 with a rank of 1 becomes -2, and the next cast is refused.
    /// </summary>
    [SerializeField]
    int buffRank = default;
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;
        yield return base.BattleAction(RPGSceneManager, party, target);

        // Indexed like Encounter.Enemies; the later loops read entry i for enemy i and its
        // position.
        List<bool> TargetList = new List<bool>();
        List<bool> HitList = new List<bool>();
        // True once at least one enemy was lowered; it decides between the success message and
        // messageMiss.
        bool isHit = false;
        // Holds the reason from the last refused enemy, and stays empty if none was refused.
        string messageMiss = "";
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            // Dead enemies are neither targeted nor hit, so they get no effect and no miss
            // animation.
            if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Dead)
            {
                TargetList.Add(false);
                HitList.Add(false);
            }
            else
            {
                // Bosses are immune. They count as targeted so the miss animation plays on them,
                // but their stats are left untouched and the generic skill-miss text is recorded.
                if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.EnemyType == EnemyType.ボス)
                {
                    TargetList.Add(true);
                    HitList.Add(false);
                    messageMiss = Localize.Get("BATTLE_MISS_SKILL");
                }
                else
                {
                    TargetList.Add(true);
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

        }

        // Effects play one after another, 0.2 seconds apart at speed 1.
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {

            if (TargetList[i] && HitList[i])
            {
                GameObject effect = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i], Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
                effect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i];
                effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
                yield return new WaitForSeconds(0.2f / battleSpeed);
            }
        }

        // Miss animations start together and run during the closing wait; they are not awaited.
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (TargetList[i] && !HitList[i])
            {
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyMiss(i));
            }
        }

        // One lowered enemy is enough for the success message, even if others were refused.
        if (isHit)
        {
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get(BattleMessageKey);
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
