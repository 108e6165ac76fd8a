/*
 * Scrollable list of the member's non-inheritable skills, with the highlighted skill's description
 * shown alongside; the member comes from ClassChange. InitList rebuilds the list when the menu
 * opens and on every redraw. UpdateMenuList shows skills[i + Scroll * column] and hides items past
 * the end of the list. Deciding hands the chosen skill to ClassChange as SkillKeisho before the
 * base decide runs.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// 転職後の継承スキル選択に使用するクラス
/// </summary>
public class SelectKeishoSkill : MenuRoot
{
    [SerializeField] private ClassChange classChange;
    /// <summary>スキルの説明</summary>
    [SerializeField] private TextMeshProUGUI description;
    /// <summary>
    /// Filtered list of the member's skills, rebuilt by InitList; menu positions index into it.
    /// </summary>
    private List<Skill> skills = new List<Skill>();

    private BattlePlayer BattlePlayer
    {
        get
        {
            return classChange.BattlePlayer;
        }
    }

    protected override int MaxScroll
    {
        get
        {
            //表示しきれないなら
            if (skills.Count > ActiveItemCount)
            {
                // Example: 7 skills, 4 visible items and column 1 give (7 - 4 - 1) / 1 + 1 = 3
                // scroll steps.
                return (skills.Count - ActiveItemCount - 1) / column + 1;
            }
            //表示しきれるなら
            else
            {
                return 0;
            }

        }
    }

    public override void ChangeMenuRoot()
    {
        // The list is built before the base opens the menu, so the scroll range and the items see
        // the current skills.
        InitList();

        base.ChangeMenuRoot();
    }

    protected override void IndexSetting()
    {
        base.IndexSetting();
        UpdateMenuList();

        // The scrolled position must lie inside the list, because the skill is read there
        // directly.
        description.text = skills[_index + Scroll * column].Description;
    }

    private void InitList()
    {
        // The list is cleared before the null check, so with no member it stays empty.
        skills.Clear();
        if (BattlePlayer == null) return;
        for (int i = 0; i < BattlePlayer.BattleParameter.Skills.Count; i++)
        {
            // Only skills whose IsInheritable is false are kept.
            if (!BattlePlayer.BattleParameter.Skills[i].IsInheritable)
            {
                skills.Add(BattlePlayer.BattleParameter.Skills[i]);
            }
        }
    }

    /// <summary>メニューアイテムの表示切替</summary>
    public virtual void UpdateMenuList()
    {
        InitList();
        if (BattlePlayer == null) return;

        for (int i = 0; i < MenuItems.Length; i++)
        {
            MenuItem menuItem = MenuItems[i];
            menuItem.gameObject.SetActive(true);

            //メニューに表示できるスキルが存在するかどうか
            if (skills.Count > i + Scroll * column)
            {
                //メニューのテキストを更新
                menuItem.Text = skills[i + Scroll * column].SkillName;
            }
            //何も無いアイテム
            else
            {
                menuItem.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 次のクラスメニューセット
    /// </summary>
    public void SetNextMenu(MenuRoot next)
    {
        for (int i = 0; i < MenuItems.Length; i++)
        {
            MenuItems[i].CurrentKind = MenuItem.Kind.NextMenu;
            MenuItems[i].MoveTargetObj = next;
        }
    }
    /// <summary>
    /// 次のクラスメニューセット
    /// </summary>
    public void SetEventAndNext(MenuRoot next)
    {
        for (int i = 0; i < MenuItems.Length; i++)
        {
            MenuItems[i].CurrentKind = MenuItem.Kind.EventAndNext;
            MenuItems[i].MoveTargetObj = next;
        }
    }

    public override void DecideItem()
    {
        //選んだスキルをクラスチェンジスクリプトに教える
        if (BattlePlayer != null)
        {
            // The skill at the same scrolled position as in IndexSetting is picked. It is stored
            // before base.DecideItem, so the next step already has it.
            classChange.SkillKeisho = skills[_index + Scroll * column];
        }

        base.DecideItem();
    }
}
