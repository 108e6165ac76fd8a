/*
 * Enemy action that casts a stat buff over every living enemy. It announces the spell and stops if
 * the caster's Condition is ちんもく. It then marks each enemy as a target and as hit or missed,
 * spawns buff effects on the hits one after another, starts miss animations on the rest and shows
 * a final message. Every wait is divided by the battle speed, so a speed of 2 turns a 0.4 second
 * pause into 0.2 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 敵が全体のステイタスバフを実行する
/// </summary>
[CreateAssetMenu(menuName = "Enemy/EnemyAction/MagicBuffAll")]
public class EnemyActionBuffAll : EnemyAction
{
    /// <summary>
    /// ステイタスバフをかける
    /// </summary>
    [SerializeField]
    private BuffAllMagic buffAllMagic;

    /// <summary>
    /// 敵の行動
    /// </summary>
    /// <param name="RPGSceneManager"></param>
    /// <param name="enemyNum">敵の管理番号</param>
    /// <returns></returns>
    override public IEnumerator Action(RPGSceneManager RPGSceneManager, int enemyNum)
    {
        Enemy enemy = RPGSceneManager.BattleSystem.Encounter.Enemies[enemyNum];
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        yield return base.Action(RPGSceneManager, enemyNum);
        string message = Localize.Get("ENEMY_ACTION_MAGIC");
        // The localized template carries {name} and {magic} placeholders, filled with the caster's
        // name and the spell's name.
        message = message.Replace("{name}", enemy.Name).Replace("{magic}", buffAllMagic.Name);
        RPGSceneManager.BattleSystem.SystemMessage = message;
        RPGSceneManager.BattleSystem.EnemyImageController.EnemyImagesList[enemyNum].Animator.Play("EnemyAction", 0, 0);
        yield return new WaitForSeconds(0.4f / battleSpeed);
        //黙沈呪文
        if (enemy.Data.Condition == Condition.ちんもく)
        {
            // A caster whose Condition is ちんもく shows the silence message and ends the action here,
            // before the flash and before any stat changes.
            yield return new WaitForSeconds(0.5f / battleSpeed);
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("BATTLE_MAGIC_SILENCE");
            yield return new WaitForSeconds(0.8f / battleSpeed);
            yield break;
        }
        yield return RPGSceneManager.BattleSystem.MagicFlash(buffAllMagic.Color, true);

        // TargetList and HitList are built alongside Encounter.Enemies, with one entry per enemy
        // index. Dead enemies get false in both, so the later loops skip them.
        List<bool> TargetList = new List<bool>();
        List<bool> HitList = new List<bool>();
        bool isHit = false;
        string messageMiss = "";
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Dead)
            {
                TargetList.Add(false);
                HitList.Add(false);
                continue;
            }
            TargetList.Add(true);
            switch (buffAllMagic.StatusType)
            {
                case StatusType.Attack:
                    // The cap is checked before BuffRank is added, so the result can pass it:
                    // atkBuffBattle 1 with BuffRank 2 gives 3. Any value of 2 or more blocks
                    // further buffs, and the other three stats follow the same pattern.
                    if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.atkBuffBattle < 2)
                    {
                        HitList.Add(true);
                        RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.atkBuffBattle += buffAllMagic.BuffRank;
                        isHit = true;
                    }
                    else
                    {
                        HitList.Add(false);
                        // messageMiss keeps only the text for the latest blocked stat, and it is
                        // shown only if no enemy was buffed at all.
                        messageMiss = Localize.Get("BATTLE_BUFF_ATK_NO_UP");
                    }
                    break;
                case StatusType.Defense:
                    if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.defBuffBattle < 2)
                    {
                        HitList.Add(true);
                        RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.defBuffBattle += buffAllMagic.BuffRank;
                        isHit = true;
                    }
                    else
                    {
                        HitList.Add(false);
                        messageMiss = Localize.Get("BATTLE_BUFF_DEF_NO_UP");
                    }
                    break;
                case StatusType.Agi:
                    if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.agiBuffBattle < 2)
                    {
                        HitList.Add(true);
                        RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.agiBuffBattle += buffAllMagic.BuffRank;
                        isHit = true;
                    }
                    else
                    {
                        HitList.Add(false);
                        messageMiss = Localize.Get("BATTLE_BUFF_AGI_NO_UP");
                    }
                    break;
                case StatusType.Luc:
                    if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.lucBuffBattle < 2)
                    {
                        HitList.Add(true);
                        RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.lucBuffBattle += buffAllMagic.BuffRank;
                        isHit = true;
                    }
                    else
                    {
                        HitList.Add(false);
                        messageMiss = Localize.Get("BATTLE_BUFF_LUC_NO_UP");
                    }
                    break;
                default:
                    break;
            }
        }

        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (TargetList[i])
            {
                if (HitList[i])
                {
                    //先に生成したほうが見栄えが良い
                    GameObject battleEffect = Instantiate(buffAllMagic.BattleEffect
                        , RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i]
                        , Quaternion.identity, RPGSceneManager.BattleSystem.EnemyImageController.transform);
                    // Instantiate with a parent treats the given position as world space. The
                    // position is therefore set again as localPosition, placing the effect
                    // relative to EnemyImageController, where the encounter positions apply.
                    battleEffect.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.Encounter.EnemiesPosition[i];
                    // The effect's Animator speed follows the battle speed, matching the divided
                    // waits.
                    battleEffect.GetComponent<Animator>().SetFloat("speed", battleSpeed);

                    // Each hit waits before the next effect spawns, giving a staggered cascade
                    // across the enemies.
                    yield return new WaitForSeconds(0.2f / battleSpeed);
                }
            }
        }

        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (TargetList[i])
            {
                if (!HitList[i])
                {
                    // Miss animations are started as separate coroutines and are not awaited, so
                    // they all play together while the message appears.
                    RPGSceneManager.BattleSystem.StartCoroutine(RPGSceneManager.BattleSystem.EnemyMiss(i, false));
                }
            }
        }

        if (isHit)
        {
            // One successful buff is enough to show the spell's own message, even if other enemies
            // were already capped.
            RPGSceneManager.BattleSystem.SystemMessage = Localize.Get(buffAllMagic.BattleMessageKey);
        }
        else
        {
            RPGSceneManager.BattleSystem.SystemMessage = messageMiss;
        }
        yield return new WaitForSeconds(1.5f / battleSpeed);
    }
}
