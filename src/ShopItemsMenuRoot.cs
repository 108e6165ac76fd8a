/*
 * Shared base for the buy and sell lists. ChangeMenuRoot rebuilds items through the subclass's
 * SetItemList and binds the visible rows, and scrolling rebinds rows from the Scroll offset. Every
 * index or scroll change calls SetItem, which refreshes the description text and the party preview
 * for the highlighted item. Subclasses override SetItem to point the row's confirm target at the
 * quantity menu or an error message before calling the base.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ShopItemsMenuRoot : MenuRoot
{
    [SerializeField] protected Shop Shop;
    [SerializeField] protected TextMeshProUGUI description;
    [SerializeField] protected BattlePlayerImage[] playerImages;
    [SerializeField] protected SpriteRenderer[] spriteRenderers;
    [SerializeField] protected Sprite iconUp;
    [SerializeField] protected Sprite iconDown;
    [SerializeField] protected ShopItemNumberMenuRoot numberMenuRoot;
    [SerializeField] protected MenuRoot errorMessage;
    protected List<ShopItem> items = new List<ShopItem>();
    protected bool isDescriptionStatus = true;
    /// <summary>
    /// Reads the item of the highlighted row; the cast expects every row in MenuItems to be a
    /// BuyMenuItem, and the back row yields null.
    /// </summary>
    protected Item IndexItem
    {
        get 
        {
            return ((BuyMenuItem)MenuItems[_index]).Item;
        }
    }

    protected virtual void SetItemList()
    {
        items.Clear();
    }

    /// <summary>
    /// The scroll range is the number of entries beyond the visible rows; e.g. 12 entries with 8
    /// active rows allow scrolling by 4, and fewer entries than rows give 0.
    /// </summary>
    protected override int MaxScroll
    {
        get
        {
            return Mathf.Max(items.Count - ActiveItemCount, 0);
        }
    }

    /// <summary>
    /// Shows each party member and, when that member can equip the item, plays the action animation
    /// and an arrow comparing the item's Power with the one in the same slot.
    /// </summary>
    protected void SetPlayerImage(Item item)
    {
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            // Empty party slots hide their image and clear the arrow.
            if(RPGSceneManager.BattleManager.Party[i] == null)
            {
                playerImages[i].gameObject.SetActive(false);
                spriteRenderers[i].sprite = null;
            }
            else
            {
                playerImages[i].gameObject.SetActive(true);
                playerImages[i].SetImagesAndWeapon(RPGSceneManager.BattleManager.Party[i]);

                // No item, as on the back row, resets everyone to the default pose.
                if(item == null)
                {
                    playerImages[i].Animator.Play("PlayerDefault", 0, 0f);
                    spriteRenderers[i].sprite = null;
                }
                else if (RPGSceneManager.BattleManager.Party[i].IsEnableEquip(item))
                {
                    playerImages[i].Animator.Play("PlayerAction", 0, 0f);
                    int myPower, otherPower;
                    switch (item.ItemKind)
                    {
                        case ItemKind.Weapon:                            
                            // An empty slot counts as Power 0, so any item with positive Power
                            // shows the up arrow.
                            if (RPGSceneManager.BattleManager.Party[i].BattleParameter.AttackWeapon == null)
                            {
                                myPower = 0;
                            }
                            else
                            {
                                myPower = RPGSceneManager.BattleManager.Party[i].BattleParameter.AttackWeapon.Power;
                            }
                            otherPower = ((Weapon)item).Power;
                            break;

                        case ItemKind.Shield:
                            if (RPGSceneManager.BattleManager.Party[i].BattleParameter.Shield == null)
                            {
                                myPower = 0;
                            }
                            else
                            {
                                myPower = RPGSceneManager.BattleManager.Party[i].BattleParameter.Shield.Power;
                            }
                            otherPower = ((Shield)item).Power;
                            break;

                        case ItemKind.Armor:
                            if (RPGSceneManager.BattleManager.Party[i].BattleParameter.Armor == null)
                            {
                                myPower = 0;
                            }
                            else
                            {
                                myPower = RPGSceneManager.BattleManager.Party[i].BattleParameter.Armor.Power;
                            }
                            otherPower = ((Armor)item).Power;
                            break;

                        case ItemKind.Helmet:
                            if (RPGSceneManager.BattleManager.Party[i].BattleParameter.Helmet  == null)
                            {
                                myPower = 0;
                            }
                            else
                            {
                                myPower = RPGSceneManager.BattleManager.Party[i].BattleParameter.Helmet.Power;
                            }
                            otherPower = ((Helmet)item).Power;
                            break;

                        // Kinds without a slot compare 0 with 0 and show no arrow.
                        default:
                            myPower = 0;
                            otherPower = 0;
                            break;
                    }


                    // E.g. a current weapon of Power 5 and a candidate of 8 shows iconUp, 8
                    // against 5 shows iconDown, and equal values show nothing.
                    if(myPower < otherPower)
                    {
                        spriteRenderers[i].sprite = iconUp;
                    }
                    else if(myPower > otherPower)
                    {
                        spriteRenderers[i].sprite = iconDown;
                    }
                    else
                    {
                        spriteRenderers[i].sprite = null;
                    }
                }
                else
                {
                    playerImages[i].Animator.Play("PlayerDefault", 0, 0f);
                    spriteRenderers[i].sprite = null;
                }
            }
        }
    }

    public override void ChangeMenuRoot()
    {
        // Order matters: SetMenuItem reads items, so SetItemList has to run first.
        SetItemList();
        SetMenuItem();
        base.ChangeMenuRoot();
    }

    protected override void ScrollSet(int value)
    {
        // The scroll bar is reopened with the current range and the number of visible lines, e.g.
        // 8 active rows in 2 columns give (8-1)/2+1 = 4.
        scrollBar.Open(MaxScroll, (ActiveItemCount - 1) / column + 1);
        base.ScrollSet(value);

        SetMenuItem();
        SetItem();
    }

    protected virtual void SetItem()
    {
        SetDescription();
        SetPlayerImage(IndexItem);
    }

    protected override void IndexSetting()
    {
        base.IndexSetting();
        SetItem();
    }
    protected void SetDescription()
    {
        if(IndexItem == null)
        {
            description.text = "";
            return;
        }
        // isDescriptionStatus picks between the stats text and the plain description; subclasses
        // flip it in InputLook.
        if (isDescriptionStatus)
        {
            description.text = IndexItem.DescriptionStatus;
        }
        else
        {
            description.text = IndexItem.Description;
        }
    }

    public void SetMenuItem()
    {
        for (int i = 0; i < MenuItems.Length; i++)
        {
            // Row i shows entry i + Scroll, and rows past the end of the list are hidden; e.g. 5
            // entries at scroll 0 hide rows 5 onward.
            if(i >= items.Count)
            {
                MenuItems[i].gameObject.SetActive(false);
            }
            else
            {
                if(i + Scroll >= items.Count)
                {
                    MenuItems[i].gameObject.SetActive(false);
                }
                else
                {
                    MenuItems[i].gameObject.SetActive(true);
                    ((BuyMenuItem)MenuItems[i]).SetShopItem(items[i + Scroll], Shop.ShopMode == ShopMode.sell);
                }
            }
        }
    }
}
