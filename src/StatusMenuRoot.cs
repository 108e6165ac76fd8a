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
            this.party = RPGSceneManager.MainMenu.Party;
            return this.party;
        }
        set
        {
            RPGSceneManager.MainMenu.Party = value;
            this.party = RPGSceneManager.MainMenu.Party;
            setParty(this.party);
        }
    }

    private void setParty(int party)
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
