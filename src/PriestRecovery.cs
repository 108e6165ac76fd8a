/*
 * Chooses between a single-target and an all-party recovery spell, based on
 * SkillManager.IsAllRecoveryMagic for the caster's parameters, in battle and in the field. In the
 * field it starts the chosen FieldAction as a coroutine, waits for it, and passes on the bool that
 * coroutine last yielded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Magic/PriestRecovery")]
public class PriestRecovery : Magic
{
    [SerializeField] private SingleRecoveryMagic singleMagic;
    [SerializeField] private AllRecoveryMagic allRecoveryMagic;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        if (RPGSceneManager.SkillManager.IsAllRecoveryMagic(BattleManager.Party[party].BattleParameter))
        {
            yield return allRecoveryMagic.BattleAction(RPGSceneManager, party, target);
        }
        else
        {
            yield return singleMagic.BattleAction(RPGSceneManager, party, target);
        }
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        bool result;
        BattleManager BattleManager = RPGSceneManager.BattleManager;

        IEnumerator magicCo;
        if (RPGSceneManager.SkillManager.IsAllRecoveryMagic(BattleManager.Party[party].BattleParameter))
        {
            magicCo = allRecoveryMagic.FieldAction(RPGSceneManager, party, target);
        }
        else
        {
            magicCo = singleMagic.FieldAction(RPGSceneManager, party, target);
        }
        // Yielding the started coroutine waits until it finishes; Current then holds its final
        // yielded value, which must be a bool or the cast throws.
        yield return RPGSceneManager.StartCoroutine(magicCo);
        result = (bool)magicCo.Current;
        yield return result;
    }
}
