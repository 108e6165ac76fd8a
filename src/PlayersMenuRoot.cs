/*
 * Moves a cursor over the party slots, wrapping at both ends. When nullPlayerIndex is false, the
 * cursor skips empty slots and empty rows at the bottom are hidden. ChangeMenuRoot records the
 * first occupied slot in partyTopNum, and the Index setter uses it to stop a long-tap upward
 * scroll at the top.
 */
using UnityEngine;

public class PlayersMenuRoot : MenuRoot
{
    [SerializeField]
    private bool nullPlayerIndex = true;

    private int partyTopNum;

    public override int Index
    {
        get
        {
            return base.Index;
        }
        set
        {
            int lastIndex = _index;
            int nowIndex = value;

            // Direction starts as "moving down" when the new index is not below the old one.
            bool addDirection = lastIndex <= nowIndex;

            if (nowIndex < 0) { nowIndex = RPGSceneManager.BattleManager.Party.Length - 1; }
            else if (nowIndex > RPGSceneManager.BattleManager.Party.Length - 1) { nowIndex = 0; }

            
//タップ解除で上に移動してしまう問題
            if(nowIndex - lastIndex > 1) { addDirection = false; }
            else if (nowIndex - lastIndex < -1) { addDirection = true; }

            while(!nullPlayerIndex)
            {
                if (RPGSceneManager.BattleManager.Party[nowIndex] != null) { break; }

                if (addDirection == true) { nowIndex += 1; }
                else
                {
                    // On a long tap, an upward search that reaches the first occupied slot stops
                    // there instead of wrapping to the bottom.
                    if (MenuParent.IsLongTap && nowIndex <= partyTopNum)
                    {
                        _index = partyTopNum;
                        return;
                    }
                    nowIndex -= 1;
                }

                if (nowIndex < 0) { nowIndex = RPGSceneManager.BattleManager.Party.Length - 1; }
                else if (nowIndex > RPGSceneManager.BattleManager.Party.Length - 1) { nowIndex = 0; }
            }
                
            _index = nowIndex;
            // The result is clamped to the rows that are visible.
            _index = Mathf.Clamp(_index, 0, ActiveItemCount - 1);

            IndexSetting();
        }
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();

        bool visible = false;
        // Scanning runs from the bottom up: rows stay hidden until the last occupied slot is
        // found, and every row above it is shown. For [A, null, B, null], rows 0 to 2 are shown
        // and row 3 is hidden.
        for (int i = MenuItems.Length - 1; i >= 0; i--)
        {
            if (visible)
            {
                MenuItems[i].gameObject.SetActive(visible);
            }
            else
            {
                visible = nullPlayerIndex || RPGSceneManager.BattleManager.Party[i] != null;
                MenuItems[i].gameObject.SetActive(visible);
            }
        }

        //　設定バグ用
        if (nullPlayerIndex)
        {
            partyTopNum = 0;
        }
        else
        {
            for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
            {
                if (RPGSceneManager.BattleManager.Party[i] != null)
                {
                    partyTopNum = i;
                    break;
                }
            }
        }
    }

    protected override void ResetIndex() 
    {
        int first = 0;
        // This sets _index directly, skipping the setter's wrapping, and places the cursor on the
        // first occupied slot.
        while (RPGSceneManager.BattleManager.Party[first] == null) { first++; }
        _index = first;
        IndexSetting();
    }
}
