/*
 * Dungeon-only field spell. FieldAction yields false outside a dungeon; otherwise it queues
 * EndMenuCoroutine and yields true. The queued routine marks the surroundings through
 * MapManager.Mapping, shows a fixed message, then waits while DungeonMap.ViewMap displays the
 * result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Magic/Map")]
public class MapMagic : Magic
{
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
        // Mapping runs before the message so the map view opened afterwards already includes it.
        RPGSceneManager.MapManager.Mapping(RPGSceneManager.Player);
        yield return RPGSceneManager.MessageWindow.ShowMessage("あたりのちけいを\u3000マッピングした！", null, true, false);
        yield return RPGSceneManager.DungeonMap.ViewMap(RPGSceneManager.MapManager, RPGSceneManager.Player);
    }
}
