/*
 * Builds a scrolling inventory list from BattleManager.Items. It first reorders that shared list
 * in place so items with the same name sit together. It then collapses the list into ItemList rows
 * with counts, keeping only kinds listed in ItemKindList, and always appends a final back entry.
 * Refresh rebuilds the rows, then fills the visible MenuItems for the current scroll, then updates
 * the scrollbar. Scrolling only refills MenuItems from the existing rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemInventoryMenuRoot : MenuRoot
{
    /// <summary>
    /// 表示するアイテムの種類
    /// </summary>
    [SerializeField]
    protected List<ItemKind> ItemKindList = new List<ItemKind>();

    /// <summary>
    /// Holds one row per distinct item name, plus the back entry at the end.
    /// </summary>
    protected List<ItemList> ItemLists = new List<ItemList>();
    protected List<Item> TempItems = new List<Item>();
    [SerializeField]
    protected string lastMenuItem = "もどる";

    protected override void ScrollSet(int value)
    {
        base.ScrollSet(value);
        UpdateMenuList();
    }


    /// <summary>
    /// Gives the number of rows that can be scrolled past. For example, 10 rows, 6 visible slots
    /// and 2 columns give (10-6-1)/2+1 = 2. Lists that fit in the visible slots give 0.
    /// </summary>
    protected override int MaxScroll
    {
        get
        {
            if (ItemLists.Count > ActiveItemCount)
            {
                return (ItemLists.Count - ActiveItemCount - 1) / column + 1;
            }
            return 0;
        }
    }

    public override void Refresh()
    {
        UpdateItems();
        UpdateMenuList();
        ScrollBarUpdate();
        base.Refresh();
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        Refresh();
    }

    /// <summary>
    /// Itemリストの更新
    /// </summary>
    protected virtual void ResetItem()
    {
        // Every menu entry is reactivated with a count of 1; UpdateMenuList later hides the unused
        // ones.
        foreach (var v in MenuItems)
        {
            v.content = null;
            v.count = 1;
            v.gameObject.SetActive(true);
        }
        ItemLists.Clear();
    }

    /// <summary>
    /// Itemsから重複を除いたItemリストの更新
    /// </summary>
    protected virtual void UpdateItems()
    {

        ResetItem();
        Sorting();
        List<Item> items = RPGSceneManager.BattleManager.Items;
        int j = 0;

        for (int i = 0; i < items.Count; i++)
        {
            bool isNewName = true;
            // Counting is matched by name. A name already in the list gets Num++, even if its kind
            // failed ItemJudge.
            if (ItemLists.Count != 0)
            {
                for (j = 0; j < ItemLists.Count; j++)
                {
                    if (ItemLists[j].NameItem == items[i].NameItem)
                    {
                        ItemLists[j].Num++;
                        isNewName = false;
                    }
                }
            }
            if (isNewName)
            {
                if (ItemJudge(items[i]))
                {
                    ItemLists.Add(new ItemList(items[i].NameItem, 1, items[i].Icon));
                }
            }
        }
        // The back entry is always added last, with count 1 and no icon.
        ItemLists.Add(new ItemList(lastMenuItem, 1, null));
    }

    /// <summary>
    /// アイテムの種類がItemKindに含まれてるならtrue
    /// </summary>
    protected virtual bool ItemJudge(Item item)
    {
        bool judge = false;

        for (int i = 0; i < ItemKindList.Count; i++)
        {
            if (item.ItemKind == ItemKindList[i])
            {
                judge = true;
            }
        }

        return judge;
    }

    /// <summary>
    /// 同じ名前のアイテムをまとめて並べる
    /// </summary>
    protected void Sorting()
    {
        int i = 0;
        List<Item> items = RPGSceneManager.BattleManager.Items;
        TempItems.Clear();

        for (i = 0; i < items.Count; i++)
        {
            // Each item goes just before the first stored item with the same name, or at the end
            // if none matches. For example, [A, B, A] becomes [A, A, B].
            for (int j = 0; j <= TempItems.Count; j++)
            {
                if (j == TempItems.Count)
                {
                    TempItems.Add(items[i]);
                    break;
                }

                if (TempItems[j].NameItem == items[i].NameItem)
                {
                    TempItems.Insert(j, items[i]);
                    break;
                }
            }
        }
        // Rewrites BattleManager.Items in place, so the game's inventory keeps the grouped order.
        items.Clear();
        for (i = 0; i < TempItems.Count; i++)
        {
            items.Add(TempItems[i]);
        }
    }

    /// <summary>
    /// ItemLists→MenuItems
    /// </summary>
    protected virtual void UpdateMenuList()
    {
        for (int i = 0; i < MenuItems.Length; i++)
        {
            MenuItem menuItem = MenuItems[i];
            menuItem.gameObject.SetActive(true);

            // A slot shows row i + Scroll*column. Slots past the last row are hidden.
            if (ItemLists.Count > i + Scroll * column)
            {
                ItemList itemList = ItemLists[i + Scroll * column];
                menuItem.count = itemList.Num;
                menuItem.content = itemList.NameItem;
                menuItem.Text = "　" + menuItem.content;

                // The count suffix appears only for stacks, such as "Herb :3".
                if (menuItem.count != 1)
                {
                    menuItem.Text += " :" + menuItem.count.ToString();
                }

                menuItem.Icon.GetComponent<SpriteRenderer>().sprite = itemList.Icon;

            }
            else
            {
                menuItem.gameObject.SetActive(false);
            }
        }

        // Assigning Index to itself runs its setter again against the newly filled entries.
        Index = Index;
    }

}
