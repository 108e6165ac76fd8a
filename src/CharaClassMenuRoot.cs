/*
 * Runs class selection for the character being created. Menu index i always stands for ClassJob
 * value i + 1 in IndexSetting, DecideItem and InputLook. An enabled entry shows its class
 * description, skill text and class image. A disabled entry shows placeholder text and the race's
 * last-class image. The look input opens ClassStatusMenuRoot only for enabled entries and
 * otherwise plays the cancel sound.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class CharaClassMenuRoot : ClassJobMenuRoot
{
    [SerializeField] InitParameterManager InitParameterManager;
    [SerializeField] ClassStatusMenuRoot ClassStatusMenuRoot;
    public ClassJob TempClass;
    [TextArea(6, 8)]
    public List<string> skillDescription = new List<string>();
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private TextMeshProUGUI skill;

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        MoveTargetError.MenuItems[0].Text = "ステータスが　たりない！";
    }
    protected override void IndexSetting()
    {
        base.IndexSetting();
        int raceNum = (int)RPGSceneManager.CharaMake.newBattlePlayer.BattleParameter.Race;
        int classNum;
        if (isEnableChangeClass[Index])
        {
            // ClassParameters and classImage are offset by one from the menu, so index 0 reads
            // class 1.
            classNum = Index + 1;
            description.text = InitParameterManager.ClassParameters[Index + 1].Description;
            skill.text = skillDescription[Index];
        }
        else
        {
            classNum = RPGSceneManager.PlayerImageManager.RaceImage[0].classImage.Length - 1;
            description.text = "ステータスが　たりません";
            skill.text = "スキル『？？？』";
        }
        RPGSceneManager.CharaMake.BattlePlayerImage.SetImages(RPGSceneManager.PlayerImageManager.RaceImage[raceNum].classImage[classNum]);
    }

    public override void DecideItem()
    {
        base.DecideItem();
        // TempClass is read later by CharaMake.GenerateCharacter when the character is finalised.
        TempClass = (ClassJob)(Index + 1);
    }

    public override void InputLook()
    {
        base.InputLook();

        if (isEnableChangeClass[Index])
        {
            // The status screen is filled before it is pushed, so it opens showing the highlighted
            // class.
            ClassStatusMenuRoot.SetDescription((ClassJob)(Index + 1));
            MenuParent.NextMenuRoot(this, ClassStatusMenuRoot);
            AudioManager.PlayDecideSE();
        }
        else
        {
            AudioManager.PlayCancelSE();
        }
    }

}
