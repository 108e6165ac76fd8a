/*
 * Walks the tower by key presses and checks where the party stands, what it carries, its money,
 * the event flags and the light. Each test begins with EnterDungeon, at (2,2) facing north on
 * floor 1, then sends letters through Keys: w, a, s and d turn or step, z decides and x cancels.
 * CloseMessages and PressUntil keep pressing until the message window empties or a condition
 * holds. Place reads the position from the screen text, and other checks read scene components
 * found by type. ClimbToFloor2, ClimbToFloor3 and IntoEastRoom are fixed routes from the entry
 * tile, so they hold only when called right after EnterDungeon.
 */
using System;
using UnityEngine;
using Xunit;
using static SceneKit;

/// <summary>
/// The tower: entering, walking, the floors' event tiles, traps and NPCs, the map, returning to
/// town. Random and fixed battles are kept out (Player.isNotEncount): the battle is another part.
/// </summary>
public class DungeonTests : GameTest
{
    // The party's place as the screen's last line shows it.
    static string Place()
    {
        // Takes the last bracketed span on the screen, so any earlier '[' is ignored. With no '['
        // at all it returns an empty string, and a position check then fails rather than throwing.
        string screen = Program.Screen();
        int start = screen.LastIndexOf('[');
        // The length runs from '[' through ']' inclusive: with '[' at index 40 and ']' at 55 it is
        // 55 - 40 + 1 = 16 characters, so the brackets stay in the result the tests compare.
        return start < 0 ? "" : screen.Substring(start, screen.IndexOf(']', start) - start + 1);
    }

    // From the start, through the door, onto floor 1's stairs up: floor 2 at (9,2) facing east.
    static void ClimbToFloor2()
    {
        // From (2,2) facing north, the first d only turns east and the next four reach (6,2). The
        // sixth opens the door ahead without moving, and the last three step to (7,2), (8,2) and
        // onto the stair at (9,2).
        Keys("ddddddddd");
    }

    // On to floor 3 at (9,4) facing north.
    static void ClimbToFloor3()
    {
        ClimbToFloor2();
        // Floor 2 is entered facing east, so the first w only turns north. The other two step to
        // (9,3) and onto the stair at (9,4), which keeps the same coordinates on floor 3.
        Keys("www");
    }

    // From the start into the east room of floor 1, at (8,3) facing north.
    static void IntoEastRoom()
    {
        // Eight d presses follow ClimbToFloor2's route but stop at (8,2), one tile before the
        // stair. The first w turns north and the second steps to (8,3).
        Keys("ddddddddww");
    }

    /// <summary>
    /// Looked up through Find on every access, so it reads whoever is in party slot 0 at that
    /// moment.
    /// </summary>
    static BattleParameterBase Hero => Find<BattleManager>().Party[0].BattleParameter;

    /// <summary>
    /// Matches by name only, so it is true when any carried item has that name.
    /// </summary>
    static bool Has(string item) => Find<BattleManager>().Items.Exists(i => i.NameItem == item);

    // Decide on each message until none comes for a while (an event may pause between them).
    static void CloseMessages()
    {
        // Each round presses '..' and then checks the window. A window with no text left ends the
        // loop; otherwise z advances to the next message. Thirty rounds bound an event that keeps
        // opening messages.
        for (int i = 0; i < 30; i++)
        {
            Keys("..");
            // Array.TrueForAll returns true for an empty array, so a window with no text
            // components also counts as closed.
            if (Array.TrueForAll(Find<MessageWindow>().GetComponentsInChildren<TMPro.TextMeshProUGUI>(), text => text.text == ""))
            {
                return;
            }
            Keys("z");
        }
        // Reached only when all thirty rounds still found text in the window.
        Assert.Fail("a message stays open");
    }

