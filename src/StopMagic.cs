/*
 * In battle, flags the party member at target as active during time stop, sets the battle system's
 * TimeStop to 4, shows battleMessage and pauses the background music; outside battle it does
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 時間を止める
/// </summary>
[CreateAssetMenuAttribute(menuName="Magic/StopMagic")]
public class StopMagic : Magic
{
    [SerializeField]private Condition Condition;
	
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
        {
            float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
            var BattleManager = RPGSceneManager.BattleManager;

		yield return base.BattleAction(RPGSceneManager, party, target);

		BattleManager.Party[target].BattleParameter.IsActiveInTimeStop = true;
		RPGSceneManager.BattleSystem.TimeStop = 4;
		RPGSceneManager.BattleSystem.SystemMessage =
			battleMessage;
		// The music is paused here, and nothing in this class resumes it.
		AudioManager.PauseBgm();
		// The wait is scaled by battleSpeed like the other battle delays.
		yield return new WaitForSeconds(1.0f / battleSpeed);
		yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
	    yield return null;
    }
}
