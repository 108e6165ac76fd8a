/*
 * A dungeon exit. Stepping on it stops the player's walk animation and sets InDungeon to false.
 * The other handlers do nothing.
 */
using System.Collections;
using UnityEngine;

public class EventTileExit : MapEventTile
{
    public override IEnumerator OnTile(Player player = null)
    {
        RPGSceneManager.Player.StopAnimation();
        RPGSceneManager.InDungeon = false;
        yield return null;
    }

    public override IEnumerator InspectTile(Player player = null)
    {
        yield break;
    }

    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        yield break;
    }

    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
