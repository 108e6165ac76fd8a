/*
 * One-use battle spell that offers the caster a random choice of other spells. BattleAction clears
 * the caster's learned flag for this spell and draws distinct entries from miracleMagicList,
 * filling each menu item with a description. It waits for the player to pick in MiracleMagicMenu,
 * then runs the picked spell's BattleAction and shows a closing message. Field use does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[CreateAssetMenu(menuName = "Magic/Miracle")]
public class MiracleMagic : Magic
{
    [SerializeField]
    private List<Magic> miracleMagicList = new List<Magic>();
    private List<int> magicNumList = new List<int>();
    private List<int> selectedMagicNumList = new List<int>();

    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        float battleSpeed = RPGSceneManager.BattleSystem.battleSpeed;
        BattleManager BattleManager = RPGSceneManager.BattleManager;
        MiracleMagicMenu MiracleMagicMenu = RPGSceneManager.BattleSystem.MiracleMagicMenu;

        // MagicClass and MagicNum locate this spell in the caster's learned tables; any other
        // class clears nothing.
        switch (MagicClass)
        {
            case MagicClass.Mage:
                BattleManager.Party[party].BattleParameter.MageMagic[MagicNum] = false;
                break;
            case MagicClass.Priest:
                BattleManager.Party[party].BattleParameter.PriestMagic[MagicNum] = false;
                break;
            case MagicClass.Hero:
                BattleManager.Party[party].BattleParameter.HeroMagic[MagicNum] = false;
                break;
        }

        // Both lists live on the shared asset, so they are cleared at every cast.
        magicNumList.Clear();
        selectedMagicNumList.Clear();

        for (int i = 0; i < miracleMagicList.Count; i++)
        {
            magicNumList.Add(i);
        }

        // Draws without replacement, because each pick removes its index: with 5 spells and 3
        // items the first pick is from 5 indices, the next from 4, then from 3. The list must hold
        // at least as many spells as there are menu items, or an empty magicNumList is indexed.
        for (int i = 0; i < MiracleMagicMenu.FirstMenuRoot.MenuItems.Length; i++)
        {
            int r = Random.Range(0, magicNumList.Count);
            selectedMagicNumList.Add(magicNumList[r]);
            magicNumList.Remove(selectedMagicNumList[i]);
            MiracleMagicMenu.FirstMenuRoot.MenuItems[i].Text = miracleMagicList[selectedMagicNumList[i]].Description;
        }

        yield return new WaitForSeconds(0.5f / battleSpeed);
        MiracleMagicMenu.Open();
        RPGSceneManager.BattleSystem.SystemMessage = battleMessage;
        // Polls one frame at a time until the menu reports the selection is finished.
        while (MiracleMagicMenu.IsSelecting)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f / battleSpeed);
        // SelectNumber indexes the drawn list, not miracleMagicList directly.
        yield return miracleMagicList[selectedMagicNumList[MiracleMagicMenu.SelectNumber]].BattleAction(RPGSceneManager, party, target);
        RPGSceneManager.BattleSystem.SystemMessage = Localize.Get("MAGIC_BATTLE_MESSAGE_MRACLE").Replace("{name}", BattleManager.Party[party].CharaName).Replace("{magic}", Name);
        yield return new WaitForSeconds(1.5f / battleSpeed);

    }

    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
}
