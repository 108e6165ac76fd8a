/*
 * Deals random magic damage to the enemies TargetCheck accepts, scaled by each enemy's resistance
 * to the spell's MagicType. Resistance decides the hit roll and also marks an enemy as weak (above
 * 1) or guarding (exactly 0). Only enemies that are both targeted and hit take damage. With
 * effectAll, one effect plays at the targets' average x; otherwise one staggered effect plays per
 * hit enemy. Damage and miss coroutines start together, and EnemyDead is awaited after a fixed
 * wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/GroupAttack")]
public class GroupAttackMagic : Magic
{
    /// <summary>
    /// Upper bound passed to RandomInt; the roll is multiplied only by resistances of 1 or more.
    /// </summary>
    [SerializeField]
    int maxDamage;

    [SerializeField]
    int minDamage;

    /// <summary>
    /// True plays a single effect over the group; false plays one effect per hit enemy.
    /// </summary>
    [SerializeField]
    bool effectAll;

    public int MaxDamage => maxDamage;

    public int MinDamage => minDamage;

    public bool IsEffectAll => effectAll;


    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;
        yield return base.BattleAction(RPGSceneManager, party, target);
        List<bool> TargetList = new List<bool>();
        // Used with sumPosX to centre the group effect on the targeted enemies.
        var targetCount = 0;
        var sumPosX = 0f;
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (RPGSceneManager.BattleSystem.TargetCheck(target, i))
            {
                TargetList.Add(true);
                targetCount++;
                sumPosX += RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i].x;
            }
            else
            {
                TargetList.Add(false);
            }
        }

        // targetCount is 0 when nothing matches; the float division then gives NaN rather than an
        // exception.
        sumPosX /= targetCount;

        List<bool> HitList = new List<bool>();
        List<bool> WeakList = new List<bool>();
        List<bool> GuardList = new List<bool>();
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            // Computed for every enemy, targeted or not, so these lists stay indexed like
            // Encounter.Enemies.
            var resist = RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.MagicResistance(MagicType);
            // The same resistance value is passed to RandomChance to decide whether the spell
            // hits.
            HitList.Add(BattleManager.RandomChance(resist));
            // Zero resistance marks a guard, which is shown with the miss animation; resistance
            // above 1 marks a weakness, which is shown with the damage.
            if (resist == 0)
            {
                WeakList.Add(false);
                GuardList.Add(true);
            }
            else if (resist > 1)
            {

                WeakList.Add(true);
                GuardList.Add(false);
            }
            else
            {
                WeakList.Add(false);
                GuardList.Add(false);
            }
        }
        // When flash is set, the EnemyHitMagic animation plays on every enemy that will take
        // damage, before any effect appears.
        if (flash)
        {
            for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
            {
                if (TargetList[i] && HitList[i])
                {
                    RPGSceneManager.BattleSystem.EnemyImageController.PlayAnime(i, "EnemyHitMagic");
                }
            }
        }

        if (effectAll)
        {
            GameObject effect = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.EnemyImageController.transform);
            effect.gameObject.transform.localPosition = new Vector3(sumPosX, 2.25f, 0);
            effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
            // In this branch the message is shown whether or not anything was hit.
            RPGSceneManager.BattleSystem.SystemMessage = battleMessage;
            yield return new WaitForSeconds(waitTime / battleSpeed);
        }
        else
        {
            bool isHit = false;
            for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
            {

                if (TargetList[i] && HitList[i])
                {
                    GameObject effect = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i], Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
                    effect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i];
                    effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
                    isHit = true;
                    yield return new WaitForSeconds(0.2f / battleSpeed);
                }
            }

            // With no hit, both the message and its waitTime delay are skipped.
            if (isHit)
            {
                RPGSceneManager.BattleSystem.SystemMessage = battleMessage;
                yield return new WaitForSeconds(waitTime / battleSpeed);
            }
        }

        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {

            if (TargetList[i] && HitList[i])
            {
                int damage;
                var resist = RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.MagicResistance(MagicType);
                if (resist >= 1)
                {
                    // Example: a roll of 15 with resistance 1.5 gives 22.5, which is truncated to
                    // 22.
                    damage = (int)(BattleManager.RandomInt(minDamage, maxDamage) * resist);
                }
                else
                {
                    // Resistances below 1 do not reduce damage; they only feed the hit roll.
                    damage = BattleManager.RandomInt(minDamage, maxDamage);
                }

                // Damage and miss coroutines are started without waiting, so all results appear
                // together during the 1.5 second wait.
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyDamage(i, damage, WeakList[i]));
            }
            else if (TargetList[i])
            {
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyMiss(i, GuardList[i]));
            }

        }
        yield return new WaitForSeconds(1.5f / battleSpeed);
        // Awaited so that defeated enemies are handled before the action ends.
        yield return RPGSceneManager.BattleSystem.EnemyDead();
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

}
