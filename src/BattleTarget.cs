/// <summary>
/// コマンドや呪文の戦闘中の対象。
/// </summary>
public enum BattleTarget
{
    Enemy,
    Party,
    None,
}
