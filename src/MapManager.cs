/*
 * Keeps the dungeon's current floor, its per-floor save flags and the live map instance, and draws
 * what the party has charted onto a tile-based mini map. MapManager owns the floor number and
 * reads and writes MapSaveData's per-floor arrays at index Floor - 1. SetMap swaps in map prefabs.
 * MoveEvent runs on each step: it marks cells within the light radius as mapped and shrinks that
 * radius. MapSaveData holds the flags, FloorMax and NPC positions that outlive a floor change.
 * MapViewer, and MiniMap which derives from it, redraw the background, wall, event and position
 * tilemaps from those flags and blink the position layer. The per-floor properties need
 * MapSaveData, which LoadData sets, and a Floor of 1 or more.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// マップマネージャー
/// </summary>
public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Used to reach the player, party, skills, sub menu and floor-change transition; it must be
    /// assigned before MoveEvent, Mapping, SetMap or SetFloorNum run.
    /// </summary>
    public RPGSceneManager RPGSceneManager;
    /// <summary>
    /// Template copied with Instantiate when LoadData gets null, so a new game works on a copy and
    /// the serialized asset keeps its contents.
    /// </summary>
    [SerializeField] MapSaveData dummyData;
    public MapSaveData MapSaveData;
    /// <summary>
    /// Map prefabs in floor order: floor n uses element n - 1, and the count is the top floor for
    /// UpStair and SetMap.
    /// </summary>
    public List<Map> DungeonMaps = new List<Map>();
    /// <summary>
    /// 現在の階層数
    /// </summary>
    public int Floor;
    /// <summary>
    /// 現在のマップ
    /// </summary>
    public Map ActiveMap;
    /// <summary>
    /// 塔の名前
    /// </summary>
    public string MapName => ActiveMap.MapName;
    /// <summary>
    /// 階層文字
    /// </summary>
    public string FloorName => StringWidthConverter.ConvertToFullWidth(Floor.ToString() + "F");
    /// <summary>
    /// 塔名と階層数
    /// </summary>
    public string MapNameKanji => ActiveMap.MapNameKanji + "　" + FloorName;

    /// <summary>
    /// Room state of the active map's InRoomTile; MappingMass compares each cell's in-room flag
    /// against it.
    /// </summary>
    private bool IsInRoom => ActiveMap.InRoomTile.IsInRoom;
    /// <summary>
    /// Current floor's 400 explored flags, one per cell of the 20 by 20 grid at index x + y * 20;
    /// with Floor below 1 the Floor - 1 index is out of range.
    /// </summary>
    public bool[] IsMapped
    {
        get => MapSaveData.IsMapped[Floor - 1];
        set => MapSaveData.IsMapped[Floor - 1] = value;
    }
    /// <summary>
    /// Current floor's flags for event squares that have been removed; SetMap passes them to the
    /// new map.
    /// </summary>
    public bool[] IsBrokenEventMass
    {
        get => MapSaveData.IsBrokenEventMass[Floor - 1];
        set => MapSaveData.IsBrokenEventMass[Floor - 1] = value;
    }
    /// <summary>
    /// Current floor's revealed-trap flags, set by MappingMass and read by the mini map and by
    /// TrapTile.InitTile.
    /// </summary>
    public bool[] IsOpenTrap
    {
        get => MapSaveData.IsOpenTrap[Floor - 1];
        set => MapSaveData.IsOpenTrap[Floor - 1] = value;
    }
    /// <summary>
    /// Floor-wide reveal flag, set by VisibleTrap and cleared on each floor change by SetStartMap
    /// and SetFloorNum.
    /// </summary>
    public bool IsVisibleTrap => MapSaveData.IsVisibleTrap;
    /// <summary>
    /// Highest floor entered, raised by SetMap and not lowered here.
    /// </summary>
    public int FloorMax
    {
        get => MapSaveData.FloorMax;
        set => MapSaveData.FloorMax = value;
    }

    /// <summary>
    /// Pads the save data so every dungeon floor has an entry of at least 400 flags in each
    /// per-floor list, then adopts it. Missing entries are appended, and short ones are replaced by
    /// all-false arrays, which drops their old flags. Example: with five maps and a save holding
    /// two IsMapped entries, three blank arrays are appended, giving indices 0 to 4 for floors 1 to
    /// 5.
    /// </summary>
    public void LoadData(MapSaveData saveData)
    {
        if (saveData == null)
        {
            saveData = Instantiate(dummyData);
        }
        for (int i = 0; i < DungeonMaps.Count; i++)
        {
            bool[] newIsMapped = new bool[400];
            // One Add per pass is enough because i rises by one and every earlier index was filled
            // on an earlier pass.
            if (saveData.IsMapped.Count <= i)
            {
                saveData.IsMapped.Add(newIsMapped);
            }
            else if (saveData.IsMapped[i].Length < 400)
            {
                saveData.IsMapped[i] = newIsMapped;
            }

            bool[] newIsBrokenEventMass = new bool[400];
            if (saveData.IsBrokenEventMass.Count <= i)
            {
                saveData.IsBrokenEventMass.Add(newIsBrokenEventMass);
            }
            else if (saveData.IsBrokenEventMass[i].Length < 400)
            {
                saveData.IsBrokenEventMass[i] = newIsBrokenEventMass;
            }

            bool[] isOpenTrap = new bool[400];
            if (saveData.IsOpenTrap.Count <= i)
            {
                saveData.IsOpenTrap.Add(isOpenTrap);
            }
            else if (saveData.IsOpenTrap[i].Length < 400)
            {
                saveData.IsOpenTrap[i] = isOpenTrap;
            }
        }

        // Assigned only after every list is padded, so IsMapped and the other per-floor properties
        // find an entry for each map.
        MapSaveData = saveData;
    }
    /// <summary>
    /// Lets one frame pass after SetMap replaces the map before the mini map is drawn from it.
    /// </summary>
    IEnumerator UpdateMiniMapCo()
    {
        yield return null;
        UpdateMiniMap();
    }
    private void UpdateMiniMap()
    {
        // Draws the current floor's flags; the player's cell is drawn only when the player's
        // IsEnableViewPos is true.
        MiniMap.UpdateMiniMap(ActiveMap, IsMapped, IsOpenTrap, RPGSceneManager.Player.IsEnableViewPos, RPGSceneManager.Player.Pos);
    }

    /// <summary>
    /// Runs after each step: optional auto mapping, a mini map redraw, then a shrink of the light
    /// radius. The loss per step is 1/128 in easy mode or 1/96 otherwise when itemTomoshibi is
    /// held, and 1/64 or 1/32 without it. From the 3.5 set by SetStartMap, a normal-mode party
    /// without the item reaches zero after 112 steps (3.5 × 32).
    /// </summary>
    public void MoveEvent(Vector3Int pos)
    {
        if (RPGSceneManager.SkillManager.IsEnableAutoMapping(RPGSceneManager.BattleManager.Party))
        {
            Mapping(RPGSceneManager.Player);
        }

        // The redraw happens on every step, even without auto mapping, so the player marker
        // follows the party.
        UpdateMiniMap();

        if (RPGSceneManager.BattleManager.Items.Contains(itemTomoshibi))
        {
            if (GameManager.IsEasyMode)
            {
                DungeonLight.LightRadius -= 0.0078125f;
            }
            else
            {
                DungeonLight.LightRadius -= 0.010416667f;
            }
        }
        else
        {
            if (GameManager.IsEasyMode)
            {
                DungeonLight.LightRadius -= 0.015625f;
            }
            else
            {
                DungeonLight.LightRadius -= 0.03125f;
            }
        }

    }
    /// <summary>
    /// マップを更新する
    /// </summary>
    /// <param name="player"></param>
    public void Mapping(Player player)
    {
        // Tests all cells of the current floor on each call and marks those within reach; no flag
        // is cleared here.
        for (int i = 0; i < IsMapped.Length; i++)
        {
            float radius;
            // Lit maps use a fixed reach of 8 squares. Dark maps use the current light radius, so
            // the charted area shrinks as the light fades.
            if (ActiveMap.IsOnLight)
            {
                radius = 8;
            }
            else
            {
                radius = DungeonLight.LightRadius;
            }
            MappingCheck(i, player.Pos, radius);
            // Looping maps wrap every 20 squares, so the player's position is also tested shifted
            // by 20 in all eight directions. Example: at (1, 5), the right-shifted copy (21, 5)
            // lies 2 squares from cell (19, 5), which lets that cell be mapped across the wrap
            // edge.
            if (ActiveMap.IsLoop)
            {
                MappingCheck(i, player.Pos + Vector3Int.up * 20, radius);
                MappingCheck(i, player.Pos + Vector3Int.down * 20, radius);
                MappingCheck(i, player.Pos + Vector3Int.left * 20, radius);
                MappingCheck(i, player.Pos + Vector3Int.right * 20, radius);
                MappingCheck(i, player.Pos + (Vector3Int.up + Vector3Int.left) * 20, radius);
                MappingCheck(i, player.Pos + (Vector3Int.up + Vector3Int.right) * 20, radius);
                MappingCheck(i, player.Pos + (Vector3Int.down + Vector3Int.left) * 20, radius);
                MappingCheck(i, player.Pos + (Vector3Int.down + Vector3Int.right) * 20, radius);
            }
        }
        UpdateMiniMap();
    }
    /// <summary>
    /// マップを更新する
    /// </summary>
    /// <param name="posNum"></param>
    /// <param name="playerPos"></param>
    /// <param name="radius"></param>
    private void MappingCheck(int posNum, Vector3Int playerPos, float radius)
    {
        // Turns the cell number into grid coordinates, so 45 gives x 5, y 2. The player's z is
        // copied so that only the x-y distance counts.
        int x = posNum % 20;
        int y = posNum / 20;
        Vector3Int pos = new Vector3Int(x, y, playerPos.z);
        // The 0.2 slack lets squares whose centre lies just beyond the radius still count, so the
        // diagonal at distance about 1.41 is reached once the radius is at least 1.21.
        if (radius >= (playerPos - pos).magnitude - 0.2f)
        {
            MappingMass(posNum);
        }
    }
    /// <summary>
    /// マスをマッピングする
    /// </summary>
    /// <param name="posNum"></param>
    private void MappingMass(int posNum)
    {
        int index = posNum;
        int x = index % 20;
        int y = index / 20;
        Vector3Int pos = new Vector3Int(x, y, 0);
        Map.Mass mass = ActiveMap.GetMassData(pos);
        // A cell is marked only when its in-room flag matches IsInRoom. Inside a room only room
        // cells are charted, and outside only cells that are not in a room.
        if (mass.isInRoom && IsInRoom || (!mass.isInRoom && !IsInRoom))
        {
            IsMapped[index] = true;
            // While the floor's traps are revealed, mapping a cell also records its trap as open;
            // that per-floor flag stays after IsVisibleTrap is cleared.
            if (IsVisibleTrap)
            {
                IsOpenTrap[index] = true;
            }
        }
    }

    /// <summary>
    /// 初期位置にマップをセットする
    /// </summary>
    /// <param name="player"></param>
    public void SetStartMap(Player player)
    {
        // Starts the floor with traps hidden, no stored NPC positions and the light radius at 3.5,
        // then builds the map around the player's position.
        MapSaveData.IsVisibleTrap = false;
        MapSaveData.PosNPC.Clear();
        DungeonLight.LightRadius = 3.5f;
        SetMap(Floor, player.Pos);
    }
    /// <summary>
    /// マップをセットする
    /// </summary>
    /// <param name="floorNum"></param>
    /// <param name="pos"></param>
    public void SetMap(int floorNum, Vector3Int pos)
    {
        // A floor number above the map count is ignored, and Floor and the active map stay as they
        // were.
        if (floorNum > DungeonMaps.Count)
        {
            return;
        }
        // Floor is updated before InitMap so that IsOpenTrap and IsBrokenEventMass hand over the
        // new floor's flags.
        Floor = floorNum;
        if (Floor > FloorMax)
        {
            FloorMax = Floor;
        }
        // The previous map is destroyed and the replacement is made from prefab floorNum - 1;
        // ActiveMap must already hold a map at this point.
        Destroy(ActiveMap.gameObject);
        Debug.Log(floorNum);
        ActiveMap = Instantiate(DungeonMaps[floorNum-1]);
        ActiveMap.InitMap(this, pos, IsOpenTrap, IsBrokenEventMass, MapSaveData.PosNPC);
        ActiveMap.PlayBGM();

        // The dynamic light is shown only on dark maps; lit maps use the fixed reach in Mapping.
        DungeonLight.gameObject.SetActive(!ActiveMap.IsOnLight);

        RPGSceneManager.SubMenu.ResetSubMenu();
        StartCoroutine(UpdateMiniMapCo());
    }

    /// <summary>
    /// 上の階に上がる
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpStair()
    {
        // At the top floor, where Floor equals the map count, the coroutine ends without moving.
        if (Floor >= DungeonMaps.Count)
        {
            yield break;
        }

        yield return SetFloorNum(Floor + 1);
    }
    /// <summary>
    /// 下の階に下がる
    /// </summary>
    /// <returns></returns>
    public IEnumerator DownStair()
    {
        // Floor 1 is the lowest floor, so nothing happens there.
        if (Floor <= 1)
        {
            yield break;
        }

        yield return SetFloorNum(Floor - 1);
    }

    /// <summary>
    /// Changes floor with the transition. It stops the music and sets Floor first, so that
    /// MapNameKanji passed to the transition names the destination. It then moves the player's z to
    /// the floor number and rebuilds the map. Callers pass a floor from 1 to DungeonMaps.Count, as
    /// UpStair and DownStair ensure.
    /// </summary>
    public IEnumerator SetFloorNum(int floorNum)
    {
        AudioManager.DestroyBgm();
        Floor = floorNum;
        yield return RPGSceneManager.MapChange.ChangeMapCo(MapNameKanji);
        RPGSceneManager.Player.transform.position = new Vector3(
            RPGSceneManager.Player.transform.position.x,
            RPGSceneManager.Player.transform.position.y,
            Floor);
        // The trap reveal and the stored NPC positions belong to one floor, so both are dropped
        // before the new floor is built.
        MapSaveData.IsVisibleTrap = false;
        MapSaveData.PosNPC.Clear();
        SetMap(Floor, RPGSceneManager.Player.Pos);
    }
    /// <summary>
    /// 罠の表示を更新する
    /// </summary>
    /// <param name="map"></param>
    public void UpdateTrapVisual(Map map)
    {
        // Every trap is drawn when the floor was revealed or a party skill reveals traps;
        // otherwise TrapTile is set up from this floor's open flags and the map's IsLoop.
        if (MapSaveData.IsVisibleTrap || RPGSceneManager.SkillManager.IsVisibleTrap(RPGSceneManager.BattleManager.Party))
        {
            map.TrapTile.VisibleTrap();
        }
        else
        {
            map.TrapTile.InitTile(IsOpenTrap, map.IsLoop);
        }
    }
    /// <summary>
    /// 罠の表示を更新する
    /// </summary>
    public void VisibleTrap()
    {
        // Setting the flag makes MappingMass record traps as open from now until the floor
        // changes.
        MapSaveData.IsVisibleTrap = true;
        ActiveMap.TrapTile.VisibleTrap();
    }
    /// <summary>
    /// 表示しているマップのNPCの位置を更新する
    /// </summary>
    public void UpdatePosNPC()
    {
        // Rebuilt in the order of ActiveMap.Characters; SetMap hands this list to InitMap.
        MapSaveData.PosNPC.Clear();
        for (int i = 0; i < ActiveMap.Characters.Count; i++)
        {
            MapSaveData.PosNPC.Add(ActiveMap.Characters[i].Pos);
        }
    }
    /// <summary>
    /// 前のマスにイベントがあるかチェックして実行する
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    public IEnumerator InspectFront(Player player)
    {
        // Looks at the square the player faces. A character other than the player takes precedence
        // over an event tile on the same square and is cast to NPC.
        Map.Mass mass = ActiveMap.GetMassData(player.Pos + player.PlayerDirection);
        if (mass.character != null && mass.character != player)
        {
            yield return ((NPC)mass.character).InspectNPC();
        }
        else if (mass.mapEventTile != null)
        {
            yield return mass.mapEventTile.InspectTile(player);
        }
    }
    #region アニメーション
    public void PlayDoorSE()
    {
        AudioManager.PlaySE(doorSE);
    }
    /// <summary>
    /// Plays the door sound, then waits for the map's own door coroutine.
    /// </summary>
    public IEnumerator OpenDoor(Vector3Int doorPos)
    {
        AudioManager.PlaySE(doorSE);
        yield return ActiveMap.OpenDoor(doorPos);
    }
    [SerializeField] AudioClip wallSE;
    public IEnumerator HitWall(Vector3Int wallPos)
    {
        // Plays the bump sound once and yields a single frame.
        AudioManager.PlayOneSE(wallSE);
        yield return null;
    }
    [SerializeField] AudioClip wallAttackSE;
    /// <summary>
    /// Shakes the map sideways. After a 1/8 shift right, each of five cycles moves 1/4 left and
    /// then 1/4 right, two frames per move, so the map swings between +1/8 and -1/8. The last 1/8
    /// left returns it to its start. That is 22 frames of shaking, followed by a 0.5 second pause.
    /// </summary>
    public IEnumerator AttackWall(Vector3Int wallPos)
    {

        AudioManager.PlaySE(wallAttackSE);
        ActiveMap.transform.position += Vector3.right / 8;
        yield return null;
        yield return null;
        for (int i = 0; i < 5; i++)
        {
            ActiveMap.transform.position += Vector3.left / 4;
            yield return null;
            yield return null;
            ActiveMap.transform.position += Vector3.right / 4;
            yield return null;
            yield return null;
        }
        ActiveMap.transform.position += Vector3.left / 8;
        yield return new WaitForSeconds(0.5f);
    }
    [SerializeField] AudioClip wallAttackLargeSE;
    /// <summary>
    /// Same shake as AttackWall but with ten cycles (42 frames in all) and its own sound.
    /// </summary>
    public IEnumerator AttackWallLarge(Vector3Int wallPos)
    {
        AudioManager.PlaySE(wallAttackLargeSE);
        ActiveMap.transform.position += Vector3.right / 8;
        yield return null;
        yield return null;
        for (int i = 0; i < 10; i++)
        {
            ActiveMap.transform.position += Vector3.left / 4;
            yield return null;
            yield return null;
            ActiveMap.transform.position += Vector3.right / 4;
            yield return null;
            yield return null;
        }
        ActiveMap.transform.position += Vector3.left / 8;
        yield return new WaitForSeconds(0.5f);
    }
    #endregion
    #region TILE_MAP_MASK
    /// <summary>
    /// Parent for mask tilemaps; DestroyTileMapMask removes all of its children.
    /// </summary>
    [SerializeField] Grid gridTileMapMask;
    /// <summary>
    /// マップマスクを生成する
    /// </summary>
    public void SetTileMapMask(Tilemap tilemap)
    {
        DestroyTileMapMask();
        Tilemap tileMap = Instantiate(tilemap, Vector3.zero, Quaternion.identity, gridTileMapMask.transform);
        BoundsInt bounds = new BoundsInt(Vector3Int.zero, new Vector3Int(20, 20, 20));
        tileMap.SetTilesBlock(bounds, new TileBase[8000]);
    }
    /// <summary>
    /// すべてのマップマスクを破壊して解除する
    /// </summary>
    public void DestroyTileMapMask()
    {
        // Object.Destroy takes effect at the end of the frame, so the children can be destroyed
        // while being iterated; the old masks still exist until then.
        foreach (Transform item in gridTileMapMask.transform)
        {
            Destroy(item.gameObject);
        }
    }
    #endregion
    [SerializeField] private AudioClip doorSE;
    /// <summary>
    /// Redrawn by MapManager on each step, mapping pass and floor change.
    /// </summary>
    public MiniMap MiniMap;
    private void Start()
    {
        
    }

    /// <summary>
    /// When held in the party's Items, it slows the light loss in MoveEvent to half in easy mode
    /// and to a third in normal mode.
    /// </summary>
    [SerializeField] private Item itemTomoshibi;
    /// <summary>
    /// Its LightRadius is the reach Mapping uses on dark maps; SetStartMap resets it to 3.5.
    /// </summary>
    public DungeonLight DungeonLight;

    private void Update()
    {
        
    }
}
/// <summary>
/// マップのセーブデータ
/// Per-floor lists are indexed by floor minus one and each holds 400 flags for the 20 by 20
/// grid.
/// </summary>
public class MapSaveData : MonoBehaviour
{
    public MapManager MapManager;
    /// <summary>
    /// マップで表示した場合のマップが探索済みかどうか
    /// </summary>
    public List<bool[]> IsMapped = new List<bool[]>();
    /// <summary>
    /// マップのイベントのマスが削除されているかどうか
    /// </summary>
    public List<bool[]> IsBrokenEventMass = new List<bool[]>();
    /// <summary>
    /// 罠が表示されているかどうか
    /// マップ初期化は<see cref="MapManager.SetMap"/>
    /// </summary>
    public List<bool[]> IsOpenTrap = new List<bool[]>();
    /// <summary>
    /// 罠が表示されているかどうか
    /// マップ初期化は<see cref="SkillManager.GetEffectSkillPassiveTile"/>
    /// </summary>
    public bool IsVisibleTrap;
    /// <summary>
    /// NPCの位置
    /// </summary>
    public List<Vector3Int> PosNPC = new List<Vector3Int>();
    private bool[] dummyData = new bool[400];
    /// <summary>
    /// Highest floor entered; MapManager.FloorMax reads and raises it.
    /// </summary>
    public int FloorMax;
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
/// <summary>
/// ミニマップ
/// </summary>
public class MapViewer : MonoBehaviour
{
    [SerializeField] TileBase tileBaseBackground;
    [SerializeField] TileBase tileBaseNull;
    [SerializeField] TileBase tileBaseDoor;
    [SerializeField] TileBase tileTrap;
    [SerializeField] TileBase tilePos;
    [SerializeField] TileBase[] tileBaseWalls;

    [SerializeField] Tilemap tileMapBackground;
    [SerializeField] Tilemap tileMapEvent;
    [SerializeField] Tilemap tileMapPos;
    [SerializeField] Tilemap[] tileMapWalls;
    /// <summary>
    /// Eight neighbour offsets. Index i pairs with tileMapWalls[i] and tileBaseWalls[i], so both
    /// arrays need at least eight entries.
    /// </summary>
    Vector3Int[] direction = new Vector3Int[8] {
        new Vector3Int(0, 1, 0),
        new Vector3Int(-1, 0, 0),
        new Vector3Int(0, -1, 0),
        new Vector3Int(1, 0, 0),
        new Vector3Int(1, 1, 0),
        new Vector3Int(-1, 1, 0),
        new Vector3Int(-1, -1, 0),
        new Vector3Int(1, -1, 0) };
    /// <summary>
    /// The map last drawn by UpdateMiniMap.
    /// </summary>
    public Map ViewMap;
    /// <summary>
    /// ミニマップを更新する
    /// </summary>
    /// <param name="map"></param>
    /// <param name="isMappedList"></param>
    public void UpdateMiniMap(Map map, bool[] isMappedList, bool[] isOpenTrap, bool isEnableViewPos = false, Vector3Int playerPos = default)
    {
        tileMapBackground.ClearAllTiles();
        tileMapEvent.ClearAllTiles();
        tileMapPos.ClearAllTiles();

        ViewMap = map;

        for (int i = 0; i < direction.Length; i++)
        {
            tileMapWalls[i].ClearAllTiles();
        }

        int min;
        int max;
        if (map.IsLoop)
        {
            min = 0;
            max = 0;
        }
        else
        {
            min = -1;
            max = 1;
        }
        for (int y = min; y < map.FloorHeight + max; y++)
        {
            for (int x = min; x < map.FloorWidth + max; x++)
            {
                Vector3Int pos = new Vector3Int(x, y, 0);
                // Unmapped cells show tileBaseNull inside the floor and nothing in the outer ring.
                // IsMappedPos clamps the position, so a ring cell such as (-1, 3) follows the flag
                // of (0, 3).
                if (!IsMappedPos(pos, isMappedList))
                {
                    if (
                        x >= 0 && x < map.FloorWidth &&
                        y >= 0 && y < map.FloorHeight)
                    {
                        tileMapBackground.SetTile(pos, tileBaseNull);
                    }
                    else
                    {
                        tileMapBackground.SetTile(pos, null);
                    }
                    continue;
                }
                Map.Mass mass = map.GetMassData(pos);
                // An event square whose event has no mini map tile is drawn like a wall.
                bool isAdjoinsWall = (GetEventTileBase(mass.mapEventTile) == null) && (mass.mapEventTile != null);
                if (mass.isWall || isAdjoinsWall)
                {
                    tileMapBackground.SetTile(pos, null);
                }
                else if (mass.isFloor || (GetEventTileBase(mass.mapEventTile) != null))
                {
                    tileMapBackground.SetTile(pos, tileBaseBackground);
                    for (int i = 0; i < direction.Length; i++)
                    {
                        // The neighbour at pos - direction[i] gets wall tile i on layer i when it
                        // is a wall, or an unmovable event square without a mini map tile. For
                        // direction[0] = (0, 1) that neighbour is the cell below. A dummy square
                        // instead clears layer i at its own cell.
                        Map.Mass targetMass = map.GetMassData(pos - direction[i]);
                        isAdjoinsWall = (GetEventTileBase(targetMass.mapEventTile) == null) && (targetMass.mapEventTile != null) && (!targetMass.isMovable);
                        if (mass.isDummy)
                        {
                            tileMapWalls[i].SetTile(pos, null);
                        }
                        else if (targetMass.isWall || isAdjoinsWall)
                        {
                            tileMapWalls[i].SetTile(pos - direction[i], tileBaseWalls[i]);
                        }
                        else
                        {
                            tileMapWalls[i].SetTile(pos, null);
                        }
                    }
                }
                else
                {
                    tileMapBackground.SetTile(pos, tileBaseBackground);
                }

                // Later steps override earlier ones: a door replaces the background, a revealed
                // trap replaces the event tile, and a dummy square clears the background last.
                if (mass.isDoor)
                {
                    tileMapBackground.SetTile(pos, tileBaseDoor);
                }
                if (mass.mapEventTile != null)
                {
                    tileMapEvent.SetTile(pos, GetEventTileBase(mass.mapEventTile));
                }
                // A trap is shown only when this floor's isOpenTrap flag for the cell is set.
                if (mass.trap != null && isOpenTrap[pos.x + pos.y * 20])
                {
                    tileMapEvent.SetTile(pos, tileTrap);
                }
                if (mass.isDummy)
                {
                    tileMapBackground.SetTile(pos, null);
                }
            }
        }

        // The marker goes on its own layer so that TileMapPos can blink it without touching the
        // map.
        if (isEnableViewPos)
        {
            tileMapPos.SetTile(playerPos, tilePos);
        }
    }


    private void Start()
    {
        StartCoroutine(TileMapPos());
    }

    /// <summary>
    /// Turns the position layer on and off every half second; Start launches it and the loop has no
    /// exit.
    /// </summary>
    public IEnumerator TileMapPos()
    {
        while (true)
        {
            tileMapPos.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.5f);
            tileMapPos.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// 既にマッピングされた座標かどうか
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="isMappedList"></param>
    /// <returns></returns>
    private bool IsMappedPos(Vector3Int pos, bool[] isMappedList)
    {
        // A flag array shorter than 400 makes every cell read as unmapped instead of indexing past
        // its end.
        if (isMappedList.Length < 400)
        {
            return false;
        }
        else
        {
            int x = Mathf.Clamp(pos.x, 0, 19);
            int y = Mathf.Clamp(pos.y, 0, 19);
            return isMappedList[x + y * 20];
        }
    }
    /// <summary>
    /// Returns the event's mini map tile, or null when there is no event. A null result for an
    /// existing event makes UpdateMiniMap treat the square as wall-like.
    /// </summary>
    protected virtual TileBase GetEventTileBase(MapEventTile eventTile)
    {
        if(eventTile == null)
        {
            return null;
        }
        return eventTile.MiniMapTile;
    }
}
/// <summary>
/// ミニマップ
/// </summary>
public class MiniMap : MapViewer
{
    /// <summary>
    /// Gives the same result as the base method.
    /// </summary>
    protected override TileBase GetEventTileBase(MapEventTile eventTile)
    {
        if (eventTile == null)
        {
            return null;
        }
        return eventTile.MiniMapTile;
    }
}
