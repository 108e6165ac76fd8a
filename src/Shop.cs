/*
 * Holds the shop's catalogue and carries out trades against the BattleManager's inventory and
 * money. Items in ShopItemsDefault are sold without limit; other items are offered only while
 * copies sit in ShopItemsStock, which grows when the player sells such items. After each trade,
 * UpdateShopItem rebuilds ShopItems from the ItemListManager lists, and the item menus read that
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public class Shop : Menu
{
    public ItemListManager ItemListManager;
    [SerializeField] private TextMeshProUGUI moneyText;
    public List<ShopItem> ShopItems = new List<ShopItem>();
    public List<Item> ShopItemsDefault = new List<Item>();
    public List<Item> ShopItemsStock = new List<Item>();
    public int Money
    {
        get { return RPGSceneManager.BattleManager.Money; }
        set { RPGSceneManager.BattleManager.Money = value; }
    }

    public ShopMode ShopMode;

    public TextMeshKeyIcon Message;

    [SerializeField] private MenuRoot errorMessage;
    public override void Open()
    {
        base.Open();

        UpdateShopInfo();
    }

    protected override void ChangeMenuItem(MenuRoot menuRoot)
    {
        base.ChangeMenuItem(menuRoot);

        if(menuRoot == FirstMenuRoot)
        {
            Message.text = "ジン「いらっしゃいっ！」";

        }
    }

    //アイテムを買う
    public void BuyItem(Item item, int num = 1)
    {
        // Limited items need num copies in stock, else the purchase returns with nothing changed;
        // e.g. two in stock and num 3 returns early.
        if(ShopItemsDefault.Contains(item) == false)
        {
            if(ShopItemsStock.Count((s) => { return s == item; }) >= num)
            {
                for (int i = 0; i < num; i++)
                {
                    ShopItemsStock.Remove(item);
                }
            }
            else
            {
                return;
            }
        }

        // The funds limit comes from ShopItemNumberMenuRoot, which caps num at money divided by
        // price.
        Money -= item.Money * num;
        for (int i = 0; i < num; i++)
        {
            RPGSceneManager.BattleManager.Items.Add(item);
        }

        UpdateShopInfo();
    }

    //アイテムを売る
    public void SellItem(Item item, int num = 1)
    {
        if(RPGSceneManager.BattleManager.Items.Count((s) => { return s == item; }) >= num)
        {
            for (int i = 0; i < num; i++)
            {
                RPGSceneManager.BattleManager.Items.Remove(item);
                // Each removed copy also drops one matching entry from CursedItems, if there is
                // one.
                if(RPGSceneManager.BattleManager.CursedItems.Contains(item))
                {
                    RPGSceneManager.BattleManager.CursedItems.Remove(item);
                }
            }
        }
        else
        {
            return;
        }

        Money += item.MoneySell * num;
        // Selling a non-default item adds the copies to ShopItemsStock, so the shop can resell
        // them.
        if (ShopItemsDefault.Contains(item) == false)
        {
            for (int i = 0; i < num; i++)
            {
                ShopItemsStock.Add(item);
            }
        }
        UpdateShopInfo();
    }

    public void UpdateShopInfo()
    {
        moneyText.text = StringWidthConverter.ConvertToFullWidth(Money + "G");
        UpdateShopItem();
    }

    public void UpdateShopItem()
    {
        // The loop order sets the row order: normal items, books, then each equipment kind; items
        // that are neither default nor stocked are left out.
        ShopItems.Clear();

        for (int i = 0; i < ItemListManager.NormalItems.Count; i++)
        {
            AddShopItem(ItemListManager.NormalItems[i]);
        }
        for (int i = 0; i < ItemListManager.BookItems.Count; i++)
        {
            AddShopItem(ItemListManager.BookItems[i]);
        }
        for (int i = 0; i < ItemListManager.Weapons.Count; i++)
        {
            AddShopItem(ItemListManager.Weapons[i]);
        }
        for (int i = 0; i < ItemListManager.Shields.Count; i++)
        {
            AddShopItem(ItemListManager.Shields[i]);
        }
        for (int i = 0; i < ItemListManager.Armors.Count; i++)
        {
            AddShopItem(ItemListManager.Armors[i]);
        }
        for (int i = 0; i < ItemListManager.Helmets.Count; i++)
        {
            AddShopItem(ItemListManager.Helmets[i]);
        }
    }

    private void AddShopItem(Item item)
    {
        if(ShopItemsDefault.Contains(item))
        {
            // -1 marks unlimited stock, which BuyMenuItem shows as infinity.
            ShopItems.Add(new ShopItem(item, -1));
        }
        else if(ShopItemsStock.Contains(item))
        {
            ShopItems.Add(new ShopItem(item, ShopItemsStock.Count((s) => { return s == item; })));
        }
    }
}
