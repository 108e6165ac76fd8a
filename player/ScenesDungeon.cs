using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Tilemaps;
using static SceneKit;

/// <summary>
/// The tower's floors, read from the plain text layouts in Floors/ (their head tells the format),
/// and the dungeon's scene parts: light, mini map, message window dialogs, the map on Look and the
/// companions' name entry.
/// </summary>
public static partial class Scenes
{
    // The tilemaps the floor code finds by name; the room layers of InRoomTile come after them.
    static readonly string[] FloorLayers =
    {
        "Background", "NoneObjects", "Objects", "DummyObjects", "NotEncount", "Doors", "Trap", "TrapFlag", "NPC", "Battle",
        "InRoomFlag", "InRoomTile", "InRoomObjects", "Mask"
    };

    // Grid characters with a fixed meaning: the layers they put a tile on (floor under all but '#').
    static readonly Dictionary<char, string[]> FloorCells = new Dictionary<char, string[]>
    {
        { '#', new[] { "Objects" } }, { '.', new string[0] }, { '@', new string[0] }, { ',', new[] { "InRoomFlag" } },
        { '+', new[] { "Doors" } }, { 'B', new[] { "Battle" } }, { ':', new[] { "NotEncount" } },
        { '%', new[] { "DummyObjects" } }, { '~', new[] { "NPC" } }
    };

    // The floors built (the trial's reach) and the tower's floors the elevator lists.
    public const int FloorCount = 3;
    const int TowerFloors = 10;

    static partial void BuildDungeon(Transform r, RPGSceneManager rpg)
    {
        GameData.Make();
        MapManager mapManager = rpg.MapManager;
        Map placeholder = Add<Map>("ActiveMapPlaceholder", r);
        mapManager.ActiveMap = placeholder;
        for (int floor = 1; floor <= FloorCount; floor++)
        {
            mapManager.DungeonMaps.Add(BuildFloor(floor, rpg));
        }
        Set(rpg.Player, "speed", 7f);

        DungeonLight light = Add<DungeonLight>("DungeonLight", r);
        Set(light, "lightObj", Obj("Light", light.transform).AddComponent<RectTransform>());
        mapManager.DungeonLight = light;
        mapManager.MiniMap = Viewer<MiniMap>("MiniMap", r);
        BuildMessageWindow(r, rpg);
        BuildDungeonMap(r, rpg);

        // Companions' name entry: the letter-set page, then the letters.
        NameSetting nameSetting = Add<NameSetting>("NameSetting", r);
        rpg.NameSetting = nameSetting;
        Menu nameMenu = Add<Menu>("NameSettingMenu", nameSetting.transform);
        TextTypeMenuRoot textType = Page<TextTypeMenuRoot>(nameMenu, "TextType");
        nameMenu.FirstMenuRoot = textType;
        Set(nameSetting, "Menu", nameMenu);
        Set(nameSetting, "textInputMenuRoot", NameEntry(nameMenu, textType, null));
    }

    /// <summary>
    /// The message window and its three dialogs: yes/no, the elevator's floors, the password's
    /// four digits (Up/Down turn a digit, Decide closes).
    /// </summary>
    static void BuildMessageWindow(Transform r, RPGSceneManager rpg)
    {
        MessageWindow window = Add<MessageWindow>("MessageWindow", r);
        rpg.MessageWindow = window;
        Set(window, "Text", KeyIcon(window.transform, "Text"));
        Menu yesNo = Add<Menu>("MenuYesNo", window.transform);
        yesNo.FirstMenuRoot = Page<MenuRoot>(yesNo, "YesNo");
        Row(yesNo.FirstMenuRoot, "はい", MenuItem.Kind.Event, null, window.ChooseYes);
        Row(yesNo.FirstMenuRoot, "いいえ", MenuItem.Kind.Event, null, window.ChooseNo);
        Set(window, "menuYesNo", yesNo);

        // One row a floor of the tower but the current one (MessageWindow numbers them).
        Menu elevator = Add<Menu>("MenuElevator", window.transform);
        elevator.FirstMenuRoot = Page<MenuRoot>(elevator, "Floors");
        for (int i = 1; i < TowerFloors; i++)
        {
            Row(elevator.FirstMenuRoot, "", MenuItem.Kind.Event, null, window.ChooseFloorNum);
        }
        Set(window, "menuElevator", elevator);

        Menu password = Add<Menu>("MenuPassword", window.transform);
        MenuRootPassword digits = Page<MenuRootPassword>(password, "Password");
        digits.column = 4;
        Set(digits, "MessageWindow", window);
        password.FirstMenuRoot = digits;
        for (int i = 0; i < 4; i++)
        {
            Row(digits, "０", MenuItem.Kind.Event, null, password.Close);
        }
        Set(window, "menuPassword", password);
    }

