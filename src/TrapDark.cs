/*
 * Trap asset that blinds the party. Each non-null member whose Condition is ふつう and who is not
 * guarded against くらやみ gets Condition くらやみ and a TRAP_MESSAGE15 line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Trap/Dark")]
public class TrapDark : Trap
{
    public override IEnumerator OnTile(RPGSceneManager manager)
    {
        yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE11").Replace("{name}", TrapName));
        if (manager.ActiveMap.IsDeffence)
        {
            yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE12"));
            yield break;
        }
        List<string> messageList = new List<string>();

        foreach (var chara in manager.BattleManager.Party)
        {
            if (chara != null && chara.BattleParameter.Condition == Condition.ふつう && !chara.BattleParameter.IsGuardCondition(Condition.くらやみ))
            {
                messageList.Add(Localize.Get("TRAP_MESSAGE15").Replace("{name}", chara.charaName));
                chara.BattleParameter.Condition = Condition.くらやみ;
            }
        }
        // When nobody was affected, the same TRAP_MESSAGE12 as for IsDeffence is shown, with no
        // flash or sub menu refresh.
        if (messageList.Count == 0)
        {
            yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE12"));
            yield break;
        }
        yield return new WaitForSeconds(0.2f);
        yield return manager.Flash.FlashPoison(manager.Player);
        manager.SubMenu.UpdateSubMenu();
        
        yield return new WaitForSeconds(0.8f);
        yield return manager.MessageWindow.ShowMessage("", messageList);
    }
}