    // Confirms the name a joining companion's name entry offers, then closes the join messages.
    static void KeepOfferedName()
    {
        // The true argument includes inactive children, so the name entry is found even while its
        // object is hidden; only the first match is used.
        TextInputMenuRoot textInput = Find<NameSetting>().GetComponentsInChildren<TextInputMenuRoot>(true)[0];
        // Presses s until the cursor's Index reaches 50, the entry these tests decide on to keep
        // the offered name.
        PressUntil("s", () => textInput.Index == 50);
        Keys("z");
        CloseMessages();
    }

    [Fact]
    public void DungeonEntryFromTownStartsOnFloorOne()
    {
        RPGSceneManager rpg = EnterDungeon();
        Assert.True(rpg.InDungeon);
        Assert.Equal("[1F (2,2) north]", Place());
        // FloorMax is 1 on entry; StairsChangeFloorBothWays shows it rising to 2 once floor 2 is
        // reached.
        Assert.Equal(1, rpg.MapManager.FloorMax);
    }

    [Fact]
    public void FirstPressTurnsNextStepsAndWallBumpStays()
    {
        EnterDungeon();
        // From (2,2) facing north, the first a only turns west and the second steps to (1,2). The
        // third meets a wall and leaves the place as it was.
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
        // Facing the door from (6,2), one press opens it without moving; only the following press
        // steps through to (7,2).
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
        // Reaching floor 2 raises FloorMax to 2.
        Assert.Equal(2, rpg.MapManager.FloorMax);
        // Arriving on a stair does not take it: step off and back on.
        Keys("aad");
        Assert.Equal("[2F (8,2) east]", Place());
        // After 'aad' the party is at (8,2) facing east, so this single d steps onto the stair at
        // (9,2) and lands on floor 1 at the same coordinates.
        Keys("d");
        Assert.Equal("[1F (9,2) east]", Place());
    }

    [Fact]
    public void ExitLeadsBackToTownAndHeals()
    {
        RPGSceneManager rpg = EnterDungeon();
        // HP and money are set before leaving so the test can tell a healing return from a wipe.
        // Here HP comes back full and the 101 stays 101, while
        // PoisonWipeSendsPartyToTownWithHalfTheMoney halves it.
        Hero.HP = 5;
        Find<BattleManager>().Money = 101;
        // From (2,2) facing north, the first s turns south and the second steps south, which leads
        // out of the tower.
        Keys("ss");
        // Waits both for the town to be active and for its screen text, since the return takes
        // several presses.
        PressUntil(".", () => Find<Town>().InTown && Engine.ScreenText().Contains("ダンジョンへ"));
        Assert.False(rpg.InDungeon);
        Assert.Equal(Hero.MaxHP, Hero.HP);
        Assert.Equal(101, Find<BattleManager>().Money);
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
        // The refusal message shows while Floor is still 3, so the party never reaches floor 4.
        Assert.Equal(3, rpg.MapManager.Floor);
        Keys("z");
        PressUntil(".", () => Find<Town>().InTown);
        Assert.False(rpg.InDungeon);
    }

    [Fact]
    public void ChestGivesItsItemOnce()
    {
        EnterDungeon();
        // d turns east, d steps to (3,2), w turns north toward the chest at (3,3), and z opens it.
        Keys("ddwz");
        Assert.Contains("ENENT_MESSAGE16", Engine.ScreenText());
        CloseMessages();
        // Opening the chest again shows a different message and adds nothing, so the item is held
        // exactly once.
        Keys("z");
        Assert.Contains("ENENT_MESSAGE17", Engine.ScreenText());
        Assert.Single(Find<BattleManager>().Items.FindAll(i => i.NameItem == "ちずのかみ"));
    }

    [Fact]
    public void MoneyChestAddsMoney()
    {
        EnterDungeon();
        int money = Find<BattleManager>().Money;
        // This is one press more than the item chest's route: the party ends at (4,2) facing
        // north, and the chest there adds exactly 50.
        Keys("dddwz");
        Assert.Equal(money + 50, Find<BattleManager>().Money);
    }

