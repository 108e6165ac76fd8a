using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start's jobs, driven through the built scenes with the stand-in keyboard.
/// </summary>
public class PlayerTests : GameTest
{
    [Fact]
    public void TitleDecideLoadsGameSceneWithLoadMenu()
    {
        // Before any key only the title is up; the RPG scene exists only after Decide.
        Assert.Null(GameObject.Find("RPGScene"));
        Keys("z");
        Assert.NotNull(GameObject.Find("RPGScene"));
        Assert.Contains("はじめから", Engine.ScreenText());
    }

    [Fact]
    public void NewGameWithTypedNameStartsInTown()
    {
        NewGame("かな");
        BattleManager battleManager = Find<BattleManager>();
        Assert.Equal("かな", battleManager.Party[0].charaName);
        // A new game starts with 100 money.
        Assert.Equal(100, battleManager.Money);
        Assert.True(Find<Town>().InTown);
        Assert.Contains("ぼうけんしゃギルド", Engine.ScreenText());
    }

    [Fact]
    public void EmptyNameDrawsFromNameSample()
    {
        // An empty name is not kept: the main character gets one of the entries of sampleName.
        NewGame("");
        string name = Find<BattleManager>().Party[0].charaName;
        Assert.Contains(name, Find<TextInputMenuRoot>().sampleName);
    }

    [Fact]
    public void MenuKeyInTownOpensMainMenuAndCancelReturns()
    {
        NewGame("あ");
        Keys("m");
        Assert.Contains("せってい", Engine.ScreenText());
        Assert.DoesNotContain("ぼうけんしゃギルド", Engine.ScreenText());
        // Out of battle the battle log stays shut.
        Assert.False(Find<MessageLog>().gameObject.activeSelf);
        Keys("x");
        Assert.Contains("ぼうけんしゃギルド", Engine.ScreenText());
    }

