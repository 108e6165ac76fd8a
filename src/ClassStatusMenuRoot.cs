/*
 * Fills a class detail panel from InitParameterManager. SetDescription writes the class name and
 * description, the class command's battle and field texts, the skills learned by level, and the
 * equippable weapon icons. InputLook leaves the panel by forcing a cancel on the parent menu.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ClassStatusMenuRoot : MenuRoot
{
    [SerializeField] private InitParameterManager InitParameterManager;
    /// <summary>職業名</summary>
    [SerializeField] private TextMeshProUGUI className;
    /// <summary>職業説明</summary>
    [SerializeField] private TextMeshProUGUI description;
    /// <summary>専用コマンド説明</summary>
    [SerializeField] private TextMeshProUGUI commandDescription;
    /// <summary>習得スキル</summary>
    [SerializeField] private TextMeshProUGUI skillDescription;
    /// <summary>装備品画像</summary>
    [SerializeField] private List<SpriteRenderer> icons;

    public void SetDescription(ClassJob classJob)
    {
        // ClassParameters is indexed by the enum value directly, so it needs an entry at every
        // value passed in.
        ClassParameter classParameter = InitParameterManager.ClassParameters[(int)classJob];
        className.text = classParameter.ClassJobName;
        description.text = classParameter.Description;
        commandDescription.text = Localize.Get("CLASS_SKILL");
        commandDescription.text += Localize.Get("KAKKO1_S") + classParameter.ClassCommand.CommandName + Localize.Get("KAKKO1_E");
        commandDescription.text += "\r\n" + Localize.Get("IN_BATTLE") + "\r\n" + classParameter.ClassCommand.DescriptionBattle;
        commandDescription.text += "\r\n\r\n" + Localize.Get("IN_FIELD") + "\r\n" + classParameter.ClassCommand.DescriptionField;
        skillDescription.text = Localize.Get("LEARNING_SKILL");
        for (int Index = 0; Index < classParameter.SkillList.Count; Index++)
        {
            // The list position is the level shown, and null entries are skipped; e.g. a skill at
            // position 3 prints as "Lv3:" and its name.
            if (classParameter.SkillList[Index] != null)
            {
                skillDescription.text += "\r\nLv" + Index.ToString() + ":" + classParameter.SkillList[Index].SkillName;
            }
        }

        for (int Index = 0; Index < icons.Count; Index++)
        {
            // Icons past the end of the weapon list get a null sprite. A class with 2 weapons
            // shows only the first 2 icons.
            if (Index < classParameter.EnableEquipWeapon.Count)
            {
                icons[Index].sprite = classParameter.EnableEquipWeapon[Index];
            }
            else
            {
                icons[Index].sprite = null;
            }
        }
    }

    public override void InputLook()
    {
        base.InputLook();

        // A look input on this panel backs out to the menu that opened it.
        MenuParent.CancelForce();
    }
}
