/*
 * Trap asset that announces itself and, unless IsDeffence is set, waits on
 * DungeonLight.LightDown(0).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Trap/Light")]
public class TrapLight : Trap
{
    public override IEnumerator OnTile(RPGSceneManager manager)
    {
        yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE11").Replace("{name}", TrapName));
        if (manager.ActiveMap.IsDeffence)
        {
            yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE12"));
            yield break;
        }
        yield return manager.MapManager.DungeonLight.LightDown(0);
    }
}
