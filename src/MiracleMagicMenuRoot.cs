/*
 * MenuRoot whose cancel input does nothing.
 */
using UnityEngine;

public class MiracleMagicMenuRoot : MenuRoot
{
    public override void InputCancel()
    {

    }
}
