/*
 * Starts from the splash scene with 1234 saved coins and runs frames until the main scene is
 * active, then checks the startup manager, the coin text and a logged screen-open event.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests : NewPlayer
{
    [Fact]
    public void SplashLeadsThroughTheTransitionToTheMainScreen()
    {
        Returning(1234);
        var logged = new List<string>();
        Application.LogCallback onLog = (text, stack, type) => logged.Add(text);
        // The handler is removed in finally, so a timeout leaves no handler for later tests.
        Application.logMessageReceived += onLog;
        try
        {
            Play.Start("SplashScene");
            Play.Until(() => Play.ActiveScene == "MainScene");
            Play.Seconds(1);
        }
        finally { Application.logMessageReceived -= onLog; }

        Assert.NotNull(Object.FindObjectOfType<StartupManager>());
        Assert.Equal("1234", UI.Abstract.Screen<UI.MainScreen>.Instance.homePanel.totalCoinText.text);
        Assert.Contains(logged, line => line.Contains("Superbheemclash_screen_Open"));
    }
}
