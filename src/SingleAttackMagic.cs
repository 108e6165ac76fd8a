/*
 * Deals damage to a single enemy during battle; the field action does nothing. BattleAction first
 * runs the base Magic battle action, then turns the chosen target into an enemy slot and reads
 * that enemy's resistance to this spell's MagicType. The resistance both scales the random damage
 * roll and sets the weak and null flags that the miss and damage displays receive. A damage of
 * zero leads to the miss animation, and any other value leads to the hit effect, message and
 * damage. Both paths end with the battle's dead-enemy check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 単体にダメージを与えます
/// </summary>
[CreateAssetMenu(menuName="Magic/SingleAttack")]
public class SingleAttackMagic : Magic
{
    /// <summary>
    /// Bounds passed to RandomInt for each damage roll; MaxDamage and MinDamage expose them
    /// read-only.
    /// </summary>
    [SerializeField] private int maxDamage;
    [SerializeField] private int minDamage;
    
    /// <summary>
    /// 最大ダメージ
    /// </summary>
    public int MaxDamage=>maxDamage;
    
    /// <summary>
    /// 最小ダメージ
    /// </summary>
    public int MinDamage=>minDamage;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        // battleSpeed divides every wait below, so a speed of 2 halves each delay.
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;

        yield return base.BattleAction(RPGSceneManager, party, target);

        // Converts the target argument into an index into Encounter.Enemies and EnemiesPosition.
        int targetNumber = RPGSceneManager.BattleSystem.TargetNumber(target);

        int damage = 0;

        float magicResistance =
            RPGSceneManager.BattleSystem.Encounter.Enemies[targetNumber].Data.MagicResistance(MagicType);

        bool isWeak = false;
        bool isNull = false;
        // A resistance of exactly 0 marks the target as nullifying and a value above 1 marks it as
        // weak; values from 0 to 1 inclusive, and negative ones, set neither flag.
        if (magicResistance == 0)
        {
            isWeak = false;
            isNull = true;
        }
        else if (magicResistance > 1)
        {
            isWeak = true;
            isNull = false;
        }
        else
        {
            isWeak = false;
            isNull = false;
        }

        // At 1 or above the roll is scaled and truncated, so a roll of 10 with resistance 1.5
        // gives 15. Below 1 the resistance goes to RandomChance instead: success deals the
        // unscaled roll and failure deals 0.
        if (magicResistance >= 1)
        {
            damage = (int)((BattleManager.RandomInt(minDamage, maxDamage)) * magicResistance);
        }
        else if (BattleManager.RandomChance(magicResistance))
        {
            damage = BattleManager.RandomInt(minDamage, maxDamage);
        }
        else
        {
            damage = 0;
        }

        // TargetChange takes the index by ref and may replace it, so every use below goes by the
        // returned slot rather than the one first resolved.
        RPGSceneManager.BattleSystem.TargetChange(ref targetNumber, damage);

        // A zero result covers both a failed chance and a scaled roll that truncates to 0. The
        // miss runs as its own coroutine on BattleSystem while this one waits.
        if (damage == 0)
        {
            RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyMiss(targetNumber, isNull));
            yield return new WaitForSeconds(1.5f / battleSpeed);
        }
        else
        {
            if (flash)
            {
                RPGSceneManager.BattleSystem.EnemyImageController.PlayAnime(targetNumber, "EnemyHitMagic");
            }
            // Instantiate's position argument is in world space, so the next line resets
            // localPosition to place the effect at the enemy slot relative to the image
            // controller.
            GameObject g = Instantiate(BattleEffect,
                RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[targetNumber],
                Quaternion.identity,
                RPGSceneManager.BattleSystem.EnemyImageController.transform);
            g.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[targetNumber];
            // The effect's Animator speed follows battleSpeed so it keeps pace with the scaled
            // waits.
            g.GetComponent<Animator>().SetFloat("speed", battleSpeed);
            // The {name} placeholder in the localized battle message is replaced with the target
            // enemy's name.
            string enemyDamageMessage = Localize.Get(BattleMessageKey).Replace("{name}",
                                        $"{RPGSceneManager.BattleSystem.Encounter.Enemies[targetNumber].Name}");
            RPGSceneManager.BattleSystem.SystemMessage = enemyDamageMessage;
            yield return new WaitForSeconds(waitTime / battleSpeed);
            yield return RPGSceneManager.BattleSystem.EnemyDamage(targetNumber,damage,isWeak);
        }

        // Runs on both the miss path and the hit path.
        yield return RPGSceneManager.BattleSystem.EnemyDead();
        yield return null;
    }

    /// <summary>
    /// Has no effect outside battle.
    /// </summary>
    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
}
