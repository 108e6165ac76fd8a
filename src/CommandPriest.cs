/*
 * Defines the priest's special command, which follows the same pattern as the paladin with its own
 * message. In battle it flashes, then runs a configured magic on the caller's target, with no
 * extra wait afterwards. On the field it tries the tile in front, the tile underfoot and then an
 * NPC in front, using the first that accepts the command.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

// 僧侶
[CreateAssetMenu(menuName = "Command/Priest")]
public class CommandPriest : SpecialCommand
{
    [SerializeField]
    private Color color; // フラッシュ色
    [SerializeField]
    private Magic magic;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        string charaName = RPGSceneManager.BattleManager.Party[party].charaName;
        RPGSceneManager.BattleSystem.SystemMessage = charaName + "は　ふしぎな　おまじないをした！";
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerMagic");
        AudioManager.PlaySE(commandSE);
        // The serialized colour is used here, and the field flash shares it.
        yield return RPGSceneManager.BattleSystem.MagicFlash(color);
        yield return magic.BattleAction(RPGSceneManager, party, target);
    }

    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        List<string> messageList = new List<string>();
        string partyCharaName = RPGSceneManager.BattleManager.Party[party].CharaName;
        messageList.Add(partyCharaName + "は　ふしぎな　おまじないをした！");
        Vector3Int PlayerOnPos = RPGSceneManager.Player.Pos;
        Vector3Int PlayerDirectionPos = RPGSceneManager.Player.Pos + RPGSceneManager.Player.PlayerDirection;
        Map.Mass frontMass = RPGSceneManager.ActiveMap.GetMassData(PlayerDirectionPos);
        Map.Mass onMass = RPGSceneManager.ActiveMap.GetMassData(PlayerOnPos);
        NPC npc = frontMass.character as NPC;
        // Each accepted branch shows the message, flashes over the player and then hands control
        // to the tile or NPC, waiting for it to finish.
        if (frontMass.mapEventTile != null && frontMass.mapEventTile.IsEnableUseCommand(this))
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
            yield return RPGSceneManager.Flash.FlashMagic(color, RPGSceneManager.Player, true);
            yield return frontMass.mapEventTile.UseCommandTile(this);
        }
        else if (onMass.mapEventTile != null && onMass.mapEventTile.IsEnableUseCommand(this))
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
            yield return RPGSceneManager.Flash.FlashMagic(color, RPGSceneManager.Player, true);
            yield return onMass.mapEventTile.UseCommandTile(this);
        }
        else if (npc != null && npc.IsEnableUseCommand(this))
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
            yield return RPGSceneManager.Flash.FlashMagic(color, RPGSceneManager.Player, true);
            yield return npc.UseCommandNPC(this);
        }
        else
        {
            // Reached only when nothing in front, underfoot or as an NPC in front accepts the
            // command.
            messageList.Add("しかし　なにもおこらなかった…");
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
        }
    }
}