    [Fact]
    public void HealingSpringHealsOnYesOnly()
    {
        EnterDungeon();
        Hero.HP = 3;
        // A dead member stays dead: the spring revives nobody.
        Find<PresetCharacters>().AddSecondCharacter("い");
        BattleParameterBase dead = Find<BattleManager>().Party[2].BattleParameter;
        dead.HP = 0;
        // Four d presses reach (5,2) facing east, w turns north toward the spring, and z inspects
        // it, which brings up a yes/no.
        Keys("ddddwz");
        Assert.Contains("いいえ", Engine.ScreenText());
        // s moves to the lower choice and z decides it. HP stays at 3, so declining does nothing.
        Keys("sz");
        Assert.Equal(3, Hero.HP);
        CloseMessages();
        // Inspecting again and deciding without moving the cursor heals. PressUntil keeps pressing
        // z through the spring's messages until the hero's HP is full.
        Keys("zz");
        PressUntil("z", () => Hero.HP == Hero.MaxHP);
        Assert.Equal(Condition.し, dead.Condition);
        Assert.Equal(0, dead.HP);
    }

    [Fact]
    public void PoisonTrapPoisonsHealthyMemberAndStepsCostHp()
    {
        EnterDungeon();
        Keys("aawww");
        CloseMessages();
        // Trap tiles are stored row by row, 20 wide, so (1,4) is index 1 + 4 * 20 = 81. After
        // 'aawww' (turn, step to (1,2), turn, steps to (1,3) and (1,4)) the party stands on it and
        // it is marked open.
        Assert.True(Find<MapManager>().IsOpenTrap[1 + 4 * 20]);
        // The trap tries five random party slots for a healthy member: step off and on until it hits.
        for (int i = 0; i < 20 && Hero.Condition != Condition.どく; i++)
        {
            // Each round leaves the trap and walks back onto it, so the trap tries again.
            Keys("sswww");
            CloseMessages();
        }
        Assert.Equal(Condition.どく, Hero.Condition);
        int hp = Hero.HP;
        // These are two separate presses: the first only turns south and the second steps. That
        // single poisoned step costs exactly 1 HP.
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
        // The first d only turns east; the second is a step, and that poisoned step takes the last
        // HP.
        Keys("d");
        Keys("d");
        Assert.Contains("ちからつきた", Engine.ScreenText());
        CloseMessages();
        PressUntil(".", () => Find<Town>().InTown);
        Assert.False(rpg.InDungeon);
        // The wipe halves the money with integer division, so 101 becomes 50.
        Assert.Equal(50, Find<BattleManager>().Money);
    }

    [Fact]
    public void LightShrinksEachStep()
    {
        EnterDungeon();
        DungeonLight light = Find<DungeonLight>();
        Assert.Equal(3.5f, light.LightRadius);
        Keys("dd");
        // 'dd' is one turn and one step, and only the step shrinks the radius: 3.5 - 1/32 =
        // 3.46875, compared to three decimal places.
        Assert.Equal(3.5f - 1f / 32, light.LightRadius, 3);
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
        // The key is now carried. Next the party walks back round to the door's east side at
        // (8,6), facing west.
        Assert.True(Has("とびらのかぎ"));
        Keys("aaaaawwwwa");
        Assert.Equal("[1F (8,6) west]", Place());
        Keys("z");
        Assert.Contains("とびらのかぎを　つかいますか？", Engine.ScreenText());
        Keys("z");
        CloseMessages();
        // Deciding yes uses the key up, so it is no longer carried, and the next a steps through
        // to (7,6).
        Assert.False(Has("とびらのかぎ"));
        Keys("a");
        Assert.Equal("[1F (7,6) west]", Place());
    }

    [Fact]
    public void OneWayDoorOpensFacingItsWay()
    {
        EnterDungeon();
        // Up the west hall, through the door (3,14) into the room, to (6,16) facing east.
        Keys("dddddwwwwwwaaaaawwwwwwwdd");
        Assert.Equal("[1F (3,13) east]", Place());
        Keys("wwwwdddddwwd");
        Assert.Equal("[1F (6,16) east]", Place());
        Keys("z");
        Assert.Contains("ENENT_MESSAGE03", Engine.ScreenText());
        CloseMessages();
        // Once the door's message is closed, a step east passes from (6,16) to (7,16).
        Keys("d");
        Assert.Equal("[1F (7,16) east]", Place());
    }

