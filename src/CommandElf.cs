/*
 * Runs a meditation command: in battle it casts a configured Magic on the caster with a chance
 * that halves after each success. On the field it triggers an event tile ahead of or under the
 * player that accepts this command, flashing in the serialized color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Command/Elf")]

public class CommandElf : SpecialCommand
{
    [SerializeField] private Color color;
    [SerializeField] private Magic magic;

    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        string cName = BattleManager.Party[party].charaName;

        RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_PARTY_ACTION13").Replace("{name}", cName);
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerMagic");

        // Random.Range with ints excludes the upper bound, so the success chance is 1 / MeisouNum;
        // a value of 1 always rolls 0 and succeeds.
        if (Random.Range(0, BattleManager.Party[party].BattleParameter.MeisouNum) == 0) {
            AudioManager.PlaySE(commandSE);

            yield return RPGSceneManager.BattleSystem.MagicFlash(color, false);

            // The caster is passed as both user and target of the magic.
            yield return magic.BattleAction(RPGSceneManager, party, party);

            // Doubling the divisor halves the next chance: 1, then 2, then 4 gives 100%, 50%, then
            // 25%.
            BattleManager.Party[party].BattleParameter.MeisouNum = BattleManager.Party[party].BattleParameter.MeisouNum * 2;
        }
        else {
            // On failure only the two timed messages play and MeisouNum is left unchanged.
            yield return new WaitForSeconds(1 / battleSpeed);
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_PARTY_ACTION14").Replace("{name}", cName);
            yield return new WaitForSeconds(1 / battleSpeed);
        }
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        List<string> message = new List<string>();
        string charaName = RPGSceneManager.BattleManager.Party[party].CharaName;

        message.Add(charaName + "は　めいそうを　はじめた！");

        Vector3Int frontPos = RPGSceneManager.Player.Pos + RPGSceneManager.Player.PlayerDirection;
        Map.Mass mass = RPGSceneManager.ActiveMap.GetMassData(frontPos);
        Map.Mass massOn = RPGSceneManager.ActiveMap.GetMassData(RPGSceneManager.Player.Pos);

        // The tile ahead is checked first; the player's own tile is only tried when the tile ahead
        // has no event accepting this command.
        if (mass.mapEventTile != null && mass.mapEventTile.IsEnableUseCommand(this)) {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", message, true);
            yield return RPGSceneManager.Flash.FlashMagic(color, RPGSceneManager.Player, true);
            yield return mass.mapEventTile.UseCommandTile(this, null);
        }
        else if (massOn.mapEventTile != null && massOn.mapEventTile.IsEnableUseCommand(this)) {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", message, true);
            yield return RPGSceneManager.Flash.FlashMagic(color, RPGSceneManager.Player, true);
            yield return massOn.mapEventTile.UseCommandTile(this, null);
        }
        else {
            message.Add("しかし　なにもおこらなかった…");
            yield return RPGSceneManager.MessageWindow.ShowMessage("", message, true);
        }
    }
}
