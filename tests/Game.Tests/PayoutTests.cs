using System.Linq;
using UI.Abstract;
using UI.Panel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PayoutTests
{
    // PayoutScene after the startup scene, for a round that ended with this result.
    static PayoutPanel Payout(int score, int coins = 0, int combo = 0)
    {
        Play.Start("StartupScene");
        GameResultData result = Round.Data.gameResult;
        result.score.amount = score;
        result.coin.amount = coins;
        result.maxCombo = combo;
        SceneManager.LoadScene("PayoutScene");
        Play.Frames(1);
        return Object.FindObjectOfType<PayoutPanel>();
    }

    static PayoutPanel.PayoutPanelButtons Buttons(PayoutPanel panel) => Round.Field<PayoutPanel.PayoutPanelButtons>(panel, "payoutButtons");

    // A round that scored ends on the payout: score, best (saved), combo, coins, the
    // progress to the Sky Kingdom key; then its play button starts a new round.
    [Fact]
    public void RoundWithScoreEndsOnThePayout()
    {
        Round.Prefs();
        Round.Start(() => Singleton<WorldManager>.Instance.CurrentWorld.levels[0].enemyCoinChance = 100);
        Round.Enemy();
        Round.EndIntro();
        Round.Punch(left: true);
        Screen<GameplayScreen>.Instance.OnPauseWithAds();
        Screen<GameplayScreen>.Instance.pausePanel.Exit();
        Play.Until(() => Play.ActiveScene == "PayoutScene");

        PayoutPanel panel = Object.FindObjectOfType<PayoutPanel>();
        Assert.Equal("1", Round.Text(panel, "scoreText"));
        Assert.Equal("1", Round.Text(panel, "bestText"));
        Assert.Equal("1", Round.Text(panel, "comboText"));
        Assert.Equal("1", Round.Text(panel, "coinText"));
        Assert.Equal("1", Round.Text(panel, "totalCoinText"));
        Assert.Equal("0 / 500", Round.Text(panel, "progressionText"));
        Play.Seconds(2);
        Assert.Equal("1 / 500", Round.Text(panel, "progressionText"));
        Assert.Equal(1, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(1, SaveCore.GetOverallResult().kills);
        Assert.True(Buttons(panel).playButton.gameObject.activeSelf && Buttons(panel).doubleCoins.gameObject.activeSelf);

        panel.OnRetryClick();
        Play.Until(() => Play.ActiveScene == "GameScene");
    }

    // The best score only rises.
    [Theory]
    [InlineData(5, 3, 5)]
    [InlineData(2, 3, 3)]
    public void BestScoreOnlyRises(int best, int score, int shown)
    {
        Round.Prefs();
        PlayerPrefs.SetInt("BestScore", best);
        PayoutPanel panel = Payout(score);
        Assert.Equal(shown.ToString(), Round.Text(panel, "bestText"));
        Assert.Equal(shown, PlayerPrefs.GetInt("BestScore"));
    }

    // The progress bar counts the overall score to the key in Sky Islands only.
    [Theory]
    [InlineData("", 120, "120 / 500")]
    [InlineData("", 640, "KEY OBTAINED")]
    [InlineData("skykingdom", 120, null)]
    public void ProgressTowardsTheKey(string world, int overall, string text)
    {
        Round.Prefs();
        PlayerPrefs.SetString("worldequipped", world);
        PlayerPrefs.SetString("OverallResult", "{\"kills\":0,\"score\":" + overall + "}");
        PayoutPanel panel = Payout(20);
        Play.Seconds(2);
        Assert.Equal(text != null, Round.Field<UnityEngine.UI.Slider>(panel, "progressionBar").transform.parent.gameObject.activeSelf);
        if (text != null) Assert.Equal(text, Round.Text(panel, "progressionText"));
    }

    // Coins earned: after 4 seconds the payout offers to double them by video; watched, the
    // doubled coins are added. The double-coins button does the same; no coins, no offer.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DoubleCoinsByVideo(bool button)
    {
        Round.Prefs();
        PlayerPrefs.SetInt("Coins", 30);
        PayoutPanel panel = Payout(10, coins: 7);
        if (button) panel.OnDoubleCoinClick();
        else
        {
            Play.Seconds(4.1f);
            Assert.Equal("DOUBLE YOUR COINS!", Round.Popup.titleText.text);
            Round.Popup.OnOkClick();
        }
        Play.Until(() => Round.Popup != null && Round.Popup.messageText.text.Contains("7"));
        Round.Popup.OnOkClick();
        Play.Seconds(3);
        Assert.Equal(37, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("37", Round.Text(panel, "totalCoinText"));
        Assert.False(Buttons(panel).doubleCoins.gameObject.activeSelf); // doubled once only

        Assert.False(Buttons(Payout(10)).doubleCoins.gameObject.activeSelf);
    }

    // Without coins, every second game a shop category is offered instead.
    [Theory]
    [InlineData(2, true)]
    [InlineData(3, false)]
    public void RandomShopPopupEverySecondGame(int gamesPlayed, bool offered)
    {
        Round.Prefs();
        GameplayScreen.GamesPlayed = gamesPlayed;
        Payout(10);
        Play.Seconds(4.5f);
        Assert.Equal(offered, Round.Popup != null && Round.Popup.okText.text == "GO TO SHOP");
    }

    // The Sky Kingdom key won in the round is announced first, then the coins' offer.
    [Fact]
    public void KeyNoticeComesBeforeTheCoinsOffer()
    {
        Round.Prefs();
        EventsManager.UnlockedWorldNoticePayout = EventsManager.UnlockedWorldNoticeMainScreen = true;
        Payout(10, coins: 3);
        Play.Seconds(4.5f);
        Assert.Equal("GOT A KEY!", Round.Popup.titleText.text);
        Assert.False(EventsManager.UnlockedWorldNoticePayout || EventsManager.UnlockedWorldNoticeMainScreen);
        Round.Popup.OnOkClick();
        Play.Seconds(0.5f);
        Assert.Equal("DOUBLE YOUR COINS!", Round.Popup.titleText.text);
    }

    // The payout after the tutorial's round has no buttons and returns to the main screen.
    [Fact]
    public void TutorialPayoutReturnsToTheMainScreen()
    {
        Round.Prefs();
        TutorialManager.IsTutorialPayoutDone = false;
        PayoutPanel panel = Payout(10, coins: 3);
        Assert.False(Buttons(panel).playButton.gameObject.activeSelf || Buttons(panel).shopButton.gameObject.activeSelf || Buttons(panel).mainMenuButton.gameObject.activeSelf);
        Assert.True(TutorialManager.IsTutorialPayoutDone);
        Play.Seconds(6);
        Assert.Equal("PayoutScene", Play.ActiveScene);
        Play.Until(() => Play.ActiveScene == "MainScene");
    }

    // The shop and main-menu buttons leave for their screens (the main menu after a video).
    [Theory]
    [InlineData("OnShopClick", "ShopScene")]
    [InlineData("OnMainMenuClick", "MainScene")]
    public void ShopAndMainMenuButtons(string button, string scene)
    {
        Round.Prefs();
        PayoutPanel panel = Payout(10);
        using (var logs = new Logs())
        {
            typeof(PayoutPanel).GetMethod(button).Invoke(panel, null);
            Play.Until(() => Play.ActiveScene == scene);
            Assert.Equal(scene == "MainScene", logs.Has("showing a video"));
        }
    }

    // AchievementManager.EvaluateEndGame: signed in, the kill and combo achievements the totals reach.
    [Theory]
    [InlineData(true, 120, 12, "<ACHIEVEMENT_ID_100_DRAGONS_KILLED>,<ACHIEVEMENT_ID_COMBO_GROWING>", "<ACHIEVEMENT_ID_500_DRAGONS_KILLED>")]
    [InlineData(true, 20, 60, "<ACHIEVEMENT_ID_FIRST_TRY>,<ACHIEVEMENT_ID_COMBO_EXPERT>", "<ACHIEVEMENT_ID_100_DRAGONS_KILLED>")]
    [InlineData(false, 600, 60, "", "ACHIEVEMENT_ID")]
    public void EndGameAchievements(bool signedIn, int kills, int combo, string unlocked, string notUnlocked)
    {
        Round.Prefs();
        PlayerPrefs.SetInt("GooglePlayLogin", signedIn ? 1 : 0);
        PlayerPrefs.SetString("OverallResult", "{\"kills\":" + kills + ",\"score\":0}");
        using (var logs = new Logs())
        {
            Payout(10, combo: combo);
            Play.Frames(2);
            Assert.All(unlocked.Split(',').Where(id => id != ""), id => Assert.True(logs.Has("unlock achievement " + id), id));
            Assert.False(logs.Lines.Any(l => l.Contains("unlock achievement") && l.Contains(notUnlocked)), notUnlocked);
        }
    }
}
