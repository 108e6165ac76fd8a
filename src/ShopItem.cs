/*
 * Fixed pair of an item and a count: shop stock, -1 for unlimited, or the held count.
 */
using UnityEngine;

public class ShopItem
{
    private Item _item;
    private int _stockNum;
    public Item Item { get => _item; }
    public int StockNum { get => _stockNum; }

    public ShopItem(Item item, int stock)
    {
        _item = item;
        _stockNum = stock;
    }
}
