/*
 * Enemy action that damages every living party member at once. It marks the living slots and
 * computes each one's damage from HitToEnemy and Damage, with a floor of 1. It plays the hit
 * animation on each, shakes the screen and plays the sound, then starts all damage coroutines in
 * parallel. It finishes by awaiting BattleSystem.PlayerDead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[CreateAssetMenu(menuName = "Enemy/EnemyAction/Quake")]
public class EnemyQuake : EnemyAction
{
    [SerializeField] AudioClip se;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        Enemy enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        yield return base.Action(RPGSceneManager, enemyNum);

        // Comment
        string comt = Localize.Get("BATTLE_EMENY_ACTION5");
        comt = comt.Replace("{name}", enemy.Name).Replace("{name}", enemy.Name);
        RPGSceneManager.BattleSystem.SystemMessage = comt;

        // Animation
        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0.0f);
        yield return new WaitForSeconds(0.4f / battleSpeed);

        // −ヒット計算−
        List<bool> TargetList = new List<bool>();
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (BattleManager.Party[i] != null && !BattleManager.Party[i].BattleParameter.Dead)
            {
                TargetList.Add(true);
            }
            else
            {
                TargetList.Add(false);
            }
        }

        // Damage
        List<int> damageList = new List<int>();
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i])
            {
                int damage = 0;
                // Each target gets its own hit result and damage, so amounts can differ between
                // members; Mathf.Max lifts a zero or negative result to 1.
                int hit = RPGSceneManager.BattleManager.HitToEnemy(enemy.Data, BattleManager.Party[i].BattleParameter);
                damage = RPGSceneManager.BattleManager.Damage(enemy.Data, BattleManager.Party[i].BattleParameter, hit, true);
                damageList.Add(Mathf.Max(1, damage));
            }
            else
            {
                damageList.Add(0);
            }
        }

        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i])
            {
                RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(i, "PlayerHitMagic");
            }
        }
        RPGSceneManager.BattleSystem.Quake();
        AudioManager.PlaySE(se);
        yield return new WaitForSeconds(1.5f / battleSpeed);

        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i])
            {
                // StartCoroutine runs every member's damage at the same time rather than one after
                // another. When PlayerDead runs is decided by the fixed 1.5 s wait below, not by
                // these coroutines.
                RPGSceneManager.StartCoroutine(RPGSceneManager.BattleSystem.PlayerDamage(i, damageList[i]));
            }
        }
        yield return new WaitForSeconds(1.5f / battleSpeed);

        // Awaited last, once for the whole party, after the shared wait.
        yield return RPGSceneManager.BattleSystem.PlayerDead();
    }
}
