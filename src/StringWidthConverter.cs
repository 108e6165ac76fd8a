/// <summary>
/// Converts between half-width and full-width characters by shifting every character by the fixed
/// offset between 'Ａ' and 'A' (0xFEE0): '1' becomes '１' and 'G' becomes 'Ｇ', and the reverse
/// conversion subtracts the same offset.
/// </summary>
public class StringWidthConverter
{
    // const定数として変換に使用する定数を作っておくとよい
    private const int ConversionConstant = 'Ａ' - 'A';
    /// <summary>
    /// 半角から全角に変換する
    /// </summary>
    public static string ConvertToFullWidth(string halfWidthStr)
    {
        // Starting from null works because string concatenation treats null as empty. The result
        // stays null only when the input is empty and the loop never runs.
        string fullWidthStr = null;
        // 文字列を一文字づつ処理する為にforで回す
        for (var i = 0; i < halfWidthStr.Length; i++)
        {
            // 足した値をstringにして項目に追加していく
            fullWidthStr += ((char)(halfWidthStr[i] + ConversionConstant)).ToString();
        }
        // 返す
        return fullWidthStr;
    }

    /// <summary>
    /// 全角から半角に変換する
    /// </summary>
    public static string ConvertToHalfWidth(string fullWidthStr)
    {
        string halfWidthStr = null;
        // 文字列を一文字づつ処理する為にforで回す
        for (var i = 0; i < fullWidthStr.Length; i++)
        {
            // 引いた値をstringにして項目に追加していく
            halfWidthStr += ((char)(fullWidthStr[i] - ConversionConstant)).ToString();
        }
        // 返す
        return halfWidthStr;
    }
}
