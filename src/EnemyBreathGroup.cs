/*
 * Defines a breath attack that hits every living party member for a rolled amount that does not
 * use the enemy's stats. Targets are captured once into TargetList. Per-slot damage and resist
 * flags are built in lists aligned with Party before any effect plays. The effect is either one
 * shared effect at a fixed spot or one per target, staggered. The damage coroutines for all
 * targets are then started together, and the action waits a fixed time before the death check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/BreathGroup")]
public class EnemyBreathGroup : EnemyAction
{
    [SerializeField]
    private string battleMessageKey;

    [SerializeField]
    private GameObject BattleEffect;

    [SerializeField]
    private int minDamage;
    [SerializeField]
    private int maxDamage;

    /// <summary>
    /// When true, a single effect is placed once on the enemy side; when false, one copy is spawned
    /// on each target.
    /// </summary>
    [SerializeField]
    private bool isAlleffect;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        var battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        var BattleManager = RPGSceneManager.BattleManager;

        yield return base.Action(RPGSceneManager, enemyNum);
        string db = Localize.Get(battleMessageKey);
        db = db.Replace("{name}", RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum].Name);
        RPGSceneManager.BattleSystem.SystemMessage = db;
        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        yield return new WaitForSeconds(0.4f / battleSpeed);

        var TargetList = new List<bool>();
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (BattleManager.Party[i] != null && !BattleManager.Party[i].BattleParameter.Dead)
                TargetList.Add(true);
            else
                TargetList.Add(false);
        }

        var damageList = new List<int>();
        var resistList = new List<bool>();
        for (var i = 0; i < BattleManager.Party.Length; i++)
        {
            if(TargetList[i])
            {
                // Each target gets its own roll, so members can take different damage.
                int damage = RPGSceneManager.BattleManager.RandomInt(minDamage, maxDamage);
                bool isResist = false;
                if (RPGSceneManager.BattleManager.Party[i].BattleParameter.IsCutBreathDamage)
                {
                    // Each reduction halves and rounds up, and they stack: 20 becomes 10, then 5,
                    // then 3 with all three, and 1 never drops below 1.
                    damage = (damage + 1) / 2;
                    // Only this reduction marks the hit as resisted; BreathGurad and IsDefense
                    // lower damage without setting the flag.
                    isResist = true;
                }
                if (RPGSceneManager.BattleManager.Party[i].BattleParameter.BreathGurad)
                {
                    damage = (damage + 1) / 2;
                }
                if (RPGSceneManager.BattleManager.Party[i].BattleParameter.IsDefense)
                {
                    damage = (damage + 1) / 2;
                }
                damageList.Add(damage);
                resistList.Add(isResist);
            }
            else
            {
                damageList.Add(0);
                resistList.Add(false);
            }
        }

        for (var i = 0; i < BattleManager.Party.Length; i++)
        {
            if (TargetList[i])
                RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(i, "PlayerHitMagic");
        }

        if (isAlleffect)
        {
            var g = GameObject.Instantiate(BattleEffect, RPGSceneManager.BattleSystem.EnemyImageController.transform);
            // Fixed local position under the enemy image controller, not tied to any one sprite.
            g.gameObject.transform.localPosition = new Vector3(8.5f, 2.25f, 0f);
            g.GetComponent<Animator>().SetFloat("speed", battleSpeed);
            yield return new WaitForSeconds(1.0f / battleSpeed);
        }
        else
        {
            for (var i = 0; i < BattleManager.Party.Length; i++)
            {
                if (TargetList[i])
                {
                    var g = GameObject.Instantiate(BattleEffect, Vector3.zero, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
                    g.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[i].gameObject.transform.localPosition;
                    g.gameObject.transform.localScale = new Vector3Int(-1, 1, 1);
                    g.GetComponent<Animator>().SetFloat("speed", battleSpeed);
                    // Per-target effects start 0.2 s apart, so this wait grows with the number of
                    // living members.
                    yield return new WaitForSeconds(0.2f / battleSpeed);
                }
            }
        }

            for (var i = 0; i < BattleManager.Party.Length; i++)
        {
            // Started with StartCoroutine instead of being yielded, so all damage displays run at
            // once and the fixed 1.5 s wait below covers them.
            if (TargetList[i])
                RPGSceneManager.StartCoroutine(RPGSceneManager.BattleSystem.PlayerDamage(i, damageList[i], resistList[i]));
        }

        yield return new WaitForSeconds(1.5f / battleSpeed);
        yield return RPGSceneManager.BattleSystem.PlayerDead();
    }
}
