/*
 * Item asset that only reports ItemKind.Item, the same kind the Item base class returns.
 */
using UnityEngine;
[CreateAssetMenu(menuName = "Item/Book")]
public class BookItem : Item
{
    public override ItemKind ItemKind
    {
        get
        {
            return ItemKind.Item;
        }
    }
}
