/// <summary>
/// 状態異常。BattleImage.ConditionSprite と EnemyParameterBase の表はこの順で引きます。
/// </summary>
public enum Condition
{
    ふつう,
    どく,
    まひ,
    ねむり,
    せきか,
    ちんもく,
    くらやみ,
    のろい,
    し,
    Kokuon,
}
