/*
 * Runs an enemy spell that damages every living party member, with two ways to show its effect.
 * Damage is rolled and halved per member into slot-aligned lists before anything is shown. When
 * IsEffectAll is set, a single effect plays at a fixed spot; otherwise each target gets its own
 * effect in turn. Damage is then applied to all targets at once, and PlayerDead ends the turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/MagicGroupAttack")]
public class EnemyMagicGroupAttack : EnemyAction
{
    [SerializeField] private GroupAttackMagic groupAttackMagic;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        Enemy enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];

        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        BattleManager BattleManager = RPGSceneManager.BattleManager;

        yield return base.Action(RPGSceneManager, enemyNum);

        string message = Localize.Get("ENEMY_ACTION_MAGIC");
        message = message.Replace("{name}", enemy.Name).Replace("{magic}", groupAttackMagic.Name);
        RPGSceneManager.BattleSystem.SystemMessage = message;

        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        yield return new WaitForSeconds(0.4f / battleSpeed);

        // A silenced caster shows the cast and then the silence message, and the turn ends with no
        // damage.
        if (enemy.Data.Condition == Condition.ちんもく)
        {
            yield return new WaitForSeconds(0.5f / battleSpeed);
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MAGIC_SILENCE");
            yield return new WaitForSeconds(0.8f / battleSpeed);
            yield break;
        }

        yield return RPGSceneManager.BattleSystem.MagicFlash(groupAttackMagic.Color, true);

        List<bool> TargetList = new List<bool>();
        // One entry per Party slot, dead or empty included, keeps every list below indexable by
        // slot.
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
                int Damage = RPGSceneManager.BattleManager.RandomInt(groupAttackMagic.MinDamage, groupAttackMagic.MaxDamage);

                bool isResist = false;

                if (RPGSceneManager.BattleManager.Party[i].BattleParameter.IsCutMagicDamage)
                {
                    // Each halving rounds up, so a roll of 7 becomes 4 with magic cut, 2 with
                    // breath guard added and 1 when defending too; the resist flag comes only from
                    // the magic cut.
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


        // Chooses between one shared effect and one effect per target; both paths show
        // BattleMessageKey and wait 1.0 seconds when they show anything.
        if (groupAttackMagic.IsEffectAll)
        {
            GameObject create = Instantiate(groupAttackMagic.BattleEffect, RPGSceneManager.BattleSystem.EnemyImageController.transform);
            // Fixed local position under the enemy image controller, the same spot the all-party
            // attack uses.
            create.gameObject.transform.localPosition = new Vector3(8.5f, 2.25f, 0);
            create.GetComponent<Animator>().SetFloat("speed", battleSpeed);

            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get(groupAttackMagic.BattleMessageKey);
            yield return new WaitForSeconds(1.0f / battleSpeed);

        }
        else
        {
            // IsEffect records whether any target got an effect; with no living targets, neither
            // the message nor the 1.0-second wait happens.
            bool IsEffect = false;

            for (int i = 0; i < BattleManager.Party.Length; i++)
            {
                if (TargetList[i])
                {
                    GameObject create = Instantiate(groupAttackMagic.BattleEffect, Vector3.zero, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
                    create.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition;
                    // The negative x scale mirrors the effect at the member's image position; each
                    // effect is followed by 0.2 seconds, so three targets add 0.6 seconds at speed
                    // 1.
                    create.gameObject.transform.localScale = new Vector3Int(-1, 1, 1);
                    create.GetComponent<Animator>().SetFloat("speed", battleSpeed);

                    yield return new WaitForSeconds(0.2f / battleSpeed);

                    IsEffect = true;
                }
            }

            if (IsEffect)
            {
                RPGSceneManager.BattleSystem.SystemMessage = Localize.Get(groupAttackMagic.BattleMessageKey);

                yield return new WaitForSeconds(1.0f / battleSpeed);
            }

        }

        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i])
            {
                // Damage coroutines run together; the 1.5-second wait below gives them time before
                // PlayerDead.
                RPGSceneManager.StartCoroutine(RPGSceneManager.BattleSystem.PlayerDamage(i, damageList[i], resistList[i]));
            }
        }
        yield return new WaitForSeconds(1.5f / battleSpeed);

        yield return RPGSceneManager.BattleSystem.PlayerDead();
    }
}
