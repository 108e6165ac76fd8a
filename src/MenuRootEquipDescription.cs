/*
 * Fills an equipment description panel. A resist note is shown when the item halves breath or
 * spell damage. Each class label is colored by whether the item lists that class, and it shows the
 * class name or a placeholder depending on whether that class has been revealed.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class MenuRootEquipDescription : MenuRoot
{
    [SerializeField]
    TextMeshProUGUI[] classText;

    [SerializeField]
    GameObject taiseiObj;
    [SerializeField]
    TextMeshProUGUI taiseiText;
    public void UpdateText(Item equip,BattleManager battleManager)
    {
        // The note block shows only when at least one flag is set, and its text is rebuilt from
        // empty on each call, adding one line per flag.
        taiseiObj.SetActive(equip.IsCutBreathDamage|| equip.IsCutMagicDamage);
        taiseiText.text = "";
        if (equip.IsCutBreathDamage)
        {
            taiseiText.text += "ブレスのダメージはんげん\r\n";
        }
        if (equip.IsCutMagicDamage)
        {
            taiseiText.text += "じゅもんのダメージはんげん";
        }
        for (int i = 0; i < classText.Length; i++)
        {
            // Label i stands for ClassJob value i, so classText must follow the enum order.
            if (equip.EquipClass.Contains((ClassJob)i))
            {
                classText[i].color = Color.white;
            }
            else
            {
                classText[i].color = new Color(0.4588235f, 0.4588235f, 0.4588235f);
            }

            bool visible = false;
            // The first six classes are always named, while later ones appear only once some party
            // member or playable character has that class, checking the party first.
            if (i >= 6)
            {
                for (int p = 0; p < battleManager.Party.Length; p++)
                {
                    if (battleManager.Party[p] != null)
                    {
                        if (battleManager.Party[p].BattleParameter.ClassJob == (ClassJob)i)
                        {
                            visible = true;
                            break;
                        }
                    }
                }
                //roomにするとenableじゃなく自分でenable取らないとだめだから、全員にしていく
                for (int p = 0; p < battleManager.PlayableChara.Count; p++)
                {
                    // Checked at the loop's top, so the scan stops once a match is found by either
                    // loop.
                    if (visible)
                    {
                        break;
                    }
                    if (battleManager.PlayableChara[p] != null)
                    {
                        if (battleManager.PlayableChara[p].BattleParameter.ClassJob == (ClassJob)i)
                        {
                            visible = true;
                        }
                    }

                }
            }
            else
            {
                visible = true;
            }
            if (visible)
            {
                classText[i].text = ((ClassJob)i).ToString();
            }
            else
            {
                // The class is not yet revealed, so the placeholder replaces its name.
                classText[i].text = "？？？";
            }
        }
    }
}
