/*
 * A wall that a special command removes. It blinks the wall with the same 1.75 s pattern as the
 * other breakable tiles, hides it, waits 0.5 s and shows a fixed message. It then marks the slot
 * broken and destroys the wall. Stepping on it, inspecting it and using magic on it do nothing.
 */
using System.Collections;
using UnityEngine;

public class EventTileMagicBrokenWall : MapEventTile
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
        for( int i = 0;  i < 3; i++)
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

        gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        yield return RPGSceneManager.MessageWindow.ShowMessage("なんと\u3000かべは\u3000まほうでつくられた\u3000まぼろしだった！");

        RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;

        // Destroy removes the object; the IsBrokenEventMass entry written above is what records
        // the break in MapManager.
        Destroy(gameObject);
    }

    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
