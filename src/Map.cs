/*
 * Holds one floor: its tilemaps looked up by child name, NPCs, room masking, event and trap tiles,
 * and BGM and light settings. InitMap must run before the other methods, since it builds the
 * tilemap dictionary and binds the manager and player they use. GetMassData merges every layer at
 * a cell into one Mass record that movement, menus and warps read; on looping maps coordinates
 * wrap on a 20-cell grid. Light and music come from fixed fields unless optional LightTrigger or
 * MapBGM components decide them at runtime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class Map : MonoBehaviour {

    public string MapName = "ミカヅキのとう";
    public string MapNameKanji = "ミカヅキの塔";

    public MapManager MapManager;
    public List<EncounterEnemies> Encounters = new List<EncounterEnemies>();
    private int _encountNum = -1;

    [SerializeField] private bool isLoop;
    [SerializeField] private LightTrigger lightTrigger;
    [SerializeField] private bool isOnLight;
    public int BattleFieldTileNumber;

    [SerializeField] private MapBGM mapBGM;
    [SerializeField] private AudioClip introBGM;
    [SerializeField] private AudioClip loopBGM;

    private Dictionary<string, Tilemap> _tilemaps;

    private static readonly string BACKGROUND_TILEMAP_NAME = "Background";
    private static readonly string NONE_OBJECTS_TILEMAP_NAME = "NoneObjects";
    private static readonly string OBJECTS_TILEMAP_NAME = "Objects";
    private static readonly string DUMMY_OBJECTS_TILEMAP_NAME = "DummyObjects";
    private static readonly string NOT_ENCOUNT_TILEMAP_NAME = "NotEncount";
    private static readonly string DOORS_TILEMAP_NAME = "Doors";
    private static readonly string TRAP_TILEMAP_NAME = "Trap";
    private static readonly string TRAP_FLAG_TILEMAP_NAME = "TrapFlag";
    private static readonly string NPC_TILEMAP_NAME = "NPC";
    private static readonly string BATTLE_TILEMAP_NAME = "Battle";

    public InRoomTile InRoomTile;
    public MapEventTileManager MapEventTileManager;
    public MapEventTile Elevator;
    public TrapTile TrapTile;
    public Player Player;
    public bool IsDeffence;
    public bool IsNinjutsu;

    public int FloorHeight = 20;
    public int FloorWidth = 20;

    public List<NPC> Characters = new List<NPC>();

    public bool IsLoop {
        get {
            return isLoop;
        }
    }

    public bool IsOnLight {
        get {
            if(lightTrigger == null) {
                return isOnLight;
            }
            // With a trigger, the map is lit if either the fixed flag or the trigger says so.
            return isOnLight || lightTrigger.IsOnLight(MapManager.RPGSceneManager);
        }
    }

    public int EncountNum {
        get {
            return _encountNum;
        }
        set {
            _encountNum = value;
        }
    }

    private AudioClip IntroBGM {
        get {
            if(mapBGM == null) {
                return introBGM;
            }
            // An attached MapBGM replaces the fixed clips entirely, even when it returns null.
            return mapBGM.IntroBGM(MapManager.RPGSceneManager);
        }
    }
    private AudioClip LoopBGM {
        get {
            if (mapBGM == null) {
                return loopBGM;
            }
            return mapBGM.LoopBGM(MapManager.RPGSceneManager);
        }
    }

    /// <summary>
    /// Added to the cell corner from CellToWorld; on a unit grid, cell (2,3) gives (2.5, 3.6875).
    /// </summary>
    private Vector3 playerOffset = new Vector3(0.5f, 0.6875f, 0);

    public Grid Grid {
        get {
            // Fetched on every access rather than cached.
            return GetComponent<Grid>();
        }
    }

    public void SetHide() {
    }

    public void PlayBGM() {

        AudioManager.PlayBgm(LoopBGM, IntroBGM);
    }

    public void InitMap(MapManager manager, Vector3Int pos, bool[] isOpenTrap, bool[] isBrokenEvent, List<Vector3Int> posNPC) {
        MapManager = manager;
        _tilemaps = new Dictionary<string, Tilemap>();
        // Keys are child object names, so duplicate names make Add throw. Background, Objects,
        // Doors, Trap, TrapFlag, NPC and Battle are indexed directly and must exist, while
        // DummyObjects and NotEncount are checked with ContainsKey first.
        foreach (var tilemap in Grid.GetComponentsInChildren<Tilemap>()) {
            _tilemaps.Add(tilemap.name, tilemap);
        }
        _tilemaps[NPC_TILEMAP_NAME].GetComponent<TilemapRenderer>().sortingLayerID = 0;

        _tilemaps[BATTLE_TILEMAP_NAME].GetComponent<TilemapRenderer>().sortingLayerID = 0;

        Characters.Clear();
        foreach (var npc in GetComponentsInChildren<NPC>()) {
            Characters.Add(npc);
            npc.InitNPC();
        }

        // Saved positions are applied in child order; extra positions are ignored and NPCs without
        // one keep theirs.
        for(int i = 0; i < posNPC.Count; i++) {
            if(i < Characters.Count) {
                Characters[i].SetPosition(posNPC[i]);
            }
        }

        InRoomTile.InitTile(pos);
        MapEventTileManager.InitTile(MapManager.RPGSceneManager, this, isBrokenEvent);
        TrapTile.InitTile(isOpenTrap, isLoop, MapManager.RPGSceneManager);
        // GetCharacter reads Player, so GetMassData needs InitMap to have run first.
        Player = MapManager.RPGSceneManager.Player;
    }

    public void SetObjectMask() {
        // The mask source follows the room state: room objects inside a room, the full Objects
        // layer outside.
        if (InRoomTile.IsInRoom) {
            MapManager.SetTileMapMask(InRoomTile.InRoomObjects);
        } else {
            MapManager.SetTileMapMask(_tilemaps[OBJECTS_TILEMAP_NAME]);
        }
    }

    public void DestroyNPC(NPC npc) {

        // Only NPCs registered by InitMap are removed and destroyed.
        if (Characters.Contains(npc)) {
            Characters.Remove(npc);
            Destroy(npc.gameObject);
        }
    }

    public Vector3 GetWorldPos(Vector3Int pos) {
        return Grid.CellToWorld(pos) + playerOffset;
    }

    public IEnumerator OpenDoor(Vector3Int pos) {

        if (!_tilemaps[DOORS_TILEMAP_NAME].GetTile(pos)) {
            yield break;
        }

        _tilemaps[DOORS_TILEMAP_NAME].SetTile(pos, null);
        // On a looping map the door is also cleared at its copies 20 cells away in all eight
        // directions, e.g. a door at (3,5) also clears (3,25) and (23,25).
        if (isLoop) {
            _tilemaps[DOORS_TILEMAP_NAME].SetTile(pos + Vector3Int.up * 20, null);
            _tilemaps[DOORS_TILEMAP_NAME].SetTile(pos + Vector3Int.down * 20, null);
            _tilemaps[DOORS_TILEMAP_NAME].SetTile(pos + Vector3Int.left * 20, null);
            _tilemaps[DOORS_TILEMAP_NAME].SetTile(pos + Vector3Int.right * 20, null);
            _tilemaps[DOORS_TILEMAP_NAME].SetTile(pos + (Vector3Int.up + Vector3Int.left) * 20, null);
            _tilemaps[DOORS_TILEMAP_NAME].SetTile(pos + (Vector3Int.up + Vector3Int.right) * 20, null);
            _tilemaps[DOORS_TILEMAP_NAME].SetTile(pos + (Vector3Int.down + Vector3Int.left) * 20, null);
            _tilemaps[DOORS_TILEMAP_NAME].SetTile(pos + (Vector3Int.down + Vector3Int.right) * 20, null);
        }
        // The half-second wait happens only when a door was actually opened.
        yield return new WaitForSeconds(0.5f);
    }

    public void OnBattleTile(Vector3Int pos) {
        _tilemaps[BATTLE_TILEMAP_NAME].SetTile(pos, null);
    }

    private CharacterBase GetCharacter(Vector3Int pos) {

        CharacterBase c = null;
        // Matching the previous cell as well as the target makes a moving character block both;
        // the player is checked before NPCs.
        if (Player.TargetPosInt == pos || Player.TargetPosIntOld == pos) {
            c = Player;
        }
        else {
            for (int i = 0; i < Characters.Count; i++) {
                if (Characters[i].TargetPosInt == pos || Characters[i].TargetPosIntOld == pos) {
                    c = Characters[i];
                    break;
                }
            }
        }
        return c;
    }

    public Mass GetMassData(Vector3Int pos) {
        if (isLoop) {
            // Example: (-1,21) becomes (19,1). Any x or y from -20 upward wraps into 0 to 19, but
            // C#'s remainder stays negative below that.
            pos = new Vector3Int((pos.x + 20) % 20, (pos.y + 20) % 20, pos.z);
        }

        Mass mass = new Mass();
        mass.trapTile = _tilemaps[TRAP_TILEMAP_NAME].GetTile(pos);
        mass.trapFlagTile = _tilemaps[TRAP_FLAG_TILEMAP_NAME].GetTile(pos);
        mass.battleTile = _tilemaps[BATTLE_TILEMAP_NAME].GetTile(pos);
        mass.trap = TrapTile.GetTrap(mass.trapFlagTile);
        mass.isMovable = true;
        mass.isDummy = _tilemaps.ContainsKey(DUMMY_OBJECTS_TILEMAP_NAME) && _tilemaps[DUMMY_OBJECTS_TILEMAP_NAME].GetTile(pos);
        mass.isNotEncount = _tilemaps.ContainsKey(NOT_ENCOUNT_TILEMAP_NAME) && _tilemaps[NOT_ENCOUNT_TILEMAP_NAME].GetTile(pos);
        mass.character = GetCharacter(pos);
        mass.isWall = false;
        mass.isFloor = false;
        mass.isInRoom = InRoomTile.IsInRoomPos(pos);
        mass.isDoor = _tilemaps[DOORS_TILEMAP_NAME].GetTile(pos);
        mass.mapEventTile = MapEventTileManager.GetEventTile(pos);

        // Precedence: an event tile decides movability; otherwise an Objects tile is a wall, a
        // Background tile is floor, and a cell with neither is a wall.
        if (mass.mapEventTile != null) {
            mass.isMovable = mass.mapEventTile.IsMovable;
        } else if (_tilemaps[OBJECTS_TILEMAP_NAME].GetTile(pos)) {
            mass.isMovable = false;
            mass.isWall = true;
        } else if (_tilemaps[BACKGROUND_TILEMAP_NAME].GetTile(pos)) {
            mass.isFloor = true;
        } else if (_tilemaps[BACKGROUND_TILEMAP_NAME].GetTile(pos) == null) {
            mass.isMovable = false;
            mass.isWall = true;
        }

        // Any character on the cell blocks it regardless of the tiles.
        if (mass.character != null) {
            mass.isMovable = false;
        }

        // True only for a walkable cell that also has an NPC tile.
        mass.isMovableNPC = mass.isMovable && _tilemaps[NPC_TILEMAP_NAME].GetTile(pos) != null;

        return mass;
    }

    /// <summary>
    /// Each GetMassData call builds a new Mass, so later tile changes do not update one already
    /// returned.
    /// </summary>
    public class Mass {
        public bool isMovable;
        public bool isDummy;
        public bool isNotEncount;
        public bool isMovableNPC;
        public TileBase trapTile;
        public TileBase trapFlagTile;
        public TileBase battleTile;
        public Trap trap;
        public CharacterBase character;
        public bool isWall;
        public bool isFloor;
        public bool isInRoom;
        public bool isDoor;
        public MapEventTile mapEventTile;
    }
}
