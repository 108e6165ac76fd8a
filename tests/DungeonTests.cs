using System;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// The tower: entering, walking, the floors' event tiles, traps and NPCs, the map, returning to
/// town. Random battles are kept out (Player.isNotEncount) unless a test wants one.
/// </summary>
public class DungeonTests : GameTest
{
    // The party's place as the screen's last line shows it.
    static string Place()
    {
        string screen = Program.Screen();
        int start = screen.LastIndexOf('[');
        return start < 0 ? "" : screen.Substring(start, screen.IndexOf(']', start) - start + 1);
    }

    /// <summary>
    /// A new game, then "ダンジョンへ" from the town menu: floor 1 at the start.
    /// </summary>
    static RPGSceneManager EnterDungeon()
    {
        NewGame("あ");
        Set(Find<Player>(), "isNotEncount", true);
        Choose(Find<TownMenu>(), "ダンジョンへ");
        Keys(".");
        return Find<RPGSceneManager>();
    }

    // From the start, through the door, onto floor 1's stairs up: floor 2 at (9,2) facing east.
    static void ClimbToFloor2()
    {
        Keys("ddddddddd");
    }

    // On to floor 3 at (9,4) facing north.
    static void ClimbToFloor3()
    {
        ClimbToFloor2();
        Keys("www");
    }

    // From the start into the east room of floor 1, at (8,3) facing north.
    static void IntoEastRoom()
    {
        Keys("ddddddddww");
    }

    static BattleParameterBase Hero => Find<BattleManager>().Party[0].BattleParameter;

    static bool Has(string item) => Find<BattleManager>().Items.Exists(i => i.NameItem == item);

    // Decide until the message window is empty.
    static void CloseMessages()
    {
        PressUntil("z", () => Array.TrueForAll(Find<MessageWindow>().GetComponentsInChildren<TMPro.TextMeshProUGUI>(),
            text => text.text == "") && !Find<RPGSceneManager>().Player.IsMoving);
    }

    [Fact]
    public void DungeonEntryFromTownStartsOnFloorOne()
    {
        RPGSceneManager rpg = EnterDungeon();
        Assert.True(rpg.InDungeon);
        Assert.Equal("[1F (2,2) north]", Place());
        Assert.Equal(1, rpg.MapManager.FloorMax);
    }

    [Fact]
    public void FirstPressTurnsNextStepsAndWallBumpStays()
    {
        EnterDungeon();
        Keys("a");
        Assert.Equal("[1F (2,2) west]", Place());
        Keys("a");
        Assert.Equal("[1F (1,2) west]", Place());
        Keys("a");
        Assert.Equal("[1F (1,2) west]", Place());
    }

    [Fact]
    public void WalkingIntoDoorOpensItThenSteps()
    {
        EnterDungeon();
        Keys("ddddd");
        Assert.Equal("[1F (6,2) east]", Place());
        Keys("d");
        Assert.Equal("[1F (6,2) east]", Place());
        Keys("d");
        Assert.Equal("[1F (7,2) east]", Place());
    }

    [Fact]
    public void StairsChangeFloorBothWays()
    {
        RPGSceneManager rpg = EnterDungeon();
        ClimbToFloor2();
        Assert.Equal("[2F (9,2) east]", Place());
        Assert.Equal(2, rpg.MapManager.FloorMax);
        // Arriving on a stair does not take it: step off and back on.
        Keys("aad");
        Assert.Equal("[2F (8,2) east]", Place());
        Keys("d");
        Assert.Equal("[1F (9,2) east]", Place());
    }

    [Fact]
    public void ExitLeadsBackToTown()
    {
        RPGSceneManager rpg = EnterDungeon();
        Keys("ss");
        PressUntil(".", () => Find<Town>().InTown && Engine.ScreenText().Contains("ダンジョンへ"));
        Assert.False(rpg.InDungeon);
    }

