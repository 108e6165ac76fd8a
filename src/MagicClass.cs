/// <summary>
/// 呪文の系統。ItemListManager は 18 個ずつこの順に並べます。
/// </summary>
public enum MagicClass
{
    Mage,
    Priest,
    Hero,
}