    /// <summary>
    /// The map on Look: the large map, the 20 by 20 cursor grid (each cell's Decide is ChooseTile),
    /// the floor name and the cell's description.
    /// </summary>
    static void BuildDungeonMap(Transform r, RPGSceneManager rpg)
    {
        DungeonMap dungeonMap = Add<DungeonMap>("DungeonMap", r);
        rpg.DungeonMap = dungeonMap;
        Set(dungeonMap, "largeMap", Viewer<LargeMap>("LargeMap", dungeonMap.transform));
        Set(dungeonMap, "mapName", Label(dungeonMap.transform, "MapName"));
        Set(dungeonMap, "description", Label(dungeonMap.transform, "Description"));
        DungeonMapMenu menu = Add<DungeonMapMenu>("DungeonMapMenu", dungeonMap.transform);
        MapMenuRoot cells = Page<MapMenuRoot>(menu, "MapMenuRoot");
        cells.column = 20;
        menu.FirstMenuRoot = cells;
        // A cell is a cursor square over the large map: its text stays hidden.
        MenuItem cell = Add<MenuItem>("MapCell", Prefabs.Root);
        cell.TextObj = Label(cell.transform, "Cursor");
        cell.TextObj.gameObject.SetActive(false);
        cell.CurrentKind = MenuItem.Kind.Event;
        Set(menu, "menuItem", cell);
        var choose = new UnityEngine.Events.UnityEvent();
        choose.AddListener(menu.ChooseTile);
        Set(menu, "menuEvent", choose);
        Set(dungeonMap, "DungeonMapMenu", menu);
    }

    /// <summary>
    /// A map viewer (mini map, large map) with its layers and tiles.
    /// </summary>
    static T Viewer<T>(string name, Transform parent) where T : MapViewer
    {
        T viewer = Add<T>(name, parent);
        viewer.gameObject.AddComponent<Grid>();
        foreach (string field in new[] { "tileMapBackground", "tileMapEvent", "tileMapPos" })
        {
            Set(viewer, field, Add<Tilemap>(field, viewer.transform));
        }
        var walls = new Tilemap[8];
        var wallTiles = new TileBase[8];
        for (int i = 0; i < walls.Length; i++)
        {
            walls[i] = Add<Tilemap>("tileMapWalls" + i, viewer.transform);
            wallTiles[i] = GameData.Tile("wall" + i);
        }
        Set(viewer, "tileMapWalls", walls);
        Set(viewer, "tileBaseWalls", wallTiles);
        foreach (string field in new[] { "tileBaseBackground", "tileBaseNull", "tileBaseDoor", "tileTrap", "tilePos" })
        {
            Set(viewer, field, GameData.Tile(field));
        }
        return viewer;
    }

    public static string FloorFile(int floor)
    {
        return Path.Combine(AppContext.BaseDirectory, "Floors", "Floor" + floor + ".txt");
    }

