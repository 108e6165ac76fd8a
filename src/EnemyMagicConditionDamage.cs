/*
 * Runs an enemy spell that tries to put statusDamageMagic.Condition on every living party member.
 * It shares the opening and silence check of the other spells. It then fills three slot-aligned
 * lists: who is a target, who guards the condition, and who is hit according to IsHitCondition.
 * Hits get an effect and the new condition one after another, misses play PlayerMiss together, and
 * RefreshCondition and PlayerDead close the turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/MagicConditionDamage")]
public class EnemyMagicConditionDamage : EnemyAction
{
    [SerializeField] private StatusDamageMagic statusDamageMagic;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        Enemy enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];

        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        BattleManager BattleManager = RPGSceneManager.BattleManager;

        yield return base.Action(RPGSceneManager, enemyNum);

        string message = Localize.Get("ENEMY_ACTION_MAGIC");
        message = message.Replace("{name}", enemy.Name).Replace("{magic}", statusDamageMagic.Name);
        RPGSceneManager.BattleSystem.SystemMessage = message;

        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        yield return new WaitForSeconds(0.4f / battleSpeed);

        if (enemy.Data.Condition == Condition.ちんもく)
        {
            yield return new WaitForSeconds(0.5f / battleSpeed);
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MAGIC_SILENCE");
            yield return new WaitForSeconds(0.8f / battleSpeed);
            yield break;
        }


        yield return RPGSceneManager.BattleSystem.MagicFlash(statusDamageMagic.Color, true);

        List<bool> TargetList = new List<bool>();
        List<bool> GuardList = new List<bool>();
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (BattleManager.Party[i] != null && BattleManager.Party[i].BattleParameter.Dead == false)
            {
                TargetList.Add(true);
                // Guard flags are passed to PlayerMiss for members the condition missed; they are
                // not used in the hit roll here.
                GuardList.Add(BattleManager.Party[i].BattleParameter.IsGuardCondition(statusDamageMagic.Condition));
            }
            else
            {
                TargetList.Add(false);
                GuardList.Add(false);
            }
        }

        List<bool> HitList = new List<bool>();
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i])
            {
                // Every hit is decided before any condition is set, so applying the condition to
                // one member cannot change a roll already taken for another.
                HitList.Add(IsHitCondition(RPGSceneManager, BattleManager.Party[i], enemy, statusDamageMagic.Condition));
            }
            else
            {
                HitList.Add(false);
            }
        }

        bool message_flg = false;
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i] && HitList[i])
            {
                GameObject create = Instantiate(statusDamageMagic.BattleEffect, Vector3.zero, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
                create.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition;
                create.gameObject.transform.localScale = new Vector3Int(-1, 1, 1);
                create.GetComponent<Animator>().SetFloat("speed", battleSpeed);

                // Overwrites whatever condition the member had; each hit waits 0.2 seconds, so the
                // effects appear one member at a time.
                BattleManager.Party[i].BattleParameter.Condition = statusDamageMagic.Condition;
                message_flg = true;

                yield return new WaitForSeconds(0.2f / battleSpeed);
            }
        }

        // message_flg is true when at least one member was hit; with no hits the miss message
        // comes after an extra 0.5-second pause.
        if (message_flg)
        {
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get(statusDamageMagic.BattleMessageKey);
        }
        else
        {
            yield return new WaitForSeconds(0.5f / battleSpeed);
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MISS_SKILL");
        }

        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i] && !HitList[i])
            {
                // Misses run on BattleSystem in parallel and share the 1.5-second wait below.
                RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.PlayerMiss(i, GuardList[i]));
            }
        }
        yield return new WaitForSeconds(1.5f / battleSpeed);

        if (message_flg)
        {
            // The condition display is refreshed only when a condition changed.
            RPGSceneManager.BattleSystem.RefreshCondition();
        }

        yield return RPGSceneManager.BattleSystem.PlayerDead();
    }
}
