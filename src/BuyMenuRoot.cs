/*
 * Buy-side item list of the shop. SetWeapon, SetProtection or SetNormalItem must run before the
 * list opens: each puts the Shop into buy mode and fills itemKinds, which SetItemList uses to
 * filter Shop.ShopItems. SetItem then points the highlighted row's confirm action at either the
 * error message or the quantity menu.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuyMenuRoot : ShopItemsMenuRoot
{
    [SerializeField] private GameObject subFrame;
    [SerializeField] private GameObject keyIcon;

    [SerializeField] protected List<ItemKind> itemKinds = new List<ItemKind>();

    public void SetWeapon()
    {
        Shop.ShopMode = ShopMode.buy;
        itemKinds.Clear();
        itemKinds.Add(ItemKind.Weapon);

        AudioManager.PlayDecideSE();

        // Equipment lists hide the sub frame and show the key icon, matching InputLook, which
        // toggles the description only for non-normal kinds.
        subFrame.SetActive(false);
        keyIcon.SetActive(true);
    }

    public void SetProtection()
    {
        Shop.ShopMode = ShopMode.buy;
        itemKinds.Clear();
        itemKinds.Add(ItemKind.Shield);
        itemKinds.Add(ItemKind.Armor);
        itemKinds.Add(ItemKind.Helmet);

        AudioManager.PlayDecideSE();

        subFrame.SetActive(false);
        keyIcon.SetActive(true);
    }

    public void SetNormalItem()
    {
        Shop.ShopMode = ShopMode.buy;
        itemKinds.Clear();
        itemKinds.Add(ItemKind.Item);

        AudioManager.PlayDecideSE();

        subFrame.SetActive(true);
        keyIcon.SetActive(false);
    }

    protected override void ScrollSet(int value)
    {
        base.ScrollSet(value);

        SetMenuItem();
        SetItem();
    }

    protected override void SetItemList()
    {
        items.Clear();

        for (int i = 0; i < Shop.ShopItems.Count; i++)
        {
            if(itemKinds.Contains(Shop.ShopItems[i].Item.ItemKind))
            {
                items.Add(Shop.ShopItems[i]);
            }
        }

        // The trailing null becomes the back row in BuyMenuItem.
        items.Add(null);
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();

        Shop.Message.text = "ジン「なにを　かっていくんだいっ！？」";
    }

    protected override void SetItem()
    {
        // Checks run in order, price first and then the carry cap of nine copies; e.g. holding
        // nine of an item blocks buying it even with money to spare. Only when both pass is the
        // quantity menu prepared for this item.
        if(IndexItem != null)
        {
            //所持金が足りなかったら
            if(Shop.Money < IndexItem.Money)
            {
                errorMessage.MenuItems[0].Text = "おかねが　たりない！";
                CurrentItem.MoveTargetObj = errorMessage;
            }
            else if (RPGSceneManager.BattleManager.Items.Count((s) => { return s == IndexItem; }) >= 9)
            {
                errorMessage.MenuItems[0].Text = IndexItem.NameItem + "は　これいじょう　もてない！";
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
        if(itemKinds[0] != ItemKind.Item)
        {
            AudioManager.PlayDecideSE();
            isDescriptionStatus = !isDescriptionStatus;
            SetDescription();
        }
    }
}
