/// <summary>
/// 戦闘で一人がえらんだコマンドです。<br/>
/// A struct: BattleSystem copies it between TempInputCommand, InputCommands and PreInputCommand,
/// and uses DummyInputCommand without creating it.
/// </summary>
[System.Serializable]
public struct InputCommand
{
    public SelectedCommand SelectedCommand;
    public int Target;
    public int TargetEnemy;
    public int TargetParty;
    public MagicClass MagicClass;
    public int Number;  //呪文の番号
    public Item Item;
}
