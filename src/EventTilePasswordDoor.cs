/*
 * A door tile that opens only when the entered number matches. Inspecting it shows a password
 * prompt and compares the value the message window returns with the serialized password. On a
 * match it plays the door sound, flags the square as broken and destroys the object; on a mismatch
 * it shows a failure message. The other hooks do nothing.
 */
using System.Collections;
using UnityEngine;

public class EventTilePasswordDoor : MapEventTile
{
    [SerializeField]
    private int password;

    // キャラクターが乗った時
    public override IEnumerator OnTile(Player player = null)
    {
        yield return null;
    }

    // マップのイベント上で調べた時
    public override IEnumerator InspectTile(Player player = null)
    {
        yield return RPGSceneManager.MessageWindow.ShowMessagePassword(Localize.Get("ENENT_MESSAGE07"), null);

        if (RPGSceneManager.MessageWindow.Password == password)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE08"), null);
            RPGSceneManager.MapManager.PlayDoorSE();
            // The flag is keyed by PosNum, the square index x + y * 20 taken from this object's
            // position.
            RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;
            Destroy(gameObject);
            yield break;
        }

        yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE09"), null);
    }

    // 特技で調べた時
    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        yield return null;
    }

    // 呪文で調べた時
    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
