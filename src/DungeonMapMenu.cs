/*
 * Turns the map screen into a 20×20 grid menu of 400 items, one per tile, and in warp mode checks
 * the chosen tile. Index i runs row by row from the top, so it maps to x = i % 20 and y = 19 - i /
 * 20.
 */
using UnityEngine;

public class DungeonMapMenu : Menu {

    public bool IsWarp;
    public int PosNum;

    [SerializeField] MenuItem menuItem;
    [SerializeField] UnityEngine.Events.UnityEvent menuEvent;
    private DungeonMap DungeonMap {
        get {
            return RPGSceneManager.DungeonMap;
        }
    }

    public void ChooseTile() {

        if (!IsWarp) {
            return;
        }

        // Example: index 21 gives x 1, y 18 and PosNum 361.
        var pos = new Vector3Int(CurrentMenuObj.Index % 20, 19 - CurrentMenuObj.Index / 20, 0);
        PosNum = pos.x + pos.y * 20;
        var mass = DungeonMap.Map.GetMassData(pos);

        // The menu closes only for a mapped, walkable, non-door tile; anything else resets PosNum
        // to -1 and plays the cancel sound.
        if (DungeonMap.IsMapped[PosNum] &&
            mass.isMovable &&
            !mass.isDoor
            ) {
            Close();
        } else {
            PosNum = -1;
            AudioManager.PlayCancelSE();
        }
    }

    protected override void Awake() {
        for (int i = 0; i < 400; i++) {
            var item = Instantiate(menuItem, FirstMenuRoot.transform);
            // Items sit 0.5 units apart, with each new row placed lower.
            item.transform.localPosition = new Vector3(i % 20 * 0.5f, -i / 20 * 0.5f, 0);
            item.Callbacks = menuEvent;
        }
        base.Awake();
    }

    public void MenuUpdate() {
        // Reassigns the index to itself; DungeonMap calls this after a floor change.
        FirstMenuRoot.Index = FirstMenuRoot.Index;
    }

}
