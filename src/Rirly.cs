/*
 * An NPC that removes itself once IsClearFloor10Event is set and otherwise faces down. Its talk
 * chooses one of three message sets. When the main character is present and alive, it hands over
 * its configured item and sets HasBraveSword, so later talks use MessagesHasSword.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class Rirly : NPC
{
    public List<string> MessagesNoHero = new List<string>();
    public List<string> MessagesHasSword = new List<string>();

    [SerializeField] Item item;

    public override void InitNPC()
    {
        base.InitNPC();
        // return skips SetDirection for an NPC that has just been destroyed.
        if (RPGSceneManager.EventFlag.IsClearFloor10Event)
        {
            RPGSceneManager.ActiveMap.DestroyNPC(this);
            return;
        }

        SetDirection(Vector3Int.down);
    }

    protected override IEnumerator TalkNPC()
    {
        // 勇者の剣を持っている場合
        if (RPGSceneManager.EventFlag.HasBraveSword)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage("", MessagesHasSword, true, true);
        }
        else
        {
            if (RPGSceneManager.BattleManager.MainCharacter == null || RPGSceneManager.BattleManager.MainCharacter.BattleParameter.Dead)
            {
                yield return RPGSceneManager.MessageWindow.ShowMessage("", MessagesNoHero, true, true);
            }
            else
            {
                yield return RPGSceneManager.MessageWindow.ShowMessage("", Messages, true, true);
                yield return new WaitForSeconds(0.5f);
                // The item name replaces {item} in the localized prompt; IsYes is not read, so the
                // flag is set and the item added whichever answer is given.
                yield return RPGSceneManager.MessageWindow.ShowMessageYesNoSE(Localize.Get("ENENT_MESSAGE32").Replace("{item}", item.NameItem));

                RPGSceneManager.EventFlag.HasBraveSword = true;
                RPGSceneManager.BattleManager.Items.Add(item);
            }
        }
    }
}
