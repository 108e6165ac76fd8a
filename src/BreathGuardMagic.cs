/*
 * Gives breath protection to every party member who is present, alive and not yet guarded during a
 * battle. It plays an effect on each one with a short stagger, sets their BreathGurad flag, and
 * shows the spell's message if anyone was affected. Otherwise it shows a fixed text saying nothing
 * happened. The field action does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/BreathGuard")]
public class BreathGuardMagic : Magic
{
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;
        yield return base.BattleAction(RPGSceneManager, party, target);
        List<bool> TargetList = new List<bool>();
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (BattleManager.Party[i] == null)
            {
                TargetList.Add(false);
                continue;
            }
            else if (BattleManager.Party[i].BattleParameter.Dead)
            {
                TargetList.Add(false);
            }
            else if (BattleManager.Party[i].BattleParameter.BreathGurad)
            {
                TargetList.Add(false);
            }
            else
            {
                TargetList.Add(true);
            }
        }
        // Becomes true once at least one member has received the guard, and it selects which
        // message is shown.
        bool message = false;
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i] == false)
                continue;
            GameObject effect = Instantiate(BattleEffect,
                RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition,
                Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
            effect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition;
            effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
            BattleManager.Party[i].BattleParameter.BreathGurad = true;
            message = true;
            // Staggers the effects by 0.2 seconds, scaled by battleSpeed, between members.
            yield return new WaitForSeconds(0.2f / battleSpeed);
        }
        if (message)
        {
            RPGSceneManager.BattleSystem.SystemMessage = battleMessage;
        }
        else
        {
            RPGSceneManager.BattleSystem.SystemMessage = "しかし　なにも　おこらなかった";
        }
        yield return new WaitForSeconds(1.5f / battleSpeed);
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
}
