/*
 * A healing point. Inspecting asks yes/no; on Yes it spawns _effect on the player, waits 2 s, and
 * calls CureInDungeon on every non-empty party slot. It then refreshes the submenu and shows a
 * closing message. The other handlers do nothing.
 */
using System.Collections;
using UnityEngine;

public class EventTileCure : MapEventTile
{
    [SerializeField] Vector3Int openDirection;
    [SerializeField] GameObject _effect;

    public override IEnumerator OnTile(Player player = null)
    {
        yield return null;
    }

    public override IEnumerator InspectTile(Player player = null)
    {
        yield return RPGSceneManager.MessageWindow.ShowMessageYesNo(Localize.Get("ENENT_MESSAGE05"));
        if (RPGSceneManager.MessageWindow.IsYes == true)
        {
            // The effect is parented to the player's transform so it moves with them; this branch
            // needs a non-null player.
            Instantiate(_effect, player.transform);
            yield return new WaitForSeconds(2);

            for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
            {
                // Null slots in Party are empty positions and are skipped.
                if (RPGSceneManager.BattleManager.Party[i] != null)
                {
                    RPGSceneManager.BattleManager.Party[i].CureInDungeon();
                }
            }
            // The submenu is refreshed once, after all members are cured, so it shows the new
            // values.
            RPGSceneManager.SubMenu.UpdateSubMenu();

            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE06"));
        }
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
