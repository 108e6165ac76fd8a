/*
 * A chest that, when inspected, gives either its money when no item is set or its item, then marks
 * itself open and sets the square's broken flag. Opening goes through BreakTile, which here only
 * sets isOpen and shows the open sprite, so the chest stays on the map. When InitTile finds a set
 * broken flag for the square, it calls the same BreakTile to show the chest as open. If the party
 * already holds nine of the item, the chest shows open briefly, explains that nothing can be taken
 * and restores its sprite. An optional TreasureEvent runs after an item is taken.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 宝箱クラス
/// Treasure chest that gives either money or one item and records the square as opened.
/// </summary>
public class MapEventTreasure : MapEventTile
{
    [SerializeField]
    private Sprite openSprite;

    [SerializeField]
    private Sprite closeSprite;

    [SerializeField]
    private Item item;
    [SerializeField]
    private int money;
    [SerializeField]
    private AudioClip SE;

    /// <summary>
    /// Starts false, so Init shows closeSprite until BreakTile runs.
    /// </summary>
    private bool isOpen = false;

    [SerializeField]
    private List<SpriteRenderer> spriteRenderers;

    [SerializeField]
    private TreasureEvent treasureEvent;

    public override string Description
    {
        get
        {
            if (isOpen)
            {
                return Localize.Get("MAP_EVENT_DESC11");
            }
            return Localize.Get("MAP_EVENT_DESC12");
        }
    }


    public override void Init(RPGSceneManager manager, Map map)
    {
        base.Init(manager, map);
        if (isOpen)
        {
            SpriteRenderer.sprite = openSprite;
        }
        else
        {
            SpriteRenderer.sprite = closeSprite;
        }
        SpriteUpdate();
    }

    public override void BreakTile()
    {
        // The base is not called, so the chest object is kept and its description switches to the
        // opened text.
        isOpen = true;
        SpriteRenderer.sprite = openSprite;
        SpriteUpdate();
    }

    private void SpriteUpdate()
    {
        for (int i = 0; i < spriteRenderers.Count; i++)
        {
            spriteRenderers[i].sprite = SpriteRenderer.sprite;
        }
    }

    public override IEnumerator OnTile(Player player = null)
    {
        yield break;
    }

    // マップのイベント上で調べた時
    public override IEnumerator InspectTile(Player player = null)
    {
        // 開いているか判定
        if (isOpen)
        {
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE17"));
        }
        // アイテムなしの場合はお金
        else if (item == null)
        {
            BreakTile();
            RPGSceneManager.BattleManager.Money += money;
            AudioManager.PlaySE(SE);

            // Example: money 150 becomes "150G", converted to full-width characters, which
            // replaces {item} in the message.
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE16").Replace("{item}", StringWidthConverter.ConvertToFullWidth(money.ToString() + "G")), null, false);
            RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;
        }
        // かばんいっぱいなら入らないよメッセージ
        else if (RPGSceneManager.BattleManager.Items.Where(heldItem => heldItem == item).Count() >= 9)
        {
            var previousSprite = SpriteRenderer.sprite;
            SpriteRenderer.sprite = openSprite;
            var messages = new List<string>();
            messages.Add(Localize.Get("ENENT_MESSAGE18").Replace("{item}", item.NameItem));
            messages.Add(Localize.Get("ENENT_MESSAGE19"));
            AudioManager.PlaySE(SE);
            // 開けれませんでしたメッセージ
            yield return RPGSceneManager.MessageWindow.ShowMessage("", messages, false);
            // Putting back the earlier sprite leaves the chest closed, so it can be opened later.
            SpriteRenderer.sprite = previousSprite;
        }
        // 通常の場合
        else
        {
            BreakTile();
            RPGSceneManager.BattleManager.Items.Add(item);
            AudioManager.PlaySE(SE);
            yield return RPGSceneManager.MessageWindow.ShowMessage(Localize.Get("ENENT_MESSAGE16").Replace("{item}", item.NameItem), null, false);
            // Runs only on the item branch, never when the chest holds money.
            if (treasureEvent != null)
            {
                treasureEvent.EventOn(RPGSceneManager);
            }
            RPGSceneManager.MapManager.IsBrokenEventMass[PosNum] = true;
        }

    }

    // 特技で調べた時
    public override IEnumerator UseCommandTile(SpecialCommand command, Player player = null)
    {
        yield break;
    }

    // 呪文で調べた時
    public override IEnumerator UseMagicTile(Magic magic, Player player = null)
    {
        yield return null;
    }
}
