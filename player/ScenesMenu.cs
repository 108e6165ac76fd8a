using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using static SceneKit;

/// <summary>
/// The main menu and its pages (items, magic, equipment, status, formation, skills, save,
/// suspend, give up, config) and the dungeon's party panel, as MainMenu switches on their names.
/// </summary>
public static partial class Scenes
{
    // Rows of the scrolling lists (items, equipment, skills).
    const int ListRows = 8;

    /// <summary>
    /// The main menu: the first page, whose save, suspend and give up rows are Length-4, -3 and -2
    /// (MainMenu.Open gives them their pages), then config; the save page and the config page.
    /// </summary>
    static void BuildMainMenu(Transform r, RPGSceneManager rpg, ConfigManager configManager)
    {
        MainMenu mainMenu = Add<MainMenu>("MainMenu", r);
        rpg.MainMenu = mainMenu;
        Set(configManager, "mainMenu", mainMenu);
        MenuRoot first = Page<MenuRoot>(mainMenu, "FirstMenuGroup");
        mainMenu.FirstMenuRoot = first;
        foreach (string text in new[] { "どうぐ", "じゅもん", "そうび", "つよさ", "たいけい", "スキル", "セーブ", "ちゅうだん", "ぜんめつ" })
        {
            Row(first, text, MenuItem.Kind.NextMenu);
        }
        Row(first, "せってい", MenuItem.Kind.NextMenu, ConfigPage(mainMenu, configManager));

        SaveMenuGroup save = Page<SaveMenuGroup>(mainMenu, "SaveMenuGroup");
        Row(save, "もどる", MenuItem.Kind.BackMenu);
        for (int i = 0; i < SlotFiles.Length; i++)
        {
            SaveSlot(save, SlotFiles[i], "セーブ" + (i + 1), null, false);
        }
        Set(mainMenu, "saveRoot", save);
    }

    /// <summary>
    /// The pages behind the first page's rows.
    /// </summary>
    static partial void BuildMenuPages(Transform r, RPGSceneManager rpg)
    {
        MainMenu mainMenu = rpg.MainMenu;
        MenuItem[] rows = mainMenu.FirstMenuRoot.GetComponentsInChildren<MenuItem>(true);
        BattleImageController characterImage = PartyImages("CharacterImage", mainMenu.transform);
        Set(mainMenu, "CharacterImage", characterImage);
        mainMenu.MagicImage = PartyImages("MagicImage", mainMenu.transform);
        MenuRoot dummy = Page<MenuRoot>(mainMenu, "Dummy");
        Row(dummy, "");
        Set(mainMenu, "dummyMenuRoot", dummy);

        rows[0].MoveTargetObj = ItemPages(mainMenu);
        rows[1].MoveTargetObj = MemberPage(mainMenu, characterImage, MagicPages(mainMenu, rpg.MagicManager));
        rows[2].MoveTargetObj = MemberPage(mainMenu, characterImage, EquipPages(mainMenu));
        StatusMenuRoot status = Page<StatusMenuRoot>(mainMenu, "Status");
        Row(status, "もどる", MenuItem.Kind.BackMenu);
        rows[3].MoveTargetObj = MemberPage(mainMenu, characterImage, status);

        // Formation: the second page opens on the slot picked on the first.
        PlayersMenuRoot formation1 = Page<PlayersMenuRoot>(mainMenu, "Formation1");
        PlayersMenuRoot formation2 = Page<PlayersMenuRoot>(mainMenu, "Formation2");
        formation1.rememberCursor = formation2.rememberCursor = true;
        MemberRows(formation1, formation2);
        MemberRows(formation2, null);
        rows[4].MoveTargetObj = formation1;

        MenuRootSkill skill = Page<MenuRootSkill>(mainMenu, "Skill");
        MenuRootSkillKeisho keisho = Page<MenuRootSkillKeisho>(mainMenu, "SkillKeisho");
        skill.NextMenuRoot = keisho;
        // The inherited skills show beside the class's.
        Set(skill, "activeTogather", new List<GameObject> { keisho.gameObject });
        Set(keisho, "menuRootSkill", skill);
        for (int i = 0; i < ListRows; i++)
        {
            Row(skill, "", MenuItem.Kind.Event);
            Row(keisho, "", MenuItem.Kind.Event);
        }
        rows[5].MoveTargetObj = MemberPage(mainMenu, characterImage, skill);

        // Suspend and give up, asked first (MainMenu.Open points their rows here in the dungeon).
        MenuRoot chudan = Page<MenuRoot>(mainMenu, "ChudanMenu");
        ChudanMenu chudanMenu = chudan.gameObject.AddComponent<ChudanMenu>();
        Label(chudan.transform, "Message", "ちゅうだんして　タイトルに　もどりますか？");
        Row(chudan, "はい", MenuItem.Kind.Event, null, chudanMenu.SaveDataChudan);
        Row(chudan, "いいえ", MenuItem.Kind.BackMenu);
        Set(mainMenu, "chudanRoot", chudan);
        MenuRoot zenmetsu = Page<MenuRoot>(mainMenu, "ZenmetsuMenu");
        Label(zenmetsu.transform, "Message", "ぼうけんを　あきらめますか？");
        Row(zenmetsu, "はい", MenuItem.Kind.Event, null, rpg.Zenmetsu);
        Row(zenmetsu, "いいえ", MenuItem.Kind.BackMenu);
        Set(mainMenu, "zenmetsuRoot", zenmetsu);

        // The box books and seeds tell their result in, its text inside the window it hides.
        rpg.MessageBox = Add<MessageBox>("MessageBox", r);
        GameObject window = Obj("Window", rpg.MessageBox.transform);
        Set(rpg.MessageBox, "messageObj", window);
        Set(rpg.MessageBox, "textMesh", Label(window.transform, "Text"));

        // The shortcut window (Cancel held), the registered command shown inside it.
        rpg.ShortCutCommand = Add<ShortCutCommand>("ShortCutCommand", r);
        rpg.ShortCutCommand.RPGSceneManager = rpg;
        GameObject shortCutWindow = Obj("Window", rpg.ShortCutCommand.transform);
        Set(rpg.ShortCutCommand, "windowObj", shortCutWindow);
        Set(rpg.ShortCutCommand, "commandText", Label(shortCutWindow.transform, "Command"));
    }

