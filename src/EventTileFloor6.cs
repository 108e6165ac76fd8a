/*
 * Inspecting this tile while facing up shows two localized messages in one window. Other
 * directions, stepping, commands and magic do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventTileFloor6 : MapEventTile
{
    public override IEnumerator OnTile(Player player = null)
    {
        yield break;
    }

    public override IEnumerator InspectTile(Player player = null)
    {
        // This check dereferences player, so it needs a non-null player.
        if(player.PlayerDirection == Vector3Int.up)
        {  
            List<string> list = new List<string>();
            list.Add(Localize.Get("ENENT_MESSAGE11"));
            list.Add(Localize.Get("ENENT_MESSAGE12"));

            yield return RPGSceneManager.MessageWindow.ShowMessage("",list);
            yield break;
        }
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
