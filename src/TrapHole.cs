/*
 * Trap asset that announces itself and drops the party one floor through DownStair, which does
 * nothing on floor 1; IsDeffence is not checked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Trap/Hole")]
public class TrapHole : Trap
{
    public override IEnumerator OnTile(RPGSceneManager manager)
    {
        yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE11").Replace("{name}", TrapName));
        yield return manager.MapManager.DownStair();
    }
}
