/*
 * Quantity picker shown after a row is chosen. SetItem must run first to store the item and
 * compute the upper bound. ChangeMenuRoot then resets the count to one, and left and right step it
 * between 1 and that bound. DecideEvent performs the trade through Shop and closes the picker;
 * every step depends on Shop.ShopMode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class ShopItemNumberMenuRoot : MenuRoot
{
    [SerializeField] private Shop Shop;
    private int _maxNum;
    private int _num;
    private Item _item;

    [SerializeField] private TextMeshProUGUI itemName;
    [SerializeField] private TextMeshProUGUI moneyText;
    [SerializeField] private TextMeshProUGUI numText;
    [SerializeField] private SpriteRenderer itemIcon;
    [SerializeField] private GameObject iconUp;
    [SerializeField] private GameObject iconDown;

    public void SetItem(Item item)
    {
        _item = item;
        itemName.text = item.NameItem;

        itemIcon.sprite = item.Icon;

        // Both limits start at nine, the carry cap, and the mode decides which one shrinks; the
        // smaller one becomes the bound.
        int roomLimit = 9, supplyLimit = 9;
        switch(Shop.ShopMode)
        {
            case ShopMode.buy:
                //移動元の所持数
                roomLimit = 9 - RPGSceneManager.BattleManager.Items.Count((s) => { return s == item; });

                //所持金から購入できる数
                supplyLimit = Shop.Money / item.Money;
                break;

            case ShopMode.sell:
                //移動元の所持数
                supplyLimit = RPGSceneManager.BattleManager.Items.Count((s) => { return s == item; });

                //売る量は移動元の所持数で決まる
                roomLimit = 9;
                break;
        }

        // Example for buying: holding 6 copies gives roomLimit 3, and 200G at price 30 gives
        // supplyLimit 6, so the bound is 3; selling while holding 4 gives a bound of 4.
        _maxNum = Mathf.Min(roomLimit, supplyLimit);
    }

    public void UpdateNum(int num)
    {
        _num = num;
        numText.text = StringWidthConverter.ConvertToFullWidth("X" + num.ToString());

        switch(Shop.ShopMode)
        {
            case ShopMode.buy:
                moneyText.text = StringWidthConverter.ConvertToFullWidth((_item.Money * num) + "G");
                break;

            case ShopMode.sell:
                moneyText.text = StringWidthConverter.ConvertToFullWidth((_item.MoneySell * num) + "G");
                break;
        }

        // The arrows show only where a step is possible: down above one, up below the bound.
        iconDown.SetActive(num > 1);
        iconUp.SetActive(num != _maxNum);
    }

    public void DecideEvent()
    {
        switch (Shop.ShopMode)
        {
            case ShopMode.buy:
                StartCoroutine(BuyItemCo());
                break;

            case ShopMode.sell:
                StartCoroutine(SellItemCo());
                break;
        }
    }

    private IEnumerator BuyItemCo()
    {
        // Input stays off for the one-second pause, so the trade cannot be repeated before
        // InputCancel closes the picker.
        RPGSceneManager.IsInputEnable = false;
        Shop.BuyItem(_item, _num);
        Shop.Message.text = "ジン「まいどありっ！」";

        AudioManager.PlayDecideLargeSE();

        yield return new WaitForSeconds(1f);

        InputCancel();
        RPGSceneManager.IsInputEnable = true;
    }

    private IEnumerator SellItemCo()
    {
        RPGSceneManager.IsInputEnable = false;
        //名目上すべて売れるはず
        Shop.SellItem(_item, _num);
        Shop.Message.text = "ジン「まいどありっ！」";

        AudioManager.PlayDecideLargeSE();

        yield return new WaitForSeconds(1f);

        InputCancel();
        RPGSceneManager.IsInputEnable = true;
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();

        UpdateNum(1);
    }

    public override void InputRight()
    {
        base.InputRight();
        // The sound and the update happen only when the count changes; at the bound the press does
        // nothing more here.
        if (_num < _maxNum)
        {
            AudioManager.PlayDecideSE();
            UpdateNum(_num + 1);
        }
    }

    public override void InputLeft()
    {
        base.InputLeft();
        if (_num > 1)
        {
            AudioManager.PlayDecideSE();
            UpdateNum(_num - 1);
        }
    }
}
