/*
 * Builds a list of battle players and maps it onto the menu's fixed item slots. Party members come
 * first, then registered playable characters, and each must pass JudgeListItem. ChangeMenuRoot
 * rebuilds the list before the base activation, and every IndexSetting redraws the slots for the
 * current scroll offset. The slot just after the last player becomes a back item showing
 * lastMenuItem, and any slots past it are hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllPlayersMenuRoot : MenuRoot
{
    [SerializeField] protected MenuRoot NextMenu;
    [SerializeField] protected MenuRoot ErrorMenu;
    [SerializeField] protected MenuItem errorItem;
    [SerializeField] protected string lastMenuItem = "もどる";

    List<BattlePlayer> players = new List<BattlePlayer>();
    /// <summary>
    /// Counts the rows as every roster character plus NumberPartyMember plus one back row, without
    /// the JudgeListItem filter. Example: 10 rows, 6 active items and 2 columns gives (10 - 6 - 1)
    /// / 2 + 1 = 2. When everything fits, the result is 0.
    /// </summary>
    protected override int MaxScroll => (RPGSceneManager.BattleManager.PlayableChara.Count + RPGSceneManager.BattleManager.NumberPartyMember + 1 > ActiveItemCount) ? (RPGSceneManager.BattleManager.PlayableChara.Count + RPGSceneManager.BattleManager.NumberPartyMember + 1 - ActiveItemCount - 1) / column + 1 : 0;

    public override void ChangeMenuRoot()
    {
        // The list is rebuilt first, so slot contents computed during or after the base activation
        // reflect the current party and roster.
        InitList();
        base.ChangeMenuRoot();
    }

    protected override void IndexSetting()
    {
        base.IndexSetting();
        UpdateMenuList();
    }
    protected virtual void InitList()
    {
        players.Clear();
        // Empty party slots are null and are skipped, and party members are listed before the
        // roster.
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (RPGSceneManager.BattleManager.Party[i] != null && JudgeListItem(RPGSceneManager.BattleManager.Party[i]))
            {
                players.Add(RPGSceneManager.BattleManager.Party[i]);
            }
        }
        for (int i = 0; i < RPGSceneManager.BattleManager.PlayableChara.Count; i++)
        {
            if (JudgeListItem(RPGSceneManager.BattleManager.PlayableChara[i]))
            {
                players.Add(RPGSceneManager.BattleManager.PlayableChara[i]);
            }
        }
    }
    /// <summary>
    /// The default accepts every player; an override narrows the list without changing the slot
    /// logic.
    /// </summary>
    protected virtual bool JudgeListItem(BattlePlayer battlePlayer) => true;

    public virtual void UpdateMenuList()
    {
        for (int i = 0; i < MenuItems.Length; i++)
        {
            // Every menu item must be a MenuItemPlayer, or this cast throws an
            // InvalidCastException.
            MenuItemPlayer menuItem = (MenuItemPlayer)MenuItems[i];
            menuItem.gameObject.SetActive(true);
            // Slot i shows players[i + Scroll * column]. For example, with Scroll 1 and column 2,
            // slot 0 shows players[2].
            if (players.Count > i + Scroll * column)
            {
                menuItem.SetIconActive(true);
                BattlePlayer battlePlayer = players[i + Scroll * column];
                menuItem.UpdateText(battlePlayer);
                menuItem.CurrentKind = MenuItem.Kind.NextMenu;
                menuItem.MoveTargetObj = NextMenu;
            }
            else if (players.Count == i + Scroll * column)
            {
                menuItem.SetIconActive(false);
                menuItem.UpdateText(null);
                menuItem.Text = lastMenuItem;
                menuItem.CurrentKind = MenuItem.Kind.BackMenu;
            }
            else
            {
                menuItem.gameObject.SetActive(false);
            }
        }
    }
}
