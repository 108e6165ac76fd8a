/// <summary>
/// アイテムの種類。Item は装備でないアイテムで、呪いの欄がないことも表します。
/// </summary>
public enum ItemKind
{
    Item,
    Weapon,
    Shield,
    Armor,
    Helmet,
}
