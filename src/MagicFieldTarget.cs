/// <summary>
/// 呪文やアイテムをフィールドで使うときの対象。
/// </summary>
public enum MagicFieldTarget
{
    Party,
    None,
}
