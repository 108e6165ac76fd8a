/*
 * Top battle command menu with six fixed rows: attack, magic, race command, class command, item,
 * run. When it becomes active, it points the magic row at a silenced or normal submenu. It also
 * fills the race and class rows' names and targets from the current member's parameters. Moving
 * the cursor writes a guide line for the highlighted row, and the look input shows or hides that
 * guide.
 */
using System;
using UnityEngine;
using TMPro;

public class BattleMenuRoot : MenuRoot
{
    [SerializeField] MenuRoot Silence;
    [SerializeField] MenuRoot NotSilence;
    [SerializeField] MenuRoot TargetEnemy;
    [SerializeField] MenuRoot TargetParty;

    [SerializeField] GameObject GuideObj;
    [SerializeField] TextMeshProUGUI guideText;

    /// <summary>
    /// Member whose commands are being entered; IndexSetting reads the race and class descriptions
    /// from it.
    /// </summary>
    int _party;

    protected override void ResetIndex()
    {
        base.ResetIndex();

        _party = RPGSceneManager.BattleSystem.NowInputtingParty;

        //前回の戦闘での選択と同じインデックスを
        //開いた直後に再体現させる
        if (RPGSceneManager.BattleManager.Party[_party] != null)
        {
            if (GameManager.IsRememberCommand)
            {
                // The remembered command's enum value is used as the row number, so the enum's
                // order must match the row order.
                Index = (int)RPGSceneManager.BattleManager.Party[_party].PreInputCommand.SelectedCommand;
            }
        }
    }

    protected override void OnIsActive()
    {
        base.OnIsActive();
        BattleManager battleManager = RPGSceneManager.BattleManager;

        int party = RPGSceneManager.BattleSystem.NowInputtingParty;
        _party = party;

        //マジック
        int magicIndex = 1;
        // A member whose Condition is ちんもく gets a different submenu behind the magic row.
        if (battleManager.Party[party].BattleParameter.Condition == Condition.ちんもく)
        {
            MenuItems[magicIndex].MoveTargetObj = Silence;
        }
        else
        {
            MenuItems[magicIndex].MoveTargetObj = NotSilence;
        }

        //種族コマンド
        int raceCommandIndex = 2;

        MenuItems[raceCommandIndex].Text = battleManager.Party[party].BattleParameter.RaceCommand.CommandName;

        // Enemy opens TargetEnemy, Party opens TargetParty, and None opens no target menu; the
        // class row below follows the same mapping.
        switch (battleManager.Party[party].BattleParameter.RaceCommand.BattleTarget)
        {
            case BattleTarget.Enemy:
                MenuItems[raceCommandIndex].MoveTargetObj = TargetEnemy;
                break;
            case BattleTarget.Party:
                MenuItems[raceCommandIndex].MoveTargetObj = TargetParty;
                break;
            case BattleTarget.None:
                MenuItems[raceCommandIndex].MoveTargetObj = null;
                break;
        }

        //ジョブコマンド
        int classCommandIndex = 3;

        MenuItems[classCommandIndex].Text = battleManager.Party[party].BattleParameter.ClassCommand.CommandName;

        switch (battleManager.Party[party].BattleParameter.ClassCommand.BattleTarget)
        {
            case BattleTarget.Enemy:
                MenuItems[classCommandIndex].MoveTargetObj = TargetEnemy;
                break;
            case BattleTarget.Party:
                MenuItems[classCommandIndex].MoveTargetObj = TargetParty;
                break;
            case BattleTarget.None:
                MenuItems[classCommandIndex].MoveTargetObj = null;
                break;
        }
    }

    public override void InputLook()
    {
        base.InputLook();
        // Flips the guide each time, based on whether it is currently active in the hierarchy.
        GuideObj.SetActive(!GuideObj.activeInHierarchy);
    }

    protected override void IndexSetting()
    {
        base.IndexSetting();

        // Cases 2 and 3 read text from the member's own commands; any other index leaves the guide
        // unchanged.
        switch (_index)
        {
            //たたかう
            case 0:
                guideText.text = "てき１たいに\u3000こうげき";
                break;
            //まほう
            case 1:
                guideText.text = "じゅもんを\u3000となえる";
                break;
            //種族コマンド
            case 2:
                guideText.text = RPGSceneManager.BattleManager.Party[_party].BattleParameter.RaceCommand.DescriptionBattle;
                break;
            //ジョブコマンド
            case 3:
                guideText.text = RPGSceneManager.BattleManager.Party[_party].BattleParameter.ClassCommand.DescriptionBattle;
                break;
            //アイテム
            case 4:
                guideText.text = "アイテムを\u3000つかう";
                break;
            //にげる
            case 5:
                guideText.text = "せんとうから\u3000にげる";
                break;
            default:
                break;
        }
    }
}
