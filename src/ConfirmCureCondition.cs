/*
 * Confirmation menu step that asks the Temple to price the cure when entered and returns to the
 * top menu on cancel.
 */
using UnityEngine;

public class ConfirmCureCondition : MenuRoot
{
    public Temple Temple;
    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        Temple.ConfirmCure();
    }
    public override void InputCancel()
    {
        MenuParent.ReturnTopMenu();
    }
}
