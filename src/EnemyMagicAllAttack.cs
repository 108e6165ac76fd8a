/*
 * Runs an enemy spell that damages every living party member at once. A caster in the ちんもく
 * condition gets only the silence message after the cast message and animation, and the turn ends.
 * Otherwise the spell colour flashes and slot-aligned lists of targets, damage and resist flags
 * are built. Hit animations and one effect play, PlayerDamage starts for every target together,
 * and PlayerDead closes the turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/MagicAllAttack")]
public class EnemyMagicAllAttack : EnemyAction
{
    [SerializeField] private AllAttackMagic allAttackMagic;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        Enemy enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];

        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        BattleManager BattleManager = RPGSceneManager.BattleManager;

        yield return base.Action(RPGSceneManager, enemyNum);

        string message = Localize.Get("ENEMY_ACTION_MAGIC");
        message = message.Replace("{name}", enemy.Name).Replace("{magic}", allAttackMagic.Name);
        RPGSceneManager.BattleSystem.SystemMessage = message;

        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        yield return new WaitForSeconds(0.4f / battleSpeed);

        // The check comes after the cast message and animation, so a silenced caster still shows
        // the attempt before the failure line.
        if (enemy.Data.Condition == Condition.ちんもく)
        {
            yield return new WaitForSeconds(0.5f / battleSpeed);
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MAGIC_SILENCE");
            yield return new WaitForSeconds(0.8f / battleSpeed);
            yield break;
        }


        yield return RPGSceneManager.BattleSystem.MagicFlash(allAttackMagic.Color, true);

        List<bool> TargetList = new List<bool>();
        // One entry per Party slot, including empty or dead ones, so TargetList, damageList and
        // resistList are all read with the same slot index.
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (BattleManager.Party[i] != null && BattleManager.Party[i].BattleParameter.Dead == false)
            {
                TargetList.Add(true);
            }
            else
            {
                TargetList.Add(false);
            }
        }

        List<int> damageList = new List<int>();
        List<bool> resistList = new List<bool>();

        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i])
            {
                int Damage = RPGSceneManager.BattleManager.RandomInt(allAttackMagic.MinDamage, allAttackMagic.MaxDamage);

                bool isResist = false;

                if (RPGSceneManager.BattleManager.Party[i].BattleParameter.IsCutMagicDamage)
                {
                    // Each halving rounds up: a roll of 9 becomes 5, then 3 with breath guard,
                    // then 2 when defending too; a damage of 1 stays 1.
                    Damage = (Damage + 1) / 2;
                    isResist = true;
                }

                if (RPGSceneManager.BattleManager.Party[i].BattleParameter.BreathGurad)
                {
                    Damage = (Damage + 1) / 2;
                }

                if (RPGSceneManager.BattleManager.Party[i].BattleParameter.IsDefense)
                {
                    Damage = (Damage + 1) / 2;
                }

                damageList.Add(Damage);
                // Only IsCutMagicDamage marks the hit as resisted; the other two halvings just
                // lower the number.
                resistList.Add(isResist);
            }
            else
            {
                damageList.Add(0);
                resistList.Add(false);
            }
        }

        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i])
            {
                RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(i, "PlayerHitMagic");
            }
        }

        GameObject create = Instantiate(allAttackMagic.BattleEffect, RPGSceneManager.BattleSystem.EnemyImageController.transform);
        // One effect serves the whole party, placed at a fixed local position under the enemy
        // image controller rather than on any member.
        create.gameObject.transform.localPosition = new Vector3(8.5f, 2.25f, 0);
        create.GetComponent<Animator>().SetFloat("speed", battleSpeed);


        RPGSceneManager.BattleSystem.SystemMessage = Localize.Get(allAttackMagic.BattleMessageKey);
        yield return new WaitForSeconds(1.0f / battleSpeed);

        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i])
            {
                // Started, not awaited, so all members take damage at the same time; the
                // 1.5-second wait below gives these coroutines time before PlayerDead runs.
                RPGSceneManager.StartCoroutine(RPGSceneManager.BattleSystem.PlayerDamage(i, damageList[i], resistList[i]));
            }
        }
        yield return new WaitForSeconds(1.5f / battleSpeed);

        yield return RPGSceneManager.BattleSystem.PlayerDead();
    }
}
