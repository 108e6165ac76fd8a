/// <summary>
/// シーン名。ゲームのシーンは TitleManager が "RPGScene" で読み込みます。
/// </summary>
public static class SceneName
{
    public const string TITLE = "TitleScene";
}
