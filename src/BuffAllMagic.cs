/*
 * Raises one battle stat, chosen by statusType, for every present and living party member, and
 * plays an effect or a miss for each. In the first pass each member's buff counter for that stat
 * is checked and changed, and the hits are recorded. In the second pass effects are played on the
 * members who were hit, with a stagger. In the third pass miss displays are started for the rest.
 * The message shows the spell's text if anyone was buffed, otherwise the last "cannot go higher"
 * text that was recorded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/BuffAll")]
public class BuffAllMagic : Magic
{
    /// <summary>
    /// Selects which BattleParameter counter is raised: atk, def, agi or luc.
    /// </summary>
    [SerializeField]
    private StatusType statusType;
    /// <summary>
    /// Amount added to the chosen counter on each successful cast.
    /// </summary>
    [SerializeField]
    private int buffRank;
    public StatusType StatusType => statusType;
    public int BuffRank => buffRank;
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;
        yield return base.BattleAction(RPGSceneManager, party, target);
        List<bool> TargetList = new List<bool>();
        // HitList is kept in step with TargetList. Every branch adds exactly one entry to each
        // list per Party slot.
        List<bool> HitList = new List<bool>();
        bool isHit = false;
        // Overwritten by each member who misses, so the message that is shown comes from the last
        // one.
        string messageMiss = "";
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (BattleManager.Party[i] == null)
            {
                TargetList.Add(false);
                HitList.Add(false);
                continue;
            }
            else if (BattleManager.Party[i].BattleParameter.Dead)
            {
                TargetList.Add(false);
                HitList.Add(false);
            }
            else
            {
                TargetList.Add(true);
                switch (statusType)
                {
                    case StatusType.Attack:
                        // The buff applies only while the counter is below 2, and then buffRank is
                        // added. With buffRank 1 a counter at 1 becomes 2, and the next cast
                        // misses for that member. With buffRank 2 a counter at 1 becomes 3.
                        if (RPGSceneManager.BattleManager.Party[i].BattleParameter.atkBuffBattle < 2)
                        {
                            HitList.Add(true);
                            RPGSceneManager.BattleManager.Party[i].BattleParameter.atkBuffBattle += buffRank;
                            isHit = true;
                        }
                        else
                        {
                            HitList.Add(false);
                            messageMiss = Localize.Get("BATTLE_BUFF_ATK_NO_UP");
                        }
                        break;
                    case StatusType.Defense:
                        if (RPGSceneManager.BattleManager.Party[i].BattleParameter.defBuffBattle < 2)
                        {
                            HitList.Add(true);
                            RPGSceneManager.BattleManager.Party[i].BattleParameter.defBuffBattle += buffRank;
                            isHit = true;
                        }
                        else
                        {
                            HitList.Add(false);
                            messageMiss = Localize.Get("BATTLE_BUFF_DEF_NO_UP");
                        }
                        break;
                    case StatusType.Agi:
                        if (RPGSceneManager.BattleManager.Party[i].BattleParameter.agiBuffBattle < 2)
                        {
                            HitList.Add(true);
                            RPGSceneManager.BattleManager.Party[i].BattleParameter.agiBuffBattle += buffRank;
                            isHit = true;
                        }
                        else
                        {
                            HitList.Add(false);
                            messageMiss = Localize.Get("BATTLE_BUFF_AGI_NO_UP");
                        }
                        break;
                    case StatusType.Luc:
                        if (RPGSceneManager.BattleManager.Party[i].BattleParameter.lucBuffBattle < 2)
                        {
                            HitList.Add(true);
                            RPGSceneManager.BattleManager.Party[i].BattleParameter.lucBuffBattle += buffRank;
                            isHit = true;
                        }
                        else
                        {
                            HitList.Add(false);
                            messageMiss = Localize.Get("BATTLE_BUFF_LUC_NO_UP");
                        }
                        break;
                    // Any other statusType adds no HitList entry for this member.
                    default:
                        break;
                }
            }
        }
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i] == false || HitList[i] == false)
                continue;
            GameObject effect = Instantiate(BattleEffect,
                RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition,
                Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
            effect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition;
            effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
            yield return new WaitForSeconds(0.2f / battleSpeed);
        }
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            // Misses are shown only for targeted members who were not buffed, and their displays
            // start together without being awaited.
            if (TargetList[i] == false || HitList[i])
                continue;
            RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.PlayerMiss(i, false));
        }
        if (isHit)
        {
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get(BattleMessageKey);
        }
        else
        {
            // If no one was buffed, the last recorded miss text is shown; this stays empty for a
            // statusType outside the four handled cases.
            RPGSceneManager.BattleSystem.SystemMessage = messageMiss;
        }
        yield return new WaitForSeconds(1.5f / battleSpeed);
        yield return null;
    }
    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
}
