/*
 * Party target picker that, with command memory on, reopens on the ally this member targeted last
 * time.
 */
using UnityEngine;

public class BattlePartyTargetMenuRoot : MenuRoot
{
    protected override void ResetIndex()
    {
        base.ResetIndex();

        if (GameManager.IsRememberCommand)
        {
            int party = RPGSceneManager.BattleSystem.NowInputtingParty;
            Index = RPGSceneManager.BattleManager.Party[party].PreInputCommand.TargetParty;
        }
    }
}
