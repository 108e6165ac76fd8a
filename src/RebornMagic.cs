/*
 * Revives one party member with Condition.し to Condition.ふつう at full MaxHP, at a cost to the
 * caster. In battle the caster's current HP is dealt as damage while the target recovers. In the
 * field the caster's HP is set to 0 unless the party is outside a dungeon and the caster has the
 * IsFukkatsu skill. Each path shows BattleEffect on the target and BattleEffect2 on the caster.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Magic/RebornMagic")]
public class RebornMagic : Magic
{

    /// <summary>
    /// Effect played on the caster's image to show the cost.
    /// </summary>
    [SerializeField]
    private GameObject BattleEffect2;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        yield return base.BattleAction(RPGSceneManager, party, target);

        int targetNumber = target;

        // Only the target's condition is checked here, not the caster's.
        if(BattleManager.Party[target].BattleParameter.Condition == Condition.し)
        {
            GameObject fab = Instantiate(BattleEffect, RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[targetNumber].gameObject.transform.localPosition, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
            fab.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[targetNumber].gameObject.transform.localPosition;
            fab.GetComponent<Animator>().SetFloat("speed", battleSpeed);

            BattleManager.Party[targetNumber].BattleParameter.Condition = Condition.ふつう;

            GameObject fab2 = Instantiate(BattleEffect2, RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[party].gameObject.transform.localPosition, Quaternion.identity, RPGSceneManager.BattleSystem.BattleImageController.transform);
            fab2.gameObject.transform.localPosition = RPGSceneManager.BattleSystem.BattleImageController.battlePlayerImages[party].gameObject.transform.localPosition;
            fab2.GetComponent<Animator>().SetFloat("speed", battleSpeed);

            yield return new WaitForSeconds(1.5f / battleSpeed);
            RPGSceneManager.BattleSystem.SystemMessage = RPGSceneManager.BattleManager.Party[targetNumber].charaName + battleMessage;
            // Damage equal to the caster's current HP runs alongside the target's recovery and is
            // not awaited; only the recovery holds this coroutine.
            RPGSceneManager.StartCoroutine(RPGSceneManager.BattleSystem.PlayerDamage(party, BattleManager.Party[party].BattleParameter.HP, false));
            yield return RPGSceneManager.BattleSystem.PlayerRecover(targetNumber, BattleManager.Party[targetNumber].BattleParameter.MaxHP);
            RPGSceneManager.BattleSystem.RefreshBattleStatusWindow();
            RPGSceneManager.BattleSystem.RefreshCondition();
        }
        else
        {
            // No target revived: a fixed message plays, followed by the same 1.5 / battleSpeed
            // wait.
            RPGSceneManager.BattleSystem.SystemMessage = "しかし\u3000うまくきまらなかった";
            yield return new WaitForSeconds(1.5f / battleSpeed);
        }


        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        // The final yielded bool tells the caller whether the spell took effect; this initial true
        // is always overwritten by one of the branches.
        bool result = true;
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        int targetNumber = target;

        // A caster with Condition.し cannot cast. If party equals target, this check passes only
        // for a living caster, the next check then fails, and the result is false.
        if(BattleManager.Party[party].BattleParameter.Condition == Condition.し)
        {
            result = false;
        }
        else if(BattleManager.Party[targetNumber].BattleParameter.Condition == Condition.し)
        {
            BattleManager.Party[targetNumber].BattleParameter.Condition = Condition.ふつう;
            // HP is set directly to MaxHP.
            BattleManager.Party[targetNumber].BattleParameter.HP = BattleManager.Party[targetNumber].BattleParameter.MaxHP;

            GameObject fab = Instantiate(BattleEffect, RPGSceneManager.MainMenu.MagicImage.battlePlayerImages[targetNumber].gameObject.transform.localPosition, Quaternion.identity, RPGSceneManager.MainMenu.MagicImage.transform);
            fab.gameObject.transform.localPosition = RPGSceneManager.MainMenu.MagicImage.battlePlayerImages[targetNumber].gameObject.transform.localPosition;
            fab.GetComponent<Animator>().SetFloat("speed", battleSpeed);

            // In a dungeon the caster always drops to 0 HP; outside one, only casters without
            // IsFukkatsu do. Only HP changes here; the caster's condition is left as it is.
            if (RPGSceneManager.InDungeon || !RPGSceneManager.SkillManager.IsFukkatsu(BattleManager.Party[party].BattleParameter))
            {
                BattleManager.Party[party].BattleParameter.HP = 0;
                GameObject fab2 = Instantiate(BattleEffect2, RPGSceneManager.MainMenu.MagicImage.battlePlayerImages[party].gameObject.transform.localPosition, Quaternion.identity, RPGSceneManager.MainMenu.MagicImage.transform);
                fab2.gameObject.transform.localPosition = RPGSceneManager.MainMenu.MagicImage.battlePlayerImages[party].gameObject.transform.localPosition;
                fab2.GetComponent<Animator>().SetFloat("speed", battleSpeed);
            }
            result = true;
        }
        else
        {
            result = false;
        }

        yield return result;
    }
}
