/*
 * Runs the game's tournament flows against a tournament server that belongs to each test and is
 * opened by ServiceScope, driving scenes through Play and checking the texts on screen, popups,
 * PlayerPrefs and log lines. ServiceScope starts with no data, so most tests first add tournaments
 * through the admin network and then start a scene; Play.Start resets the engine each time. Shown,
 * Listed and OpenTournaments are shared lookups, and the last theories check the version gate and
 * cached match validity on their own.
 */
using System;
using System.Linq;
using UI.Abstract;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tournament jobs in the game, each against a stand-in of its own.
public class TournamentTests
{
    /// <summary>
    /// Fetched on each use rather than kept, so it follows whichever instance exists after a
    /// Play.Start or Engine.Reset.
    /// </summary>
    static ATNetwork Net { get { return AT.Get<ATNetwork>(); } }

    // The active texts of the loaded scenes.
    static string[] Shown()
    {
        return UnityEngine.Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();
    }

    static TournamentDetailsController[] Listed()
    {
        // Unity adds "(Clone)" to the names of instantiated objects, so only entries made with
        // Instantiate are counted.
        return UnityEngine.Object.FindObjectsOfType<TournamentDetailsController>().Where(t => t.name.EndsWith("(Clone)")).ToArray();
    }

    // The tournament scene, signed in, with `count` tournaments listed.
    static TournamentPanel OpenTournaments(int count)
    {
        Play.Start("TournamentScene");
        // Both conditions are needed: with a count of 0 the list is empty from the start, so the
        // wait for authentication is what holds.
        Play.Until(() => Net.IsAuthenticated && Listed().Length == count);
        return Screen<TournamentPanel>.Instance;
    }

