/*
 * Boss tied to one item. On defeat it hands over the item if the party lacks it and sets the
 * floor-7 event flag. When used with the thief command, it gives the same item, or shows a
 * different message if it is already held.
 */
using System.Collections;
using UnityEngine;

public class BossDragon : Boss
{
    [SerializeField] Item item;
    [SerializeField] SpecialCommand thiefCommand;

    public override void InitNPC()
    {
        base.InitNPC();
        SetDirection(Vector3Int.down);

        if (!RPGSceneManager.EventFlag.IsBeatBossFloor7)
        {
            SetDirection(Vector3Int.down);
        }
    }

    protected override IEnumerator BeatBossCo()
    {
        // The Contains check keeps this path from adding a second copy.
        if (!RPGSceneManager.BattleManager.Items.Contains(item))
        {
            yield return new WaitForSeconds(0.2f);
            // The item name is inserted into the localized text through the {item} placeholder.
            yield return RPGSceneManager.MessageWindow.ShowMessageYesNoSE(Localize.Get("ENENT_MESSAGE16").Replace("{item}", item.NameItem), null);
            RPGSceneManager.BattleManager.Items.Add(item);
        }

        // The flag is set after every win, whether or not the item was given.
        RPGSceneManager.EventFlag.IsBeatBossFloor7 = true;
    }

    public override IEnumerator UseCommandNPC(SpecialCommand command)
    {
        // Commands other than thiefCommand do nothing here.
        if (command == thiefCommand)
        {
            if (RPGSceneManager.BattleManager.Items.Contains(item))
            {
                yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("BATTLE_PARTY_ACTION7"));
            }
            else
            {
                yield return RPGSceneManager.MessageWindow.ShowMessageYesNoSE(
                    Localize.Get("BATTLE_PARTY_ACTION6").Replace("{item}", item.NameItem), null);
                RPGSceneManager.BattleManager.Items.Add(item);
            }
        }
    }
}
