/*
 * Shows the portrait, name, race, class and level of the party member currently chosen on the main
 * menu. It refreshes on every enable and whenever Refresh is called.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Magic使用時のプレイヤー表示
/// </summary>
public class MagicMenuField : MonoBehaviour
{
    [SerializeField]
    RPGSceneManager RPGSceneManager;
    [SerializeField]
    BattlePlayerImage battlePlayerImage;

    [SerializeField]
    TextMeshProUGUI status;

    [SerializeField]
    TextMeshProUGUI Lv;

    int Party
    {
        get
        {
            // Always read from the main menu, so Refresh shows whichever member is chosen now.
            return RPGSceneManager.MainMenu.Party;
        }
    }

    private void OnEnable()
    {
        Refresh();
    }

    public void Refresh()
    {
        // An empty party slot leaves the previous portrait and text in place.
        if (RPGSceneManager.BattleManager.Party[Party] == null) return;
        // The Race and ClassJob enums index the portrait table, the same lookup EquipSetting uses.
        int RaceIdx = (int)RPGSceneManager.BattleManager.Party[Party].BattleParameter.Race;
        int ClassIdx = (int)RPGSceneManager.BattleManager.Party[Party].BattleParameter.ClassJob;
        battlePlayerImage.SetImages(RPGSceneManager.PlayerImageManager.RaceImage[RaceIdx].classImage[ClassIdx]);

        status.text = null;
        status.text += RPGSceneManager.BattleManager.Party[Party].charaName + "\n";
        status.text += "しゅぞく：" + RPGSceneManager.BattleManager.Party[Party].BattleParameter.Race.ToString() + "\n";
        status.text += "クラス　：" + RPGSceneManager.BattleManager.Party[Party].BattleParameter.ClassJob.ToString() + "\n";

        // The level goes in its own label, apart from the name block.
        Lv.text = RPGSceneManager.BattleManager.Party[Party].BattleParameter.Level.ToString();
    }
}