    [Fact]
    public void TrialStairOnFloorThreeRefusesFloorFourAndSendsToTown()
    {
        RPGSceneManager rpg = EnterDungeon();
        ClimbToFloor2();
        Keys("www");
        Assert.Equal("[3F (9,4) north]", Place());
        Keys("ww");
        Assert.Contains("TRIAL_MESSAGE01", Engine.ScreenText());
        Assert.Equal(3, rpg.MapManager.Floor);
        Keys("z");
        PressUntil(".", () => Find<Town>().InTown);
        Assert.False(rpg.InDungeon);
    }

    [Fact]
    public void ChestGivesItsItemOnce()
    {
        EnterDungeon();
        Keys("ddwz");
        Assert.Contains("ENENT_MESSAGE16", Engine.ScreenText());
        CloseMessages();
        Keys("z");
        Assert.Contains("ENENT_MESSAGE17", Engine.ScreenText());
        Assert.Single(Find<BattleManager>().Items.FindAll(i => i.NameItem == "ちずのかみ"));
    }

    [Fact]
    public void MoneyChestAddsMoney()
    {
        EnterDungeon();
        int money = Find<BattleManager>().Money;
        Keys("dddwz");
        Assert.Equal(money + 50, Find<BattleManager>().Money);
    }

    [Fact]
    public void HealingSpringHealsOnYesOnly()
    {
        EnterDungeon();
        Hero.HP = 3;
        Keys("ddddwz");
        Assert.Contains("いいえ", Engine.ScreenText());
        Keys("sz");
        Assert.Equal(3, Hero.HP);
        CloseMessages();
        Keys("zz");
        PressUntil("z", () => Hero.HP == Hero.MaxHP);
    }

    [Fact]
    public void PoisonTrapPoisonsHealthyMemberAndStepsCostHp()
    {
        EnterDungeon();
        // The trap tries five random party slots; this seed hits the one member.
        UnityEngine.Random.InitState(2);
        Keys("aawww");
        CloseMessages();
        Assert.Equal(Condition.どく, Hero.Condition);
        Assert.True(Find<MapManager>().IsOpenTrap[1 + 4 * 20]);
        int hp = Hero.HP;
        Keys("s");
        Keys("s");
        Assert.Equal(hp - 1, Hero.HP);
    }

    [Fact]
    public void PoisonWipeSendsPartyToTownWithHalfTheMoney()
    {
        RPGSceneManager rpg = EnterDungeon();
        Find<BattleManager>().Money = 101;
        Hero.Condition = Condition.どく;
        Hero.HP = 1;
        Keys("d");
        Keys("d");
        Assert.Contains("ちからつきた", Engine.ScreenText());
        CloseMessages();
        PressUntil(".", () => Find<Town>().InTown);
        Assert.False(rpg.InDungeon);
        Assert.Equal(50, Find<BattleManager>().Money);
    }

    [Fact]
    public void LightShrinksEachStep()
    {
        EnterDungeon();
        DungeonLight light = Find<DungeonLight>();
        Assert.Equal(3.5f, light.LightRudius);
        Keys("dd");
        Assert.Equal(3.5f - 1f / 32, light.LightRudius, 3);
    }

    [Fact]
    public void LockedDoorNeedsItsKeyAndUsesIt()
    {
        EnterDungeon();
        Keys("dddddwwwwwd");
        Assert.Equal("[1F (6,6) east]", Place());
        Keys("z");
        Assert.Contains("かぎが　かかっている", Engine.ScreenText());
        CloseMessages();
        // The key from the chest at (12,2), then the door from the east side.
        Keys("sssss");
        Keys("ddddwwddddds");
        Keys("z");
        CloseMessages();
        Assert.True(Has("とびらのかぎ"));
        Keys("aaaaawwwwa");
        Assert.Equal("[1F (8,6) west]", Place());
        Keys("z");
        Assert.Contains("とびらのかぎを　つかいますか？", Engine.ScreenText());
        Keys("z");
        CloseMessages();
        Assert.False(Has("とびらのかぎ"));
        Keys("a");
        Assert.Equal("[1F (7,6) west]", Place());
    }
}