    /// <summary>
    /// One floor prefab from its layout: a Grid with the named tilemaps, InRoomTile, the event
    /// tiles under MapEventTileManager, TrapTile and the NPCs.
    /// </summary>
    static Map BuildFloor(int floor, RPGSceneManager rpg)
    {
        List<string> lines = new List<string>();
        foreach (string line in File.ReadAllLines(FloorFile(floor)))
        {
            if (!line.StartsWith(";"))
            {
                lines.Add(line);
            }
        }
        GameObject obj = Obj("Floor" + floor, Prefabs.Root);
        obj.AddComponent<Grid>();
        Map map = obj.AddComponent<Map>();
        map.Encounters = GameData.Encounters.GetRange((floor - 1) * 2, 2);
        var layers = new Dictionary<string, Tilemap>();
        foreach (string name in FloorLayers)
        {
            layers[name] = Add<Tilemap>(name, obj.transform);
            layers[name].gameObject.AddComponent<TilemapRenderer>();
        }
        map.InRoomTile = obj.AddComponent<InRoomTile>();
        string[] roomFields = { "inRoomFlag", "inRoomTile", "inRoomObjects", "Background", "NoneObjects", "Objects", "mask" };
        string[] roomLayers = { "InRoomFlag", "InRoomTile", "InRoomObjects", "Background", "NoneObjects", "Objects", "Mask" };
        for (int i = 0; i < roomFields.Length; i++)
        {
            Set(map.InRoomTile, roomFields[i], layers[roomLayers[i]]);
        }
        Set(map.InRoomTile, "maskTileBase", GameData.Tile("Mask"));
        map.MapEventTileManager = Add<MapEventTileManager>("Events", obj.transform);
        map.TrapTile = obj.AddComponent<TrapTile>();
        map.TrapTile.trapTile = layers["Trap"];
        map.TrapTile.trapFlagTile = layers["TrapFlag"];
        map.TrapTile.WarpPosFrom = new List<Vector2Int>();
        map.TrapTile.WarpPosTo = new List<Vector2Int>();

        // The legend below the grid: "c Kind field=value ..." places Kind on every c; "map ..." sets the Map.
        var legend = new Dictionary<char, string[]>();
        for (int i = 20; i < lines.Count; i++)
        {
            string[] words = lines[i].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "map")
            {
                SetFields(map, words, 1, null);
            }
            else
            {
                legend[words[0][0]] = words;
            }
        }
        var placed = new Dictionary<char, Component>();
        var links = new List<Action>();
        for (int row = 0; row < 20; row++)
        {
            string line = lines[row];
            for (int x = 0; x < 20 && x < line.Length; x++)
            {
                char c = line[x];
                var cell = new Vector3Int(x, 19 - row, 0);
                layers["Background"].SetTile(cell, GameData.Tile("Floor"));
                if (FloorCells.TryGetValue(c, out string[] cellLayers))
                {
                    foreach (string layer in cellLayers)
                    {
                        layers[layer].SetTile(cell, GameData.Tile(layer));
                    }
                    if (c == '@')
                    {
                        Set(rpg.Player, "startPos", new Vector3Int(x, cell.y, floor));
                    }
                }
                else if (legend.TryGetValue(c, out string[] words))
                {
                    placed[c] = Place(map, layers, cell, words, placed, links);
                }
                else
                {
                    throw new InvalidDataException("Floor" + floor + ": no legend for '" + c + "'");
                }
            }
        }
        links.ForEach(link => link());
        return map;
    }

    /// <summary>
    /// Puts the legend's kind on a cell: a trap asset on TrapFlag, an NPC, or an event tile at the
    /// cell's centre.
    /// </summary>
    static Component Place(Map map, Dictionary<string, Tilemap> layers, Vector3Int cell, string[] words,
        Dictionary<char, Component> placed, List<Action> links)
    {
        Type type = typeof(Map).Assembly.GetType(words[1]);
        if (typeof(Trap).IsAssignableFrom(type))
        {
            Trap trap = GameData.TrapOf(type);
            layers["TrapFlag"].SetTile(cell, trap.TileBase);
            if (!map.TrapTile.traps.Contains(trap))
            {
                map.TrapTile.traps.Add(trap);
            }
            for (int i = 2; i < words.Length; i++)
            {
                // A warp trap's "to=x,y" pairs this cell with its landing cell.
                if (words[i].StartsWith("to="))
                {
                    map.TrapTile.WarpPosFrom.Add(new Vector2Int(cell.x, cell.y));
                    map.TrapTile.WarpPosTo.Add((Vector2Int)Convert(typeof(Vector2Int), words[i].Substring(3), null));
                }
            }
            return null;
        }
        Transform parent = typeof(NPC).IsAssignableFrom(type) ? map.transform : map.MapEventTileManager.transform;
        GameObject obj = Obj(words[1], parent);
        obj.transform.position = cell + new Vector3(0.5f, 0.5f, 0f);
        obj.AddComponent<SpriteRenderer>();
        Component component = obj.AddComponent(type);
        if (component is NPC npc)
        {
            npc.transform.position = cell + new Vector3(0.5f, 1f - 5f / 16f, 0f);
            obj.AddComponent<Animator>();
            foreach (string field in new[] { "FieldFrontA", "FieldFrontB", "FieldFrontC", "FieldLeftD", "FieldLeftE", "FieldBackF", "FieldBackG", "FieldBackH" })
            {
                Set(npc, field, Add<SpriteRenderer>(field, obj.transform));
            }
            npc.PlayerImages = GameData.Images[0][0];
        }
        links.Add(() =>
        {
            SetFields(component, words, 2, placed);
            Complete(component, words[1]);
        });
        return component;
    }

    /// <summary>
    /// What the editor's prefab would hold and the legend leaves out: a blank sprite, a map icon
    /// named after the kind, the effect prefab, empty lists.
    /// </summary>
    static void Complete(Component component, string kind)
    {
        foreach (FieldInfo field in SerializedFields(component.GetType()))
        {
            Type type = field.FieldType;
            object value = field.GetValue(component);
            if (type.IsValueType || type == typeof(string) || (value != null && !(value is UnityEngine.Object o && o == null)))
            {
                continue;
            }
            if (type == typeof(Sprite))
            {
                field.SetValue(component, GameData.Blank(kind + "." + field.Name));
            }
            else if (type == typeof(TileBase))
            {
                field.SetValue(component, GameData.Tile(kind + "." + field.Name));
            }
            else if (type == typeof(GameObject))
            {
                field.SetValue(component, GameData.Effect);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                field.SetValue(component, Activator.CreateInstance(type));
            }
        }
    }

    /// <summary>
    /// Sets fields from "name=value" words ("name" alone is true); see Convert for the values.
    /// </summary>
    static void SetFields(object target, string[] words, int start, Dictionary<char, Component> placed)
    {
        for (int i = start; i < words.Length; i++)
        {
            int eq = words[i].IndexOf('=');
            string name = eq < 0 ? words[i] : words[i].Substring(0, eq);
            if (name == "to" && target is Trap)
            {
                continue;
            }
            FieldInfo field = FieldOf(target.GetType(), name);
            object value = eq < 0 ? true : Convert(field.FieldType, words[i].Substring(eq + 1), placed);
            if (value is Type type)
            {
                value = ((Component)target).gameObject.AddComponent(type);
            }
            field.SetValue(target, value);
        }
    }

    /// <summary>
    /// A legend value: numbers, "x,y[,z]" vectors, items, encounters, spells and commands by name,
    /// a legend character for a placed tile, a component class (added beside), '|' between list entries.
    /// </summary>
    static object Convert(Type type, string text, Dictionary<char, Component> placed)
    {
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type element = type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(type);
            foreach (string part in text.Split('|'))
            {
                list.Add(Convert(element, part, placed));
            }
            return list;
        }
        if (type == typeof(Vector3Int) || type == typeof(Vector2Int))
        {
            string[] parts = text.Split(',');
            int x = int.Parse(parts[0]), y = int.Parse(parts[1]);
            return type == typeof(Vector2Int) ? (object)new Vector2Int(x, y) : new Vector3Int(x, y, parts.Length > 2 ? int.Parse(parts[2]) : 0);
        }
        if (type == typeof(string))
        {
            return text;
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, text);
        }
        if (type.IsPrimitive)
        {
            return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (typeof(MonoBehaviour).IsAssignableFrom(type) && placed != null && text.Length == 1)
        {
            return placed[text[0]];
        }
        if (typeof(MonoBehaviour).IsAssignableFrom(type))
        {
            return typeof(Map).Assembly.GetType(text);
        }
        return GameData.Named(type, text);
    }
}
