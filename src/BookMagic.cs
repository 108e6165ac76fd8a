/*
 * Acts as the field-only wrapper that lets a spell book teach its Magic to a party member. It
 * finds the index and class of the wrapped spell in MagicManager's Mage, Priest and Hero lists. It
 * then either refuses because the member is dead or already knows the spell, or sets the learned
 * flag and raises that level's maximum MP. It yields false or true so the caller knows whether the
 * book was used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/Book")]
public class BookMagic : Magic
{
    public Magic Magic;
    /// <summary>
    /// Shows the wrapped spell's name, so the book and its spell share one name.
    /// </summary>
    public override string Name => Magic.Name;
    public override bool Field => true;
    public override bool Battle => false;
    public override IEnumerator BattleAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        yield return null;
    }
    public override IEnumerator FieldAction(RPGSceneManager RPGSceneManager, int party, int target)
    {
        int Number = 0;
        MagicClass magicClass = MagicClass.Mage;
        BattlePlayer battlePlayer = RPGSceneManager.BattleManager.Party[target];
        // Checks the Mage list first, then Priest, then Hero, at each index, and stops at the
        // first list that holds the spell. Number is the spell's position within its class list.
        for (int i = 0; i < RPGSceneManager.MagicManager.HeroMagic.Length; i++)
        {
            if (Magic == RPGSceneManager.MagicManager.MageMagic[i])
            {
                Number = i;
                magicClass = MagicClass.Mage;
                break;
            }
            else if (Magic == RPGSceneManager.MagicManager.PriestMagic[i])
            {
                Number = i;
                magicClass = MagicClass.Priest;
                break;
            }
            else if (Magic == RPGSceneManager.MagicManager.HeroMagic[i])
            {
                Number = i;
                magicClass = MagicClass.Hero;
                break;
            }
        }
        if (battlePlayer.BattleParameter.Dead)
        {
            // A dead member cannot learn, so the book is not used and no message is shown.
            yield return false;
        }
        else if (battlePlayer.BattleParameter.MagicList(magicClass)[Number])
        {
            AudioManager.PlayDecideSE();
            string message = battlePlayer.CharaName + "は　すでに『 " + Magic.Name + "』を　おぼえている";
            yield return RPGSceneManager.MessageBox.Open(message);
            yield return false;
        }
        else
        {
            AudioManager.PlayDecideLargeSE();
            string message = battlePlayer.CharaName + "は　『" + Magic.Name + "』を　おぼえた！";
            battlePlayer.BattleParameter.MagicList(magicClass)[Number] = true;

            // Three spells share each MP level; for example, Number 7 gives magicLevel 2.
            int magicLevel = Number / 3;
            // MaxMP for a level is raised only while it is below 9, so learning never takes it
            // past 9.
            if (battlePlayer.BattleParameter.MaxMP[magicLevel] < 9)
            {
                int beforeMaxMpHosei = battlePlayer.BattleParameter.MaxMPHosei[magicLevel];
                battlePlayer.BattleParameter.MaxMP[magicLevel]++;
                // Current MP rises by the change in MaxMPHosei caused by the increment, which
                // keeps the gap between MP and its maximum unchanged.
                battlePlayer.BattleParameter.MP[magicLevel] += battlePlayer.BattleParameter.MaxMPHosei[magicLevel] - beforeMaxMpHosei;
            }
            yield return RPGSceneManager.MessageBox.Open(message);
            AudioManager.PlayDecideSE();
            yield return true;
        }
    }
}
