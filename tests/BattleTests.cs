using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Battles as the tower starts them (floor 1's "Battle" square, random encounters while walking),
/// driven by the keys: commands, enemy turns, victory, level-up, treasure, defeat, escape, the
/// log, the monster index; then the rules the turns rest on.
/// </summary>
public class BattleTests : GameTest
{
    RPGSceneManager rpg;
    BattleSystem Battle => rpg.BattleSystem;
    BattleManager Party => rpg.BattleManager;
    List<string> Log => Battle.SystemMessageLog;

    /// <summary>
    /// A new game (the seed makes the battle's rolls repeat), in the tower at floor 1's start; with
    /// companions, the two that the floors' NPCs add.
    /// </summary>
    void EnterDungeon(int seed, bool companions = false)
    {
        Random.InitState(seed);
        NewGame("あ");
        rpg = Find<RPGSceneManager>();
        if (companions)
        {
            rpg.PresetCharacters.AddSecondCharacter("い");
            rpg.PresetCharacters.AddThirdCharacter("う");
        }
        Choose(Find<TownMenu>(), "ダンジョンへ");
        Keys(".");
    }

    /// <summary>
    /// Steps onto the "Battle" square three steps north of the start, the floor meeting only this
    /// encounter; returns when the first member is asked for a command.
    /// </summary>
    void FixedBattle(EncounterEnemies encounter)
    {
        rpg.ActiveMap.Encounters = new List<EncounterEnemies> { encounter };
        Keys("www");
        PressUntil(".", () => Battle.IsInBattle);
        WaitForCommand();
    }

    // Lets the turn play out: returns at the next command, or once the battle is decided.
    void WaitForCommand()
    {
        PressUntil(".", () => Battle.NowInput || !Battle.IsInBattle || Battle.SystemMessage.EndsWith("ＥＸＰを　かくとく！")
            || Battle.SystemMessage == "ぜんめつした");
    }

    /// <summary>
    /// The current member's command: the row with this text, then Decide on the first row of
    /// each page it leads to (pages rows decide).
    /// </summary>
    void Command(string row, int pages = 1)
    {
        MoveTo(Battle.BattleWindow, row);
        for (int i = 0; i < pages; i++)
        {
            Keys("z");
        }
    }

    // Decide until the battle is over: fight on, then through the victory, level-up and treasure screens.
    void FightToTheEnd()
    {
        PressUntil("z", () => !Battle.IsInBattle);
    }

    int Hp(List<Enemy> enemies)
    {
        int hp = 0;
        enemies.ForEach(enemy => hp += enemy.Data.HP);
        return hp;
    }

    [Fact]
    public void BattleSquareFightLowersEnemyHpAndVictoryPaysExpAndTreasure()
    {
        EnterDungeon(1);
        FixedBattle(GameData.Encounters[0]);
        List<Enemy> slimes = Battle.Encounter.Enemies;
        Assert.Contains("モンスターが　あらわれた！", Log);
        // Look shows the command's guide, and hides it again.
        Keys("v");
        Assert.Contains("てき１たいに\u3000こうげき", Engine.ScreenText());
        Keys("v");
        Assert.DoesNotContain("てき１たいに\u3000こうげき", Engine.ScreenText());
        Command("たたかう", 2);
        WaitForCommand();
        Assert.Contains("あの　こうげき！", Log);
        Assert.True(Hp(slimes) < slimes.Count * GameData.Enemies[0].Data.MaxHP);

        int money = Party.Money;
        int items = Party.Items.Count;
        FightToTheEnd();
        Assert.All(slimes, slime => Assert.True(slime.Data.Dead));
        Assert.Equal(10 * slimes.Count, Party.Party[0].BattleParameter.Exp);
        Assert.Contains(StringWidthConverter.ConvertToFullWidth((10 * slimes.Count).ToString()) + "ＥＸＰを　かくとく！", Log);
        Assert.Contains("たからばこを　みつけた！", Log);
        Assert.True(Party.Money == money + GameData.Enemies[0].Money || Party.Items.Count == items + 1);
        Assert.True(rpg.InDungeon);
        // The square is used up: stepping back onto it starts nothing.
        Keys("sw");
        Assert.False(Battle.IsInBattle);
    }

    [Fact]
    public void EnemyWithMoreThanEightDropSlotsKeepsThemAll()
    {
        EnterDungeon(1);
        Item[] drops = new Item[9];
        drops[8] = GameData.NormalItems[0];
        GameData.Enemies[0].DropItemList = drops;
        FixedBattle(GameData.Encounters[0]);
        Assert.All(Battle.Encounter.Enemies, slime => Assert.Same(drops[8], slime.DropItemList[8]));
    }

    [Fact]
    public void SpellSpendsItsLevelsMp()
    {
        EnterDungeon(3, true);
        FixedBattle(GameData.Encounters[0]);
        BattleParameterBase mage = Party.Party[2].BattleParameter;
        Command("たたかう", 2);
        // Cancel on the mage's first page goes back to the hero's command.
        Assert.Equal("いは　どうする？", Battle.SystemMessage);
        Keys("x");
        Assert.Equal("あは　どうする？", Battle.SystemMessage);
        Command("たたかう", 2);
        // The mage: spell class, the first spell (ヒノコ), the first enemy; then the priest.
        Command("じゅもん", 4);
        Command("たたかう", 2);
        WaitForCommand();
        Assert.Contains("いは　ヒノコを　となえた！", Log);
        Assert.Equal(1, mage.MP[0]);
    }

    [Fact]
    public void ItemUsedInBattleIsConsumed()
    {
        EnterDungeon(4, true);
        Party.Items.Add(GameData.NormalItems[0]);
        Party.Items.Add(GameData.NormalItems[0]);
        BattleParameterBase hero = Party.Party[0].BattleParameter;
        hero.HP = 6;
        FixedBattle(GameData.Encounters[0]);
        // やくそう :2, then the party target.
        Command("どうぐ", 3);
        Command("たたかう", 2);
        Command("たたかう", 2);
        WaitForCommand();
        Assert.True(Log.Contains("あは　やくそうを　つかった！"), string.Join("|", Log));
        Assert.Single(Party.Items);
        Assert.True(hero.HP > 6 || hero.Dead);
    }

    [Fact]
    public void WinningPastTheExpLineRaisesTheLevelOnItsScreen()
    {
        EnterDungeon(5, true);
        BattleParameterBase hero = Party.Party[0].BattleParameter;
        hero.Exp = 99;
        FixedBattle(GameData.Encounters[0]);
        PressUntil("z", () => Find<BattleLevelUpManager>().gameObject.activeSelf || !Battle.IsInBattle);
        Assert.True(Battle.IsInBattle, string.Join("|", Log));
        Assert.Equal(2, hero.Level);
        Assert.Contains("Lv1\u3000→\u3000Lv2", Engine.ScreenText());
        // Level 2 of the warrior's skill list: the strength skill (★: kept on a class change).
        Assert.Contains("スキルしゅうとく\r\n『★ちからじまん』", Engine.ScreenText());
        Assert.Contains("あは\u3000レベルがあがった！", Log);
        FightToTheEnd();
        Assert.False(Find<BattleLevelUpManager>().gameObject.activeSelf);
    }

    [Fact]
    public void RunningEndsTheBattleOnTheFloor()
    {
        EnterDungeon(6);
        FixedBattle(GameData.Encounters[0]);
        PressUntil("", () => !Battle.IsInBattle || (Battle.NowInput && RunCommand()));
        Assert.True(Battle.IsRun);
        Assert.Contains("あは　うまくにげきった！", Log);
        Assert.True(rpg.InDungeon);
        Assert.Equal(0, Party.Party[0].BattleParameter.Exp);
    }

    [Fact]
    public void DecideHeldRepeatsThroughTheFightCommandAndItsTarget()
    {
        EnterDungeon(6);
        FixedBattle(GameData.Encounters[0]);
        Keys("Z");
        WaitForCommand();
        Assert.Contains("あの　こうげき！", Log);
    }

    [Fact]
    public void LeftAndRightHeldTogetherRunTheWholeParty()
    {
        EnterDungeon(6, true);
        FixedBattle(GameData.Encounters[0]);
        // From the spell class page, in a party of fewer than five.
        Command("じゅもん");
        Assert.IsType<MagicClassMenuRoot>(Battle.BattleWindow.CurrentMenuObj);
        PressUntil("r", () => !Battle.IsInBattle);
        Assert.Contains("あたちは　うまくにげきった！", Log);
        Assert.True(rpg.InDungeon);
    }

    [Fact]
    public void RunFailsAgainstFoesFarAbove()
    {
        EnterDungeon(6);
        BattleParameterBase hero = Party.Party[0].BattleParameter;
        hero.MaxHP = 999;
        hero.HP = 999;
        FixedBattle(GameData.Encounters[5]);
        Command("にげる");
        WaitForCommand();
        Assert.Contains("しかし　うまくいかなかった…", Log);
        Assert.True(Battle.IsInBattle);
        Assert.False(Battle.IsRun);
    }

    // Run, from the command page (a target page left open is cancelled first).
    bool RunCommand()
    {
        if (!(Battle.BattleWindow.CurrentMenuObj is BattleMenuRoot))
        {
            Keys("x");
        }
        Command("にげる");
        WaitForCommand();
        return !Battle.IsInBattle;
    }

    [Fact]
    public void WipeReturnsToTownWithHalfTheMoney()
    {
        EnterDungeon(7);
        Party.Money = 101;
        Party.Party[0].BattleParameter.HP = 1;
        FixedBattle(GameData.Encounters[5]);
        PressUntil("z", () => !rpg.InDungeon);
        Assert.Contains("ぜんめつした", Log);
        PressUntil(".", () => Find<Town>().InTown);
        Assert.Equal(50, Party.Money);
    }

    [Fact]
    public void MenuKeyOpensTheLogAndPausesTheBattle()
    {
        EnterDungeon(8);
        FixedBattle(GameData.Encounters[0]);
        MessageLog log = Find<MessageLog>();
        Keys("m");
        Assert.True(log.IsOnLog);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Battle.BattleWindow.IsEnableInput);
        Assert.Contains("モンスターが　あらわれた！", Engine.ScreenText());
        // Paused: Decide closes the log only, no command is taken.
        Keys("z");
        Assert.False(log.IsOnLog);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Battle.NowInput);
        Assert.Empty(Battle.InputCommands);
    }

    [Fact]
    public void MonstersMetAreSeenInTheIndexAndTheExplorerInspectsOne()
    {
        EnterDungeon(9);
        MonsterIndex index = Find<MonsterIndex>();
        Party.Party[0].ClassChange(ClassJob.たんけんか, null);
        FixedBattle(GameData.Encounters[1]);
        Assert.Equal(new[] { GameData.Enemies[2], GameData.Enemies[1] }, index.EnemyIndexLookList);
        Assert.Empty(index.EnemyIndexList);
        // しらべる, the first enemy group: its page shows until Decide.
        Command("しらべる", 2);
        PressUntil(".", () => Find<MonsterIndexPage>().gameObject.activeSelf);
        Assert.Contains("ENEMY_TYPE：" + GameData.Enemies[2].Data.EnemyType, Engine.ScreenText());
        Keys("z");
        Assert.False(Find<MonsterIndexPage>().gameObject.activeSelf);
        Assert.Equal(new[] { GameData.Enemies[2] }, index.EnemyIndexList);
    }

    [Theory]
    [InlineData(17, false)]
    [InlineData(18, true)]
    public void FirstStrikesGoBothWays(int seed, bool partyFirst)
    {
        EnterDungeon(seed);
        FixedBattle(GameData.Encounters[0]);
        if (!partyFirst)
        {
            // The monsters' turn comes before the first command.
            Assert.Equal("モンスターは　いきなり　とびだしてきた！", Log[0]);
            Assert.Contains("ENEMY_ACTION_ATTACK", Log);
            return;
        }
        Assert.Equal("せんせいこうげきの　チャンス！", Log[0]);
        Command("たたかう", 2);
        WaitForCommand();
        // The party's turn only: no monster acts.
        Assert.Contains("あの　こうげき！", Log);
        Assert.DoesNotContain("ENEMY_ACTION_ATTACK", Log);
    }

    [Fact]
    public void MiracleOffersThreeChoicesAndCastsThePickedOne()
    {
        EnterDungeon(12, true);
        BattleParameterBase mage = Party.Party[2].BattleParameter;
        mage.MageMagic[17] = true;
        mage.MP[5] = 1;
        FixedBattle(GameData.Encounters[0]);
        Command("たたかう", 2);
        // The mage: spell class, then the last spell (row 6, column 3), which needs no target.
        Command("じゅもん", 2);
        Keys("sssss");
        Keys("dd");
        Assert.Equal("キセキノワザ", Battle.BattleWindow.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        Command("たたかう", 2);
        MiracleMagicMenu miracle = Battle.MiracleMagicMenu;
        PressUntil(".", () => miracle.IsSelecting);
        // Cancel does nothing; Decide on the second row picks it.
        Keys("x");
        Assert.True(miracle.IsSelecting);
        Keys("s");
        string picked = miracle.FirstMenuRoot.MenuItems[1].Text;
        Keys("z");
        Assert.False(miracle.IsSelecting);
        Assert.Equal(1, miracle.SelectNumber);
        Assert.Contains(picked, System.Array.ConvertAll(GameData.PriestMagic, magic => magic.Description)
            .Concat(System.Array.ConvertAll(GameData.MageMagic, magic => magic.Description)));
        PressUntil(".", () => Log.Contains("MAGIC_BATTLE_MESSAGE_MRACLE"));
        Assert.False(mage.MageMagic[17]);
        Assert.Equal(0, mage.MP[5]);
    }

    [Fact]
    public void RememberedCommandIsUnderTheCursorNextTurn()
    {
        EnterDungeon(13);
        Keys("m");
        MainMenu mainMenu = Find<MainMenu>();
        Choose(mainMenu, "せってい");
        MoveTo(mainMenu, "バトルコマンドきおく");
        Keys("d");
        Assert.True(GameManager.IsRememberCommand);
        PressUntil("x", () => !mainMenu.gameObject.activeSelf);
        FixedBattle(GameData.Encounters[0]);
        Command("まもる");
        WaitForCommand();
        Assert.Contains("あは　みをまもっている！", Log);
        Assert.Equal("まもる", Battle.BattleWindow.CurrentMenuObj.CurrentItem.Text);
    }

    [Fact]
    public void TalkingToTheFloorTwoChallengerStartsHisBattle()
    {
        EnterDungeon(14, true);
        SceneKit.Set(Find<Player>(), "isNotEncount", true);
        // Floor 2's stairs, then east along y 3 and north along x 16, facing him at (16,9).
        Keys("ddddddddd");
        Keys("wwd");
        Keys("ddddddd");
        Keys("wwwwww");
        PressUntil("z", () => Battle.IsInBattle);
        Assert.Equal(new[] { "ゴブリン", "コウモリ" }, Battle.Encounter.Enemies.Select(enemy => enemy.Name).Distinct());
        FightToTheEnd();
        Assert.True(rpg.InDungeon);
    }

    [Fact]
    public void TalkingToTheDragonStartsItsBattleAndWinningLeavesItsStone()
    {
        EnterDungeon(15, true);
        SceneKit.Set(Find<Player>(), "isNotEncount", true);
        // Floor 2's stairs, then west and north along x 8, facing the dragon at (10,15) from (10,14).
        Keys("ddddddddd");
        Keys("aa" + "wwwwwwwwwwwww" + "ddd" + "w");
        PressUntil("z", () => Battle.IsInBattle);
        Assert.Equal(new[] { "ヒトカゲ", "オーガ" }, Battle.Encounter.Enemies.Select(enemy => enemy.Name).Distinct());
        // Weakened, so that a level 1 party wins.
        Battle.Encounter.Enemies.ForEach(enemy => enemy.Data.HP = 1);
        FightToTheEnd();
        Assert.Contains(Log, line => line.EndsWith("ＥＸＰを　かくとく！"));
        PressUntil("z", () => rpg.EventFlag.IsBeatBossFloor7);
        Assert.Contains(Party.Items, item => item.NameItem == "つきのいし");
        Assert.DoesNotContain(rpg.ActiveMap.Characters, npc => npc is BossDragon);
        Assert.True(rpg.ActiveMap.GetMassData(new Vector3Int(10, 15, 0)).isMovable);
    }

    [Fact]
    public void FloorThreesBlueTileOffersItsBattleAndYesStartsIt()
    {
        EnterDungeon(26, true);
        SceneKit.Set(Find<Player>(), "isNotEncount", true);
        // Floors 2 and 3 by the stairs, then east along y 4 and north along x 16 to face (16,10).
        Keys("ddddddddd");
        Keys("www");
        Keys("dddddddd");
        Keys("wwwwwww");
        Keys("z");
        Assert.Contains("あおい　ゆかが　ひかっている　たたかいますか？", Engine.ScreenText());
        PressUntil("z", () => Battle.IsInBattle);
        Assert.All(Battle.Encounter.Enemies, enemy => Assert.Equal("スライム", enemy.Name));
        FightToTheEnd();
        Assert.True(rpg.InDungeon);
    }

    /// <summary>
    /// Every enemy of the encounter acts with this one action only.
    /// </summary>
    void EnemiesOnlyDo(EnemyAction action)
    {
        Battle.Encounter.Enemies.ForEach(enemy => enemy.Action = new List<EnemyAction> { action });
    }

    // Enemies that the party cannot beat in a few turns.
    void EnemiesAt999Hp()
    {
        Battle.Encounter.Enemies.ForEach(enemy =>
        {
            enemy.Data.MaxHP = 999;
            enemy.Data.HP = 999;
        });
    }

    [Fact]
    public void DrainOnTheEnemyTurnTakesALevelThatTheNextLevelUpGivesBack()
    {
        EnterDungeon(10, true);
        BattleParameterBase hero = Party.Party[0].BattleParameter;
        hero.Exp = 700;
        hero.MaxHP = 200;
        hero.HP = 200;
        Assert.Equal(4, hero.Level);
        FixedBattle(GameData.Encounters[4]);
        // Ghosts that only drain, and that the party cannot beat.
        EnemiesOnlyDo(GameData.Enemies[7].Action[0]);
        EnemiesAt999Hp();
        for (int i = 0; i < 60 && hero.ExpDrain == 0; i++) Keys("z");
        Assert.True(hero.ExpDrain > 0, string.Join("|", Log));
        // One short of level 4's total: level 3, the loss kept; no exp from this battle.
        Assert.Equal(599, hero.Exp);
        Assert.Equal(101, hero.ExpDrain);
        Assert.Equal(3, hero.Level);
        Assert.Contains("あは　けいけんちを　すいとられた！", Log);
        Assert.True(Battle.IsDisableGetEXP[0]);
        PressUntil("", () => !Battle.IsInBattle || (Battle.NowInput && RunCommand()));

        // The next battle, a random one while walking the hall, gives it back with its exp.
        rpg.ActiveMap.Encounters = new List<EncounterEnemies> { GameData.Encounters[0] };
        WalkUntilBattle();
        PressUntil("z", () => Find<BattleLevelUpManager>().gameObject.activeSelf);
        Assert.Contains("Lv3\u3000→\u3000Lv4", Engine.ScreenText());
        Assert.Equal(0, hero.ExpDrain);
        Assert.True(hero.Exp > 700);
        FightToTheEnd();
    }

    // Walks to and fro along the battle square's row (y 5, x 3 to 6) until a monster appears.
    void WalkUntilBattle()
    {
        for (int i = 0; i < 40 && !Battle.IsInBattle; i++)
        {
            Keys(i % 2 == 0 ? "dddd" : "aaa");
        }
        Assert.True(Battle.IsInBattle);
    }

    // ---- the rules the turns rest on ----

    [Fact]
    public void ChargeAtAQuarterOfMaxHpLeavesTheChargerOneHp()
    {
        EnterDungeon(5);
        BattleParameterBase hero = Party.Party[0].BattleParameter;
        hero.MaxHP = 40;
        hero.HP = 10;
        FixedBattle(GameData.Encounters[0]);
        // Slimes that only guard, so the charge's own cost is the only loss.
        EnemiesOnlyDo(GameData.Enemies[2].Action[1]);
        Command("とつげき", 2);
        WaitForCommand();
        Assert.Contains("あは　スライムに　とつげきした！", Log);
        Assert.Equal(1, hero.HP);
    }

    [Fact]
    public void DamageGrowsWithTheWeaponHalvesInTheBackRowAndHitsFollowSleepAndBlindness()
    {
        EnterDungeon(20);
        BattleParameterBase hero = Party.Party[0].BattleParameter;
        EnemyParameterBase goblin = GameData.Enemies[2].Clone().Data;
        double Mean(bool bow = false)
        {
            int sum = 0;
            for (int i = 0; i < 400; i++)
            {
                sum += Party.AttackToEnemy(hero, goblin, bow);
            }
            return sum / 400.0;
        }
        double bare = Mean();
        // A long sword (+7) lifts the top of the 1 to attack + level - defense roll.
        hero.AttackWeapon = GameData.Weapons[1];
        double sword = Mean();
        Assert.True(sword > bare + 2.5, bare + " " + sword);
        hero.Back = true;
        Assert.True(Mean() < sword * 0.6);
        // A bow shot (the turn's attack passes it for bows) keeps its full strength there.
        Assert.True(Mean(true) > sword * 0.85);

        // One swing at this AGI and level: a sleeping target always takes it, a blind hero
        // mostly misses (then one swing in two lands anyway).
        int Hits()
        {
            int hits = 0;
            for (int i = 0; i < 40; i++)
            {
                hits += Party.HitToEnemy(hero, goblin);
            }
            return hits;
        }
        goblin.Condition = Condition.ねむり;
        Assert.Equal(40, Hits());
        goblin.Condition = Condition.ふつう;
        hero.Condition = Condition.くらやみ;
        Assert.InRange(Hits(), 10, 30);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheFasterSideActsFirst(bool heroFaster)
    {
        EnterDungeon(21);
        FixedBattle(GameData.Encounters[0]);
        Battle.Encounter.Enemies.ForEach(enemy => enemy.Data.agi = heroFaster ? 1 : 300);
        Party.Party[0].BattleParameter.agi = heroFaster ? 300 : 1;
        Command("たたかう", 2);
        PressUntil(".", () => Log.Count > 2);
        Assert.Equal(heroFaster ? "あの　こうげき！" : "ENEMY_ACTION_ATTACK", Log[2]);
    }

    [Fact]
    public void PoisonHurtsAtEachTurnsEndAndSleepWearsOff()
    {
        EnterDungeon(22);
        BattleParameterBase hero = Party.Party[0].BattleParameter;
        hero.Condition = Condition.どく;
        FixedBattle(GameData.Encounters[0]);
        // Slimes that only guard, asleep.
        EnemiesOnlyDo(GameData.Enemies[2].Action[1]);
        Battle.Encounter.Enemies.ForEach(enemy => enemy.Data.Condition = Condition.ねむり);
        int hp = hero.HP;
        Command("まもる");
        WaitForCommand();
        // An eighth of the maximum, rounded up, at the turn's end; asleep, no slime acted.
        Assert.Equal(hp - (hero.MaxHP + 7) / 8, hero.HP);
        Assert.DoesNotContain("ENEMY_ACTION_DEFENSE", Log);
        PressUntil("z", () => Log.Contains("BATTLE_MESSAGE_SLEEP_RECOVER"));
        Assert.Contains(Battle.Encounter.Enemies, enemy => enemy.Data.Condition == Condition.ふつう);
    }

    [Fact]
    public void PoisonBiteLandsOnAHealthyMemberOnly()
    {
        EnterDungeon(25);
        BattleParameterBase hero = Party.Party[0].BattleParameter;
        hero.MaxHP = 200;
        hero.HP = 200;
        FixedBattle(GameData.Encounters[0]);
        EnemiesOnlyDo(GameData.Enemies[3].Action[2]);
        PressUntil("z", () => hero.Condition == Condition.どく);
        Assert.Contains("あは　どくに　おかされた！", Log);
        // Already poisoned: later bites only hurt.
        int bites = Log.Count(line => line == "あは　どくに　おかされた！");
        PressUntil("z", () => Log.Count(line => line == "ENEMY_ACTION_ATTACK") > 8 || !Battle.IsInBattle);
        Assert.Equal(bites, Log.Count(line => line == "あは　どくに　おかされた！"));
    }

    [Fact]
    public void AimedSparkGoesForTheMemberItWouldKill()
    {
        EnterDungeon(23, true);
        FixedBattle(GameData.Encounters[3]);
        // Fairies and a sorcerer that only cast the aimed ヒノコ (4 to 10), and that the party
        // cannot beat: it kills the one member at 1 HP and no other.
        EnemiesOnlyDo(GameData.Enemies[6].Action[1]);
        EnemiesAt999Hp();
        BattleParameterBase weak = Party.Party[2].BattleParameter;
        weak.HP = 1;
        foreach (int strong in new[] { 0, 3 })
        {
            Party.Party[strong].BattleParameter.MaxHP = 200;
            Party.Party[strong].BattleParameter.HP = 200;
        }
        Command("たたかう", 2);
        Command("たたかう", 2);
        Command("たたかう", 2);
        WaitForCommand();
        Assert.True(weak.Dead);
    }

    [Fact]
    public void GuardSpellRaisesTheDefenseRankUpToTwo()
    {
        EnterDungeon(23, true);
        FixedBattle(GameData.Encounters[3]);
        // Fairies and a sorcerer that only cast ミナマモリ, and that the party cannot beat.
        EnemiesOnlyDo(GameData.Enemies[5].Action[2]);
        EnemiesAt999Hp();
        EnemyParameterBase fairy = Battle.Encounter.Enemies[0].Data;
        Assert.Equal(1, fairy.Defense);
        PressUntil("z", () => Log.Contains("BATTLE_BUFF_DEF_NO_UP"));
        // Rank 2 at level 2: three times the level on top of the fairy's own 1.
        Assert.Equal(2, fairy.defBuffBattle);
        Assert.Equal(7, fairy.Defense);
    }

    [Fact]
    public void FireHitsAPlantDoubleAndAManAsIs()
    {
        EnterDungeon(24);
        rpg.PresetCharacters.AddSecondCharacter("い");
        EncounterEnemies plantAndGoblin = ScriptableObject.CreateInstance<EncounterEnemies>();
        plantAndGoblin.EnemyGroups = new List<EnemyGroup> { GameData.EnemyGroups[4], GameData.EnemyGroups[2] };
        plantAndGoblin.Enemies = new List<Enemy> { GameData.Enemies[4], GameData.Enemies[2] };
        FixedBattle(plantAndGoblin);
        List<Enemy> enemies = Battle.Encounter.Enemies;
        // Enemies that only guard, and stay for both casts.
        EnemiesOnlyDo(GameData.Enemies[2].Action[1]);
        EnemiesAt999Hp();
        // ヒノコ (4 to 10) at the first group, the plants, then at the goblins.
        int Lost(string name) => enemies.FindAll(enemy => enemy.Name == name).Sum(enemy => 999 - enemy.Data.HP);
        string Label(string name) => Battle.EnemyImageController.EnemyImagesList[enemies.FindIndex(enemy => enemy.Name == name)].Damage;
        Command("まもる");
        Command("じゅもん", 4);
        WaitForCommand();
        Assert.InRange(Lost("ヒトクイソウ"), 8, 20);
        Assert.StartsWith("<color=#FFFFFF>Weak</color>", Label("ヒトクイソウ"));
        Command("まもる");
        Command("じゅもん", 3);
        Keys("s");
        Keys("z");
        WaitForCommand();
        Assert.InRange(Lost("ゴブリン"), 4, 10);
        Assert.Equal(Lost("ゴブリン").ToString(), Label("ゴブリン"));
    }
}
