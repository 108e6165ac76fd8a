/*
 * Raises one battle stat of a party member by a configured rank during battle, and does nothing on
 * the field. BattleAction first runs the base Magic action, then picks the member and adds the
 * rank if that stat's counter is still below 2. On success it spawns the effect over that member's
 * image and shows the spell's message. Otherwise it shows the refusal text for that stat and
 * starts the miss animation. The closing wait is divided by battle speed, so faster settings
 * shorten it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/BuffSingle")]
public class BuffMagic : Magic
{
    /// <summary>
    /// Chooses which of the four per-battle buff counters the switch changes; any other value
    /// leaves isBuff false.
    /// </summary>
    [SerializeField]
    StatusType statusType = default;

    /// <summary>
    /// Added to the chosen counter on success. The cap test happens before adding, so a counter at
    /// 1 with a rank of 1 reaches 2, and the next cast is refused.
    /// </summary>
    [SerializeField]
    int buffRank = default;
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        // Read once before any yield, so every wait in this run uses the speed in effect when the
        // spell started.
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;
        // The base action runs to completion before any stat changes.
        yield return base.BattleAction(RPGSceneManager, party, target);
        int number = target;
        // A dead target is swapped for the caster at index party, so the buff never lands on a
        // dead member. The same index then decides the effect position and the name in the
        // message.
        if (BattleManager.Party[target].BattleParameter.Dead)
        {
            number = party;
        }
        var isBuff = false;
        string messageMiss = "";
        switch (statusType)
        {
            case StatusType.Attack:
                if (RPGSceneManager.BattleManager.Party[number].BattleParameter.atkBuffBattle < 2)
                {
                    RPGSceneManager.BattleManager.Party[number].BattleParameter.atkBuffBattle += buffRank;
                    isBuff = true;
                }
                else
                {
                    messageMiss = Localize.Get("BATTLE_BUFF_ATK_NO_UP");
                    isBuff = false;
                }
                break;
            case StatusType.Defense:
                if (RPGSceneManager.BattleManager.Party[number].BattleParameter.defBuffBattle < 2)
                {
                    RPGSceneManager.BattleManager.Party[number].BattleParameter.defBuffBattle += buffRank;
                    isBuff = true;
                }
                else
                {
                    messageMiss = Localize.Get("BATTLE_BUFF_DEF_NO_UP");
                    isBuff = false;
                }
                break;
            case StatusType.Agi:
                if (RPGSceneManager.BattleManager.Party[number].BattleParameter.agiBuffBattle < 2)
                {
                    RPGSceneManager.BattleManager.Party[number].BattleParameter.agiBuffBattle += buffRank;
                    isBuff = true;
                }
                else
                {
                    messageMiss = Localize.Get("BATTLE_BUFF_AGI_NO_UP");
                    isBuff = false;
                }
                break;
            case StatusType.Luc:
                if (RPGSceneManager.BattleManager.Party[number].BattleParameter.lucBuffBattle < 2)
                {
                    RPGSceneManager.BattleManager.Party[number].BattleParameter.lucBuffBattle += buffRank;
                    isBuff = true;
                }
                else
                {
                    messageMiss = Localize.Get("BATTLE_BUFF_LUC_NO_UP");
                    isBuff = false;
                }
                break;
        }

        if (isBuff)
        {
            // The effect is parented to the player image controller. Its localPosition is set
            // again on the next line so it sits at the member image's local coordinates within
            // that parent.
            GameObject effect = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[number].gameObject.transform.localPosition, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
            effect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[number].gameObject.transform.localPosition;
            effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
            // {name} in the localized message becomes the buffed member's name.
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get(BattleMessageKey).Replace("{name}", RPGSceneManager.BattleManager.Party[number].charaName);
        }
        else
        {
            RPGSceneManager.BattleSystem.SystemMessage = messageMiss;
            // The miss animation runs on BattleSystem as its own coroutine and is not awaited, so
            // it overlaps the wait below.
            RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.PlayerMiss(number));
        }

        // At speed 2 this waits 0.75 seconds.
        yield return new WaitForSeconds(1.5f / battleSpeed);
        yield return null;
    }

    /// <summary>
    /// Field casting has no effect: the coroutine yields one null and ends.
    /// </summary>
    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

}
