/*
 * Enemy action that revives one dead enemy in the encounter. It searches for a dead enemy starting
 * from the actor's own slot. If it finds one, it sends a copy of the actor's sprite gliding to
 * that slot, restores the target to full HP with condition ふつう and resets its image. Otherwise it
 * only shows a message and plays the action animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


[CreateAssetMenu(menuName = "Enemy/EnemyAction/Zoushoku")]
public class EnemyZoushoku : EnemyAction
{
    [SerializeField] EnemyImage EnemyPrefab;
    [SerializeField] AudioClip se;

    public override IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        Enemy enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;

        yield return base.Action(RPGSceneManager, enemyNum);

        bool isExistZoushoku = false;
        int targetZoushoku = 0;
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            // The index wraps round the list starting at enemyNum. With 4 enemies and enemyNum 2,
            // the slots checked are 2, 3, 0, 1, and the first dead one found is taken.
            int index = i + enemyNum;
            if (index >= RPGSceneManager.BattleSystem.Encounter.Enemies.Count) index -= RPGSceneManager.BattleSystem.Encounter.Enemies.Count;
            if (RPGSceneManager.BattleSystem.Encounter.Enemies[index].Data.Dead)
            {
                targetZoushoku = index;
                isExistZoushoku = true;
                break;
            }
        }

        if (isExistZoushoku)
        {
            // Comment
            string comt = Localize.Get("BATTLE_EMENY_ACTION7");
            comt = comt.Replace("{name}", enemy.Name);
            RPGSceneManager.BattleSystem.SystemMessage = comt;

            // Animation
            RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0.0f);
            yield return new WaitForSeconds(0.4f / battleSpeed);

            // インスタンス
            int stepNum = 30;
            Vector3 posFrom = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[enemyNum];
            Vector3 posTo = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[targetZoushoku];
            // This is the offset per step; 30 additions of it cover posTo minus posFrom.
            Vector3 deltaPos = (posTo - posFrom) / stepNum;
            EnemyImage enemyZoushoku = Instantiate(EnemyPrefab, posFrom, Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
            // Set again as localPosition because Instantiate treats its position argument as world
            // space, while EnemiesPosition is applied in the parent's local space here and in the
            // loop.
            enemyZoushoku.gameObject.transform.localPosition = posFrom;
            enemyZoushoku.image.GetComponent<SpriteRenderer>().sprite = enemy.Sprite;
            enemyZoushoku.SetAnimationSpeed(RPGSceneManager.BattleSystem.battleSpeed);
            enemyZoushoku.SetLayer();

            // 効果音
            AudioManager.PlaySE(se);

            // 移動
            for (int i = 0; i < stepNum; i++)
            {
                yield return new WaitForSeconds(0.05f / battleSpeed);
                enemyZoushoku.gameObject.transform.localPosition += deltaPos;
            }
            // Snaps to the exact target to remove any float drift left by the repeated additions.
            enemyZoushoku.gameObject.transform.localPosition = posTo;

            // Revival writes HP and condition directly, then ResetEnemyImage refreshes that slot
            // before the moving copy is destroyed.
            RPGSceneManager.BattleSystem.Encounter.Enemies[targetZoushoku].Data.HP = RPGSceneManager.BattleSystem.Encounter.Enemies[targetZoushoku].Data.MaxHP;
            RPGSceneManager.BattleSystem.Encounter.Enemies[targetZoushoku].Data.Condition = Condition.ふつう;
            RPGSceneManager.BattleSystem.EnemyImageController.ResetEnemyImage(targetZoushoku);
            Destroy(enemyZoushoku.gameObject);
            yield return new WaitForSeconds(1f / battleSpeed);
        }
        else
        {
            // Comment
            string comt = Localize.Get("BATTLE_EMENY_ACTION8");
            comt = comt.Replace("{name}", enemy.Name);
            RPGSceneManager.BattleSystem.SystemMessage = comt;

            RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0.0f);

            yield return new WaitForSeconds(1.5f / battleSpeed);
        }
    }
}
