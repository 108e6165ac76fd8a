/*
 * An up stair for the trial's final floor. In the trial build it always shows the end message and
 * clears InDungeon without moving. Otherwise it climbs one floor like a normal stair.
 */
using System.Collections;
using UnityEngine;

public class EventTileUpStairTtial : MapEventTile
{
    // キャラクターが乗った時
    public override IEnumerator OnTile(Player player = null)
    {
        RPGSceneManager.Player.StopAnimation();

        if (GameManager.IsTrial)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("TRIAL_MESSAGE01"));
            // Unlike EventTileUpStair, no floor is checked here; being in the trial is enough to
            // end it.
            RPGSceneManager.InDungeon = false;
        }
        else
        {
            yield return RPGSceneManager.MapManager.UpStair();
        }
    }

    // マップのイベント上で調べた時
    public override IEnumerator InspectTile(Player player = null)
    {
        yield break;
    }

    // 特技で調べた時
    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        yield break;
    }

    // 呪文で調べた時
    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
