/*
 * An elevator used by inspecting it while facing up. Until IsEnableUseElevator is set, having
 * itemKey in Items sets the flag. Once the flag is set, the player picks a floor. The player and
 * the map's Elevator box are then slid up or down over 100 frames before MapManager.SetFloorNum
 * switches floors.
 */
using System.Collections;
using UnityEngine;

public class EventTileElevator : MapEventTile
{
    [SerializeField] Item itemKey;
    [SerializeField] AudioClip se;

    public override IEnumerator OnTile(Player player = null)
    {
        yield return null;
    }

    public override IEnumerator InspectTile(Player player = null)
    {
        // Facing any other direction does nothing; this dereference needs a non-null player.
        if(player.PlayerDirection != Vector3Int.up)
        {
            yield break;
        }

        if(RPGSceneManager.EventFlag.IsEnableUseElevator)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessageElevator(Localize.Get("ENENT_MESSAGE02"));

            // A FloorNum of 0 from the floor-choice window ends the inspection with no move.
            if (RPGSceneManager.MessageWindow.FloorNum == 0)
            {
                yield break;
            }

            // In trial mode, floors above FloorNumTrial are refused with a message.
            if(RPGSceneManager.MessageWindow.FloorNum > GameManager.FloorNumTrial && GameManager.IsTrial == true)
            {
                yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("TRIAL_MESSAGE02"));
            }
            else
            {
                // The grid position and sorting layer are saved here because the slide moves the
                // transform; both are restored around the floor change.
                Vector3Int pos = RPGSceneManager.Player.Pos;
                int layer = RPGSceneManager.Player.GetLayer;

                // The elevator box is put on the player's sorting layer so the two draw together
                // during the ride.
                Map.Elevator.GetComponent<SpriteRenderer>().sortingLayerID = layer;

                // dir is +1 for going up and -1 when the chosen floor is below the current one;
                // only the downward ride sets the object mask.
                int dir = 1;
                if (RPGSceneManager.MessageWindow.FloorNum < RPGSceneManager.MapManager.Floor)
                {
                    dir = -1;
                    Map.SetObjectMask();
                }

                AudioManager.PlaySE(se);

                // The step on frame i is i/100 units, so the motion speeds up. The total is
                // (0+1+…+99)/100 = 49.5 units over 100 frames.
                for (int i = 0; i < 100; i++)
                {
                    RPGSceneManager.Player.transform.position += Vector3.up * i * dir / 100f;
                    Map.Elevator.transform.position += Vector3.up * i * dir / 100f;
                    yield return null;
                }

                // The player is put on layer 0 while the floor changes, and the saved layer is
                // restored after SetFloorNum returns.
                RPGSceneManager.Player.SetLayer(0);
                // Pos is reset to the saved cell, so the player arrives on the new floor in the
                // same grid position.
                RPGSceneManager.Player.Pos = pos;

                yield return RPGSceneManager.MapManager.SetFloorNum(RPGSceneManager.MessageWindow.FloorNum);

                RPGSceneManager.Player.SetLayer(layer);
                RPGSceneManager.MapManager.DestroyTileMapMask();
            }
        }
        else
        {
            //カギがあれば進行可能にする
            if(RPGSceneManager.BattleManager.Items.Contains(itemKey))
            {
                // The key is only checked, not removed. Once the flag below is set, later
                // inspections take the floor-choice branch instead.
                yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE01").Replace("{name}", RPGSceneManager.TopCharacterName));
                //進行可能
                RPGSceneManager.EventFlag.IsEnableUseElevator = true;
            }
            else
            {
                //カギがないときのメッセージ
                yield return RPGSceneManager.MessageWindow.ShowMessage(Message);
            }
        }
    }

    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        yield return null;
    }

    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