    [Fact]
    public void FighterChargeBreaksRubble()
    {
        EnterDungeon();
        Keys("dddddwwwwwwaaw");
        Assert.Equal("[1F (5,7) north]", Place());
        Keys("w");
        // The step north from (5,7) is blocked, so the place is unchanged.
        Assert.Equal("[1F (5,7) north]", Place());
        // The party panel's cursor to the class command (とつげき), then a tap of Cancel.
        Keys("e");
        Keys("x");
        CloseMessages();
        // The broken-event array is indexed x + y * 20, so the rubble ahead at (5,8) is index 165.
        // Once it is set, the step north goes through.
        Assert.True(Find<MapManager>().IsBrokenEventMass[5 + 8 * 20]);
        Keys("w");
        Assert.Equal("[1F (5,8) north]", Place());
    }

    [Fact]
    public void CompanionJoinsThroughNameEntry()
    {
        RPGSceneManager rpg = EnterDungeon();
        Keys("dddddwwwwwwaaaaww");
        Assert.Equal("[1F (3,8) north]", Place());
        Keys("z");
        // Two z presses talk up to a yes/no. The next two decide without moving the cursor and
        // lead into the name entry.
        Keys("z");
        Assert.Contains("いいえ", Engine.ScreenText());
        Keys("z");
        Keys("z");
        KeepOfferedName();
        Assert.True(rpg.EventFlag.IsAddedSecondPlayer);
        // The companion lands in party slot 2 with the offered name kept.
        Assert.Equal("エルフィ", Find<BattleManager>().Party[2].charaName);
        Assert.Empty(rpg.ActiveMap.Characters.FindAll(npc => npc is SecondPlayer));
    }

    [Fact]
    public void ChallengerJoinsAfterHisBattleWithHisFriend()
    {
        RPGSceneManager rpg = EnterDungeon();
        // The hero wins alone, so the companion takes slot 3: he outlasts the foes, who fall at a blow.
        Hero.MaxHP = 200;
        Hero.HP = 200;
        ClimbToFloor2();
        Keys("wwd" + "ddddddd" + "wwwwww");
        Assert.Equal("[2F (16,8) north]", Place());
        Keys("z");
        PressUntil("z", () => rpg.BattleSystem.IsInBattle);
        rpg.BattleSystem.Encounter.Enemies.ForEach(enemy => enemy.Data.HP = 1);
        PressUntil("z", () => !rpg.BattleSystem.IsInBattle);
        // His friend's lines after the battle end in the yes/no.
        PressUntil("z", () => Engine.ScreenText().Contains("いいえ"));
        Keys("z");
        Assert.Contains("よし！", Engine.ScreenText());
        Keys("z");
        KeepOfferedName();
        Assert.True(rpg.EventFlag.IsAddedThirdPlayer);
        Assert.Equal("ガルド", Find<BattleManager>().Party[3].charaName);
        // Both the ThirdPlayer NPC and the friend, found by his line, are gone from the map after
        // the join.
        Assert.Empty(rpg.ActiveMap.Characters.FindAll(npc => npc is ThirdPlayer || npc.Messages.Contains("こいつは　つよいぞ")));
    }

