/// <summary>
/// 店で買うか売るか。
/// </summary>
public enum ShopMode
{
    buy,
    sell,
}
