/*
 * An inspect-only tile with two outcomes. Facing down, the player gets item once, guarded by the
 * HasBraveShield flag. From any other direction, or with no player, a yes/no prompt is shown; Yes
 * starts a battle with encounter. After a battle that is not a total defeat, the submenu is reset
 * and the map's BGM restarts.
 */
using System.Collections;
using UnityEngine;

public class EventTileBlue : MapEventTile
{
    [SerializeField] EncounterEnemies encounter;
    [SerializeField] Item item;

    public override IEnumerator OnTile(Player player = null)
    {
        yield break;
    }

    public override IEnumerator InspectTile(Player player = null)
    {
        // Both branches under this check end the coroutine, so facing down never reaches the
        // battle prompt below, whether or not the item was already taken.
        if(player != null && player.PlayerDirection == Vector3Int.down)
        {
            if (!RPGSceneManager.EventFlag.HasBraveShield)
            {
                yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE16").Replace("{item}", item.NameItem));

                // The item is added before the flag is set, and the flag blocks any second copy on
                // later inspections.
                RPGSceneManager.BattleManager.Items.Add(item);
                RPGSceneManager.EventFlag.HasBraveShield = true;
            }
            else
            {
                yield break;
            }
            yield break;
        }

        yield return RPGSceneManager.MessageWindow.ShowMessageYesNo(Message);
        if (RPGSceneManager.MessageWindow.IsYes)
        {
            //エンカウント
            yield return RPGSceneManager.BattleSystem.EncountEnemy(encounter,false,false, null, null);
            // After a total defeat, the code only sets InDungeon to false; the submenu reset and
            // BGM restart are skipped.
            if (RPGSceneManager.BattleManager.IsZenmetsu == true)
            {
                RPGSceneManager.InDungeon = false;
                yield break;
            }

            // Running away and winning both run the same two reset calls; this branch just returns
            // right after them.
            if (RPGSceneManager.BattleSystem.IsRun == true)
            {
                RPGSceneManager.SubMenu.ResetSubMenu();
                RPGSceneManager.MapManager.ActiveMap.PlayBGM();
                yield break;
            }
            RPGSceneManager.SubMenu.ResetSubMenu();
            RPGSceneManager.MapManager.ActiveMap.PlayBGM();
        }
    }

    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        yield break;
    }

    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
