/*
 * Trap asset that, unless IsDeffence is set, rolls separate damage for every non-null living party
 * member. It reports the integer average, then each member who fell and any wipe. A wipe clears
 * InDungeon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Trap/Bomb")]
public class TrapBomb : Trap
{
    public override IEnumerator OnTile(RPGSceneManager manager)
    {
        yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE11").Replace("{name}", TrapName));
        if (manager.ActiveMap.IsDeffence)
        {
            yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE12"));
            yield break;
        }
        List<int> damageList = new List<int>();
        int damageAve = 0;
        int damageNum = 0;
        // damageList gets one entry per slot, with 0 for empty or dead slots, so its index matches
        // the party slot in the second loop.
        for (int i = 0; i < manager.BattleManager.Party.Length; i++)
        {
            if (manager.BattleManager.Party[i] != null && !manager.BattleManager.Party[i].BattleParameter.Dead)
            {
                // Each roll is 1 to Floor × 5 - 1.
                damageList.Add(Random.Range(1, manager.MapManager.Floor * 5));
                manager.BattleManager.Party[i].BattleParameter.HP -= damageList[i];
                damageAve += damageList[i];
                damageNum++;
            }
            else
            {
                damageList.Add(0);
            }
        }
        yield return new WaitForSeconds(0.2f);
        // Integer average over the members hit: rolls of 7, 4 and 2 give 13 / 3 = 4.
        damageAve /= damageNum;
        yield return manager.Flash.FlashPoison(manager.Player);
        manager.SubMenu.UpdateSubMenu();
        yield return new WaitForSeconds(0.8f);
        List<string> messageList = new List<string>();

        messageList.Add(manager.TopCharacterName + "たちは　へいきん" + StringWidthConverter.ConvertToFullWidth(damageAve.ToString()) + "の　ダメージをうけた！");
        for (int i = 0; i < manager.BattleManager.Party.Length; i++)
        {
            // A zero entry marks a slot that was not hit, so empty slots and members who were
            // already dead get no fall line.
            if (damageList[i] != 0 && manager.BattleManager.Party[i].BattleParameter.Condition == Condition.し)
            {
                messageList.Add(manager.BattleManager.Party[i].CharaName + "は　ちからつきた…");
            }
        }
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
