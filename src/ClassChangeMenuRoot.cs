/*
 * Drives the party-member list of the class change screen. Moving the cursor refreshes the status
 * panel, hands the member to ClassChange, updates which classes are enabled and prepares the error
 * text. UpdateMenuList sends each slot either to NextMenu or to ErrorMenu: the main character and
 * any member whose condition is not ふつう go to the error menu. SetParameterText fills a preview
 * column of parameter values after a class change, and opening this menu clears it.
 */
using TMPro;
using UnityEngine;

public class ClassChangeMenuRoot : AllPlayersMenuRoot
{
    /// <summary>クラスチェンジ用スクリプト</summary>
    [SerializeField] private ClassChange classChange;
    /// <summary>ステータス表示</summary>
    [SerializeField] private StatusMenu statusMenu;
    /// <summary>職業選択メニュー</summary>
    [SerializeField] private ClassJobMenuRoot classJobMenuRoot;
    /// <summary>変更後の職業での能力値変動</summary>
    [SerializeField] private TextMeshProUGUI newClassParamText;

    protected override void IndexSetting()
    {
        base.IndexSetting();

        //ステータス更新
        statusMenu.gameObject.SetActive(((MenuItemPlayer)MenuItems[_index]).BattlePlayer != null);
        statusMenu.UpdateText(((MenuItemPlayer)MenuItems[_index]).BattlePlayer);

        //クラスへの切り替えが可能かどうか
        classChange.BattlePlayer = ((MenuItemPlayer)MenuItems[_index]).BattlePlayer;
        //クラスの可不可
        classJobMenuRoot.CharaClassUpdate(((MenuItemPlayer)MenuItems[_index]).BattlePlayer);

        //エラーアイテムの説明
        if (((MenuItemPlayer)MenuItems[_index]).BattlePlayer != null)
        {
            // The main character is checked before any condition. Dead, poison, stone and curse
            // each get their own text. Any other non-default condition names the member as unable
            // to change class.
            if (((MenuItemPlayer)MenuItems[_index]).BattlePlayer.IsMainCharacter)
            {
                errorItem.Text = RPGSceneManager.BattleManager.MainCharacterName + "は　てんしょくできない！";
            }
            else if (((MenuItemPlayer)MenuItems[_index]).BattlePlayer.BattleParameter.Condition == Condition.し)
            {
                errorItem.Text = ((MenuItemPlayer)MenuItems[_index]).BattlePlayer.CharaName + "は　しんでいる！";
            }
            else if (((MenuItemPlayer)MenuItems[_index]).BattlePlayer.BattleParameter.Condition == Condition.どく)
            {
                errorItem.Text = ((MenuItemPlayer)MenuItems[_index]).BattlePlayer.CharaName + "は　どくじょうたいだ！";
            }
            else if (((MenuItemPlayer)MenuItems[_index]).BattlePlayer.BattleParameter.Condition == Condition.せきか)
            {
                errorItem.Text = ((MenuItemPlayer)MenuItems[_index]).BattlePlayer.CharaName + "は　いしに　なっている！";
            }
            else if (((MenuItemPlayer)MenuItems[_index]).BattlePlayer.BattleParameter.Condition == Condition.のろい)
            {
                errorItem.Text = ((MenuItemPlayer)MenuItems[_index]).BattlePlayer.CharaName + "は　のろわれている！";
            }
            else
            {
                errorItem.Text = ((MenuItemPlayer)MenuItems[_index]).BattlePlayer.CharaName + "は　てんしょくできない！";
            }
        }
    }

    public override void ChangeMenuRoot()
    {
        // Opening the menu passes false, so the new-class preview text is emptied and the class
        // argument is not used.
        base.ChangeMenuRoot();

        //クラスパラメータ変更
        SetParameterText(((MenuItemPlayer)MenuItems[_index]).BattlePlayer, ((MenuItemPlayer)MenuItems[_index]).BattlePlayer.BattleParameter.ClassJob, false);
    }

    public override void UpdateMenuList()
    {
        base.UpdateMenuList();
        // This loop variable Index hides the Index property inside the loop.
        for (int Index = 0; Index < MenuItems.Length; Index++)
        {
            // The main-character test comes first, so the main character goes to ErrorMenu
            // whatever its condition. Empty slots fall through to the else and go to NextMenu.
            if (((MenuItemPlayer)MenuItems[Index]).BattlePlayer != null && ((MenuItemPlayer)MenuItems[Index]).BattlePlayer.IsMainCharacter)
            {
                MenuItems[Index].MoveTargetObj = ErrorMenu;
            }
            else if (((MenuItemPlayer)MenuItems[Index]).BattlePlayer != null && ((MenuItemPlayer)MenuItems[Index]).BattlePlayer.BattleParameter.Condition != Condition.ふつう)
            {
                MenuItems[Index].MoveTargetObj = ErrorMenu;
            }
            else
            {
                MenuItems[Index].MoveTargetObj = NextMenu;
            }
        }
    }

    /// <summary>クラスチェンジ後の数値を表示</summary>
    public void SetParameterText(BattlePlayer battlePlayer, ClassJob classJob, bool isActive)
    {
        // With isActive false, only the text is cleared and nothing else is read.
        if (!isActive)
        {
            newClassParamText.text = "";
            return;
        }

        // Three blank lines come before the values. For example, with two parameters the text is
        // three blank lines, then "→ " and the value for index 0, then "→ " and the value for
        // index 1, each line ending in CRLF.
        newClassParamText.text = "\r\n\r\n\r\n";
        for (int i = 0; i < battlePlayer.BattleParameter.ParameterList.Length; i++)
        {
            newClassParamText.text += "→ ";
            newClassParamText.text += battlePlayer.ClassChangeParameter(classJob, i);
            newClassParamText.text += "\r\n";
        }
    }

    public override void DecideItem()
    {
        base.DecideItem();
        // The member is set again on decide, before SetNextMenu runs, so ClassChange works from
        // the member just chosen.
        classChange.BattlePlayer = ((MenuItemPlayer)MenuItems[_index]).BattlePlayer;
        classChange.SetNextMenu();
    }

}
