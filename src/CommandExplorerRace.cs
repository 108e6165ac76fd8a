/*
 * Forces an encounter on the field; in battle its work happens in PreBattleAction, which sets the
 * member's IsMamonoyobi flag and plays a cast animation and sound, while BattleAction does
 * nothing.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Command/Mamonoyobi")]
public class CommandExplorerRace : SpecialCommand
{
    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager battleManager = RPGSceneManager.BattleManager;

        string charaName = battleManager.Party[party].charaName;
        RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_PARTY_ACTION12").Replace("{name}", charaName);
        // The flag is set before any wait, so it is in place while the animation still plays.
        battleManager.Party[party].BattleParameter.IsMamonoyobi = true;
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerMagic");
        yield return new WaitForSeconds(0.2f / battleSpeed);
        AudioManager.PlaySE(commandSE);
        yield return new WaitForSeconds(1.2f / battleSpeed);
    }

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        yield return RPGSceneManager.Player.EncountForce();
    }
}
