/*
 * Runs a turn-based battle screen as a Unity MonoBehaviour. EncountEnemy resets the per-battle
 * state, copies the encounter, builds the enemy target menu and plays the opening slide. It then
 * hands control to a chain of coroutines: UpdateWhenBattle collects one InputCommand per party
 * slot, and UpdateTurn resolves the actions. UpdateTurn runs the Sensei actions first, then the
 * rest in agility order, then condition recovery, poison and the TimeStop countdown, and finally
 * starts UpdateWhenBattle again. The chain stops when CheckVictory or CheckLose sets a flag and
 * Victory or Lose runs. CloseBattle sets isEndBattle, which ends the wait loop in EncountEnemy.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stays inactive outside battles. Awake deactivates it, EncountEnemy activates it, and CloseBattle
/// deactivates it again unless it is asked to stay active.
/// </summary>
public class BattleSystem : MonoBehaviour
{
    /// <summary>
    /// Most waits in this class divide by this value. EncountEnemy overwrites it from
    /// GameManager.BattleSpeedFloat each battle, so at 1.5 a 0.3 s wait lasts 0.2 s. Flash,
    /// condition recovery and the intro messages use fixed waits that this value does not scale.
    /// </summary>
    public float battleSpeed = 1.5f;

    /// <summary>
    /// Reset to 0 in EncountEnemy and incremented at the top of UpdateTurn, so the first logged
    /// turn is 1.
    /// </summary>
    private int turnNum = 0;


    /// <summary>
    /// Holds one entry per party slot, in slot order, including placeholders for empty slots or
    /// members who cannot act. Because of this, UpdateTurn can index it with a party index. It is
    /// cleared at the start of every input phase.
    /// </summary>
    public List<InputCommand> InputCommands = new List<InputCommand>();

    /// <summary>
    /// UpdateWhenBattle sets this and then polls it every frame while the command window is open.
    /// The loop only ends when something outside this method clears it. CancelInput is read
    /// afterwards to choose between stepping back a slot and storing TempInputCommand.
    /// </summary>
    public bool NowInput { get; set; }
    public bool CancelInput { get; set; }
    /// <summary>
    /// Loaded from the member's PreInputCommand before the window opens, so the last command is
    /// offered again. On confirm it is written both to InputCommands and back to PreInputCommand.
    /// </summary>
    public InputCommand TempInputCommand;
    /// <summary>
    /// Added for every slot that gets no input. Its SelectedCommand is set to None at each battle
    /// start, so UpdateTurn's switches match no case for it.
    /// </summary>
    private InputCommand DummyInputCommand;

    public BattleWindow BattleWindow;
    public RPGSceneManager RPGSceneManager;

    [SerializeField]
    private BattleStatusWindow BattleStatusWindow;
    [SerializeField]
    private TextMeshProUGUI charaName;
    [SerializeField]
    private MenuRoot MenuTarget;
    public BattleImageController BattleImageController;
    public EnemyImageController EnemyImageController;

    /// <summary>
    /// Set from encounter.Clone() in EncountEnemy. Every enemy index in this class is a position in
    /// Encounter.Enemies, not in the target menu.
    /// </summary>
    public EncounterEnemies Encounter { get; private set; }
    [SerializeField]
    private GameObject background;
    [SerializeField]
    private List<Grid> backgroundGridList = new List<Grid>();
    [SerializeField]
    private Grid backgroundGrid;
    [SerializeField]
    private GameObject playerObject;
    [SerializeField]
    private GameObject mainWindowObject;
    [SerializeField]
    private GameObject enemyObject;
    [SerializeField]
    private GameObject messageWindowObject;
    /// <summary>
    /// Step per second for the main and message windows. The player and enemy panels move at one
    /// fifth of it, and the grid grows by step/500 per frame. At 60 fps the step is about 83 per
    /// frame, so the main window covers 1000 in about 12 frames and the player panel covers 250 in
    /// about 15.
    /// </summary>
    [SerializeField]
    private float openAnimeSpeed = 5000.0f;




    /// <summary>
    /// Chosen per battle in EncountEnemy: the serialized defaults when no loop clip is passed,
    /// otherwise the clips that were passed in.
    /// </summary>
    private AudioClip introBGM = null;
    private AudioClip loopBGM = null;
    [SerializeField]
    private AudioClip introBGMDefault = null;
    [SerializeField]
    private AudioClip loopBGMDefault = null;
    [SerializeField]
    private AudioClip VictoryME = null;
    [SerializeField]
    private AudioClip LoseME = null;
    [SerializeField]
    private AudioClip AttackSE = null;
    [SerializeField]
    private AudioClip EnemyAttackSE = null;
    [SerializeField]
    private AudioClip MagicSE = null;
    [SerializeField]
    private AudioClip MissSE = null;
    [SerializeField]
    private AudioClip EnemyDeadSE = null;
    [SerializeField]
    private AudioClip RunSE = null;

    [SerializeField]
    private Transform backObj = null;
    public MiracleMagicMenu MiracleMagicMenu;
    [SerializeField]
    private ToutekiController toutekiController;

    public ToutekiController ToutekiController
    {
        get => toutekiController;
    }

    /// <summary>
    /// Turns left in which enemies do nothing and only members flagged IsActiveInTimeStop act.
    /// Counted down at the end of each UpdateTurn.
    /// </summary>
    private int timeStop = 0;
    public bool IsEnableSteal
    {
        get; set;
    }
    public bool IsRun { get; set; }
    public bool IsRunEnemy { get; set; }
    /// <summary>
    /// Any value of 0 or less is stored as 0. It also resumes the BGM and clears IsActiveInTimeStop
    /// on every present member, which means that even the TimeStop = 0 at battle start runs
    /// ResumeBgm. Example: at 1, the end of a turn shows the time message and decrements to 0,
    /// which triggers this reset.
    /// </summary>
    public int TimeStop
    {
        get => timeStop;
        set
        {
            if (value <= 0)
            {
                AudioManager.ResumeBgm();
                timeStop = 0;
                for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
                {
                    if (RPGSceneManager.BattleManager.Party[i] != null)
                    {
                        RPGSceneManager.BattleManager.Party[i].BattleParameter.IsActiveInTimeStop = false;
                    }
                }
            }
            else
            {
                timeStop = value;
            }
        }
    }
    [SerializeField]
    private BattleLevelUpManager BattleLevelUpManager;
    /// <summary>
    /// Summed by EnemyDeadCo for each enemy it handles while exp is granted, reset per battle, and
    /// doubled in easy mode by Victory.
    /// </summary>
    private int expGet;
    [SerializeField]
    private BattleTreasureManager BattleTreasureManager;


    /// <summary>
    /// Written only by CheckVictory and CheckLose, and tested after each action so the running turn
    /// coroutine can stop and start Victory or Lose.
    /// </summary>
    private bool victory = false, lose = false;

    /// <summary>
    /// Starts true, so IsInBattle reads false before any battle and during the opening animation.
    /// It becomes false after the intro message and true again in CloseBattle.
    /// </summary>
    private bool isEndBattle = true;

    /// <summary>
    /// All five flags are cleared at each battle start.
    /// </summary>
    public bool[] IsDisableGetEXP = new bool[5];

    private UnityEngine.InputSystem.PlayerInput playerInput { get => RPGSceneManager.PlayerInput; }

    [SerializeField]
    private TextMeshProUGUI systemMessage;

    /// <summary>
    /// Reads and writes the background Image colour. Flash and AttackMotion set it back to black
    /// after each flash.
    /// </summary>
    public Color32 BackgroundColor
    {
        get => background.GetComponent<Image>().color;
        set
        {
            background.GetComponent<Image>().color = value;
        }
    }

    public bool IsInBattle
    {
        get => !isEndBattle;
    }

    /// <summary>
    /// Distinct names of living enemies in order of first appearance, rebuilt at each input phase.
    /// Target numbers from the menu index this list, not Encounter.Enemies. For enemies [A, A, B]
    /// the list is [A, B], and target 1 means the B group.
    /// </summary>
    private List<string> TargetNameList = new List<string>();
    
    private List<string> systemMessageLog = new List<string>();
    
    public List<string> SystemMessageLog
    {
        get => systemMessageLog;
    }
    /// <summary>
    /// The setter also appends to the log. UpdateWhenBattle writes systemMessage.text directly for
    /// its prompt, so that prompt is not logged.
    /// </summary>
    public string SystemMessage
    {
        get => systemMessage.text;
        set
        {
            systemMessage.text = value;
            systemMessageLog.Add(value);
        }
    }
    /// <summary>
    /// Number of commands already stored, clamped to the last slot index. With five slots and two
    /// commands it gives 2; after all five are stored it stays at 4.
    /// </summary>
    public int NowInputtingParty => Mathf.Clamp(InputCommands.Count, 0, RPGSceneManager.BattleManager.Party.Length - 1);
    /// <summary>
    /// The setter scales the grid to 16 × value and sets the cell gap to 1/value − 1. Value 0.5
    /// gives scale 8 and gap 1; value 1 gives scale 16 and gap 0. With one-unit cells, (1 + gap) ×
    /// scale stays 16, so the cells keep their spacing while each tile draws smaller. The getter
    /// inverts the scale part.
    /// </summary>
    float GridSize
    {
        get => backgroundGrid.gameObject.transform.localScale.x / 16f;
        set
        {
            backgroundGrid.cellGap = new Vector3(1.0f / value - 1.0f, 1.0f / value - 1.0f, 0.0f);
            backgroundGrid.gameObject.transform.localScale = new Vector3(16.0f * value, 16.0f * value, 16.0f);
        }
    }

    void Start()
    {
    }
    /// <summary>
    /// Hides the battle UI as soon as the object loads, so nothing shows until EncountEnemy
    /// activates it.
    /// </summary>
    private void Awake()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Coroutine that lasts the whole battle and finishes only after CloseBattle sets isEndBattle.
    /// isSenseiPlayer lets only the party act on the first turn. isSenseiMonster skips input and
    /// lets only enemies act. Passing a loop clip replaces both default clips, even when intro is
    /// null.
    /// </summary>
    public IEnumerator EncountEnemy(EncounterEnemies encounter, bool isSenseiPlayer = false, bool isSenseiMonster = false, AudioClip intro = null, AudioClip loop = null)
    {
        turnNum = 0;
        SystemMessage = "";
        systemMessageLog.Clear();
        battleSpeed = GameManager.BattleSpeedFloat;
        Debug.Log("BattleOpen");
        
        // Activated first because Unity cannot start coroutines on an inactive GameObject, and the
        // calls below and later depend on them.
        gameObject.SetActive(true);
        MenuTarget.gameObject.SetActive(true);
        DummyInputCommand.SelectedCommand = SelectedCommand.None;
        NowInput = false;
        CancelInput = false;

        victory = false;
        lose = false;
        expGet = 0;
        // Going through the setter runs its reset branch, including ResumeBgm and clearing
        // IsActiveInTimeStop, before PlayBgm below.
        TimeStop = 0;
        IsEnableSteal = true;
        IsRun = false;
        IsRunEnemy = false;
        for (int i = 0; i < IsDisableGetEXP.Length; i++) IsDisableGetEXP[i] = false;

        if (loop == null)
        {
            introBGM = introBGMDefault;
            loopBGM = loopBGMDefault;
        }
        else
        {
            introBGM = intro;
            loopBGM = loop;
        }

        // Must be set before RegisterIndexEncounter, SetupEnemies, UpdateTargetMenu and
        // ResetBuffBattle, which all read Encounter.
        Encounter = encounter.Clone();
        RPGSceneManager.MonsterIndex.RegisterIndexEncounter(Encounter);

        BattleStatusWindow.InitializeStatus();
        EnemyImageController.DestroyEnemies();
        EnemyImageController.SetupEnemies();


        UpdateFormation();
        UpdateTargetMenu();
        RefreshCondition();
        ResetBuffTurn();
        ResetBuffBattle();
        // Points each remembered command at the first target group, since the group list of the
        // new encounter differs from the last one.
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (RPGSceneManager.BattleManager.Party[i] != null)
                RPGSceneManager.BattleManager.Party[i].PreInputCommand.TargetEnemy = 0;
        }
        AudioManager.PlayBgm(loopBGM, introBGM);
        yield return OpenAnime();

        if (isSenseiPlayer)
        {
            SystemMessage = "せんせいこうげきの　チャンス！";
            yield return new WaitForSeconds(0.5f);
        }
        else if (isSenseiMonster)
        {
            SystemMessage = "モンスターは　いきなり　とびだしてきた！";
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            SystemMessage = "モンスターが　あらわれた！";
            yield return new WaitForSeconds(0.2f);
        }

        // Cleared only after the intro, so IsInBattle stays false through the opening slide and
        // message.
        isEndBattle = false;

        // UpdateWhenBattle returns as soon as it has started UpdateTurn with StartCoroutine, so
        // this does not wait for the battle. The loop below keeps EncountEnemy alive until
        // CloseBattle.
        yield return UpdateWhenBattle(isSenseiPlayer, isSenseiMonster);

        while (!isEndBattle)
        {
            yield return null;
        }
        // Time scale is set back to normal as the battle coroutine finishes.
        Time.timeScale = 1.0f;

    }
    /// <summary>
    /// Places the four panels off screen, picks and shrinks the background grid, waits 1.5 s
    /// unscaled, then slides the panels to 0 and grows the grid each frame until all five motions
    /// are done.
    /// </summary>
    IEnumerator OpenAnime()
    {
        float speed = openAnimeSpeed * Time.deltaTime;
        background.gameObject.SetActive(false);
        playerObject.gameObject.transform.localPosition = new Vector3(250.0f, 0.0f, 0.0f);
        mainWindowObject.gameObject.transform.localPosition = new Vector3(1000.0f, 0.0f, 0.0f);
        enemyObject.gameObject.transform.localPosition = new Vector3(-250.0f, 0.0f, 0.0f);
        messageWindowObject.gameObject.transform.localPosition = new Vector3(-1000.0f, 0.0f, 0.0f);

        // A tile number outside the list is clamped to the nearest end; for example, 7 with three
        // grids picks index 2. Only the chosen grid is active, and it becomes the backgroundGrid
        // that GridSize works on.
        int backgroundGridNumber = Mathf.Clamp(RPGSceneManager.ActiveMap.BattleFieldTileNumber, 0, backgroundGridList.Count - 1);
        for (int i = 0; i < backgroundGridList.Count; i++)
        {
            if (i == backgroundGridNumber)
            {
                backgroundGrid = backgroundGridList[i];
                backgroundGridList[i].gameObject.SetActive(true);
            }
            else
            {
                backgroundGridList[i].gameObject.SetActive(false);
            }
        }
        GridSize = 0.5f;
        yield return new WaitForSeconds(1.5f);

        background.gameObject.SetActive(true);
        bool playerObjectAnimePlaying = true;
        bool mainWindowObjectAnimePlaying = true;
        bool enemyObjectAnimePlaying = true;
        bool messageWindowObjectAnimePlaying = true;
        bool gridAnimePlaying = true;
        // The non-short-circuit | reads all five flags. The loop runs until every motion has
        // finished.
        while (playerObjectAnimePlaying | mainWindowObjectAnimePlaying | enemyObjectAnimePlaying | messageWindowObjectAnimePlaying | gridAnimePlaying)
        {
            yield return null;
            // Each frame's own step, so the slide lasts the same whatever the frame rate.
            speed = openAnimeSpeed * Time.deltaTime;
            // Each panel moves by one step until it is within a step of 0 and then snaps to
            // exactly 0, so it never overshoots.
            if (playerObject.gameObject.transform.localPosition.x > speed / 5.0f)
            {
                playerObject.gameObject.transform.localPosition -= new Vector3(speed / 5.0f, 0.0f, 0.0f);
            }
            else
            {
                playerObject.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                playerObjectAnimePlaying = false;
            }

            if (mainWindowObject.gameObject.transform.localPosition.x > speed)
            {
                mainWindowObject.gameObject.transform.localPosition -= new Vector3(speed, 0.0f, 0.0f);
            }
            else
            {
                mainWindowObject.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                mainWindowObjectAnimePlaying = false;
            }

            // The enemy panel and message window start at negative x, so the test is mirrored and
            // they move right.
            if (-speed / 5.0f > enemyObject.gameObject.transform.localPosition.x)
            {
                enemyObject.gameObject.transform.localPosition += new Vector3(speed / 5.0f, 0.0f, 0.0f);
            }
            else
            {
                enemyObject.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                enemyObjectAnimePlaying = false;
            }

            if (-speed > messageWindowObject.gameObject.transform.localPosition.x)
            {
                messageWindowObject.gameObject.transform.localPosition += new Vector3(speed, 0.0f, 0.0f);
            }
            else
            {
                messageWindowObject.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                messageWindowObjectAnimePlaying = false;
            }

            // Grows from 0.5 to 1. At 60 fps the step/500 increment is about 0.17 per frame, so
            // the grid finishes in about three frames, before the panels.
            if (speed / 500.0f < 1.0f - GridSize)
            {
                GridSize += speed / 500.0f;
            }
            else
            {
                GridSize = 1.0f;
                gridAnimePlaying = false;

            }
        }
        yield return null;
    }

    public void RefreshBattleStatusWindow()
    {
        BattleStatusWindow.UpdateStatus();
    }
    /// <summary>
    /// With FormationFrontThree, slots 0, 2 and 4 are front and 1 and 3 are back; otherwise the
    /// reverse. It indexes slots 0 to 4 directly, so Party needs at least five entries.
    /// </summary>
    private void UpdateFormation()
    {
        if (RPGSceneManager.BattleManager.FormationFrontThree)
        {
            if (RPGSceneManager.BattleManager.Party[0] != null)
                RPGSceneManager.BattleManager.Party[0].BattleParameter.Back = false;
            if (RPGSceneManager.BattleManager.Party[1] != null)
                RPGSceneManager.BattleManager.Party[1].BattleParameter.Back = true;
            if (RPGSceneManager.BattleManager.Party[2] != null)
                RPGSceneManager.BattleManager.Party[2].BattleParameter.Back = false;
            if (RPGSceneManager.BattleManager.Party[3] != null)
                RPGSceneManager.BattleManager.Party[3].BattleParameter.Back = true;
            if (RPGSceneManager.BattleManager.Party[4] != null)
                RPGSceneManager.BattleManager.Party[4].BattleParameter.Back = false;
        }
        else
        {
            if (RPGSceneManager.BattleManager.Party[0] != null)
                RPGSceneManager.BattleManager.Party[0].BattleParameter.Back = true;
            if (RPGSceneManager.BattleManager.Party[1] != null)
                RPGSceneManager.BattleManager.Party[1].BattleParameter.Back = false;
            if (RPGSceneManager.BattleManager.Party[2] != null)
                RPGSceneManager.BattleManager.Party[2].BattleParameter.Back = true;
            if (RPGSceneManager.BattleManager.Party[3] != null)
                RPGSceneManager.BattleManager.Party[3].BattleParameter.Back = false;
            if (RPGSceneManager.BattleManager.Party[4] != null)
                RPGSceneManager.BattleManager.Party[4].BattleParameter.Back = true;
        }
    }
    /// <summary>
    /// Builds one menu item per distinct living enemy name, with a count of that name. i walks menu
    /// items and j walks enemies. A dead or repeated enemy does i-- so the same item is reused for
    /// the next enemy. Once j passes the enemy count, the remaining items are hidden. For [A, A,
    /// dead B, C], item 0 becomes A ×2, item 1 becomes C ×1, and the rest are hidden.
    /// </summary>
    private void UpdateTargetMenu()
    {

        int j;

        foreach (MenuItem menu in MenuTarget.MenuItems)
        {
            // Clears every item first, so names from the previous rebuild cannot match in the
            // duplicate search below.
            menu.content = null;
            menu.count = 1;
        }
        for (int i = j = 0; i < MenuTarget.MenuItems.Length; i++, j++)
        {
            MenuItem menu = MenuTarget.MenuItems[i];

            var isNewName = true;
            if (j >= Encounter.Enemies.Count)
            {
                menu.gameObject.SetActive(false);
                continue;
            }
            if (Encounter.Enemies[j].Data.Dead)
            {
                i--;
                continue;
            }
            foreach (MenuItem menus in MenuTarget.MenuItems)
            {
                if (menus.content == Encounter.Enemies[j].Name)
                {
                    menus.count++;
                    isNewName = false;
                }
            }

            if (isNewName)
            {
                menu.gameObject.SetActive(true);
                menu.content = Encounter.Enemies[j].Name;
            }
            else
            {
                i--;
            }
        }
        // Text is set only after the loop, because counts for a name can still rise after its item
        // was filled.
        for (int i = 0; i < MenuTarget.MenuItems.Length; i++)
        {
            MenuTarget.MenuItems[i].SetText();
        }
    }

    /// <summary>
    /// Turns a target group into an enemy index. It returns the first living, able enemy with the
    /// group's name, else the first living one with that name, else the first living enemy of any
    /// name. With none alive it returns Enemies.Count. The group index is clamped, so an
    /// out-of-range target uses the nearest group.
    /// </summary>
    public int TargetNumber(int target)
    {
        string name = TargetNameList[Mathf.Clamp(target, 0, TargetNameList.Count - 1)];
        int i;
        for (i = 0; i < Encounter.Enemies.Count; i++)
        {
            if (name == Encounter.Enemies[i].Name)
            {
                if (Encounter.Enemies[i].Data.Dead == false && RPGSceneManager.BattleManager.ActionEnable(Encounter.Enemies[i].Data))
                {
                    break;
                }
            }
        }
        if (i == Encounter.Enemies.Count)
        {
            for (i = 0; i < Encounter.Enemies.Count; i++)
            {
                if (name == Encounter.Enemies[i].Name)
                {
                    if (Encounter.Enemies[i].Data.Dead == false)
                    {
                        break;
                    }
                }
            }
        }
        if (i == Encounter.Enemies.Count)
        {
            for (i = 0; i < Encounter.Enemies.Count; i++)
            {

                if (Encounter.Enemies[i].Data.Dead == false)
                {
                    break;
                }
            }
        }
        return i;
    }
    /// <summary>
    /// Looks only at the run of consecutive enemies that share the name at targetNumber, j long.
    /// Within it, it moves to an enemy that the damage would kill, that is alive and able, and that
    /// has more HP than the current pick. Equal HP prefers a ふつう enemy. For HP [5, 7, 12] and
    /// damage 8, index 1 wins, since 7 ≤ 8 and 7 &gt; 5.
    /// </summary>
    public void TargetChange(ref int targetNumber, int damage)
    {
        int i, j;
        int best = 0;
        for (j = 0; Encounter.Enemies.Count > targetNumber + j + 1; j++)
        {
            if (Encounter.Enemies[targetNumber + j].Name != Encounter.Enemies[targetNumber + j + 1].Name)
                break;
        }
        j++;
        for (i = 0; i < j; i++)
        {
            if (Encounter.Enemies[targetNumber + i].Data.HP <= damage
                && Encounter.Enemies[targetNumber + i].Data.HP > Encounter.Enemies[targetNumber + best].Data.HP
                && !Encounter.Enemies[targetNumber + i].Data.Dead
                && RPGSceneManager.BattleManager.ActionEnable(Encounter.Enemies[targetNumber + i].Data))
            {
                best = i;
            }
            else if (Encounter.Enemies[targetNumber + best].Data.HP == Encounter.Enemies[targetNumber + i].Data.HP)
            {
                if (Encounter.Enemies[targetNumber + best].Data.Condition != Condition.ふつう
                    && Encounter.Enemies[targetNumber + i].Data.Condition == Condition.ふつう)
                {
                    best = i;
                }
            }
        }
        targetNumber += best;
    }
    /// <summary>
    /// If the chosen group is wholly dead, it moves to the first group that is not. It returns true
    /// only when enemy enemyNum is alive and has that group's name.
    /// </summary>
    public bool TargetCheck(int target, int enemyNum)
    {
        if (TargetGroupDead(target))
        {
            target = 0;
            while (true)
            {
                if (!TargetGroupDead(target))
                    break;
                target++;
            }
        }
        if (TargetNameList[Mathf.Clamp(target, 0, TargetNameList.Count - 1)] == Encounter.Enemies[enemyNum].Name
            && !Encounter.Enemies[enemyNum].Data.Dead)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Draws uniformly until it hits a living enemy, so it only returns when at least one enemy is
    /// alive.
    /// </summary>
    public int RandomTarget()
    {
        int target;
        do
        {
            target = Random.Range(0, Encounter.Enemies.Count);
        }
        while (Encounter.Enemies[target].Data.Dead);

        return target;
    }
    /// <summary>
    /// Picks from TargetNameList as it was built at the last input phase, so a group that has died
    /// since can still be picked.
    /// </summary>
    public int RandomTargetEnemyGroup()
    {
        return Random.Range(0, TargetNameList.Count);
    }

    /// <summary>
    /// Rerolls past empty slots and dead members; it returns only when some member is present and
    /// alive.
    /// </summary>
    public int RandomTargetParty()
    {
        int target;
        do
        {
            target = Random.Range(0, RPGSceneManager.BattleManager.Party.Length);
        }
        while (RPGSceneManager.BattleManager.Party[target] == null || RPGSceneManager.BattleManager.Party[target].BattleParameter.Dead);

        return target;
    }

    /// <summary>
    /// True when no living enemy carries the group's name, including when no enemy has that name at
    /// all.
    /// </summary>
    private bool TargetGroupDead(int target)
    {
        string name = TargetNameList[Mathf.Clamp(target, 0, TargetNameList.Count - 1)];
        int i;
        bool isAllDead = true;
        for (i = 0; i < Encounter.Enemies.Count; i++)
        {
            if (name == Encounter.Enemies[i].Name)
            {
                if (Encounter.Enemies[i].Data.Dead == false)
                {
                    isAllDead = false;
                }
            }
        }
        return isAllDead;
    }
    /// <summary>
    /// Applies only to present members and living enemies; dead enemies keep their values.
    /// </summary>
    public void ResetBuffBattle()
    {
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (RPGSceneManager.BattleManager.Party[i] != null)
            {
                RPGSceneManager.BattleManager.Party[i].BattleParameter.ResetBuffBattle();
            }
        }
        for (int i = 0; i < Encounter.Enemies.Count; i++)
        {
            if (!Encounter.Enemies[i].Data.Dead)
            {
                Encounter.Enemies[i].Data.ResetBuffBattle();
            }
        }
    }
    /// <summary>
    /// Called at every turn start and at battle open and close; it skips the same entries as
    /// ResetBuffBattle.
    /// </summary>
    public void ResetBuffTurn()
    {
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (RPGSceneManager.BattleManager.Party[i] != null)
            {
                RPGSceneManager.BattleManager.Party[i].BattleParameter.ResetBuffTurn();
            }
        }
        for (int i = 0; i < Encounter.Enemies.Count; i++)
        {
            if (!Encounter.Enemies[i].Data.Dead)
            {
                Encounter.Enemies[i].Data.ResetBuffTurn();
            }
        }
    }

    /// <summary>
    /// Input phase. i is the party slot, and at the top of each pass InputCommands.Count equals i.
    /// That is why a cancel removes entry i − 1 and steps back. Slots that cannot act get
    /// DummyInputCommand.
    /// </summary>
    IEnumerator UpdateWhenBattle(bool isSenseiPlayer = false, bool isSenseiMonster = false)
    {
        var BattleManager = RPGSceneManager.BattleManager;
        var i = 0;
        var isPlaySound = false;

        InputCommands.Clear();
        RefreshBattleStatusWindow();
        UpdateTargetMenu();
        BattleWindow.Init();
        // The wait comes before TargetNameList is rebuilt from the enemies still alive after the
        // last turn.
        yield return new WaitForSeconds(0.2f / battleSpeed);
        TargetNameList.Clear();

        i = 0;
        while (i < Encounter.Enemies.Count)
        {
            if (!TargetNameList.Contains(Encounter.Enemies[i].Name) && !Encounter.Enemies[i].Data.Dead)
                TargetNameList.Add(Encounter.Enemies[i].Name);
            i++;
        }

        i = 0;
        // An enemy-first start skips input entirely, and UpdateTurn then lets only enemies act on
        // that turn.
        if (isSenseiMonster)
        {
            StartCoroutine(UpdateTurn(false, true));
            yield break;
        }
        while (i < BattleManager.Party.Length)
        {
            var isInput = false;
            var isMoving = false;
            TempInputCommand.Item = null;
            if (BattleManager.Party[i] != null)
            {
                // During a time stop, only members flagged IsActiveInTimeStop may give a command.
                isMoving = TimeStop == 0 || BattleManager.Party[i].BattleParameter.IsActiveInTimeStop;
                isInput = BattleManager.ActionEnable(BattleManager.Party[i].BattleParameter) & isMoving;
            }
            if (BattleManager.Party[i] != null & isInput)
            {
                isPlaySound = true;
                NowInput = true;
                CancelInput = false;
                charaName.text = BattleManager.Party[i].charaName;
                systemMessage.text = BattleManager.Party[i].charaName + "は　どうする？";
                TempInputCommand = BattleManager.Party[i].PreInputCommand;
                AudioManager.PlayDecideSE();
                BattleWindow.Open();
                bool isRun = false;
                // Holding left and right together while input is enabled fills every slot with one
                // shared Run command and leaves both loops. Each able member then tries Run in
                // agility order.
                while (NowInput)
                {
                    if (playerInput.currentActionMap[RPGSceneManager.INPUT_RIGHT].IsPressed()
                        && playerInput.currentActionMap[RPGSceneManager.INPUT_LEFT].IsPressed()
                        && BattleWindow.IsEnableInput)
                    {
                        // Closed before the run fills every slot: closing resets the spell pages by the inputting member.
                        BattleWindow.Close();
                        var runCommand = new InputCommand();
                        runCommand.SelectedCommand = SelectedCommand.Run;
                        InputCommands.Clear();
                        for (int ii = 0; ii < BattleManager.Party.Length; ii++)
                        {
                            InputCommands.Add(runCommand);
                        }
                        isRun = true;
                        break;
                    }
                    yield return null;
                }
                // Leaves the slot loop with all slots already filled by the Run command.
                if (isRun)
                    break;
                BattleWindow.Close();

                if (CancelInput)
                {
                    if (i > 0)
                    {
                        InputCommands.RemoveAt(i - 1);
                        i--;
                    }
                }
                else
                {
                    InputCommands.Add(TempInputCommand);
                    BattleManager.Party[i].PreInputCommand = TempInputCommand;
                    i++;
                }
            }
            else if (CancelInput && i > 0)
            {
                InputCommands.RemoveAt(i - 1);
                i--;
            }
            else
            {
                InputCommands.Add(DummyInputCommand);
                i++;
            }
        }
        // The decide sound plays once after the last command, and only if at least one member gave
        // input.
        if (isPlaySound)
        {
            AudioManager.PlayDecideSE();
        }
        // Started rather than awaited, so this coroutine ends here and the turn continues on its
        // own.
        StartCoroutine(UpdateTurn(isSenseiPlayer, isSenseiMonster));
        yield return null;
    }
    /// <summary>
    /// Runs a turn in three parts. A pass in slot order runs Sensei-timed actions and the Pre steps
    /// of race, class and run commands. A pass in agility order runs everything else. Then come
    /// condition recovery, poison and the TimeStop countdown, and the next input phase starts.
    /// </summary>
    private IEnumerator UpdateTurn(bool isSenseiPlayer = false, bool isSenseiMonster = false)
    {
        turnNum++;
        // Logs a localized turn line with the turn number converted to full-width digits.
        systemMessageLog.Add(Localize.Get("LOG_MESSAGE01").Replace("{num}",StringWidthConverter.ConvertToFullWidth(turnNum.ToString())));
        BattleManager BattleManager = RPGSceneManager.BattleManager;
        bool wait = false;

        yield return new WaitForSeconds(0.3f / battleSpeed);
        ResetBuffTurn();

        int i = 0;
        if (isSenseiMonster == false)
            for (; i < RPGSceneManager.BattleManager.Party.Length; i++)
            {
                if (RPGSceneManager.BattleManager.Party[i] != null)
                {
                    var isMoving = TimeStop == 0 || BattleManager.Party[i].BattleParameter.IsActiveInTimeStop;
                    if (BattleManager.ActionEnable(BattleManager.Party[i].BattleParameter) & isMoving)

                    {
                        // Item has no case here, and race and class commands only run their Pre
                        // step, so each of those still acts in the agility pass.
                        switch (InputCommands[i].SelectedCommand)
                        {
                            case SelectedCommand.Attack:
                                if (RPGSceneManager.SkillManager.IsEnableFirstAttack(RPGSceneManager.BattleManager.Party[i].BattleParameter)
                                    || RPGSceneManager.BattleManager.Party[i].BattleParameter.IsSensei)
                                {
                                    yield return Attack(i, InputCommands[i].Target);
                                }
                                break;
                            case SelectedCommand.Magic:
                                if (RPGSceneManager.BattleManager.Party[i].BattleParameter.IsSenseiMagic)
                                {
                                    yield return Magic(i, InputCommands[i].Target, InputCommands[i].MagicClass, InputCommands[i].Number);
                                }
                                break;
                            case SelectedCommand.RaceCommand:
                                yield return PreRaceCommand(i, InputCommands[i].Target);
                                break;

                            case SelectedCommand.ClassCommand:
                                yield return PreClassCommand(i, InputCommands[i].Target);
                                break;
                            case SelectedCommand.Run:
                                yield return PreRun(i);
                                break;
                        }
                    }
                }
                // Checked after every slot, even one that did not act, so a decided battle ends
                // straight away.
                UpdateTargetMenu();
                CheckVictory();
                CheckLose();
                if (victory)
                {
                    StartCoroutine(Victory());
                    yield break;
                }
                if (lose)
                {
                    StartCoroutine(Lose());
                    yield break;
                }
            }
        // Enemies and present members each get a SortAgi value. Sorting by b.Agi − a.Agi puts the
        // highest first. List.Sort is not stable, so equal values have no fixed order.
        var agiList = new List<Sort>();
        for (i = 0; i < Encounter.Enemies.Count; i++)
        {
            agiList.Add(new Sort(false, BattleManager.SortAgi(Encounter.Enemies[i].Data), i));
        }
        for (i = 0; i < BattleManager.Party.Length; i++)
        {
            if (BattleManager.Party[i] != null)
            {
                agiList.Add(new Sort(true, BattleManager.SortAgi(BattleManager.Party[i].BattleParameter), i));
            }
        }

        agiList.Sort((a, b) => b.Agi - a.Agi);

        bool isKoudouMonster = false;
        for (i = 0; i < agiList.Count; i++)
        {
            // Party entries are skipped on an enemy-first turn, and enemy entries on a party-first
            // turn.
            if (agiList[i].Player && !isSenseiMonster)
            {
                if (BattleManager.Party[agiList[i].Number] == null)
                {
                    continue;
                }
                var isMoving = TimeStop == 0 || BattleManager.Party[agiList[i].Number].BattleParameter.IsActiveInTimeStop;
                if (BattleManager.ActionEnable(BattleManager.Party[agiList[i].Number].BattleParameter) & isMoving)
                {
                    switch (InputCommands[agiList[i].Number].SelectedCommand)
                    {
                        case SelectedCommand.Attack:
                            // These tests are the negation of the first pass, so each Attack or
                            // Magic runs in exactly one of the two passes.
                            if (!RPGSceneManager.SkillManager.IsEnableFirstAttack(RPGSceneManager.BattleManager.Party[agiList[i].Number].BattleParameter)
                                && !RPGSceneManager.BattleManager.Party[agiList[i].Number].BattleParameter.IsSensei)
                            {
                                yield return Attack(agiList[i].Number, InputCommands[agiList[i].Number].Target);
                            }
                            break;
                        case SelectedCommand.Magic:
                            if (!RPGSceneManager.BattleManager.Party[agiList[i].Number].BattleParameter.IsSenseiMagic)
                            {
                                yield return Magic(agiList[i].Number, InputCommands[agiList[i].Number].Target
                                    , InputCommands[agiList[i].Number].MagicClass, InputCommands[agiList[i].Number].Number);
                            }
                            break;
                        case SelectedCommand.RaceCommand:
                            yield return RaceCommand(agiList[i].Number, InputCommands[agiList[i].Number].Target);
                            break;
                        case SelectedCommand.ClassCommand:
                            yield return ClassCommand(agiList[i].Number, InputCommands[agiList[i].Number].Target);
                            break;
                        case SelectedCommand.Item:
                            yield return Item(agiList[i].Number, InputCommands[agiList[i].Number].Target, InputCommands[agiList[i].Number].Item);
                            break;
                        case SelectedCommand.Run:
                            yield return Run(agiList[i].Number, isSenseiPlayer);
                            break;
                    }
                    yield return new WaitForSeconds(0.1f / battleSpeed);
                }
            }
            else if (!agiList[i].Player && !isSenseiPlayer)
            {
                var isEnemyActionEnable = BattleManager.ActionEnable(Encounter.Enemies[agiList[i].Number].Data);
                // On an enemy-first turn, once one enemy has acted, each later enemy acts only
                // when Random.Range(0, 2) gives 0, a one-in-two chance.
                if (isSenseiMonster && isKoudouMonster)
                {
                    isEnemyActionEnable = isEnemyActionEnable && UnityEngine.Random.Range(0, 2) == 0;
                }
                // Enemies never act while TimeStop is above 0.
                if (isEnemyActionEnable && TimeStop == 0)
                {
                    // Picks one of the enemy's actions uniformly and passes its index in
                    // Encounter.Enemies, so the action list must not be empty.
                    int number = Random.Range(0, Encounter.Enemies[agiList[i].Number].Action.Count);
                    yield return Encounter.Enemies[agiList[i].Number].Action[number].Action(RPGSceneManager, agiList[i].Number);
                    isKoudouMonster = true;
                }
            }
            UpdateTargetMenu();
            CheckVictory();
            CheckLose();
            if (victory)
            {
                StartCoroutine(Victory());
                yield break;
            }
            if (lose)
            {
                StartCoroutine(Lose());
                yield break;
            }
        }
        yield return new WaitForSeconds(0.5f / battleSpeed);

        // Skipped during a time stop. Each turn a まひ character recovers when Random.Range(0, 8) <
        // 1 (1 in 8) and a ねむり character when < 3 (3 in 8), each with a message and an unscaled
        // 0.8 s wait.
        if (TimeStop == 0)
        {
            for (i = 0; i < BattleManager.Party.Length; i++)
            {
                if (BattleManager.Party[i] != null)
                {

                    switch (BattleManager.Party[i].BattleParameter.Condition)
                    {
                        case Condition.まひ:
                            if (Random.Range(0, 8) < 1)
                            {
                                BattleManager.Party[i].BattleParameter.Condition = Condition.ふつう;
                                string message = Localize.Get("BATTLE_MESSAGE_PARALYZE_RECOVER");
                                message = message.Replace("{name}", BattleManager.Party[i].CharaName);
                                SystemMessage = message;
                                yield return new WaitForSeconds(0.8f);
                                RefreshCondition();
                            }
                            break;
                        case Condition.ねむり:
                            if (Random.Range(0, 8) < 3)
                            {
                                BattleManager.Party[i].BattleParameter.Condition = Condition.ふつう;
                                string message = Localize.Get("BATTLE_MESSAGE_SLEEP_RECOVER");
                                message = message.Replace("{name}", BattleManager.Party[i].CharaName);
                                SystemMessage = message;
                                yield return new WaitForSeconds(0.8f);
                                RefreshCondition();
                            }
                            break;
                    }
                }
            }
            for (i = 0; i < Encounter.Enemies.Count; i++)
            {
                switch (Encounter.Enemies[i].Data.Condition)
                {
                    case Condition.まひ:
                        if (Random.Range(0, 8) < 1)
                        {
                            Encounter.Enemies[i].Data.Condition = Condition.ふつう;
                            string message = Localize.Get("BATTLE_MESSAGE_PARALYZE_RECOVER");
                            message = message.Replace("{name}", Encounter.Enemies[i].Name);
                            SystemMessage = message;
                            yield return new WaitForSeconds(0.8f);
                            RefreshCondition();
                        }
                        break;
                    case Condition.ねむり:
                        if (Random.Range(0, 8) < 3)
                        {
                            Encounter.Enemies[i].Data.Condition = Condition.ふつう;
                            string message = Localize.Get("BATTLE_MESSAGE_SLEEP_RECOVER");
                            message = message.Replace("{name}", Encounter.Enemies[i].Name); 

                            SystemMessage = message;
                            yield return new WaitForSeconds(0.8f);
                            RefreshCondition();
                        }
                        break;
                }
            }

            RefreshCondition();
            // Poison takes half of MaxHP rounded up from an enemy, for example (15 + 1) / 2 = 8.
            // From a member it takes an eighth rounded up, for example (30 + 7) / 8 = 4, which
            // PlayerDamage halves again to 2 in easy mode. The damage coroutines run side by side,
            // and wait marks that a pause is needed.
            for (i = 0; i < Encounter.Enemies.Count; i++)
            {
                if (Encounter.Enemies[i].Data.Condition == Condition.どく)
                {
                    wait = true;
                    StartCoroutine(EnemyDamage(i, (Encounter.Enemies[i].Data.MaxHP + 1) / 2));
                }
            }
            for (i = 0; i < BattleManager.Party.Length; i++)
            {
                if (BattleManager.Party[i] != null && BattleManager.Party[i].BattleParameter.Condition == Condition.どく)
                {
                    wait = true;
                    StartCoroutine(PlayerDamage(i, (BattleManager.Party[i].BattleParameter.MaxHP + 7) / 8));
                }
            }
        }

        if (wait)
        {
            yield return new WaitForSeconds(1.5f / battleSpeed);
            // Grants exp for enemies killed by poison and runs CheckVictory through EnemyDeadCo.
            yield return EnemyDead();
            if (victory)
            {
                StartCoroutine(Victory());
                yield break;
            }
            if (lose)
            {
                StartCoroutine(Lose());
                yield break;
            }
        }


        // At 1 the end of the time stop is announced. Decrementing to 0 makes the setter resume
        // the BGM and clear the IsActiveInTimeStop flags. At 0 the decrement gives −1, which the
        // setter stores as 0.
        if (TimeStop == 1)
        {
            TimeStop--;
            SystemMessage = "ときが　うごきだした！";
            yield return new WaitForSeconds(1.0f / battleSpeed);
        }
        else
        {
            TimeStop--;
        }
        // Starts the next input phase; the battle loops by each coroutine starting the next.
        StartCoroutine(UpdateWhenBattle());
        yield return null;
    }
    /// <summary>
    /// Exp is doubled in easy mode. After the exp message it waits for Decide to be held, then runs
    /// level-up, then the item drop unless IsRunEnemy is set, and closes the battle.
    /// </summary>
    IEnumerator Victory()
    {
        BattleImageController.PlayerVictory();

        MenuTarget.gameObject.SetActive(false);
        AudioManager.DestroyBgm();
        AudioManager.PlayME(VictoryME);
        int exp;
        if (GameManager.IsEasyMode)
        {
            exp = expGet * 2;
        }
        else
        {
            exp = expGet;
        }
        SystemMessage = "モンスターを　たおした！";
        yield return new WaitForSeconds(1.0f / battleSpeed);
        SystemMessage = StringWidthConverter.ConvertToFullWidth(exp.ToString()) + "ＥＸＰを　かくとく！";
        while (true)
        {
            if (playerInput.currentActionMap["Decide"].IsPressed())
            {
                yield return new WaitForSeconds(1.0f / battleSpeed);
                break;
            }
            yield return null;
        }
        yield return BattleLevelUpManager.LevelUpJudgeCo(exp);
        if (!IsRunEnemy)
        {
            yield return BattleTreasureManager.ItemDropCo(Encounter);
        }
        CloseBattle();
    }
    /// <summary>
    /// Waits for a fresh Decide press (triggered, not held). CloseBattle(true) then leaves the
    /// battle object active.
    /// </summary>
    IEnumerator Lose()
    {
        SystemMessage = "ぜんめつした";
        yield return new WaitForSeconds(1.0f / battleSpeed);
        AudioManager.DestroyBgm();
        yield return new WaitForSeconds(1.0f / battleSpeed);
        AudioManager.PlaySE(LoseME);
        yield return new WaitForSeconds(5.0f / battleSpeed);
        while (true)
        {
            if (playerInput.currentActionMap["Decide"].triggered)
            {
                break;
            }
            yield return null;
        }
        CloseBattle(true);
    }

    /// <summary>
    /// Runs whenever the object is deactivated, including through CloseBattle, so enemy images are
    /// removed at every close.
    /// </summary>
    void OnDisable()
    {
        EnemyImageController.DestroyEnemies();
    }

    /// <summary>
    /// Buffs are reset and ねむり is cleared from members; other conditions stay after the battle.
    /// Deactivating the object also stops the coroutines started on it, which ends any turn still
    /// running.
    /// </summary>
    public void CloseBattle(bool isActive = false)
    {
        SystemMessage = "";
        ResetBuffTurn();
        ResetBuffBattle();
        for (int i = 0; i < RPGSceneManager.BattleManager.Party.Length; i++)
        {
            if (RPGSceneManager.BattleManager.Party[i] != null)
                if (RPGSceneManager.BattleManager.Party[i].BattleParameter.Condition == Condition.ねむり)
                    RPGSceneManager.BattleManager.Party[i].BattleParameter.Condition = Condition.ふつう;
        }
        AudioManager.DestroyBgm();
        AudioManager.DestroySE();
        isEndBattle = true;
        gameObject.SetActive(isActive);
    }


    /// <summary>
    /// A のろい member announces the attack and then does nothing. A second swing happens only when
    /// the skill allows it and the first swing did not decide the battle.
    /// </summary>
    IEnumerator Attack(int party, int target)
    {
        var BattleManager = RPGSceneManager.BattleManager;
        var name = BattleManager.Party[party].charaName;
        SystemMessage = name + "の　こうげき！";
        if (BattleManager.Party[party].BattleParameter.Condition == Condition.のろい)
        {
            yield return new WaitForSeconds(0.8f / battleSpeed);
            SystemMessage = name + "は　のろわれていて　うごけない！";
            yield return new WaitForSeconds(0.8f / battleSpeed);
            yield break;
        }
        yield return AttackMotion(party, target);

        if (!victory 
            && !lose
            && RPGSceneManager.SkillManager.IsEnableDoubleAttack(BattleManager.Party[party].BattleParameter))
        {
            SystemMessage = "２かい　こうげき！";
            yield return AttackMotion(party, target);
        }
    }

    /// <summary>
    /// Scores each enemy in the run that shares the targeted name. し gives −999; otherwise a kill
    /// gives +100. ふつう adds 30, and otherwise being able to act adds 20. The highest score wins,
    /// and ties at 100 or more prefer more HP. A special hit multiplies damage by 1.5 truncated (7
    /// → 10). The chosen damage and hit are returned through the refs.
    /// </summary>
    public void TargetChangeAttack(int party, ref int targetNumber, ref int damage, ref int hit, ref bool isSpecial, bool isKouretsu)
    {
        var BattleManager = RPGSceneManager.BattleManager;

        int j;
        for (j = 0; Encounter.Enemies.Count > targetNumber + j + 1; j++)
        {
            if (Encounter.Enemies[targetNumber + j].Name != Encounter.Enemies[targetNumber + j + 1].Name)
                break;
        }
        j++;

        List<int> damages = new List<int>();
        List<int> hits = new List<int>();
        List<int> scores = new List<int>();
        isSpecial = false;
        for (int i = 0; i < j; ++i)
        {
            var enemyPos = targetNumber + i;
            damages.Add(0);
            // Hit count and damage are computed for every candidate, because the choice depends on
            // whether each one would die.
            hits.Add(BattleManager.HitToEnemy(BattleManager.Party[party].BattleParameter, Encounter.Enemies[enemyPos].Data));
            scores.Add(0);
            damages[i] = BattleManager.Damage(BattleManager.Party[party].BattleParameter, Encounter.Enemies[enemyPos].Data, hits[i], isKouretsu);

            if (BattleManager.EnemySpecialAttack(BattleManager.Party[party].BattleParameter, Encounter.Enemies[enemyPos]))
            {
                damages[i] = (int)(damages[i] * 1.5f);
                isSpecial = true;
            }
        }
        for (int i = 0; i < j; ++i)
        {
            var enemyPos = targetNumber + i;
            if (Encounter.Enemies[enemyPos].Data.Condition == Condition.し)
            {
                scores[i] -= 999;
            }
            else if (damages[i] >= Encounter.Enemies[enemyPos].Data.HP)
            {
                scores[i] += 100;
            }

            if (Encounter.Enemies[enemyPos].Data.Condition == Condition.ふつう)
            {
                scores[i] += 30;
            }
            else if (BattleManager.ActionEnable(Encounter.Enemies[enemyPos].Data))
            {
                scores[i] += 20;
            }
        }
        // Example: damage 12 against ふつう enemies with 10 and 15 HP scores 130 and 30, so the first
        // enemy is chosen.
        int maxIndex = 0;
        for (int i = 0; i < j; ++i)
        {
            if (scores[maxIndex] < scores[i])
            {
                maxIndex = i;
            }
            else if (scores[maxIndex] == scores[i] && scores[i] >= 100)
            {
                if (Encounter.Enemies[targetNumber + i].Data.HP > Encounter.Enemies[targetNumber + maxIndex].Data.HP)
                {
                    maxIndex = i;
                }
            }
        }
        targetNumber += maxIndex;
        damage = damages[maxIndex];
        hit = hits[maxIndex];
    }

    /// <summary>
    /// Resolves the group target to an enemy with TargetNumber, then refines it with
    /// TargetChangeAttack. Touteki weapons and bows count as Kouretsu for damage.
    /// </summary>
    IEnumerator AttackMotion(int party, int target)
    {
        var BattleManager = RPGSceneManager.BattleManager;
        int targetNumber = TargetNumber(target);
        int damage = 0, hit = 0;
        bool isSpecial = false;

        bool isKouretsu = BattleManager.Party[party].BattleParameter.SkillManager.IsEnableAttackFromKouretsu(BattleManager.Party[party].BattleParameter);

        if(BattleManager.Party[party].BattleParameter.AttackWeapon != null)
        {
            isKouretsu = isKouretsu || BattleManager.Party[party].BattleParameter.AttackWeapon.IsTouteki || BattleManager.Party[party].BattleParameter.AttackWeapon.WeaponKind == WeaponKind.Bow;
        }

        TargetChangeAttack(party, ref targetNumber, ref damage, ref hit, ref isSpecial, isKouretsu);

        bool isCritical = false;
        // One chance in 32 of a critical. Damage is recomputed with the target's defBuffTurn
        // lowered by one, then restored, and the hit plays with reverb and a flash.
        if (UnityEngine.Random.Range(0, 32) == 0)
        {
            Encounter.Enemies[targetNumber].Data.defBuffTurn--;
            damage = BattleManager.Damage(BattleManager.Party[party].BattleParameter, Encounter.Enemies[targetNumber].Data, hit, isKouretsu);
            if (BattleManager.EnemySpecialAttack(BattleManager.Party[party].BattleParameter, Encounter.Enemies[targetNumber]))
            {
                damage = (int)(damage * 1.5f);

            }
            isCritical = true;
            Encounter.Enemies[targetNumber].Data.defBuffTurn++;
        }

        BattleImageController.PlayAnime(party, "PlayerAttackZenshin");

        bool isTouteki = false;

        if (BattleManager.Party[party].BattleParameter.AttackWeapon != null)
        {
            if (BattleManager.Party[party].BattleParameter.AttackWeapon.IsTouteki
                || BattleManager.Party[party].BattleParameter.AttackWeapon.WeaponKind == WeaponKind.Bow)
            {
                isTouteki = true;
            }
        }

        yield return new WaitForSeconds(0.1f / battleSpeed);
        AudioClip audioClipAttack;
        if (BattleManager.Party[party].BattleParameter.AttackWeapon == null)
        {
            audioClipAttack = AttackSE;
        }
        else
        {
            audioClipAttack = BattleManager.Party[party].BattleParameter.AttackWeapon.AttackSE;
        }


        if (isCritical)
        {
            AudioManager.EnableReverb = true;
        }
        // Each hit plays the weapon sound. A Touteki or bow hit first shows the projectile effect.
        // The enemy hit animation starts once, on the first hit, with the total hit count.
        if (hit > 0)
        {
            bool isHitAnime = false;
            for (int i = 0; i < hit; i++)
            {
                if (isTouteki)
                {
                    toutekiController.ToutekiEffectOpen(party, targetNumber);
                    yield return new WaitForSeconds(0.09f / battleSpeed);
                }
                AudioManager.PlaySE(audioClipAttack);
                if (isCritical && i == 0)
                {
                    StartCoroutine(Flash(new Color(1.0f, 1.0f, 1.0f, 0.5f)));
                }
                if (i > 0)
                {
                    BattleImageController.PlayAnime(party, "PlayerAttackHit");
                }
                yield return new WaitForSeconds(0.03f / battleSpeed);
                if (isCritical && i == 0)
                {
                    StartCoroutine(Flash(new Color(1.0f, 1.0f, 1.0f, 0.5f)));
                }
                if (!isHitAnime)
                {
                    StartCoroutine(EnemyHit(targetNumber, hit));
                    isHitAnime = true;
                }
                if (!isTouteki)
                {
                    yield return new WaitForSeconds(0.09f / battleSpeed);
                }
                AudioManager.EnableReverb = false;
            }
            // A single hit gets an extra 0.2 s, so it does not end faster than the recoil of
            // multi-hit attacks.
            if (hit == 1)
            {
                yield return new WaitForSeconds(0.2f / battleSpeed);
            }
            BattleImageController.PlayAnime(party, "PlayerAttackKoutai");
            yield return new WaitForSeconds(0.3f / battleSpeed);
            EnemyImageController.PlayAnime(targetNumber, "EnemyHitKoutai");
            yield return new WaitForSeconds(0.2f / battleSpeed);
        }
        else
        {
            AudioManager.EnableReverb = false;
            AudioManager.PlaySE(MissSE);
            yield return new WaitForSeconds(0.3f / battleSpeed);
            BattleImageController.PlayAnime(party, "PlayerAttackKoutai");
            yield return new WaitForSeconds(0.3f / battleSpeed);
        }
        // Set back to black after the critical flashes.
        RPGSceneManager.BattleSystem.BackgroundColor = Color.black;
        AudioManager.EnableReverb = false;
        if (hit != 0)
        {
            if (isCritical)
            {
                SystemMessage = Localize.Get("BATTLE_PARTY_ACTION16");
                yield return new WaitForSeconds(1.0f / battleSpeed);
            }
            yield return EnemyDamage(targetNumber, damage, isSpecial);
            // After the damage, a Kubikiri member may apply し to an enemy that is still alive;
            // success sets its HP to 0, and EnemyDead below removes it.
            if (RPGSceneManager.SkillManager.IsEnableKubikiri(BattleManager.Party[party].BattleParameter))
            {
                if (!Encounter.Enemies[targetNumber].Data.Dead)
                {
                    if (BattleManager.StatusAttack(BattleManager.Party[party].BattleParameter, Encounter.Enemies[targetNumber].Data, Condition.し))
                    {
                        Encounter.Enemies[targetNumber].Data.HP = 0;
                        SystemMessage = Localize.Get("BATTLE_PARTY_ACTION17").Replace("{enemy}" ,Encounter.Enemies[targetNumber].Name);
                        yield return new WaitForSeconds(0.8f / battleSpeed);
                    }
                }
            }
            // A weapon with a condition other than ふつう may inflict it on an enemy that is still
            // alive. On success, its effect spawns at the enemy's position under
            // EnemyImageController, with animation speed matched to battleSpeed.
            if (BattleManager.Party[party].BattleParameter.AttackWeapon != null)
            {
                var condition = BattleManager.Party[party].BattleParameter.AttackWeapon.ConditionAttack;
                if (condition != Condition.ふつう)
                {
                    if (!Encounter.Enemies[targetNumber].Data.Dead)
                    {
                        if (BattleManager.StatusAttack(BattleManager.Party[party].BattleParameter, Encounter.Enemies[targetNumber].Data, condition))
                        {
                            var AttackEffect = Instantiate(BattleManager.Party[party].BattleParameter.AttackWeapon.BattleEffect, Encounter.EnemiesPosition[targetNumber], Quaternion.identity, EnemyImageController.transform);
                            AttackEffect.gameObject.transform.localPosition = Encounter.EnemiesPosition[targetNumber];
                            AttackEffect.GetComponent<Animator>().SetFloat("speed", battleSpeed);
                            yield return new WaitForSeconds(1.0f / battleSpeed);
                            string message = BattleManager.Party[party].BattleParameter.AttackWeapon.BattleMessage.Replace("{name}", Encounter.Enemies[targetNumber].Name);
                            SystemMessage = message;
                            yield return new WaitForSeconds(1.0f / battleSpeed);
                            Encounter.Enemies[targetNumber].Data.Condition = condition;
                            RefreshCondition();
                        }
                    }
                }
            }
        }
        else
        {
            yield return EnemyMiss(targetNumber);
        }
        // Grants exp and plays the death sound for every enemy newly dead from this attack.
        yield return EnemyDead();
        yield return null;
    }

    /// <summary>
    /// Optional sound, then two flashes 0.5 s apart, about 1.6 s / battleSpeed in all. Each flash
    /// itself lasts a fixed 0.2 s.
    /// </summary>
    public IEnumerator MagicFlash(Color color, bool isPlayingSE = true)
    {
        if (isPlayingSE)
        {
            AudioManager.PlaySE(MagicSE);
        }
        yield return new WaitForSeconds(0.3f / battleSpeed);
        for (int i = 0; i < 2; i++)
        {
            StartCoroutine(Flash(color));
            yield return new WaitForSeconds(0.5f / battleSpeed);
        }
        yield return new WaitForSeconds(0.3f / battleSpeed);
    }
    private IEnumerator Flash(Color color)
    {
        RPGSceneManager.BattleSystem.BackgroundColor = color;
        yield return new WaitForSeconds(0.2f);
        RPGSceneManager.BattleSystem.BackgroundColor = Color.black;
    }

    /// <summary>
    /// number / 3 picks the MP slot, three spells per level, so spell 7 uses MP[2]. のろい and ちんもく
    /// stop the spell before the MP check. MP is spent only after the flash, just before the
    /// spell's BattleAction. An unknown class uses the mage list.
    /// </summary>
    IEnumerator Magic(int party, int target, MagicClass magicClass, int number)
    {
        var BattleManager = RPGSceneManager.BattleManager;
        var MagicManager = RPGSceneManager.MagicManager;
        int magicLevel = number / 3;
        Magic[] listMagic = MagicManager.MageMagic;
        switch (magicClass)
        {
            case MagicClass.Mage:
                listMagic = MagicManager.MageMagic;
                break;
            case MagicClass.Priest:
                listMagic = MagicManager.PriestMagic;
                break;
            case MagicClass.Hero:
                listMagic = MagicManager.HeroMagic;
                break;
            default:
                listMagic = MagicManager.MageMagic;
                break;
        }


        var CharaName = BattleManager.Party[party].charaName;

        SystemMessage = CharaName + "は　" + listMagic[number].Name + "を　となえた！";
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerMagic");
        if (BattleManager.Party[party].BattleParameter.Condition == Condition.のろい)
        {
            yield return new WaitForSeconds(1.0f / battleSpeed);
            SystemMessage = "のろいで　じゅもんが　はつどうしない！";
            yield return new WaitForSeconds(1.0f / battleSpeed);
            yield break;
        }
        if (BattleManager.Party[party].BattleParameter.Condition == Condition.ちんもく)
        {
            yield return new WaitForSeconds(1.0f / battleSpeed);
            SystemMessage = Localize.Get("BATTLE_MAGIC_SILENCE");
            yield return new WaitForSeconds(1.0f / battleSpeed);
            yield break;
        }
        if (BattleManager.Party[party].BattleParameter.MP[magicLevel] <= 0)
        {
            yield return new WaitForSeconds(1.0f / battleSpeed);
            SystemMessage = Localize.Get("BATTLE_MAGIC_NO_MP");
            yield return new WaitForSeconds(1.0f / battleSpeed);
            yield break;
        }

        yield return MagicFlash(listMagic[number].Color);
        BattleManager.Party[party].BattleParameter.MP[magicLevel]--;
        yield return listMagic[number].BattleAction(RPGSceneManager, party, target);


        yield return null;
    }

    /// <summary>
    /// Plays the hit animation with the hit count and waits; a hit count of 0 shows nothing.
    /// </summary>
    public IEnumerator EnemyHit(int targetNumber, int hit)
    {
        if (hit != 0)
        {
            EnemyImageController.PlayHit(targetNumber, hit);
            yield return new WaitForSeconds(0.7f / battleSpeed);
        }
        yield return null;
    }
    public IEnumerator EnemyMiss(int targetNumber, bool isGuard = false)
    {
        EnemyImageController.PlayMiss(targetNumber, isGuard);
        yield return new WaitForSeconds(1.5f / battleSpeed);
    }

    /// <summary>
    /// Shows the number and lowers HP at once. Death is handled later by EnemyDead, not here.
    /// </summary>
    public IEnumerator EnemyDamage(int targetNumber, int damage, bool isWeak = false)
    {
        EnemyImageController.PlayDamage(targetNumber, damage, isWeak);
        Encounter.Enemies[targetNumber].Data.HP -= damage;

        yield return new WaitForSeconds(1.5f / battleSpeed);
        yield return null;
    }
    /// <summary>
    /// Raises HP at once and shows the number 0.3 s later.
    /// </summary>
    public IEnumerator EnemyRecover(int targetNumber, int recover)
    {
        Encounter.Enemies[targetNumber].Data.HP += recover;

        yield return new WaitForSeconds(0.3f / battleSpeed);
        EnemyImageController.PlayRecover(targetNumber, recover);
        yield return new WaitForSeconds(1.5f / battleSpeed);
        yield return null;
    }
    /// <summary>
    /// Only dead enemies whose image entry is still active are handled, and each one handled adds
    /// its Exp when isGetExp is true. The death sound plays once however many die, and only then
    /// are victory checked and a pause taken.
    /// </summary>
    IEnumerator EnemyDeadCo(bool isGetExp)
    {
        int i;
        bool isPlaySound = false;
        for (i = 0; i < Encounter.Enemies.Count; i++)
        {
            if (Encounter.Enemies[i].Data.Dead && EnemyImageController.EnemyImagesList[i].active)
            {
                if (isGetExp)
                {
                    expGet += Encounter.Enemies[i].Data.Exp;
                }
                EnemyImageController.DeathEnemy(i);
                if (!isPlaySound)
                {
                    AudioManager.PlaySE(EnemyDeadSE);
                    isPlaySound = true;
                }
            }
        }
        if (isPlaySound)
        {
            CheckVictory();
            yield return new WaitForSeconds(0.66f / battleSpeed);
        }
        yield return null;
    }
    public IEnumerator EnemyDead()
    {
        yield return EnemyDeadCo(true);
    }
    public IEnumerator EnemyDeadNoExp()
    {
        yield return EnemyDeadCo(false);
    }
    /// <summary>
    /// Same pass as EnemyDeadCo, but it hides the images and grants no exp.
    /// </summary>
    public IEnumerator EnemyHide()
    {
        int i;
        bool isHidden = false;
        for (i = 0; i < Encounter.Enemies.Count; i++)
        {
            if (Encounter.Enemies[i].Data.Dead && EnemyImageController.EnemyImagesList[i].active)
            {

                EnemyImageController.HideEnemy(i);
                if (!isHidden)
                {
                    isHidden = true;
                }
            }
        }
        if (isHidden)
        {
            CheckVictory();
            yield return new WaitForSeconds(0.66f / battleSpeed);
        }
        yield return null;
    }

    /// <summary>
    /// Plays the enemy attack sound and the hit animation; a hit count of 0 shows nothing.
    /// </summary>
    public IEnumerator PlayerHit(int party, int hit)
    {
        if (hit != 0)
        {
            AudioManager.PlaySE(EnemyAttackSE);
            BattleImageController.PlayHit(party, hit);
            yield return new WaitForSeconds(0.1f / battleSpeed);
        }
        yield return null;
    }
    public IEnumerator PlayerMiss(int party, bool isGuard = false)
    {
        BattleImageController.PlayMiss(party, isGuard);
        yield return new WaitForSeconds(1.5f / battleSpeed);
    }
    /// <summary>
    /// Easy mode halves damage rounded up, (1 + 7) / 2 = 4, so 1 stays 1. HP and the status window
    /// update before the animation, and a death then runs PlayerDead, which runs CheckLose.
    /// </summary>
    public IEnumerator PlayerDamage(int party, int damage, bool isResist = false)
    {
        if (GameManager.IsEasyMode)
        {
            damage = (1 + damage) / 2;
        }

        RPGSceneManager.BattleManager.Party[party].BattleParameter.HP -= damage;
        RefreshBattleStatusWindow();

        yield return new WaitForSeconds(0.3f / battleSpeed);
        BattleImageController.PlayDamage(party, damage, isResist);
        yield return new WaitForSeconds(1.5f / battleSpeed);

        if (RPGSceneManager.BattleManager.Party[party].BattleParameter.Dead)
        {
            yield return PlayerDead();
        }
        yield return null;
    }
    public IEnumerator PlayerRecover(int party, int recover)
    {
        RPGSceneManager.BattleManager.Party[party].BattleParameter.HP += recover;

        RefreshBattleStatusWindow();

        yield return new WaitForSeconds(0.3f / battleSpeed);
        BattleImageController.PlayRecover(party, recover);
        yield return new WaitForSeconds(1.5f / battleSpeed);
        yield return null;
    }
    public IEnumerator PlayerDead()
    {
        BattleImageController.SetCondition();
        yield return null;
        CheckLose();
    }

    /// <summary>
    /// Starts player damage, starts enemy damage 0.3 s later, then waits for both to finish. A zero
    /// amount skips that side.
    /// </summary>
    public IEnumerator PlayerAndEnemyDamage(int party, int pDamage, int target, int eDamage)
    {

        Coroutine playerCoroutine = null, enemyCoroutine = null;
        bool waitPlayer = false, waitEnemy = false;

        if (pDamage != 0)
        {
            waitPlayer = true;
            playerCoroutine = StartCoroutine(PlayerDamage(party, pDamage));
            yield return new WaitForSeconds(0.3f / battleSpeed);
        }
        if (eDamage != 0)
        {
            waitEnemy = true;
            enemyCoroutine = StartCoroutine(EnemyDamage(target, eDamage));
        }
        if (waitPlayer)
        {
            yield return playerCoroutine;
        }
        if (waitEnemy)
        {
            yield return enemyCoroutine;
        }
    }
    //呪い、毒、麻痺等が付与されたとき
    public void RefreshCondition()
    {
        BattleImageController.SetCondition();
        EnemyImageController.SetCondition();
        RefreshBattleStatusWindow();
    }
    /// <summary>
    /// True when every enemy is dead; an empty enemy list also counts as victory.
    /// </summary>
    private void CheckVictory()
    {
        bool isVictory = true;
        foreach (Enemy enemy in Encounter.Enemies)
        {
            isVictory &= enemy.Data.Dead;
        }
        victory = isVictory;
    }
    /// <summary>
    /// Empty slots are ignored. Lose is true when every present member is dead, and also when no
    /// member is present.
    /// </summary>
    private void CheckLose()
    {
        bool isLose = true;
        foreach (BattlePlayer player in RPGSceneManager.BattleManager.Party)
        {
            if (player != null)
                isLose &= player.BattleParameter.Dead;
        }
        lose = isLose;
    }


    /// <summary>
    /// The Pre variants run in the slot-order pass of UpdateTurn and the full actions in the
    /// agility pass.
    /// </summary>
    IEnumerator PreRaceCommand(int party, int target)
    {
        yield return RPGSceneManager.BattleManager.Party[party].BattleParameter.RaceCommand.PreBattleAction(RPGSceneManager, party, target);
    }
    IEnumerator PreClassCommand(int party, int target)
    {
        yield return RPGSceneManager.BattleManager.Party[party].BattleParameter.ClassCommand.PreBattleAction(RPGSceneManager, party, target);
    }

    IEnumerator RaceCommand(int party, int target)
    {
        yield return RPGSceneManager.BattleManager.Party[party].BattleParameter.RaceCommand.BattleAction(RPGSceneManager, party, target);
    }
    IEnumerator ClassCommand(int party, int target)
    {
        yield return RPGSceneManager.BattleManager.Party[party].BattleParameter.ClassCommand.BattleAction(RPGSceneManager, party, target);
    }

    /// <summary>
    /// Only an Item-kind item with a battle magic works. It is removed from BattleManager.Items
    /// before its effect runs; any other item shows a message and stays.
    /// </summary>
    IEnumerator Item(int party, int target, Item item)
    {
        var BattleManager = RPGSceneManager.BattleManager;

        var CharaName = BattleManager.Party[party].charaName;
        SystemMessage = CharaName + "は　" + item.NameItem + "を　つかった！";
        RPGSceneManager.BattleSystem.BattleImageController.PlayAnime(party, "PlayerMagic");

        if (item.ItemKind == ItemKind.Item && item.Magic != null && item.Magic.Battle)
        {
            yield return MagicFlash(item.Magic.Color, false);
            BattleManager.Items.Remove(item);
            yield return item.Magic.BattleAction(RPGSceneManager, party, target);
        }
        else
        {
            yield return new WaitForSeconds(1.2f / battleSpeed);
            SystemMessage = "しかし　なにも　おこらなかった！";
            yield return new WaitForSeconds(1.2f / battleSpeed);
        }
    }

    /// <summary>
    /// Does nothing beyond waiting one frame; Run in the agility pass does the escape.
    /// </summary>
    IEnumerator PreRun(int party)
    {
        yield return null;
    }
    /// <summary>
    /// runRate is Level + AGI + LUC minus twice LevelEnemies, plus 10 with the skill, and it must
    /// reach Random.Range(0, 20), a roll from 0 to 19. Example: 5 + 8 + 4 − 20 = −3 never escapes,
    /// but with the skill 7 escapes on 8 rolls in 20. A Sensei turn always escapes.
    /// </summary>
    IEnumerator Run(int party, bool isSensei = false)
    {
        var BattleManager = RPGSceneManager.BattleManager;
        var parameter = BattleManager.Party[party].BattleParameter;

        var charaName = BattleManager.Party[party].charaName;


        int runRate = parameter.Level + parameter.AGI + parameter.LUC - Encounter.LevelEnemies - Encounter.LevelEnemies;

        if (RPGSceneManager.SkillManager.IsUpRunRate(parameter))
        {
            runRate += 10;
        }

        if (runRate >= Random.Range(0, 20) || isSensei)
        {
            if (BattleManager.NumberPartyMember == 1)
            {
                SystemMessage = charaName + "は　うまくにげきった！";
            }
            else
            {
                SystemMessage = charaName + "たちは　うまくにげきった！";
            }
            IsRun = true;
            AudioManager.PlaySE(RunSE);
            BattleImageController.PlayerRun();
            yield return new WaitForSeconds(3.0f / battleSpeed);
            // Closes straight away, skipping the victory flow.
            CloseBattle();
        }
        else
        {
            SystemMessage = charaName + "は　にげようとした！";
            yield return new WaitForSeconds(0.8f / battleSpeed);
            SystemMessage = "しかし　うまくいかなかった…";
            yield return new WaitForSeconds(0.8f / battleSpeed);
        }
    }

    /// <summary>
    /// Shakes backObj 4 units up and down ten times, each cycle taking 0.1 s / battleSpeed, and
    /// then puts it back at zero.
    /// </summary>
    public void Quake()
    {
        StartCoroutine(QuakeCo());
    }
    IEnumerator QuakeCo()
    {

        for (int i = 0; i < 10; i++)
        {
            backObj.localPosition = Vector2.up * 4;
            yield return new WaitForSeconds(0.05f / battleSpeed);
            backObj.localPosition = Vector2.down * 4;
            yield return new WaitForSeconds(0.05f / battleSpeed);
        }
        backObj.localPosition = Vector2.zero;
    }
    private void Update()
    {
    }
}
