/*
 * Lets a party member steal from an enemy in battle or from a human NPC on the field. BattleAction
 * stores the scene manager for MovePlayer, animates a leap at a random enemy and rolls success
 * through StatusAttack. On success it grants an item, or the enemy's money when no item comes back
 * or nine copies are already held, then disables further steals. FieldAction takes one random item
 * from an NPC not yet robbed, under the same nine-copy cap.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "Command/Thief")]
public class CommandThief : SpecialCommand
{
    /// <summary>
    /// Assigned in BattleAction before MovePlayer, which reads it.
    /// </summary>
    private RPGSceneManager rpgSceneManager;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        rpgSceneManager = RPGSceneManager;
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager battleManager = RPGSceneManager.BattleManager;
        int randomTarget = RPGSceneManager.BattleSystem.RandomTarget();
        string name = battleManager.Party[party].charaName;
        string enemyName = RPGSceneManager.BattleSystem.Encounter.Enemies[randomTarget].Name;

        RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_PARTY_ACTION8").Replace("{name}", name);

        AudioManager.PlaySE(commandSE);
        yield return MovePlayer(party, randomTarget);

        // The success roll happens even when stealing is disabled; its result is only used on the
        // enabled branch.
        bool isSuccess = battleManager.StatusAttack(battleManager.Party[party].BattleParameter,
            RPGSceneManager.BattleSystem.Encounter.Enemies[randomTarget].Data, Condition.ふつう);

        if (!RPGSceneManager.BattleSystem.IsEnableSteal) {
            //盗めない時
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_PARTY_ACTION7");
        }
        else if (isSuccess) {
            //盗めた
            Item dropItem = RPGSceneManager.BattleSystem.Encounter.Enemies[randomTarget].GetItem();

            if (dropItem != null) {
                // Nine or more held copies of the same item void it, so holding 9 of the item
                // turns the reward into the enemy's Money.
                if (battleManager.Items.Count(held => held == dropItem) >= 9) {
                    dropItem = null;
                }
            }

            // Also reached when GetItem returned null.
            if (dropItem == null) {
                int Money = RPGSceneManager.BattleSystem.Encounter.Enemies[randomTarget].Money;
                RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_PARTY_ACTION15").Replace("{item}", StringWidthConverter.ConvertToFullWidth(Money.ToString() + "G")).Replace("{enemy}", enemyName);
                battleManager.Money += Money;
            }
            else {
                RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_PARTY_ACTION15").Replace("{item}", dropItem.NameItem + "").Replace("{enemy}", enemyName);
                battleManager.Items.Add(dropItem);
            }
            // After a success this flag blocks later steals until something sets it again;
            // failures leave it on.
            RPGSceneManager.BattleSystem.IsEnableSteal = false;

        }
        else {
            //失敗
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_PARTY_ACTION9");
        }
        yield return new WaitForSeconds(1 / battleSpeed);
    }

    /// <summary>
    /// Same arc-and-return as a leap attack, but the arc bends around a point 5 units above the
    /// midpoint and no enemy hit animation plays; the Slerp t is scaled by 1.5 and clamped, so the
    /// arc completes early and the sprite waits at the target.
    /// </summary>
    private IEnumerator MovePlayer(int party, int enemy)
    {
        Transform playerTransform = rpgSceneManager.BattleSystem.BattleImageController.battlePlayerImages[party].transform;

        Vector3 defaultPos = playerTransform.position;
        Vector3 targetPos = rpgSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemy].transform.position + new Vector3(1, 0, 0);
        Vector3 centerPos = (defaultPos + targetPos) / 2 + new Vector3(0, 5.0f, 0);
        rpgSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerStopAction");

        // Step size is fixed from the first frame's delta time; at 60 fps and battleSpeed 1 it is
        // 0.05, so each leg runs 20 frames.
        float deltaT = 3 * Time.deltaTime * rpgSceneManager.BattleSystem.battleSpeed;
        int count = 0;

        while (count * deltaT < 1) {
            //楕円
            Vector3 relativeCenterPos = Vector3.Slerp(defaultPos - centerPos, targetPos - centerPos, count * deltaT * 1.5f);
            playerTransform.position = relativeCenterPos + centerPos;

            count++;
            yield return null;
        }

        playerTransform.position = targetPos;

        yield return new WaitForSeconds(0.2f / rpgSceneManager.BattleSystem.battleSpeed);

        // Negative x scale mirrors the sprite for the return run; scale goes back to 1 at the end.
        playerTransform.localScale = new Vector3(-1, 1, 1);

        rpgSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerDefault");

        count = 0;

        while (count * deltaT < 1) {
            //直線移動
            playerTransform.position = Vector3.Lerp(targetPos, defaultPos, count * deltaT);

            count++;
            yield return null;
        }

        playerTransform.position = defaultPos;
        playerTransform.localScale = new Vector3(1, 1, 1);
    }

    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        List<string> message = new List<string>();
        string name = RPGSceneManager.BattleManager.Party[party].CharaName;

        Vector3Int frontPos = RPGSceneManager.Player.Pos + RPGSceneManager.Player.PlayerDirection;
        Map.Mass frontMass = RPGSceneManager.ActiveMap.GetMassData(frontPos);
        NPC npc = frontMass.character as NPC;

        if (npc != null && !npc.IsNotHuman) {
            message.Add(Localize.Get("BATTLE_PARTY_ACTION10").Replace("{name}", name));
            // An NPC already robbed or holding no items gives the failure message and ends the
            // coroutine.
            if (npc.IsStolen == true || npc.Items.Count == 0) {
                message.Add(Localize.Get("BATTLE_PARTY_ACTION7"));
                yield return RPGSceneManager.MessageWindow.ShowMessage("", message, true);
                yield break;
            }
            Item item = npc.Items[Random.Range(0, npc.Items.Count)];

            // The nine-copy cap ends the action without marking the NPC robbed, so a later attempt
            // may draw a different item.
            if (RPGSceneManager.BattleManager.Items.Count(held => held == item) >= 9) {
                message.Add(Localize.Get("BATTLE_PARTY_ACTION9"));
                yield return RPGSceneManager.MessageWindow.ShowMessage("", message, true);
                yield break;
            }

            message.Add(Localize.Get("BATTLE_PARTY_ACTION6").Replace("{item}", item.NameItem));

            yield return RPGSceneManager.MessageWindow.ShowMessage("", message, true);
            // The item is added and the NPC marked only after the message finishes.
            RPGSceneManager.BattleManager.Items.Add(item);
            npc.IsStolen = true;
        }
        else if (npc != null && npc.IsEnableUseCommand(this)) {
            yield return npc.UseCommandNPC(this);
        }
        else {
            // Reached for tiles with no character, for characters that are not NPCs, and for
            // non-human NPCs that refuse this command.
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("BATTLE_PARTY_ACTION11"), null, true);
        }
    }
}