    [Fact]
    public void LookShowsTheFloorOnceMapped()
    {
        EnterDungeon();
        Keys("v");
        Assert.Contains("まだ　マッピングされていない", Engine.ScreenText());
        Keys("x");
        // The map paper from the chest at (3,3), used by the shortcut (Cancel held, then up).
        Keys("ddwz");
        CloseMessages();
        Keys("cw");
        Keys("z");
        Assert.Contains("げんざいち", Engine.ScreenText());
        Keys("x");
        // With the paper used, the map shows floor 1's name instead of the unmapped message.
        Keys("v");
        Assert.Contains("ミカヅキのとう　１Ｆ", Engine.ScreenText());
        Assert.DoesNotContain("まだ　マッピングされていない", Engine.ScreenText());
        // The cursor from (0,0) to the opened chest at (3,3).
        Keys("dddwww");
        Assert.Contains("MAP_EVENT_DESC11", Engine.ScreenText());
        Keys("x");
        // x closes the map and deactivates its DungeonMap object.
        Assert.False(Find<DungeonMap>().gameObject.activeSelf);
    }

    [Fact]
    public void AutoMappingMapsAroundEachStep()
    {
        EnterDungeon();
        Hero.Skills.Add(GameData.Skills["autoMapping"]);
        // IsMapped is indexed x + y * 20, so (2,5) is index 102. It is unmapped before the two
        // steps north and mapped after them, through the skill added above.
        Assert.False(Find<MapManager>().IsMapped[2 + 5 * 20]);
        Keys("w");
        Keys("w");
        Assert.True(Find<MapManager>().IsMapped[2 + 5 * 20]);
    }

    [Fact]
    public void ElevatorNeedsItsKeyRefusesFloorFourAndRides()
    {
        EnterDungeon();
        IntoEastRoom();
        Keys("dddddddsz");
        CloseMessages();
        // The east room's chest has given the elevator key.
        Assert.True(Has("エレベーターのかぎ"));
        Keys("dddssddw");
        Assert.Equal("[1F (17,2) north]", Place());
        Keys("z");
        Assert.Contains("ENENT_MESSAGE01", Engine.ScreenText());
        CloseMessages();
        Keys("z");
        // The floor list includes 4F. s twice and then z pick a row the trial refuses.
        Assert.Contains("４Ｆ", Engine.ScreenText());
        Keys("ssz");
        Assert.Contains("TRIAL_MESSAGE02", Engine.ScreenText());
        CloseMessages();
        Keys("z");
        Keys("z");
        // Two more z presses choose a floor, and the ride ends on floor 2 at the same (17,2).
        PressUntil(".", () => Place() == "[2F (17,2) north]");
        // Down again: the first row is now floor 1.
        Keys("z");
        Assert.Contains("１Ｆ", Engine.ScreenText());
        Keys("z");
        PressUntil(".", () => Place() == "[1F (17,2) north]");
    }

    [Fact]
    public void PasswordDoorOpensOnItsNumberOnly()
    {
        EnterDungeon();
        ClimbToFloor2();
        Keys("aawwwwwwwwa");
        Assert.Equal("[2F (8,9) west]", Place());
        Keys("z");
        Keys("z");
        Assert.Contains("ENENT_MESSAGE09", Engine.ScreenText());
        CloseMessages();
        Keys("z");
        // w raises the current digit and d moves to the next. One w, d, two w, d, three w, d, four
        // w give 1, 2, 3 and 4, read back as 1234.
        Keys("wdwwdwwwdwwww");
        Assert.Equal(1234, Find<MessageWindow>().Password);
        Keys("z");
        Assert.Contains("ENENT_MESSAGE08", Engine.ScreenText());
        CloseMessages();
        // With the right number the door opens, and the step west reaches (7,9).
        Keys("a");
        Assert.Equal("[2F (7,9) west]", Place());
    }

    [Fact]
    public void ChargeCutsPoleAndPoleStairsLeadUp()
    {
        EnterDungeon();
        ClimbToFloor2();
        // Floor 2 is entered facing east, so all three presses step, ending at (12,2). Then e and
        // x use the class command on the pole.
        Keys("ddd");
        Keys("e");
        Keys("x");
        CloseMessages();
        Keys("dd");
        Assert.Equal("[2F (14,2) east]", Place());
        Keys("d");
        Assert.Equal("[2F (14,2) east]", Place());
        // This time x is pressed without e first, and the blocked way east at (14,2) opens.
        Keys("x");
        CloseMessages();
        Keys("d");
        // After that, the step east goes up to floor 3 at (15,2).
        Assert.Equal("[3F (15,2) east]", Place());
    }

