/*
 * Cures this asset's Condition on every party member who has it during battle; FieldAction only
 * yields false. A first pass marks the affected members. Only if one is found does a second pass
 * show the effect on each of them and reset their condition to ふつう. A localized message covers the
 * case where no one was affected, and the status window and condition display are refreshed either
 * way.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パーティー全体のステータス異常を回復します
/// </summary>
[CreateAssetMenu(menuName="Magic/StatusRecoveryMagicAll")]
public class StatusRecoveryAllMagic : Magic
{
    /// <summary>
    /// The condition this spell removes; members with any other condition are left alone.
    /// </summary>
    [SerializeField]private Condition Condition;
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
        {
            float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
            var BattleManager = RPGSceneManager.BattleManager;

		yield return base.BattleAction(RPGSceneManager, party, target);

		bool valid = false;
		List<bool> TargetList = new List<bool>();
		// TargetList stays index-aligned with Party; empty slots add false so TargetList[i] matches
		// Party[i].
		for (int i = 0; i < BattleManager.Party.Length; i++)
		{
			if (BattleManager.Party[i] == null)
			{
				TargetList.Add(false);
				continue;
			}

			// Only an exact match counts, so members at ふつう or with a different condition are
			// skipped.
			if (BattleManager.Party[i].BattleParameter.Condition == Condition)
			{
				TargetList.Add(true);
				valid = true;
			}
			else
			{
				TargetList.Add(false);
			}
		}

		if (valid)
		{
			for (int i = 0; i < BattleManager.Party.Length; i++)
			{
				if (TargetList[i])
				{
					GameObject g = Instantiate(BattleEffect,
						RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject
							.transform.localPosition,
						Quaternion.identity,
						RPGSceneManager.BattleSystem.BattleImageController.transform);
					g.gameObject.transform.localPosition =
						RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject
							.transform
							.localPosition;
					g.GetComponent<Animator>().SetFloat("speed", battleSpeed);
					// Sound effects stay disabled through every reset in the loop and are turned
					// back on after it, on this branch only.
					AudioManager.IsEnablePlaySE = false;
					BattleManager.Party[i].BattleParameter.Condition = Condition.ふつう;
				}
			}

			AudioManager.IsEnablePlaySE = true;
			RPGSceneManager.BattleSystem.SystemMessage =
				Localize.Get(BattleMessageKey);
		}
		else
		{
			RPGSceneManager.BattleSystem.SystemMessage =
				Localize.Get("BATTLE_NONE_SKILL");
		}

		// Both outcomes wait 1.5 seconds scaled by battleSpeed before the displays refresh.
		yield return new WaitForSeconds(1.5f / battleSpeed);
		RPGSceneManager.BattleSystem.RefreshBattleStatusWindow();
		RPGSceneManager.BattleSystem.RefreshCondition();
		yield return null;
	}

	public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
	{
		// Yields false, with no other effect outside battle.
		yield return false;
	}
}
