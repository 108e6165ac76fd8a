/*
 * Shows one party slot in a menu: UpdateText fills the name, a "Lv" label and an icon sprite from
 * a BattlePlayer, or blanks them and hides the icon when given null. The overridden Text setter
 * also rewrites the level label so both labels carry the same color tag.
 */
using UnityEngine;
using TMPro;
public class MenuItemPlayer : MenuItem
{
    [SerializeField]
    private TextMeshProUGUI levelTextGUI;

    private BattlePlayer _battlePlayer;

    public  BattlePlayer BattlePlayer{ get { return _battlePlayer; } }

    private string levelText;
    string LevelText
    {
        get { return levelText; }
        // The color tag is baked into the label at assignment, so a later color change only shows
        // once the value is assigned again.
        set { levelText = value; levelTextGUI.text = color+ value; }
    }

    public void UpdateText(BattlePlayer battlePlayer)
    {
        // Stored even when null, so BattlePlayer reports an empty slot after blanking.
        _battlePlayer = battlePlayer;
        if (battlePlayer == null)
        {
            Text = "-";
            LevelText = "";
            Icon.SetActive(false);
            return;
        }

        Text = battlePlayer.CharaName;
        LevelText = "Lv" + battlePlayer.BattleParameter.Level;
        Icon.GetComponent<SpriteRenderer>().sprite=battlePlayer.PlayerImages.FieldFrontA;
        Icon.SetActive(true);
    }
    public void SetIconActive(bool value)
    {
        if (!value)
        {
            LevelText = "";
        }
        Icon.SetActive(value);
    }
    public override string Text
    {
        get
        {
            return text;
        }

        set
        {
            text = value;
            TextObj.text = color + text;
            // Self-assignment re-runs the LevelText setter so the level label picks up the current
            // color tag too.
            LevelText = LevelText;
        }
    }
}
