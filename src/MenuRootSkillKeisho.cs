/*
 * Lists the inherited skills (SkillsKeisho) of the same party member that the MenuRootSkill page
 * shows, and puts the highlighted skill's description in its own text box. The Party property
 * forwards to menuRootSkill, so both pages read and change one shared index. If the member has no
 * inherited skills, a single "-" placeholder row is added, so the list is never empty.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MenuRootSkillKeisho : MenuRoot
{
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private MenuRootSkill menuRootSkill;
    List<SkillMenuItem> skills = new List<SkillMenuItem>();

    /// <summary>
    /// Reads and writes go to the skill page's Party, so a change here also redraws that page's
    /// portrait and name.
    /// </summary>
    int Party
    {
        get { return menuRootSkill.Party; }
        set { menuRootSkill.Party = value; }
    }

    protected override int MaxScroll
    {
        get
        {
            return Mathf.Max(skills.Count - ActiveItemCount, 0);
        }
    }

    public override void ChangeMenuRoot()
    {
        // The skill page's UpdateItems also calls UpdateItems on its own NextMenuRoot, so its list
        // is rebuilt before the base switch runs.
        menuRootSkill.UpdateItems();
        menuRootSkill.ScrollBarUpdate();
        base.ChangeMenuRoot();
        Party = Party;
    }

    protected override void IndexSetting()
    {
        base.IndexSetting();
        description.text = skills[Index + Scroll].SkillDescription;
    }

    protected override void ScrollSet(int value)
    {
        base.ScrollSet(value);

        UpdateItems();
    }

    void SetSkill()
    {
        skills.Clear();

        for (int i = 0; i < RPGSceneManager.BattleManager.Party[Party].BattleParameter.SkillsKeisho.Count; i++)
        {
            SkillMenuItem newSkillMenuItem = new SkillMenuItem();
            newSkillMenuItem.Level = 0;

            newSkillMenuItem.SkillName = RPGSceneManager.BattleManager.Party[Party].BattleParameter.SkillsKeisho[i].SkillName;

            newSkillMenuItem.SkillDescription = RPGSceneManager.BattleManager.Party[Party].BattleParameter.SkillsKeisho[i].Description;

            skills.Add(newSkillMenuItem);
        }

        // The placeholder keeps skills[Index + Scroll] valid in IndexSetting when no skill is
        // inherited.
        if (skills.Count == 0)
        {
            SkillMenuItem newSkillMenuItem = new SkillMenuItem();
            newSkillMenuItem.Level = 0;

            newSkillMenuItem.SkillName = "-";

            newSkillMenuItem.SkillDescription = "けいしょうスキルは　ありません";

            skills.Add(newSkillMenuItem);
        }
    }

    public void UpdateItems()
    {
        SetSkill();

        for (int i = 0; i < MenuItems.Length; i++)
        {
            int skillIndex = i + Scroll;
            if (skillIndex < skills.Count)
            {
                MenuItems[i].gameObject.SetActive(true);
                MenuItems[i].Text = skills[skillIndex].SkillName;
            }
            else
            {
                MenuItems[i].gameObject.SetActive(false);
            }
        }

        // The scroll bar is reopened with the new MaxScroll because the length of the list changes
        // from member to member.
        if(scrollBar != null) { scrollBar.Open(MaxScroll, ActiveItemCount); }
    }
    public override void InputR()
    {
        base.InputR();

        Party++;
        ChangeMenuRoot();
        Index = 0;

        StartAnime("Active");
    }
    public override void InputL()
    {
        base.InputL();

        Party--;
        ChangeMenuRoot();

        Index = 0;

        StartAnime("Active");
    }
}
