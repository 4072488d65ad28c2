using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: starts the Splash and Main scenes, runs frames in real time and takes
/// input from standard input, a line an input.
/// </summary>
public static class Program
{
    public const float FrameTime = 1f / 60f;

    public static void Main()
    {
        Start();
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line.Trim());
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double previous = 0;
        while (!lines.IsCompleted)
        {
            double now = clock.Elapsed.TotalSeconds;
            Engine.Frame((float)(now - previous));
            previous = now;
            if (lines.TryTake(out string input))
            {
                if (input == "quit")
                    break;
                Input(input);
            }
            Thread.Sleep((int)(FrameTime * 1000));
        }
        Engine.Quit();
    }

    /// <summary>
    /// The Splash scene, one frame, then the Main scene.
    /// </summary>
    public static MainScene Start()
    {
        Engine.LoadScene("Splash", () => MainScene.BuildSplash());
        Engine.Frame(FrameTime);
        var main = new MainScene();
        Engine.LoadScene("Main", main.Build);
        return main;
    }

    /// <summary>
    /// A KeyCode name presses that key; a Button's object name clicks it; a [Button] method's name
    /// presses that inspector button; an empty line prints the screen.
    /// </summary>
    public static void Input(string line)
    {
        if (line.Length == 0)
        {
            PrintScreen();
        }
        else if (Enum.TryParse(line, out KeyCode key) && Enum.IsDefined(key))
        {
            Engine.Press(key);
        }
        else if (!Click(line) && !PressInspectorButton(line))
        {
            Console.WriteLine("Nothing to press named " + line);
        }
    }

    /// <summary>
    /// Clicks the active button with that object name; a button that is not interactable does
    /// nothing.
    /// </summary>
    public static bool Click(string name)
    {
        Button button = InScene<Button>().FirstOrDefault(b => b.gameObject.name == name && b.gameObject.activeInHierarchy);
        if (button == null)
            return false;
        if (button.interactable)
        {
            button.onClick.Invoke();
        }
        return true;
    }

    static bool PressInspectorButton(string name)
    {
        foreach (MonoBehaviour behaviour in InScene<MonoBehaviour>())
        {
            MethodInfo method = behaviour.GetType().GetMethod(name);
            if (method != null && method.IsDefined(typeof(ButtonAttribute)))
            {
                method.Invoke(behaviour, null);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The active objects that show a text, a sprite or a button.
    /// </summary>
    static void PrintScreen()
    {
        foreach (GameObject root in InScene<GameObject>().Where(o => o.transform.parent == null))
        {
            Print(root.transform, "");
        }
    }

    static void Print(Transform transform, string indent)
    {
        GameObject gameObject = transform.gameObject;
        if (!gameObject.activeInHierarchy)
            return;
        Sprite sprite = gameObject.GetComponent<Image>()?.sprite ?? gameObject.GetComponent<SpriteRenderer>()?.sprite;
        string shows = (gameObject.GetComponent<TextMeshProUGUI>() is TextMeshProUGUI text ? " \"" + text.text + "\"" : "")
            + (sprite != null ? " [" + sprite.name + "]" : "")
            + (gameObject.GetComponent<Button>() is Button button ? (button.interactable ? " (button)" : " (button, disabled)") : "");
        Console.WriteLine(indent + gameObject.name + shows);
        for (int i = 0; i < transform.childCount; i++)
        {
            Print(transform.GetChild(i), indent + "  ");
        }
    }

    static T[] InScene<T>() where T : UnityEngine.Object
    {
        return Resources.FindObjectsOfTypeAll(typeof(T)).Cast<T>()
            .Where(o => (o as GameObject ?? (o as Component).gameObject).scene.name != null).ToArray();
    }
}
