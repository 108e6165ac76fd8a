/*
 * Revives every party member whose condition is Condition.し during battle, as a single cast. It
 * first records which slots qualify and plays an effect on each. After a short pause it sets each
 * one to Condition.ふつう and starts a recovery to full MaxHP. It then shows either the spell's
 * battle message or a fixed fallback message and refreshes the status and condition displays.
 * Field use does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Magic/MiracleList/AllReborn")]
public class AllRebornMagic : Magic
{
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        // Waits out the base action's single frame before any targets are chosen.
        yield return base.BattleAction(RPGSceneManager, party, target);

        // Built before any condition changes so the later loops act on the same slots; empty
        // (null) slots are marked false.
        List<bool> TargetList = new List<bool>();
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if(BattleManager.Party[i] == null)
            {
                TargetList.Add(false);
            }
            else if (BattleManager.Party[i].BattleParameter.Condition == Condition.し)
            {
                TargetList.Add(true);
            }
            else
            {
                TargetList.Add(false);
            }
        }

        // Becomes true once at least one slot qualifies, and picks which message is shown at the
        // end.
        bool message = false;
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i])
            {
                GameObject effect = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
                effect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition;
                effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
                // Turned off after the first effect is created and stays off for the rest of the
                // loop; the reset after the loop turns it back on whether or not any target was
                // found.
                AudioManager.IsEnablePlaySE = false;
                message = true;
            }
        }
        AudioManager.IsEnablePlaySE = true;

        // With battleSpeed 2 this pause is 0.25 seconds; every wait here scales the same way.
        yield return new WaitForSeconds(0.5f / battleSpeed);
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i])
            {
                BattleManager.Party[i].BattleParameter.Condition = Condition.ふつう;
                // Each recovery runs as its own coroutine on BattleSystem, so they overlap. The
                // yield below starts them one frame apart, and this method does not wait for them
                // to finish.
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.PlayerRecover(i, BattleManager.Party[i].BattleParameter.MaxHP));
                yield return null;
            }
        }

        if (message)
        {
            RPGSceneManager.BattleSystem.SystemMessage = battleMessage;
        }
        else
        {
            RPGSceneManager.BattleSystem.SystemMessage = "しかし\u3000なにも\u3000おこらなかった";
        }

        // The 1.5 / battleSpeed wait gives the overlapping recoveries time before the status
        // window and condition displays are redrawn.
        yield return new WaitForSeconds(1.5f / battleSpeed);
        RPGSceneManager.BattleSystem.RefreshBattleStatusWindow();
        RPGSceneManager.BattleSystem.RefreshCondition();

        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
}
