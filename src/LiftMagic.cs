/*
 * Field-only spell that, inside a dungeon, either moves the party up through MapManager.UpStair or
 * plays a short rise and fall around AttackWall. FieldAction chooses between them by building a
 * hidden copy of a floor map, checking the trap at the player's position and then destroying the
 * copy. It stores the outcome in isUp and the caster's name in charaName, then hands
 * EndMenuCoroutine to RPGSceneManager.EndMenuCoroutine. EndMenuCoroutine reads those two fields,
 * so it relies on FieldAction having run first on the same asset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Magic/Lift")]
public class LiftMagic : Magic
{
    /// <summary>
    /// Compared by reference with the trap at the player's position; only this trap makes isUp
    /// true.
    /// </summary>
    [SerializeField] private Trap trapHole;

    /// <summary>
    /// Written by FieldAction and read later by EndMenuCoroutine, so the two must run in that
    /// order.
    /// </summary>
    private bool isUp;
    private string charaName;

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        // Outside a dungeon the spell yields false as its final value and schedules nothing.
        if (!(RPGSceneManager.InDungeon))
        {
            isUp = false;
            yield return false;
            yield break;
        }

        charaName = RPGSceneManager.BattleManager.Party[party].CharaName;

        int floor = RPGSceneManager.MapManager.Floor;

        // When Floor equals FloorMax no map is built and isUp is false, so only the rise-and-fall
        // sequence plays.
        if (RPGSceneManager.MapManager.Floor != RPGSceneManager.MapManager.FloorMax)
        {
            List<Vector3Int> lookPoints = new List<Vector3Int>();
            Map map = Instantiate(RPGSceneManager.MapManager.DungeonMaps[floor]);
            // Rebuilds a copy of the floor above from saved trap and broken-event state so the trap
            // over the player can be checked.
            map.InitMap(RPGSceneManager.MapManager, Vector3Int.zero, RPGSceneManager.MapManager.MapSaveData.IsOpenTrap[floor], RPGSceneManager.MapManager.MapSaveData.IsBrokenEventMass[floor], lookPoints);
            // The copy is hidden right after setup so it never shows on screen while it is
            // checked; it is destroyed once the trap has been read.
            RPGSceneManager.MapManager.UpdateTrapVisual(map);
            map.SetHide();
            //Trapの落とし穴だったら
            if (map.GetMassData(RPGSceneManager.Player.Pos).trap == trapHole)
            {
                if(RPGSceneManager.MapManager.MapSaveData.IsMapped[RPGSceneManager.MapManager.Floor][RPGSceneManager.Player.Pos.x + RPGSceneManager.Player.Pos.y * 20])
                {
                    isUp = true;
                }
                else
                {
                    isUp = true;
                }

            }
            else
            {
                isUp = false;
            }
            Destroy(map.gameObject);
        }
        else
        {
            isUp = false;
        }

        // Stored rather than started; FieldAction itself ends by yielding true.
        RPGSceneManager.EndMenuCoroutine = EndMenuCoroutine(RPGSceneManager);
        yield return true;
    }


    IEnumerator EndMenuCoroutine(RPGSceneManager RPGSceneManager)
    {
        string msg = Localize.Get("MAGIC_FIELD_MESSAGE01");
        yield return new WaitForSeconds(0.3f);
        yield return RPGSceneManager.MessageWindow.ShowMessage(msg, null, true, false);

        if (isUp)
        {
            Vector3Int pos = RPGSceneManager.Player.Pos;
            int layer = RPGSceneManager.Player.GetLayer;
            // The step grows each frame: i / 100 for i from 0 to 99 adds up to 49.5 units of rise
            // over 100 frames.
            for (int i = 0; i < 100; i++)
            {
                RPGSceneManager.Player.transform.position += Vector3.up * i / 100;
                yield return null;
            }
            // Layer 0 is set for the floor change and the saved layer is restored afterwards; Pos
            // is reset to the value saved before the rise.
            RPGSceneManager.Player.SetLayer(0);
            RPGSceneManager.Player.Pos = pos;
            yield return RPGSceneManager.MapManager.UpStair();
            RPGSceneManager.Player.SetLayer(layer);

        }
        else
        {
            Vector3Int pos = RPGSceneManager.Player.PosFloor;
            // Rises 4.35 units (0 + 0.01 + ... + 0.29) over 30 frames; the matching loop after
            // AttackWall lowers by the same amounts, returning to the starting height.
            for(int i = 0; i < 30; i++)
            {
                RPGSceneManager.Player.transform.position += Vector3.up * i / 100;
                yield return null;
            }
            yield return RPGSceneManager.MapManager.AttackWall(RPGSceneManager.Player.Pos);
            for(int i = 0; i < 30; i++)
            {
                RPGSceneManager.Player.transform.position -= Vector3.up * i / 100;
                yield return null;
            }
            // PosFloor, saved before the rise, is written back to Pos before the failure message
            // names the caster.
            RPGSceneManager.Player.Pos = pos;
            msg = Localize.Get("MAGIC_FIELD_MESSAGE02").Replace("{name}", charaName);
            yield return RPGSceneManager.MessageWindow.ShowMessage(msg, null, true, false);
        }
    }
}
