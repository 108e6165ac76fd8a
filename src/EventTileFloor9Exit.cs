/*
 * Leaving through this tile moves the player to the cell `to`. The sequence matches the floor-9
 * entrance: stop animation and BGM, run the transition, place the player, call MoveEvent and
 * restart the BGM. In addition, the dungeon light follows the map's own lighting, and the room
 * tile is re-initialised at the new position.
 */
using System.Collections;
using UnityEngine;

public class EventTileFloor9Exit : MapEventTile
{
    [SerializeField] Vector2Int to;

    public override IEnumerator OnTile(Player player = null)
    {
        RPGSceneManager.Player.StopAnimation();
        AudioManager.DestroyBgm();
        yield return RPGSceneManager.MapChange.ChangeMapCo();

        RPGSceneManager.SetPlayer(new Vector3Int(to.x, to.y, RPGSceneManager.Player.Pos.z));
        RPGSceneManager.MapManager.MoveEvent(RPGSceneManager.Player.Pos);

        // The light object is active only when the map is not lit by itself, so IsOnLight true
        // leaves it off.
        RPGSceneManager.MapManager.DungeonLight.gameObject.SetActive(!RPGSceneManager.MapManager.ActiveMap.IsOnLight);

        RPGSceneManager.MapManager.ActiveMap.PlayBGM();

       

        // This runs last, once the player has been placed at `to`, so InRoomTile starts from the
        // final cell.
        RPGSceneManager.MapManager.ActiveMap.InRoomTile.InitTile(RPGSceneManager.Player.Pos);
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
