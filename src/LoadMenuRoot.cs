/*
 * Load-screen menu root. Each time it becomes active, it refreshes every child save slot from disk
 * and puts the cursor on the first slot that holds data. If no slot does, the cursor goes to index
 * 1. The slot array is found once by searching child objects and then cached.
 */
using UnityEngine;

public class LoadMenuRoot : MenuRoot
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

    protected override void Start()
    {
        base.Start();
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        for (int i = 0; i < SaveDataMenuItems.Length; i++)
        {
            SaveDataMenuItems[i].UpdateData();
        }
        Index = 1;
        for (int i = 0; i < SaveDataMenuItems.Length; i++)
        {
            if (SaveDataMenuItems[i].DataExists)
            {
                Index = i;
                break;
            }
        }
    }
}
