using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ATAdmin;
using UnityEngine;
using Xunit;

// The game's tournament network code against the tournament stand-in.
public class TournamentServiceTests
{
    [Fact]
    public void AuthRefusesATokenTheServiceNeverIssued()
    {
        using (var scope = new ServiceScope())
        {
            var logged = AT.Log();
            var net = AT.Get<ATNetwork>();
            net.credential.EncryptedTokenRequest = Crypto.Encrypt(scope.Server.PublicKey, "a-token-never-issued");
            Play.Until(() => logged.Contains("Authentication Failed"));
            Assert.False(net.IsAuthenticated);
            Assert.DoesNotContain("Registration Completed", logged);
        }
    }

    static string answer;
    static void Answer(string text) { answer = text; }

    // Bodies and queries as the service reads them, its answers as the game reads them, and a
    // static method as a request's callback.
    [Fact]
    public void RequestsAndAnswersKeepTheirShape()
    {
        using (var scope = new ServiceScope())
        {
            var net = AT.Get<ATNetwork>();
            Play.Until(() => net.IsAuthenticated);
            Assert.Equal(string.Empty, AT.Await<string>(done => net.UpdatePlayer(new UpdatePlayerRequestOptional().SetPlayerName("Ra\"vi\\"), done)));
            var fulfilled = AT.Await<FulfillPrizeListResponse>(done => net.FulfillPrizes(new FulfillPrizeListRequest(new[] { "no-such-prize" }), done));
            Assert.Contains("no-such-prize", fulfilled.failedAwardedPrizeIds);
            Assert.Equal("?playerAttributes=" + WWW.EscapeURL("{json=notnull&level=5}"), new EnterTournamentRequestOptional().SetPlayerAttributes("level", "5").ToEscapeURL());
            Assert.Contains("\"playerAttemptsPerMatch\":3", GetMatchListResponse_PlayerGeneratedMatch.FromJson("{\"playerAttemptsPerMatch\":3}").ToJson());

            answer = null;
            AT.Get<HTTPManager>().GetRequest(scope.Server.UpdateUrl, null, string.Empty, Answer);
            Play.Until(() => answer != null);
        }
    }
}

// A tournament stand-in of the test's own, the settings pointing at it (as start.sh points them),
// with no registration, name or tournament cache left from another test; Dispose points the
// settings back at the test run's server and clears them again. It keeps its state in a file,
// copied from one made once with a key pair and no data (an RSA key takes a second to make).
sealed class ServiceScope : IDisposable
{
    static string empty;
    public TournamentServer.Server Server;
    readonly string stateFile = Path.Combine(Path.GetTempPath(), "at-state-" + Guid.NewGuid().ToString("N") + ".json");

    public ServiceScope()
    {
        if (empty == null)
        {
            string file = stateFile + ".empty";
            TournamentServer.Server.Start(0, string.Empty, stateFile: file).Stop();
            empty = file;
        }
        File.Copy(empty, stateFile);
        Restart();
        Forget();
    }

    // Stops the server and starts another one on the same state file (another port).
    public void Restart()
    {
        if (Server != null) Server.Stop();
        Server = TournamentServer.Server.Start(0, Application.version, stateFile: stateFile);
        Point(Server);
    }

    public void Dispose()
    {
        Server.Stop();
        File.Delete(stateFile);
        Point(TestSetup.Server);
        Forget();
    }

    static void Point(TournamentServer.Server server)
    {
        foreach (var setting in server.Settings) Environment.SetEnvironmentVariable(setting.Key, setting.Value);
    }

    static void Forget()
    {
        Engine.Reset();
        ATCredential.Clear();
        foreach (string key in new[] { "CurrentMatchId", "TournamentPopup", "PrizeCollection", "IsTournamentFirstTime" }) PlayerPrefs.DeleteKey(key);
        ATSampleFlowHelper.liveTournament = null;
        ATSampleFlowHelper.currentMatch = null;
        TournamentManager.UpcomingTournaments = null;
        TournamentManager.IsTournamentMode = false;
    }
}

static class AT
{
    // Singleton<T>.Instance (internal to the game): the one in the scenes, else a new one.
    public static T Get<T>() where T : MonoBehaviour
    {
        return (T)typeof(Singleton<>).MakeGenericType(typeof(T)).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    // Runs a call of the game's that answers through a callback, stepping frames until it does.
    public static T Await<T>(Action<Action<T>> call)
    {
        T result = default(T);
        bool done = false;
        call(r => { result = r; done = true; });
        Play.Until(() => done);
        return result;
    }

    // The log lines from now on.
    public static List<string> Log()
    {
        var lines = new List<string>();
        Application.logMessageReceived += (text, stack, type) => lines.Add(text);
        return lines;
    }

    // Through the admin network: a prize, and a tournament (5 attempts a match) whose first rank wins it.
    public static string AddTournament(string title, string prize, long startInMs = -1000, int attempts = 5, int matchesPerPlayer = 1)
    {
        var admin = Get<ATAdminNetwork>();
        var prizes = Await<AddPrizeListResponse>(done => admin.AddPrizeList(new AddPrizeListRequest(new[] { new AddPrizeListRequest_Prize(prize, "coins", string.Empty) }), done));
        string prizeId = prizes.addedPrizes[0].prizeId;
        long start = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + startInMs;
        var request = new AddTournamentRequest(title, "a test tournament", start, start + 3600 * 1000,
            new[] { new AddTournament_PrizeBundle("winner", "first rank", 1, 1, new[] { prizeId }) }, 10, matchesPerPlayer, 100, attempts);
        Assert.NotNull(Await<AddTournamentResponse>(done => admin.AddTournament(request, done)));
        return prizeId;
    }

    // Finds the live tournament (FindLiveTournament) and enters it; then a score, and the admin's close.
    public static EnterTournamentResponse Enter()
    {
        ATSampleFlowHelper.liveTournament = Await<GetTournamentListResponse_Tournament>(ATSampleFlowHelper.FindLiveTournament);
        return Await<EnterTournamentResponse>(ATSampleFlowHelper.EnterTournament);
    }

    public static void Submit(int score)
    {
        Assert.True(Await<bool>(done => ATSampleFlowHelper.SubmitScore(score, () => done(true), () => done(false))));
    }

    public static void CloseLive()
    {
        Await<bool>(done => Get<ATAdminNetwork>().CloseTournament(ATSampleFlowHelper.liveTournament.tournamentId, () => done(true)));
    }

    // The message of the popup shown, or null.
    public static string Popup()
    {
        foreach (var panel in UnityEngine.Object.FindObjectsOfType<GenericPopupPanel>())
        {
            if (panel.gameObject.activeInHierarchy) return panel.messageText.text;
        }
        return null;
    }

    // Closes the popup shown (its OK, or cancel when it has none) and lets it go.
    public static void ClosePopup(bool ok = true)
    {
        foreach (var panel in UnityEngine.Object.FindObjectsOfType<GenericPopupPanel>())
        {
            if (!panel.gameObject.activeInHierarchy) continue;
            if (ok) panel.OnOkClick(); else panel.Close();
        }
        Play.Seconds(0.5f);
    }
}
