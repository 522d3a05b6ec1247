/*
 * Drives the game from tests the way a player would. Each helper hands input to Host and then runs
 * frames, so the scene can react before the test looks at it. Load clears Host and the recorded
 * wins and losses before it loads, so a test that starts with Load sees no state left by earlier
 * tests. Scenes are registered by the static constructor, which runs before any member is first
 * used.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

// Plays the game through the example's scenes, as the player does.
static class Game
{
    static Game() => Scenes.Register();

    public static void Load(string scene)
    {
        Host.Reset();
        GameResultManager.ResetResults();
        SceneManager.LoadScene(scene);
        Host.Frame();
    }

    public static string Scene => SceneManager.GetActiveScene().name;

    public static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

    public static InteractableZone Granny => GameObject.Find("GrannyZone").GetComponent<InteractableZone>();

    public static void Key(KeyCode key)
    {
        Host.PressKey(key);
        Host.Frame();
    }

    public static void Hold(KeyCode key, float seconds)
    {
        Host.HoldKey(key, true);
        Host.Run(seconds);
        Host.HoldKey(key, false);
    }

    public static void Click(string name)
    {
        Host.Click(GameObject.Find(name).transform.position);
        Host.Frame();
    }

    public static bool RunUntil(Func<bool> done, float seconds)
    {
        // Checks done before each frame and counts 0.02 s per frame, so 5 seconds allow at most
        // 250 frames. The final done() lets a condition met on the last frame still count.
        for (float t = 0; t < seconds && !done(); t += 0.02f) Host.Frame();
        return done();
    }

    // Walks into the granny's zone, talks and moves the dialogue on to its end.
    public static void TalkToGranny()
    {
        Host.Frame();
        Hold(KeyCode.D, 1f);
        Key(KeyCode.E);
        for (int i = 0; i < 8; i++)
        {
            Key(KeyCode.Space);
            Host.Run(0.1f);
        }
    }

    // Clicks the falling answer with this text as soon as one is on screen.
    public static void Answer(string text)
    {
        FallingAnswer answer = null;
        // The lambda stores the match in answer as a side effect. Only interactable buttons count,
        // and the failure message names the text that never appeared.
        Xunit.Assert.True(RunUntil(() => (answer = Object.FindObjectsOfType<FallingAnswer>()
            .FirstOrDefault(a => a.answerText == text && a.button.interactable)) != null, 30f), "no answer " + text);
        Host.Frame();
        answer.button.onClick.Invoke();
    }

    /// <summary>
    /// GetResults gives losses first and wins second.
    /// </summary>
    public static int Wins { get { GameResultManager.GetResults(out _, out int wins); return wins; } }
    public static int Losses { get { GameResultManager.GetResults(out int losses, out _); return losses; } }
}
