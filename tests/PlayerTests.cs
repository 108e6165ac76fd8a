using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start's jobs, driven through the built scenes with the stand-in keyboard.
/// </summary>
public class PlayerTests : IDisposable
{
    readonly string dataPath;

    public PlayerTests()
    {
        Engine.Reset();
        dataPath = Path.Combine(Path.GetTempPath(), "player-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        GameManager.IsEasyMode = false;
        Program.Start(dataPath);
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(dataPath, true);
    }

    static void Keys(string line)
    {
        Program.RunLine(line);
    }

    static T Find<T>() where T : Component
    {
        return GameObject.Find("RPGScene").GetComponentsInChildren<T>(true)[0];
    }

    static MenuRoot Current(Menu menu)
    {
        return menu.CurrentMenuObj;
    }

    /// <summary>
    /// Moves the cursor down until the row with this text is selected, then decides.
    /// </summary>
    static void Choose(Menu menu, string text)
    {
        for (int i = 0; i < 20 && Current(menu).CurrentItem.Text != text; i++)
        {
            Keys("s");
        }
        Assert.Equal(text, Current(menu).CurrentItem.Text);
        Keys("z");
    }

    /// <summary>
    /// From the title: a new game whose name is typed from the letter page, up to the town.
    /// </summary>
    static void NewGame(string letters)
    {
        Keys("z");
        LoadMenu loadMenu = Find<LoadMenu>();
        Choose(loadMenu, "はじめから");
        Keys("z");
        Keys("z");
        Keys("z");
        TextInputMenuRoot textInput = Find<TextInputMenuRoot>();
        foreach (char letter in letters)
        {
            int index = Scenes.NameLetters[0].IndexOf(letter);
            while (textInput.Index % 10 < index % 10) Keys("d");
            while (textInput.Index % 10 > index % 10) Keys("a");
            while (textInput.Index / 10 < index / 10) Keys("s");
            Keys("z");
        }
        while (textInput.Index < 50) Keys("s");
        if (letters.Length == 0)
        {
            // The first confirm of an empty name draws one from name_sample.
            Keys("z");
        }
        Keys("z");
        Keys("z");
    }

    [Fact]
    public void TitleDecideLoadsGameSceneWithLoadMenu()
    {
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
        Assert.Equal(100, battleManager.Money);
        Assert.True(Find<Town>().InTown);
        Assert.Contains("ぼうけんしゃギルド", Engine.ScreenText());
    }

    [Fact]
    public void EmptyNameDrawsFromNameSample()
    {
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
        Keys("x");
        Assert.Contains("ぼうけんしゃギルド", Engine.ScreenText());
    }

    [Fact]
    public void SavedSlotLoadsBackPartyAndMoney()
    {
        NewGame("あい");
        Find<BattleManager>().Money = 1234;
        Keys("m");
        MainMenu mainMenu = Find<MainMenu>();
        Choose(mainMenu, "セーブ");
        Assert.Equal("セーブ1", Current(mainMenu).CurrentItem.Text);
        Keys("z");
        Assert.True(File.Exists(Path.Combine(dataPath, GameManager.SaveDirectory + Scenes.SlotFiles[0])));

        SceneManager.LoadScene(Scenes.RPGSceneName);
        Program.Settle();
        Assert.Equal("セーブ1", Current(Find<LoadMenu>()).CurrentItem.Text);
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
        Find<SaveManager>().SaveDataAll(GameManager.SaveFileTemp);
        string suspendFile = Path.Combine(dataPath, GameManager.SaveDirectory + GameManager.SaveFileTemp);
        Assert.True(File.Exists(suspendFile));

        SceneManager.LoadScene(Scenes.RPGSceneName);
        Program.Settle();
        Assert.Equal("ちゅうだん", Current(Find<LoadMenu>()).CurrentItem.Text);
        Keys("z");
        Assert.Equal(777, Find<BattleManager>().Money);
        Assert.False(File.Exists(suspendFile));
    }

    [Fact]
    public void LoadingAnotherSlotWhileSuspendedAsksFirst()
    {
        NewGame("あ");
        SaveManager saveManager = Find<SaveManager>();
        Find<BattleManager>().Money = 300;
        saveManager.SaveDataAll(Scenes.SlotFiles[0]);
        Find<BattleManager>().Money = 500;
        saveManager.SaveDataAll(GameManager.SaveFileTemp);

        SceneManager.LoadScene(Scenes.RPGSceneName);
        Program.Settle();
        LoadMenu loadMenu = Find<LoadMenu>();
        Keys("s");
        Assert.Equal("セーブ1", Current(loadMenu).CurrentItem.Text);
        Keys("z");
        Assert.Equal("はい", Current(loadMenu).CurrentItem.Text);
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
        while (Current(loadMenu).CurrentItem.Text != "ＳＥおんりょう") Keys("s");
        Keys("d");
        Assert.NotEqual(3, GameManager.VolumeSEint);
        Choose(loadMenu, "しょきせっていに　もどす");
        Assert.Equal(3, GameManager.VolumeSEint);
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
        Find<BattleManager>().Party[0].BattleParameter.Condition = Condition.し;
        Town town = Find<Town>();
        Choose(town.TownMenu, "ダンジョンへ");
        Assert.Contains("たたかえる　メンバーが　いない！", Engine.ScreenText());
        Assert.True(town.InTown);
    }

    [Fact]
    public void ConfigChangeIsSavedWithTheGame()
    {
        NewGame("あ");
        Keys("m");
        MainMenu mainMenu = Find<MainMenu>();
        Choose(mainMenu, "せってい");
        int before = GameManager.VolumeBGMint;
        while (Current(mainMenu).CurrentItem.Text != "ＢＧＭおんりょう") Keys("s");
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
        while (Current(loadMenu).CurrentItem.Text != "ＢＧＭおんりょう") Keys("s");
        Keys("d");
        Keys("d");
        Assert.Equal(before + 1, GameManager.VolumeBGMint);
        Keys("x");
        while (Current(loadMenu).CurrentItem.Text != "セーブ1") Keys("w");
        Keys("z");
        Assert.Equal(before - 1, GameManager.VolumeBGMint);
    }

    [Fact]
    public void ScreenSizeSetsResolutionAndReturnsToTitle()
    {
        Keys("z");
        LoadMenu loadMenu = Find<LoadMenu>();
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
        Assert.True(Application.IsQuitRequested);
    }
}
