/*
 * Menu step for choosing a cure. Cancelling returns to the top menu.
 */
using UnityEngine;

public class CureMenuRoot : MenuRoot
{
    public Temple Temple;

    public override void InputCancel()
    {
        MenuParent.ReturnTopMenu();
    }
}
