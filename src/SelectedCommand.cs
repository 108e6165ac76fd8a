/// <summary>
/// 戦闘でえらんだコマンド。Run までは戦闘メニューの項目の順です。
/// </summary>
public enum SelectedCommand
{
    Attack,
    Magic,
    RaceCommand,
    ClassCommand,
    Item,
    Run,
    None,
}
