/*
 * Cures this asset's Condition on one party member, in battle and in the field. In battle, a
 * target whose condition is し is swapped for the caster, and the chosen member is only cured if
 * their condition matches exactly; otherwise a fixed message appears. In the field, the target
 * must have the matching condition, which is reset to ふつう before the effect plays on the main
 * menu's magic image. The field coroutine ends by yielding whether the cure happened.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 対象のステータス異常を回復します
/// </summary>
[CreateAssetMenu(menuName="Magic/StatusRecoveryMagic")]
public class StatusRecoveryMagic : Magic
{
    /// <summary>
    /// The only condition this spell clears, compared by exact equality.
    /// </summary>
    [SerializeField]private Condition Condition;
    
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
            float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
            var BattleManager = RPGSceneManager.BattleManager;

		yield return base.BattleAction(RPGSceneManager, party, target);

		int targetNumber = target;
		
		// Example: if this spell cures せきか and the target is し, the caster's own condition is
		// tested instead, so nothing happens unless the caster has せきか.
		if (BattleManager.Party[target].BattleParameter.Condition == Condition.し)
		{
			targetNumber = party;
		}

		if (BattleManager.Party[targetNumber].BattleParameter.Condition == Condition)
		{
			GameObject g = Instantiate(BattleEffect,
				RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[targetNumber].gameObject
					.transform.localPosition,
				Quaternion.identity,
				RPGSceneManager.BattleSystem.BattleImageController.transform);
			g.gameObject.transform.localPosition =
				RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[targetNumber].gameObject
					.transform
					.localPosition;
			g.GetComponent<Animator>().SetFloat("speed", battleSpeed);
			// The message is the member's charaName followed directly by battleMessage.
			RPGSceneManager.BattleSystem.SystemMessage =
				RPGSceneManager.BattleManager.Party[targetNumber].charaName + battleMessage;
			BattleManager.Party[targetNumber].BattleParameter.Condition = Condition.ふつう;
		}
		else
		{
			// Shown when the chosen member lacks the matching condition, including when the caster
			// was substituted.
			RPGSceneManager.BattleSystem.SystemMessage =
				"しかし\u3000なにも\u3000おこらなかった！";
		}

		// Both branches wait 1.5 seconds scaled by battleSpeed before the status window and
		// condition display refresh.
		yield return new WaitForSeconds(1.5f / battleSpeed);
		RPGSceneManager.BattleSystem.RefreshBattleStatusWindow();
		RPGSceneManager.BattleSystem.RefreshCondition();
		yield return null;
	}

	public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
	{
		bool usable = true;
	    float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
	    var BattleManager = RPGSceneManager.BattleManager;
	    int targetNumber = target;

	    // Unlike the battle path, the field check has no し redirect; a mismatch simply refuses the
	    // cast.
	    if (BattleManager.Party[targetNumber].BattleParameter.Condition !=
	        Condition)
	    {
		    usable = false;
	    }
	    else
	    {
		    BattleManager.Party[targetNumber].BattleParameter.Condition =
			    Condition.ふつう;
		    
		    GameObject g = Instantiate(BattleEffect,
			    RPGSceneManager.MainMenu.MagicImage.battlePlayerImages[targetNumber].gameObject
				    .transform.localPosition,
			    Quaternion.identity,
			    RPGSceneManager.MainMenu.MagicImage.transform);
		    g.gameObject.transform.localPosition =
			    RPGSceneManager.MainMenu.MagicImage.battlePlayerImages[targetNumber].gameObject
				    .transform
				    .localPosition;
		    g.GetComponent<Animator>().SetFloat("speed", battleSpeed);
		    usable = true;
	    }

	    // False when the condition did not match, true after it was cleared.
	    yield return usable;
    }
}
