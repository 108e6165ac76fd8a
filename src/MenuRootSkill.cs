/*
 * Shows the skill page for the party member selected in the main menu and fills the description
 * box for the highlighted row. SetSkill rebuilds the list on each UpdateItems call: the race
 * command and class command first, then every non-null entry of the class skill list, where the
 * list index serves as the level. Rows show skills[row + Scroll]; skills the member has not
 * learned are drawn in grey. The party index lives in RPGSceneManager.MainMenu, and each refresh
 * also calls UpdateItems on the paired MenuRootSkillKeisho so both lists stay on the same member.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MenuRootSkill : MenuRoot
{
    [SerializeField] private TextMeshProUGUI description;
    /// <summary>
    /// Cached copy of MainMenu.Party; the Party getter overwrites it on every read.
    /// </summary>
    private int party;
    [SerializeField] private BattlePlayerImage battlePlayerImage = default;
    [SerializeField] private TextMeshProUGUI playerDescription;
    /// <summary>
    /// Inherited-skill list kept in step with this one; UpdateItems and ChangeMenuRoot both refresh
    /// it.
    /// </summary>
    public MenuRootSkillKeisho NextMenuRoot;
    List<SkillMenuItem> skills = new List<SkillMenuItem>();

    public int Party
    {
        get 
        {
            party = RPGSceneManager.MainMenu.Party;
            return party;
        }
        // After writing, the value is read back from MainMenu, so any clamping or wrapping
        // MainMenu applies is what SetParty draws.
        set 
        {
            RPGSceneManager.MainMenu.Party = value;
            party = RPGSceneManager.MainMenu.Party;
            SetParty(party);
        }
    }

    void SetParty(int party)
    {
        // 画像を表示
        battlePlayerImage.SetImagesAndWeapon(RPGSceneManager.BattleManager.Party[party]);

        //名前・種族、クラスを表示
        playerDescription.text = RPGSceneManager.BattleManager.Party[party].charaName;
        playerDescription.text += "\r\nしゅぞく：" + RPGSceneManager.BattleManager.Party[party].BattleParameter.Race;
        playerDescription.text += "\r\nクラス：　" + RPGSceneManager.BattleManager.Party[party].BattleParameter.ClassJob;

        AudioManager.PlayDecideSE();
    }

    /// <summary>
    /// For example, 12 skills with 8 active rows give 4; with 5 skills the result is clamped to 0,
    /// so there is no scrolling.
    /// </summary>
    protected override int MaxScroll
    {
        get
        {
            return Mathf.Max(skills.Count - ActiveItemCount, 0);
        }
    }

    public override void ChangeMenuRoot()
    {
        // The list is rebuilt before the base switch, because IndexSetting reads skills[Index +
        // Scroll] and needs entries for the current member.
        UpdateItems();
        
        base.ChangeMenuRoot();
        // Assigning the property to itself runs the setter, which redraws the portrait, name, race
        // and class for the current member.
        Party = Party;

        NextMenuRoot.ScrollBarUpdate();
    }

    protected override void IndexSetting()
    {
        base.IndexSetting();
        // Index is relative to the visible rows, so Scroll is added to reach the list entry.
        description.text = skills[Index + Scroll].SkillDescription;
    }

    protected override void ScrollSet(int value)
    {
        base.ScrollSet(value);

        UpdateItems();
    }

    void SetSkill()
    {
        // The list is cleared first, so the two command entries always come first and nothing from
        // a previous member remains.
        skills.Clear();

        SkillMenuItem command = new SkillMenuItem();

        command.Level = 0;
        command.SkillName = RPGSceneManager.BattleManager.Party[Party].BattleParameter.RaceCommand.CommandName;
        command.SkillDescription = Localize.Get("RACE_SKILL");
        command.SkillDescription += "\r\n" + Localize.Get("IN_BATTLE") + RPGSceneManager.BattleManager.Party[Party].BattleParameter.RaceCommand.DescriptionBattle;
        command.SkillDescription += "\r\n" + Localize.Get("IN_FIELD") + RPGSceneManager.BattleManager.Party[Party].BattleParameter.RaceCommand.DescriptionField;
        command.Contain = true;
        skills.Add(command);

        command = new SkillMenuItem();
        command.Level = 0;
        command.SkillName = RPGSceneManager.BattleManager.Party[Party].BattleParameter.ClassCommand.CommandName;
        command.SkillDescription = Localize.Get("CLASS_SKILL");
        command.SkillDescription += "\r\n" + Localize.Get("IN_BATTLE") + RPGSceneManager.BattleManager.Party[Party].BattleParameter.ClassCommand.DescriptionBattle;
        command.SkillDescription += "\r\n" + Localize.Get("IN_FIELD") + RPGSceneManager.BattleManager.Party[Party].BattleParameter.ClassCommand.DescriptionField;
        command.Contain = true;
        skills.Add(command);

        // Null slots are skipped, so a class with skills only at some levels produces entries only
        // for those levels.
        for (int i = 0; i < RPGSceneManager.BattleManager.Party[Party].BattleParameter.ClassParameter.SkillList.Count; i++)
        {
            if (RPGSceneManager.BattleManager.Party[Party].BattleParameter.ClassParameter.SkillList[i] == null) { continue; }

            SkillMenuItem newSkillMenuItem = new SkillMenuItem();

            newSkillMenuItem.Level = i;

            newSkillMenuItem.SkillName = "Lv" + i.ToString();
            // A single-digit level gets an extra space, so "Lv5 ：" and "Lv12：" take the same
            // width.
            if (i < 10)
            {
                newSkillMenuItem.SkillName += " ：";
            }
            else
            {
                newSkillMenuItem.SkillName += "：";
            }
            newSkillMenuItem.SkillName += RPGSceneManager.BattleManager.Party[Party].BattleParameter.ClassParameter.SkillList[i].SkillName;

            newSkillMenuItem.SkillDescription = RPGSceneManager.BattleManager.Party[Party].BattleParameter.ClassParameter.SkillList[i].Description;

            if (RPGSceneManager.BattleManager.Party[Party].BattleParameter.ClassParameter.SkillList[i].IsInheritable)
            {
                newSkillMenuItem.SkillDescription += "\r\n（★てんしょくしたとき　じどうで　けいしょうされる）";
            }

            // An entry counts as learned only if this exact skill object is in the member's Skills
            // collection.
            newSkillMenuItem.Contain = RPGSceneManager.BattleManager.Party[Party].BattleParameter.Skills.Contains(
                RPGSceneManager.BattleManager.Party[Party].BattleParameter.ClassParameter.SkillList[i]);

            skills.Add(newSkillMenuItem);
        }
        
    }

    public void UpdateItems()
    {
        SetSkill();

        for (int i = 0; i < MenuItems.Length; i++)
        {
            // Row i shows list entry i + Scroll; rows past the end of the list are hidden.
            int skillIndex = i + Scroll;
            if (skillIndex < skills.Count)
            {
                MenuItems[i].gameObject.SetActive(true);
                MenuItems[i].Text = skills[skillIndex].SkillName;
                if (skills[skillIndex].Contain)
                {
                    MenuItems[i].TextObj.color = Color.white;
                }
                else
                {
                    MenuItems[i].TextObj.color = new Color(0.45882353f, 0.45882353f, 0.45882353f);
                }
            }
            else
            {
                MenuItems[i].gameObject.SetActive(false);
            }
        }

        NextMenuRoot.UpdateItems();
    }

    public override void InputR()
    {
        base.InputR();

        // Party goes through its setter, then ChangeMenuRoot rebuilds both lists for the new
        // member; Index is reset afterwards so the cursor starts on the top row.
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
