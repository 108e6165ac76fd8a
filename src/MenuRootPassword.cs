/*
 * Turns up and down input on a password menu into a digit spinner. The current item's count cycles
 * through 0 to 9, and the message window redraws the password after every change.
 */
using UnityEngine;

public class MenuRootPassword : MenuRoot
{
    [SerializeField]
    private MessageWindow MessageWindow;

    public override void InputUp()
    {
        base.InputUp();
        // Counts of 9 or more wrap to 0.
        if (CurrentItem.count >= 9)
        {
            CurrentItem.count = 0;
        }
        else
        {
            CurrentItem.count++;
        }
        MessageWindow.RefreshPassword();
        AudioManager.PlayDecideSE();
    }

    public override void InputDown()
    {
        base.InputDown();
        // Counts of 0 or less wrap to 9.
        if (CurrentItem.count <= 0)
        {
            CurrentItem.count = 9;
        }
        else
        {
            CurrentItem.count--;
        }
        MessageWindow.RefreshPassword();
        AudioManager.PlayDecideSE();
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        MessageWindow.RefreshPassword();
    }
}
