/*
 * Defines the ninja's special command. In battle it tries to put a randomly drawn status condition
 * on every living enemy; on the field it sets a map flag against weak monsters. The battle
 * coroutine builds three lists indexed like Encounter.Enemies: alive flags, drawn conditions and
 * hit results. Conditions are written only after the effect has played. The condition display is
 * refreshed only when at least one enemy was hit.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

// 忍者
[CreateAssetMenu(menuName = "Command/Ninja")]
public class CommandNinja : SpecialCommand
{
    /// <summary>
    /// Prefab placed over the enemy area; its Animator takes a "speed" float set from battleSpeed.
    /// </summary>
    [SerializeField]
    private GameObject BattleEffect;

    [SerializeField]
    private List<Condition> conditionList = new List<Condition>(); // ランダムでどれか

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        // 呪文を唱えて、敵全体をステータス異常にする
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;
        string charaName = BattleManager.Party[party].charaName;
        RPGSceneManager.BattleSystem.SystemMessage = charaName + "は　なにか　つぶやいている…";
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerMagic");
        yield return new WaitForSeconds(1.0f / battleSpeed);

        // どのステータス異常を起こすのか抽選する
        List<Condition> conditionHitList = new List<Condition>();
        List<bool> TargetList = new List<bool>(); // true...生存、false...死亡

        // A condition is drawn for every slot, dead ones included, so conditionHitList stays
        // aligned with the enemy index used in the later loops.
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Dead)
            {
                TargetList.Add(false);
            }
            else
            {
                TargetList.Add(true);
            }

            // ステータス異常が何になるのか抽選
            int hitNumber = Random.Range(0, conditionList.Count);
            conditionHitList.Add(conditionList[hitNumber]);
        }

        bool message = false;
        List<bool> HitList = new List<bool>();
        // ステータス異常にかかるかを抽選
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            // Only living enemies in the normal condition are rolled. An enemy already under a
            // condition always counts as a miss and keeps its current one.
            if (TargetList[i] && RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Condition == Condition.ふつう)
            {
                // StatusAttack rolls the hit from the ninja's battle parameters against this
                // enemy's data for the drawn condition.
                bool isHit = BattleManager.StatusAttack(BattleManager.Party[party].BattleParameter, RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data, conditionHitList[i]);
                HitList.Add(isHit);
                if (isHit)
                {
                    message = true;
                }
            }
            else
            {
                HitList.Add(false);
            }
        }

        GameObject animObj = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.EnemyImageController.transform);
        // This is a fixed local offset inside the enemy image controller, not tied to any one
        // enemy's position.
        animObj.gameObject.transform.localPosition = new Vector3(0, 2.25f, 0);
        animObj.GetComponent<Animator>().SetFloat("speed", battleSpeed);
        yield return new WaitForSeconds(1.5f / battleSpeed);

        // Results are applied after the effect wait, so the change appears once the animation has
        // had its time.
        for (int i = 0; i < RPGSceneManager.BattleSystem.Encounter.Enemies.Count; i++)
        {
            if (TargetList[i] && HitList[i])
            {
                RPGSceneManager.BattleSystem.Encounter.Enemies[i].Data.Condition = conditionHitList[i];
            }
        }
        // message is true when at least one roll hit; only then is the condition display
        // refreshed.
        if (message)
        {
            RPGSceneManager.BattleSystem.SystemMessage = "モンスターの　たいちょうが　わるそうだ…";
            RPGSceneManager.BattleSystem.RefreshCondition();
        }
        else
        {
            RPGSceneManager.BattleSystem.SystemMessage = "しかし　うまくきまらなかった";
        }
        yield return new WaitForSeconds(1.5f / battleSpeed);
        yield return null;
    }

    public override IEnumerator PreBattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party)
    {
        List<string> messageList = new List<string>();
        string charaName = RPGSceneManager.BattleManager.Party[party].CharaName;
        messageList.Add(charaName + "は　にんじゅつをつかった！");
        messageList.Add("しばらくのあいだ　よわいモンスターが　よりつかなくなった！");
        yield return RPGSceneManager.MessageWindow.ShowMessage("", messageList, true, false);
        // IsNinjutsu is set here and never cleared; the flag lives on the active map.
        RPGSceneManager.ActiveMap.IsNinjutsu = true;
    }
}
