/*
 * Battle item list built on the shared inventory menu. It hides units of items that earlier party
 * members have already committed this turn. It points each item row at the enemy or party target
 * menu according to the item's Magic target, and shows the highlighted item's description. With
 * command memory on, it reopens on the item this member chose last time.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class BattleItemMenu : ItemInventoryMenuRoot
{
    /// <summary>
    /// Target menus an item row can open next, chosen per row from the item's Magic target.
    /// </summary>
    [SerializeField] MenuRoot MenuEnemy;
    [SerializeField] MenuRoot MenuParty;

    [SerializeField] TextMeshProUGUI Description;

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();

        // Index of the member entering commands; it selects whose remembered command is restored.
        int party = RPGSceneManager.BattleSystem.NowInputtingParty;

        // Only runs when command memory is on and this member's previous command used an item;
        // otherwise the base positioning stands.
        if(GameManager.IsRememberCommand && RPGSceneManager.BattleManager.Party[party].PreInputCommand.Item != null)
        {
			bool isFound = false;

			// Pages are tried from Scroll 0 upward, and the visible rows are compared by name
			// after each step. The first match fixes both Scroll and Index, so a name appearing
			// twice resolves to the earliest page and row.
			for (int i = 0; i < MaxScroll; i++)
            {
                Scroll = i;
                for (int y = 0; y < MenuItems.Length; y++)
                {
                    if (MenuItems[y].content == RPGSceneManager.BattleManager.Party[party].PreInputCommand.Item.NameItem)
                    {
						isFound = true;

						Index = y;
                        break;
                    }
                }

				if (isFound)
				{
					break;
				}
            }

			// A remembered item that is no longer listed, for example one already used up, falls
			// back to the first row of the first page.
			if (!isFound)
			{
				Scroll = 0;
				Index = 0;
			}

		}
	}

	protected override void IndexSetting()
    {
        base.IndexSetting();

        // The back row has no item behind it, so the description is blanked.
        if (MenuItems[_index].content == lastMenuItem)
        {
            Description.text = "";
            return;
        }

        // The row's name is looked up in the battle item table; if no name matches, the previous
        // description text is left in place.
        for (int i = 0; RPGSceneManager.BattleManager.Items.Count > i; i++)
        {
            if (RPGSceneManager.BattleManager.Items[i].NameItem == MenuItems[_index].content)
            {
                Description.text = RPGSceneManager.BattleManager.Items[i].Description;
                break;
            }
        }
    }

    protected override void UpdateItems()
    {
        base.UpdateItems();
        //選択したアイテムをあらかじめ減らしておく
        for (int i = 0; i < RPGSceneManager.BattleSystem.InputCommands.Count; i++)
        {
            // Each command already entered this turn that uses an item takes one unit off that
            // item's stack, so later members can't pick units already claimed. Example: a stack of
            // 2 chosen by two members drops to 1, then its entry is removed.
            if (RPGSceneManager.BattleSystem.InputCommands[i].Item != null)
            {
                foreach (ItemList item in ItemLists)
                {
                    if (item.NameItem == RPGSceneManager.BattleSystem.InputCommands[i].Item.NameItem)
                    {
                        if (item.Num > 1)
                        {
                            item.Num--;
                        }
                        else
                        {
                            // Taking the last unit removes the whole entry; the break right after
                            // ends the foreach before it steps over the changed collection.
                            ItemLists.Remove(item);
                        }
                        break;
                    }
                }
            }
        }
    }

    protected override void UpdateMenuList()
    {
        base.UpdateMenuList();
        int i;
        Item item = null;
        // Only the first ActiveItemCount rows get a kind and target.
        for (i = 0; i < ActiveItemCount; i++)
        {
            int x = 0;

            if (MenuItems[i].content == lastMenuItem)
            {
                // The back row returns to the previous menu instead of opening a target menu.
                MenuItems[i].CurrentKind = MenuItem.Kind.BackMenu;
            }
            else
            {
                MenuItems[i].CurrentKind = MenuItem.Kind.NextMenu;
                for (; RPGSceneManager.BattleManager.Items.Count > x; x++)
                {
                    // If no name matches, the loop leaves item as the last item it checked.
                    item = RPGSceneManager.BattleManager.Items[x];
                    if (item.NameItem == MenuItems[i].content)
                    {
                        break;
                    }
                }
                // Items carrying a Magic use its target: Enemy opens MenuEnemy, Party opens
                // MenuParty, None opens nothing.
                if (item.Magic != null)
                {
                    switch (item.Magic.MagicBattleTarget)
                    {
                        case BattleTarget.Enemy:
                            MenuItems[i].MoveTargetObj = MenuEnemy;
                            break;
                        case BattleTarget.Party:
                            MenuItems[i].MoveTargetObj = MenuParty;
                            break;
                        case BattleTarget.None:
                            MenuItems[i].MoveTargetObj = null;
                            break;
                    }
                    continue;
                }
                // Items without a Magic open no target menu.
                MenuItems[i].MoveTargetObj = null;
            }
        }
    }
}
