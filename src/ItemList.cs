/*
 * Holds one collapsed inventory row: a display name, a stack count and an icon.
 */
using UnityEngine;

/// <summary>
/// アイテムリスト
/// </summary>
public class ItemList
{
    public string NameItem { get; set; }
    public int Num { get; set; }

    public Sprite Icon { get; set; }

    public ItemList(string name, int num, Sprite sprite)
    {
        NameItem = name;
        Num = num;
        Icon = sprite;
    }
}
