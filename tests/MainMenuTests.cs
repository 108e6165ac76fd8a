/*
 * Drives the game's main menu and its field actions through key presses, then checks the party,
 * the bag, the map and the screen text after each step. MainMenuTests starts every test with
 * OpenMenu, which begins a new game in town, adds a preset member that the tests reach as Party[3]
 * and the row '４', opens the menu with 'm', and fills the fields that Member and ChooseMember
 * read, so OpenMenu must run before either. FieldMenuTests starts with EnterTower instead, which
 * caches the scene manager and main menu. Its helpers AddCasters, Cast, Place and TapClassCommand
 * then set up casters, walk the spell grid, report the position as text and select a party-panel
 * row. State is read straight from shared objects such as the party array, the item list and the
 * dungeon light, not only from the screen.
 */
using System.Collections.Generic;
using UnityEngine.InputSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// The main menu's jobs from the keys: items, magic, equipment, status, formation, skills, and the
/// rows refused where they don't apply.
/// </summary>
public class MainMenuTests : GameTest
{
    /// <summary>
    /// Filled by OpenMenu and null until it runs; Member and ChooseMember depend on all three.
    /// </summary>
    MainMenu mainMenu;
    BattleManager battleManager;
    ItemListManager itemList;

    // A new game in town with the priest preset in slot 3, and the main menu open.
    MainMenu OpenMenu()
    {
        NewGame("あ");
        battleManager = Find<BattleManager>();
        itemList = Find<ItemListManager>();
        Find<PresetCharacters>().AddThirdCharacter("そう");
        Keys("m");
        mainMenu = Find<MainMenu>();
        return mainMenu;
    }

    /// <summary>
    /// The index is zero-based, so Member(3) is the member picked on the menu with the row '４'.
    /// </summary>
    BattleParameterBase Member(int slot)
    {
        return battleManager.Party[slot].BattleParameter;
    }

    // From the first page: the row, then the member's slot ("１".."５").
    void ChooseMember(string row, string slot)
    {
        Choose(mainMenu, row);
        Choose(mainMenu, slot);
    }

    [Fact]
    public void HealingItemRaisesMemberHpAndLeavesTheBag()
    {
        OpenMenu();
        // NormalItems[0] is the item whose row the test picks by its text. Like every bag row
        // here, that text starts with a full-width space.
        Item herb = itemList.NormalItems[0];
        battleManager.Items.Add(herb);
        Member(0).HP = 3;
        Choose(mainMenu, "どうぐ");
        Choose(mainMenu, "つかう");
        Assert.Contains("やくそう", Engine.ScreenText());
        Choose(mainMenu, "　やくそう");
        // Picking a usable item moves to the target list named ItemTarget. Pressing 'z' there
        // picks the first member, whose HP was lowered to 3 so the heal shows.
        Assert.Equal("ItemTarget", mainMenu.CurrentMenuObj.name);
        Keys("z");
        Assert.True(Member(0).HP > 3);
        // The same herb object is gone from Items, so the use consumed it.
        Assert.DoesNotContain(herb, battleManager.Items);
    }

    [Fact]
    public void ItemsThatCannotBeUsedHereStayAndSortPutsThemInOrder()
    {
        OpenMenu();
        // NormalItems indices 9, 3 and 0 are added in that order, so the sort has something to
        // reorder.
        Item brave = itemList.NormalItems[9];
        Item torch = itemList.NormalItems[3];
        Item herb = itemList.NormalItems[0];
        battleManager.Items.AddRange(new[] { brave, torch, herb });
        Choose(mainMenu, "どうぐ");
        Choose(mainMenu, "つかう");
        MenuRoot inventory = mainMenu.CurrentMenuObj;

        // A key item is greyed out and does nothing; a torch (light) fails in town and is kept.
        MoveTo(mainMenu, "　ゆうしゃのあかし");
        // An unusable row is drawn in a colour other than white, and confirming it does nothing.
        Assert.NotEqual(Color.white, inventory.CurrentItem.TextObj.color);
        Keys("z");
        MoveTo(mainMenu, "　たいまつ");
        Keys("z");
        // The torch fails in town, so the current menu is still the same inventory object and all
        // three items remain.
        Assert.Same(inventory, mainMenu.CurrentMenuObj);
        Assert.Equal(3, battleManager.Items.Count);

        // Sort orders the bag by item number.
        Keys("x");
        Choose(mainMenu, "せいとん");
        Assert.Equal(new[] { herb, torch, brave }, battleManager.Items);
    }

    [Fact]
    public void BookAndSeedTellTheirResultInTheMessageBox()
    {
        OpenMenu();
        // BookItems[1] teaches the mage spell at index 1. The test expects learning it to also set
        // level-1 max MP (index 0) to 1.
        Item book = itemList.BookItems[1], seed = itemList.NormalItems[7];
        battleManager.Items.AddRange(new[] { book, seed });
        // Strength is read before the seed so the later check can expect exactly one more.
        int str = Member(0).str;
        Choose(mainMenu, "どうぐ");
        Choose(mainMenu, "つかう");
        Choose(mainMenu, "　アカリのほん");
        // This 'z' targets the first member. The next one closes the message, after which the
        // learned text must be gone.
        Keys("z");
        Assert.Contains("あは　『アカリ』を　おぼえた！", Engine.ScreenText());
        Keys("z");
        Assert.DoesNotContain("おぼえた", Engine.ScreenText());
        Assert.True(Member(0).MageMagic[1]);
        Assert.Equal(1, Member(0).MaxMP[0]);
        Assert.DoesNotContain(book, battleManager.Items);

        // A book already learned is kept.
        battleManager.Items.Add(book);
        // Cancel returns to the bag list, so the book can be picked again without reopening the
        // menu.
        Keys("x");
        Choose(mainMenu, "　アカリのほん");
        // The first 'z' targets the member and the second closes the message. The spell is already
        // known, so the book stays in Items.
        Keys("zz");
        Assert.Contains(book, battleManager.Items);

        Keys("x");
        Choose(mainMenu, "　ちからのたね");
        // The same two presses use the seed on the first member. The seed is used up and strength
        // goes up by exactly one.
        Keys("zz");
        Assert.Equal(str + 1, Member(0).str);
        Assert.DoesNotContain(seed, battleManager.Items);
    }

