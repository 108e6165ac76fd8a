/*
 * Casts an attack spell on every living enemy in a battle as a coroutine. It first decides which
 * enemies to target and rolls a hit for each from its resistance to the spell's MagicType. It then
 * plays one effect centred over the living enemies and waits. Finally it starts a damage or miss
 * coroutine for each target on the BattleSystem and lets BattleSystem.EnemyDead run once they have
 * had time to play. The field action does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/AllAttack")]

public class AllAttackMagic : Magic
{
    /// <summary>
    /// Upper bound passed to BattleManager.RandomInt for each enemy's base damage.
    /// </summary>
    [SerializeField]
    private int maxDamage;
    /// <summary>
    /// Lower bound passed to BattleManager.RandomInt for each enemy's base damage.
    /// </summary>
    [SerializeField]
    private int minDamage;
    public int MaxDamage => maxDamage;
    public int MinDamage => minDamage;
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;
        // Waits for the base Magic.BattleAction to finish before any targets are picked.
        yield return base.BattleAction(RPGSceneManager, party, target);
        // TargetList holds one flag per enemy slot, and it is indexed in step with
        // Encounter.Enemies. Dead enemies stay in the list as false so that indexes still match.
        List<bool> TargetList = new List<bool>();
        int targetCount = 0;
        float enemyPosition = 0f;
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Dead)
            {
                TargetList.Add(false);
                continue;
            }
            else
            {
                TargetList.Add(true);
                targetCount++;
                // Sums the x positions of the living enemies so the effect can be centred on them;
                // for example, living enemies at x = -2 and x = 2 give 0.
                enemyPosition += RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i].x;
            }
        }
        enemyPosition /= targetCount;

        // Hit, weak and guard flags are rolled for every enemy slot, dead ones included; later
        // loops skip the dead ones through TargetList.
        List<bool> HitList = new List<bool>();
        List<bool> WeakList = new List<bool>();
        List<bool> GuardList = new List<bool>();
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            float resistance = RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.MagicResistance(MagicType);
            HitList.Add(BattleManager.RandomChance(resistance));
            // A resistance of 0 marks the enemy as guarding, and above 1 marks it as weak. These
            // flags only pick the style of the damage or miss display.
            if (resistance == 0)
            {
                WeakList.Add(false);
                GuardList.Add(true);
            }
            else if (resistance > 1)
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
        // When flash is set, the hit animation plays on each living enemy that was hit, before the
        // spell effect appears.
        if (flash)
        {
            for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
            {
                if (TargetList[i] == false)
                    continue;
                if (HitList[i])
                    RPGSceneManager.BattleSystem.EnemyImageController.PlayAnime(i, "EnemyHitMagic");
            }
        }
        // The effect is parented to the enemy image controller so that its local position uses the
        // same space as EnemiesPosition.
        GameObject effect = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.EnemyImageController.transform);
        effect.gameObject.transform.localPosition = new Vector3(enemyPosition, 2.25f, 0);
        effect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
        RPGSceneManager.BattleSystem.SystemMessage = Localize.Get(BattleMessageKey);
        // Every wait is divided by battleSpeed, so a higher speed setting shortens the pause.
        yield return new WaitForSeconds(waitTime / battleSpeed);
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (TargetList[i] == false)
                continue;
            if (HitList[i])
            {
                float enemyMagicResistance = RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.MagicResistance(MagicType);
                int damage;
                // Resistance of 1 or more scales the rolled damage, and the result is truncated to
                // an int; for example, a roll of 20 against 1.5 gives 30. Resistance below 1 only
                // lowers the hit chance and leaves the damage unscaled.
                if (enemyMagicResistance >= 1)
                {
                    damage = (int)(BattleManager.RandomInt(minDamage, maxDamage) * enemyMagicResistance);
                }
                else
                {
                    damage = BattleManager.RandomInt(minDamage, maxDamage);
                }
                // Started on BattleSystem and not yielded, so the damage displays for all enemies
                // play at the same time.
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyDamage(i, damage, WeakList[i]));
            }
            else
            {
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyMiss(i, GuardList[i]));
            }
        }
        // Gives the concurrent damage and miss coroutines time to play before EnemyDead handles
        // the defeated enemies.
        yield return new WaitForSeconds(1.5f / battleSpeed);

        yield return RPGSceneManager.BattleSystem.EnemyDead();
        yield return null;
    }
    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
}
