/*
 * Fills the status page for one BattlePlayer. It passes the player to CharacterMenu and
 * BattlePlayerImage, then writes three text blocks: stats, experience, and the names of the four
 * equipped items. Equipment icons are shown, hidden or replaced by cursedSprite depending on each
 * slot. Each text block is reset by its first assignment, so a call fully replaces the previous
 * player's text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatusMenu : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI textStatus = default;
    [SerializeField] private TextMeshProUGUI textExp = default;
    [SerializeField] private TextMeshProUGUI textSoubi = default;
    [SerializeField] private Image imageWeapon = default;
    [SerializeField] private Image imageShield = default;
    [SerializeField] private Image imageArmor = default;
    [SerializeField] private Image imageHelmet = default;
    [SerializeField] private Sprite cursedSprite;
    [SerializeField] private CharacterMenu CharacterMenu;
    [SerializeField] private BattlePlayerImage BattlePlayerImage;

    public void UpdateText(BattlePlayer battlePlayer)
    {
        // A null player leaves everything as it was, including the child panels.
        if(battlePlayer == null) { return; }

        CharacterMenu.UpdateText(battlePlayer);
        BattlePlayerImage.SetImagesAndWeapon(battlePlayer);

        //テキスト更新
        textStatus.text = battlePlayer.BattleParameter.Attack.ToString();
        textStatus.text += "\r\n" + battlePlayer.BattleParameter.Defense.ToString();
        // An empty line separates attack and defense from the parameter list.
        textStatus.text += "\r\n" ;
        for (int i = 0; i < battlePlayer.BattleParameter.ParameterList.Length; i++)
        {
            textStatus.text += "\r\n" + battlePlayer.BattleParameter.ParameterList[i];

            // When a value differs from its ParameterListHosei counterpart, the latter is shown in
            // parentheses, for example "10 (12)".
            if(battlePlayer.BattleParameter.ParameterList[i] != battlePlayer.BattleParameter.ParameterListHosei[i])
            {
                textStatus.text += " (" + battlePlayer.BattleParameter.ParameterListHosei[i] + ")";
            }
        }

        textExp.text = battlePlayer.BattleParameter.Exp.ToString();
        textExp.text += "\r\n" + battlePlayer.BattleParameter.NextExp.ToString();
        
        //装備番号が０の時 テキストを「－」に、アイコンをオフに
        if (battlePlayer.BattleParameter.AttackWeapon == null)
        {
            // The weapon line uses "=" to start a new equipment text; the following slots append,
            // keeping the order weapon, shield, armor, helmet.
            textSoubi.text = "-";
            imageWeapon.gameObject.SetActive(false);
        }
        else
        {
            imageWeapon.gameObject.SetActive(true);

            textSoubi.text = battlePlayer.BattleParameter.AttackWeapon.NameItem;

            // A cursed item keeps its real name in the text, but its icon is replaced by
            // cursedSprite.
            if (battlePlayer.IsCursed(ItemKind.Weapon))
            {
                imageWeapon.sprite = cursedSprite;
            }
            else
            {
                imageWeapon.sprite = battlePlayer.BattleParameter.AttackWeapon.Icon;
            }
        }

        if (battlePlayer.BattleParameter.Shield == null)
        {
            // Each empty slot still adds a "-" line, so the text lines stay aligned with the fixed
            // icon positions.
            textSoubi.text += "\r\n-";
            imageShield.gameObject.SetActive(false);
        }
        else
        {
            imageShield.gameObject.SetActive(true);

            textSoubi.text += "\r\n" + battlePlayer.BattleParameter.Shield.NameItem;

            if (battlePlayer.IsCursed(ItemKind.Shield))
            {
                imageShield.sprite = cursedSprite;
            }
            else
            {
                imageShield.sprite = battlePlayer.BattleParameter.Shield.Icon;
            }
        }

        if (battlePlayer.BattleParameter.Armor == null)
        {
            textSoubi.text += "\r\n-";
            imageArmor.gameObject.SetActive(false);
        }
        else
        {
            imageArmor.gameObject.SetActive(true);

            textSoubi.text += "\r\n" + battlePlayer.BattleParameter.Armor.NameItem;

            if (battlePlayer.IsCursed(ItemKind.Armor))
            {
                imageArmor.sprite = cursedSprite;
            }
            else
            {
                imageArmor.sprite = battlePlayer.BattleParameter.Armor.Icon;
            }
        }

        if (battlePlayer.BattleParameter.Helmet == null)
        {
            textSoubi.text += "\r\n-";
            imageHelmet.gameObject.SetActive(false);
        }
        else
        {
            imageHelmet.gameObject.SetActive(true);

            textSoubi.text += "\r\n" + battlePlayer.BattleParameter.Helmet.NameItem;
            if (battlePlayer.IsCursed(ItemKind.Helmet))
            {
                imageHelmet.sprite = cursedSprite;
            }
            else
            {
                imageHelmet.sprite = battlePlayer.BattleParameter.Helmet.Icon;
            }
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
