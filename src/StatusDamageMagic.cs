/*
 * Tries to inflict this asset's Condition on the enemies chosen by the battle system's target
 * check; the field action does nothing. Three lists indexed by enemy slot are built first. They
 * record whether each slot is targeted, whether the status attack hit, and whether the enemy's
 * resistance to the condition is exactly 0. Hit enemies then get the effect and the new condition
 * one after another, and targeted enemies that were missed get the miss animation. The condition
 * display and the dead-enemy check run last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 対象のステータス異常を変更します
/// </summary>
[CreateAssetMenu(menuName="Magic/StatusDamage")]
public class StatusDamageMagic : Magic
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
			// TargetCheck decides for each slot whether the target argument covers enemy i.
			if (RPGSceneManager.BattleSystem.TargetCheck(target, i))
			{
				TargetList.Add(true);
			}
			else
			{
				TargetList.Add(false);
			}
		}
		
		List<bool> HitList = new List<bool>();
		List<bool> GuardList = new List<bool>();
		for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
		{
			if (TargetList[i])
			{
				// An enemy that already has a condition other than ふつう can only be hit when this
				// spell inflicts し or せきか; otherwise it records a miss without rolling.
				if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Condition == Condition.ふつう ||
				    Condition == Condition.し || Condition == Condition.せきか)
				{
					// StatusAttack takes the caster's battle parameters and the enemy's data and
					// returns whether the condition lands.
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

			// Computed for every enemy, targeted or not, so it stays aligned with the other two
			// lists; EnemyMiss receives the value for the miss display.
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
				// Each hit waits 0.2 seconds scaled by battleSpeed, so three hits take 0.6 seconds
				// at speed 1 before the message appears.
				yield return new WaitForSeconds(0.2f / battleSpeed);
			}
		}
		if (isHit)
		{
			RPGSceneManager.BattleSystem.SystemMessage = Localize.Get(BattleMessageKey);
		}
		else
		{
			// When nothing is hit, a short pause comes before the miss message.
			yield return new WaitForSeconds(0.5f / battleSpeed);
			RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MISS_SKILL");
		}
		for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
		{
			if (TargetList[i] && !HitList[i])
			{
				// Miss animations start as separate coroutines and play during the wait that
				// follows.
				RPGSceneManager.BattleSystem.StartCoroutine(
					RPGSceneManager.BattleSystem.EnemyMiss(i, GuardList[i]));
			}
		}
		yield return new WaitForSeconds(waitTime / battleSpeed);
		if (isHit)
		{
			// Runs only when at least one enemy's condition changed.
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
