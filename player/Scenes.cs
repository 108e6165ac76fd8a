/*
 * Builds the title scene and the game scene in code instead of from saved scene assets. Register
 * hands each builder to SceneManager under its scene name. Each builder creates one root object,
 * deactivates it, adds components and child objects beneath it, and reactivates it last, so no
 * component on the root or below it runs Awake or OnEnable until its references and data are set.
 * Prefabs supplies a lazily created, permanently inactive root for template objects, so templates
 * never wake. BuildRPGScene runs the partial builders in a fixed order, then fills the remaining
 * references, hides menus and pages, adds the menu input listener, fills game data and activates
 * the scene.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
using BrewedInk.CRT;
using static SceneKit;

/// <summary>
/// Prefab templates, kept under an inactive object of the scene so they never wake.
/// </summary>
public static class Prefabs
{
    static GameObject root;
    static GameObject keyIcon;

    public static Transform Root
    {
        get
        {
            // Unity's overloaded == also treats a destroyed root as null, so a destroyed root is
            // rebuilt here instead of returning a dead transform.
            if (root == null)
            {
                root = new GameObject("Prefabs");
                // Deactivated at once, so every object later parented under Root is inactive in
                // the hierarchy and its components never run Awake, Start or Update.
                root.SetActive(false);
            }
            return root.transform;
        }
    }

    // One key icon of a TextMeshKeyIcon.
    public static GameObject KeyIcon
    {
        get
        {
            if (keyIcon == null)
            {
                // Built only once and cached. Because it sits under Root it stays inactive, and
                // adding RectTransform replaces the plain Transform so the icon can live in UI
                // layouts.
                keyIcon = Obj("KeyIcon", Root);
                keyIcon.AddComponent<RectTransform>();
                keyIcon.AddComponent<Image>();
            }
            return keyIcon;
        }
    }
}

/// <summary>
/// The two scenes, built in code: the title and "RPGScene".
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The same string is the registration key in Register and the root object's name in
    /// BuildRPGScene.
    /// </summary>
    public const string RPGSceneName = "RPGScene";

    // The save slots of the load and save menus (the suspend slot is GameManager.SaveFileTemp).
    public static readonly string[] SlotFiles = { "SaveFile1.es3", "SaveFile2.es3", "SaveFile3.es3" };

    // Letters of the name entry pages: 50 cells each, the 51st row confirms.
    public static readonly string[] NameLetters =
    {
        "あいうえおかきくけこさしすせそたちつてとなにぬねのはひふへほまみむめもやゆよらりるれろわをんゃゅょっ",
        "アイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワヲンャュョッ",
        "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwx",
    };

    /// <summary>
    /// Only hands the two builder delegates over; neither scene is built here.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register(SceneName.TITLE, BuildTitle);
        SceneManager.Register(RPGSceneName, BuildRPGScene);
    }

    /// <summary>
    /// The title: a TitleManager and its PlayerInput.
    /// </summary>
    public static void BuildTitle()
    {
        GameObject root = Obj("Title", null);
        root.SetActive(false);
        Set(root.AddComponent<TitleManager>(), "playerInput", root.AddComponent<PlayerInput>());
        Label(root.transform, "PressText", "PRESS 決");
        root.SetActive(true);
    }

    /// <summary>
    /// The game scene: every object the scripts expect, wired under an inactive root, filled with
    /// the game data, then woken.
    /// </summary>
    public static void BuildRPGScene()
    {
        GameObject root = Obj(RPGSceneName, null);
        // The whole scene is assembled under this inactive root, so no script wakes with unset
        // references. Activation happens only at the end, after GameData.Fill.
        root.SetActive(false);
        Transform r = root.transform;
        RPGSceneManager rpg = root.AddComponent<RPGSceneManager>();
        Set(rpg, "playerInput", root.AddComponent<PlayerInput>());
        rpg.EventFlag = new EventFlag();

        // Managers that hold statics or data.
        Add<GameManager>("GameManager", r);
        Add<AudioManager>("AudioManager", r);
        // BGM, BGM intro and SE each get their own object. Only the SE source gets the reverb
        // filter.
        AudioSource bgm = Add<AudioSource>("AudioBGM", r);
        AudioSource bgmIntro = Add<AudioSource>("AudioBGMIntro", r);
        AudioSource se = Add<AudioSource>("AudioSE", r);
        se.gameObject.AddComponent<AudioReverbFilter>();
        GameObject camera = Obj("Main Camera", r);
        camera.AddComponent<Camera>();
        // The MainCamera tag lets Camera.main find this camera.
        camera.tag = "MainCamera";
        ConfigManager configManager = Add<ConfigManager>("ConfigManager", r);
        // The CRT, post-processing and pixel-perfect components go on the tagged camera and are
        // passed straight to ConfigManager, so its settings act on this camera.
        Set(configManager, "crt", camera.AddComponent<CRTCameraBehaviour>());
        Set(configManager, "postProcessLayer", camera.AddComponent<PostProcessLayer>());
        Set(configManager, "pixelPerfectCamera", camera.AddComponent<PixelPerfectCamera>());
        Set(configManager, "audioSourceBGM", bgm);
        Set(configManager, "audioSourceBGMIntro", bgmIntro);
        Set(configManager, "audioSourceSE", se);
        Add<SaveManager>("SaveManager", r);
        rpg.PlayerImageManager = Add<PlayerImageManager>("PlayerImageManager", r);
        rpg.MagicManager = Add<MagicManager>("MagicManager", r);
        rpg.SkillManager = Add<SkillManager>("SkillManager", r);
        Add<InitParameterManager>("InitParameterManager", r);
        Add<ItemListManager>("ItemListManager", r);
        rpg.MonsterIndex = Add<MonsterIndex>("MonsterIndex", r);
        rpg.PresetCharacters = Add<PresetCharacters>("PresetCharacters", r);
        rpg.BattleManager = Add<BattleManager>("BattleManager", r);
        rpg.MapManager = Add<MapManager>("MapManager", r);
        // The MapSaveData template is parented under Prefabs.Root, so it stays inactive while
        // MapManager keeps a reference to it.
        Set(rpg.MapManager, "dummyData", Add<MapSaveData>("MapSaveDataTemplate", Prefabs.Root));
        rpg.Player = Add<Player>("Player", r);
        rpg.Player.gameObject.AddComponent<Animator>();

        BuildSubMenu(r, rpg);

        // Menus of this issue: load menu, town menu, main menu.
        BuildLoadMenu(r, configManager);
        BuildTown(r, rpg);
        BuildMainMenu(r, rpg, configManager);
        // The facilities, the dungeon, the main menu's pages and the battle (player/Scenes*.cs).
        BuildFacilities(r, rpg);
        BuildDungeon(r, rpg);
        BuildMenuPages(r, rpg);
        BuildBattle(r, rpg);
        // Added after the builders and listed in SingletonTypes, so FillReferences can hand this
        // log to whatever needs it.
        MessageLog messageLog = Add<MessageLog>("MessageLog", r);

        // Every other reference; a menu made by the filler gets a first page.
        FillReferences(root, SingletonTypes());
        // Menus and their pages are hidden until opened.
        foreach (MenuRoot page in root.GetComponentsInChildren<MenuRoot>(true))
        {
            // The true argument is required: the root is still inactive, so a search without it
            // would find nothing. Every page, including nested ones, gets the scene manager before
            // being hidden.
            page.RPGSceneManager = rpg;
            page.gameObject.SetActive(false);
        }
        foreach (Menu menu in root.GetComponentsInChildren<Menu>(true))
        {
            menu.gameObject.SetActive(false);
        }

        // The PlayerInput's event list: Menu opens the battle log.
        root.GetComponent<PlayerInput>().AddActionListener(RPGSceneManager.INPUT_MENU, messageLog.OnMenu);

        // Then the data, then wake the scene.
        GameData.Fill(root);
        root.SetActive(true);
    }

    /// <summary>
    /// These four are declared here and given bodies in other parts of this partial class, such as
    /// BuildDungeon in ScenesDungeon.cs.
    /// </summary>
    static partial void BuildFacilities(Transform r, RPGSceneManager rpg);
    static partial void BuildDungeon(Transform r, RPGSceneManager rpg);
    static partial void BuildMenuPages(Transform r, RPGSceneManager rpg);
    static partial void BuildBattle(Transform r, RPGSceneManager rpg);

    /// <summary>
    /// Types the scene holds one of: what RPGSceneManager, Town, Guild and SaveManager point at,
    /// and a few more managers.
    /// </summary>
    static Type[] SingletonTypes()
    {
        // The fixed list covers types that are not reached through the four owners' fields below.
        var types = new List<Type>
        {
            typeof(PlayerInput), typeof(GameManager), typeof(ConfigManager), typeof(AudioManager),
            typeof(SaveManager), typeof(InitParameterManager), typeof(ItemListManager), typeof(TownMenu),
            typeof(LoadMenu), typeof(BattleWindow), typeof(MessageLog), typeof(SceneChange),
            typeof(CharaMake), typeof(PartyMake), typeof(ClassChange), typeof(DeleteCharacter)
        };
        foreach (Type owner in new[] { typeof(RPGSceneManager), typeof(Town), typeof(Guild), typeof(SaveManager) })
        {
            // Fields are scanned by reflection, public and non-public. The owners' own private
            // fields are included; private fields declared in their base classes are not returned
            // by this call.
            foreach (var field in owner.GetFields(System.Reflection.BindingFlags.Instance
                | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                // General types (a menu, a page) stand for several objects.
                if (typeof(MonoBehaviour).IsAssignableFrom(field.FieldType) && !types.Contains(field.FieldType)
                    && field.FieldType != typeof(Menu) && field.FieldType != typeof(MenuRoot))
                {
                    // The Contains check keeps each type once. For example, a field typed TownMenu
                    // is skipped because TownMenu is already in the list. Menu and MenuRoot are
                    // excluded because several objects share those types.
                    types.Add(field.FieldType);
                }
            }
        }
        return types.ToArray();
    }

    /// <summary>
    /// The load menu: slots (suspend first), new game, config, screen size, quit.
    /// </summary>
    static void BuildLoadMenu(Transform r, ConfigManager configManager)
    {
        LoadMenu loadMenu = Add<LoadMenu>("LoadMenu", r);
        loadMenu.TextMeshKeyIcon = KeyIcon(loadMenu.transform, "LoadMessage");

        // The first page gets its rows in this call order: the suspend slot, the three SlotFiles
        // slots, then new game, config, screen size and quit.
        LoadMenuRoot first = Page<LoadMenuRoot>(loadMenu, "LoadMenuRoot");
        loadMenu.FirstMenuRoot = first;
        MenuRoot confirmLoad = Page<MenuRoot>(loadMenu, "ConfirmLoad");
        Label(confirmLoad.transform, "Message", "ちゅうだんデータが　きえます　よろしいですか？");
        Row(confirmLoad, "はい", MenuItem.Kind.Event, null, loadMenu.DataLoad);
        Row(confirmLoad, "いいえ", MenuItem.Kind.BackMenu);

        SaveSlot(first, GameManager.SaveFileTemp, "ちゅうだん", null, true);
        for (int i = 0; i < SlotFiles.Length; i++)
        {
            // Labels are built from i+1, so the three rows read セーブ1 to セーブ3.
            SaveSlot(first, SlotFiles[i], "セーブ" + (i + 1), confirmLoad, true);
        }

        // New game: control type, difficulty, name, confirm.
        MenuNewGameConfig newGameConfig = Page<MenuNewGameConfig>(loadMenu, "NewGameConfig");
        Set(newGameConfig, "LoadMenu", loadMenu);
        MenuNewGameEasyMode easyMode = Page<MenuNewGameEasyMode>(loadMenu, "NewGameEasyMode");
        Set(easyMode, "LoadMenu", loadMenu);
        // One row per ControlDevice value, ordered by underlying value. Each row calls
        // SetNewGameConfig and leads to the easy-mode page.
        foreach (ControlDevice device in Enum.GetValues(typeof(ControlDevice)))
        {
            Row(newGameConfig, device.ToString(), MenuItem.Kind.EventAndNext, easyMode, loadMenu.SetNewGameConfig);
        }
        TextTypeMenuRoot textType = Page<TextTypeMenuRoot>(loadMenu, "TextType");
        // Both rows pass the same SetEasyMode handler and lead to the letter-set page.
        Row(easyMode, "レトロ", MenuItem.Kind.Event, textType, loadMenu.SetEasyMode);
        Row(easyMode, "モダン", MenuItem.Kind.Event, textType, loadMenu.SetEasyMode);

        // The confirm page is created before NameEntry so it can be passed in as the page that
        // follows name entry.
        MenuRoot confirmNewGame = Page<MenuRoot>(loadMenu, "ConfirmNewGame");
        TextInputMenuRoot textInput = NameEntry(loadMenu, textType, confirmNewGame);
        Set(loadMenu, "textInputMenuRoot", textInput);
        Row(confirmNewGame, "この　なまえで　はじめる", MenuItem.Kind.Event, null, loadMenu.NewGame);
        Row(confirmNewGame, "もどる", MenuItem.Kind.BackMenu);
        Row(first, "はじめから", MenuItem.Kind.NextMenu, newGameConfig);

        Row(first, "せってい", MenuItem.Kind.NextMenu, ConfigPage(loadMenu, configManager));

        MenuRoot screenSize = Page<MenuRoot>(loadMenu, "ScreenSize");
        // Each size row passes its own size setter first, then the shared ChangeScreenSize.
        Row(screenSize, "Ｓ", MenuItem.Kind.Event, null, loadMenu.SetSizeS, loadMenu.ChangeScreenSize);
        Row(screenSize, "Ｍ", MenuItem.Kind.Event, null, loadMenu.SetSizeM, loadMenu.ChangeScreenSize);
        Row(screenSize, "Ｌ", MenuItem.Kind.Event, null, loadMenu.SetSizeL, loadMenu.ChangeScreenSize);
        Row(screenSize, "ＬＬ", MenuItem.Kind.Event, null, loadMenu.SetSizeLL, loadMenu.ChangeScreenSize);
        Row(screenSize, "フルスクリーン", MenuItem.Kind.Event, null, loadMenu.SetSizeFull, loadMenu.ChangeScreenSize);
        Row(first, "がめんサイズ", MenuItem.Kind.NextMenu, screenSize);

        Row(first, "おわる", MenuItem.Kind.Event, null, loadMenu.QuitGame);
    }

    /// <summary>
    /// One save slot row: Decide loads (load menu) or saves (save menu) the slot's file.
    /// </summary>
    static void SaveSlot(MenuRoot page, string dataName, string text, MenuRoot confirm, bool load)
    {
        MenuItem item = Row(page, text, MenuItem.Kind.Event, confirm);
        SaveDataMenuItem slot = item.gameObject.AddComponent<SaveDataMenuItem>();
        // The cast is needed because a conditional between two method groups has no type of its
        // own. A load slot gets LoadData; a save slot gets SaveData.
        item.Callbacks.AddListener(load ? (UnityEngine.Events.UnityAction)slot.LoadData : slot.SaveData);
        Set(slot, "dataName", dataName);
        // Exist holds the party summary and Empty holds the no-data text; both are wired to the
        // slot below.
        GameObject exist = Obj("Exist", item.transform);
        GameObject empty = Obj("Empty", item.transform);
        Label(empty.transform, "EmptyText", "ーー　データなし　ーー");
        Set(slot, "gameObjectExist", exist);
        Set(slot, "gameObjectEmpty", empty);
        var members = new List<PlayerParamMenu>();
        // Five PlayerParamMenu entries are made per slot, each with a name label, a level label
        // and a sprite.
        for (int i = 0; i < 5; i++)
        {
            PlayerParamMenu member = Add<PlayerParamMenu>("Member" + i, exist.transform);
            Set(member, "charaName", Label(member.transform, "Name"));
            Set(member, "charaLv", Label(member.transform, "Lv"));
            Set(member, "charaImage", Add<SpriteRenderer>("Image", member.transform));
            members.Add(member);
        }
        Set(slot, "playerParamMenus", members);
        Set(slot, "nowTimeText", Label(exist.transform, "NowTime"));
        Set(slot, "playTimeText", Label(exist.transform, "PlayTime"));
    }

    /// <summary>
    /// Name entry: the letter-set page and the letter grid (50 letters and a confirm row).
    /// </summary>
    static TextInputMenuRoot NameEntry(Menu menu, TextTypeMenuRoot textType, MenuRoot next)
    {
        TextInputMenuRoot textInput = Page<TextInputMenuRoot>(menu, "TextInput");
        textInput.gameObject.AddComponent<SortingGroup>();
        // With 10 columns, the 50 letter cells form five rows, and the confirm row comes after
        // them.
        textInput.column = 10;
        textInput.InputText.AddRange(NameLetters);
        Set(textInput, "nameText", Label(textInput.transform, "Name"));
        Set(textInput, "NextMenuRoot", next);
        for (int i = 0; i < 50; i++)
        {
            // The cells are created with empty text.
            Row(textInput, "", MenuItem.Kind.NextMenu);
        }
        Row(textInput, "おわり", MenuItem.Kind.NextMenu);
        // The three letter-set rows are added in the same order as the NameLetters entries:
        // hiragana, katakana, alphanumeric.
        Row(textType, "ひらがな", MenuItem.Kind.NextMenu, textInput);
        Row(textType, "カタカナ", MenuItem.Kind.NextMenu, textInput);
        Row(textType, "えいすう", MenuItem.Kind.NextMenu, textInput);
        return textInput;
    }

    /// <summary>
    /// A config page: the rows are named as MenuRootConfig switches on them.
    /// </summary>
    static MenuRootConfig ConfigPage(Menu menu, ConfigManager configManager)
    {
        MenuRootConfig config = Page<MenuRootConfig>(menu, "Config");
        Set(config, "configManager", configManager);
        // rows and values are parallel arrays. The loop runs over rows.Length, so values must be
        // at least as long, and entry i's label is wired to the field named values[i].
        string[] rows = { "そうさガイド", "レトログラフィック", "ＢＧＭおんりょう", "ＳＥおんりょう", "カーソルそくど", "バトルスピード", "バトルコマンドきおく" };
        string[] values = { "textControlDevice", "textRetro", "textBGM", "textSE", "textCursorSpeed", "textBattleSpeed", "textBattleRemember" };
        for (int i = 0; i < rows.Length; i++)
        {
            MenuItem item = Row(config, rows[i], MenuItem.Kind.Event);
            Set(config, values[i], Label(item.transform, values[i]));
        }
        // The reset row passes ResetConfig first, then UpdateText.
        Row(config, "しょきせっていに　もどす", MenuItem.Kind.Event, null, configManager.ResetConfig, config.UpdateText);
        Set(config, "textDescription", Label(config.transform, "Description"));
        return config;
    }

    /// <summary>
    /// The town: its menu (each row raises one of Town's requests) and its facilities.
    /// </summary>
    static void BuildTown(Transform r, RPGSceneManager rpg)
    {
        Town town = Add<Town>("Town", r);
        rpg.Town = town;
        TownMenu townMenu = Add<TownMenu>("TownMenu", r);
        // Town keeps the TownMenu reference; each row of the first page calls one of Town's Enter
        // or Exit methods.
        town.TownMenu = townMenu;
        MenuRoot first = Page<MenuRoot>(townMenu, "TownMenuRoot");
        townMenu.FirstMenuRoot = first;
        Row(first, "ぼうけんしゃギルド", MenuItem.Kind.Event, null, town.EnterCharaMake);
        Row(first, "アトカンしょうてん", MenuItem.Kind.Event, null, town.EnterShop);
        Row(first, "イムテきょうかい", MenuItem.Kind.Event, null, town.EnterTemple);
        Row(first, "としょかん", MenuItem.Kind.Event, null, town.EnterLibrary);
        Row(first, "ダンジョンへ", MenuItem.Kind.Event, null, town.ExitTown);
        // ErrorPage gives back the error page through its out parameter, and the page is then
        // stored on the TownMenu.
        ErrorPage(townMenu, "ErrorMessage", out MenuRoot error);
        townMenu.ErrorMessage = error;
    }
}
