/*
 * Defines the paladin's special command. In battle it flashes and runs a configured magic on the
 * chosen target, then waits so the result stays on screen. On the field it checks an event tile in
 * front, then an event tile under the player, then an NPC in front, and acts on the first that
 * accepts the command. If none accepts, it shows the no-effect message.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

// パラディン
[CreateAssetMenu(menuName = "Command/Paladin")]
public class CommandPaladin : SpecialCommand
{
    [SerializeField]
    private Color color; // フラッシュ色
    [SerializeField]
    private Magic magic;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        string CharaName = RPGSceneManager.BattleManager.Party[party].charaName;
        RPGSceneManager.BattleSystem.SystemMessage = CharaName + "は　いのりをささげた！";
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerMagic");
        AudioManager.PlaySE(commandSE);
        // The flash finishes before the magic runs, and the wait after the magic is scaled by
        // battleSpeed.
        yield return RPGSceneManager.BattleSystem.MagicFlash(color);
        yield return magic.BattleAction(RPGSceneManager, party, target);
        yield return new WaitForSeconds(1.5f / battleSpeed);
        yield return null;
    }

    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        List<string> messageList = new List<string>();
        string partyCharaName = RPGSceneManager.BattleManager.Party[party].CharaName;
        messageList.Add(partyCharaName + "は　いのりを　ささげた！");
        Vector3Int PlayerOnPos = RPGSceneManager.Player.Pos;
        Vector3Int PlayerDirectionPos = RPGSceneManager.Player.Pos + RPGSceneManager.Player.PlayerDirection;
        Map.Mass frontMass = RPGSceneManager.ActiveMap.GetMassData(PlayerDirectionPos);
        Map.Mass onMass = RPGSceneManager.ActiveMap.GetMassData(PlayerOnPos);
        // The cast yields null when the front square has no character or one that is not an NPC,
        // which skips the NPC branch.
        NPC npc = frontMass.character as NPC;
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
            messageList.Add("しかし　なにもおこらなかった…");
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
        }
    }
}
