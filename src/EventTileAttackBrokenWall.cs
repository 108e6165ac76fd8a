/*
 * A wall that a special command knocks down. The command plays the same blink animation as the
 * other breakable tiles, shows a fixed message, records the slot as broken and destroys the wall
 * object. Stepping on it, inspecting it and using magic on it only wait one frame.
 */
using System.Collections;
using UnityEngine;

public class EventTileAttackBrokenWall : MapEventTile
{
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
        //ゆれる
        for (int i = 0; i < 3; i++)
        {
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

        // From here the wall stays hidden; the half-second pause leaves the empty cell visible
        // before the message opens.
        gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        yield return RPGSceneManager.MessageWindow.ShowMessage("なんと\u3000かべが\u3000くずれてしまった！");

        RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;

        // The wall object is destroyed instead of calling BreakTile. The IsBrokenEventMass entry
        // written just before is the record of the break that remains in MapManager.
        Destroy(gameObject);
    }

    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
