/// <summary>
/// 職業。Default は職業なしで、職業メニューの項目 i が値 i + 1 です。1 から 5 が基礎職。
/// InitParameterManager.ClassParameters と PlayerImageManager の画像はこの順で引きます。
/// </summary>
public enum ClassJob
{
    Default,
    せんし,
    まじゅつし,
    そうりょ,
    たんけんか,
    ゆうしゃ,
    けんじゃ,
    さむらい,
    パラディン,
    にんじゃ,
}
