/*
 * Lists by name the inheritable skills of the member held by ClassChange, one text per slot,
 * blanking the rest. ChangeMenuRoot refreshes the list before the base opens the menu. SetNextMenu
 * and SetEventAndNext point every item at one target and differ only in the item kind they set.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;

/// <summary>
/// 転職後の継承スキル選択に使用するクラス
/// </summary>
public class KeishoSkill : MenuRoot
{
    [SerializeField] private ClassChange classChange;
    [SerializeField] private List<TextMeshProUGUI> skillNames = new List<TextMeshProUGUI>();


    /// <summary>
    /// Read through ClassChange on each access, so this menu follows whichever member ClassChange
    /// holds at the time.
    /// </summary>
    private BattlePlayer BattlePlayer
    {
        get
        {
            return classChange.BattlePlayer;
        }
    }

    public override void ChangeMenuRoot()
    {
        UpdateText();
        base.ChangeMenuRoot();
    }

    /// <summary>
    /// 継承できるスキルのリストを更新
    /// </summary>
    public void UpdateText()
    {
        // With no member the texts keep whatever they showed before.
        if (BattlePlayer == null) return;
        List<Skill> skills = new List<Skill>();
        skills.Clear();
        for (int idx = 0; idx < BattlePlayer.BattleParameter.Skills.Count; idx++)
        {
            if (BattlePlayer.BattleParameter.Skills[idx].IsInheritable)
            {
                skills.Add(BattlePlayer.BattleParameter.Skills[idx]);
            }
        }

        // Skills beyond the number of text slots are not shown; e.g. 3 inheritable skills and 5
        // texts leave the last 2 texts blank.
        for (int Index = 0; Index < skillNames.Count; Index++)
        {
            if (Index < skills.Count)
            {
                skillNames[Index].text = skills[Index].SkillName;
            }
            else
            {
                skillNames[Index].text = "";
            }
        }
    }
    /// <summary>
    /// 次のクラスメニューセット
    /// </summary>
    public void SetNextMenu(MenuRoot next)
    {
        for (int Index = 0; Index < MenuItems.Length; Index++)
        {
            MenuItems[Index].CurrentKind = MenuItem.Kind.NextMenu;
            MenuItems[Index].MoveTargetObj = next;
        }
    }
    /// <summary>
    /// 次のクラスメニューセット
    /// </summary>
    public void SetEventAndNext(MenuRoot next)
    {
        for (int Index = 0; Index < MenuItems.Length; Index++)
        {
            MenuItems[Index].CurrentKind = MenuItem.Kind.EventAndNext;
            MenuItems[Index].MoveTargetObj = next;
        }
    }
}
