using UnityEngine;
using TMPro;

/// <summary>
/// Shows one party member's name, race, class and stats in two text fields.
/// </summary>
public class CharacterMenu : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI Name;
    [SerializeField]
    private TextMeshProUGUI Status;

    /// <summary>
    /// A null party hides the whole menu object; any other value re-enables it and rewrites both
    /// texts from the member's battle parameters.
    /// </summary>
    public void UpdateText(BattlePlayer party)
    {
        if (party == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        // Both fields are reset before appending, so repeated calls replace the old text instead
        // of adding to it.
        Name.text = "";
        Name.text += party.charaName + "\n";
        Name.text += "しゅぞく：" + party.BattleParameter.Race.ToString() + "\n";
        Name.text += "クラス　：" + party.BattleParameter.ClassJob.ToString() + "\n";
        Status.text = null;
        Status.text +=party.BattleParameter.Level;
        Status.text += "     じょうたい：" + party.BattleParameter.Condition + "\n";
        Status.text += party.BattleParameter.HP + " / " +party.BattleParameter.MaxHP + "\n";
        // Reads indices 0 to 5, so MP and MaxMPHosei each need at least six entries.
        for (int i=0;i<6;++i)
        {
            Status.text += party.BattleParameter.MP[i] + "/" + party.BattleParameter.MaxMPHosei[i] + "  ";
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
