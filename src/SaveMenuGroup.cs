/*
 * Save-screen menu root. When opened, it refreshes all child slots and puts the cursor one past
 * GameManager.LoadDataNum. Deciding stores the cursor index minus one back. Example: LoadDataNum 2
 * puts the cursor at index 3.
 */
using UnityEngine;

public class SaveMenuGroup : MenuRoot
{
    private SaveDataMenuItem[] _saveDataMenuItems;
    private SaveDataMenuItem[] SaveDataMenuItems
    {
        get
        {
            if (_saveDataMenuItems == null)
            {
                return _saveDataMenuItems = GetComponentsInChildren<SaveDataMenuItem>();
            }
            return _saveDataMenuItems;
        }
    }
    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        Index = GameManager.LoadDataNum + 1;
        for (int i = 0; i < SaveDataMenuItems.Length; i++)
        {
            SaveDataMenuItems[i].UpdateData();
        }
    }

    public override void DecideItem()
    {
        base.DecideItem();
        GameManager.LoadDataNum = Index - 1;
    }
}
