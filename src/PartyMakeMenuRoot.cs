/*
 * Scrollable list of every playable character plus a trailing back item, used to pick a member to
 * add to the party. Item i shows PlayableChara[i + Scroll * column]; the first position past the
 * list becomes the back item and later items are hidden. Moving the cursor rebuilds the list and
 * hands the highlighted character, or null on the back item, to PartyMake. DecideItem makes
 * NextMenu's first item either the add event or an error move when the party is full, and
 * InputLeft jumps to PartyMenu.
 */
using UnityEngine;

public class PartyMakeMenuRoot : MenuRoot
{
    /// <summary>キャラクター情報を更新</summary>
    [SerializeField] private PartyMake partyMake;

    /// <summary>次のメニュー</summary>
    [SerializeField] private MenuRoot NextMenu;

    /// <summary>
    /// Text of the back item shown after the last character.
    /// </summary>
    [SerializeField] private string lastMenuItem = "もどる";

    /// <summary>移動先</summary>
    public MenuRoot PartyMenu;
    /// <summary>エラー説明用</summary>
    [SerializeField] private MenuItem errorItem;


    //最終スクロールから現在の最終行数
    protected override int MaxScroll
    {
        get
        {
            //最終行が画面から切れるなら
            if (RPGSceneManager.BattleManager.PlayableChara.Count + 1 > ActiveItemCount)
            {
                return (RPGSceneManager.BattleManager.PlayableChara.Count + 1 - ActiveItemCount - 1) / column + 1;
            }
            //切れないなら
            else
            {
                return 0;
            }

        }
    }

    protected override void IndexSetting()
    {
        base.IndexSetting();

        UpdateMenuList();

        // Adds the rows scrolled past; e.g. Index 3, Scroll 2 and column 2 give position 7.
        int idx = Index + Scroll * column;
        if (idx < RPGSceneManager.BattleManager.PlayableChara.Count)
        {
            partyMake.BattlePlayer = RPGSceneManager.BattleManager.PlayableChara[idx];
        }
        else
        {
            // The back item has no character, so PartyMake gets null.
            partyMake.BattlePlayer = null;
        }

    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
    }

    /// <summary>メニューアイテムの表示切替</summary>
    public void UpdateMenuList()
    {

        for (int i = 0; i < MenuItems.Length; i++)
        {
            MenuItemPlayer menuItem = (MenuItemPlayer)MenuItems[i];
            menuItem.gameObject.SetActive(true);
            //キャラチップと名前が見られるかどうか
            if (RPGSceneManager.BattleManager.PlayableChara.Count > i + Scroll * column)
            {
                menuItem.SetIconActive(true);
                BattlePlayer battlePlayer = RPGSceneManager.BattleManager.PlayableChara[i + Scroll * column];
                //メニューのテキストを更新
                menuItem.UpdateText(battlePlayer);

                //次のメニューに移動するアイテム
                menuItem.CurrentKind = MenuItem.Kind.NextMenu;
                menuItem.MoveTargetObj = NextMenu;
            }
            //戻るを見られるかどうか
            else if (RPGSceneManager.BattleManager.PlayableChara.Count == i + Scroll * column)
            {
                //キャラチップと名前を非表示
                menuItem.SetIconActive(false);
                menuItem.Text = lastMenuItem;
                menuItem.CurrentKind = MenuItem.Kind.BackMenu;
            }

            //何も無いアイテム
            else
            {
                menuItem.gameObject.SetActive(false);
            }
        }
    }

    public override void DecideItem()
    {
        //戻る以外なら
        if (RPGSceneManager.BattleManager.PlayableChara.Count != Index + Scroll * column)
        {
            NextMenu.MenuItems[0].Text = "パーティーに　くわえる";

            //パーティーの空きが無いなら
            if (RPGSceneManager.BattleManager.NumberPartyMember == RPGSceneManager.BattleManager.Party.Length)
            {
                NextMenu.MenuItems[0].CurrentKind = MenuItem.Kind.NextMenu;
                errorItem.Text = "パーティーが　いっぱいだ！";
            }
            else
            {
                NextMenu.MenuItems[0].CurrentKind = MenuItem.Kind.Event;
            }
        }
    }

    public override void InputLeft()
    {
        base.InputLeft();
        int idx = Index;
        MenuItem.Kind kind = CurrentItem.CurrentKind;
        // The highlighted item is pointed at PartyMenu as a NextMenu item, and decide is pressed
        // on the parent so that the menu moves there. Afterwards the item points back at NextMenu
        // with its saved kind. The restore must come after the decide call, or the jump would go
        // to NextMenu.
        MenuItems[idx].MoveTargetObj = PartyMenu;
        MenuItems[idx].CurrentKind = MenuItem.Kind.NextMenu;
        MenuParent.InputDecideKey();
        MenuItems[idx].MoveTargetObj = NextMenu;
        MenuItems[idx].CurrentKind = kind;
        StartAnime("Hidden");
    }
}
