/*
 * Drives the main screen, its options and the booster screen through scene loads, clicks and key
 * presses, then checks the scenes reached, texts, coins and log lines. NewPlayer gives each test
 * its own PlayerPrefs folder through the GAME_DATA_DIR variable, plus helpers that the tests chain
 * together. Returning writes saved progress, Main boots from the splash, Go and Click act and then
 * wait, Ok and Popup work the popup on screen, and Log captures messages. Tests call Returning
 * before Main so the managers loaded at startup read those values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Each test plays a new player: PlayerPrefs in a fresh folder; the run's folder is put back after.
public abstract class NewPlayer : IDisposable
{
    /// <summary>
    /// This initializer runs before the constructor's Use changes the variable, so Dispose can
    /// point it back at the run's folder.
    /// </summary>
    readonly string runDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder; format N gives
    /// 32 hex digits without hyphens.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected NewPlayer()
    {
        Use(dir);
    }

    public void Dispose()
    {
        // The engine is reset while the test's folder is still active, and the folder and its
        // contents are deleted only after PlayerPrefs reads from the run's folder again.
        Engine.Reset();
        Use(runDir);
        Directory.Delete(dir, true);
    }

    static void Use(string dir)
    {
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        // PlayerPrefs is reloaded after the variable changes so that later reads and writes use
        // the folder just set.
        PlayerPrefs.Reload();
    }

    // A player who has played before: saved coins, start coins received, tutorial done.
    protected static void Returning(int coins)
    {
        PlayerPrefs.SetInt("Coins", coins);
        // Without these keys the main screen offers the tutorial and shows 200 coins, as the
        // second test in PopupTests checks.
        PlayerPrefs.SetInt("startcoin", 1);
        PlayerPrefs.SetInt("IsTutorialDone", 1);
    }

    // From the splash, as the game starts (the startup managers are loaded on the way).
    protected static UI.MainScreen Main()
    {
        Play.Start("SplashScene");
        Play.Until(() => Play.ActiveScene == "MainScene");
        // Two frames after the scene switch let MainScene's objects start before its instance and
        // panels are used; Go waits the same way.
        Play.Frames(2);
        return UI.MainScreen.Instance;
    }

    /// <summary>
    /// Returns null when no such object is active, and Popup relies on that.
    /// </summary>
    protected static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

    protected static int Coins => UserDataManager.Instance.Coin;

    protected static void Go(Action act, string scene)
    {
        act();
        Play.Until(() => Play.ActiveScene == scene);
        Play.Frames(2);
    }

    protected static void Click(Component button)
    {
        // The component's object must carry a Button; the click goes straight to its handler, and
        // one frame lets its effects run.
        button.GetComponent<Button>().OnPointerClick(new PointerEventData(EventSystem.current));
        Play.Frames(1);
    }

    // The popup on screen, and its OK button (a queued popup shows when the last one is gone).
    protected static GenericPopupPanel Popup() { return Find<GenericPopupPanel>(); }

    protected static void Ok()
    {
        Popup().OnOkClick();
        // Waiting 0.3 seconds lets the popup close so a queued one can take its place before the
        // next Popup call.
        Play.Seconds(0.3f);
    }

    protected static List<string> Log(Action act)
    {
        var lines = new List<string>();
        // Only the message text is kept, in the order it was logged; the handler is removed in
        // finally even when act throws.
        Application.LogCallback onLog = (text, stack, type) => lines.Add(text);
        Application.logMessageReceived += onLog;
        try { act(); }
        finally { Application.logMessageReceived -= onLog; }
        return lines;
    }
}

public class MenuTests : NewPlayer
{
    [Theory]
    [InlineData("play", "GameScene")]
    [InlineData("shop", "ShopScene")]
    [InlineData("worlds", "WorldSelectionScene")]
    [InlineData("credits", "CreditsScene")]
    [InlineData("tournament", "TournamentScene")]
    [InlineData("coins", "ShopScene")]
    public void MainScreenButtonsLoadTheirScenes(string button, string scene)
    {
        Returning(0);
        UI.MainScreen main = Main();
        // Any name not matched falls through to the coins case, which clicks the parent object of
        // the coin counter text.
        Action click = button == "play" ? main.OnPlayClick : button == "shop" ? main.OnShopClick
            : button == "worlds" ? main.OnWorldSelectionClick : button == "credits" ? main.OnCreditsScreenClick
            : button == "tournament" ? main.homePanel.GoToTournamentScene : () => Click(main.homePanel.totalCoinText.transform.parent);
        Go(click, scene);

        // The fresh folder starts LifetimeSession at zero, so a single play counts one.
        if (button == "play") Assert.Equal(1, UserDataManager.Instance.LifetimeSession);
        if (button == "coins") Assert.Equal("COINS", Find<ShopPanel>().titleText.text);
    }

    [Fact]
    public void MainScreenSignsInToShowScoresAndAsksBeforeQuitting()
    {
        Returning(0);
        EventsManager.UnlockedWorldNotice = true;
        UI.MainScreen main = Main();
        Assert.True(main.homePanel.newWorldNotice.activeSelf);

        // The first leaderboard call signs in before showing and the second does not sign in
        // again; the more-games click adds no GooglePlayGames line, only the cross-promotion check
        // asserted below.
        List<string> log = Log(() => { main.ShowLeaderboards(); GooglePlayServicesManager.Instance.SubmitLeaderboardScore(25); main.ShowLeaderboards(); main.ShowAchievements(); main.OnMoreGamesClick(); });
        Assert.Equal(new[] { "GooglePlayGames: signed in as local player", "GooglePlayGames: show leaderboards", "GooglePlayGames: report score 25 to <LEADERBOARD_ID>",
            "GooglePlayGames: show leaderboards", "GooglePlayGames: show achievements" },
            log.FindAll(line => line.StartsWith("GooglePlayGames")));
        Assert.Contains("NAZARASDK.CrossPromotion.isCPReady()False", log);

        Engine.PressKey(KeyCode.Escape);
        Play.Frames(1);
        Assert.Equal("EXIT", Popup().titleText.text);
        Popup().OnOkClick();
        Assert.True(Engine.QuitRequested);
        // Quitting marks every live singleton as gone for good (a static per type): undo for the next tests.
        foreach (Type t in typeof(UserDataManager).Assembly.GetTypes())
        {
            // Only types whose direct base is a closed Singleton<T> match, and open generic types
            // are skipped because a static field of an open generic type cannot be set.
            if (!t.ContainsGenericParameters && t.BaseType != null && t.BaseType.IsGenericType && t.BaseType.GetGenericTypeDefinition() == typeof(Singleton<>))
                t.BaseType.GetField("isApplicationQuit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        }

        main.OnWorldSelectionClick();
        Assert.False(EventsManager.UnlockedWorldNotice);
    }

    [Fact]
    public void FreeCoinVideosPayTheRewardableCoins()
    {
        Returning(100);
        // The reward comes from the config the game reads, so with a reward of 50 the home button
        // leaves 150 coins and the shop's button adds another 50 for 200.
        int reward = Resources.Load<RewardablesConfig>("Data/Configurations/RewardablesConfig").GetRewardableConfigByCode("adsfreecoinbutton").coins;
        Main();
        Find<HomePanel>().OnFreeCoinButtonClick();
        Play.Until(() => Popup() != null);
        Assert.Equal("You received " + reward + " coins!", Popup().messageText.text);
        Assert.Equal(100 + reward, Coins);
        Play.Seconds(3);                                   // the coin orbs fly to the counter
        Assert.Equal((100 + reward).ToString(), Find<HomePanel>().totalCoinText.text);
        Popup().Close();

        Go(UI.MainScreen.Instance.OnShopClick, "ShopScene");
        Find<NavigationPanel>().OnFreeCoinButtonClick();
        Play.Until(() => Popup() != null);
        Assert.Equal(100 + 2 * reward, Coins);
        Assert.Equal((100 + 2 * reward).ToString(), Find<NavigationPanel>().coinText.text);
    }

    [Fact]
    public void OptionsKeepTheVolumesAndLeadToTheCredits()
    {
        Returning(0);
        Main();
        OptionsPanel options = UI.MainScreen.Instance.settingsPanel.GetComponent<OptionsPanel>();
        options.Show();
        options.mainMenu.musicSlider.value = 0.25f;
        options.mainMenu.soundFxSlider.value = 0.5f;
        Assert.Equal(0.25f, PersistentAudioSettings.MusicVolume);
        options.Exit();
        Play.Seconds(0.3f);
        Assert.False(options.gameObject.activeSelf);

        Main();
        options = UI.MainScreen.Instance.settingsPanel.GetComponent<OptionsPanel>();
        options.Show();
        Assert.Equal(0.25f, options.mainMenu.musicSlider.normalizedValue);
        Assert.Equal(0.5f, options.mainMenu.soundFxSlider.normalizedValue);
        Go(options.ViewCredits, "CreditsScene");
        Go(UI.CreditsScreen.Instance.OnBackClick, "MainScene");
        Go(UI.MainScreen.Instance.OnCreditsScreenClick, "CreditsScene");
        Go(UI.CreditsScreen.Instance.OnPlayClick, "GameScene");
    }

    [Fact]
    public void BoosterScreenPlaysOrCompetesAndGoesBack()
    {
        Returning(0);
        Play.Start("BoosterScene");
        UI.BoosterScreen boosters = UI.BoosterScreen.Instance;
        Assert.True(boosters.view.playButton.gameObject.activeSelf);
        Assert.False(boosters.view.competeButton.gameObject.activeSelf);
        Go(boosters.OnBackClick, "MainScene");

        TournamentManager.IsTournamentMode = true;
        // Tournament mode is on only while the scene starts, yet the compete button stays, so the
        // screen picks its buttons at start.
        Play.Start("BoosterScene");
        TournamentManager.IsTournamentMode = false;
        Assert.True(UI.BoosterScreen.Instance.view.competeButton.gameObject.activeSelf);
        UI.BoosterScreen.Instance.OnPlayTournamentClick();
        Assert.Equal("ENTERING TOURNAMENT...", Find<LoadingPanel>().GetComponentInChildren<Text>().text);

        Play.Start("BoosterScene");
        Go(UI.BoosterScreen.Instance.OnPlayClick, "GameScene");
        Assert.Equal(1, UserDataManager.Instance.LifetimeSession);
    }
}
