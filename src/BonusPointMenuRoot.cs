/*
 * Drives the stat-point allocation screen of character creation. Each cursor move redraws the new
 * character's six stats through CharaMakeParam, refreshes class availability on the linked
 * CharaClassMenuRoot, and shows the text for the highlighted stat. On entry it writes the
 * spaced-out name and the race label, loads that race's image for the last class index, and sets
 * the error text used when points are still unassigned.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class BonusPointMenuRoot : MenuRoot
{
    [SerializeField] private CharaClassMenuRoot CharaClassMenuRoot;
    [SerializeField] private TextMeshProUGUI charaName;
    [SerializeField] private TextMeshProUGUI race;
    [SerializeField] private CharaMakeParam CharaMakeParam;
    [TextArea(3, 8)]
    public List<string> pointDescription = new List<string>();
    [SerializeField] private TextMeshProUGUI description;

    public MenuRoot MoveTarget;
    public MenuRoot MoveTargetError;

    protected override void Awake()
    {
        base.Awake();
        // The class menu is activated together with this root, so class availability stays visible
        // while points change.
        activeTogather.Add(CharaClassMenuRoot.gameObject);
    }

    void UpdatePoint()
    {
        CharaMakeParam.UpdatePoint(RPGSceneManager.CharaMake.newBattlePlayer.BattleParameter);
        CharaClassMenuRoot.CharaClassUpdate(RPGSceneManager.CharaMake.newBattlePlayer);

    }
    protected override void IndexSetting()
    {
        base.IndexSetting();
        UpdatePoint();
        // pointDescription needs an entry for every index of this menu, or this lookup throws.
        description.text = pointDescription[Index];
    }
    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        charaName.text = RPGSceneManager.CharaMake.newBattlePlayer.CharaName;
        // The first assignment is overwritten at once. The name is rebuilt with a space after each
        // character, so "abc" becomes "a b c ".
        charaName.text = "";
        for (int i = 0; i < RPGSceneManager.CharaMake.newBattlePlayer.CharaName.Length; i++)
        {
            charaName.text += RPGSceneManager.CharaMake.newBattlePlayer.CharaName.Substring(i, 1) + " ";
        }
        race.text = "しゅぞく：";
        race.text += RPGSceneManager.CharaMake.newBattlePlayer.BattleParameter.Race;
        int raceNum = (int)RPGSceneManager.CharaMake.newBattlePlayer.BattleParameter.Race;
        // The last class index of race 0 is used for every race, so each race's classImage array
        // must be at least that long.
        int classNum = RPGSceneManager.PlayerImageManager.RaceImage[0].classImage.Length - 1;
        RPGSceneManager.CharaMake.BattlePlayerImage.SetImages(RPGSceneManager.PlayerImageManager.RaceImage[raceNum].classImage[classNum]);

        MoveTargetError.MenuItems[0].Text = "ボーナスポイントを　すべてふりわけてください";
    }
}
