/*
 * Difficulty menu: cursor index 0 clears IsEasyMode on LoadMenu, index 1 sets it, and any other
 * index leaves it unchanged.
 */
using UnityEngine;

public class MenuNewGameEasyMode : MenuRoot
{
    [SerializeField] LoadMenu LoadMenu;

    protected override void IndexSetting()
    {
        base.IndexSetting();
        if (_index == 0)
        {
            LoadMenu.IsEasyMode = false;
        }
        else if (_index == 1)
        {
            LoadMenu.IsEasyMode = true;
        }
    }
}
