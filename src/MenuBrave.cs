/*
 * Makes the cancel input behave like decide by forwarding it to InputEnter with false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuBrave : Menu
{
    protected override IEnumerator InputCancel(MenuRoot current)
    {
        yield return InputEnter(current, false);
    }
}
