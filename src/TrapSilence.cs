/*
 * Trap asset that sets ちんもく on every party member in Condition.ふつう who isn't guarded against it.
 * Each affected member adds a TRAP_MESSAGE16 line with their name, and the lines are shown
 * together at the end; with no one affected, or on a map that IsDeffence, only TRAP_MESSAGE12 is
 * shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Trap/Silence")]
public class TrapSilence : Trap
{
    public override IEnumerator OnTile(RPGSceneManager manager)
    {
        yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE11").Replace("{name}", TrapName));

        if (manager.ActiveMap.IsDeffence)
        {
            yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE12"));
            yield break;
        }

        var messageList = new List<string>();

        for (int a = 0; a < manager.BattleManager.Party.Length; a++)
        {
            var chara = manager.BattleManager.Party[a];

            if (chara != null && chara.BattleParameter.Condition == Condition.ふつう && !chara.BattleParameter.IsGuardCondition(Condition.ちんもく))
            {
                messageList.Add(Localize.Get("TRAP_MESSAGE16").Replace("{name}", chara.charaName));

                chara.BattleParameter.Condition = Condition.ちんもく;
            }
        }

        // An empty list means no member changed, so the flash and the sub menu refresh are
        // skipped.
        if (messageList.Count == 0)
        {
            yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE12"));
            yield break;
        }

        yield return new WaitForSeconds(0.2f);

        yield return manager.Flash.FlashPoison(manager.Player);
        manager.SubMenu.UpdateSubMenu();

        yield return new WaitForSeconds(0.8f);
        // An empty main text is passed along with the collected lines.
        yield return manager.MessageWindow.ShowMessage("", messageList);
    }
}
