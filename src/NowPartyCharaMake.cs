/*
 * Shows the current party slots and decides what choosing one does. UpdateMenuList turns empty
 * slots into Event items with no target and filled slots into items that move to NextMenu. Opening
 * the menu or moving the cursor hands that slot's member to PartyMake. DecideItem labels
 * NextMenu's first item and makes it either an error move or the removal event.
 */
using UnityEngine;

public class NowPartyCharaMake : MenuRoot
{
    /// <summary>メンバー作成</summary>
    [SerializeField] private PartyMake partyMake;
    /// <summary>パーティーメンバーメニューに移動</summary>
    [SerializeField] private MenuRoot NextMenu;
    /// <summary>エラー説明用</summary>
    [SerializeField] private MenuItem errorItem;

    public override void Refresh()
    {
        // The list is updated before base.Refresh, so the refresh sees current kinds and targets.
        UpdateMenuList();
        base.Refresh();
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();

        //キャラメイク表示更新
        partyMake.BattlePlayer = RPGSceneManager.BattleManager.Party[_index];
        Debug.Log("change");
    }

    protected override void IndexSetting()
    {
        base.IndexSetting();
        //キャラメイク表示更新
        partyMake.BattlePlayer = RPGSceneManager.BattleManager.Party[_index];
    }


    /// <summary>メニューアイテムの表示切替</summary>
    public void UpdateMenuList()
    {

        for (int i = 0; i < MenuItems.Length; i++)
        {
            ((MenuItemPlayer)MenuItems[i]).SetIconActive(true);
            ((MenuItemPlayer)MenuItems[i]).UpdateText(RPGSceneManager.BattleManager.Party[i]);

            if (RPGSceneManager.BattleManager.Party[i] == null)
            {
                //移動先変更
                MenuItems[i].CurrentKind = MenuItem.Kind.Event;
                // An empty slot runs an event and moves to no next menu.
                MenuItems[i].MoveTargetObj = null;
            }
            //次のメニューに移動するアイテム
            else
            {
                //移動先変更
                MenuItems[i].CurrentKind = MenuItem.Kind.NextMenu;
                MenuItems[i].MoveTargetObj = NextMenu;
            }
        }
    }

    public void SelectNull()
    {
        // Plays the cancel sound and changes nothing else.
        AudioManager.PlayCancelSE();
    }


    public override void DecideItem()
    {
        //パーティーメンバーがいたら
        if (RPGSceneManager.BattleManager.Party[Index] != null)
        {
            NextMenu.MenuItems[0].Text = "パーティーから　はずす";

            //自分一人だけだったらエラーメニューに移動
            if (RPGSceneManager.BattleManager.NumberPartyMember <= 1)
            {
                // The item becomes a plain menu move that shows errorItem's message, instead of
                // the removal event.
                NextMenu.MenuItems[0].CurrentKind = MenuItem.Kind.NextMenu;
                errorItem.Text = "たたかえる　メンバーが　いなくなります";
            }
            //主人公だったらエラーメニューに移動
            else if (RPGSceneManager.BattleManager.Party[Index].IsMainCharacter)
            {
                NextMenu.MenuItems[0].CurrentKind = MenuItem.Kind.NextMenu;
                errorItem.Text = RPGSceneManager.BattleManager.MainCharacterName + "は　パーティーから　はずせない！";
            }
            //それ以外だったら
            else
            {
                NextMenu.MenuItems[0].CurrentKind = MenuItem.Kind.Event;
            }
        }
    }
}
