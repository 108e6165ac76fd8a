/*
 * An up stair that stops the player's animation and climbs one floor. In the trial build, reaching
 * it on a floor at or above the trial limit shows the trial end message and sets InDungeon to
 * false instead of climbing.
 */
using System.Collections;
using UnityEngine;

public class EventTileUpStair : MapEventTile
{
    // キャラクターが乗った時
    public override IEnumerator OnTile(Player player = null)
    {
        RPGSceneManager.Player.StopAnimation();

        if (GameManager.IsTrial)
        {
            // 体験版の最終階なら終了
            if (RPGSceneManager.MapManager.Floor >= GameManager.FloorNumTrial)
            {
                yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("TRIAL_MESSAGE01"));
                RPGSceneManager.InDungeon = false;
                yield break;
            }
            else
            {
                yield return RPGSceneManager.MapManager.UpStair();
            }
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
