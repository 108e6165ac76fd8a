/*
 * Lists the members eligible for the current temple cure. As the selection moves, it shows the
 * selected member's status and records that member as the Temple's target.
 */
using UnityEngine;

public class TempleReborn : AllPlayersMenuRoot
{
    [SerializeField]
    Temple Temple;

    [SerializeField]
    StatusMenu statusMenu;

    protected override int MaxScroll
    {
        get
        {
            if (Temple.PlayerList.Count + 1 > ActiveItemCount)
            {
                // With 5 listed members plus one extra row, 4 visible items and 1 column, this
                // gives (6 - 4 - 1) / 1 + 1 = 2 scroll steps.
                return (Temple.PlayerList.Count + 1 - ActiveItemCount - 1) / column + 1;
            }
            return 0;
        }
    }

    protected override void IndexSetting()
    {
        base.IndexSetting();

        statusMenu.gameObject.SetActive(((MenuItemPlayer)MenuItems[_index]).BattlePlayer != null);
        statusMenu.UpdateText(((MenuItemPlayer)MenuItems[_index]).BattlePlayer);

        // A row without a player hides the status panel and sets TargetPlayer to null.
        Temple.TargetPlayer = ((MenuItemPlayer)MenuItems[_index]).BattlePlayer;
    }

    protected override bool JudgeListItem(BattlePlayer battlePlayer)
    {
        return Temple.PlayerList.Contains(battlePlayer);
    }
}