    [Fact]
    public void SignInRegistersOnceAndAuthenticatesEachRun()
    {
        using (var scope = new ServiceScope())
        {
            // ServiceScope has reset the engine and cleared the credential, so this first sign-in
            // registers and then authenticates.
            Play.Until(() => Net.IsAuthenticated);
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, Net.credential.AdvertisingId);
            string token = PlayerPrefs.GetString("AT_EncryptedTokenRequest");
            Assert.NotEmpty(token);

            // The next run, against the service restarted on its state file: signed in with the kept credential.
            scope.Restart();
            // Resetting the engine while keeping PlayerPrefs acts as the next run: the kept
            // encrypted token is sent again unchanged.
            Engine.Reset();
            Play.Until(() => Net.IsAuthenticated);
            Assert.Equal(token, Net.credential.EncryptedTokenRequest);

            // Clearing the credential drops the registration, so Initialize registers anew and
            // gets a different token.
            Net.ClearCredential();
            Assert.False(Net.IsRegistered);
            Net.Initialize();
            Play.Until(() => Net.IsAuthenticated);
            Assert.NotEqual(token, Net.credential.EncryptedTokenRequest);
        }
    }

    [Fact]
    public void TournamentSceneListsLiveAndUpcomingTournaments()
    {
        using (new ServiceScope())
        {
            Play.Start("TournamentScene");
            // No tournaments have been added yet, so the scene shows its empty message.
            Play.Until(() => Shown().Contains("NO ONGOING OR UPCOMING TOURNAMENTS."));

            // Live Cup starts a second ago (startInMs -1000) and Next Cup 2 * 24 * 3600 * 1000 ms,
            // that is two days, from now; each lasts an hour.
            AT.AddTournament("Live Cup", "100 COINS");
            AT.AddTournament("Next Cup", "50 COINS", 2 * 24 * 3600 * 1000L);
            // The scene is loaded again, so the list is fetched after both tournaments exist.
            OpenTournaments(2);
            Play.Until(() => AT.Popup() == "YOU CAN NOW PLAY THE ULTIMATE SUPER BHEEM TOURNAMENT!");
            // The announcement appears once a live tournament is listed, and TournamentPopup is
            // then 1.
            Assert.Equal(1, PlayerPrefs.GetInt("TournamentPopup"));
            var live = Listed().Single(t => t.Tournament.title == "Live Cup");
            var next = Listed().Single(t => t.Tournament.title == "Next Cup");
            Assert.Contains("Tournament Title: Next Cup\nStart Date: " + next.Tournament.DateStart.ToString("hh:mm tt, dddd, dd MMMM yyyy"), next.detailsText.text);
            // Play can be tapped only for the tournament that has begun.
            Assert.True(live.playButton.interactable);
            Assert.False(next.playButton.interactable);

            live.prizesButton.onClick.Invoke();
            Assert.Contains("1st", Shown());
            Assert.Contains("100", Shown());

            Screen<TournamentPanel>.Instance.BackToMainScreen();
            // The main scene lists the same two tournaments, which is why Listed counts 2 there.
            Play.Until(() => Play.ActiveScene == "MainScene" && Listed().Length == 2); // the main screen lists them too
            TournamentPanelMainScreen.Instance.GoToTournamentScene();
            Play.Until(() => Play.ActiveScene == "TournamentScene");
        }
    }

    [Fact]
    public void NameIsCheckedSentAndKept()
    {
        using (new ServiceScope())
        {
            AT.AddTournament("Cup", "100 COINS");
            var panel = OpenTournaments(1);
            // Closes the live-tournament announcement that opening the scene brings up.
            AT.ClosePopup();
            // No player name is kept yet, so playing opens the name panel first.
            panel.PlayTournament();
            var names = Manager<EnterNamePanel>.Instance;
            Assert.True(names.enterPlayerNamePanel.activeInHierarchy);

            // A name of spaces only is refused, and that popup is closed with Close rather than
            // OK.
            names.enterNameInputField.text = "   ";
            panel.RegisterName();
            Assert.Equal("PLEASE ENTER VALID NAME", AT.Popup());
            AT.ClosePopup(false);

            // The name is trimmed before it is sent and kept, so " Ravi " is saved as "Ravi".
            names.enterNameInputField.text = " Ravi ";
            panel.RegisterName();
            Play.Until(() => AT.Popup() == "PLAY MORE TO TOP THE LEADERBOARD AND WIN COINS");
            Assert.Equal("Ravi", PlayerPrefs.GetString("AT_PlayerName"));
        }
    }

    [Fact]
    public void PlayPassesTheVersionGateAndEntersATournamentRound()
    {
        using (var scope = new ServiceScope())
        {
            AT.AddTournament("Cup", "100 COINS");
            var panel = OpenTournaments(1);
            AT.ClosePopup();
            // With a name already set, playing skips the name panel.
            Net.credential.PlayerName = "Ravi";

            // A required version of 99.0 is above the app's, so the gate shows the update message
            // and the scene stays put.
            scope.Server.RequiredVersion = "99.0";
            panel.PlayTournament();
            Play.Until(() => AT.Popup() == "You need to update this game to play further");
            AT.ClosePopup();
            Assert.Equal("TournamentScene", Play.ActiveScene);

            // Once the requirement is back at the app's own version, play enters a match, and one
            // of the five attempts AddTournament gives leaves 4.
            scope.Server.RequiredVersion = Application.version;
            panel.PlayTournament();
            Play.Until(() => Play.ActiveScene == "GameScene");
            Assert.True(TournamentManager.IsTournamentMode);
            Assert.True(ATSampleFlowHelper.currentMatch.hasEnteredMatch);
            Assert.Equal(4, ATSampleFlowHelper.currentMatch.attemptsRemaining);
        }
    }

    [Fact]
    public void ATournamentRoundSubmitsItsScoreAndTheLeaderboardShowsIt()
    {
        using (new ServiceScope())
        {
            AT.AddTournament("Cup", "100 COINS");
            var panel = OpenTournaments(1);
            AT.ClosePopup();
            Listed()[0].leaderboardButton.onClick.Invoke();
            // Before the player joins, the leaderboard shows only the join message.
            Play.Until(() => Shown().Contains("YOU HAVE TO JOIN TO VIEW LEADERBOARDS."));
            Assert.Equal("Ravi", AT.Await<string>(done => ATSampleFlowHelper.AssignPlayerName("Ravi", done)));

            panel.PlayTournament();
            Play.Until(() => Play.ActiveScene == "GameScene");
            Play.Seconds(1);
            // A score of 250 ends the round, and the payout scene submits it.
            UnityEngine.Object.FindObjectOfType<GameplayPanel>().UpdateScore(250);
            Screen<GameplayScreen>.Instance.GameOver(0);
            Play.Until(() => Play.ActiveScene == "PayoutScene" && UnityEngine.Object.FindObjectOfType<UI.Panel.PayoutPanel>() != null);
            // The log is hooked only from here, so only lines logged after the payout panel
            // appears are matched.
            var logged = AT.Log();
            // The only player, with 250, is rank 1.
            Play.Until(() => logged.Any(l => l.Contains("Leaderboard {Tournament=Cup, Score=250, Rank=1}")));

            UnityEngine.Object.FindObjectOfType<UI.Panel.PayoutPanel>().GoToTournamentScene();
            Play.Until(() => Play.ActiveScene == "TournamentScene" && Listed().Length == 1);
            Listed()[0].leaderboardButton.onClick.Invoke();
            Play.Until(() => Shown().Contains("Ravi"));
            Assert.Contains("250", Shown());
            // 100 is the prize of the first rank, listed beside the score.
            Assert.Contains("100", Shown());
        }
    }

    [Fact]
    public void APrizeWonInAClosedTournamentIsClaimed()
    {
        using (var scope = new ServiceScope())
        {
            string prizeId = AT.AddTournament("Cup", "100 COINS");
            Play.Until(() => Net.IsAuthenticated);
            // Enters, scores 300 and has the admin close the tournament, so the only player holds
            // rank 1 and its prize.
            AT.Enter();
            AT.Submit(300);
            AT.CloseLive();

            // A claim that fails (the service gone before it arrives) awards nothing.
            int coins = AT.Get<UserDataManager>().Coin;
            // When the claim's POST is logged, the server restarts on another port, so that
            // request ends in an HTTP error.
            Application.LogCallback cut = (text, stack, type) => { if (text.StartsWith("POST REQUEST") && text.Contains("/prizes/claim")) scope.Restart(); };
            Application.logMessageReceived += cut;
            var logged = AT.Log();
            Play.Start("TournamentScene");
            Play.Until(() => logged.Any(l => l.Contains("HTTP POST ERROR")));
            // The hook is removed at once, so later claims reach the restarted server.
            Application.logMessageReceived -= cut;
            Play.Seconds(1);
            // A failed claim shows no popup and leaves the coins as they were.
            Assert.Null(AT.Popup());
            Assert.Equal(coins, AT.Get<UserDataManager>().Coin);
            // A prize id the server never awarded cannot be claimed.
            Assert.False(AT.Await<bool>(done => ATSampleFlowHelper.ClaimPrize("no-such-prize", done)));

            // Loading the scene again retries the claim against the running server, and the win
            // popup appears.
            Play.Start("TournamentScene");
            Play.Until(() => AT.Popup() == "YOU HAVE WON\n100 COINS FROM Cup TOURNAMENT");
            AT.ClosePopup();
            // Closing the popup adds the prize's 100 coins.
            Assert.Equal(coins + 100, AT.Get<UserDataManager>().Coin);
            // Nothing is left unclaimed, and the server marks the awarded prize CLAIMED.
            Assert.Null(AT.Await<GetMatchDetailsResponse_AwardedPrize>(ATSampleFlowHelper.FindUnclaimedPrize));
            var match = AT.Await<GetMatchDetailsResponse>(done => Net.GetMatchDetails(ATSampleFlowHelper.currentMatch.matchId, new GetMatchDetailsRequestOptional(), done));
            Assert.Equal("CLAIMED", match.awardedPrizes.Single().status);

            // The prize depot still holds the prize's title after an engine reset; Clear empties
            // it.
            Engine.Reset();
            Assert.Equal("100 COINS", AT.Get<ATPrizeDepot>().GetPrizeDetails(prizeId).title);
            AT.Get<ATPrizeDepot>().Clear();
            Assert.Null(AT.Get<ATPrizeDepot>().GetPrizeDetails(prizeId));
        }
    }

    [Fact]
    public void TheMainScreenGivesFreeCoinsAndLeadsToTheTournaments()
    {
        using (new ServiceScope())
        {
            AT.AddTournament("Cup", "100 COINS");
            Play.Start("SplashScene");
            Play.Until(() => Play.ActiveScene == "MainScene" && Screen<TournamentPanel>.Instance != null);
            // On the main scene this instance is the main screen's entry, a
            // TournamentPanelMainScreen.
            var entry = (TournamentPanelMainScreen)Screen<TournamentPanel>.Instance;
            var user = AT.Get<UserDataManager>();
            int coins = user.Coin;
            entry.OnFreeCoinButtonClick();
            // The amount of the free coins is not fixed here, so the popup must name the coins
            // actually gained.
            Play.Until(() => user.Coin > coins && AT.Popup() != null);
            Assert.Contains((user.Coin - coins).ToString(), AT.Popup());
            AT.ClosePopup();
            coins = user.Coin;
            // ReceiveCoinReward adds the amount right away, without waiting for frames.
            entry.ReceiveCoinReward(50);
            Assert.Equal(coins + 50, user.Coin);

            UnityEngine.Object.FindObjectOfType<HomePanel>().GoToTournamentScene();
            Play.Until(() => Play.ActiveScene == "TournamentScene" && Listed().Length == 1);
            // Going to the tournament scene from home turns tournament mode on.
            Assert.True(TournamentManager.IsTournamentMode);
        }
    }

    [Theory]
    [InlineData("", true)]
    [InlineData("1.0.0", true)]
    [InlineData("1.0", true)]
    [InlineData("0.10.9", true)]
    [InlineData("1.0.1", false)]
    [InlineData("1.0.0.1", false)]
    public void VersionGateComparesTheRequiredVersionPartByPart(string required, bool valid)
    {
        using (var scope = new ServiceScope())
        {
            scope.Server.RequiredVersion = required;
            Assert.Equal(valid, AT.Await<bool>(AT.Get<VersionChecker>().IsValidVersion));
        }
    }

    /// <summary>
    /// A cached match is valid only while at least one attempt is left and the end time is still
    /// ahead: 0 attempts, or an end an hour ago, make it invalid.
    /// </summary>
    [Theory]
    [InlineData(1, 1, true)]
    [InlineData(0, 1, false)]
    [InlineData(1, -1, false)]
    public void ACachedMatchIsPlayableWhileAttemptsAndTheTournamentLast(int attempts, int endInHours, bool valid)
    {
        var match = new CachedMatchDetails { attemptsRemaining = attempts, canEnter = true,
            tournamentDetails = new GetMatchDetailsResponse_TournamentDetails { dateEnd = System.DateTime.UtcNow.AddHours(endInHours).ToTimestamp() } };
        Assert.Equal(valid, match.isValid);
    }

    [Fact]
    public void NoAttemptLeftKeepsThePlayerOnTheTournamentScreen()
    {
        using (new ServiceScope())
        {
            // With attempts: 1, the one score submitted uses up the only attempt.
            AT.AddTournament("Cup", "100 COINS", attempts: 1);
            var panel = OpenTournaments(1);
            AT.ClosePopup();
            Net.credential.PlayerName = "Ravi";
            AT.Enter();
            AT.Submit(10);

            var logged = AT.Log();
            panel.PlayTournament();
            // Waits for the refusal in the log and for the entering message to go away, then one
            // second more, in which no scene change may happen.
            Play.Until(() => logged.Any(l => l.Contains("no attempts remaining")) && !Shown().Contains("ENTERING TOURNAMENT..."));
            Play.Seconds(1);
            Assert.Equal("TournamentScene", Play.ActiveScene);
        }
    }
    [Fact]
    public void ARefusedScoreOffersToSendItAgain()
    {
        using (new ServiceScope())
        {
            AT.AddTournament("Cup", "100 COINS");
            Play.Until(() => Net.IsAuthenticated);
            AT.Enter();
            // The tournament is closed right after entering, so the score the payout scene sends
            // is refused.
            AT.CloseLive();

            var logged = AT.Log();
            // The payout scene is loaded directly, with tournament mode and a score set by hand;
            // the scene list is registered here because Play.Start is not used.
            TournamentManager.IsTournamentMode = true;
            AT.Get<UserDataManager>().gameResult.score.amount = 100;
            Host.SceneList.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene("PayoutScene");
            const string again = "There is an error in sending your score. Would you like to try again?";
            Play.Until(() => AT.Popup() == again);
            // While the retry is on offer, the compete button is absent.
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Button>(), b => b.name == "competeButton");
            // OK sends the score again, which makes a second PUT request that is refused again.
            AT.ClosePopup();
            Play.Until(() => AT.Popup() == again && logged.Count(l => l.StartsWith("PUT REQUEST")) == 2);
            // Declining the retry brings up the compete button.
            AT.ClosePopup(false);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<Button>(), b => b.name == "competeButton");
        }
    }
}
