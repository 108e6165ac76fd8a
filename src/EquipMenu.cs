/*
 * Runs the equipment screen for the one slot kind in EquipKind, for the party member whose index
 * MainMenu holds. IndexSetting previews the highlighted row by loading that member's
 * BattleParameter into TempBattleBattleParameter, putting the row's item into that scratch data
 * and writing the attack or defense change to StatusChange. DecideItem then edits the real
 * parameter, moving items between the slot and BattleManager.Items and applying curses. Both keep
 * a bow apart from shields whose isYubiwa is false, and refuse when the piece to drop is the
 * cursed one. UpdateItems ends the list with the lastMenuItem row, which empties the slot.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class EquipMenu : ItemInventoryMenuRoot
{
    [SerializeField]
    ItemKind EquipKind;

    [SerializeField]
    TextMeshProUGUI StatusChange;

    [SerializeField]
    EquipSetting equipSetting;

    [SerializeField]
    BattleParameter TempBattleBattleParameter;

    int party;
    /// <summary>
    /// The getter reloads the index from RPGSceneManager.MainMenu.Party on every read, so a value
    /// given to the setter lasts only until the next read.
    /// </summary>
    int Party
    {
        get
        {
            party = RPGSceneManager.MainMenu.Party;

            return party;
        }
        set
        {
            party = value;
        }
    }

    /// <summary>
    /// Builds the preview for the row at _index and decides what choosing that row will do; the
    /// slot swaps here are made on TempBattleBattleParameter.Data, not on the member's own
    /// BattleParameter.
    /// </summary>
    protected override void IndexSetting()
    {
        base.IndexSetting();

        int before = 0;
        int after = 0;

        int id = 0;

        Item item = null;

        bool isAttack = true;

        bool isBow = false;
        bool isBowRemoved = false;

        // Fills the scratch Data from the member's BattleParameter through CopyTo; with no member
        // in this slot the scratch data is left as an earlier call set it.
        if (RPGSceneManager.BattleManager.Party[Party] != null)
        {
            RPGSceneManager.BattleManager.Party[Party].BattleParameter.CopyTo(TempBattleBattleParameter.Data);
        }

        // Takes the first inventory item whose NameItem equals the row text; the lastMenuItem row,
        // or a name with no match, leaves item null, so the preview shows the slot emptied.
        if (MenuItems[_index].content != lastMenuItem)
        {
            for (; RPGSceneManager.BattleManager.Items.Count > id; id++)
            {
                if (RPGSceneManager.BattleManager.Items[id].NameItem == MenuItems[_index].content)
                {
                    item = RPGSceneManager.BattleManager.Items[id];

                    break;
                }
            }
        }
        else
        {
            item = null;
        }

        if (RPGSceneManager.BattleManager.Party[Party] != null)
        {
            // before is read from the member's real stat and the scratch slot gets the candidate;
            // casting a null item gives null, so the unequip row clears the scratch slot. With no
            // member, before stays 0 and isAttack stays true.
            switch (EquipKind)
            {
                case ItemKind.Weapon:
                    before = RPGSceneManager.BattleManager.Party[Party].BattleParameter.Attack;

                    TempBattleBattleParameter.Data.AttackWeapon = (Weapon)item;

                    isAttack = true;

                    if (item != null)
                    {
                        // isBow is only used below, to add a second preview line for the shield a
                        // bow would push off.
                        isBow = ((Weapon)item).WeaponKind == WeaponKind.Bow;
                    }

                    break;
                case ItemKind.Shield:
                    before = RPGSceneManager.BattleManager.Party[Party].BattleParameter.Defense;

                    TempBattleBattleParameter.Data.Shield = (Shield)item;

                    isAttack = false;

                    // A bow blocks non-ring shields; isBowRemoved marks that equipping this shield
                    // would take the bow off.
                    if (RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon != null)
                    {
                        if (RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon.WeaponKind == WeaponKind.Bow)
                        {
                            if (item != null)
                            {
                                if (!((Shield)item).isYubiwa)
                                {
                                    isBowRemoved = true;
                                }
                            }
                        }
                    }

                    break;
                case ItemKind.Armor:
                    before = RPGSceneManager.BattleManager.Party[Party].BattleParameter.Defense;

                    TempBattleBattleParameter.Data.Armor = (Armor)item;

                    isAttack = false;

                    break;
                case ItemKind.Helmet:
                    before = RPGSceneManager.BattleManager.Party[Party].BattleParameter.Defense;

                    TempBattleBattleParameter.Data.Helmet = (Helmet)item;

                    isAttack = false;

                    break;
            }
        }

        // after is the same stat read back from the scratch data with the candidate in place.
        if (isAttack)
        {
            Debug.Log(TempBattleBattleParameter.Data.ClassParameter.atkHosei);

            after = TempBattleBattleParameter.Data.Attack;
        }
        else
        {
            after = TempBattleBattleParameter.Data.Defense;
        }

        string color;

        // For example before 12 and after 9 takes this first branch; 12 and 12 takes the second;
        // 12 and 15 the third.
        if (after < before)
        {
            color = "<color=#FFBFB3>"; //赤色
        }
        else if (after == before)
        {
            color = "<color=#FFFFFF>"; //白色
        }
        else
        {
            color = "<color=#ABF3BF>"; //緑色
        }

        // StatusChange always ends up as two lines, attack first and defense second; a case that
        // doesn't change a stat leaves that line blank.
        StatusChange.text = null;

        if (isAttack) //ATK
        {
            StatusChange.text += color;
            StatusChange.text += "→　";
            StatusChange.text += after;

            // Equipping a bow would take off a shield whose isYubiwa is false, so the second line
            // shows defense without that shield's Power, in red.
            if (isBow && TempBattleBattleParameter.Data.Shield != null && !TempBattleBattleParameter.Data.Shield.isYubiwa)
            {
                StatusChange.text += "\r\n";
                StatusChange.text += "<color=#FFBFB3>"; //赤色
                StatusChange.text += "→　";
                StatusChange.text += (TempBattleBattleParameter.Data.Defense - TempBattleBattleParameter.Data.Shield.Power).ToString();
            }
            else
            {
                StatusChange.text += "\r\n ";
            }
        }
        else if (isBowRemoved)
        {
            // Equipping this shield would take the bow off, so the first line shows attack minus
            // the bow's Power; the scratch AttackWeapon still holds the bow here because only the
            // shield slot was swapped.
            StatusChange.text += "<color=#FFBFB3>"; //赤色
            StatusChange.text += "→　";
            StatusChange.text += (TempBattleBattleParameter.Data.Attack - TempBattleBattleParameter.Data.AttackWeapon.Power).ToString();

            StatusChange.text += color;
            StatusChange.text += "\r\n";
            StatusChange.text += "→　";
            StatusChange.text += after;
        }
        else
        {
            StatusChange.text += color;
            StatusChange.text += "\r\n";
            StatusChange.text += "→　";
            StatusChange.text += after;
        }

        // The description panel gets the candidate, which is null for the unequip row.
        equipSetting.SetDescription(item);

        // When the swap would have to drop a piece whose slot CursedItem names, the row is pointed
        // at ErrorMessage with MENU_MESSAGE01 naming that piece, and the early return skips the
        // BackMenu default below.
        if (EquipKind == ItemKind.Weapon)
        {
            if (item != null)
            {
                if (((Weapon)item).WeaponKind == WeaponKind.Bow && RPGSceneManager.BattleManager.Party[Party].BattleParameter.Shield != null &&
                    !RPGSceneManager.BattleManager.Party[Party].BattleParameter.Shield.isYubiwa &&
                    RPGSceneManager.BattleManager.Party[Party].BattleParameter.CursedItem == ItemKind.Shield)
                {
                    equipSetting.ErrorMessage.MenuItems[0].Text = Localize.Get("MENU_MESSAGE01").Replace("{item}", RPGSceneManager.BattleManager.Party[Party].BattleParameter.Shield.NameItem);

                    CurrentItem.CurrentKind = MenuItem.Kind.NextMenu;
                    CurrentItem.MoveTargetObj = equipSetting.ErrorMessage;
                    return;
                }
            }
        }
        else if (EquipKind == ItemKind.Shield)
        {
            if (item != null)
            {
                if (!((Shield)item).isYubiwa && RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon != null)
                {
                    if (RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon.WeaponKind == WeaponKind.Bow && RPGSceneManager.BattleManager.Party[Party].BattleParameter.CursedItem == ItemKind.Weapon)
                    {
                        equipSetting.ErrorMessage.MenuItems[0].Text = Localize.Get("MENU_MESSAGE01").Replace("{item}", RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon.NameItem);

                        CurrentItem.CurrentKind = MenuItem.Kind.NextMenu;
                        CurrentItem.MoveTargetObj = equipSetting.ErrorMessage;
                        return;
                    }
                }
            }
        }

        // Otherwise choosing this row goes back a level.
        CurrentItem.CurrentKind = MenuItem.Kind.BackMenu;
    }

    /// <summary>
    /// Maps EquipKind to the matching slot of the member's real BattleParameter; for any other kind
    /// the getter returns null and the setter does nothing.
    /// </summary>
    Item EquipItem
    {
        get
        {
            switch (EquipKind)
            {
                case ItemKind.Weapon:
                    return RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon;
                case ItemKind.Shield:
                    return RPGSceneManager.BattleManager.Party[Party].BattleParameter.Shield;
                case ItemKind.Armor:
                    return RPGSceneManager.BattleManager.Party[Party].BattleParameter.Armor;
                case ItemKind.Helmet:
                    return RPGSceneManager.BattleManager.Party[Party].BattleParameter.Helmet;
            }

            return null;
        }

        set
        {
            switch (EquipKind)
            {
                case ItemKind.Weapon:
                    RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon = (Weapon)value;
                    break;
                case ItemKind.Shield:
                    RPGSceneManager.BattleManager.Party[Party].BattleParameter.Shield = (Shield)value;
                    break;
                case ItemKind.Armor:
                    RPGSceneManager.BattleManager.Party[Party].BattleParameter.Armor = (Armor)value;
                    break;
                case ItemKind.Helmet:
                    RPGSceneManager.BattleManager.Party[Party].BattleParameter.Helmet = (Helmet)value;
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the same name match as IndexSetting, but for the row at Index; null for the
    /// lastMenuItem row or when no item's name matches.
    /// </summary>
    Item SelectedItem
    {
        get
        {
            int id = 0;

            Item item = null;

            if (MenuItems[Index].content != lastMenuItem)
            {
                for (; RPGSceneManager.BattleManager.Items.Count > id; id++)
                {
                    if (RPGSceneManager.BattleManager.Items[id].NameItem == MenuItems[Index].content)
                    {
                        item = RPGSceneManager.BattleManager.Items[id];

                        break;
                    }
                }
            }
            else
            {
                item = null;
            }

            return item;
        }
    }

    /// <summary>
    /// Applies the row at Index to the real equipment in one of three ways: empty the slot, refuse
    /// through CursedME, or swap in the chosen item. Scroll is reset to 0 in every case.
    /// </summary>
    public override void DecideItem()
    {
        base.DecideItem();

        int id = 0;

        // For the lastMenuItem row the search is skipped and id stays 0, but that row takes the
        // first branch below, which never reads selected.
        if (MenuItems[Index].content != lastMenuItem)
        {
            for (; RPGSceneManager.BattleManager.Items.Count > id; id++)
            {
                if (RPGSceneManager.BattleManager.Items[id].NameItem == MenuItems[Index].content)
                {
                    break;
                }
            }
        }

        // With no name match, id equals Count and selected becomes null.
        Item selected = id < RPGSceneManager.BattleManager.Items.Count ? RPGSceneManager.BattleManager.Items[id] : null;

        if (MenuItems[Index].content == lastMenuItem)
        {
            // Unequip: the worn item goes back into Items and the list is re-sorted before the
            // slot is cleared.
            AudioManager.PlayDecideLargeSE();

            if (EquipItem != null)
            {
                RPGSceneManager.BattleManager.Items.Add(EquipItem);

                Sorting();
            }

            EquipItem = null;
        }
        else if (EquipKind == ItemKind.Weapon && ((Weapon)selected).WeaponKind == WeaponKind.Bow &&
                 RPGSceneManager.BattleManager.Party[Party].BattleParameter.Shield != null &&
                 !RPGSceneManager.BattleManager.Party[Party].BattleParameter.Shield.isYubiwa &&
                 RPGSceneManager.BattleManager.Party[Party].BattleParameter.CursedItem == ItemKind.Shield)
        {
            // A bow would force off a shield that is the cursed piece, so nothing is changed and
            // only CursedME runs.
            equipSetting.CursedME();
        }
        else if (EquipKind == ItemKind.Shield && !((Shield)selected).isYubiwa &&
                 RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon != null &&
                 RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon.WeaponKind == WeaponKind.Bow &&
                 RPGSceneManager.BattleManager.Party[Party].BattleParameter.CursedItem == ItemKind.Weapon)
        {
            // Likewise a shield whose isYubiwa is false would force off a bow that is the cursed
            // piece.
            equipSetting.CursedME();
        }
        else
        {
            // The old item returns to Items before the slot is overwritten with the new one, so it
            // isn't lost.
            if (EquipItem != null)
            {
                RPGSceneManager.BattleManager.Items.Add(EquipItem);

                Sorting();
            }

            EquipItem = selected;

            // Whichever of a bow or a shield whose isYubiwa is false was worn before is unequipped
            // and added back to Items.
            if (EquipKind == ItemKind.Weapon && ((Weapon)EquipItem).WeaponKind == WeaponKind.Bow)
            {
                if (RPGSceneManager.BattleManager.Party[Party].BattleParameter.Shield != null && !RPGSceneManager.BattleManager.Party[Party].BattleParameter.Shield.isYubiwa)
                {
                    RPGSceneManager.BattleManager.Items.Add(RPGSceneManager.BattleManager.Party[Party].BattleParameter.Shield);
                    RPGSceneManager.BattleManager.Party[Party].BattleParameter.Shield = null;
                }
            }
            else if (EquipKind == ItemKind.Shield && RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon != null &&
                     RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon.WeaponKind == WeaponKind.Bow &&
                     !((Shield)EquipItem).isYubiwa)
            {
                RPGSceneManager.BattleManager.Items.Add(RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon);
                RPGSceneManager.BattleManager.Party[Party].BattleParameter.AttackWeapon = null;
            }

            // A cursed item only takes effect on a member in Condition.ふつう: the condition becomes
            // のろい, CursedItem records this slot kind for the checks above and in IndexSetting, and
            // the item leaves CursedItems so this check no longer matches it. In any other
            // condition nothing is applied and the item stays in CursedItems.
            if (RPGSceneManager.BattleManager.CursedItems.Contains(EquipItem) && RPGSceneManager.BattleManager.Party[Party].BattleParameter.Condition == Condition.ふつう)
            {
                RPGSceneManager.BattleManager.Party[Party].BattleParameter.Condition = Condition.のろい;
                RPGSceneManager.BattleManager.Party[Party].BattleParameter.CursedItem = EquipKind;

                equipSetting.IsOpenCursed = true;

                RPGSceneManager.BattleManager.CursedItems.Remove(EquipItem);

                ((MainMenu)MenuParent).UpdateParameters();
            }
            else
            {
                AudioManager.PlayDecideLargeSE();
            }

            // The chosen item leaves the inventory after the old one was added back, so Items ends
            // up holding the old piece in place of the new one.
            RPGSceneManager.BattleManager.Items.Remove(selected);
        }

        Scroll = 0;
    }

    protected override void UpdateItems()
    {
        // Takes the base list, drops its last entry, reverses the order and then appends the
        // lastMenuItem row with count 1 and no item, so that row is always at the bottom.
        base.UpdateItems();

        ItemLists.RemoveAt(ItemLists.Count - 1);
        ItemLists.Reverse();

        ItemLists.Add(new ItemList(lastMenuItem, 1, null));
    }

    protected override bool ItemJudge(Item item)
    {
        // An item is listed only if its kind is in ItemKindList and the current member can equip
        // it; with no member in the slot nothing passes.
        var isKind = ItemKindList.Contains(item.ItemKind);

        if (isKind == false)
        {
            return false;
        }

        bool canEquip = false;

        if (RPGSceneManager.BattleManager.Party[Party] != null)
        {
            canEquip = RPGSceneManager.BattleManager.Party[Party].IsEnableEquip(item);
        }

        return isKind && canEquip;
    }
}
