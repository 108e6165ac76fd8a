/*
 * Raises one of a party member's six base stats by one point, from the field only. The serialized
 * statusNum picks the stat, each stat stops at 99, and a dead target is left unchanged. A
 * localized message built from the member's name and the stat's label reports either the increase
 * or the cap. The coroutine's last yield is a bool that is true only when a stat was raised.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单纯に数値を変化させます
/// </summary>
[CreateAssetMenuAttribute(menuName="Magic/StatusUp")]
public class StatusUp : Magic
{
    /// <summary>
    /// Selects the stat: 0 str, 1 vit, 2 agi, 3 iq, 4 pie, 5 luc; any other value changes nothing.
    /// </summary>
    [SerializeField] private int statusNum;
    
    /// <summary>
    /// Field is true and Battle is false, and BattleAction only yields null.
    /// </summary>
    public override bool Field => true;
    public override bool Battle => false;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        // The member at Party[target] has its BattleParameter changed in place.
        BattlePlayer player = RPGSceneManager.BattleManager.Party[target];
        // Stays empty when statusNum is outside 0 to 5, so the no-change message then shows a
        // blank {status}.
        string statusName = "";
        bool hitStatus = false;
        // A dead target's stats are left alone.
        if (!player.BattleParameter.Dead)
        switch (statusNum)
        {
            case 0:
                statusName = Localize.Get("STR");
                // The cap is 99: a value of 98 becomes 99 and reports success, while 99 stays 99
                // and reports no change.
                if (player.BattleParameter.str < 99)
                {
                    hitStatus = true;
                    player.BattleParameter.str += 1;
                }
                else
                {
                    hitStatus = false;
                }

                break;
            case 1:
                statusName = Localize.Get("VIT");
                if (player.BattleParameter.vit < 99)
                {
                    hitStatus = true;
                    player.BattleParameter.vit += 1;
                }
                else
                {
                    hitStatus = false;
                }

                break;
            case 2:
                statusName = Localize.Get("AGI");
                if (player.BattleParameter.agi < 99)
                {
                    hitStatus = true;
                    player.BattleParameter.agi += 1;
                }
                else
                {
                    hitStatus = false;
                }

                break;
            case 3:
                statusName = Localize.Get("IQ");
                if (player.BattleParameter.iq < 99)
                {
                    hitStatus = true;
                    player.BattleParameter.iq += 1;
                }
                else
                {
                    hitStatus = false;
                }

                break;
            case 4:
                statusName = Localize.Get("PIE");
                if (player.BattleParameter.pie < 99)
                {
                    hitStatus = true;
                    player.BattleParameter.pie += 1;
                }
                else
                {
                    hitStatus = false;
                }

                break;
            case 5:
                statusName = Localize.Get("LUC");
                if (player.BattleParameter.luc < 99)
                {
                    hitStatus = true;
                    player.BattleParameter.luc += 1;
                }
                else
                {
                    hitStatus = false;
                }
                break;
            // An unknown statusNum leaves hitStatus false and leads to the no-change message.
            default:
                break;
        }

        // A dead target yields false with no message.
        if (player.BattleParameter.Dead)
        {
            yield return false;
        }
        else if (hitStatus)
        {
            // The {name} and {status} placeholders in the localized text are filled with the
            // member's CharaName and the stat label.
            string message = Localize.Get("MESSAGE_STATUS_UP");
            message = message.Replace("{name}", player.CharaName)
                .Replace("{status}", statusName);
            
            // Success and no-change play different sound effects before the message box opens.
            AudioManager.PlayDecideLargeSE();
            // The message box is waited on before the result is yielded.
            yield return RPGSceneManager.MessageBox.Open(message);

            yield return true;
        }
        else
        {
            string message = Localize.Get("MESSAGE_STATUS_UP_NO");
            message = message.Replace("{name}", player.CharaName)
                .Replace("{status}", statusName);
            
            AudioManager.PlayDecideSE();
            yield return RPGSceneManager.MessageBox.Open(message);

            // Reached for a capped stat or an unknown statusNum.
            yield return false;
        }
        
    }
}
