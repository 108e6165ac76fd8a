/*
 * Root of the 20×20 map grid menu: converts the selected index to a tile position and, outside
 * warp mode, writes that tile's description to the map screen.
 */
using UnityEngine;

public class MapMenuRoot : MenuRoot {

    private DungeonMap DungeonMap {
        get {
            return RPGSceneManager.DungeonMap;
        }
    }
    private DungeonMapMenu DungeonMapMenu {
        get {
            return (DungeonMapMenu)MenuParent;
        }
    }
    private Vector3Int Pos {
        get {
            return new Vector3Int(_index % 20, 19 - _index / 20, 0);
        }
    }
    private int PosNum {
        get {
            // Equals Pos.x + Pos.y * 20, the layout of the saved IsMapped and IsOpenTrap arrays.
            // Example: index 0 gives (0,19) and 380.
            return _index % 20 + (19 - _index / 20) * 20;
        }
    }

    public override void ChangeMenuRoot() {
        base.ChangeMenuRoot();
        // Index 380 is the bottom-left cell, (0,0).
        Index = 380;
    }

    protected override void IndexSetting() {
        base.IndexSetting();

        if (DungeonMapMenu.IsWarp) {
            return;
        }

        // Precedence: unmapped, then a trap already opened, an event tile, a door, otherwise
        // blank; an unopened trap is not described.
        if (!DungeonMap.IsMapped[PosNum]) {
            DungeonMap.Description = "まだ　マッピングされていない";
        } else {
            var mass = DungeonMap.Map.GetMassData(Pos);
            if (mass.trap != null && DungeonMap.IsOpenTrap[PosNum]) {
                DungeonMap.Description = mass.trap.Description;
            } else if (mass.mapEventTile != null) {
                DungeonMap.Description = mass.mapEventTile.Description;
            } else if (mass.isDoor) {
                DungeonMap.Description = "トビラ";
            } else {
                DungeonMap.Description = "";
            }
        }
    }
}
