/*
 * Restores one point to each MP slot of a party member. BattleAction runs the base Magic action
 * first, redirects from a dead target to the first living member, plays an effect and raises slots
 * below MaxMPHosei. FieldAction raises slots that differ from MaxMP and yields a bool the caller
 * can read to learn whether anything was restored.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/CureMagicPower")]
public class CureMagicPower : Magic
{
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager battleManager = RPGSceneManager.BattleManager;

        yield return base.BattleAction(RPGSceneManager, party, target);
        int targetNumber = target;

        // The scan goes through party slots in order, skipping null and dead ones; if nobody is
        // alive, targetNumber stays on the dead target.
        if (battleManager.Party[target].BattleParameter.Dead) {
            for (int i = 0; i < battleManager.Party.Length; i++) {
                if (battleManager.Party[i] != null) {
                    if (!battleManager.Party[i].BattleParameter.Dead) {
                        targetNumber = i;
                        break;
                    }
                }
            }
        }
        RPGSceneManager.BattleSystem.SystemMessage = "ＭＰが　すこし　かいふくした！";

        GameObject ob = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[targetNumber].gameObject.transform.localPosition,
           Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
        ob.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[targetNumber].gameObject.transform.localPosition;
        ob.GetComponent<Animator>().SetFloat("speed", battleSpeed);

        yield return new WaitForSeconds(1.5f / battleSpeed);

        // Each slot below its MaxMPHosei cap rises by one, e.g. MP [3, 5] with caps [5, 5] becomes
        // [4, 5].
        for (int i = 0; i < battleManager.Party[targetNumber].BattleParameter.MP.Length; i++) {
            if (battleManager.Party[targetNumber].BattleParameter.MP[i] < battleManager.Party[targetNumber].BattleParameter.MaxMPHosei[i]) {
                battleManager.Party[targetNumber].BattleParameter.MP[i]++;
            }
        }

        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        bool result = true;
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager battleManager = RPGSceneManager.BattleManager;

        int targetNumber = target;

        bool AllMPMax = true;
        // AllMPMax stays true only if every slot equals MaxMP; any difference marks the target as
        // healable.
        for (int i = 0; i < battleManager.Party[targetNumber].BattleParameter.MP.Length; i++) {
            if (battleManager.Party[targetNumber].BattleParameter.MP[i] != battleManager.Party[targetNumber].BattleParameter.MaxMP[i]) {
                AllMPMax = false;
            }
        }

        // The non-short-circuit | evaluates both operands; a dead target or full MP yields false
        // without touching MP or playing an effect.
        if (battleManager.Party[targetNumber].BattleParameter.Dead | AllMPMax) {
            result = false;
        }
        else {
            //対象にMPの最大値より小さいなら回復
            for (int i = 0; i < battleManager.Party[targetNumber].BattleParameter.MP.Length; i++) {
                if (battleManager.Party[targetNumber].BattleParameter.MP[i] != battleManager.Party[targetNumber].BattleParameter.MaxMP[i]) {
                    battleManager.Party[targetNumber].BattleParameter.MP[i]++;
                }
            }
            //MPが最大値より小さくて（１個でも回復)回復できる人がいる
            GameObject ob = Instantiate(BattleEffect, RPGSceneManager.MainMenu.MagicImage.battlePlayerImages[targetNumber].gameObject.transform.localPosition,
            Quaternion.identity, RPGSceneManager.MainMenu.MagicImage.transform);
            // The effect is parented to the main menu's MagicImage, not the battle image
            // controller.
            ob.gameObject.transform.localPosition = RPGSceneManager.MainMenu.MagicImage.battlePlayerImages[targetNumber].gameObject.transform.localPosition;
            ob.GetComponent<Animator>().SetFloat("speed", battleSpeed);
            result = true;
        }
        // The final yielded bool is the result; nothing waits before it, so the MP change is
        // already applied when the caller reads it.
        yield return result;
    }
}
