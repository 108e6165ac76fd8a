/*
 * Trap asset that moves the player: the position is looked up in the map's WarpPosFrom list and
 * the entry at the same index in WarpPosTo is the target, which stays (0, 0) when nothing matches
 * or no paired entry exists. The player is placed there, keeping z, and MoveEvent runs for the new
 * cell.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Trap/Warp")]
public class TrapWarp : Trap
{
    public override IEnumerator OnTile(RPGSceneManager manager)
    {
        yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE11").Replace("{name}", TrapName));

        var playerPos = new Vector2Int(manager.Player.Pos.x, manager.Player.Pos.y);
        var warpPos = Vector2Int.zero;

        for (int a = 0; a < manager.ActiveMap.TrapTile.WarpPosFrom.Count; a++)
        {
            if (playerPos == manager.ActiveMap.TrapTile.WarpPosFrom[a] && a < manager.ActiveMap.TrapTile.WarpPosTo.Count)
            {
                warpPos = manager.ActiveMap.TrapTile.WarpPosTo[a];
                break;
            }
        }

        // Default arguments give no titles and a fixed 0.8-second hold.
        yield return manager.MapChange.ChangeMapCo();

        manager.SetPlayer(new Vector3Int(warpPos.x, warpPos.y, manager.Player.Pos.z));
        manager.MapManager.MoveEvent(manager.Player.Pos);
    }
}
