/*
 * Shows one party slot in the sub-menu: its status panel, player image, and the names of its race
 * and class commands. InitStatus binds the slot to a party index and resets the status panel, then
 * calls UpdateStatus. UpdateStatus hides the whole slot when that party position is empty. It also
 * hides the command names when the member's condition is せきか or し.
 */
using TMPro;
using UnityEngine;

public class SubMenuItem : MonoBehaviour
{
    public RPGSceneManager RPGSceneManager;

    public bool IsActive;
    int partyNum;

    private BattleParameterBase BattleParameter => RPGSceneManager.BattleManager.Party[partyNum].BattleParameter;
    public PlayerImages PlayerImages => RPGSceneManager.BattleManager.Party[partyNum].PlayerImages;
    public BattlePlayer BattlePlayer => RPGSceneManager.BattleManager.Party[partyNum];

    [SerializeField]
    BattleStatusItem statusItem;
    [SerializeField]
    Player player;
    [SerializeField]
    TextMeshProUGUI raceSkillText;
    [SerializeField]
    TextMeshProUGUI classSkillText;

    public void InitStatus(int num, RPGSceneManager manager = null)
    {
        // An already assigned manager is kept, so the argument only fills an empty reference.
        if (manager != null && RPGSceneManager == null)
        {
            RPGSceneManager = manager;
        }
        partyNum = num;

        if (RPGSceneManager.BattleManager.Party[partyNum] != null)
        {
            statusItem.ResetParameter(RPGSceneManager.BattleManager.Party[partyNum]);
        }
        UpdateStatus();

    }

    public void UpdateStatus()
    {
        // Returning here avoids reading BattleParameter for a member who is absent.
        if (RPGSceneManager.BattleManager.Party[partyNum] == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        statusItem.UpdateParameter(RPGSceneManager.BattleManager.Party[partyNum]);
        player.SetImage(PlayerImages);

        raceSkillText.text = BattleParameter.RaceCommand.CommandName;
        classSkillText.text = BattleParameter.ClassCommand.CommandName;

        if (BattleParameter.Condition == Condition.せきか || BattleParameter.Condition == Condition.し)
        {
            raceSkillText.gameObject.SetActive(false);
            classSkillText.gameObject.SetActive(false);
        }
        else
        {
            raceSkillText.gameObject.SetActive(true);
            classSkillText.gameObject.SetActive(true);
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
