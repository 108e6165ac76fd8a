using System;
using System.Collections.Generic;
using UnityEngine.Tilemaps;
using static SceneKit;

/// <summary>
/// A tile asset of the floors and the map viewers: blank, told apart by its name.
/// </summary>
public sealed class MapTile : TileBase
{
}

/// <summary>
/// The dungeon's data: tiles and the trap assets, and the lookup of assets by name for the floor
/// layouts.
/// </summary>
internal static partial class GameData
{
    static readonly Dictionary<string, TileBase> tiles = new Dictionary<string, TileBase>();
    internal static List<Trap> Traps;

    // One tile asset a name.
    internal static TileBase Tile(string name)
    {
        if (!tiles.TryGetValue(name, out TileBase tile))
        {
            tile = Asset<MapTile>(name);
            tiles.Add(name, tile);
        }
        return tile;
    }

    static Trap NewTrap<T>(string name, string description) where T : Trap
    {
        T trap = Asset<T>(name);
        Set(trap, "tileBase", Tile("trap_" + typeof(T).Name));
        Set(trap, "trapName", name);
        Set(trap, "description", description);
        return trap;
    }

    static void MakeDungeon()
    {
        tiles.Clear();
        Traps = new List<Trap>
        {
            NewTrap<TrapArrow>("やのわな", "{name}：やが　とんでくる"),
        };
    }

    internal static Trap TrapOf(Type type)
    {
        return Traps.Find(trap => trap.GetType() == type);
    }

    /// <summary>
    /// The asset of this type and name among the tables (items, commands, spells, enemies, encounters).
    /// </summary>
    internal static object Named(Type type, string name)
    {
        var tables = new List<IEnumerable<UnityEngine.Object>>
        {
            NormalItems, BookItems, BookMagics, Weapons, Shields, Armors, Helmets, Commands,
            MageMagic, PriestMagic, HeroMagic, Enemies, Encounters, Traps
        };
        foreach (IEnumerable<UnityEngine.Object> table in tables)
        {
            foreach (UnityEngine.Object asset in table)
            {
                if (type.IsInstanceOfType(asset) && asset.name == name)
                {
                    return asset;
                }
            }
        }
        throw new KeyNotFoundException(type.Name + " " + name);
    }
}
