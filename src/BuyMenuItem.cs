/*
 * Fills one shop list row from a ShopItem with its name, icon, price and stock count. Given null,
 * it turns the row into the back entry, and Item stays null so callers can tell that row apart.
 */
using TMPro;
using UnityEngine;

public class BuyMenuItem : MenuItem
{
    private ShopItem _shopItem;

    [SerializeField] private TextMeshProUGUI textMoney;
    [SerializeField] private TextMeshProUGUI textStock;
    public Item Item
    {
        get
        {
            if(_shopItem == null)
            {
                return null;
            }
            else return _shopItem.Item;
        }
    }

    public void SetShopItem(ShopItem shopItem, bool isSell = false)
    {
        _shopItem = shopItem;
        // A null shopItem is the trailing back row that both item lists append; clearing the texts
        // keeps values from an earlier scroll position off it.
        if (shopItem == null)
        {
            Text = "もどる";
            Icon.GetComponent<SpriteRenderer>().sprite = null;
            textMoney.text = "";
            textStock.text = "";
            CurrentKind = MenuItem.Kind.BackMenu;
        }
        else
        {
            Text = Item.NameItem;
            Icon.GetComponent<SpriteRenderer>().sprite = Item.Icon;
            if(isSell)
            {
                textMoney.text = StringWidthConverter.ConvertToFullWidth(Item.MoneySell + "G");
            }
            else
            {
                textMoney.text = StringWidthConverter.ConvertToFullWidth(Item.Money + "G");
            }
            // Zero or less shows infinity; Shop passes -1 for items it sells without limit.
            if (_shopItem.StockNum <= 0)
            {
                textStock.text = "∞";
            }
            else
            {
                textStock.text = StringWidthConverter.ConvertToFullWidth(_shopItem.StockNum.ToString());
            }
            CurrentKind = MenuItem.Kind.NextMenu;
        }
    }
}
