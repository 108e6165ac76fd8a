/*
 * Keeps the traps of a 20-wide map: trapFlagTile holds every trap tile, while trapTile shows only
 * those that have been opened. A cell's open flag lives at index x + y * 20, so (3, 5) is index
 * 103. InitTile rebuilds the shown layer from those flags, OnTile opens and fires the trap under a
 * position, and each Trap asset is found by matching its TileBase to the flag tile. On a looping
 * map an opened tile is also drawn one map width away in all eight directions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class TrapTile : MonoBehaviour
{
    public List<Trap> traps = new List<Trap>();

    public RPGSceneManager RPGSceneManager;

    public Tilemap trapTile;
    public Tilemap trapFlagTile;

    public List<Vector2Int> WarpPosFrom;
    public List<Vector2Int> WarpPosTo;

    public void InitTile(bool[] isOpenTrap, bool isLoop, RPGSceneManager manager = null)
    {
        if (manager != null)
        {
            RPGSceneManager = manager;
        }

        // The shown layer is cleared first, so only cells opened below appear afterwards.
        trapTile.ClearAllTiles();

        for (int a = 0; a < isOpenTrap.Length; a++)
        {
            // Index to cell: a = 45 gives (5, 2).
            Vector3Int pos = new Vector3Int(a % 20, a / 20, 0);

            var trap = GetTrap(pos);

            // A trap whose IsOpen is set is shown even if never stepped on, and that flag is
            // written back into the caller's array.
            if (isOpenTrap[a] || (trap != null && trap.IsOpen))
            {
                isOpenTrap[a] = true;

                var tile = trapFlagTile.GetTile(pos);

                OpenTrap(pos, tile, isLoop);
            }
        }
    }

    private Trap GetTrap(Vector3Int pos)
    {
        Trap trap = null;

        // Returns the first Trap whose TileBase equals the flag tile at pos, or null.
        for (int b = 0; b < traps.Count; b++)
        {
            if (traps[b].TileBase == trapFlagTile.GetTile(pos))
            {
                trap = traps[b];
                break;
            }
        }

        return trap;
    }

    public void VisibleTrap()
    {
        // Copies all 400 cells, 20 by 20, of the flag layer to the shown layer, without loop
        // copies.
        for (int a = 0; a < 400; a++)
        {
            Vector3Int pos = new Vector3Int(a % 20, a / 20, 0);

            trapTile.SetTile(pos, trapFlagTile.GetTile(pos));
        }
    }

    public IEnumerator OnTile(Vector3Int pos, bool isLoop)
    {
        // A cell with no flag tile holds no trap, so nothing happens.
        if (!trapFlagTile.GetTile(pos))
        {
            yield break;
        }

        RPGSceneManager.MapManager.IsOpenTrap[pos.x + pos.y * 20] = true;

        TileBase tile = trapFlagTile.GetTile(pos);

        OpenTrap(pos, tile, isLoop);

        // Every flag tile used on the map needs a matching Trap in traps for this call.
        yield return GetTrap(pos).OnTile(RPGSceneManager);
    }

    void OpenTrap(Vector3Int pos, TileBase tile, bool isLoop)
    {
        trapTile.SetTile(pos, tile);

        // Copies go 20 cells away; for example (3, 5) is also drawn at (3, 25), (23, 5), (3, -15)
        // and (23, 25).
        if (isLoop)
        {
            trapTile.SetTile(pos + Vector3Int.up * 20, tile);
            trapTile.SetTile(pos + Vector3Int.down * 20, tile);
            trapTile.SetTile(pos + Vector3Int.left * 20, tile);
            trapTile.SetTile(pos + Vector3Int.right * 20, tile);
            trapTile.SetTile(pos + (Vector3Int.up + Vector3Int.left) * 20, tile);
            trapTile.SetTile(pos + (Vector3Int.up + Vector3Int.right) * 20, tile);
            trapTile.SetTile(pos + (Vector3Int.down + Vector3Int.left) * 20, tile);
            trapTile.SetTile(pos + (Vector3Int.down + Vector3Int.right) * 20, tile);
        }
    }

    public Trap GetTrap(TileBase tile)
    {
        if (tile == null)
        {
            return null;
        }

        Trap trap = null;

        for (int a = 0; a < traps.Count; a++)
        {
            if (traps[a].TileBase == tile)
            {
                trap = traps[a];
                break;
            }
        }

        return trap;
    }

    #region MonoBehaviourMethod
    void Start()
    {

    }

    void Update()
    {

    }
    #endregion
}
