/*
 * Heals the caster by a random amount between minRecover and maxRecover, in battle and in the
 * field; the target argument is ignored and the caster's party index is used instead. In battle it
 * plays the effect, shows the caster's name with the battle message, waits waitTime / battleSpeed
 * and awaits PlayerRecover. In the field it yields false for a caster who is Dead or already at
 * MaxHP; otherwise it adds the amount to HP and yields true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Magic/SelfRecovery")]
public class SelfRecoveryMagic : Magic
{
    [SerializeField] private int maxRecover;
    [SerializeField] private int minRecover;


    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        yield return base.BattleAction(RPGSceneManager, party, target);

        int targetNumber = party;

        // The amount comes from BattleManager.RandomInt with the two serialized bounds.
        int recover = BattleManager.RandomInt(minRecover, maxRecover);

        GameObject fab = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[targetNumber].gameObject.transform.localPosition, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
        fab.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[targetNumber].gameObject.transform.localPosition;
        fab.GetComponent<Animator>().SetFloat("speed", battleSpeed);

        RPGSceneManager.BattleSystem.SystemMessage = RPGSceneManager.BattleManager.Party[targetNumber].charaName + battleMessage;
        // waitTime comes from the Magic asset; with waitTime 1 and battleSpeed 2 the pause is 0.5
        // seconds.
        yield return new WaitForSeconds(waitTime / battleSpeed);
        yield return RPGSceneManager.BattleSystem.PlayerRecover(targetNumber, recover);

        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        bool result = true;
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        int targetNumber = party;

        // The caster must be alive and below MaxHP for the spell to count as used.
        if(BattleManager.Party[targetNumber].BattleParameter.Dead || BattleManager.Party[targetNumber].BattleParameter.HP == BattleManager.Party[targetNumber].BattleParameter.MaxHP)
        {
            result = false;
        }
        else
        {
            int recover = BattleManager.RandomInt(minRecover, maxRecover);
            // Added with no MaxHP check in this method, so whether HP can exceed MaxHP depends on
            // the HP setter; HP 30 of 40 plus 15 assigns 45.
            BattleManager.Party[targetNumber].BattleParameter.HP += recover;

            GameObject fab = Instantiate(BattleEffect, RPGSceneManager.MainMenu.MagicImage.battlePlayerImages[targetNumber].gameObject.transform.localPosition, Quaternion.identity, RPGSceneManager.MainMenu.MagicImage.transform);
            fab.gameObject.transform.localPosition = RPGSceneManager.MainMenu.MagicImage.battlePlayerImages[targetNumber].gameObject.transform.localPosition;
            fab.GetComponent<Animator>().SetFloat("speed", battleSpeed);

            result = true;
        }

        yield return result;
    }
}
