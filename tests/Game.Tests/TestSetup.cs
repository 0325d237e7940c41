using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
    public static TournamentServer.Server Server;

    // PlayerPrefs of the test run go to a fresh temporary folder, never to the player's own, and
    // the game's settings point at a tournament stand-in server started for the run.
    [ModuleInitializer]
    internal static void Init()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        Server = TournamentServer.Server.Start(0, Application.version);
        foreach (var setting in Server.Settings)
        {
            Environment.SetEnvironmentVariable(setting.Key, setting.Value);
        }
    }
}

// Drives the engine stand-in as the host does.
static class Play
{
    const float FrameTime = 1f / 30f;

    // A fresh engine with the host's scenes, the first one loaded.
    public static void Start(string scene)
    {
        Engine.Reset();
        Host.SceneList.Register();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame(FrameTime);
    }

    // Game seconds, at frame pace.
    public static void Seconds(float seconds)
    {
        Frames((int)Math.Ceiling(seconds / FrameTime));
    }

    // Runs frames until the condition holds; web requests finish on other threads, so real time
    // passes too. Fails the test after the timeout.
    public static void Until(Func<bool> condition, float timeoutSeconds = 30f)
    {
        var watch = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(watch.Elapsed.TotalSeconds < timeoutSeconds, "timed out waiting for the game");
            Engine.Frame(FrameTime);
            Thread.Sleep(1);
        }
    }

    public static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
}
