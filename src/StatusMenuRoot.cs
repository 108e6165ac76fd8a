using UnityEngine;

/// <summary>
/// Status page for the party member selected in the main menu.
/// </summary>
public class StatusMenuRoot : MenuRoot
{
    [SerializeField] private StatusMenu StatusMenu;
    private int party;

    public int Party
    {
        get
        {
            party = RPGSceneManager.MainMenu.Party;
            return party;
        }
        set
        {
            RPGSceneManager.MainMenu.Party = value;
            party = RPGSceneManager.MainMenu.Party;
            SetParty(party);
        }
    }

    private void SetParty(int party)
    {
        StatusMenu.UpdateText(RPGSceneManager.BattleManager.Party[party]);
        AudioManager.PlayDecideSE();
    }

    public override void ChangeMenuRoot()
    {
        base.ChangeMenuRoot();
        // Self-assignment runs the setter, which refreshes StatusMenu and plays the decide sound.
        Party = Party;
    }

    public override void InputR()
    {
        base.InputR();

        // Only MainMenu.Party is changed here, so any wrap at the party ends depends on MainMenu;
        // ChangeMenuRoot then refreshes the page once.
        RPGSceneManager.MainMenu.Party++;
        ChangeMenuRoot();
    }
    public override void InputL()
    {
        base.InputL();

        RPGSceneManager.MainMenu.Party--;
        ChangeMenuRoot();
    }
}
