/*
 * Gives the shared map viewer the large-map image of an event tile, or none when there is no event
 * tile.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class LargeMap : MapViewer {

    protected override TileBase GetEventTileBase(MapEventTile eventTile) {
        if (eventTile == null) {
            return null;
        }
        return eventTile.LargeMapTile;
    }
}
