/// <summary>
/// 呪文の属性。Typeless は属性なしで、図鑑には出しません。
/// </summary>
public enum MagicType
{
    Typeless,
    ほのお,
    こおり,
    かみなり,
    せい,
}
