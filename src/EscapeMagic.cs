/*
 * Ends the battle as a successful run when cast in battle, or leaves a dungeon when cast on the
 * field. In battle it starts two waves over the party images, one of effects and one of hide
 * animations, as independent coroutines on BattleSystem. It then waits three seconds, scaled by
 * battle speed, marks the battle as run and closes it. On the field it hands the menu a coroutine
 * that later shows a message and clears the dungeon flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Magic/Escape")]
public class EscapeMagic : Magic
{
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;
        yield return base.BattleAction(RPGSceneManager, party, target);
        yield return new WaitForSeconds(0.5f / battleSpeed);
        // Not awaited; it runs alongside the hide wave, which starts 0.4 seconds later.
        RPGSceneManager.BattleSystem.StartCoroutine(AnimationCo(RPGSceneManager));
        yield return new WaitForSeconds(0.4f / battleSpeed);
        RPGSceneManager.BattleSystem.StartCoroutine(PlayerHideCo(RPGSceneManager));
        // Both waves have to finish within this wait, because CloseBattle is called without
        // waiting for them.
        yield return new WaitForSeconds(3f / battleSpeed);
        // IsRun is set before CloseBattle, so closing sees the battle as escaped.
        RPGSceneManager.BattleSystem.IsRun = true;
        RPGSceneManager.BattleSystem.CloseBattle();
    }

    IEnumerator AnimationCo(RPGSceneManager RPGSceneManager)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;
        // Empty party slots are skipped, and only filled slots add the 0.2 second stagger.
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (BattleManager.Party[i] != null)
            {
                GameObject effect = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
                effect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition;
                effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
                yield return new WaitForSeconds(0.2f / battleSpeed);
            }
        }
    }
    IEnumerator PlayerHideCo(RPGSceneManager RPGSceneManager)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (BattleManager.Party[i] != null)
            {
                // Plays the PlayerHide animation on each filled slot's image, in slot order.
                RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(i, "PlayerHide");

                yield return new WaitForSeconds(0.2f / battleSpeed);
            }
        }
    }
    /// <summary>
    /// Usable only in a dungeon: it yields true after queueing the exit routine for the menu to
    /// run, and false elsewhere, telling the caller whether the spell was used.
    /// </summary>
    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        if (RPGSceneManager.InDungeon)
        {
            // Stored rather than started here; the menu runs it later.
            RPGSceneManager.EndMenuCoroutine = EndMenuCoroutine(RPGSceneManager);
            yield return true;
        }
        else
            yield return false;
    }

    private IEnumerator EndMenuCoroutine(RPGSceneManager RPGSceneManager)
    {
        // A fixed 0.3 seconds, not scaled by battle speed.
        yield return new WaitForSeconds(0.3f);
        yield return RPGSceneManager.MessageWindow.ShowMessage($"ダンジョンから　だっしゅつ！");
        // The dungeon flag is cleared only after the message has finished.
        RPGSceneManager.InDungeon = false;
    }
}
