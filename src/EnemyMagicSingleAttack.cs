/*
 * Runs an enemy spell that damages one randomly chosen party member. After the cast message,
 * animation and silence check, it picks a slot with GetPartyTargetRandom and rolls and halves the
 * damage. It then shows the effect and the hit message, and waits for PlayerDamage to finish
 * before the turn ends.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/MagicSingleAttack")]
public class EnemyMagicSingleAttack : EnemyAction
{
    [SerializeField] private SingleAttackMagic singleAttack;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        Enemy enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];

        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        yield return base.Action(RPGSceneManager, enemyNum);

        string message = Localize.Get("ENEMY_ACTION_MAGIC");
        message = message.Replace("{name}", enemy.Name).Replace("{magic}", singleAttack.Name);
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


        yield return RPGSceneManager.BattleSystem.MagicFlash(singleAttack.Color, true);

        // Precondition: the chosen slot must hold a member, since the lines below read
        // Party[party] with no null check.
        int party = GetPartyTargetRandom(RPGSceneManager);

        int Damage = RPGSceneManager.BattleManager.RandomInt(singleAttack.MinDamage, singleAttack.MaxDamage);

        bool isResist = false;

        if (RPGSceneManager.BattleManager.Party[party].BattleParameter.IsCutMagicDamage)
        {
            // Halving rounds up: 10 becomes 5, then 3 with breath guard, then 2 when defending;
            // only the magic cut sets the resist flag.
            Damage = (Damage + 1) / 2;
            isResist = true;
        }

        if (RPGSceneManager.BattleManager.Party[party].BattleParameter.BreathGurad)
        {
            Damage = (Damage + 1) / 2;
        }

        if (RPGSceneManager.BattleManager.Party[party].BattleParameter.IsDefense)
        {
            Damage = (Damage + 1) / 2;
        }

        GameObject create = Instantiate(singleAttack.BattleEffect, Vector3.zero, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
        create.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[party].gameObject.transform.localPosition;
        // The negative x scale mirrors the effect, which sits at the target's image position.
        create.gameObject.transform.localScale = new Vector3Int(-1, 1, 1);
        create.GetComponent<Animator>().SetFloat("speed", battleSpeed);

        message = Localize.Get(singleAttack.BattleMessageKey).Replace("{name}", RPGSceneManager.BattleManager.Party[party].CharaName);
        RPGSceneManager.BattleSystem.SystemMessage = message;
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerHitMagic");

        yield return new WaitForSeconds(1.5f / battleSpeed);

        // Awaited rather than started, so the turn waits for this member's damage to finish before
        // ending.
        yield return RPGSceneManager.BattleSystem.PlayerDamage(party, Damage, isResist);

        yield return null;
    }
}
