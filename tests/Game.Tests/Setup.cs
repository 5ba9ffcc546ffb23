using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one shared world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a fresh world: no objects, no saved preferences (kept in a file of the
/// test run's own), no rank award waiting, the scene builders of the example registered.
/// </summary>
public abstract class GameTest : IDisposable
{
    static GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt"));
        Host.Echo = false;
        SceneBuilders.RegisterAll();
    }

    protected GameTest()
    {
        Host.Reset();
        UnityEngine.Random.InitState(7);
        RangChange.isRangShow = false;
    }

    public void Dispose()
    {
        Host.Reset();
    }

    /// <summary>
    /// Loads a scene as the engine would: its objects exist once the frame ends.
    /// </summary>
    protected static void Load(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Host.Frame();
    }

    protected static T Get<T>(string path) => Host.Find(path).GetComponent<T>();

    protected static bool Logged(string text) => Host.Lines.Exists(l => l.Contains(text));
}