    [Fact]
    public void HoleDropsAFloorWarpMovesIceSlides()
    {
        EnterDungeon();
        ClimbToFloor2();
        Keys("dwwwwdddddw");
        Assert.Equal("[2F (14,5) north]", Place());
        Keys("w");
        CloseMessages();
        // The step north from (14,5) ends at (10,10) on the same floor, not on the next tile.
        Assert.Equal("[2F (10,10) north]", Place());
        Keys("ssssdddd");
        Assert.Equal("[2F (13,7) east]", Place());
        Keys("ss");
        CloseMessages();
        // From (13,7), one s turns south and one steps, yet the party ends two tiles on at (13,5),
        // still facing south.
        Assert.Equal("[2F (13,5) south]", Place());
        Keys("dddww");
        CloseMessages();
        // The last walk ends one floor down, on floor 1 at (15,6).
        Assert.Equal("[1F (15,6) north]", Place());
    }

    [Fact]
    public void LightTrapDimsTheLight()
    {
        EnterDungeon();
        ClimbToFloor2();
        Keys("dwwwwdddww");
        Assert.Equal("[2F (12,6) north]", Place());
        CloseMessages();
        // Compared exactly, with no precision, so the radius must be exactly 1.75, half the 3.5 at
        // entry.
        Assert.Equal(1.75f, Find<DungeonLight>().LightRadius);
    }

    [Fact]
    public void ChargePushesTheRockOnce()
    {
        EnterDungeon();
        ClimbToFloor2();
        Keys("dwwwwddddddddwwwwwwwwaaaaaaw");
        Assert.Equal("[2F (12,12) north]", Place());
        RockNPC rock = (RockNPC)Find<MapManager>().ActiveMap.Characters.Find(npc => npc is RockNPC);
        Keys("e");
        Keys("x");
        CloseMessages();
        // One charge moves the rock to (12,14); a second charge after stepping north leaves it
        // there.
        Assert.Equal(new Vector3Int(12, 14, 0), rock.Pos);
        Keys("w");
        Keys("x");
        CloseMessages();
        Assert.Equal(new Vector3Int(12, 14, 0), rock.Pos);
    }

    [Fact]
    public void TalkingShowsAnNpcsLinesAndRirlyGivesTheSword()
    {
        RPGSceneManager rpg = EnterDungeon();
        ClimbToFloor2();
        Keys("dwwwwddddddddwwwwaaaaw");
        Assert.Equal("[2F (14,8) north]", Place());
        Keys("z");
        Assert.Contains("こいつは　つよいぞ", Engine.ScreenText());
        CloseMessages();
        Keys("ddddwwwwwaaw");
        Assert.Equal("[2F (16,12) north]", Place());
        Keys("z");
        CloseMessages();
        Assert.True(rpg.EventFlag.HasBraveSword);
        Assert.True(Has("ゆうしゃのつるぎ"));
    }

    [Fact]
    public void SwordEventPushesThePartyBack()
    {
        EnterDungeon();
        ClimbToFloor2();
        Keys("dwwwwddddddddwwwwwwwwwwaaaaw");
        Assert.Equal("[2F (14,14) north]", Place());
        Keys("w");
        CloseMessages();
        // The step north from (14,14) is undone: the party ends one tile back at (14,13), turned
        // to face south.
        Assert.Equal("[2F (14,13) south]", Place());
    }

    [Fact]
    public void TrialStairsOfTheTrialBuildSendToTown()
    {
        RPGSceneManager rpg = EnterDungeon();
        ClimbToFloor3();
        Keys("dddwww");
        CloseMessages();
        PressUntil(".", () => Find<Town>().InTown);
        Assert.False(rpg.InDungeon);
    }

