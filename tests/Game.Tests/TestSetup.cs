using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in keeps its state in statics: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
    // PlayerPrefs of the test run go to a fresh temporary folder, never to the player's own.
    [ModuleInitializer]
    internal static void Init()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
    }
}
