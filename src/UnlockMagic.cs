/*
 * Uses this spell on the event tile directly in front of the player inside a dungeon; the battle
 * action does nothing. The field action yields false outside a dungeon, when that square has no
 * event tile, or when the tile's IsEnableUseMagic rejects this spell. Otherwise it stores a
 * coroutine that waits briefly and then passes this spell to the tile's UseMagicTile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 正面のイベントタイルに魔法を使う
/// </summary>
[CreateAssetMenu(menuName = "Magic/Unlock")]
public class UnlockMagic : Magic
{
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        if (RPGSceneManager.InDungeon)
        {
            // The front square is the player's position plus PlayerDirection.
            var frontPosTile = RPGSceneManager.ActiveMap.GetMassData(RPGSceneManager.Player.Pos +
                                                           RPGSceneManager.Player.PlayerDirection).mapEventTile;
            if (frontPosTile == null || !frontPosTile.IsEnableUseMagic(this))
            {
                yield return false;
            }
            else
            {
                // The tile action is deferred to EndMenuCoroutine, so it runs after the menu
                // closes, not from inside the menu.
                RPGSceneManager.EndMenuCoroutine = EndMenuCoroutine(RPGSceneManager,frontPosTile);
                yield return true;
            }
        }
        else
        {
            yield return false;
        }
    }

    private IEnumerator EndMenuCoroutine(RPGSceneManager RPGSceneManager, MapEventTile mapEventTile)
    {
        yield return new WaitForSeconds(0.3f);

        // The tile receives this spell itself and a null second argument.
        yield return mapEventTile.UseMagicTile(this, null);
    }
}
