/*
 * Holds a pending class change (player, target class and chosen inherited skill) and configures
 * where the confirm item leads. SetNextMenu looks at which skill kinds the player has. With both
 * kinds it goes through the selection screen and then the automatic-inheritance screen. With only
 * inheritable skills it goes to the automatic screen, and with only non-inheritable skills to the
 * selection screen. With no skills the confirm item goes straight to the status screen as an
 * event. ChangeClass applies the change and redraws the status menu, and both methods do nothing
 * when no player is set.
 */
using TMPro;
using UnityEngine;

public class ClassChange : MonoBehaviour
{
    public BattlePlayer BattlePlayer;
    public ClassJob ClassJob;
    public Skill SkillKeisho;
    [SerializeField] private MenuItem confirmItem;
    [SerializeField] private SelectKeishoSkill selectKeishoSkill;
    [SerializeField] private KeishoSkill KeishoSkill;
    [SerializeField] private StatusMenu statusMenu;
    [SerializeField] private MenuRoot statusMenuRoot;

    public void ChangeClass()
    {
        if (BattlePlayer == null)
        {
            return;
        }
        AudioManager.PlayDecideLargeSE();

        BattlePlayer.ClassChange(ClassJob, SkillKeisho);
        statusMenu.UpdateText(BattlePlayer);

    }
    public void SetNextMenu()
    {
        if (BattlePlayer == null)
        {
            return;
        }
        // A skill chosen in an earlier attempt is cleared, so it cannot carry over into this one.
        SkillKeisho = null;
        bool hasNonInheritable = false;
        bool hasInheritable = false;
        // Only the two flags are needed, so the loop records which kinds exist rather than
        // counting them.
        for (int id = 0; id < BattlePlayer.BattleParameter.Skills.Count; id++)
        {
            if (BattlePlayer.BattleParameter.Skills[id].IsInheritable)
            {
                hasInheritable = true;
            }
            else
            {
                hasNonInheritable = true;
            }
        }
        if (hasNonInheritable && hasInheritable)
        {
            // The selection screen is chained to the automatic screen, which then ends on the
            // status screen.
            confirmItem.CurrentKind = MenuItem.Kind.NextMenu;
            confirmItem.MoveTargetObj = selectKeishoSkill;
            selectKeishoSkill.SetNextMenu(KeishoSkill);
            KeishoSkill.SetEventAndNext(statusMenuRoot);
        }
        else if (!hasNonInheritable && hasInheritable)
        {
            confirmItem.CurrentKind = MenuItem.Kind.NextMenu;
            confirmItem.MoveTargetObj = KeishoSkill;
            KeishoSkill.SetEventAndNext(statusMenuRoot);
        }
        else if (hasNonInheritable && !hasInheritable)
        {
            confirmItem.CurrentKind = MenuItem.Kind.NextMenu;
            confirmItem.MoveTargetObj = selectKeishoSkill;
            selectKeishoSkill.SetEventAndNext(statusMenuRoot);
        }
        else
        {
            // With no skills to handle, confirming fires the event and goes to the status screen
            // directly.
            confirmItem.CurrentKind = MenuItem.Kind.EventAndNext;
            confirmItem.MoveTargetObj = statusMenuRoot;
        }
    }
}
