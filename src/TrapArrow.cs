/*
 * Trap asset that announces itself, then hits one random living party member unless the active
 * map's IsDeffence is set, in which case only TRAP_MESSAGE12 is shown. Damage is applied before
 * the flash and the sub menu refresh. A message list then reports the damage, a fall and a wipe,
 * and a wipe clears InDungeon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Trap/Arrow")]
public class TrapArrow : Trap
{
    public override IEnumerator OnTile(RPGSceneManager manager)
    {
        yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE11").Replace("{name}", TrapName));
        if (manager.ActiveMap.IsDeffence)
        {
            yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE12"));
            yield break;
        }
        // Slots 0 to 4 are rolled until one holds a non-null member who is not Dead.
        int slot = 0;
        do
        {
            slot = Random.Range(0, 5);
        } while (manager.BattleManager.Party[slot] == null || manager.BattleManager.Party[slot].BattleParameter.Dead);
        yield return new WaitForSeconds(0.2f);

        // Integer Random.Range excludes its top value, so floor 3 deals 1 to 14.
        int damage = Random.Range(1, manager.MapManager.Floor * 5);
        manager.BattleManager.Party[slot].BattleParameter.HP -= damage;
        yield return manager.Flash.FlashPoison(manager.Player);
        manager.SubMenu.UpdateSubMenu();

        yield return new WaitForSeconds(0.8f);
        List<string> messageList = new List<string>();
        messageList.Add(manager.BattleManager.Party[slot].CharaName + "は　" + StringWidthConverter.ConvertToFullWidth(damage.ToString()) + "ダメージをうけた！");
        if (manager.BattleManager.Party[slot].BattleParameter.Condition == Condition.し)
        {
            messageList.Add(manager.BattleManager.Party[slot].CharaName + "は　ちからつきた…");
        }
        // With a party of one, only the fall line appears and no wipe line.
        if (manager.BattleManager.IsZenmetsu && manager.BattleManager.NumberPartyMember != 1)
        {
            messageList.Add(manager.BattleManager.MainCharacterName + "たちは　ぜんめつした…");
        }

        yield return manager.MessageWindow.ShowMessage("", messageList, false);
        if (manager.BattleManager.IsZenmetsu)
        {
            manager.InDungeon = false;
        }
    }
}
