/*
 * A breakable tile that reacts to a special command. Inspecting it shows its message. Stepping on
 * it or using magic on it just waits one frame. A command blinks the tile, shows a fixed message,
 * marks the tile's slot in IsBrokenEventMass, and finally calls BreakTile.
 */
using System.Collections;
using UnityEngine;

public class EventTileAttackBroken : MapEventTile
{
    public override IEnumerator OnTile(Player player = null)
    {
        yield return null;
    }

    public override IEnumerator InspectTile(Player player = null)
    {
        yield return RPGSceneManager.MessageWindow.ShowMessage(Message);
    }

    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        //ゆれる
        for (int i = 0; i < 3; i++)
        {
            // Shake effect: three slow blinks (0.05 s hidden, 0.2 s shown), then ten fast blinks
            // of 0.05 s each. That is 0.75 s + 1.0 s = 1.75 s before the final hide.
            gameObject.SetActive(false);
            yield return new WaitForSeconds(0.05f);
            gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }

        for (int i = 0; i < 10; i++)
        {
            gameObject.SetActive(false);
            yield return new WaitForSeconds(0.05f);
            gameObject.SetActive(true);
            yield return new WaitForSeconds(0.05f);
        }

        gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        yield return RPGSceneManager.MessageWindow.ShowMessage("ガレキを\u3000ふきとばした！");

        // The slot is marked only after the animation and message have finished, just before the
        // tile itself is broken.
        RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;

        BreakTile();
    }

    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