    [Fact]
    public void GuardingBlocksTheArrowTrap()
    {
        EnterDungeon();
        Keys("dddddwwwwwaaaaa");
        Assert.Equal("[1F (2,6) west]", Place());
        // The party panel's cursor is on the race command (まもる).
        Keys("x");
        CloseMessages();
        Keys("a");
        // a steps west from (2,6) onto the arrow trap. z is pressed until its message shows, and
        // the guard leaves HP full.
        PressUntil("z", () => Engine.ScreenText().Contains("TRAP_MESSAGE12"));
        CloseMessages();
        Assert.Equal(Hero.MaxHP, Hero.HP);
    }

    [Fact]
    public void MoonObjectWantsItsStone()
    {
        EnterDungeon();
        ClimbToFloor2();
        Keys("dwwwwddddddddwwwwwwwwwwaaaaaaaww");
        Assert.Equal("[2F (11,15) north]", Place());
        Keys("z");
        Assert.Contains("ENENT_MESSAGE49", Engine.ScreenText());
    }

    [Fact]
    public void HeroArmourAndShieldAreFoundOnce()
    {
        RPGSceneManager rpg = EnterDungeon();
        ClimbToFloor3();
        Keys("dddddddddwwwwwwwwaa");
        Assert.Equal("[3F (16,11) west]", Place());
        // From (16,11) facing west, w turns north and z inspects the armour's spot.
        Keys("wz");
        CloseMessages();
        Assert.True(Has("ゆうしゃのよろい"));
        // The blue tile gives the shield when inspected facing down.
        Keys("sz");
        CloseMessages();
        Assert.True(Has("ゆうしゃのたて"));
        // A second inspection facing down adds no second shield.
        Keys("z");
        Assert.Single(Find<BattleManager>().Items.FindAll(i => i.NameItem == "ゆうしゃのたて"));
        Assert.True(rpg.EventFlag.HasBraveArmor && rpg.EventFlag.HasBraveShield);
    }

    [Fact]
    public void HintAndWarpsOfFloorThree()
    {
        EnterDungeon();
        ClimbToFloor3();
        Keys("ddwwwwwwwwwwwaaw");
        Assert.Equal("[3F (9,14) north]", Place());
        Keys("z");
        Assert.Contains("ENENT_MESSAGE11", Engine.ScreenText());
        Keys("z");
        Assert.Contains("ENENT_MESSAGE12", Engine.ScreenText());
        CloseMessages();
        Keys("dddwwww");
        CloseMessages();
        // This walk ends on a warp that puts the party at (3,14).
        Assert.Equal("[3F (3,14) north]", Place());
        Keys("w");
        CloseMessages();
        // One more step north warps again, to (11,15).
        Assert.Equal("[3F (11,15) north]", Place());
    }

    [Fact]
    public void EndingTileSendsToTown()
    {
        RPGSceneManager rpg = EnterDungeon();
        ClimbToFloor3();
        Keys("dddddddddwwwwwwwwwwwwwwww");
        // The walk north ends on the ending tile, whose message leads to town.
        Assert.Contains("エンディングは", Engine.ScreenText());
        CloseMessages();
        PressUntil(".", () => Find<Town>().InTown);
        Assert.False(rpg.InDungeon);
    }

    [Fact]
    public void OpenedHiddenStairOfFloorThreeIsRefusedByTheTrial()
    {
        // Opened as a saved game has it; the prayer spot (13,10) that opens it is passed by.
        EnterDungeon().EventFlag.IsOpenFloor6Stair = true;
        ClimbToFloor3();
        Keys("dddd" + "wwwwwwwww");
        Assert.Equal("[3F (12,12) north]", Place());
        Keys("dd");
        // Even with the flag set, stepping onto the opened stair shows the trial's refusal and
        // then sends the party to town.
        Assert.Contains("TRIAL_MESSAGE01", Engine.ScreenText());
        CloseMessages();
        PressUntil(".", () => Find<Town>().InTown);
    }
}
