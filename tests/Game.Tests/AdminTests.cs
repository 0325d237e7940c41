/*
 * Drives the admin scene as a user would: each test starts it through Play, presses buttons by
 * invoking onClick, fills the InputPopupPanel, and waits on the exact status text after each step.
 * Rows of the tournament, prize and player panels are read as the active clones beside each
 * panel's template. Data a test needs before the scene runs goes straight to the service's admin
 * HTTP API, with an id suffix on every title so tests sharing the service do not collide. The
 * constructor must point GAME_DATA_DIR at the private folder and reload PlayerPrefs before the
 * service scope is made, and Dispose undoes both after disposing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The admin program (AdminScene) against a tournament stand-in of its own, so that its
// tournaments are not offered to other tests' players; its PlayerPrefs (the admin's credential)
// live in a folder of their own so other tests keep theirs.
public class AdminTests : IDisposable
{
    /// <summary>
    /// Static, so every test in this class shares one folder per run; the GUID keeps it apart from
    /// earlier runs and from other test classes.
    /// </summary>
    static readonly string Dir = Path.Combine(Path.GetTempPath(), "admin-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Field initializers run before the constructor body, so this captures the data folder as it
    /// was before the constructor overrides it, and Dispose puts that value back.
    /// </summary>
    readonly string dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
    /// <summary>
    /// Six hex characters of a fresh GUID, appended to every title this test creates, so its rows
    /// can be told apart from rows other tests leave in the same service.
    /// </summary>
    readonly string id = Guid.NewGuid().ToString("N").Substring(0, 6);
    readonly ServiceScope service;

    public AdminTests()
    {
        Directory.CreateDirectory(Dir);
        // The variable is set before PlayerPrefs.Reload so the reload reads the admin's credential
        // from Dir, and both happen before ServiceScope is made.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", Dir);
        PlayerPrefs.Reload();
        service = new ServiceScope();
    }

    public void Dispose()
    {
        // Teardown runs in reverse: the service is disposed, the helper's cached and live
        // tournament state is dropped, then the old folder is restored and reloaded so later tests
        // see their own PlayerPrefs.
        service.Dispose();
        ATSampleFlowHelper.ClearCache();
        ATSampleFlowHelper.liveTournament = null;
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        PlayerPrefs.Reload();
    }

    #region helpers
    /// <summary>
    /// Each helper looks its object up again with FindObjectOfType, so it follows whatever scene
    /// Play last started; with no such object in the scene, reading view throws.
    /// </summary>
    static AdminControlPanel.AdminControlPanelView View => Object.FindObjectOfType<AdminControlPanel>().view;
    static string Status => View.statusText.text;
    static InputPopupPanel.InputPopupPanelView Popup => Object.FindObjectOfType<InputPopupPanel>().view;
    /// <summary>
    /// The popup counts as shown while its title text is active in the hierarchy.
    /// </summary>
    static bool PopupShown => Popup.titleText.gameObject.activeInHierarchy;
    static ATCredential Credential => Object.FindObjectOfType<ATNetwork>().credential;
    /// <summary>
    /// The rename button's caption carries the current player name; the first test expects "Boss"
    /// there after setting AT_PlayerName.
    /// </summary>
    static string RenameText => View.renameButton.GetComponentInChildren<Text>().text;

    static void Start()
    {
        // Tests that call this begin after authentication, with the helper's cache and live
        // tournament reset once the scene is running; the first test starts the scene itself to
        // check the state before that.
        Play.Start("AdminScene");
        ATSampleFlowHelper.ClearCache();
        ATSampleFlowHelper.liveTournament = null;
        Until("AUTHENTICATION COMPLETED");
    }

    /// <summary>
    /// Waits for an exact match of the whole status text, so a status that differs by so much as a
    /// suffix never satisfies it.
    /// </summary>
    static void Until(string status) { Play.Until(() => Status == status); }

    static void Press(Button button)
    {
        // onClick.Invoke fires even on a hidden or non-interactable button, so visibility is
        // asserted first to keep the test honest about what a user could press; one frame then
        // lets handlers take effect.
        Assert.True(button.gameObject.activeInHierarchy, button.name + " is hidden");
        button.onClick.Invoke();
        Play.Frames(1);
    }

    // Answers the shown InputPopupPanel with OK (after typing `text` when given).
    static void Answer(string text = null)
    {
        // Goes through the InputField.text setter, so any character validation the panel's content
        // type enables filters the typed text.
        if (text != null) Popup.inputField.text = text;
        Press(Popup.okButton);
    }

    // The shown rows of a panel: the active clones beside its row template.
    static List<T> Rows<T>(T template) where T : Component
    {
        // Rows are the siblings of the template under the same parent, excluding the template and
        // any clone whose own active flag is off; for a template plus three clones with one
        // deactivated, two are returned, in sibling order, which Last() relies on below.
        var rows = new List<T>();
        Transform parent = template.transform.parent;
        for (int i = 0; i < parent.childCount; i++)
        {
            T row = parent.GetChild(i).GetComponent<T>();
            if (row != null && row != template && row.gameObject.activeSelf) rows.Add(row);
        }
        return rows;
    }

    static List<TournamentListContent> Tournaments() { return Rows(Object.FindObjectOfType<TournamentListPanel>().view.tournamentListContent); }
    static List<PrizeListContent> Prizes() { return Rows(Object.FindObjectOfType<PrizeListPanel>().view.prizeListContent); }
    static List<PlayerListContent> Players() { return Rows(Object.FindObjectOfType<PlayerListPanel>().view.playerListContent); }
    /// <summary>
    /// Returns null when no row has the title, which the close test uses to see a tournament gone;
    /// two rows with one title throw, one reason titles carry the id suffix.
    /// </summary>
    static TournamentListContent Tournament(string title) { return Tournaments().SingleOrDefault(r => r.view.titleText.text == title); }

    /// <summary>
    /// Presses a list button, waits for its completion status, then asserts the title is among the
    /// rows.
    /// </summary>
    static void List(Button button, string done, string title)
    {
        Press(button);
        Until(done);
        Assert.NotNull(Tournament(title));
    }

    // Set-up only: the service's admin API called directly.
    static JObject Admin(string route, object body)
    {
        // The request is sent synchronously, and the body is parsed as JSON whatever the HTTP
        // status, so a refused call surfaces as a missing key in the caller's indexing.
        using (var http = new HttpClient())
        {
            var request = new HttpRequestMessage(HttpMethod.Post, ATAdmin.ATAdminConstants.Server.URL + route) { Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json") };
            request.Headers.Add("X-Api-Key", TournamentServer.Server.DefaultAdminKey);
            return JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
        }
    }

    static string AddPrize(string title)
    {
        // The service returns an addedPrizes array; one prize is sent, so its first entry holds
        // the new id.
        return (string)Admin("/prizes", new { prizes = new[] { new { title, description = "d", prizeInfo = "code" } } })["addedPrizes"][0]["prizeId"];
    }

    // A live tournament: one match of up to 10 players, `attempts` attempts each, rank 1 wins `prizeId`.
    static string AddTournament(string title, string prizeId = "none", int attempts = 5)
    {
        // The start is a second in the past and the end 3,600,000 ms (one hour) ahead, so the
        // tournament is live at once; the default prize id "none" puts no real prize in the
        // bundle.
        long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        return (string)Admin("/tournaments", new
        {
            title, description = "d", dateStart = now - 1000, dateEnd = now + 3600000, matchesMax = 1, matchesPerPlayer = 1,
            playersPerMatch = 10, playerAttemptsPerMatch = attempts, scoreType = "INDIVIDUAL", winType = "HIGHEST",
            prizeBundles = new[] { new { title = "b", rankFrom = 1, rankTo = 1, prizeIds = new[] { prizeId } } },
        })["tournamentId"];
    }

    // Enters the tournament from the live list; its match details are shown after.
    static void Enter(string title)
    {
        // Entering from the live list is what gives the player a match, which Match and the score
        // tests then find.
        List(View.liveTournamentListButton, "LOADING LIVE TOURNAMENTS COMPLETED", title);
        Press(Tournament(title).view.enterButton);
        Until("LOADING MATCH DETAILS COMPLETED");
    }

    /// <summary>
    /// After selecting a match the panel shows only that match's details, so exactly one row is
    /// expected and returned.
    /// </summary>
    static TournamentListContent Match(string title)
    {
        List(View.matchListButton, "LOADING MATCHES COMPLETED", title);
        Press(Tournament(title).view.selectButton);
        Until("LOADING MATCH DETAILS COMPLETED");
        return Tournaments().Single();
    }

    /// <summary>
    /// Answers the score popup with the number as text and waits for the details to reload with the
    /// new score.
    /// </summary>
    static void Score(TournamentListContent match, int score)
    {
        Press(match.view.scoreButton);
        Answer(score.ToString());
        Until("LOADING MATCH DETAILS COMPLETED");
    }
    #endregion

    // Authenticating, then the prize list loaded, the name shown and the buttons enabled.
    [Fact]
    public void StartAuthenticatesLoadsPrizesAndEnablesButtons()
    {
        string prize = AddPrize("Start " + id);
        PlayerPrefs.SetString("AT_PlayerName", "Boss");
        Play.Start("AdminScene");
        // Checked before any waiting: the status and the hidden prize list button are the state
        // before authentication finishes.
        Assert.Equal("AUTHENTICATING...", Status);
        Assert.False(View.prizeListButton.gameObject.activeSelf);
        Until("AUTHENTICATION COMPLETED");
        Button[] all = { View.unregisterButton, View.newUserButton, View.renameButton, View.autoPlayButton, View.populateLeaderboardButton, View.prizeListButton,
                         View.addPrizeButton, View.matchListButton, View.liveTournamentListButton, View.upcomingTournamentListButton, View.addTournamentButton };
        Assert.All(all, b => Assert.True(b.gameObject.activeInHierarchy));
        Assert.Equal("Boss", RenameText);
        Assert.Equal("Start " + id, Object.FindObjectOfType<ATPrizeDepot>().GetPrizeDetails(prize).title);
    }

    // Unregister, new user, rename; an empty name changes nothing.
    [Fact]
    public void UnregisterNewUserAndRename()
    {
        Start();
        // Kept to show that a new user gets a different token request.
        string token = Credential.EncryptedTokenRequest;
        Press(View.unregisterButton);
        // Unregistering empties the stored token request and swaps the buttons: new user appears,
        // rename hides.
        Assert.Equal(string.Empty, PlayerPrefs.GetString("AT_EncryptedTokenRequest"));
        Assert.True(View.newUserButton.gameObject.activeInHierarchy);
        Assert.False(View.renameButton.gameObject.activeInHierarchy);

        Press(View.newUserButton);
        Until("AUTHENTICATION COMPLETED");
        Assert.NotEqual(token, Credential.EncryptedTokenRequest);

        Press(View.renameButton);
        Assert.Equal("NAME", Popup.titleText.text);
        Answer("Rex" + id);
        Until("UPDATE NAME COMPLETED");
        Assert.False(PopupShown);
        Assert.Equal("Rex" + id, RenameText);
        Assert.Equal("Rex" + id, PlayerPrefs.GetString("AT_PlayerName"));

        Press(View.renameButton);
        Assert.Equal("Rex" + id, Popup.inputField.text);
        // An empty name sends no update: after five frames the status is still the previous
        // completion and the credential keeps the old name.
        Answer(string.Empty);
        Play.Frames(5);
        Assert.Equal("UPDATE NAME COMPLETED", Status);
        Assert.Equal("Rex" + id, Credential.PlayerName);
    }

    // The add-prize form, then the list again with the new prize, its details cached.
    [Fact]
    public void AddPrizeThenPrizeList()
    {
        Start();
        Press(View.addPrizeButton);
        // The add-prize form is shown as the single row of the prize panel.
        PrizeListContent form = Prizes().Single();
        form.view.titleText.text = "Medal " + id;
        form.view.prizeInfoText.text = "code-1";
        Press(form.view.addButton);
        Until("LOADING PRIZES COMPLETED");
        Press(View.prizeListButton);
        Until("LOADING PRIZES COMPLETED");
        PrizeListContent row = Prizes().Single(r => r.view.titleText.text == "Medal " + id);
        // The list row shows "VENDOR" in the prize-info field, not the "code-1" typed into the
        // form.
        Assert.Equal("VENDOR", row.view.prizeInfoText.text);
        Assert.Equal("Medal " + id, Object.FindObjectOfType<ATPrizeDepot>().GetPrizeDetails(row.view.prizeIdText.text).title);
    }

    // Add a tournament (generated bundles, one more bundle with a chosen prize), the live
    // and upcoming lists, bundles, details, enter, close (cancel keeps it).
    [Fact]
    public void AddListEnterAndCloseTournaments()
    {
        string prize = AddPrize("Cup " + id), title = "T" + id;
        Start();
        Press(View.addTournamentButton);
        TournamentListContent form = Tournaments().Single();
        Assert.Equal("Tournament Title", form.view.titleText.text);
        Press(form.view.generatePrizeBundleButton);
        // The generator proposes 2000; answering 100 yields seven bundles whose ranges end at rank
        // 100.
        Assert.Equal("2000", Popup.inputField.text);
        Answer("100");
        Assert.Equal("1-1,2-1,2-4,5-10,11-25,26-50,51-100", string.Join(",", Prizes().Select(r => r.view.rankFromText.text + "-" + r.view.rankToText.text)));
        Press(Object.FindObjectOfType<PrizeListPanel>().view.closeButton);
        form = Tournaments().Single();
        form.view.titleText.text = title;
        form.view.subtitleText.text = "Sub";
        form.view.scoreTypeText.text = "INDIVIDUAL";
        form.view.winTypeText.text = "LOWEST";
        Press(form.view.addPrizeBundleButton);
        Press(Prizes().Single().view.changePrizeButton);
        Press(Prizes().Single(r => r.view.titleText.text == "Cup " + id).view.selectButton);
        Press(Prizes().Single().view.addButton);
        Press(Tournaments().Single().view.addButton);
        Until("CREATING TOURNAMENT ENDED");

        List(View.liveTournamentListButton, "LOADING LIVE TOURNAMENTS COMPLETED", title);
        Press(Tournament(title).view.prizeBundleButton);
        // Eight bundles: the seven generated plus the one added with the chosen prize, which comes
        // last in sibling order.
        Assert.Equal(8, Prizes().Count);
        Assert.Equal("Cup " + id, Prizes().Last().view.prizesText.text);
        Press(Tournament(title).view.selectButton);
        Until("LOADING TOURNAMENT DETAILS COMPLETED");
        TournamentListContent details = Tournaments().Single();
        Assert.Equal(new[] { "Sub", "INDIVIDUAL", "LOWEST" }, new[] { details.view.subtitleText.text, details.view.scoreTypeText.text, details.view.winTypeText.text });
        Press(Tournaments().Single().view.enterButton);
        Until("LOADING MATCH DETAILS COMPLETED");
        // The tournament made through the form shows 9999 attempts remaining once entered.
        Assert.Equal("9999", Tournaments().Single().view.attemptsRemainingText.text);

        Press(View.addTournamentButton);
        form = Tournaments().Single();
        form.view.titleText.text = "Later" + id;
        // Pushing the start 86,400,000 ms (one day) later makes this tournament upcoming rather
        // than live.
        form.view.dateStartText.text = (long.Parse(form.view.dateStartText.text) + 86400000).ToString();
        Press(form.view.addButton);
        Until("CREATING TOURNAMENT ENDED");
        List(View.upcomingTournamentListButton, "LOADING UPCOMING TOURNAMENTS COMPLETED", "Later" + id);

        List(View.liveTournamentListButton, "LOADING LIVE TOURNAMENTS COMPLETED", title);
        Press(Tournament(title).view.closeButton);
        Assert.Equal("END TOURNAMENT?", Popup.titleText.text);
        // The popup's close button cancels, so the tournament is still in the live list
        // afterwards.
        Press(Popup.closeButton);
        List(View.liveTournamentListButton, "LOADING LIVE TOURNAMENTS COMPLETED", title);
        Press(Tournament(title).view.closeButton);
        // Answer with no text presses OK, confirming the close.
        Answer();
        Until("CLOSING TOURNAMENT ENDED");
        Press(View.liveTournamentListButton);
        Until("LOADING LIVE TOURNAMENTS COMPLETED");
        Assert.Null(Tournament(title));
    }

    // The bundle editor's save all hands back the edited bundles; a callback left out leaves its
    // button hidden.
    [Fact]
    public void SaveAllAndButtonsOnlyForTheCallbacksGiven()
    {
        Start();
        ATAdmin.AddTournament_PrizeBundle[] saved = null;
        // The second callback is null and the third receives the bundles on save all.
        Object.FindObjectOfType<PrizeListPanel>().Load(new[] { ATAdmin.AddTournament_PrizeBundle.Default() }, null, bundles => saved = bundles);
        Prizes().Single().view.titleText.text = "Gold";
        Press(Prizes().Single().view.saveAllButton);
        Assert.Equal("Gold", saved.Single().title);

        var panel = Object.FindObjectOfType<TournamentListPanel>();
        // Each show call passes data that would allow entering and prize viewing, yet the panel
        // gets no callbacks, so no button in its single row may be active;
        // GetComponentsInChildren(true) includes inactive ones.
        var details = new GetMatchDetailsResponse { canEnter = true, awardedPrizes = new[] { new GetMatchDetailsResponse_AwardedPrize() }, tournamentDetails = new GetMatchDetailsResponse_TournamentDetails() };
        foreach (Action show in new Action[] { () => panel.ShowAddTournament(ATAdmin.AddTournamentRequest.Default()),
                 () => panel.ShowTournamentList(new[] { new GetTournamentListResponse_Tournament { canEnter = true } }), () => panel.ShowMatchDetails(details) })
        {
            show();
            Play.Frames(1);
            Assert.DoesNotContain(Tournaments().Single().GetComponentsInChildren<Button>(true), b => b.gameObject.activeInHierarchy);
        }
    }

    // Match list, details, enter, submit, leaderboard, claim an awarded prize.
    [Fact]
    public void MatchEnterScoreLeaderboardAndClaim()
    {
        string title = "M" + id, tournament = AddTournament(title, AddPrize("Gem " + id));
        Start();
        Enter(title);
        TournamentListContent match = Match(title);
        // The tournament allows 5 attempts; entering from the live list used one, leaving 4, and
        // entering the match below leaves 3.
        Assert.Equal("4", match.view.attemptsRemainingText.text);
        Press(match.view.enterButton);
        Until("LOADING MATCH DETAILS COMPLETED");
        match = Tournaments().Single();
        Assert.Equal("3", match.view.attemptsRemainingText.text);
        Score(match, 250);
        match = Tournaments().Single();
        Assert.Equal("250", match.view.scoreText.text);
        Press(match.view.leaderboardButton);
        Until("LOADING LEADERBOARDS COMPLETED");
        PlayerListContent me = Players().Single();
        Assert.Equal(new[] { "1", "250", "true" }, new[] { me.view.rankText.text, me.view.scoreText.text, me.view.isCurrentPlayerText.text });

        // Closed through the admin API directly, so that rank 1 (this player) is awarded the Gem
        // prize.
        Admin("/tournaments/" + tournament + "/close", new { });
        match = Match(title);
        Press(match.view.prizeAwardedButton);
        PrizeListContent award = Prizes().Single();
        Assert.Equal(new[] { "Gem " + id, "UNCLAIMED" }, new[] { award.view.titleText.text, award.view.prizeClaimedText.text });
        // Claiming reloads the details; reopening the awarded prizes then shows it claimed with
        // its claim button hidden.
        Press(award.view.claimButton);
        Until("LOADING MATCH DETAILS COMPLETED");
        Press(Tournaments().Single().view.prizeAwardedButton);
        Assert.Equal("CLAIMED", Prizes().Single().view.prizeClaimedText.text);
        Assert.False(Prizes().Single().view.claimButton.gameObject.activeSelf);
    }

    // The submit button sends a score without entering: each such score uses an attempt, and with
    // none left the service's refusal shows.
    [Fact]
    public void ScoresWithoutEnteringUseAttempts()
    {
        string title = "A" + id;
        // With two attempts, the two scores below leave 0, so the third submission is refused.
        AddTournament(title, attempts: 2);
        Start();
        Enter(title);
        Score(Tournaments().Single(), 5);
        Score(Tournaments().Single(), 9);
        Assert.Equal(new[] { "9", "0" }, new[] { Tournaments().Single().view.scoreText.text, Tournaments().Single().view.attemptsRemainingText.text });
        Press(Tournaments().Single().view.scoreButton);
        Answer("-");   // no number: the popup stays for one
        Assert.True(PopupShown);
        // The refusal appears as the popup title while the shown score stays at 9.
        Score(Tournaments().Single(), 20);
        Assert.Equal("no attempts remaining in this match", Popup.titleText.text);
        Assert.Equal("9", Tournaments().Single().view.scoreText.text);
    }

    // Auto play (none without a live match of the player's), then populate leaderboards
    // with new users and the admin's credential back.
    [Fact]
    public void AutoPlayAndPopulateLeaderboards()
    {
        string title = "P" + id;
        AddTournament(title);
        Start();
        // A fresh user has entered no match, so auto play finds none.
        Press(View.newUserButton);
        Until("AUTHENTICATION COMPLETED");
        Press(View.autoPlayButton);
        Answer();
        Until("NO MATCH FOUND");

        Enter(title);
        Press(View.autoPlayButton);
        Answer("77");
        Until("SUBMIT SCORE ENDED");
        string token = Credential.EncryptedTokenRequest;
        Press(View.populateLeaderboardButton);
        // The populate popup proposes 10; answering 2 adds two new users, after which the admin's
        // own token request is back in the credential.
        Assert.Equal("10", Popup.inputField.text);
        Answer("2");
        Until("AUTHENTICATION COMPLETED");
        Assert.Equal(token, Credential.EncryptedTokenRequest);

        Press(Match(title).view.leaderboardButton);
        Until("LOADING LEADERBOARDS COMPLETED");
        // Three players: the admin with 77 plus the two users populate added.
        Assert.Equal(3, Players().Count);
        Assert.Equal("77", Players().Single(p => p.view.isCurrentPlayerText.text == "true").view.scoreText.text);
    }

    // A service error shows its message in InputPopupPanel.
    [Fact]
    public void ServiceErrorShowsItsMessage()
    {
        Start();
        Press(View.addTournamentButton);
        TournamentListContent form = Tournaments().Single();
        // A blank title is sent as is; the service's refusal text becomes the popup title and the
        // popup shows no OK button.
        form.view.titleText.text = " ";
        Press(form.view.addButton);
        Until("CREATING TOURNAMENT ENDED");
        Assert.True(PopupShown);
        Assert.Equal("title is required", Popup.titleText.text);
        Assert.False(Popup.okButton.gameObject.activeSelf);
    }
}
