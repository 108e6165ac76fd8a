/*
 * Stepping on this tile stops the player's animation, shows a fixed message, and sets InDungeon to
 * false. The other handlers do nothing.
 */
using System.Collections;
using UnityEngine;

public class EventTileEnding : MapEventTile
{
    public override IEnumerator OnTile(Player player = null)
    {
        RPGSceneManager.Player.StopAnimation();
        yield return RPGSceneManager.MessageWindow.ShowMessage("エンディングは\u3000せいひんばんまで\u3000おまちください");
        RPGSceneManager.InDungeon = false;

        yield return null;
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
        yield return null;
    }
}
