/*
 * When the highlighted race changes, shows that race's battle image, its starting parameters, its
 * description and its skill text. Each of these is picked by the menu index.
 */
using TMPro;
using UnityEngine;

public class CharaRaceMenuRoot : MenuRoot
{
    /// <summary>キャラメイクスクリプト</summary>
    [SerializeField] private CharaMake CharaMake;
    /// <summary>キャラメイクパラメータ</summary>
    [SerializeField] private CharaMakeParam CharaMakeParam;
    /// <summary>説明の文</summary>
    [SerializeField] TextMeshProUGUI description;
    /// <summary>スキルの文</summary>
    [SerializeField] TextMeshProUGUI skill;
    [TextArea(6, 8)] public System.Collections.Generic.List<string> skillDescription = new System.Collections.Generic.List<string>();

    protected override void IndexSetting()
    {
        base.IndexSetting();

        int idx = _index;
        // The last index comes from race 0's classImage array and is used for whichever race is
        // selected; e.g. a length of 4 gives image 3 for every race.
        int lastIndex = RPGSceneManager.PlayerImageManager.RaceImage[0].classImage.Length - 1;
        RPGSceneManager.CharaMake.BattlePlayerImage.SetImages(RPGSceneManager.PlayerImageManager.RaceImage[idx].classImage[lastIndex]);
        CharaMakeParam.UpdatePoint(RPGSceneManager.CharaMake.InitParameterManager.RaceParameters[Index].InitialParameter.Data);
        description.text = RPGSceneManager.CharaMake.InitParameterManager.RaceParameters[Index].Description;
        // skillDescription needs an entry at every selectable race index, because Index reads it
        // directly.
        skill.text = skillDescription[Index];
    }
}
