/*
 * Heals one party member, in battle through the battle system and in the field by changing HP
 * directly. In battle, a dead target is swapped for the first living party member, a random amount
 * is rolled, the effect is shown on that member's battle image and PlayerRecover receives the
 * heal. In the field, a dead or full-HP member is refused; otherwise the roll is added to HP and
 * the effect plays on the main menu's magic image. The field coroutine ends by yielding whether
 * the spell took effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 味方単体を回復します
/// </summary>
[CreateAssetMenuAttribute(menuName="Magic/SingleRecovery")]
public class SingleRecoveryMagic : Magic
{
    /// <summary>
    /// Bounds passed to RandomInt for each heal roll.
    /// </summary>
    [SerializeField] private int maxRecover;
    [SerializeField] private int minRecover;

    /// <summary>
    /// 最大回復量
    /// </summary>
    public int MaxRecover=>maxRecover;
    
    /// <summary>
    /// 最小回復量
    /// </summary>
    public int MinRecover=>minRecover;
	
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
        {
            float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
            var BattleManager = RPGSceneManager.BattleManager;

		yield return base.BattleAction(RPGSceneManager, party, target);

        int targetNumber = target;

        // If no living member is found, targetNumber keeps the original dead target.
        if (BattleManager.Party[target].BattleParameter.Dead)
		{
		    for (int i = 0; i < BattleManager.Party.Length; i++)
		    {
		        // Null slots are skipped, so the redirect lands on the lowest-index member that
		        // exists and is alive.
		        if (BattleManager.Party[i] != null && !BattleManager.Party[i].BattleParameter.Dead)
		        {
		            targetNumber = i;
		            break;
		        }
		    }
		}
		
		int recover = BattleManager.RandomInt(minRecover, maxRecover);

		// Instantiate places the effect in world space; the next line moves it to the member
		// image's local position under the image controller.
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
		// The message is the member's charaName followed directly by battleMessage, with no
		// placeholder.
		RPGSceneManager.BattleSystem.SystemMessage =
			RPGSceneManager.BattleManager.Party[targetNumber].charaName + battleMessage;
		yield return new WaitForSeconds(waitTime / battleSpeed);
		// The rolled amount goes to PlayerRecover, which applies it in battle.
		yield return RPGSceneManager.BattleSystem.PlayerRecover(targetNumber,
			recover);
		yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
	    bool usable = true;
	    float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
	    var BattleManager = RPGSceneManager.BattleManager;
	    int targetNumber = target;

	    // Both checks look at the chosen target only; unlike the battle path, there is no redirect
	    // to another member.
	    if (BattleManager.Party[targetNumber].BattleParameter.Dead ||
	        BattleManager.Party[targetNumber].BattleParameter.HP == BattleManager.Party[targetNumber].BattleParameter.MaxHP)
	    {
		    usable = false;
	    }
	    else
	    {
		    int recover = BattleManager.RandomInt(minRecover, maxRecover);
		    // HP is changed before the effect is created, so the heal is already applied when the
		    // animation starts.
		    BattleManager.Party[targetNumber].BattleParameter.HP += recover;
		    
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

	    // False when the target was dead or already at MaxHP, true after a heal.
	    yield return usable;
    }
}
