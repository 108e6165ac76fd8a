using System;
using System.Globalization;
using System.Linq;
using Shapes2D;
using UnityEngine;

/// <summary>
/// The start of the Shapes2D sample scripts, standing in for the Unity player: builds the sample
/// scene's objects in code and runs frames. Each line of standard input is one mouse action; after
/// each line the animated values are printed.
/// </summary>
public static class Program
{
    static Shape pacMan;
    static Camera mainCamera;

    static int Main()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Build();
        // The scene is on screen a second before the first action: DragCamera takes a click in its
        // first 0.3 s for the second of a double click.
        Engine.RunSeconds(1f);
        Console.WriteLine(State());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            RunLine(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            Console.WriteLine(State());
        }
        return 0;
    }

    // The scene: a main camera with DragCamera, a pac-man, and the effect demo whose tap effect
    // template lies under an inactive root.
    static void Build()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);
        mainCamera = cameraObject.AddComponent<Camera>();
        mainCamera.orthographicSize = 7.35f;
        cameraObject.AddComponent<DragCamera>();

        GameObject pacManObject = new GameObject("PacMan");
        pacMan = pacManObject.AddComponent<Shape>();
        pacManObject.AddComponent<PacMan>();

        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        GameObject template = new GameObject("TapEffect");
        template.transform.SetParent(prefabs.transform);
        template.AddComponent<Shape>();
        new GameObject("EffectDemo").AddComponent<EffectDemo>().tapEffect = template.AddComponent<TapEffect>();
    }

    // "click x y", "drag x1 y1 x2 y2" (screen pixels) or "wait seconds"; an empty line does nothing.
    static void RunLine(string[] words)
    {
        float[] values = words.Skip(1).Select(float.Parse).ToArray();
        switch (words.FirstOrDefault())
        {
            case "click": Press(values[0], values[1], values[0], values[1]); break;
            case "drag": Press(values[0], values[1], values[2], values[3]); break;
            case "wait": Engine.RunSeconds(values[0]); break;
        }
    }

    // The button goes down at the first point, is held there at the second, and comes up: three frames.
    static void Press(float x1, float y1, float x2, float y2)
    {
        Input.SetMouse(new Vector3(x1, y1, 0), true);
        Engine.Frame();
        Input.SetMouse(new Vector3(x2, y2, 0), true);
        Engine.Frame();
        Input.SetMouse(new Vector3(x2, y2, 0), false);
        Engine.Frame();
    }

    static string State()
    {
        string text = $"pacman start {pacMan.settings.startAngle:F2} end {pacMan.settings.endAngle:F2}";
        foreach (TapEffect effect in UnityEngine.Object.AllObjects.OfType<TapEffect>().Where(effect => effect.gameObject.activeInHierarchy))
        {
            text += $"\neffect {effect.transform.position} scale {effect.transform.localScale} alpha {effect.GetComponent<Shape>().settings.outlineColor.a:F2}";
        }
        return text + $"\ncamera {mainCamera.transform.position} size {mainCamera.orthographicSize:F2}\n----";
    }
}
