/// <summary>
/// スキル一覧の1行。Contain はそのスキルを覚えているか。
/// </summary>
public class SkillMenuItem
{
    public int Level;
    public string SkillName;
    public string SkillDescription;
    public bool Contain;
}
