/*
 * Drives the main game scene as one endless coroutine. It first waits for the load menu, then
 * alternates between a town phase and a dungeon phase. In the dungeon it polls the PlayerInput
 * action map once per frame and yields to each triggered action's coroutine, so actions run one
 * after another rather than overlapping. Other scripts steer the loop through shared state.
 * InDungeon, changed by SaveManager.LoadDataAll and Zenmetsu, chooses the phase. endMenuCoroutine,
 * set through EndMenuCoroutine, runs once after the main menu closes. MashCancelCo and
 * isEnableSkillKey stop a cancel press still held from a closed menu from opening the shortcut
 * menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static BattlePlayer;
using UnityEngine.InputSystem;

public class RPGSceneManager : MonoBehaviour
{
    /// <summary>
    /// Action names looked up by string in the current action map; they must match the actions
    /// defined in the input asset.
    /// </summary>
    public static readonly string INPUT_MOVE = "Move";
    public static readonly string INPUT_DECIDE = "Decide";
    public static readonly string INPUT_CANCEL = "Cancel";
    public static readonly string INPUT_MENU = "Menu";
    public static readonly string INPUT_LOOK = "Look";
    public static readonly string INPUT_LEFT = "Left";
    public static readonly string INPUT_RIGHT = "Right";
    public EventFlag EventFlag;
    public Player Player;
    public MapManager MapManager;
    public MapChange MapChange;
    public MessageWindow MessageWindow;
    public MessageBox MessageBox;
    public MainMenu MainMenu;
    public BattleSystem BattleSystem;
    public SubMenu SubMenu;
    public PresetCharacters PresetCharacters;
    public NameSetting NameSetting;
    public MonsterIndex MonsterIndex;
    public Town Town;
    public BattleManager BattleManager;
    public MagicManager MagicManager;
    public PlayerImageManager PlayerImageManager;
    public SkillManager SkillManager;
    [SerializeField] private LoadMenu LoadMenu;
    public Map ActiveMap => MapManager.ActiveMap;
    public DungeonMap DungeonMap;
    public Flash Flash;
    public ShortCutCommand ShortCutCommand;
    public MonsterIndexPage MonsterIndexPage;

    [SerializeField] private GameObject easyModeObj;
    public CharaMake CharaMake => Town.Guild.CharaMake;
    /// <summary>
    /// Last resolved move and last quantized input, kept between frames so InputAxis can decide
    /// which axis wins when both are pressed.
    /// </summary>
    private Vector3Int oldMove;
    private Vector3Int oldInputXY;
    [SerializeField] private PlayerInput playerInput;
    public PlayerInput PlayerInput => playerInput;

    public bool InDungeon;
    public bool IsMovableNPC;
    /// <summary>
    /// Enables or disables the PlayerInput component itself; every poll in the dungeon loop checks
    /// this first.
    /// </summary>
    public bool IsInputEnable
    {
        get { return playerInput.enabled; }
        set { playerInput.enabled = value; }
    }
    [SerializeField] private AudioClip returnME;

    /// <summary>
    /// Write-only hook: the coroutine set here is yielded once after the main menu closes, then
    /// replaced by DummyCoroutine.
    /// </summary>
    public IEnumerator EndMenuCoroutine { set { endMenuCoroutine = value; } }
    IEnumerator endMenuCoroutine;
    public string TopCharacterName => SubMenu.TopCharacter.CharaName;
    public int TopCharacterNum => SubMenu.PartyNum;


    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(RPGSceneCoroutine());
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Disables input for the given number of seconds. Overlapping calls each re-enable input when
    /// their own timer ends, so input returns at the earliest end. Example: a 1-second call and a
    /// 3-second call together give about 1 second.
    /// </summary>
    public void InputDisable(float time)
    {
        StartCoroutine(InputDisableCo(time));
    }
    IEnumerator InputDisableCo(float time)
    {
        playerInput.enabled = false;
        yield return new WaitForSeconds(time);
        playerInput.enabled = true;
    }

    private void InitializeScene()
    {
        // Runs after the load menu, so the easy-mode object reflects either the loaded save or the
        // new-game choice.
        easyModeObj.SetActive(GameManager.IsEasyMode);
    }

    IEnumerator RPGSceneCoroutine()
    {
        // Default queued coroutine: if no menu item queues anything, closing the main menu just
        // plays the cancel sound.
        endMenuCoroutine = DummyCoroutine();
        // Blocks until a save is loaded or a new game begins, because OpenLoadMenu loops until
        // CloseLoadMenu runs.
        yield return LoadMenu.OpenLoadMenu();

        InitializeScene();

        while (true)
        {
            // If a loaded save was inside the dungeon, InDungeon is already true, so the town
            // phase is skipped and play resumes directly in the dungeon.
            if (!InDungeon)
            {
                // The town phase resets the player's start position and floor 1, waits for the
                // town to finish, enters the dungeon, and only then closes the town menu.
                Player.SetStartPos();
                MapManager.Floor = 1;
                yield return Town.InTownCo();
                yield return EnterInDungeon();
                Town.TownMenu.Close();
            }

            SubMenu.InitSubMenu();
            BattleManager.SetExpPlayer();

            // ダンジョン画面中
            while (InDungeon)
            {
                // Movement is processed every frame before any action check, so walking and the
                // actions below share one frame.
                if (IsInputEnable)
                {
                    InputAxis();
                }

                // NPCs are marked unmovable while this frame's actions run, and marked movable
                // again just before the frame's final yield.
                IsMovableNPC = false;
                //　メニュー呪文
                if (IsInputEnable
                  && playerInput.currentActionMap[INPUT_MENU].triggered
                  && !Player.IsMoving)
                {
                    // NPC positions are updated before the menu opens, then sub-menu state is
                    // reset after it closes.
                    MapManager.UpdatePosNPC();
                    yield return MainMenu.OpenMenuCo();
                    SubMenu.ResetSubMenu();
                    // Runs whatever coroutine a menu item queued through EndMenuCoroutine, then
                    // resets to the default so it runs only once.
                    yield return endMenuCoroutine;
                    endMenuCoroutine = DummyCoroutine();
                    // After the menu closes, the shortcut key stays disabled until cancel has been
                    // released for a while. This keeps a cancel used to close the menu from
                    // opening the shortcut menu.
                    StartCoroutine(MashCancelCo());
                    // Waits one more frame before the remaining action checks run.
                    yield return null;
                }

                //　決定呪文
                if (IsInputEnable
                  && playerInput.currentActionMap[INPUT_DECIDE].triggered
                  && !Player.IsMoving)
                {
                    yield return MapManager.InspectFront(Player);
                }

                // Reset every frame; they track a single cancel press from trigger to release.
                bool isUseSkill = false;
                float timePushCancel = 0f;
                //　キャンセル長押し短縮アクションメニュー
                if (IsInputEnable
                  && playerInput.currentActionMap[INPUT_CANCEL].triggered
                  && !Player.IsMoving
                  && isEnableSkillKey)
                {

                    isUseSkill = true;
                    StartCoroutine(ShortCutCommand.OpenCo());
                }

                // キャンセルを押し始めてから0.25秒ならスキル発動，それ以上なら表示のみ
                while (IsInputEnable
                  && playerInput.currentActionMap[INPUT_CANCEL].IsPressed()
                  && !Player.IsMoving
                  && isEnableSkillKey)
                {
                    Vector2 inputXY = playerInput.currentActionMap[INPUT_MOVE].ReadValue<Vector2>();
                    if (inputXY.x > 0.4f)
                    {
                        yield return ShortCutCommand.InputUseCommandCo();
                        isUseSkill = false;
                        break;
                    }
                    else if (inputXY.x < -0.4f)
                    {
                        yield return ShortCutCommand.InputLightCo();
                        isUseSkill = false;
                        break;
                    }
                    else if (inputXY.y > 0.4f)
                    {
                        yield return ShortCutCommand.InputMappingCo();
                        isUseSkill = false;
                        break;
                    }
                    else if (inputXY.y < -0.4f)
                    {
                        yield return ShortCutCommand.InputSetCommandCo();
                        isUseSkill = false;
                        break;
                    }
                    yield return null;
                    timePushCancel += Time.deltaTime;
                };

                // Example: cancel released after 0.2 s with no direction runs the field action of
                // the selected member's race or class command. Held for 0.5 s, it only showed the
                // shortcut display.
                if (isUseSkill && timePushCancel < 0.25f)
                {
                    if (SubMenu.IsSelectedRaceSkill)
                    {
                        yield return SubMenu.BattlePlayer.BattleParameter.RaceCommand.FieldAction(this, SubMenu.PartyNum);
                    }
                    else
                    {
                       yield return SubMenu.BattlePlayer.BattleParameter.ClassCommand.FieldAction(this, SubMenu.PartyNum);
                    }
                }
                isUseSkill = false;

                // Map表示呪文
                if (IsInputEnable
                  && playerInput.currentActionMap[INPUT_LOOK].triggered
                  && !Player.IsMoving)
                {
                    yield return DungeonMap.OpenMap(MapManager, false);
                }

                // 右向き　サブメニュー
                if (IsInputEnable
                  && playerInput.currentActionMap[INPUT_RIGHT].triggered
                  && !Player.IsMoving)
                {
                    // Right moves the sub-menu cursor forward (true) and left moves it back
                    // (false).
                    yield return SubMenu.CursorMove(true);
                }
                // 左向き　サブメニュー
                if (IsInputEnable
                  && playerInput.currentActionMap[INPUT_LEFT].triggered
                  && !Player.IsMoving)
                {
                    yield return SubMenu.CursorMove(false);
                }

                IsMovableNPC = true;
                yield return null;
            }
            // Reached once InDungeon turns false, for example after Zenmetsu. After ExitDungeon
            // the outer loop runs the town phase again.
            yield return ExitDungeon();
        }
    }

    /// <summary>
    /// Plays the cancel sound and ends at once; it is the default value of endMenuCoroutine.
    /// </summary>
    IEnumerator DummyCoroutine()
    {
        AudioManager.PlayCancelSE();
        yield break;
    }

    private bool isEnableSkillKey = true;
    /// <summary>
    /// Keeps isEnableSkillKey false until cancel has gone unpressed for more than 0.4 s in a row,
    /// since any press resets the timer. Example: release, press again at 0.3 s, and the count
    /// restarts from 0. If input is disabled the loop ends immediately and the key is re-enabled.
    /// </summary>
    IEnumerator MashCancelCo()
    {
        isEnableSkillKey = false;
        float timeNotCancel = 0f;
        while (IsInputEnable)
        {
            if (playerInput.currentActionMap[INPUT_CANCEL].IsPressed())
            {
                timeNotCancel = 0;
            }
            else
            {
                timeNotCancel += Time.deltaTime;
            }
            if (timeNotCancel > 0.4f) break;
            yield return null;
        }
        isEnableSkillKey = true;
    }

    /// <summary>
    /// Quantizes each stick axis to -1, 0 or 1 with a 0.4 dead zone. Movement stays to one axis at
    /// a time. When both axes are pressed and any axis was already pressed last frame, the previous
    /// move is kept. When the previous input was neutral, the x axis wins. Example: holding up
    /// (0,1) then adding right gives (1,1), and the move stays (0,1). Going from neutral straight
    /// to (1,1) moves (1,0).
    /// </summary>
    private void InputAxis()
    {
        Vector3Int moveInt = new Vector3Int(0, 0, 0);
        Vector3Int newMove = new Vector3Int(0, 0, 0);
        Vector2 inputXY = playerInput.currentActionMap[INPUT_MOVE].ReadValue<Vector2>();
        if (inputXY.x > 0.4)
        {
            moveInt.x = 1;
        }
        else if (inputXY.x < -0.4)
        {
            moveInt.x = -1;
        }
        else
        {
            moveInt.x = 0;
        }
        if (inputXY.y > 0.4)
        {
            moveInt.y = 1;
        }
        else if (inputXY.y < -0.4)
        {
            moveInt.y = -1;
        }
        else
        {
            moveInt.y = 0;
        }

        // 数値入力
        if (moveInt.x * moveInt.y != 0)
        {
            // 過去にxy入力あり
            if (oldInputXY.x * oldInputXY.y != 0)
            {
                newMove = oldMove;
            }
            // 過去ににxかy入力あり
            // もしくは0
            else if (oldInputXY.x + oldInputXY.y != 0)
            {
                newMove = oldMove;
            }
            else if (oldInputXY.x + oldInputXY.y == 0)
            {
                newMove = new Vector3Int(moveInt.x, 0, 0);
            }
        }
        else
        {
            newMove = moveInt;
        }

        // Called every frame, even with a zero vector, and the results are stored for the next
        // frame's comparison.
        Player.MovePlayer(newMove);
        oldMove = newMove;
        oldInputXY = moveInt;
    }

    /// <summary>
    /// ダンジョンシーン
    /// </summary>
    /// <returns></returns>
    public IEnumerator EnterInDungeon()
    {
        // InDungeon is set only after the map change has finished, and then the player is placed
        // on the start map.
        AudioManager.DestroyBgm();
        yield return MapChange.ChangeMapCo("ミカヅキの塔 1F", "", 0, null);
        InDungeon = true;
        MapManager.SetStartMap(Player);
    }

    /// <summary>
    /// タウンシーン
    /// </summary>
    /// <returns></returns>
    public IEnumerator ExitDungeon()
    {
        AudioManager.DestroyBgm();
        // BattleManager.ReturnTown supplies the BGM name used for the map change back to town.
        string bgmName = BattleManager.ReturnTown();
        yield return MapChange.ChangeMapCo("", bgmName, 4, returnME);
        BattleSystem.gameObject.SetActive(false);
        InDungeon = false;
    }

    public void SetPlayer(Vector3Int pos)
    {
        Player.SetPosition(pos);
    }

    /// <summary>
    /// Sets HP to 0 for every non-null party member not already dead. It then queues the wipe-out
    /// message as the post-menu coroutine, closes the main menu, and clears InDungeon, so the
    /// dungeon loop exits when it next checks the flag.
    /// </summary>
    public void Zenmetsu()
    {
        for (int i = 0; i < BattleManager.Party.Length; i++)
        {
            if (BattleManager.Party[i] != null)
            {
                if (!BattleManager.Party[i].BattleParameter.Dead)
                {
                    BattleManager.Party[i].BattleParameter.HP = 0;
                }
            }
        }
        endMenuCoroutine = MessageWindow.ShowMessage("ぜんめつした", null, true, false);

        MainMenu.Close();
        InDungeon = false;
    }
}
