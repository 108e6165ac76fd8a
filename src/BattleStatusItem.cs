using TMPro;
using UnityEngine;

/// <summary>
/// 一人分のステータス表示 (なまえ・レベル・HP・MP・じょうたい) です。<br/>
/// Used by BattleStatusWindow in battle and the magic menu, and by SubMenuItem in the dungeon.
/// </summary>
public class BattleStatusItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI nameText;
    [SerializeField] private TextMeshProUGUI levelText;
    [SerializeField] private TextMeshProUGUI hpText;
    [SerializeField] private TextMeshProUGUI mpText;
    [SerializeField] private TextMeshProUGUI conditionText;

    /// <summary>
    /// Name and level, which do not change while the row is shown.
    /// </summary>
    public void ResetParameter(BattlePlayer battlePlayer)
    {
        nameText.text = battlePlayer.CharaName;
        levelText.text = "Lv" + battlePlayer.BattleParameter.Level.ToString();
    }

    /// <summary>
    /// HP, the MP left at each spell level ("2/1/0/0/0/0") and the condition.
    /// </summary>
    public void UpdateParameter(BattlePlayer battlePlayer)
    {
        BattleParameterBase param = battlePlayer.BattleParameter;
        hpText.text = "HP " + param.HP.ToString() + "/" + param.MaxHP.ToString();
        mpText.text = "MP " + string.Join("/", param.MP);
        conditionText.text = param.Condition.ToString();
    }
}
