/*
 * An object that breaks when inspected while the player holds item. It shows a message and a
 * flash, waits 1 s, blinks, then hides, marks the slot broken and destroys itself. Without the
 * item, a different message is shown.
 */
using System.Collections;
using UnityEngine;

public class EventTileMoonObj : MapEventTile
{
    [SerializeField] Item item;

    public override IEnumerator OnTile(Player player = null)
    {
        yield return null;
    }

    public override IEnumerator InspectTile(Player player = null)
    {
        // Contains only checks ownership; the item stays in Items after the object breaks.
        if(RPGSceneManager.BattleManager.Items.Contains(item))
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE50").Replace("{item}", item.NameItem));

            yield return RPGSceneManager.Flash.FlashMagic(default(Color), RPGSceneManager.Player, true);

            yield return new WaitForSeconds(1);

            //壊れるエフェクト
            for (int i = 0; i < 3; i++)
            {
                gameObject.SetActive(false);
                yield return new WaitForSeconds(0.05f);
                gameObject.SetActive(true);
                yield return new WaitForSeconds(0.2f);
            }

            for (int i = 0; i < 10; i++)
            {
                gameObject.SetActive(false);
                yield return new WaitForSeconds(0.05f);
                gameObject.SetActive(true);
                yield return new WaitForSeconds(0.05f);
            }

            // The object is hidden first, then the slot is marked before the object is destroyed.
            gameObject.SetActive(false);

            RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;

            Destroy(gameObject);
        }
        else
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE49"));
        }

        yield break;
    }

    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        yield return null;
    }

    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
