using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// The start, standing in for the Unity player: builds the scenes in code, loads the title and
/// runs frames. Each line of standard input is a list of keys; after each line the screen is
/// printed. No real time passes: game time runs as fast as the frames go.
/// </summary>
public static class Program
{
    // Game time each key is followed by, before waiting for input to come back.
    const float KeySettleSeconds = 1.5f;
    // Longest wait for a transition that turned input off.
    const float MaxWaitSeconds = 20f;

    static int Main(string[] args)
    {
        // Save files go under the folder given as argument or in GAME_DATA_PATH, else the working folder.
        string dataPath = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        if (string.IsNullOrEmpty(dataPath))
        {
            dataPath = Directory.GetCurrentDirectory();
        }
        Console.OutputEncoding = Encoding.UTF8;
        Start(dataPath);
        Console.WriteLine(Screen());
        string line;
        while (!Application.IsQuitRequested && (line = Console.ReadLine()) != null)
        {
            RunLine(line);
            Console.WriteLine(Screen());
        }
        return 0;
    }

    /// <summary>
    /// Registers the scene builders, sets the save folder and loads the title scene.
    /// </summary>
    public static void Start(string dataPath)
    {
        Scenes.Register();
        Application.persistentDataPath = dataPath;
        SceneManager.LoadScene(SceneName.TITLE);
        Engine.RunSeconds(KeySettleSeconds);
    }

    /// <summary>
    /// Runs one line of keys. An empty line is Decide (the Enter key).
    /// </summary>
    public static void RunLine(string line)
    {
        if (line.Trim().Length == 0)
        {
            RunKey('z', '\0');
            return;
        }
        for (int i = 0; i < line.Length; i++)
        {
            char key = line[i];
            char next = i + 1 < line.Length ? line[i + 1] : '\0';
            // c plus a direction: Cancel held while the direction is pressed.
            if (key == 'c' && IsDirection(next))
            {
                i++;
            }
            RunKey(key, next);
        }
    }

    static bool IsDirection(char key)
    {
        return key == 'w' || key == 'a' || key == 's' || key == 'd';
    }

    static Vector2 Direction(char key)
    {
        switch (key)
        {
            case 'w': return Vector2.up;
            case 's': return Vector2.down;
            case 'a': return new Vector2(-1f, 0f);
            case 'd': return new Vector2(1f, 0f);
        }
        return Vector2.zero;
    }

    // Keys that press one action for a frame.
    static readonly Dictionary<char, string> Actions = new Dictionary<char, string>
    {
        { 'z', "Decide" }, { 'x', "Cancel" }, { 'm', "Menu" }, { 'v', "Look" }, { 'q', "Left" }, { 'e', "Right" }
    };

    static void RunKey(char key, char next)
    {
        if (IsDirection(key))
        {
            StandInKeyboard.Press("Move", Direction(key));
        }
        else if (Actions.TryGetValue(key, out string action))
        {
            StandInKeyboard.Press(action);
        }
        else if (key == 'X')
        {
            // Cancel held long enough to show the shortcut window; the screen is printed while it is held, then released.
            StandInKeyboard.Hold("Cancel");
            Engine.RunSeconds(1f);
            Console.WriteLine(Screen());
            StandInKeyboard.Release("Cancel");
        }
        else if (key == 'Z')
        {
            // Decide held a second (the battle window repeats it), then released.
            StandInKeyboard.Hold("Decide");
            Engine.RunSeconds(1f);
            StandInKeyboard.Release("Decide");
        }
        else if (key == 'r')
        {
            // Left and Right held together (in battle, the whole party runs), then released.
            StandInKeyboard.Hold("Left");
            StandInKeyboard.Hold("Right");
            Engine.RunSeconds(0.1f);
            StandInKeyboard.Release("Left");
            StandInKeyboard.Release("Right");
        }
        else if (key == 'c' && IsDirection(next))
        {
            // Cancel held, then a direction pressed while it is held.
            StandInKeyboard.Hold("Cancel");
            Engine.RunSeconds(0.1f);
            StandInKeyboard.Press("Move", Direction(next));
            Engine.Frame();
            StandInKeyboard.Release("Cancel");
        }
        else if (key != '.')
        {
            // Spaces and unknown keys do nothing; '.' only lets time pass.
            return;
        }
        Settle();
    }

    /// <summary>
    /// Lets game time pass after a key: a fixed time, then on while a transition has input off.
    /// </summary>
    public static void Settle()
    {
        Engine.RunSeconds(KeySettleSeconds);
        float waited = 0f;
        while (waited < MaxWaitSeconds && !InputEnabled())
        {
            Engine.RunSeconds(0.1f);
            waited += 0.1f;
        }
    }

    static RPGSceneManager SceneManagerObject()
    {
        GameObject scene = GameObject.Find(Scenes.RPGSceneName);
        return scene == null ? null : scene.GetComponent<RPGSceneManager>();
    }

    static bool InputEnabled()
    {
        RPGSceneManager rpgSceneManager = SceneManagerObject();
        return rpgSceneManager == null || rpgSceneManager.IsInputEnable;
    }

    /// <summary>
    /// The screen: active texts in hierarchy order, then floor, position and facing in the dungeon.
    /// </summary>
    public static string Screen()
    {
        string text = Engine.ScreenText();
        RPGSceneManager rpgSceneManager = SceneManagerObject();
        if (rpgSceneManager != null && rpgSceneManager.InDungeon && rpgSceneManager.Player != null)
        {
            Player player = rpgSceneManager.Player;
            text += "\n[" + player.Floor + "F (" + player.Pos.x + "," + player.Pos.y + ") "
                + Facing(player.PlayerDirection) + "]";
        }
        return text + "\n----";
    }

    static string Facing(Vector3Int direction)
    {
        if (direction.y > 0) return "north";
        if (direction.y < 0) return "south";
        if (direction.x > 0) return "east";
        if (direction.x < 0) return "west";
        return "-";
    }
}
