/// <summary>
/// 寺院でえらんだ治療。
/// </summary>
public enum TempleType
{
    Dead,
    Poisoned,
    Stoned,
    Cursed,
}
