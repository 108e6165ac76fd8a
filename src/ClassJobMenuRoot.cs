/*
 * Lists the classes a member can change to. CharaClassMenuDefault greys every item, points it at
 * MoveTargetError and marks it disabled. CharaClassUpdate then brightens the items whose class the
 * given member can take and points them at MoveTarget. Item i stands for ClassJob value i + 1, so
 * value 0 has no item.
 */
using System.Collections.Generic;
using UnityEngine;

public class ClassJobMenuRoot : MenuRoot
{
    /// <summary>
    /// One flag per menu item, rebuilt by CharaClassMenuDefault and read by subclasses.
    /// </summary>
    protected List<bool> isEnableChangeClass = new List<bool>();
    public MenuRoot MoveTarget;
    public MenuRoot MoveTargetError;

    /// <summary>
    /// メニューの表示を更新
    /// </summary>
    /// <param name="battlePlayer"></param>
    public virtual void CharaClassUpdate(BattlePlayer battlePlayer)
    {
        CharaClassMenuDefault();
        if (battlePlayer == null) return;

        for (int Index = 0; Index < MenuItems.Length; Index++)
        {
            // Items whose class value i + 1 reaches the enum's name count are skipped and keep the
            // grey error state; e.g. with 6 names only items 0 to 4 are checked.
            if (Index + 1 < System.Enum.GetNames(typeof(ClassJob)).Length)
            {
                //変更が可能かどうかだけ
                if (battlePlayer.IsEnableChangeClass((ClassJob)(Index + 1)))
                {
                    MenuItems[Index].Text = ((ClassJob)(Index + 1)).ToString();
                    MenuItems[Index].TextObj.color = new Color(1f, 1f, 1f, 1f);
                    isEnableChangeClass[Index] = true;
                }
                //次の選択肢
                if (isEnableChangeClass[Index])
                {
                    MenuItems[Index].MoveTargetObj = MoveTarget;
                }
                else
                {
                    MenuItems[Index].MoveTargetObj = MoveTargetError;
                }
            }
        }
    }
    /// <summary>
    /// 職業メニューのデフォルト
    /// </summary>
    protected virtual void CharaClassMenuDefault()
    {
        isEnableChangeClass.Clear();
        for (int Index = 0; Index < MenuItems.Length; Index++)
        {
            MenuItems[Index].MoveTargetObj = MoveTargetError;
            MenuItems[Index].TextObj.color = new Color(0.45882353f, 0.45882353f, 0.45882353f, 1f);
            isEnableChangeClass.Add(false);
            // The first five items show their class name even while greyed out; later items show a
            // placeholder.
            if (Index < 5)
            {
                MenuItems[Index].Text = ((ClassJob)(Index + 1)).ToString();
            }
            else
            {
                MenuItems[Index].Text = "？？？";
            }
        }
    }
}
