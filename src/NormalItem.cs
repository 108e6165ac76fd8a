/*
 * Item asset type for ordinary inventory items, which reports ItemKind.Item.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Item/Normal Item")]
public class NormalItem : Item
{
    public override ItemKind ItemKind { get => ItemKind.Item; }

}
