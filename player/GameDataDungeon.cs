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
            NewTrap<TrapBomb>("ばくはつのわな", "{name}：ばくはつで　みんなが　きずつく"),
            NewTrap<TrapDark>("くらやみのわな", "{name}：めが　みえなくなる"),
            NewTrap<TrapHole>("おとしあな", "{name}：したの　かいに　おちる"),
            NewTrap<TrapIce>("こおりのゆか", "{name}：まえに　すべる"),
            NewTrap<TrapLight>("やみのわな", "{name}：あかりが　きえる"),
            NewTrap<TrapMagic>("まりょくのわな", "{name}：ＭＰが　なくなる"),
            NewTrap<TrapPoison>("どくのわな", "{name}：どくに　おかされる"),
            NewTrap<TrapSilence>("ちんもくのわな", "{name}：じゅもんが　となえられなくなる"),
            NewTrap<TrapWarp>("ワープのわな", "{name}：べつの　ばしょに　とばされる"),
        };
        // The floors' own finds: keys, the moon stone, the hero's gear.
        const ClassJob W = ClassJob.せんし, H = ClassJob.ゆうしゃ;
        NormalItems.Add(NewItem<NormalItem>("とびらのかぎ", 0, "かぎの　かかった　とびらを　あける"));
        NormalItems.Add(NewItem<NormalItem>("エレベーターのかぎ", 0, "エレベーターを　うごかす"));
        NormalItems.Add(NewItem<NormalItem>("つきのいし", 0, "つきの　ちからが　やどる　いし"));
        Weapons.Add(NewWeapon("ゆうしゃのつるぎ", 0, WeaponKind.Swowd, 10, Jobs(W, H), "ゆうしゃの　ための　けん"));
        Weapons.Add(NewWeapon("ひかりのつるぎ", 0, WeaponKind.Swowd, 15, Jobs(W, H), "ひかりを　やどした　けん"));
        Shields.Add(Guard<Shield>("ゆうしゃのたて", 0, 5, Jobs(W, H), "ゆうしゃの　たて"));
        Armors.Add(Guard<Armor>("ゆうしゃのよろい", 0, 7, Jobs(W, H), "ゆうしゃの　よろい"));
        Helmets.Add(Guard<Helmet>("ゆうしゃのかぶと", 0, 4, Jobs(W, H), "ゆうしゃの　かぶと"));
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
