using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The game as the start builds it, saving into a folder of its own, driven by the start's keys.
/// The stand-in logs to errors, as Unity's console would, the exceptions thrown in
/// Start/Update/coroutines.
/// </summary>
public abstract class GameTest : IDisposable
{
    // The colour tag MenuRoot puts on the selected row.
    protected const string Selected = "<color=#F3BF3F>";
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter errors = new StringWriter();
    readonly TextWriter standardError = Console.Error;

    // Without start, an empty scene for parts built by hand.
    protected GameTest(bool start = true)
    {
        Engine.Reset();
        Console.SetError(errors);
        if (start)
        {
            Directory.CreateDirectory(dataPath);
            GameManager.IsEasyMode = false;
            Program.Start(dataPath);
        }
    }

    // No test may leave an exception in the log.
    public void Dispose()
    {
        Console.SetError(standardError);
        Engine.Reset();
        if (Directory.Exists(dataPath))
        {
            Directory.Delete(dataPath, true);
        }
        Assert.DoesNotContain("Exception", errors.ToString());
    }

    protected static void Keys(string line)
    {
        Program.RunLine(line);
    }

    protected static T Find<T>() where T : Component
    {
        return GameObject.Find(Scenes.RPGSceneName).GetComponentsInChildren<T>(true)[0];
    }

    /// <summary>
    /// Presses key until done holds (60 times at most, so a broken menu fails instead of hanging).
    /// </summary>
    protected static void PressUntil(string key, Func<bool> done)
    {
        for (int i = 0; i < 60 && !done(); i++)
        {
            Keys(key);
        }
        Assert.True(done());
    }

    // Moves the cursor of the menu's top page to the row with this text.
    protected static void MoveTo(Menu menu, string text, string key = "s")
    {
        PressUntil(key, () => menu.CurrentMenuObj.CurrentItem.Text == text);
    }

    protected static void Choose(Menu menu, string text)
    {
        MoveTo(menu, text);
        Keys("z");
    }

    /// <summary>
    /// From the title to the name entry of a new game: control type and difficulty left as they are.
    /// </summary>
    protected static TextInputMenuRoot OpenNameEntry()
    {
        Keys("z");
        Choose(Find<LoadMenu>(), "はじめから");
        Keys("zzz");
        return Find<TextInputMenuRoot>();
    }

    /// <summary>
    /// A new game, then "ダンジョンへ" from the town menu: floor 1 at the start (2,2) facing north,
    /// with no random battles.
    /// </summary>
    protected static RPGSceneManager EnterDungeon()
    {
        NewGame("あ");
        SceneKit.Set(Find<Player>(), "isNotEncount", true);
        Choose(Find<TownMenu>(), "ダンジョンへ");
        Keys(".");
        return Find<RPGSceneManager>();
    }

    /// <summary>
    /// From the title: a new game whose name is typed from the letter page, up to the town.
    /// </summary>
    protected static void NewGame(string letters)
    {
        TextInputMenuRoot textInput = OpenNameEntry();
        foreach (char letter in letters)
        {
            int index = Scenes.NameLetters[0].IndexOf(letter);
            PressUntil("d", () => textInput.Index % 10 >= index % 10);
            PressUntil("a", () => textInput.Index % 10 <= index % 10);
            PressUntil("s", () => textInput.Index / 10 >= index / 10);
            Keys("z");
        }
        PressUntil("s", () => textInput.Index == 50);
        if (letters.Length == 0)
        {
            // The first confirm of an empty name draws one from name_sample.
            Keys("z");
        }
        Keys("zz");
    }

    /// <summary>
    /// A new game, then the main menu's config page with the cursor on this row.
    /// </summary>
    protected static MainMenu OpenMainMenuConfig(string row)
    {
        NewGame("あ");
        Keys("m");
        MainMenu mainMenu = Find<MainMenu>();
        Choose(mainMenu, "せってい");
        MoveTo(mainMenu, row);
        return mainMenu;
    }
}

/// <summary>
/// Helpers for the tests that build a few scene objects by hand.
/// </summary>
public static class TestKit
{
    // An object that stays asleep until activated.
    public static GameObject Inactive(string name)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }
}