    /// <summary>
    /// The party's five sprites, each with its hit and damage labels (no shadow copies).
    /// </summary>
    static BattleImageController PartyImages(string name, Transform parent)
    {
        BattleImageController controller = Add<BattleImageController>(name, parent);
        for (int i = 0; i < controller.battlePlayerImages.Length; i++)
        {
            BattlePlayerImage image = Add<BattlePlayerImage>("Member" + i, controller.transform);
            Set(image, "hitShadows", new List<TextMeshProUGUI>());
            Set(image, "damageShadows", new List<TextMeshProUGUI>());
            controller.battlePlayerImages[i] = image;
        }
        return controller;
    }

    /// <summary>
    /// A page of one row per party slot leading to next ("MainMenuPlayer" when it picks the member
    /// the next page shows).
    /// </summary>
    static void MemberRows(MenuRoot page, MenuRoot next, MenuItem.Kind kind = MenuItem.Kind.NextMenu, params UnityEngine.Events.UnityAction[] callbacks)
    {
        foreach (string text in new[] { "１", "２", "３", "４", "５" })
        {
            Row(page, text, kind, next, callbacks);
        }
    }

    static MainMenuPlayer MemberPage(MainMenu mainMenu, BattleImageController characterImage, MenuRoot next)
    {
        MainMenuPlayer page = Page<MainMenuPlayer>(mainMenu, "MainMenuPlayer");
        Set(page, "nullPlayerIndex", false);
        Set(page, "BattleImageController", characterImage);
        MemberRows(page, next);
        return page;
    }

    /// <summary>
    /// Items: use (the usable items, then a member for those that need one), look at the
    /// equipment carried, sort.
    /// </summary>
    static MenuRoot ItemPages(MainMenu mainMenu)
    {
        MenuRoot itemMenu = Page<MenuRoot>(mainMenu, "ItemMenu");
        PlayersMenuRoot target = Page<PlayersMenuRoot>(mainMenu, "ItemTarget");
        Set(target, "nullPlayerIndex", false);
        MemberRows(target, null, MenuItem.Kind.EventAndNext, mainMenu.UseItem);

        MenuRootEquipDescription description = Page<MenuRootEquipDescription>(mainMenu, "EquipDescription");
        Row(description, "もどる", MenuItem.Kind.BackMenu);
        var classText = new List<TextMeshProUGUI>();
        foreach (ClassJob job in Enum.GetValues(typeof(ClassJob)))
        {
            classText.Add(Label(description.transform, "Class" + (int)job));
        }
        Set(description, "classText", classText.ToArray());

        ItemKind[][] kinds = { new[] { ItemKind.Item }, new[] { ItemKind.Weapon, ItemKind.Shield, ItemKind.Armor, ItemKind.Helmet } };
        string[] texts = { "つかう", "そうびひん" };
        for (int k = 0; k < kinds.Length; k++)
        {
            ItemMainMenu inventory = Page<ItemMainMenu>(mainMenu, "ItemInventory");
            Set(inventory, "ItemKindList", new List<ItemKind>(kinds[k]));
            Set(inventory, "MenuParty", target);
            Set(inventory, "equipDescription", description);
            for (int i = 0; i < ListRows; i++)
            {
                Row(inventory, "");
            }
            Row(itemMenu, texts[k], MenuItem.Kind.NextMenu, inventory);
        }
        Row(itemMenu, "せいとん", MenuItem.Kind.Event, null, mainMenu.ItemReflesh);
        return itemMenu;
    }

