/*
 * The elevator box that EventTileElevator moves. Init runs the base setup and then stores this
 * tile as map.Elevator; the elevator tile uses that reference for the box's sorting layer and
 * position. Every event handler only waits one frame.
 */
using System.Collections;
using UnityEngine;

public class EventTileEvevatorBox : MapEventTile
{
    public override void Init(RPGSceneManager manager, Map map)
    {
        base.Init(manager, map);
        map.Elevator = this;
    }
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
        yield return null;
    }

    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
