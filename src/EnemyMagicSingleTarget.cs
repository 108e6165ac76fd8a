/*
 * Enemy action that casts one SingleAttackMagic on a single party member. After the base action it
 * announces the spell and plays the enemy animation; if the caster's condition is ちんもく it shows a
 * silence message and ends. Otherwise it picks a target: through GetPartyTargetRandom when any
 * living member has IsMamonoyobi set, or else by scoring every living member so that a lethal roll
 * is favoured. It then halves the damage once for each guard flag the target has, shows the
 * effect, and awaits BattleSystem.PlayerDamage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[CreateAssetMenu(menuName = "Enemy/EnemyAction/MagicSingleAttackTarget")]
public class EnemyMagicSingleTarget : EnemyAction
{
    [SerializeField] SingleAttackMagic singleAttack;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        Enemy enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];
        // Holds the target slot index; it stays 0 until one of the branches below picks a member.
        int party = 0;
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        yield return base.Action(RPGSceneManager, enemyNum);

        string comt = Localize.Get("ENEMY_ACTION_MAGIC");
        comt = comt.Replace("{name}", enemy.Name).Replace("{magic}", singleAttack.Name);
        RPGSceneManager.BattleSystem.SystemMessage = comt;


        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0.0f);
        // Every wait is divided by battleSpeed, so at speed 2 this 0.4 s pause lasts 0.2 s.
        yield return new WaitForSeconds(0.4f / battleSpeed);

        // A silenced caster spends its turn: the message is shown and the coroutine ends before
        // any flash, target choice or damage.
        if (enemy.Data.Condition == Condition.ちんもく)
        {
            yield return new WaitForSeconds(0.5f / battleSpeed);
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MAGIC_SILENCE");
            yield return new WaitForSeconds(0.8f / battleSpeed);
            yield break;
        }

        // all party
        yield return RPGSceneManager.BattleSystem.MagicFlash(singleAttack.Color, true);
        bool isExistMamonoyobi = false;
        List<bool> TargetList = new List<bool>();
        // TargetList has one entry per party slot, true for an occupied slot whose member is not
        // dead. The scoring loop below reads it by the same index.
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (BattleManager.Party[i] != null && !BattleManager.Party[i].BattleParameter.Dead)
            {
                isExistMamonoyobi |= BattleManager.Party[i].BattleParameter.IsMamonoyobi;
                TargetList.Add(true);
            }
            else
            {
                TargetList.Add(false);
            }
        }

        //Damage
        bool isResist = false;
        int damage;
        if (isExistMamonoyobi)
        {
            party = GetPartyTargetRandom(RPGSceneManager);
            damage = RPGSceneManager.BattleManager.RandomInt(singleAttack.MinDamage, singleAttack.MaxDamage);
            if (RPGSceneManager.BattleManager.Party[party].BattleParameter.IsCutMagicDamage)
            {
                // (damage + 1) / 2 halves the damage, rounding up. The three flags each apply in
                // turn, so a roll of 7 with all three set goes 7, 4, 2, 1.
                damage = (damage + 1) / 2;
                isResist = true;
            }
            if (RPGSceneManager.BattleManager.Party[party].BattleParameter.BreathGurad)
            {
                damage = (damage + 1) / 2;
            }
            if (RPGSceneManager.BattleManager.Party[party].BattleParameter.IsDefense)
            {
                damage = (damage + 1) / 2;
            }
        }
        else
        {
            // Every living member gets a rolled damage and a score of 999 minus that damage, with
            // 999 more added when the roll would kill.
            List<int> damageList = new List<int>();
            List<int> deathPointList = new List<int>();
            for (int i = 0; i < BattleManager.Party.Length; i++)
            {
                if (TargetList[i])
                {
                    int currentDamage = RPGSceneManager.BattleManager.RandomInt(singleAttack.MinDamage, singleAttack.MaxDamage);
                    damageList.Add(currentDamage);
                    // Example: a roll of 30 on someone with 20 HP scores 969 + 999 = 1968, above
                    // any non-lethal score, which stays at most 999.
                    int deathPoint = 999 - currentDamage;
                    if (currentDamage >= RPGSceneManager.BattleManager.Party[i].BattleParameter.HP)
                    {
                        deathPoint += 999;
                    }
                    deathPointList.Add(deathPoint);
                }
                else
                {
                    damageList.Add(0);
                    deathPointList.Add(-9999);
                }
            }
            // Keeps the highest score, and the strict comparison keeps the earliest slot on ties.
            // The -9999 given to empty or dead slots sits far below living members' scores. As a
            // result a lethal roll wins first, and among non-lethal rolls the smallest one wins.
            for (int i = 0; i < BattleManager.Party.Length; i++)
            {
                if (deathPointList[party] < deathPointList[i]) party = i;
            }
            // The damage dealt is the roll already made for the chosen member during scoring, not
            // a new roll.
            damage = damageList[party];
            if (RPGSceneManager.BattleManager.Party[party].BattleParameter.IsCutMagicDamage)
            {
                damage = (damage + 1) / 2;
                isResist = true;
            }
            if (RPGSceneManager.BattleManager.Party[party].BattleParameter.BreathGurad)
            {
                damage = (damage + 1) / 2;
            }
            if (RPGSceneManager.BattleManager.Party[party].BattleParameter.IsDefense)
            {
                damage = (damage + 1) / 2;
            }
        }

        GameObject battleEffect = Instantiate(singleAttack.BattleEffect, Vector3.zero, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
        // The effect is placed at the chosen member's image position under BattleImageController
        // and mirrored on x by the scale of -1.
        battleEffect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[party].gameObject.transform.localPosition;
        battleEffect.gameObject.transform.localScale = new Vector3Int(-1, 1, 1);
        // The effect animator is sped up by the same battleSpeed factor that shortens the waits.
        battleEffect.GetComponent<Animator>().SetFloat("speed", battleSpeed);

        comt = Localize.Get(singleAttack.BattleMessageKey).Replace("{name}", RPGSceneManager.BattleManager.Party[party].CharaName);
        RPGSceneManager.BattleSystem.SystemMessage = comt;
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerHitMagic");
        yield return new WaitForSeconds(1.5f / battleSpeed);
        // Yielding here waits for the damage coroutine to finish; isResist is true only when the
        // IsCutMagicDamage halving was applied.
        yield return RPGSceneManager.BattleSystem.PlayerDamage(party, damage, isResist);

        yield return null;
    }
}
