/*
 * Trap asset that flashes and then sets every MP entry of each non-null party member to 0, dead
 * members included, before showing TRAP_MESSAGE14. IsDeffence is not checked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Trap/Magic")]
public class TrapMagic : Trap
{
    public override IEnumerator OnTile(RPGSceneManager manager)
    {
        yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE11").Replace("{name}", TrapName));
        yield return new WaitForSeconds(0.2f);
        yield return manager.Flash.FlashPoison(manager.Player);
        yield return new WaitForSeconds(0.8f);
        for (int i = 0; i < manager.BattleManager.Party.Length; i++)
        {
            if (manager.BattleManager.Party[i] != null)
            {
                for (int j = 0; j < manager.BattleManager.Party[i].BattleParameter.MP.Length; j++)
                {
                    manager.BattleManager.Party[i].BattleParameter.MP[j] = 0;
                }
            }
        }
        yield return manager.MessageWindow.ShowMessage(Localize.Get("TRAP_MESSAGE14"));
    }
}
