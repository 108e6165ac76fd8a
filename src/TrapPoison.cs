/*
 * Trap asset that poisons one party member. After announcing the trap it stops with TRAP_MESSAGE12
 * if the active map IsDeffence; otherwise it makes up to five random picks among slots 0 to 4 and
 * poisons the first picked member in Condition.ふつう. Picks can repeat, so it can miss even when an
 * eligible member exists, and then TRAP_MESSAGE12 is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Trap/Poison")]
public class TrapPoison : Trap
{
    public override IEnumerator OnTile(RPGSceneManager manager)
    {
        yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE11").Replace("{name}", TrapName));

        if (manager.ActiveMap.IsDeffence)
        {
            yield return new WaitForSeconds(0.8f);
            yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE12"));
            yield break;
        }

        bool isTriggered = false;
        int slot = 0;

        for (int a = 0; a < 5; a++)
        {
            // Random.Range with int bounds excludes the top, so slot runs 0 to 4 and Party needs
            // at least five entries.
            slot = Random.Range(0, 5);

            if (manager.BattleManager.Party[slot] != null && manager.BattleManager.Party[slot].BattleParameter.Condition == Condition.ふつう)
            {
                isTriggered = true;
                break;
            }
        }

        yield return new WaitForSeconds(0.2f);

        if (isTriggered)
        {
            // slot still holds the index the loop broke on, which is only valid when isTriggered is
            // true.
            manager.BattleManager.Party[slot].BattleParameter.Condition = Condition.どく;

            yield return manager.Flash.FlashPoison(manager.Player);
            // The sub menu is refreshed so the new condition shows.
            manager.SubMenu.UpdateSubMenu();

            yield return new WaitForSeconds(0.8f);
            yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE13").Replace("{name}", manager.BattleManager.Party[slot].CharaName), null, false);
        }
        else
        {
            yield return new WaitForSeconds(0.8f);
            yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE12"), null, false);
        }
    }
}
