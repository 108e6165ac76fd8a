/*
 * Shows a full-screen dungeon map for any floor, either as a browsable grid menu that can also
 * pick a warp destination, or as a view-only display of the player's coordinates. Both entry
 * coroutines instantiate a hidden copy of every floor map, activate the screen, wait two frames,
 * draw the player's floor with SetFloor and run the large map's tile coroutine. The menu closing
 * or a cancel press ends them, after which the copies are destroyed and the screen hidden.
 * ViewFloor is 1-based and indexes both the copies and the saved per-floor arrays.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DungeonMap : MonoBehaviour {

    public string Description {
        get {
            return description.text;
        }
        set {
            description.text = value;
        }
    }

    public bool[] IsMapped {
        get {
            // Floor 1 reads index 0, so the saved arrays need one entry per floor.
            return RPGSceneManager.MapManager.MapSaveData.IsMapped[ViewFloor - 1];
        }
    }

    public bool[] IsOpenTrap {
        get {
            return RPGSceneManager.MapManager.MapSaveData.IsOpenTrap[ViewFloor - 1];
        }
    }

    public Map Map {
        get {
            return Maps[ViewFloor - 1];
        }
    }

    public int PosNum {
        get {
            return DungeonMapMenu.PosNum;
        }
    }

    [SerializeField] private RPGSceneManager RPGSceneManager;
    [SerializeField] private LargeMap largeMap;
    [SerializeField] private DungeonMapMenu DungeonMapMenu;
    [SerializeField] private TextMeshProUGUI mapName;
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private GameObject rightLeft;
    public int ViewFloor;

    /// <summary>
    /// Map copies exist only while a map screen is open and are destroyed on close.
    /// </summary>
    private List<Map> Maps = new List<Map>();
    /// <summary>
    /// Always empty, so InitMap repositions no NPC on the copies.
    /// </summary>
    private List<Vector3Int> posDummy = new List<Vector3Int>();


    public IEnumerator OpenMap(MapManager manager,bool isWarp = false) {

        AudioManager.PlayDecideSE();

        mapName.text = "";
        description.text = "";
        rightLeft.SetActive(false);

        Maps.Clear();
        for (int i = 0; i < manager.DungeonMaps.Count; i++) {
            var map = Instantiate(manager.DungeonMaps[i]);
            // Floor i's saved trap and broken-event flags make each copy match the saved state.
            map.InitMap(manager, Vector3Int.zero, manager.MapSaveData.IsOpenTrap[i],manager.MapSaveData.IsBrokenEventMass[i], posDummy);
            RPGSceneManager.MapManager.UpdateTrapVisual(map);
            map.SetHide();
            Maps.Add(map);
        }

        gameObject.SetActive(true);

        // Two frames pass after activation so the screen and copies run their first frames before
        // the floor is drawn.
        yield return null;
        yield return null;

        DungeonMapMenu.IsWarp = isWarp;
        SetFloor(manager.Floor, RPGSceneManager.Player.IsEnableViewPos);
        // -1 means no warp target yet; DungeonMapMenu.ChooseTile sets it only for an accepted
        // tile.
        DungeonMapMenu.PosNum = -1;

        if (isWarp) {
            description.text = "どこに　ワープしますか？";
        }

        var rightLeftCo = RightLeft();
        var tileMapPosCo = largeMap.TileMapPos();

        StartCoroutine(rightLeftCo);
        largeMap.StartCoroutine(tileMapPosCo);

        // Blocks until the menu closes, while floor switching and the tile coroutine run
        // alongside.
        yield return DungeonMapMenu.OpenMenuCo();

        StopCoroutine(rightLeftCo);
        largeMap.StopCoroutine(tileMapPosCo);

        for(int i = 0; i < Maps.Count; i++) {
            Destroy(Maps[i].gameObject);
        }
        Maps.Clear();

        // In warp mode no cancel sound plays when the menu closes.
        if (!isWarp) {
            AudioManager.PlayCancelSE();
        }

        gameObject.SetActive(false);
    }


    public IEnumerator ViewMap(MapManager manager, Player player) {

        mapName.text = "";

        var n = StringWidthConverter.ConvertToFullWidth(player.Pos.y.ToString());
        var e = StringWidthConverter.ConvertToFullWidth(player.Pos.x.ToString());

        // Above Y 30 both coordinates show as "？", the same threshold LightTriggerFloor9 and
        // MapBGMFloor9 use.
        if(player.Pos.y > 30){
            n = "？";
            e = "？";
        }

        description.text = "げんざいち　きた：" + n + "　ひがし：" + e;
        rightLeft.SetActive(false);

        Maps.Clear();
        for (int i = 0; i < manager.DungeonMaps.Count; i++) {
            var map = Instantiate(manager.DungeonMaps[i]);
            map.InitMap(manager, Vector3Int.zero, manager.MapSaveData.IsOpenTrap[i], manager.MapSaveData.IsBrokenEventMass[i], posDummy);
            RPGSceneManager.MapManager.UpdateTrapVisual(map);
            map.SetHide();
            Maps.Add(map);
        }

        gameObject.SetActive(true);

        yield return null;
        yield return null;

        // Unlike OpenMap, the player marker is requested regardless of IsEnableViewPos.
        SetFloor(manager.Floor, true);

        var tileMapPosCo = largeMap.TileMapPos();
        largeMap.StartCoroutine(tileMapPosCo);

        // Polled once per frame; a cancel press while input is enabled is the only exit.
        while (true) {
            if (RPGSceneManager.IsInputEnable && RPGSceneManager.PlayerInput.currentActionMap[RPGSceneManager.INPUT_CANCEL].triggered) {
                break;
            }
            yield return null;
        }

        largeMap.StopCoroutine(tileMapPosCo);

        for (int i = 0; i < Maps.Count; i++) {
            Destroy(Maps[i].gameObject);
        }
        Maps.Clear();

        gameObject.SetActive(false);
    }

    private IEnumerator RightLeft() {

        // With one floor there is nothing to switch to, so the arrows stay hidden and the
        // coroutine ends.
        if(Maps.Count <= 1) {
            rightLeft.SetActive(false);
            yield break;
        }

        rightLeft.SetActive(true);
        while (true) {

            if (RPGSceneManager.IsInputEnable && RPGSceneManager.PlayerInput.currentActionMap[RPGSceneManager.INPUT_RIGHT].triggered) {
                AudioManager.PlayDecideSE();
                SetFloor(ViewFloor + 1, RPGSceneManager.Player.IsEnableViewPos);
                // Reapplies the current menu index so the selected tile's description refreshes
                // for the new floor.
                DungeonMapMenu.MenuUpdate();
                // This extra yield plus the loop's own means two frames pass after a switch before
                // input is read again.
                yield return null;
            } else
            if (RPGSceneManager.IsInputEnable && RPGSceneManager.PlayerInput.currentActionMap[RPGSceneManager.INPUT_LEFT].triggered) {
                AudioManager.PlayDecideSE();
                SetFloor(ViewFloor - 1, RPGSceneManager.Player.IsEnableViewPos);
                DungeonMapMenu.MenuUpdate();
                yield return null;
            }
            yield return null;
        }
    }

    public void SetFloor(int floor, bool enableViewPos) {

        // Wraps around: with FloorMax 10, floor 0 becomes 10 and floor 11 becomes 1.
        if (floor < 1) {
            ViewFloor = RPGSceneManager.MapManager.FloorMax;
        } else
        if(floor > RPGSceneManager.MapManager.FloorMax) {
            ViewFloor = 1;
        }
        else {
            ViewFloor = floor;
        }

        // The player marker appears only on the floor the player is actually on.
        var showPlayerPos = enableViewPos && ViewFloor == RPGSceneManager.MapManager.Floor;

        largeMap.UpdateMiniMap(Map, IsMapped, IsOpenTrap, showPlayerPos, RPGSceneManager.Player.Pos);

        mapName.text = Map.MapName + "　" + StringWidthConverter.ConvertToFullWidth(ViewFloor.ToString() + "F");
    }

    // Start is called before the first frame update
    void Start() {
        // Starts hidden; only OpenMap and ViewMap activate it.
        posDummy.Clear();
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {

    }
}
