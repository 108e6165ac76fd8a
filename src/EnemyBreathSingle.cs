/*
 * Defines a breath attack on one randomly chosen party member. Damage is rolled between minDamage
 * and maxDamage, halved with rounding up by each of three target flags, and shown after a single
 * effect over the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/BreathSingle")]
public class EnemyBreathSingle : EnemyAction
{
    [SerializeField]
    private GameObject BattleEffect;

    [SerializeField]
    private int minDamage;
    [SerializeField]
    private int maxDamage;

    [SerializeField]
    private string battleMessageKey;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        var battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        yield return base.Action(RPGSceneManager, enemyNum);

        string db = Localize.Get(battleMessageKey);
        db = db.Replace("{name}", RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum].Name);
        RPGSceneManager.BattleSystem.SystemMessage = db;
        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        yield return new WaitForSeconds(0.4f / battleSpeed);

        var party = GetPartyTargetRandom(RPGSceneManager);
        // The roll uses no enemy stats; for example, a roll of 9 against a defending target with
        // IsCutBreathDamage becomes 5 and then 3.
        int damage = RPGSceneManager.BattleManager.RandomInt(minDamage, maxDamage);
        bool isResist = false;
        if (RPGSceneManager.BattleManager.Party[party].BattleParameter.IsCutBreathDamage)
        {
            damage = (damage + 1) / 2;
            // Only the IsCutBreathDamage reduction is reported to PlayerDamage as resisted.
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

        var g = GameObject.Instantiate(BattleEffect, Vector3.zero, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
        g.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[party].gameObject.transform.localPosition;
        // A negative x scale mirrors the prefab horizontally.
        g.gameObject.transform.localScale = new Vector3Int(-1, 1, 1);
        g.GetComponent<Animator>().SetFloat("speed", battleSpeed);
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerHitMagic");
        // The hit animation and effect run for this pause before damage is displayed.
        yield return new WaitForSeconds(1.0f / battleSpeed);
        yield return RPGSceneManager.BattleSystem.PlayerDamage(party, damage, isResist);
        yield return null;
    }
}