    [Fact]
    public void EquipmentInTheBagShowsWhichClassesWearIt()
    {
        OpenMenu();
        // Weapons[4] opens a description page listing which classes can wear it. 'z' there goes
        // back to ItemMainMenu rather than equipping.
        battleManager.Items.Add(itemList.Weapons[4]);
        Choose(mainMenu, "どうぐ");
        Choose(mainMenu, "そうびひん");
        Choose(mainMenu, "　つえ");
        Assert.IsType<MenuRootEquipDescription>(mainMenu.CurrentMenuObj);
        Assert.Contains("まじゅつし", Engine.ScreenText());
        Keys("z");
        Assert.IsType<ItemMainMenu>(mainMenu.CurrentMenuObj);
    }

    [Fact]
    public void HealingSpellSpendsMpOfItsLevel()
    {
        OpenMenu();
        Member(0).HP = 3;
        // Row '４' picks the priest added by OpenMenu.
        ChooseMember("じゅもん", "４");
        // The priest's own class opens first.
        Assert.Equal("きせき", mainMenu.CurrentMenuObj.CurrentItem.Text);
        // The first 'z' opens the class's list, whose first row is the healing spell. The second
        // picks it and moves to MagicTarget.
        Keys("z");
        Assert.Equal("イヤシ", mainMenu.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        Assert.Equal("MagicTarget", mainMenu.CurrentMenuObj.name);
        Keys("z");
        Assert.True(Member(0).HP > 3);
        // Only level-1 MP (index 0) is checked, because the healing spell draws from its own
        // level's pool.
        Assert.Equal(1, Member(3).MP[0]);
    }

    [Fact]
    public void CureAndReviveSpellsOnTheirTargets()
    {
        OpenMenu();
        Find<PresetCharacters>().AddSecondCharacter("まほ");
        // PriestMagic indices 1 and 7 are switched on and level-3 MP (index 2) is set to 1. The
        // revive spell can then be cast once, leaving 0.
        Member(3).PriestMagic[1] = Member(3).PriestMagic[7] = true;
        Member(3).MaxMP[2] = Member(3).MP[2] = 1;
        // The first member is poisoned. Index 2, the member added by AddSecondCharacter, is dead
        // with 0 HP.
        Member(0).Condition = Condition.どく;
        Member(2).Condition = Condition.し;
        Member(2).HP = 0;
        ChooseMember("じゅもん", "４");
        Keys("z");
        // 'd' moves right from the first spell to the cure spell. 'zz' then casts it and confirms
        // the first member as target.
        Keys("d");
        Assert.Equal("ドクケシ", mainMenu.CurrentMenuObj.CurrentItem.Text);
        Keys("zz");
        Assert.Equal(Condition.ふつう, Member(0).Condition);

        Keys("x");
        // Cancel returns to the spell list. From index 1, two 's' presses go down two rows of
        // three, to index 7, the other spell switched on above.
        Keys("ss");
        Assert.Equal("ソセイ", mainMenu.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        // The dead member is chosen by slot row '３'. Revival should restore full HP and spend the
        // single level-3 MP.
        Choose(mainMenu, "３");
        Assert.Equal(Condition.ふつう, Member(2).Condition);
        Assert.Equal(Member(2).MaxHP, Member(2).HP);
        Assert.Equal(0, Member(3).MP[2]);
    }

    [Fact]
    public void SpellsRefusedWithoutMpOrOutsideTheirPlace()
    {
        OpenMenu();
        Find<PresetCharacters>().AddSecondCharacter("まほ");
        // With the priest's level-1 MP at 0, the spell is refused, and the MP stays 0 rather than
        // going below.
        Member(3).MP[0] = 0;
        ChooseMember("じゅもん", "４");
        Keys("zz");
        Assert.Contains("ＭＰが　たりない！", Engine.ScreenText());
        Assert.Equal(0, Member(3).MP[0]);

        // The mage's attack spell is for battles; a light spell fails in town and keeps its MP.
        mainMenu.ReturnTopMenu();
        // Switching on MageMagic[1] gives the mage a second spell, one row to the right of her
        // attack spell.
        Member(2).MageMagic[1] = true;
        ChooseMember("じゅもん", "３");
        Keys("z");
        Assert.Equal("ヒノコ", mainMenu.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        Assert.Contains("ここでは　つかえない！", Engine.ScreenText());
        // 'z' closes the refusal and 'd' moves to the light spell. Its failure in town keeps MP[0]
        // at 2 and leaves the cursor on MagicNumber.
        Keys("z");
        Keys("d");
        Assert.Equal("アカリ", mainMenu.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        Assert.Equal(2, Member(2).MP[0]);
        Assert.Equal("MagicNumber", mainMenu.CurrentMenuObj.name);
    }

    [Fact]
    public void EquippingAWeaponRaisesAttack()
    {
        OpenMenu();
        Weapon sword = itemList.Weapons[1];
        // The first member's class cannot hold Weapons[4], so only Weapons[1] and the unequip row
        // should be offered.
        battleManager.Items.AddRange(new Item[] { sword, itemList.Weapons[4] });
        // Attack is sampled before equipping so the rise can be compared.
        int attack = Member(0).Attack;
        ChooseMember("そうび", "１");
        Assert.Equal("Equipment", mainMenu.CurrentMenuObj.name);
        // 'z' opens the weapon slot's list. After the choice the menu is back on Equipment, and
        // the sword has moved from Items to AttackWeapon.
        Keys("z");
        // The rod is for casters: only the sword and the unequip row are listed.
        Assert.DoesNotContain("つえ", Engine.ScreenText());
        Choose(mainMenu, "　ロングソード");
        Assert.Equal("Equipment", mainMenu.CurrentMenuObj.name);
        Assert.Same(sword, Member(0).AttackWeapon);
        Assert.True(Member(0).Attack > attack);
        Assert.DoesNotContain(sword, battleManager.Items);

        // The last row takes it off again.
        Keys("z");
        // Picking the last row empties AttackWeapon and puts the same sword object back in Items.
        Choose(mainMenu, "　もどる");
        Assert.Null(Member(0).AttackWeapon);
        Assert.Contains(sword, battleManager.Items);

        // The shoulder keys switch to the next member.
        Keys("e");
        // mainMenu.Party jumps from 0 to 3, passing indices 1 and 2, which hold no member in this
        // test.
        Assert.Equal(3, mainMenu.Party);
        Assert.Contains("そう", Engine.ScreenText());
    }

    [Fact]
    public void BowTakesOffTheShieldButNotTheRing()
    {
        OpenMenu();
        Weapon bow = itemList.Weapons[5];
        // Shields[0] and Shields[2] both go in the Shield slot of the parameters.
        Shield shield = itemList.Shields[0], ring = itemList.Shields[2];
        Member(0).Shield = shield;
        battleManager.Items.AddRange(new Item[] { bow, ring });
        ChooseMember("そうび", "１");
        Keys("z");
        Choose(mainMenu, "　ショートボウ");
        Assert.Same(bow, Member(0).AttackWeapon);
        // Equipping the bow clears the Shield slot and returns that shield object to Items.
        Assert.Null(Member(0).Shield);
        Assert.Contains(shield, battleManager.Items);

        // 's' moves down to the shield slot. The ring can be worn with the bow, so AttackWeapon
        // keeps the bow.
        Keys("s");
        Keys("z");
        Choose(mainMenu, "　まもりのゆびわ");
        Assert.Same(ring, Member(0).Shield);
        Assert.Same(bow, Member(0).AttackWeapon);
    }

    [Fact]
    public void CursedEquipmentCursesAndLocksItsSlot()
    {
        OpenMenu();
        Helmet helmet = itemList.Helmets[0];
        battleManager.Items.Add(helmet);
        // Adding the helmet to CursedItems marks it cursed. It must also be in Items to be offered
        // in the list.
        battleManager.CursedItems.Add(helmet);
        ChooseMember("そうび", "１");
        // Three 's' presses move down three rows to the helmet slot.
        Keys("sss");
        Keys("z");
        Choose(mainMenu, "　かわのぼうし");
        Assert.Equal(Condition.のろい, Member(0).Condition);
        // Equipping curses the wearer and opens EquipError. The first 'z' closes it, and the
        // second tries the locked slot, which leaves the menu on Equipment.
        Assert.Equal("EquipError", mainMenu.CurrentMenuObj.name);
        Keys("z");
        // The locked slot no longer opens its list.
        Keys("z");
        Assert.Equal("Equipment", mainMenu.CurrentMenuObj.name);
        Assert.Same(helmet, Member(0).Helmet);
    }

    [Fact]
    public void StatusShowsTheMemberAndShoulderKeysSwitch()
    {
        OpenMenu();
        ChooseMember("つよさ", "１");
        Assert.IsType<StatusMenuRoot>(mainMenu.CurrentMenuObj);
        // Attack and defense are expected on consecutive lines, joined by CRLF in the screen text.
        Assert.Contains(Member(0).Attack + "\r\n" + Member(0).Defense, Engine.ScreenText());
        Keys("e");
        Assert.Equal(3, mainMenu.Party);
        Assert.Contains("そう", Engine.ScreenText());
    }

    [Fact]
    public void FormationSwapsTwoSlotsOrFlipsTheRows()
    {
        OpenMenu();
        // The party objects are kept so the swap can be checked by reference.
        BattlePlayer first = battleManager.Party[0], priest = battleManager.Party[3];
        Choose(mainMenu, "たいけい");
        // 'z' picks the first slot and waits on Formation2 for a partner. '４' swaps indices 0 and
        // 3 and returns to Formation1.
        Keys("z");
        Assert.Equal("Formation2", mainMenu.CurrentMenuObj.name);
        Choose(mainMenu, "４");
        Assert.Same(priest, battleManager.Party[0]);
        Assert.Same(first, battleManager.Party[3]);
        Assert.Equal("Formation1", mainMenu.CurrentMenuObj.name);

        // Only a change in FormationFrontThree is checked, so the test holds for either starting
        // value.
        bool frontThree = battleManager.FormationFrontThree;
        Keys("zz");
        Assert.NotEqual(frontThree, battleManager.FormationFrontThree);
    }

    [Fact]
    public void SkillsListCommandsAndLevelsAndLeftShowsInherited()
    {
        OpenMenu();
        // A priest-class skill is added to the first member's SkillsKeisho list, so the inherited
        // page has a row to show.
        Member(0).SkillsKeisho.Add(Member(3).ClassParameter.SkillList[2]);
        ChooseMember("スキル", "１");
        Assert.Contains("まもる", Engine.ScreenText());
        Assert.Contains("Lv2 ：★ちからじまん", Engine.ScreenText());
        // 'a' switches to the SkillKeisho page, where the added skill carries the Selected mark.
        Keys("a");
        Assert.Equal("SkillKeisho", mainMenu.CurrentMenuObj.name);
        Assert.Contains(Selected + "★しんじんぶかい", Engine.ScreenText());
        // Cancel leaves both lists.
        Keys("x");
        Assert.Equal("MainMenuPlayer", mainMenu.CurrentMenuObj.name);
    }

    [Fact]
    public void SuspendAndGiveUpAreRefusedInTown()
    {
        OpenMenu();
        Choose(mainMenu, "ちゅうだん");
        // Both rows leave the current menu on FirstMenuRoot. HP is still 14, so giving up did
        // nothing to the party.
        Assert.Same(mainMenu.FirstMenuRoot, mainMenu.CurrentMenuObj);
        Choose(mainMenu, "ぜんめつ");
        Assert.Same(mainMenu.FirstMenuRoot, mainMenu.CurrentMenuObj);
        Assert.Equal(14, Member(0).HP);
    }
}

/// <summary>
/// The main menu, the party panel and the shortcut window in the tower: suspend, give up, the
/// field spells that need the map, the quick field action and the shortcuts.
/// </summary>
public class FieldMenuTests : GameTest
{
    /// <summary>
    /// Set by EnterTower, which every test calls first.
    /// </summary>
    RPGSceneManager rpg;
    MainMenu mainMenu;

    // A new game, then floor 1 at the start (2,2) facing north, with no random battles.
    void EnterTower()
    {
        rpg = EnterDungeon();
        mainMenu = Find<MainMenu>();
        Assert.True(rpg.InDungeon);
    }

    /// <summary>
    /// Formats the player's floor and grid position. For example, floor 1 at x 6, y 6 gives '1F
    /// (6,6)'; tests compare these as plain strings.
    /// </summary>
    static string Place()
    {
        Player player = Find<Player>();
        return player.Floor + "F (" + player.Pos.x + "," + player.Pos.y + ")";
    }

    [Fact]
    public void SuspendThenContinueResumesAtTheSameFloorAndPlace()
    {
        EnterTower();
        // The party moves before suspending, so resuming at the start square would not pass.
        Keys("dd");
        string place = Place();
        Keys("m");
        Choose(mainMenu, "ちゅうだん");
        Choose(mainMenu, "はい");
        // After confirming, the RPG scene's object is gone and the title object exists.
        Assert.Null(GameObject.Find(Scenes.RPGSceneName));
        Assert.NotNull(GameObject.Find("Title"));

        // The first 'z' opens LoadMenu with its suspend row selected. The second resumes, and
        // RPGSceneManager is looked up again instead of reusing rpg.
        Keys("z");
        Assert.Equal("ちゅうだん", Find<LoadMenu>().CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        Assert.True(Find<RPGSceneManager>().InDungeon);
        Assert.Equal(place, Place());
    }

    [Fact]
    public void SaveIsRefusedInTheDungeon()
    {
        EnterTower();
        Keys("m");
        Choose(mainMenu, "セーブ");
        Assert.Same(mainMenu.FirstMenuRoot, mainMenu.CurrentMenuObj);
        // The save row stays on the first page and is drawn in a colour other than white in the
        // dungeon.
        Assert.NotEqual(Color.white, mainMenu.FirstMenuRoot.CurrentItem.TextObj.color);
    }

    [Fact]
    public void GiveUpReturnsToTown()
    {
        EnterTower();
        Keys("m");
        Choose(mainMenu, "ぜんめつ");
        Choose(mainMenu, "はい");
        Assert.Contains("ぜんめつした", Engine.ScreenText());
        // PressUntil presses 'z' until the town reports InTown, so the test does not depend on how
        // many messages come first.
        PressUntil("z", () => Find<Town>().InTown);
        Assert.False(rpg.InDungeon);
    }

    // A mage in slot 3 and a priest in slot 4 who know every spell, with MP at every level.
    void AddCasters()
    {
        PresetCharacters presets = Find<PresetCharacters>();
        presets.AddSecondCharacter("まほ");
        presets.AddThirdCharacter("そう");
        // Indices 2 and 3 hold the two members just added.
        foreach (int slot in new[] { 2, 3 })
        {
            BattleParameterBase caster = Find<BattleManager>().Party[slot].BattleParameter;
            // Every one of the 18 entries in both spell tables is switched on for each caster,
            // whatever its class.
            for (int i = 0; i < 18; i++)
            {
                caster.MageMagic[i] = caster.PriestMagic[i] = true;
            }
            // All six MP levels are set to 3 for current and max, so one level-1 cast leaves 2, as
            // the light test checks.
            for (int level = 0; level < 6; level++)
            {
                caster.MaxMP[level] = caster.MP[level] = 3;
            }
        }
    }

    // From the field: the main menu, the caster, the spell class and the spell at this index.
    void Cast(string slot, string magicClass, int spell)
    {
        Keys("m");
        Choose(mainMenu, "じゅもん");
        Choose(mainMenu, slot);
        Choose(mainMenu, magicClass);
        // The spell index becomes spell / 3 presses of 's' then spell % 3 of 'd'. For example, 13
        // gives 'ssss' then 'd', and 7 gives 'ss' then 'd'.
        Keys(new string('s', spell / 3) + new string('d', spell % 3));
        // The spell's flash, then the menu closes.
        Keys("z.");
    }

    [Fact]
    public void LightSpellClosesTheMenuThenLightsUp()
    {
        EnterTower();
        AddCasters();
        // The radius is sampled before casting; the increase is checked only after the closing
        // messages.
        float radius = Find<DungeonLight>().LightRadius;
        Cast("３", "まほう", 1);
        Assert.False(mainMenu.gameObject.activeSelf);
        Assert.Contains("ダンジョンを　あかるくてらす！", Engine.ScreenText());
        // Index 1 gives a single 'd'. Its cost comes from level-1 MP, which falls from 3 to 2.
        Assert.Equal(2, Find<BattleManager>().Party[2].BattleParameter.MP[0]);
        Keys("z..");
        Assert.True(Find<DungeonLight>().LightRadius > radius);
    }

    [Fact]
    public void TorchFromTheBagIsUsedUpAndLightsUp()
    {
        EnterTower();
        // NormalItems[3] is the only item, so an empty bag afterwards shows the torch was used up.
        Item torch = Find<ItemListManager>().NormalItems[3];
        Find<BattleManager>().Items.Add(torch);
        float radius = Find<DungeonLight>().LightRadius;
        Keys("m");
        Choose(mainMenu, "どうぐ");
        Choose(mainMenu, "つかう");
        Choose(mainMenu, "　たいまつ");
        Assert.False(mainMenu.gameObject.activeSelf);
        Assert.Empty(Find<BattleManager>().Items);
        Keys("z..");
        Assert.True(Find<DungeonLight>().LightRadius > radius);
    }

    [Fact]
    public void EscapeSpellReturnsToTown()
    {
        EnterTower();
        AddCasters();
        // Index 5 of the priest list is reached with 's' then 'dd'.
        Cast("４", "きせき", 5);
        Assert.Contains("ダンジョンから　だっしゅつ！", Engine.ScreenText());
        PressUntil("z", () => Find<Town>().InTown);
        Assert.False(rpg.InDungeon);
    }

    [Fact]
    public void MapSpellMapsAndShowsTheFloor()
    {
        EnterTower();
        AddCasters();
        // Index 4 is reached with one 's' and one 'd'. The map object is active after the message
        // and inactive after cancel.
        Cast("３", "まほう", 4);
        Assert.Contains("あたりのちけいを　マッピングした！", Engine.ScreenText());
        Keys("z");
        Assert.True(Find<DungeonMap>().gameObject.activeSelf);
        Keys("x");
        Assert.False(Find<DungeonMap>().gameObject.activeSelf);
    }

    [Fact]
    public void UnlockSpellOpensTheLockedDoorInFront()
    {
        EnterTower();
        AddCasters();
        // With no door in front the spell fails and keeps its MP.
        Cast("３", "まほう", 10);
        // Level-4 MP (index 3) is still 3, so the failed unlock spent nothing. The menu stays open
        // and is closed directly.
        Assert.Equal(3, Find<BattleManager>().Party[2].BattleParameter.MP[3]);
        Assert.True(mainMenu.gameObject.activeSelf);
        mainMenu.Close();
        Keys(".");

        // This walk leads from (2,2) to (6,6), next to the locked door at (7,6) that the final 'd'
        // passes through.
        Keys("dddddwwwwwd");
        Assert.Equal("1F (6,6)", Place());
        Cast("３", "まほう", 10);
        Assert.Contains("トビラの　かぎが　ひらいた！", Engine.ScreenText());
        Keys("z..d");
        Assert.Equal("1F (7,6)", Place());
    }

    [Fact]
    public void TeleportSpellGoesToTheSquareChosenOnTheMap()
    {
        EnterTower();
        AddCasters();
        Keys("ddd");
        Assert.Equal("1F (4,2)", Place());
        // Index 13 is reached with 'ssss' then 'd'. This spell leaves DungeonMapMenu open instead
        // of closing the menu.
        Cast("３", "まほう", 13);
        DungeonMapMenu map = Find<DungeonMapMenu>();
        Assert.True(map.gameObject.activeSelf);
        // The map's cursor starts on (0,0); an unmapped square is refused.
        Keys("wwdd");
        Keys("z");
        Assert.True(map.gameObject.activeSelf);
        Keys("x");
        // Level-5 MP (index 4) stays 3, so a refused square costs nothing.
        Assert.Equal(3, Find<BattleManager>().Party[2].BattleParameter.MP[4]);
        // Cancel is pressed until the main menu closes, however many layers are open.
        PressUntil("x", () => !mainMenu.gameObject.activeSelf);

        // Mapped by the map spell first.
        Cast("３", "まほう", 4);
        Keys("z");
        Keys("x");
        Cast("３", "まほう", 13);
        // From (0,0), 'wwdd' lands on (2,2), the start square, which the map spell has now mapped,
        // so the party ends there.
        Keys("wwdd");
        Keys("z");
        Assert.False(map.gameObject.activeSelf);
        PressUntil("z", () => Place() == "1F (2,2)");
    }

    [Fact]
    public void LiftSpellRisesThroughTheHoleAbove()
    {
        EnterTower();
        AddCasters();
        // On the highest floor reached the spell bumps the ceiling and leaves the party in place.
        Cast("３", "まほう", 15);
        // The bump message is waited for by its key as it appears on the screen.
        PressUntil("z", () => Engine.ScreenText().Contains("MAGIC_FIELD_MESSAGE02"));
        Keys("z.");
        Assert.Equal("1F (2,2)", Place());

        // Up to floor 2, then down its hole onto floor 1's (15,6).
        Keys("ddddddddd" + "dwwwwddddddww");
        // The walk climbs to floor 2 and falls through its hole. The wait lasts until the party is
        // on floor 1's (15,6) with input enabled again.
        PressUntil("z", () => Place() == "1F (15,6)" && rpg.IsInputEnable);
        Cast("３", "まほう", 15);
        // Cast under the hole, the spell is expected to carry the party up to floor 2.
        PressUntil("z", () => Place().StartsWith("2F"));
    }

    [Fact]
    public void TrapSightAndRepelActAfterTheMenu()
    {
        EnterTower();
        AddCasters();
        // Index 14 of the priest list is reached with 'ssss' then 'dd'.
        Cast("４", "きせき", 14);
        Assert.Contains("ワナが　みえるようになった！", Engine.ScreenText());
        Keys("z.");
        // Trap sight is kept on the map manager's save data.
        Assert.True(Find<MapManager>().MapSaveData.IsVisibleTrap);

        Cast("３", "まほう", 7);
        Assert.Contains("ENENT_MESSAGE13", Engine.ScreenText());
        Keys("z.");
        // The ward lasts 100 steps, then says it has worn off.
        for (int i = 0; i < 40 && !Engine.ScreenText().Contains("ENENT_MESSAGE14"); i++)
        {
            Keys(i % 2 == 0 ? "dddd" : "aaaa");
        }
        Assert.Contains("ENENT_MESSAGE14", Engine.ScreenText());
    }

    [Fact]
    public void PartyCursorPicksTheRowAndATapRunsItsFieldAction()
    {
        EnterTower();
        AddCasters();
        // PartyNum and IsSelectedRaceSkill tell which member and which of the member's two rows
        // the party panel has selected.
        SubMenu subMenu = Find<SubMenu>();
        // The panel takes the new members when the menu closes.
        Keys("m");
        // The first 'x' closes the menu. The second taps the selected row of the first member, a
        // guard that sets IsDeffence on the active map.
        Keys("x");
        Keys("x");
        Assert.Contains("あは　みをまもった！", Engine.ScreenText());
        Keys("z");
        Assert.True(rpg.ActiveMap.IsDeffence);

        // Right: the class row, then past the empty slots to the mage's race row.
        Keys("e");
        Assert.False(subMenu.IsSelectedRaceSkill);
        Keys("e");
        Assert.Equal(2, subMenu.PartyNum);
        Keys("x");
        Assert.Contains("まほは　めいそうを　はじめた！", Engine.ScreenText());
        Keys("z");
        Assert.Contains("しかし　なにもおこらなかった…", Engine.ScreenText());
        Keys("z");

        // A dead member's rows are skipped.
        Find<BattleManager>().Party[2].BattleParameter.Condition = Condition.し;
        Keys("m");
        Keys("x");
        Assert.Equal(3, subMenu.PartyNum);
        Keys("q");
        Assert.Equal(0, subMenu.PartyNum);
    }

    [Fact]
    public void ShortcutsUseTheRegisteredCommandLightAndMap()
    {
        EnterTower();
        ItemListManager items = Find<ItemListManager>();
        BattleManager battleManager = Find<BattleManager>();
        // Held Cancel shows the window with the registered command.
        StandInKeyboard.Hold("Cancel");
        Engine.RunSeconds(0.5f);
        Assert.Contains("ENENT_MESSAGE56", Engine.ScreenText());
        StandInKeyboard.Release("Cancel");
        Keys(".");
        Assert.DoesNotContain("ENENT_MESSAGE56", Engine.ScreenText());

        // Nothing registered yet; then the selected row's command is registered and used.
        Keys("cd");
        Assert.Contains("ENENT_MESSAGE58", Engine.ScreenText());
        Keys("z");
        Keys("cs");
        Assert.Contains("ENENT_MESSAGE55", Engine.ScreenText());
        // The panel's selected row is the first member's guard command, so that becomes
        // SpecialCommand.
        Assert.Equal("まもる", Find<ShortCutCommand>().SpecialCommand.CommandName);
        Keys("z");
        Keys("cd");
        Assert.Contains("あは　みをまもった！", Engine.ScreenText());
        Keys("z");

        // Light: no one knows it and no torch; then the torch is used up.
        Keys("ca");
        Assert.Contains("ENENT_MESSAGE51", Engine.ScreenText());
        Keys("z");
        // NormalItems[3] here and NormalItems[4] below are each the only item, so an empty bag
        // shows each was used up.
        battleManager.Items.Add(items.NormalItems[3]);
        float radius = Find<DungeonLight>().LightRadius;
        Keys("ca");
        Assert.Contains("ENENT_MESSAGE53", Engine.ScreenText());
        Keys("z..");
        Assert.True(Find<DungeonLight>().LightRadius > radius);
        Assert.Empty(battleManager.Items);

        // Map: the map paper maps and shows the floor.
        battleManager.Items.Add(items.NormalItems[4]);
        Keys("cw");
        Keys("z");
        Assert.True(Find<DungeonMap>().gameObject.activeSelf);
        Keys("x");
        Assert.Empty(battleManager.Items);
    }

    // The first member takes this class; its class row is picked and tapped.
    void TapClassCommand(ClassJob job)
    {
        // The class is set on the first member's parameters before the menu opens.
        Find<BattleManager>().Party[0].BattleParameter.ClassJob = job;
        Keys("m");
        Keys("x");
        // 'e' is pressed until the panel is on the first member's class row rather than the race
        // row.
        PressUntil("e", () => !Find<SubMenu>().IsSelectedRaceSkill && Find<SubMenu>().PartyNum == 0);
        Keys("x");
    }

    [Fact]
    public void ClassCommandsThatNeedNoTile()
    {
        EnterTower();
        TapClassCommand(ClassJob.たんけんか);
        Assert.Contains("あは　コンパスを　ながめた！", Engine.ScreenText());
        Keys("z");
        // The compass's second message shows the floor number, 1 here.
        Assert.Contains("・かいそう：１", Engine.ScreenText());
        Keys("z");

        TapClassCommand(ClassJob.にんじゃ);
        // 'zz' steps through the ninja's messages before IsNinjutsu is checked.
        Keys("zz");
        Assert.True(rpg.ActiveMap.IsNinjutsu);

        TapClassCommand(ClassJob.さむらい);
        // With no katana equipped, the samurai row only gives a refusal.
        Assert.Contains("あは　カタナをそうびしていない！", Engine.ScreenText());
        Keys("z");

        // The sage lifts the curse of the first cursed member, the empty slots passed over.
        Find<PresetCharacters>().AddThirdCharacter("そう");
        BattlePlayer cursed = Find<BattleManager>().Party[3];
        // Helmet, Condition and CursedItem are all set, so the sage has a curse to lift.
        cursed.BattleParameter.Helmet = Find<ItemListManager>().Helmets[0];
        cursed.BattleParameter.Condition = Condition.のろい;
        cursed.BattleParameter.CursedItem = ItemKind.Helmet;
        TapClassCommand(ClassJob.けんじゃ);
        // The wait also needs input back, so all of the sage's messages have been dismissed.
        PressUntil("z", () => cursed.BattleParameter.Condition == Condition.ふつう && rpg.IsInputEnable);
    }

    [Fact]
    public void MeditationAndStaffBreakTheTilesThatAllowThem()
    {
        EnterTower();
        AddCasters();
        SubMenu subMenu = Find<SubMenu>();
        // Floor 2, facing its magic wall (9,11) from the west.
        Keys("ddddddddd");
        Keys("aa" + "wwwwwwwwww" + "d");
        Assert.Equal("2F (8,11)", Place());
        // The mage is an elf: her race row meditates.
        PressUntil("e", () => subMenu.PartyNum == 2 && subMenu.IsSelectedRaceSkill);
        Keys("x");
        Assert.Contains("まほは　めいそうを　はじめた！", Engine.ScreenText());
        // The first wait is for the illusion message to appear, and the second for it to go. Only
        // then does the next 'd' move instead of closing a message.
        PressUntil("z", () => Engine.ScreenText().Contains("まぼろしだった"));
        PressUntil("z", () => !Engine.ScreenText().Contains("まぼろしだった"));
        Keys("d");
        Assert.Equal("2F (9,11)", Place());

        // Her class row's staff breaks the barrier (11,11), faced from below.
        Keys("ss" + "ddd" + "w");
        Assert.Equal("2F (11,10)", Place());
        Keys("e");
        Keys("x");
        Assert.Contains("まほは　まほうのちからを　ねりあげた！", Engine.ScreenText());
        PressUntil("z", () => Engine.ScreenText().Contains("けっかいが　こわれた！"));
        PressUntil("z", () => !Engine.ScreenText().Contains("けっかいが　こわれた！"));
        Keys("w");
        Assert.Equal("2F (11,11)", Place());
    }

    [Fact]
    public void RaceCommandsTackleTheWallAndDash()
    {
        EnterTower();
        SubMenu subMenu = Find<SubMenu>();
        Find<PresetCharacters>().AddThirdCharacter("そう");
        Keys("m");
        Keys("x");
        Keys("aa");
        Assert.Equal("1F (1,2)", Place());
        // 'e' is pressed until the panel is on the priest's race row (index 3).
        PressUntil("e", () => subMenu.PartyNum == 3 && subMenu.IsSelectedRaceSkill);
        Keys("x");
        Assert.Contains("そうは　しょうめんに　たいあたりした！", Engine.ScreenText());
        PressUntil("z", () => Engine.ScreenText().Contains("そう「いてて…」"));
        Keys("z");

        // A hero's skill turns the race command into a two-square dash.
        BattleParameterBase first = Find<BattleManager>().Party[0].BattleParameter;
        // Hero-class SkillList[20] is added to the first member's Skills, which changes that
        // member's race command.
        first.Skills.Add(Find<InitParameterManager>().ClassParameters[(int)ClassJob.ゆうしゃ].SkillList[20]);
        Keys("m");
        Keys("x");
        // The party is at (1,2) facing west, so 'd' only turns it east; the two-square dash then
        // ends at (3,2).
        Keys("d");
        PressUntil("q", () => subMenu.PartyNum == 0 && subMenu.IsSelectedRaceSkill);
        Keys("x");
        Assert.Equal("1F (3,2)", Place());
    }

    [Fact]
    public void MonsterCallForcesOneOfTheFloorsBattles()
    {
        EnterTower();
        // The skill turns the first member's race row into the monster call.
        Find<BattleManager>().Party[0].BattleParameter.Skills.Add(GameData.Skills["mamonoyobi"]);
        Keys("m");
        Keys("x");
        // A seed whose pick among all the tower's encounters would lie past floor 1's two.
        Random.InitState(2);
        Keys("x");
        PressUntil(".", () => rpg.BattleSystem.IsInBattle);
        // Every enemy in the encounter must carry one of the three listed names, whatever the seed
        // would otherwise pick.
        Assert.All(rpg.BattleSystem.Encounter.Enemies, enemy => Assert.Contains(enemy.Name, new[] { "スライム", "ゴブリン", "コウモリ" }));
    }

    [Fact]
    public void KatanaCutsThePole()
    {
        EnterTower();
        BattleParameterBase first = Find<BattleManager>().Party[0].BattleParameter;
        first.ClassJob = ClassJob.さむらい;
        // With Weapons[3] in hand, the samurai row acts instead of refusing.
        first.AttackWeapon = Find<ItemListManager>().Weapons[3];
        // Floor 2, facing its pole (13,2).
        Keys("ddddddddd");
        Keys("ddd");
        Assert.Equal("2F (12,2)", Place());
        Keys("e");
        Keys("x");
        Assert.Contains("あは　すばやく　カタナをぬいた！", Engine.ScreenText());
        // The wait ends once square (13,2) is movable, meaning the pole is gone.
        PressUntil("z", () => rpg.ActiveMap.GetMassData(new Vector3Int(13, 2, 0)).isMovable);
    }

    [Fact]
    public void PrayerAtThePrayerSpotOpensItsStair()
    {
        EnterTower();
        AddCasters();
        SubMenu subMenu = Find<SubMenu>();
        // Floor 3, facing its prayer spot (13,10) from the south.
        Keys("ddddddddd" + "www");
        Keys("ddddd" + "wwwwww");
        Assert.Equal("3F (13,9)", Place());
        // The wait is for the priest's class row, not the race row.
        PressUntil("e", () => subMenu.PartyNum == 3 && !subMenu.IsSelectedRaceSkill);
        Keys("x");
        Assert.Contains("そうは　ふしぎな　おまじないをした！", Engine.ScreenText());
        // The stair flag and restored input together mark the end of the prayer event.
        PressUntil("z", () => rpg.EventFlag.IsOpenFloor6Stair && rpg.IsInputEnable);
    }

    [Fact]
    public void ThiefStealsFromTheNpcAndTheHerosCourageLightsTheSword()
    {
        EnterTower();
        Find<PresetCharacters>().AddThirdCharacter("ゆう");
        Find<BattleManager>().Party[3].BattleParameter.ClassJob = ClassJob.ゆうしゃ;
        // Race is set to Thief on the first member, whose race row then steals.
        Find<BattleManager>().Party[0].BattleParameter.Race = Race.Thief;
        SubMenu subMenu = Find<SubMenu>();
        Keys("m");
        Keys("x");
        // Floor 2, facing the challenger's friend (14,9), a man with a herb: stolen once.
        Keys("ddddddddd");
        Keys("dwwwwddddddddwwwwaaaaw");
        Assert.Equal("2F (14,8)", Place());
        Keys("x");
        Assert.Contains("BATTLE_PARTY_ACTION10", Engine.ScreenText());
        PressUntil("z", () => Find<BattleManager>().Items.Exists(item => item.NameItem == "やくそう"));
        // A second try only reaches the other message key, and Items still holds one item, so the
        // man is robbed once.
        Keys("x");
        PressUntil("z", () => Engine.ScreenText().Contains("BATTLE_PARTY_ACTION7"));
        Keys("z");
        Assert.Single(Find<BattleManager>().Items);

        // The dragon (10,15), faced from the south, is no man: the command hands over its stone.
        Keys("aaaaaaa" + "wwwwwww" + "ddd" + "w");
        Assert.Equal("2F (10,14)", Place());
        Keys("x");
        // The dragon gives no steal message, yet the wait lasts until the stone is in the bag.
        Assert.DoesNotContain("BATTLE_PARTY_ACTION10", Engine.ScreenText());
        PressUntil("z", () => Find<BattleManager>().Items.Exists(item => item.NameItem == "つきのいし"));

        // On to the sword's tile (14,15), faced from the south, with the sword in hand.
        rpg.EventFlag.HasBraveSword = true;
        Keys("ddddd" + "w");
        Assert.Equal("2F (14,14)", Place());
        PressUntil("e", () => subMenu.PartyNum == 3 && !subMenu.IsSelectedRaceSkill);
        Keys("x");
        Assert.Contains("ゆうは　ゆうきをふりしぼった！", Engine.ScreenText());
        PressUntil("z", () => Engine.ScreenText().Contains("けんが　ひかりを　はなった！"));
        // The light sword replaces the first member's weapon, not the weapon of the member who
        // tapped the row.
        Assert.Equal("ひかりのつるぎ", Find<BattleManager>().Party[0].BattleParameter.AttackWeapon.NameItem);
        Keys("z");
    }
}
