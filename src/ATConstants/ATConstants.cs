/*
 * Holds the fixed strings the client uses to build request addresses and to fill or read query
 * parameters and response fields. Server.URL joins scheme, host and base path. Each Path segment
 * begins with '/', so segments can be appended to the URL and to each other without separators.
 * The filter, period and match-type classes supply values for the matching setters of the
 * optional-parameter builders. The upper-case sets mirror values found in response string fields.
 */
namespace ATConstants
{
    public class Server
    {
        public const string GameApiKey = "YOUR_GAME_API_KEY";

        private const string scheme = "https://";
        private const string host = "api.amazonpinata.com";
        private const string basePath = "/v1";

        /// <summary>
        /// Rebuilt on every access: the AT_SERVER_URL setting when it is set, else the three constants.
        /// </summary>
        public static string URL { get { return System.Environment.GetEnvironmentVariable("AT_SERVER_URL") ?? scheme + host + basePath; } }
    }

    public class Path
    {
        // Primary Levels
        public const string Players = "/players";
        public const string Register = "/register";
        public const string Auth = "/auth";
        public const string Tournaments = "/tournaments";
        public const string Enter = "/enter";
        public const string Matches = "/matches";
        public const string Score = "/score";
        public const string Attempts = "/attempts";
        public const string Leaderboard = "/leaderboard";
        public const string Prizes = "/prizes";
        public const string Claim = "/claim";
        public const string Fulfill = "/fulfill";
    }

    public class ContentType
    {
        public const string ApplicationJson = "application/json";
    }

    public class TournamentFilter
    {
        public const string Live = "live";
        public const string Upcoming = "upcoming";
    }

    /// <summary>
    /// Values for the filterBy parameter of a match list request; TournamentFilter serves the same
    /// parameter for tournament lists.
    /// </summary>
    public class MatchFilter
    {
        public const string Live = "live";
        public const string ClaimedPrizes = "claimed-prizes";
        public const string UnclaimedPrizes = "unclaimed-prizes";
        public const string FulfilledPrizes = "fulfilled-prizes";
        public const string PrizesWon = "prizes-won";
        public const string All = "all";
    }

    public class Period
    {
        public const string All = "all";
        public const string Day = "day";
        public const string Month = "month";
        public const string Week = "week";
    }

    public class MatchType
    {
        public const string All = "all";
        public const string Developer = "developer";
        public const string PlayerGenerated = "player-generated";
    }

    /// <summary>
    /// Compared against the winType and scoreType strings of GetDeveloperTournamentDetailsResponse;
    /// string comparison is case-sensitive, so these stay upper case.
    /// </summary>
    public class WinType
    {
        public const string Highest = "HIGHEST";
        public const string Lowest = "LOWEST";
    }

    public class ScoreType
    {
        public const string Individual = "INDIVIDUAL";
        public const string Cumulative = "CUMULATIVE";
    }

    public class PrizeInfoType
    {
        public const string Vendor = "VENDOR";
        public const string AmazonPhysical = "AMAZON_PHYSICAL";
    }

    /// <summary>
    /// Values of the status field in awarded, claimed and fulfilled prize responses.
    /// </summary>
    public class PrizeStatus
    {
        public const string Claimed = "CLAIMED";
        public const string Reclaimed = "RECLAIMED";
        public const string Unclaimed = "UNCLAIMED";
        public const string Fulfilled = "FULFILLED";
    }
}
