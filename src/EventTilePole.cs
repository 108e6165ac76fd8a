/*
 * A pole tile that reacts only to a special command. It blinks by toggling its GameObject, three
 * slow flashes then ten fast ones, and stays hidden for half a second. It then shows a message,
 * flags the square as broken and calls the base BreakTile, which destroys the object.
 */
using System.Collections;
using UnityEngine;

public class EventTilePole : MapEventTile
{
    // キャラクターが乗った時
    public override IEnumerator OnTile(Player player = null)
    {
        yield return null;
    }

    // マップのイベント上で調べた時
    public override IEnumerator InspectTile(Player player = null)
    {
        yield return null;
    }

    // 特技で調べた時
    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        // 点滅を3回する
        for (int i = 0; i < 3; i++)
        {
            gameObject.SetActive(false);
            // Each slow flash is 0.05 s hidden and 0.2 s shown, so three take 0.75 s; each fast
            // flash below is 0.1 s, so ten take 1.0 s.
            yield return new WaitForSeconds(0.05f);
            gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }

        // 点滅10回
        for (int i = 0; i < 10; i++)
        {
            gameObject.SetActive(false);
            yield return new WaitForSeconds(0.05f);
            gameObject.SetActive(true);
            yield return new WaitForSeconds(0.05f);
        }

        // 柱が崩れて消えるように見せる
        gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        yield return RPGSceneManager.MessageWindow.ShowMessage(
            "はしらを　きりとばした！"
            );

        // 壊れたイベントマスに設定する
        RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;
        BreakTile();
    }

    // 呪文で調べた時
    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
