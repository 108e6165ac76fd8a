/*
 * Tests three game rules against scene parts built by hand rather than a started game: a shortcut
 * with no stored command, the poison trap's choice of member, and which items act in battle. The
 * constructor makes a sleeping RPGSceneManager, a BattleManager and a live message window whose
 * shown label is kept in shownText. Each test then wires only the parts its routine needs and runs
 * the routine through RunPressingDecide. That helper steps frames, presses Decide whenever a page
 * is up, and returns the distinct pages so tests can compare messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using static SceneKit;
using static TestKit;

/// <summary>
/// Jobs that rest on the joined names: the healthy condition, plain items in battle and messages
/// shown as given (the save folder shared by the config and the save slots is in PlayerTests).
/// </summary>
public class RulesTests : GameTest
{
    readonly RPGSceneManager manager;
    readonly BattleManager battleManager;
    /// <summary>
    /// The open-text label of the window made in AddMessageWindow; RunPressingDecide reads it every
    /// frame, and an empty text means no page is up.
    /// </summary>
    TextMeshProUGUI shownText;

    /// <summary>
    /// With false the base resets the engine and captures errors but makes no save folder and does
    /// not start the program.
    /// </summary>
    public RulesTests() : base(false)
    {
        new GameObject("AudioSE", typeof(AudioSource));
        new GameObject("AudioBGM", typeof(AudioSource));
        new GameObject("AudioBGMIntro", typeof(AudioSource));
        // The scene manager stays asleep so its game loop does not start; the parts read its fields.
        manager = Inactive("RPGScene").AddComponent<RPGSceneManager>();
        Set(manager, "playerInput", new GameObject("Input").AddComponent<PlayerInput>());
        battleManager = Inactive("BattleManager").AddComponent<BattleManager>();
        manager.BattleManager = battleManager;
        manager.MessageWindow = AddMessageWindow();
        // The scene's first frame: the window's Start empties it before any message.
        Engine.Frame();
    }

    [Fact]
    public void ShortcutWithNoCommandStoredSaysSoUntilDecide()
    {
        ShortCutCommand shortCut = Inactive("ShortCut").AddComponent<ShortCutCommand>();
        shortCut.RPGSceneManager = manager;
        Set(shortCut, "windowObj", new GameObject("ShortCutWindow"));

        // The caller has already taken the text from Localize, so the window shows it as it is.
        Assert.Equal(new[] { Localize.Get("ENENT_MESSAGE58") }, RunPressingDecide(shortCut.InputUseCommandCo()));
        // After Decide the window is emptied again, so nothing is left on screen.
        Assert.Equal("", shownText.text);
    }

    [Fact]
    public void PoisonTrapPoisonsOneHealthyMember()
    {
        // Fills every slot of the party; the counts below (one poisoned plus four healthy) need
        // five slots.
        for (int i = 0; i < battleManager.Party.Length; i++)
        {
            battleManager.Party[i] = AddMember("M" + i);
        }
        // The map, player, flash and sub menu are all kept asleep and hung on the scene manager
        // the trap is given.
        MapManager mapManager = Inactive("MapManager").AddComponent<MapManager>();
        mapManager.ActiveMap = Inactive("Map").AddComponent<Map>();
        manager.MapManager = mapManager;
        Player player = Inactive("Player").AddComponent<Player>();
        Set(player, "FieldFrontA", Inactive("FieldFrontA").AddComponent<SpriteRenderer>());
        manager.Player = player;
        Flash flash = Inactive("Flash").AddComponent<Flash>();
        Set(flash, "canvas", flash.gameObject.AddComponent<Canvas>());
        Set(flash, "image", Inactive("FlashImage").AddComponent<Image>());
        manager.Flash = flash;
        manager.SubMenu = AddSubMenu(player);

        // With all five members healthy, the trap shows key 11 then key 13 and poisons exactly one
        // member, leaving four at ふつう.
        List<string> pages = RunPressingDecide(ScriptableObject.CreateInstance<TrapPoison>().OnTile(manager));

        Assert.Equal(new[] { "TRAP_MESSAGE11", "TRAP_MESSAGE13" }, pages);
        Assert.Single(battleManager.Party, member => member.BattleParameter.Condition == Condition.どく);
        Assert.Equal(4, Array.FindAll(battleManager.Party, member => member.BattleParameter.Condition == Condition.ふつう).Length);

        // A member who already has a condition is never poisoned.
        Array.ForEach(battleManager.Party, member => member.BattleParameter.Condition = Condition.ねむり);
        // With nobody healthy, the second run ends on key 12 instead of 13 and every member keeps
        // ねむり.
        pages = RunPressingDecide(ScriptableObject.CreateInstance<TrapPoison>().OnTile(manager));
        Assert.Equal(new[] { "TRAP_MESSAGE11", "TRAP_MESSAGE12" }, pages);
        Assert.All(battleManager.Party, member => Assert.Equal(Condition.ねむり, member.BattleParameter.Condition));
    }

    [Fact]
    public void OnlyPlainItemsWorkInBattle()
    {
        battleManager.Party[0] = AddMember("M0");
        BattleSystem battleSystem = Inactive("BattleSystem").AddComponent<BattleSystem>();
        battleSystem.RPGSceneManager = manager;
        Set(battleSystem, "systemMessage", battleSystem.gameObject.AddComponent<TextMeshProUGUI>());
        Set(battleSystem, "background", new GameObject("Background", typeof(Image)));
        BattlePlayerImage image = Inactive("PlayerImage").AddComponent<BattlePlayerImage>();
        image.Animator = image.gameObject.AddComponent<Animator>();
        battleSystem.BattleImageController = Inactive("PlayerImages").AddComponent<BattleImageController>();
        battleSystem.BattleImageController.battlePlayerImages[0] = image;
        manager.BattleSystem = battleSystem;
        // Awake hides the battle screen, as it does when the scene loads; a battle shows it again.
        battleSystem.gameObject.SetActive(true);
        // The second call is needed because the first leaves the object hidden; without it the
        // battle screen would stay off.
        battleSystem.gameObject.SetActive(true);

        Item potion = ScriptableObject.CreateInstance<NormalItem>();
        Item sword = ScriptableObject.CreateInstance<Weapon>();
        // Both items share one StopMagic, so only the item's type decides the outcome.
        potion.Magic = ScriptableObject.CreateInstance<StopMagic>();
        sword.Magic = potion.Magic;
        battleManager.Items.Add(potion);
        battleManager.Items.Add(sword);

        // The potion is used up and its magic takes effect (TimeStop becomes 4) with no failure
        // line in the log.
        RunPressingDecide(UseItem(battleSystem, potion));
        Assert.DoesNotContain(potion, battleManager.Items);
        Assert.Equal(4, battleSystem.TimeStop);
        Assert.DoesNotContain("しかし　なにも　おこらなかった！", battleSystem.SystemMessageLog);

        // The weapon stays in the list and the battle shows the failure line instead.
        RunPressingDecide(UseItem(battleSystem, sword));
        Assert.Contains(sword, battleManager.Items);
        Assert.Equal("しかし　なにも　おこらなかった！", battleSystem.SystemMessage);
    }

    IEnumerator UseItem(BattleSystem battleSystem, Item item)
    {
        // BattleSystem's turn runs this for a member whose command is Item.
        MethodInfo use = typeof(BattleSystem).GetMethod("Item", BindingFlags.Instance | BindingFlags.NonPublic);
        // The private method is reached by reflection, and its result is cast so RunPressingDecide
        // can host it as a routine.
        return (IEnumerator)use.Invoke(battleSystem, new object[] { 0, 0, item });
    }

    // Runs the routine on the message window, pressing Decide while a page is up; returns the pages.
    List<string> RunPressingDecide(IEnumerator routine)
    {
        bool done = false;
        // Host yields the routine itself, so done turns true only after the whole routine, nested
        // steps included, has finished.
        IEnumerator Host()
        {
            yield return routine;
            done = true;
        }
        // The routine runs on the message window, which must be active for its coroutines to run.
        manager.MessageWindow.StartCoroutine(Host());
        List<string> pages = new List<string>();
        // 3000 frames at most, so a routine that never ends fails the test instead of hanging it.
        for (int frame = 0; frame < 3000 && !done; frame++)
        {
            if (shownText.text != "")
            {
                // A page stays up for several frames but is recorded once; two identical pages in
                // a row are recorded as one.
                if (pages.Count == 0 || pages[pages.Count - 1] != shownText.text)
                {
                    pages.Add(shownText.text);
                }
                StandInKeyboard.Press(RPGSceneManager.INPUT_DECIDE);
            }
            Engine.Frame();
        }
        // On a timeout the failure message lists the pages seen and any logged errors.
        Assert.True(done, string.Join(" / ", pages) + errors);
        return pages;
    }

    MessageWindow AddMessageWindow()
    {
        // The window is built asleep so every field is set before it wakes at SetActive(true)
        // below.
        GameObject box = Inactive("MessageWindow");
        RectTransform boxRect = (RectTransform)box.AddComponent(typeof(RectTransform));
        TextMeshKeyIcon text = Add<TextMeshKeyIcon>("Text", box.transform);
        // Two labels are made, Open and Hide; only the Open one becomes shownText.
        shownText = Label(text.transform, "Open");
        Set(text, "textHide", Label(text.transform, "Hide"));
        Set(text, "textOpen", shownText);
        MessageWindow window = box.AddComponent<MessageWindow>();
        Set(window, "RPGSceneManager", manager);
        Set(window, "Text", text);
        Set(window, "rectTransform", boxRect);
        Set(window, "nextIcon", (RectTransform)Obj("Next", box.transform).AddComponent(typeof(RectTransform)));
        box.SetActive(true);
        return window;
    }

    // The dungeon's sub menu with one row, which the trap refreshes after poisoning.
    SubMenu AddSubMenu(Player player)
    {
        // One race image, race and class, each with a command, are all the single row gets from
        // these managers.
        new GameObject("PlayerImageManager").AddComponent<PlayerImageManager>().RaceImage[0] = new PlayerImageManager.ClassImage();
        InitParameterManager init = new GameObject("InitParameterManager").AddComponent<InitParameterManager>();
        init.RaceParameters.Add(ScriptableObject.CreateInstance<RaceParameter>());
        init.RaceParameters[0].RaceCommand = ScriptableObject.CreateInstance<CommandHuman>();
        init.ClassParameters.Add(ScriptableObject.CreateInstance<ClassParameter>());
        init.ClassParameters[0].ClassCommand = ScriptableObject.CreateInstance<CommandFighter>();

        SubMenuItem row = Inactive("Row").AddComponent<SubMenuItem>();
        row.RPGSceneManager = manager;
        BattleStatusItem status = row.gameObject.AddComponent<BattleStatusItem>();
        // Each of the five status texts gets its own label under the row.
        foreach (string field in new[] { "nameText", "levelText", "hpText", "mpText", "conditionText" })
        {
            Set(status, field, Label(row.transform, field));
        }
        Set(row, "statusItem", status);
        Set(row, "player", player);
        Set(row, "raceSkillText", Label(row.transform, "Race"));
        Set(row, "classSkillText", Label(row.transform, "Class"));
        SubMenu subMenu = Inactive("SubMenu").AddComponent<SubMenu>();
        Set(subMenu, "RPGSceneManager", manager);
        // One row matched by one cursor position.
        Set(subMenu, "subMenuItems", new[] { row });
        Set(subMenu, "cursorPos", new[] { new GameObject("CursorPos") });
        Set(subMenu, "cursor", new GameObject("Cursor"));
        return subMenu;
    }

    static BattlePlayer AddMember(string name)
    {
        // The member stays asleep and gets a fresh parameter set; the poison test relies on that
        // set starting at ふつう.
        BattlePlayer member = Inactive(name).AddComponent<BattlePlayer>();
        member.charaName = name;
        member.BattleParameter = new BattleParameterBase();
        return member;
    }
}
