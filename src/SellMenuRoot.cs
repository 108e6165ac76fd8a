/*
 * Sell-side item list of the shop: rows come from the player's inventory rather than the shop's
 * stock, one row per distinct item carrying its held count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SellMenuRoot : ShopItemsMenuRoot
{
    public void SetSell()
    {
        AudioManager.PlayDecideSE();
        Shop.ShopMode = ShopMode.sell;
    }

    protected override void SetItemList()
    {
        items.Clear();
        List<Item> listedItems = new List<Item>();
        // listedItems skips repeats, so an inventory of A, B, A yields rows A×2 and B×1 in order
        // of first appearance, then the null back row.
        for (int i = 0; i < RPGSceneManager.BattleManager.Items.Count; i++)
        {
            Item item = RPGSceneManager.BattleManager.Items[i];
            if(listedItems.Contains(item) == false)
            {
                int heldCount = RPGSceneManager.BattleManager.Items.Count((s) => { return s == item; });
                items.Add(new ShopItem(item, heldCount));
                listedItems.Add(item);
            }
        }

        items.Add(null);
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();

        Shop.Message.text = "ジン「なにを　うってくれるんだいっ！？」";
    }

    protected override void SetItem()
    {
        if (IndexItem != null)
        {
            //売却金がないのだったら
            if(IndexItem.Money == 0)
            {
                // Items whose Money is zero show a refusal message instead of opening the quantity
                // menu.
                errorMessage.MenuItems[0].Text = "このアイテムをうるのは　やめておこう…";
                CurrentItem.MoveTargetObj = errorMessage;
            }
            else
            {
                numberMenuRoot.SetItem(IndexItem);
                CurrentItem.MoveTargetObj = numberMenuRoot;
            }
        }
        base.SetItem();
    }

    public override void InputLook()
    {
        base.InputLook();

        AudioManager.PlayDecideSE();
        isDescriptionStatus = !isDescriptionStatus;
        SetDescription();
    }
}
