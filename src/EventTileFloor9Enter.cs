/*
 * Entering this tile moves the player to the cell `to` on the same layer. It stops the walk
 * animation and BGM and runs the map-change transition. It then places the player, calls MoveEvent
 * at the new position, turns the dungeon light on and restarts the map BGM.
 */
using System.Collections;
using UnityEngine;

public class EventTileFloor9Enter : MapEventTile
{
    [SerializeField] Vector2Int to;

    public override IEnumerator OnTile(Player player = null)
    {
        RPGSceneManager.Player.StopAnimation();
        AudioManager.DestroyBgm();
        yield return RPGSceneManager.MapChange.ChangeMapCo();

        // `to` holds only x and y, so the z is taken from the player's current Pos.
        RPGSceneManager.SetPlayer(new Vector3Int(to.x, to.y, RPGSceneManager.Player.Pos.z));
        RPGSceneManager.MapManager.MoveEvent(RPGSceneManager.Player.Pos);

        // The light is always switched on here, unlike the matching exit tile.
        RPGSceneManager.MapManager.DungeonLight.gameObject.SetActive(true);

        RPGSceneManager.MapManager.ActiveMap.PlayBGM();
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
