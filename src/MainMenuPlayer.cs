/*
 * Shows which party member the player-selection menu points at: the selected living member plays
 * the PlayerAction portrait animation and gets a gold colour tag, the others play PlayerDefault
 * with white. Empty slots are skipped, and dead members keep their animation but still get the
 * colour. Index changes and resets both redraw this, and closing the menu returns every shown
 * living member to PlayerDefault.
 */
using UnityEngine;

public class MainMenuPlayer : PlayersMenuRoot
{
    [SerializeField]
    BattleImageController BattleImageController;

    protected override void IndexSetting()
    {
        base.IndexSetting();
        IndexAnime();
    }

    protected override void ResetIndex()
    {
        base.ResetIndex();
        IndexAnime();
    }

    /// <summary>
    /// Menu entries are matched to party slots by the same index.
    /// </summary>
    void IndexAnime()
    {
        MenuItem[] items = MenuItems;
        for (int i = 0; i < items.Length; i++)
        {
            items[i].IsSelecting = i == _index;
            if (RPGSceneManager.BattleManager.Party[i] != null)
            {
                if (i == _index)
                {
                    if (!RPGSceneManager.BattleManager.Party[i].BattleParameter.Dead)
                    {
                        BattleImageController.PlayAnime(i, "PlayerAction");
                    }
                    MenuItems[i].Color = "<color=#F3BF3F>";
                }
                else
                {
                    if (!RPGSceneManager.BattleManager.Party[i].BattleParameter.Dead)
                    {
                        BattleImageController.PlayAnime(i, "PlayerDefault");
                    }
                    MenuItems[i].Color = "<color=#FFFFFF>";
                }
            }
        }
    }

    public override void close()
    {
        base.close();
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            // Only portraits currently active in the hierarchy are reset.
            if (BattleImageController.battlePlayerImages[i].gameObject.activeInHierarchy)
            {
                if (RPGSceneManager.BattleManager.Party[i] != null)
                {
                    if (!RPGSceneManager.BattleManager.Party[i].BattleParameter.Dead)
                    {
                        BattleImageController.PlayAnime(i, "PlayerDefault");
                    }
                }
            }
        }
    }
}
