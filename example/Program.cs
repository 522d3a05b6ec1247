/*
 * Registers the scenes, loads the comic scene and then plays the game from standard input until
 * input ends or the host is quitting. Each line is echoed and split into a command word and its
 * argument. These become Host calls that queue a key, a held key, typed text or a click for the
 * next frame, press a UI button, or print what is on screen. Every command steps at least one
 * frame, so game time moves with each line.
 */
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The player: loads the first scene and plays the game from typed commands, one a line (see README).
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("Comic");
        // One frame is stepped before any input is read, so that the scene load asked for above
        // can take place; Host.Frame builds a pending scene at its end.
        Host.Frame();

        string line;
        while (!Host.Quitting && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            Console.WriteLine("> " + line);
            // Only the first space splits: "hold RightArrow 1.5" gives the command "hold" and the
            // argument "RightArrow 1.5".
            string[] words = line.Split(' ', 2);
            string argument = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "wait": Host.Run(Seconds(argument)); break;
                case "key": Key(argument, 0f); break;
                // The first word is the key and the last word is the seconds. With a single word
                // both are that word, which parses as 0 seconds and so acts as a plain press.
                case "hold": Key(argument.Split(' ')[0], Seconds(argument.Split(' ').Last())); break;
                case "type": Host.Type(argument); Host.Frame(); break;
                case "click": Click(argument); break;
                case "press": Press(argument); break;
                case "show": Show(); break;
                default: Console.WriteLine($"Unknown command: {words[0]}"); Host.Frame(); break;
            }
        }
    }

    /// <summary>
    /// Parsed with the invariant culture, so "0.5" reads the same on any locale. Text that does not
    /// parse gives 0, and Host.Run(0) still steps one frame.
    /// </summary>
    static float Seconds(string text) =>
        float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float s) ? s : 0f;

    // A key pressed on one frame, or held for some seconds.
    static void Key(string name, float seconds)
    {
        if (!Enum.TryParse(name, out KeyCode key))
        {
            Console.WriteLine($"Unknown key: {name}");
            Host.Frame();
            return;
        }
        if (seconds <= 0f)
        {
            Host.PressKey(key);
            Host.Frame();
            return;
        }
        Host.HoldKey(key, true);
        Host.Run(seconds);
        Host.HoldKey(key, false);
    }

    static void Click(string name)
    {
        if (name.Length == 0)
        {
            Host.Click(new Vector2(1000f, 1000f));
        }
        else
        {
            GameObject target = GameObject.Find(name);
            if (target == null) Console.WriteLine($"No object named {name}");
            else Host.Click(target.transform.position);
        }
        Host.Frame();
    }

    // Clicks the UI button labelled so, as soon as one is on screen.
    static void Press(string label)
    {
        // Polls for up to 30 s of game time in 0.02 s steps, one frame per try, matching Host's
        // fixed frame time: about 1500 frames.
        for (double waited = 0; waited < 30.0; waited += 0.02)
        {
            Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.interactable && Label(b.gameObject) == label);
            Host.Frame();
            // Checked again after the frame, because a button found before it may have become
            // non-interactable during it.
            if (button != null && button.interactable)
            {
                button.onClick.Invoke();
                Host.Frame();
                return;
            }
        }
        Console.WriteLine($"No button labelled {label} came in 30 s");
    }

    /// <summary>
    /// Legacy Text is tried first; the TextMeshPro label counts only when there is no Text child,
    /// and the result is null when neither exists.
    /// </summary>
    static string Label(GameObject go) =>
        go.GetComponentInChildren<Text>()?.text ?? go.GetComponentInChildren<TextMeshProUGUI>()?.text;

    // What is on screen: each active object's text and sprite.
    static void Show()
    {
        Console.WriteLine($"[{SceneManager.GetActiveScene().name}]");
        foreach (var t in Object.FindObjectsOfType<TextMesh>().Where(t => t.text != "")) Console.WriteLine($"  {t.name}: {t.text}");
        foreach (var t in Object.FindObjectsOfType<Text>().Where(t => t.text != "")) Console.WriteLine($"  {t.name}: {t.text}");
        foreach (var t in Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.text != "")) Console.WriteLine($"  {t.name}: {t.text}");
        foreach (var r in Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.enabled && r.sprite != null && r.color.a > 0f)) Console.WriteLine($"  {r.name}: [{r.sprite.name}]");
        foreach (var i in Object.FindObjectsOfType<Image>().Where(i => i.sprite != null)) Console.WriteLine($"  {i.name}: [{i.sprite.name}]");
        Host.Frame();
    }
}
