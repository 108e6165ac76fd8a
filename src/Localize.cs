/// <summary>
/// 表示テキストの取得。テキスト表はこのプロジェクトにないため、キーをそのまま返します。
/// MessageWindow.ShowMessage はふつうの文もここに通すので、そのまま返すことが前提です。
/// </summary>
public static class Localize
{
    public static string Get(string key)
    {
        return key;
    }
}
