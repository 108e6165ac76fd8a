/*
 * A wall that a special command breaks to reveal a linked stair. The command waits for
 * AttackWallLarge and shows a message. It then calls BreakTile on stair, records this slot as
 * broken, sets IsOpenFloor6Stair and breaks this tile.
 */
using System.Collections;
using UnityEngine;

public class EventTileInori : MapEventTile
{
    [SerializeField] MapEventTile stair;

    public override IEnumerator OnTile(Player player = null)
    {
        yield return null;
    }

    public override IEnumerator InspectTile(Player player = null)
    {
        yield return null;
    }

    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        yield return RPGSceneManager.MapManager.AttackWallLarge(Vector3Int.zero);
        //壁を壊す
        yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE10"));

        //階段の表示　データをいろいろ直す
        stair.BreakTile();
        // The broken-slot entry and the stair flag are both written, so each stays set.
        RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;
        RPGSceneManager.EventFlag.IsOpenFloor6Stair = true;

        BreakTile();
    }

    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
