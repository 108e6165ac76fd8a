/*
 * A menu that can write a message into the ErrorMessage root and whose cancel input only waits one
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class TownMenu : Menu
{
    public MenuRoot ErrorMessage;

    public void SetErrorMessage(string msg)
    {
        // ErrorMessage must have at least one item, and only the first item's text changes.
        ErrorMessage.MenuItems[0].Text = msg;
    }

    protected override System.Collections.IEnumerator InputCancel(MenuRoot current)
    {
        yield return null;
    }
}
