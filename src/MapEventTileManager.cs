/*
 * Indexes every MapEventTile under this object for lookup by grid position. InitTile clears the
 * previous state and initializes each child tile. It stores each tile in a 20×20 array at its
 * PosNum, or in a fallback list when PosNum falls outside the array, and calls BreakTile on stored
 * tiles whose index is set in isBrokenEvent. GetEventTile reads the array for positions inside 0
 * to 19 on both axes, otherwise searches the list by exact position, and returns null when nothing
 * matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapEventTileManager : MonoBehaviour
{
    RPGSceneManager RPGSceneManager;

    // 配列
    MapEventTile[] eventTiles = new MapEventTile[20 * 20];

    // 配列に含まれない
    private List<MapEventTile> others = new List<MapEventTile>();


    // 初期化
    public void InitTile(RPGSceneManager manager, Map map, bool[] isBrokenEvent)
    {
        others.Clear();
        RPGSceneManager = manager;
        for (int i = 0; i < eventTiles.Length; i++)
        {
            eventTiles[i] = null;
        }
        MapEventTile[] tiles = GetComponentsInChildren<MapEventTile>();

        // 置かれたイベントタイルを初期化し、配列に置く
        foreach (var tile in tiles)
        {
            // Init runs before BreakTile, so overrides that set sprites or use the manager see an
            // initialized tile.
            tile.Init(manager, map);

            // 配列内に含まれないかどうか
            if (tile.PosNum < 0 || tile.PosNum >= eventTiles.Length)
            {
                // Tiles outside the array skip the broken-flag check, since isBrokenEvent is
                // indexed by the same PosNum.
                others.Add(tile);
                continue;
            }

            // 破壊済みのイベントなら破壊された状態にする
            if (isBrokenEvent[tile.PosNum])
            {
                eventTiles[tile.PosNum] = tile;
                tile.BreakTile();
            }
            else
            {
                eventTiles[tile.PosNum] = tile;
            }
        }
    }

    // タイル情報取得
    public MapEventTile GetEventTile(Vector3Int pos)
    {
        MapEventTile tile = null;

        // マップの範囲外の場合はlistから探す
        if (pos.x < 0 || pos.x >= 20 || pos.y < 0 || pos.y >= 20)
        {
            // Linear search through the list; the first tile whose Pos equals pos is returned.
            for (int i = 0; i < others.Count; i++)
            {
                if (others[i].Pos == pos)
                {
                    tile = others[i];
                    break;
                }
            }
        }
        else
        {
            tile = eventTiles[pos.x + pos.y * 20];
        }

        return tile;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
