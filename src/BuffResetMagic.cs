/*
 * Clears the per-battle and per-turn buffs through BattleSystem. It first shows an effect centred
 * over the enemy area and the spell's message. Field use does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Magic/BuffReset")]
public class BuffResetMagic : Magic
{
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        yield return base.BattleAction(RPGSceneManager, party, target);

        GameObject effect = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.EnemyImageController.transform);
        // A fixed spot above the enemy row, not tied to any enemy's position.
        effect.gameObject.transform.localPosition = new Vector3(0, 2.25f, 0);
        effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
        yield return new WaitForSeconds(0.5f / battleSpeed);
        RPGSceneManager.BattleSystem.SystemMessage = battleMessage;
        // Buffs are reset only after the message has been shown for waitTime scaled by battle
        // speed.
        yield return new WaitForSeconds(waitTime / battleSpeed);
        RPGSceneManager.BattleSystem.ResetBuffBattle();
        RPGSceneManager.BattleSystem.ResetBuffTurn();

        yield return new WaitForSeconds(1f / battleSpeed);
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
}
