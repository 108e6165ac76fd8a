/*
 * A barrier tile. Inspecting it shows its message, and a special command plays the same blink as
 * the pole: three slow and ten fast flashes by toggling the GameObject. It then hides, shows a
 * message, sets the square's broken flag and destroys the object directly rather than through
 * BreakTile.
 */
using System.Collections;
using UnityEngine;

public class MapEventMagic : MapEventTile
{
    // キャラクターが乗った時
    public override IEnumerator OnTile(Player player = null)
    {
        yield return null;
    }

    // マップのイベント上で調べた時
    public override IEnumerator InspectTile(Player player = null)
    {
        yield return RPGSceneManager.MessageWindow.ShowMessage(Message);
    }

    // 特技で調べた時
    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        // 点滅を3回する
        for (int i = 0; i < 3; i++)
        {
            gameObject.SetActive(false);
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

        // 結界が崩れて消えるように見せる
        gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        yield return RPGSceneManager.MessageWindow.ShowMessage(
            "けっかいが　こわれた！"
            );
        // The flag is set before Destroy, while PosNum can still be read from this object's
        // position.
        RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;
        Destroy(gameObject);
    }

    // 呪文で調べた時
    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
