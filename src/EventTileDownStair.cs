/*
 * A stairway down. Stepping on it stops the player's walk animation, then waits for
 * MapManager.DownStair to finish. Inspecting, commands and magic do nothing.
 */
using System.Collections;
using UnityEngine;

public class EventTileDownStair : MapEventTile
{
    public override IEnumerator OnTile(Player player = null)
    {
        RPGSceneManager.Player.StopAnimation();
        yield return RPGSceneManager.MapManager.DownStair();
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
