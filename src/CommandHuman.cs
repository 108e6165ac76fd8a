/*
 * Defines a command that makes the user defend. In battle, its pre-battle phase adds two turns of
 * defence buff and plays a stop animation, and its main battle phase only waits one frame. On the
 * field, it shows a message and then flags the active map as defended.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Command/Human")]
public class CommandHuman : SpecialCommand
{
    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager battleManager = RPGSceneManager.BattleManager;
        string charaName = battleManager.Party[party].charaName;
        RPGSceneManager.BattleSystem.SystemMessage = charaName + "は　みをまもっている！";

        // Adds to any remaining buff turns instead of replacing them.
        battleManager.Party[party].BattleParameter.defBuffTurn += 2;
        battleManager.Party[party].BattleParameter.IsDefense = true;

        AudioManager.PlaySE(commandSE);

        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerStopAction");
        yield return new WaitForSeconds(1f / battleSpeed);
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerDefault");
        yield break;
    }

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        string charaName = RPGSceneManager.BattleManager.Party[party].CharaName;
        yield return RPGSceneManager.MessageWindow.ShowMessage(charaName + "は　みをまもった！", null, true, false);
        // The flag is set only after the message coroutine has finished.
        RPGSceneManager.ActiveMap.IsDeffence = true;
        yield break;
    }
}
