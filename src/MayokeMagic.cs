/*
 * Dungeon-only field spell. Outside a dungeon FieldAction yields false; inside, it queues
 * EndMenuCoroutine and yields true. The queued routine shows a localized message and then calls
 * Player.Mayoke with the configured countMayoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Magic/Mayoke")]
public class MayokeMagic : Magic
{
    [SerializeField] private int countMayoke;
    public int CountMayoke
    {
        get { return countMayoke; }
    }

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        if (!(RPGSceneManager.InDungeon))
        {
            yield return false;
            yield break;
        }

        RPGSceneManager.EndMenuCoroutine = EndMenuCoroutine(RPGSceneManager);
        yield return true;
    }

    IEnumerator EndMenuCoroutine(RPGSceneManager RPGSceneManager)
    {
        yield return new WaitForSeconds(0.3f);
        yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE13"), null, true, false);
        // Called only after ShowMessage has completed, so the message always comes first.
        RPGSceneManager.Player.Mayoke(countMayoke);
    }
}
