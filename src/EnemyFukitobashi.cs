/*
 * Runs one enemy turn that may remove a party member from the battle. After the base action, the
 * message and the enemy animation, it picks a random party slot and asks
 * BattleManager.StatusAttack for a hit. On a hit the member is moved into PlayableChara and its
 * Party slot becomes null, which is why the other actions here skip null slots.
 */
using System.Collections;
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy/EnemyAction/Fukitobashi")]
public class EnemyFukitobashi : EnemyAction
{
    [SerializeField] private GameObject BattleEffect;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        Enemy enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];

        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        BattleManager BattleManager = RPGSceneManager.BattleManager;

        yield return base.Action(RPGSceneManager, enemyNum);

        string message = Localize.Get("BATTLE_EMENY_ACTION11");
        message = message.Replace("{name}", enemy.Name).Replace("{name}", enemy.Name);
        RPGSceneManager.BattleSystem.SystemMessage = message;

        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0f);
        // Every wait is divided by battleSpeed, so at a speed of 2 this pause lasts 0.2 seconds.
        yield return new WaitForSeconds(0.4f / battleSpeed);

        int party = GetPartyTargetRandom(RPGSceneManager);

        BattlePlayer targetPlayer = BattleManager.Party[party];

        bool isHit = BattleManager.StatusAttack(enemy.Data, targetPlayer.BattleParameter, Condition.ふつう);

        // These overrides come after StatusAttack, so the roll still runs but can never remove the
        // main character or the only remaining member.
        if (targetPlayer.IsMainCharacter)
        {
            isHit = false;
        }
        else if (BattleManager.NumberPartyMember == 1)
        {
            isHit = false;
        }

        if (isHit)
        {
            GameObject create = Instantiate(BattleEffect, Vector3.zero, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
            create.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[party].gameObject.transform.localPosition;
            create.gameObject.transform.localScale = new Vector3Int(-1, 1, 1);

            create.GetComponent<Animator>().SetFloat("speed", battleSpeed);

            yield return new WaitForSeconds(0.3f / battleSpeed);

            RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerFukitobashi");


            // The member stays reachable through PlayableChara while its slot is set to null, so
            // any later loop over Party must allow for the empty slot.
            BattleManager.PlayableChara.Add(targetPlayer);
            BattleManager.Party[party] = null;

            message = Localize.Get("BATTLE_EMENY_ACTION12");
            message = message.Replace("{name}", targetPlayer.charaName);
            RPGSceneManager.BattleSystem.SystemMessage = message;

            RPGSceneManager.BattleSystem.RefreshCondition();
            yield return new WaitForSeconds(1.0f / battleSpeed);
        }
        else
        {
            yield return RPGSceneManager.BattleSystem.PlayerMiss(party, false);
        }

        // This wait runs after both branches, so a hit pauses 1.0 plus 1.0 seconds at speed 1.
        yield return new WaitForSeconds(1.0f / battleSpeed);
    }
}
