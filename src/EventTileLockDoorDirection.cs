/*
 * A one-way door. Inspecting it while facing openDirection shows a message, plays the door sound,
 * records the slot as broken and destroys the door; any other facing gets a locked message. Every
 * renderer in spriteRenderers copies this tile's own sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EventTileLockDoorDirection : MapEventTile
{
    [SerializeField] Vector3Int openDirection;

    [SerializeField] List<SpriteRenderer> spriteRenderers;

    public override IEnumerator OnTile(Player player = null)
    {
        yield return null;
    }

    public override void Init(RPGSceneManager manager, Map map)
    {
        // The extra renderers are synced before base.Init runs, using the sprite the tile holds at
        // that moment.
        SpriteUpdate();
        base.Init(manager, map);
    }

    public override void BreakTile()
    {
        // The sprite is cleared first so that SpriteUpdate copies null to every extra renderer,
        // and only then does base.BreakTile run.
        SpriteRenderer.sprite = null;

        SpriteUpdate();

        base.BreakTile();
    }

    private void SpriteUpdate()
    {
        for(int i = 0; i < spriteRenderers.Count; i++)
        {
            spriteRenderers[i].sprite = SpriteRenderer.sprite;
        }
    }

    public override IEnumerator InspectTile(Player player = null)
    {
        // This dereferences player, so a null player cannot be handled here.
        if (player.PlayerDirection == openDirection)
        {
            //こっち側に進んでいる
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE03").Replace("{name}", RPGSceneManager.TopCharacterName));

            RPGSceneManager.MapManager.PlayDoorSE();
            // The slot is marked before Destroy, because this object is gone afterwards.
            RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;

            //扉を開けたい
            Destroy(gameObject);
        }
        else
        {
            //カギがないときのメッセージ
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE04"));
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
