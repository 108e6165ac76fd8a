// Stand-in for UnityEngine's Grid, GridLayout and the Tilemaps package (Tilemap, TileBase, TilemapRenderer): not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class GridLayout : Behaviour
    {
        // The grid whose cell gap places the cells.
        internal abstract Grid LayoutGrid { get; }

        // The world position of a cell's lower left corner: each cell steps by its size (1 by 1,
        // Unity's default) plus the gap from the grid's position (the grid is neither rotated nor scaled).
        public Vector3 CellToWorld(Vector3Int cellPosition)
        {
            Grid grid = LayoutGrid;
            Vector3 step = new Vector3(1f, 1f, 0f) + grid.cellGap;
            return grid.transform.position + new Vector3(cellPosition.x * step.x, cellPosition.y * step.y, cellPosition.z * step.z);
        }
    }

    public sealed class Grid : GridLayout
    {
        public Vector3 cellGap { get; set; }

        internal override Grid LayoutGrid => this;
    }
}

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject
    {
    }

    // A sparse map of cells to tiles. The cells are kept in two serialized lists so that
    // Instantiate copies them; a position index is built from them when first needed.
    public sealed class Tilemap : GridLayout
    {
        [SerializeField] private List<Vector3Int> cellPositions = new List<Vector3Int>();
        [SerializeField] private List<TileBase> cellTiles = new List<TileBase>();
        [System.NonSerialized] private Dictionary<Vector3Int, int> cellIndex;

        internal override Grid LayoutGrid => GetComponentInParent<Grid>();

        private Dictionary<Vector3Int, int> CellIndex
        {
            get
            {
                if (cellIndex == null)
                {
                    cellIndex = new Dictionary<Vector3Int, int>();
                    for (int i = 0; i < cellPositions.Count; i++)
                    {
                        cellIndex[cellPositions[i]] = i;
                    }
                }
                return cellIndex;
            }
        }

        public TileBase GetTile(Vector3Int position)
        {
            return CellIndex.TryGetValue(position, out int i) ? cellTiles[i] : null;
        }

        // A null tile empties the cell.
        public void SetTile(Vector3Int position, TileBase tile)
        {
            Dictionary<Vector3Int, int> index = CellIndex;
            if (index.TryGetValue(position, out int i))
            {
                if (tile != null)
                {
                    cellTiles[i] = tile;
                    return;
                }
                // Move the last cell into the freed slot.
                int last = cellPositions.Count - 1;
                cellPositions[i] = cellPositions[last];
                cellTiles[i] = cellTiles[last];
                index[cellPositions[i]] = i;
                cellPositions.RemoveAt(last);
                cellTiles.RemoveAt(last);
                index.Remove(position);
            }
            else if (tile != null)
            {
                index[position] = cellPositions.Count;
                cellPositions.Add(position);
                cellTiles.Add(tile);
            }
        }

        public void ClearAllTiles()
        {
            cellPositions.Clear();
            cellTiles.Clear();
            cellIndex = null;
        }

        // Sets every cell of the block from tileArray, x fastest, then y, then z.
        public void SetTilesBlock(BoundsInt position, TileBase[] tileArray)
        {
            Vector3Int start = position.position;
            Vector3Int size = position.size;
            int i = 0;
            for (int z = 0; z < size.z; z++)
            {
                for (int y = 0; y < size.y; y++)
                {
                    for (int x = 0; x < size.x; x++)
                    {
                        SetTile(new Vector3Int(start.x + x, start.y + y, start.z + z), tileArray[i]);
                        i++;
                    }
                }
            }
        }
    }

    public sealed class TilemapRenderer : Renderer
    {
    }
}
