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

    // From the start, through the door, onto floor 1's stairs up: floor 2 at (9,2).
    static void ClimbToFloor2()
    {
        Keys("ddddddddd");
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
}
