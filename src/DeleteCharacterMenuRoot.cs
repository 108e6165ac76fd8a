/*
 * Party member list for parting with a member. Moving the cursor refreshes the status panel and
 * hands the member to DeleteCharacter. UpdateMenuList sends the main character to ErrorMenu and
 * every other slot, empty ones included, to NextMenu.
 */
using UnityEngine;

public class DeleteCharacterMenuRoot : AllPlayersMenuRoot
{
    /// <summary>ステータス表示</summary>
    [SerializeField] private StatusMenu statusMenu;
    /// <summary>キャラ削除用スクリプト</summary>
    [SerializeField] private DeleteCharacter DeleteCharacter;

    protected override void IndexSetting()
    {
        base.IndexSetting();

        //ステータス更新
        statusMenu.gameObject.SetActive(((MenuItemPlayer)MenuItems[_index]).BattlePlayer != null);
        statusMenu.UpdateText(((MenuItemPlayer)MenuItems[_index]).BattlePlayer);

        //キャラ削除スクリプトにキャラデータを教える
        DeleteCharacter.DeleteBattlePlayer = ((MenuItemPlayer)MenuItems[_index]).BattlePlayer;
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        // The error text is fixed because the main character is the only member this menu sends to
        // the error menu.
        errorItem.Text = "じぶんとは　おわかれできない！";
    }

    public override void UpdateMenuList()
    {
        base.UpdateMenuList();
        for (int Index = 0; Index < MenuItems.Length; Index++)
        {
            if (((MenuItemPlayer)MenuItems[Index]).BattlePlayer != null && ((MenuItemPlayer)MenuItems[Index]).BattlePlayer.IsMainCharacter)
            {
                MenuItems[Index].MoveTargetObj = ErrorMenu;
            }
            else
            {
                MenuItems[Index].MoveTargetObj = NextMenu;
            }
        }
    }

}
