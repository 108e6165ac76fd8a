/*
 * A pickup spot. Inspecting it shows a message and gives item once, guarded by the HasBraveArmor
 * flag. Later inspections, stepping, commands and magic do nothing.
 */
using System.Collections;
using UnityEngine;

public class EventTileHeroAmor : MapEventTile
{
    [SerializeField] Item item;

    public override IEnumerator OnTile(Player player = null)
    {
        yield return null;
    }

    public override IEnumerator InspectTile(Player player = null)
    {
        if (!RPGSceneManager.EventFlag.HasBraveArmor)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE16").Replace("{item}", item.NameItem));

            // The item is added before the flag is set; the flag stops any further copies.
            RPGSceneManager.BattleManager.Items.Add(item);
            RPGSceneManager.EventFlag.HasBraveArmor = true;
        }
        else
        {
            yield break;
        }
        yield break;
    }

    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        yield break;
    }

    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield break;
    }
}
