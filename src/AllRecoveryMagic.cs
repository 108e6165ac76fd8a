/*
 * Heals every living party member, either during battle or from the field menu. In battle it picks
 * the members who are present and not dead, plays an effect on each of their battle images, waits,
 * and then starts a PlayerRecover coroutine for each with a random amount between minRecover and
 * maxRecover. On the field it also skips members already at MaxHP, adds the random amount straight
 * to HP, and plays the effect on the menu's magic image. The field action yields a bool that tells
 * the caller whether anyone was healed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/AllRecovery")]

public class AllRecoveryMagic : Magic
{
    /// <summary>
    /// Upper bound passed to BattleManager.RandomInt for each member's heal.
    /// </summary>
    [SerializeField]
    private int maxRecover;
    /// <summary>
    /// Lower bound passed to BattleManager.RandomInt for each member's heal.
    /// </summary>
    [SerializeField]
    private int minRecover;
    public int MaxRecover => maxRecover;
    public int MinRecover => minRecover;
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;
        yield return base.BattleAction(RPGSceneManager, party, target);
        // One flag per Party slot. Empty slots and dead members are false, so indexes match Party
        // and battlePlayerImages.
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
            else
            {
                TargetList.Add(true);
            }
        }
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i] == false)
                continue;
            // The effect is created at the member's battle image position under the image
            // controller. The position is then set again as localPosition, because Instantiate
            // treats the position argument as a world position.
            GameObject effect = Instantiate(BattleEffect,
                RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition,
                Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
            effect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition;
            effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
            // Sound effects are switched off after the first effect is created, so only that first
            // effect is instantiated while they are enabled. The flag is restored after the loop.
            AudioManager.IsEnablePlaySE = false;
        }
        AudioManager.IsEnablePlaySE = true;
        yield return new WaitForSeconds(0.5f / battleSpeed);
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i] == false)
                continue;
            // Each recover coroutine runs on BattleSystem without being awaited. The yield return
            // null spaces their start by one frame each.
            RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.PlayerRecover(i, BattleManager.RandomInt(minRecover, maxRecover)));
            yield return null;
        }
        RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MAGIC_MESSAGE_RECOVER_ALL");
        yield return new WaitForSeconds(1.2f / battleSpeed);
        yield return null;
    }
    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        // The initial true is overwritten before it is read. isHit ends up true only if at least
        // one member is alive and below MaxHP.
        bool isHit = true;
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;
        List<bool> TargetList = new List<bool>();
        isHit = false;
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
            else if (BattleManager.Party[i].BattleParameter.HP == BattleManager.Party[i].BattleParameter.MaxHP)
            {
                TargetList.Add(false);
            }
            else
            {
                TargetList.Add(true);
                isHit = true;
            }
        }
        if (isHit)
        {
            for (int i = 0; i < BattleManager.Party.Length; i++)
            {
                if (TargetList[i] == false)
                    continue;
                // Adds the random amount directly to HP, with no clamp to MaxHP here.
                BattleManager.Party[i].BattleParameter.HP += BattleManager.RandomInt(minRecover, maxRecover);

                GameObject effect = Instantiate(BattleEffect,
                    RPGSceneManager.MainMenu.MagicImage.battlePlayerImages[i].gameObject.transform.localPosition,
                    Quaternion.identity, RPGSceneManager.MainMenu.MagicImage.transform);
                effect.gameObject.transform.localPosition = RPGSceneManager.MainMenu.MagicImage.battlePlayerImages[i].gameObject.transform.localPosition;
                effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
                AudioManager.IsEnablePlaySE = false;
            }
            AudioManager.IsEnablePlaySE = true;
        }
        // Yields the result for the caller, which receives false when no one was eligible and
        // nothing changed.
        yield return isHit;
    }
}
