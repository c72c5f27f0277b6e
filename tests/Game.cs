// Test helper: starts the host once (the game-server stand-in in-process, the scene table, the boot scene) and runs
// frames until a condition holds.
using System;
using UnityEngine;

public static class Game
{
    static bool started;

    public static void Start()
    {
        if (started) return;
        started = true;
        Host.Start();
    }

    /// <summary>Runs frames until the condition holds, at most the given virtual seconds.</summary>
    public static bool Until(Func<bool> condition, float seconds = 10f)
    {
        for (int i = 0; i < seconds / UnityEngine.Time.Step; i++)
        {
            if (condition()) return true;
            Host.Frames(1);
        }
        return condition();
    }

    public static T Get<T>(string path) where T : Component { return Host.Find(path).GetComponent<T>(); }

    public static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
}
