/*
 * Builds the battle screen's object tree under r and fills each component's named fields through
 * Set, so that BattleSystem ends up holding every window, image controller and panel it uses. The
 * manager and the battle system are linked both ways, and several parts also get the manager
 * through their own field. BuildBattleWindow runs once the main window exists and attaches the
 * command window's pages under it. BattleImagePart gives each party image its animator, labels and
 * condition icon.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The battle screen of "RPGScene": BattleSystem with its background grids, the enemy and party
/// images, the message and status windows, the command window's pages (named as BattleWindow
/// switches on them), the miracle menu, the level-up and treasure panels.
/// </summary>
public static partial class Scenes
{
    static partial void BuildBattle(Transform r, RPGSceneManager rpg)
    {
        BattleSystem battle = Add<BattleSystem>("BattleSystem", r);
        // The manager and the battle system point at each other, so either side can reach the
        // other once building ends.
        rpg.BattleSystem = battle;
        battle.RPGSceneManager = rpg;
        Transform b = battle.transform;

        // Back: the background (its colour flashes) and the grids of the floors' battle fields.
        Transform back = Obj("Back", b).transform;
        Set(battle, "backObj", back);
        GameObject background = Obj("Background", back);
        background.AddComponent<Image>().color = Color.black;
        Set(battle, "background", background);
        // Two grids are made, and both go into backgroundGridList; backgroundGrid starts as the
        // first one. Grid components are added under the background, so they sit beneath its image
        // in the tree.
        var grids = new List<Grid>();
        for (int i = 0; i < 2; i++)
        {
            grids.Add(Add<Grid>("BattleField" + i, background.transform));
        }
        Set(battle, "backgroundGridList", grids);
        Set(battle, "backgroundGrid", grids[0]);

        GameObject enemyObject = Obj("EnemyObject", back);
        Set(battle, "enemyObject", enemyObject);
        EnemyImageController enemies = Add<EnemyImageController>("EnemyImageController", enemyObject.transform);
        battle.EnemyImageController = enemies;
        Set(enemies, "RPGSceneManager", rpg);

        GameObject playerObject = Obj("PlayerObject", back);
        Set(battle, "playerObject", playerObject);
        BattleImageController players = Add<BattleImageController>("BattleImageController", playerObject.transform);
        battle.BattleImageController = players;
        Set(players, "RPGSceneManager", rpg);
        // The loop runs over the length of the controller's own array, so the number of images
        // follows that array. Each one is placed 2 units below the last: image 0 at y 0, image 4
        // at y -8.
        for (int i = 0; i < players.battlePlayerImages.Length; i++)
        {
            BattlePlayerImage image = BattleImagePart<BattlePlayerImage>(players.transform, "BattlePlayerImage" + i);
            image.transform.localPosition = new Vector3(0f, -i * 2f, 0f);
            players.battlePlayerImages[i] = image;
        }
        // Five values alternating 6 and 7, given as they stand together with a formation distance
        // of 1.
        Set(players, "playerPosition", new[] { 6f, 7f, 6f, 7f, 6f });
        Set(players, "formationDistance", 1f);

        // The effect object is made under Prefabs.Root rather than inside the battle tree. Only
        // the controller under Back holds a reference to it.
        ToutekiEffect touteki = Add<ToutekiEffect>("ToutekiEffect", Prefabs.Root);
        Set(touteki, "spriteRenderer", touteki.gameObject.AddComponent<SpriteRenderer>());
        Set(touteki, "animator", touteki.gameObject.AddComponent<Animator>());
        ToutekiController toutekiController = Add<ToutekiController>("ToutekiController", back);
        Set(toutekiController, "toutekiEffect", touteki);
        Set(battle, "toutekiController", toutekiController);

        GameObject messageWindow = Obj("MessageWindow", b);
        Set(battle, "messageWindowObject", messageWindow);
        Set(battle, "systemMessage", Label(messageWindow.transform, "SystemMessage"));

        GameObject mainWindow = Obj("MainWindow", b);
        Set(battle, "mainWindowObject", mainWindow);
        BattleStatusWindow status = Add<BattleStatusWindow>("BattleStatusWindow", mainWindow.transform);
        Set(status, "RPGSceneManager", rpg);
        // Five status rows. Each row gets one label per field, and each label is named after the
        // field it fills.
        var rows = new BattleStatusItem[5];
        for (int i = 0; i < rows.Length; i++)
        {
            rows[i] = Add<BattleStatusItem>("BattleStatusItem" + i, status.transform);
            foreach (string field in new[] { "nameText", "levelText", "hpText", "mpText", "conditionText" })
            {
                Set(rows[i], field, Label(rows[i].transform, field));
            }
        }
        Set(status, "statusItems", rows);
        Set(battle, "BattleStatusWindow", status);
        Set(battle, "charaName", Label(mainWindow.transform, "CharaName"));
        BuildBattleWindow(battle, mainWindow.transform, rpg);

        // The miracle spell's three choices; Cancel does nothing there.
        MiracleMagicMenu miracle = Add<MiracleMagicMenu>("MiracleMagicMenu", b);
        miracle.RPGSceneManager = rpg;
        miracle.FirstMenuRoot = Page<MiracleMagicMenuRoot>(miracle, "MiracleMagic");
        for (int i = 0; i < 3; i++)
        {
            // Three rows with empty text, each of kind Event. Deciding on any of them calls
            // SetSelectNumber.
            Row(miracle.FirstMenuRoot, "", MenuItem.Kind.Event, null, miracle.SetSelectNumber);
        }
        battle.MiracleMagicMenu = miracle;

        BattleLevelUpManager levelUp = Add<BattleLevelUpManager>("BattleLevelUpManager", b);
        Set(levelUp, "lvText", Label(levelUp.transform, "Lv"));
        Set(levelUp, "hpBeforeText", Label(levelUp.transform, "HpBefore"));
        Set(levelUp, "hpAfterText", Label(levelUp.transform, "HpAfter"));
        // The six parameter names are fixed labels that are not stored anywhere. Index i of the
        // before and after arrays lines up with name i, so the two arrays must stay six long and
        // in this order.
        var before = new TextMeshProUGUI[6];
        var after = new TextMeshProUGUI[6];
        for (int i = 0; i < 6; i++)
        {
            Label(levelUp.transform, "ParamName" + i, new[] { "ちから", "たいりょく", "すばやさ", "ちえ", "しんこう", "うんのよさ" }[i]);
            before[i] = Label(levelUp.transform, "ParamBefore" + i);
            after[i] = Label(levelUp.transform, "ParamAfter" + i);
        }
        Set(levelUp, "paramBeforeText", before);
        Set(levelUp, "paramAfterText", after);
        GameObject newSkill = Obj("NewSkill", levelUp.transform);
        Set(levelUp, "newSkill", newSkill);
        Set(levelUp, "newSkillText", Label(newSkill.transform, "NewSkillText"));
        Set(battle, "BattleLevelUpManager", levelUp);

        BattleTreasureManager treasure = Add<BattleTreasureManager>("BattleTreasureManager", b);
        Set(treasure, "itemText", Label(treasure.transform, "ItemText"));
        Set(treasure, "itemIcon", Add<SpriteRenderer>("ItemIcon", treasure.transform));
        Set(treasure, "itemIcon2", Add<SpriteRenderer>("ItemIcon2", treasure.transform));
        Set(battle, "BattleTreasureManager", treasure);
    }

    /// <summary>
    /// The command window: the six commands (in SelectedCommand order), the enemy and party
    /// targets, the spell class, each class's 18 spells, the items.
    /// </summary>
    static void BuildBattleWindow(BattleSystem battle, Transform parent, RPGSceneManager rpg)
    {
        BattleWindow window = Add<BattleWindow>("BattleWindow", parent);
        window.RPGSceneManager = rpg;
        battle.BattleWindow = window;

        // The enemy target page has to exist first, because the spell pages, the item menu and the
        // command page below all take it as a reference.
        BattleTargetMenuRoot target = Page<BattleTargetMenuRoot>(window, "Target");
        // A SortingGroup makes the page's renderers sort together as one unit against the rest of
        // the scene.
        target.gameObject.AddComponent<SortingGroup>();
        for (int i = 0; i < 4; i++)
        {
            // Four enemy rows, each with its own Num label.
            MenuItemMonster row = Row<MenuItemMonster>(target, "", MenuItem.Kind.NextMenu);
            Set(row, "numText", Label(row.transform, "Num"));
        }
        Set(battle, "MenuTarget", target);

        // One row a party slot: the cursor points at that member's status row.
        BattlePartyTargetMenuRoot targetPlayer = Page<BattlePartyTargetMenuRoot>(window, "TargetPlayer");
        // Five rows, one per party slot, all showing the same arrow text.
        for (int i = 0; i < 5; i++)
        {
            Row(targetPlayer, "→", MenuItem.Kind.NextMenu);
        }

        // The error page comes back through the out argument, and SpellPages uses it as each spell
        // page's ErrorMessage.
        ErrorPage(window, "Error", out MenuRoot error);
        MenuRoot silence = Page<MenuRoot>(window, "Silence");
        Row(silence, "じゅもんを　ふうじられている！", MenuItem.Kind.BackMenu);

        MagicClassMenuRoot magicClass = Page<MagicClassMenuRoot>(window, "MagicClass");
        Set(magicClass, "isInBattle", true);
        // SpellPages makes one page for each of Mage, Priest and Hero. Each page has 18 rows in
        // three columns, and its class row is added to magicClass. The battle copies also get the
        // isInBattle flag, six MP labels and a description label.
        foreach (BattleMagicMenuRoot number in SpellPages(window, magicClass, "Number", rpg.MagicManager, target, targetPlayer, error))
        {
            Set(number, "isInBattle", true);
            var mp = new TextMeshProUGUI[6];
            for (int i = 0; i < mp.Length; i++)
            {
                mp[i] = Label(number.transform, "Mp" + i);
            }
            Set(number, "mpText", mp);
            Set(number, "Description", Label(number.transform, "Description"));
        }

        // The battle item list holds only ItemKind.Item and shows six rows, each with an icon
        // sprite child. Both target pages are handed over so an item can lead on to either one.
        BattleItemMenu items = Page<BattleItemMenu>(window, "ItemList");
        Set(items, "ItemKindList", new List<ItemKind> { ItemKind.Item });
        Set(items, "MenuEnemy", target);
        Set(items, "MenuParty", targetPlayer);
        for (int i = 0; i < 6; i++)
        {
            MenuItem row = Row(items, "", MenuItem.Kind.NextMenu);
            row.Icon = Obj("Icon", row.transform);
            row.Icon.AddComponent<SpriteRenderer>();
        }
        Set(items, "Description", Label(items.transform, "Description"));

        // The first page: each row's next page follows SelectedCommand (run ends the input).
        BattleMenuRoot command = Page<BattleMenuRoot>(window, "SelectedCommand");
        window.FirstMenuRoot = command;
        Row(command, "たたかう", MenuItem.Kind.NextMenu, target);
        Row(command, "じゅもん", MenuItem.Kind.NextMenu, magicClass);
        Row(command, "", MenuItem.Kind.NextMenu);
        Row(command, "", MenuItem.Kind.NextMenu);
        Row(command, "どうぐ", MenuItem.Kind.NextMenu, items);
        Row(command, "にげる", MenuItem.Kind.NextMenu);
        Set(command, "Silence", silence);
        Set(command, "NotSilence", magicClass);
        Set(command, "TargetEnemy", target);
        Set(command, "TargetParty", targetPlayer);
        GameObject guide = Obj("Guide", command.transform);
        Set(command, "GuideObj", guide);
        Set(command, "guideText", Label(guide.transform, "GuideText"));
        // The guide starts hidden.
        guide.SetActive(false);
    }

    /// <summary>
    /// A battle image (party member or enemy): its animator, hit and damage labels on canvases of
    /// their own, and the condition icon.
    /// </summary>
    internal static T BattleImagePart<T>(Transform parent, string name) where T : BattleImage
    {
        T image = Add<T>(name, parent);
        image.Animator = image.gameObject.AddComponent<Animator>();
        foreach (string field in new[] { "hit", "damage" })
        {
            TextMeshProUGUI label = Label(image.transform, field);
            label.gameObject.AddComponent<Canvas>();
            Set(image, field, label);
            // The field name plus "Shadows" gives hitShadows and damageShadows, and each starts as
            // an empty list.
            Set(image, field + "Shadows", new List<TextMeshProUGUI>());
        }
        GameObject condition = Obj("Condition", image.transform);
        condition.AddComponent<SpriteRenderer>();
        Set(image, "condition", condition);
        // The condition icon gets an Animator of its own, separate from the image's animator added
        // above.
        Set(image, "ConditionAnimator", condition.AddComponent<Animator>());
        return image;
    }
}
