/*
 * Tries to inflict this asset's Condition on every living enemy at once; the field action does
 * nothing. The targets are all enemies whose Data is not Dead, so the target argument only reaches
 * the base battle action. For each slot the code records targeting, the status-attack result and
 * whether the enemy's resistance is exactly 0. It then applies the effect and condition to each
 * hit in turn, shows a hit or miss message and plays miss animations on the rest. It finishes with
 * the condition refresh and the dead-enemy check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 対象のステータス異常を変更します
/// </summary>
[CreateAssetMenuAttribute(menuName="Magic/StatusDamageAll")]
public class StatusDamageMagicAll : Magic
{
    /// <summary>
    /// The condition written onto each enemy that is hit.
    /// </summary>
    public Condition Condition;
    
	public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
	{
		float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
		var BattleManager = RPGSceneManager.BattleManager;

		yield return base.BattleAction(RPGSceneManager, party, target);

		List<bool> TargetList = new List<bool>();
		for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
		{
			// Dead enemies are left out, so they get neither a hit roll nor a miss animation.
			if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Dead)
			{
				TargetList.Add(false);
			}
			else
			{
				TargetList.Add(true);
			}
		}
		
		List<bool> HitList = new List<bool>();
		List<bool> GuardList = new List<bool>();
		for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
		{
			if (TargetList[i])
			{
				// An enemy already under a condition other than ふつう is only rolled against when
				// this spell inflicts し or せきか.
				if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Condition == Condition.ふつう ||
				    Condition == Condition.し || Condition == Condition.せきか)
				{
					HitList.Add(BattleManager.StatusAttack(BattleManager.Party[party].BattleParameter,
						RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data, Condition));
				}
				else
				{
					HitList.Add(false);
				}
			}
			else
			{
				HitList.Add(false);
			}

			// True when the enemy fully resists this condition; EnemyMiss receives it for the miss
			// display.
			GuardList.Add(RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.ConditionResistance(Condition) == 0);
		}

		bool isHit = false;
		for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
		{
			if (TargetList[i] && HitList[i])
			{
				GameObject g = Instantiate(BattleEffect,
					RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i],
					Quaternion.identity,
					RPGSceneManager.BattleSystem.EnemyImageController.transform);
				g.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i];
				g.GetComponent<Animator>().SetFloat("speed", battleSpeed);
				RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Condition = Condition;
				isHit = true;
				// Hits are staggered by 0.2 seconds scaled by battleSpeed, so at speed 2 four hits
				// take 0.4 seconds.
				yield return new WaitForSeconds(0.2f / battleSpeed);
			}
		}
		if (isHit)
		{
			RPGSceneManager.BattleSystem.SystemMessage = Localize.Get(BattleMessageKey);
		}
		else
		{
			// The extra pause only happens when nothing was hit.
			yield return new WaitForSeconds(0.5f / battleSpeed);
			RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MISS_SKILL");
		}
		for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
		{
			if (TargetList[i] && !HitList[i])
			{
				// Each miss animation runs as its own coroutine during the wait that follows.
				RPGSceneManager.BattleSystem.StartCoroutine(
					RPGSceneManager.BattleSystem.EnemyMiss(i, GuardList[i]));
			}
		}
		yield return new WaitForSeconds(waitTime / battleSpeed);
		if (isHit)
		{
			// Skipped when no condition changed.
			RPGSceneManager.BattleSystem.RefreshCondition();
		}
		yield return RPGSceneManager.BattleSystem.EnemyDead();
		yield return null;
	}

	public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
	{
		yield return null;
	}
}
