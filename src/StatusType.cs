/// <summary>
/// バフ・デバフをかける能力。
/// </summary>
public enum StatusType
{
    Attack,
    Defense,
    Agi,
    Luc,
}