    /// <summary>
    /// Magic: the spell class, its spells (three a level), a member for the spells that need one.
    /// </summary>
    static MenuRoot MagicPages(MainMenu mainMenu, MagicManager magicManager)
    {
        MagicClassMenuRoot magicClass = Page<MagicClassMenuRoot>(mainMenu, "MagicClass");
        PlayersMenuRoot target = Page<PlayersMenuRoot>(mainMenu, "MagicTarget");
        Set(target, "nullPlayerIndex", false);
        MemberRows(target, null);
        ErrorPage(mainMenu, "MagicError", out MenuRoot error);
        SpellPages(mainMenu, magicClass, "MagicNumber", magicManager, error, target, error);
        return magicClass;
    }

    /// <summary>
    /// The spell pages under a spell class page, one a class (18 spells, three a level), with the
    /// pages a spell goes on to; returned for what more they hold.
    /// </summary>
    static List<BattleMagicMenuRoot> SpellPages(Menu menu, MagicClassMenuRoot magicClass, string name, MagicManager magicManager,
        MenuRoot enemy, MenuRoot party, MenuRoot error)
    {
        var pages = new List<BattleMagicMenuRoot>();
        foreach (MagicClass kind in new[] { MagicClass.Mage, MagicClass.Priest, MagicClass.Hero })
        {
            BattleMagicMenuRoot numbers = Page<BattleMagicMenuRoot>(menu, name);
            numbers.MagicClass = kind;
            numbers.column = 3;
            Set(numbers, "MenuEnemy", enemy);
            Set(numbers, "MenuParty", party);
            Set(numbers, "ErrorMessage", error);
            for (int i = 0; i < 18; i++)
            {
                Row(numbers, "");
            }
            Row(magicClass, magicManager.MagicClassName(kind), MenuItem.Kind.NextMenu, numbers);
            pages.Add(numbers);
        }
        return pages;
    }

    /// <summary>
    /// Equipment: the four slots, each with the list of what the member may wear there.
    /// </summary>
    static MenuRoot EquipPages(MainMenu mainMenu)
    {
        EquipSetting setting = Page<EquipSetting>(mainMenu, "Equipment");
        TextMeshProUGUI statusChange = Label(setting.transform, "StatusChange");
        Set(setting, "StatusChange", statusChange);
        ErrorPage(mainMenu, "EquipError", out MenuRoot error);
        Set(setting, "errorMessage", error);
        foreach (ItemKind kind in new[] { ItemKind.Weapon, ItemKind.Shield, ItemKind.Armor, ItemKind.Helmet })
        {
            EquipMenu equip = Page<EquipMenu>(mainMenu, "Equip" + kind);
            Set(equip, "EquipKind", kind);
            Set(equip, "ItemKindList", new List<ItemKind> { kind });
            Set(equip, "StatusChange", statusChange);
            Set(equip, "equipSetting", setting);
            Set(equip, "TempBattleBattleParameter", ScriptableObject.CreateInstance<BattleParameter>());
            for (int i = 0; i < ListRows; i++)
            {
                Row(equip, "");
            }
            Row(setting, "", MenuItem.Kind.NextMenu, equip);
        }
        return setting;
    }

    /// <summary>
    /// The dungeon's party panel: one item a party slot, two cursor rows an item (race and class
    /// command).
    /// </summary>
    static void BuildSubMenu(Transform r, RPGSceneManager rpg)
    {
        SubMenu subMenu = Add<SubMenu>("SubMenu", r);
        rpg.SubMenu = subMenu;
        var items = new SubMenuItem[5];
        var rows = new GameObject[10];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = Add<SubMenuItem>("SubMenuItem" + i, subMenu.transform);
            TextMeshProUGUI raceSkill = Label(items[i].transform, "RaceSkill");
            TextMeshProUGUI classSkill = Label(items[i].transform, "ClassSkill");
            Set(items[i], "raceSkillText", raceSkill);
            Set(items[i], "classSkillText", classSkill);
            rows[i * 2] = raceSkill.gameObject;
            rows[i * 2 + 1] = classSkill.gameObject;
        }
        Set(subMenu, "subMenuItems", items);
        Set(subMenu, "cursorPos", rows);
    }
}
