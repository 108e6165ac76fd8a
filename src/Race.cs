/// <summary>
/// 種族。InitParameterManager.RaceParameters と種族メニューはこの順です。
/// </summary>
public enum Race
{
    Human,
    Elf,
    Anthro,
    Thief,
}
