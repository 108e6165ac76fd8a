/*
 * A stairway that stays hidden until it is opened. While closed, it has no sprite and an empty
 * Description, and the map shows dummy tiles. Stepping on a closed stair does nothing. Init opens
 * it if IsOpenFloor6Stair is set or its own slot is marked broken; BreakTile opens it at once. An
 * open stair leads up or down according to isUp, with a trial-mode limit on going up.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Tilemaps;

public class EventTileInoriStair : MapEventTile
{
    [SerializeField] TileBase miniMapTileDummy;
    [SerializeField] TileBase largeMapTileDummy;
    [SerializeField] Sprite sprite;

    /// <summary>
    /// Not serialized; Init recomputes it each time the tile is set up.
    /// </summary>
    bool isOpen = false;

    [SerializeField] bool isUp;

    /// <summary>
    /// The description is empty until the stair is open, then names the stair's direction.
    /// </summary>
    public override string Description
    {
        get
        {
            if (isOpen)
            {
                if (isUp)
                {
                    return Localize.Get("MAP_EVENT_DESC03"); //上り階段
                }
                else
                {
                    return Localize.Get("MAP_EVENT_DESC02"); //下り階段
                }
            }

            return "";
        }
    }

    /// <summary>
    /// While closed, the mini map shows miniMapTileDummy so the stair is not revealed.
    /// </summary>
    public override TileBase MiniMapTile
    {
        get
        {
            if (isOpen)
            {
                return miniMapTile;
            }
            else
            {
                return miniMapTileDummy;
            }
        }
    }

    public override TileBase LargeMapTile
    {
        get
        {
            if (isOpen)
            {
                return largeMapTile;
            }
            else
            {
                return largeMapTileDummy;
            }
        }
    }

    public override void Init(RPGSceneManager manager, Map map)
    {
        base.Init(manager, map);
        //階段の表示
        isOpen = RPGSceneManager.EventFlag.IsOpenFloor6Stair || RPGSceneManager.MapManager.IsBrokenEventMass[PosNum];

        // When either record says the stair is open, the flag is written back. This keeps
        // IsOpenFloor6Stair set even when only the broken-slot entry was.
        if (isOpen)
        {
            //階段のチェック
            RPGSceneManager.EventFlag.IsOpenFloor6Stair = true;
            SpriteRenderer.sprite = sprite;
        }
        else
        {
            // A closed stair draws nothing.
            SpriteRenderer.sprite = null;
        }
    }

    /// <summary>
    /// This does not call base.BreakTile. It sets both the flag and the broken-slot entry, so a
    /// later Init also finds the stair open.
    /// </summary>
    public override void BreakTile()
    {
        isOpen = true;
        RPGSceneManager.EventFlag.IsOpenFloor6Stair = true;
        RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;

        SpriteRenderer.sprite = sprite;
    }


    public override IEnumerator OnTile(Player player = null)
    {
        RPGSceneManager.Player.StopAnimation();

        if (isOpen)
        {
            if(GameManager.IsTrial == true)
            {
                // In trial mode, going up from a floor at or above FloorNumTrial is refused. For
                // example, with FloorNumTrial 3, going up from floor 3 shows the message and ends
                // the dungeon, while going down still works.
                if(RPGSceneManager.MapManager.Floor >= GameManager.FloorNumTrial && isUp == true)
                {
                    yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("TRIAL_MESSAGE01"));
                    RPGSceneManager.InDungeon = false;
                }
                else if (isUp)
                {
                    yield return RPGSceneManager.MapManager.UpStair();
                }
                else
                {
                    yield return RPGSceneManager.MapManager.DownStair();
                }
            }
            else if (isUp)
            {
                yield return RPGSceneManager.MapManager.UpStair();
            }
            else
            {
                yield return RPGSceneManager.MapManager.DownStair();
            }
        }
        else
        {
            yield break;
        }
    }

    public override IEnumerator InspectTile(Player player = null)
    {
        yield break;
    }

    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        yield break;
    }

    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield break;
    }
}