    [Fact]
    public void SavedSlotLoadsBackPartyAndMoney()
    {
        NewGame("あい");
        // Money is set before saving so the reload can tell the slot's value from a new game's
        // 100.
        Find<BattleManager>().Money = 1234;
        Keys("m");
        MainMenu mainMenu = Find<MainMenu>();
        Choose(mainMenu, "セーブ");
        Assert.Equal("セーブ1", mainMenu.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        Assert.True(File.Exists(Path.Combine(dataPath, GameManager.SaveDirectory + Scenes.SlotFiles[0])));

        // Reloading the scene and settling starts the load menu again, and its cursor now starts
        // on the saved slot.
        SceneManager.LoadScene(Scenes.RPGSceneName);
        Program.Settle();
        Assert.Equal("セーブ1", Find<LoadMenu>().CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        BattleManager battleManager = Find<BattleManager>();
        Assert.Equal("あい", battleManager.Party[0].charaName);
        Assert.Equal(1234, battleManager.Money);
        Assert.Contains("ぼうけんしゃギルド", Engine.ScreenText());
    }

    [Fact]
    public void SuspendSlotContinuesAndIsUsedOnce()
    {
        NewGame("あ");
        Find<BattleManager>().Money = 777;
        // The suspend save is written by calling SaveManager directly; the load menu then puts its
        // cursor on ちゅうだん.
        Find<SaveManager>().SaveDataAll(GameManager.SaveFileTemp);
        string suspendFile = Path.Combine(dataPath, GameManager.SaveDirectory + GameManager.SaveFileTemp);
        Assert.True(File.Exists(suspendFile));

        SceneManager.LoadScene(Scenes.RPGSceneName);
        Program.Settle();
        Assert.Equal("ちゅうだん", Find<LoadMenu>().CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        Assert.Equal(777, Find<BattleManager>().Money);
        // Loading the suspend file deletes it, so it continues the game only once.
        Assert.False(File.Exists(suspendFile));
    }

    [Fact]
    public void LoadingAnotherSlotWhileSuspendedAsksFirst()
    {
        NewGame("あ");
        Find<BattleManager>().Money = 300;
        Find<SaveManager>().SaveDataAll(Scenes.SlotFiles[0]);
        // The suspend save ends by writing the settings: the config's file alone must stand in the
        // save folder, where the load menu looks for it.
        Find<ConfigManager>().SaveData(GameManager.SaveFileTemp);

        SceneManager.LoadScene(Scenes.RPGSceneName);
        Program.Settle();
        LoadMenu loadMenu = Find<LoadMenu>();
        // With the suspend entry first, one Down reaches the first slot; deciding it asks with はい
        // before loading, and the suspend file is gone afterwards.
        Keys("s");
        Assert.Equal("セーブ1", loadMenu.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        Assert.Equal("はい", loadMenu.CurrentMenuObj.CurrentItem.Text);
        Keys("z");
        Assert.Equal(300, Find<BattleManager>().Money);
        Assert.False(File.Exists(Path.Combine(dataPath, GameManager.SaveDirectory + GameManager.SaveFileTemp)));
    }

    [Fact]
    public void ConfigResetRowRestoresDefaults()
    {
        Keys("z");
        LoadMenu loadMenu = Find<LoadMenu>();
        Choose(loadMenu, "せってい");
        MoveTo(loadMenu, "ＳＥおんりょう");
        Keys("d");
        // The reset row restores 3, so one Right must leave that default.
        Assert.NotEqual(3, GameManager.VolumeSEint);
        Choose(loadMenu, "しょきせっていに　もどす");
        Assert.Equal(3, GameManager.VolumeSEint);
        // The restored volume is drawn as a full-width digit.
        Assert.Contains("３", Engine.ScreenText());
    }

    [Fact]
    public void TownEntryOpensItsFacilityAndComesBack()
    {
        NewGame("あ");
        Shop shop = Find<Shop>();
        Town town = Find<Town>();
        Choose(town.TownMenu, "アトカンしょうてん");
        Assert.True(shop.gameObject.activeSelf);
        Assert.False(town.TownMenu.gameObject.activeSelf);
        Keys("x");
        Assert.False(shop.gameObject.activeSelf);
        Assert.Contains("ぼうけんしゃギルド", Engine.ScreenText());
    }

    [Fact]
    public void LeavingTownWithNoOneToFightShowsTheError()
    {
        NewGame("あ");
        // With the only member dead, no one can fight, so leaving town shows the error and the
        // party stays in town.
        Find<BattleManager>().Party[0].BattleParameter.Condition = Condition.し;
        Town town = Find<Town>();
        Choose(town.TownMenu, "ダンジョンへ");
        Assert.Contains("たたかえる　メンバーが　いない！", Engine.ScreenText());
        Assert.True(town.InTown);
    }

    [Fact]
    public void ConfigChangeIsSavedWithTheGame()
    {
        MainMenu mainMenu = OpenMainMenuConfig("ＢＧＭおんりょう");
        int before = GameManager.VolumeBGMint;
        // Left lowers the BGM volume by one step, and the save below stores that value.
        Keys("a");
        Assert.Equal(before - 1, GameManager.VolumeBGMint);
        Keys("x");
        Choose(mainMenu, "セーブ");
        Keys("z");

        // Changed again in the load menu but not saved: loading the slot brings the saved value back.
        SceneManager.LoadScene(Scenes.RPGSceneName);
        Program.Settle();
        LoadMenu loadMenu = Find<LoadMenu>();
        Choose(loadMenu, "せってい");
        MoveTo(loadMenu, "ＢＧＭおんりょう");
        // Two Rights raise the volume to one above its first value, and this change is never
        // saved.
        Keys("d");
        Keys("d");
        Assert.Equal(before + 1, GameManager.VolumeBGMint);
        Keys("x");
        // MoveTo with "w" moves up from the config row to the first slot.
        MoveTo(loadMenu, "セーブ1", "w");
        Keys("z");
        // Loading the slot restores the volume saved with it, one below the first value.
        Assert.Equal(before - 1, GameManager.VolumeBGMint);
    }

    [Fact]
    public void ScreenSizeSetsResolutionAndReturnsToTitle()
    {
        Keys("z");
        LoadMenu loadMenu = Find<LoadMenu>();
        // Choosing size Ｍ sets 960 by 540 and returns to the title scene.
        Choose(loadMenu, "がめんサイズ");
        Choose(loadMenu, "Ｍ");
        Assert.Null(GameObject.Find("RPGScene"));
        Assert.NotNull(GameObject.Find("Title"));
        Assert.Equal(960, Screen.width);
        Assert.Equal(540, Screen.height);
    }

    [Fact]
    public void QuitRequestsTheEnd()
    {
        Keys("z");
        Choose(Find<LoadMenu>(), "おわる");
        // Choosing おわる asks the application to quit.
        Assert.True(Application.IsQuitRequested);
    }
}
