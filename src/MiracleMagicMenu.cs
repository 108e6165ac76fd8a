/*
 * Menu that sets IsSelecting while open; SetSelectNumber records the first root's index, clears
 * the flag and closes.
 */
using UnityEngine;

public class MiracleMagicMenu : Menu
{
    public bool IsSelecting = false;
    public int SelectNumber = 0;

    public override void Open()
    {
        base.Open();
        IsSelecting = true;
    }

    public void SetSelectNumber()
    {
        SelectNumber = FirstMenuRoot.Index;

        IsSelecting = false;
        Close();
    }


}
