/*
 * Stand-in for the tournament service and its admin service: the routes ATNetwork and
 * ATAdminNetwork call, with the JSON shapes of the game's ATRequest.*, ATOptional.* and ATAdmin
 * classes, over players, sessions, prizes, tournaments, matches, scores and awarded prizes kept in
 * memory (and, when given a state file, kept there between runs). Server.cs serves it over HTTP;
 * callers hold Server's lock, so nothing here is concurrent.
 * Times are epoch milliseconds. Errors throw ApiError (status + message).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TournamentServer
{
    /// <summary>
    /// Keeps the whole tournament service as in-memory object graphs and answers each player or
    /// admin request in order. A request passes the API key check, then Settle closes every
    /// tournament whose end has passed, then the route shape picks a handler. Players go through
    /// Register (the client key arrives RSA-encrypted and the token goes back encrypted to that
    /// key) and Auth (which turns the token into a session) before any session route. Entering
    /// creates or reuses an Entry in a Match, and scores update that Entry. Closing ranks each
    /// match's entries into Awards, which claim and fulfill move from UNCLAIMED to CLAIMED to
    /// FULFILLED. With a state path, Save rewrites the file whenever the serialized state has
    /// changed.
    /// </summary>
    internal sealed class Service
    {
        private sealed class Player { public string Id, AdvertisingId, Token, Name = string.Empty; public byte[] PublicKey; }
        private sealed class Session { public string Id; public Player Player; public long Expires; }
        private sealed class Prize { public string Id, Title, Description, Info, InfoType, ImageUrl; public long Created; }
        private sealed class Bundle { public string Title, Description, ImageUrl; public string[] PrizeIds; public int RankFrom, RankTo; }
        private sealed class Tournament
        {
            public string Id, Title, Subtitle, Description, ImageUrl, ScoreType, WinType, AccessKey;
            public long DateStart, DateEnd;
            public int MatchesMax, MatchesPerPlayer, PlayersPerMatch, AttemptsPerMatch;
            public List<Bundle> Bundles = new List<Bundle>();
            public List<Match> Matches = new List<Match>();
            public bool Closed;
        }
        private sealed class Match { public string Id; public Tournament Tournament; public List<Entry> Entries = new List<Entry>(); }
        private sealed class Entry
        {
            public Player Player; public Match Match;
            public int AttemptsRemaining; public bool InAttempt, HasScore;
            public long Score, ScoreDate, LastScore, LastScoreDate, Joined;
        }
        private sealed class Award { public string Id, PrizeId, Status; public Player Player; public Match Match; }

        private const long SessionLifetime = 24L * 3600 * 1000;
        private readonly string gameKey, adminKey;
        private readonly RSA key = RSA.Create(2048);
        private readonly Dictionary<string, Player> playersByToken = new Dictionary<string, Player>();
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private readonly Dictionary<string, Prize> prizes = new Dictionary<string, Prize>();
        private readonly List<Tournament> tournaments = new List<Tournament>();
        private readonly Dictionary<string, Award> awards = new Dictionary<string, Award>();
        private readonly List<Award> awardList = new List<Award>();

        public string PublicKey { get; private set; }

        /// <summary>What a state file keeps: the key pair and everything above (references kept by $id/$ref).</summary>
        private sealed class Saved
        {
            public string Key;
            public Dictionary<string, Player> Players;
            public Dictionary<string, Prize> Prizes;
            public List<Tournament> Tournaments;
            public Dictionary<string, Session> Sessions;
            public List<Award> Awards;
        }
        private static readonly JsonSerializerSettings SavedJson = new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.Objects };
        private readonly string statePath;
        private string savedText;

        /// <summary>statePath (may be null): a file the state is loaded from at start and written to after each change.</summary>
        public Service(string gameKey, string adminKey, string statePath = null)
        {
            this.gameKey = gameKey;
            this.adminKey = adminKey;
            this.statePath = statePath;
            if (statePath != null && File.Exists(statePath))
            {
                var saved = JsonConvert.DeserializeObject<Saved>(savedText = File.ReadAllText(statePath), SavedJson);
                key.ImportPkcs8PrivateKey(Convert.FromBase64String(saved.Key), out _);
                foreach (var x in saved.Players) playersByToken.Add(x.Key, x.Value);
                foreach (var x in saved.Prizes) prizes.Add(x.Key, x.Value);
                tournaments.AddRange(saved.Tournaments);
                foreach (var x in saved.Sessions) sessions.Add(x.Key, x.Value);
                foreach (var a in saved.Awards) { awards.Add(a.Id, a); awardList.Add(a); }
            }
            PublicKey = Convert.ToBase64String(key.ExportSubjectPublicKeyInfo());
            Save();
        }

        /// <summary>Writes the state file (through a temporary file and a rename) when the state has changed.</summary>
        public void Save()
        {
            if (statePath == null) return;
            string text = JsonConvert.SerializeObject(new Saved
            {
                Key = Convert.ToBase64String(key.ExportPkcs8PrivateKey()), Players = playersByToken, Prizes = prizes,
                Tournaments = tournaments, Sessions = sessions, Awards = awardList,
            }, Formatting.Indented, SavedJson);
            if (text == savedText) return;
            string temp = statePath + ".tmp";
            File.WriteAllText(temp, text);
            File.Move(temp, statePath, true);
            savedText = text;
        }

        private static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }
        private static string NewId() { return Guid.NewGuid().ToString(); }
        private static string RandomText(int bytes) { return Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant(); }

        #region Routes
        public JToken PlayerApi(string method, string[] s, Dictionary<string, string> query, string apiKey, string sessionId, string body)
        {
            if (apiKey != gameKey) throw new ApiError(401, "invalid X-Api-Key");
            Settle();
            string route = method + " " + Shape(s);
            if (route == "POST players/register") return Register(Body(body));
            if (route == "POST players/auth") return Auth(Body(body));

            Player p = CurrentPlayer(sessionId);
            switch (route)
            {
                case "PUT players": return UpdatePlayer(p, Body(body, true));
                case "GET tournaments": return TournamentList(p, query);
                case "GET tournaments/*": return TournamentDetails(p, FindTournament(s[1]));
                case "POST tournaments/*/enter": return EnterTournament(p, FindTournament(s[1]), Body(body, true));
                case "GET matches": return MatchList(p, query);
                case "GET matches/*": return MatchDetails(p, FindMatch(s[1]));
                case "POST matches/*/enter": return EnterMatch(p, FindMatch(s[1]));
                case "PUT matches/*/score": return SubmitScore(p, FindMatch(s[1]), Body(body));
                case "POST matches/*/attempts": return AddAttempts(p, FindMatch(s[1]), Body(body));
                case "GET matches/*/leaderboard": return Leaderboard(p, FindMatch(s[1]), query);
                case "POST prizes/claim": return Claim(p, Body(body));
                case "POST prizes/fulfill": return Fulfill(p, Body(body));
                case "GET prizes/*": return PrizeDetails(FindPrize(s[1]));
            }
            throw new ApiError(404, "no route " + route);
        }

        public JToken AdminApi(string method, string[] s, string apiKey, string body)
        {
            if (apiKey != adminKey) throw new ApiError(401, "invalid X-Api-Key");
            Settle();
            string route = method + " " + Shape(s);
            switch (route)
            {
                case "POST prizes": return AddPrizes(Body(body));
                case "GET prizes": return PrizeList();
                case "POST tournaments": return AddTournament(Body(body));
                case "POST tournaments/*/series": return AddSeries(FindTournament(s[1]), Body(body));
                case "POST tournaments/*/close": return CloseTournament(FindTournament(s[1])); // body is "notnull"
            }
            throw new ApiError(404, "no route " + route);
        }

        /// <summary>"matches/abc/score" -> "matches/*/score": the second segment is an id unless a fixed word.</summary>
        private static string Shape(string[] s)
        {
            var parts = (string[])s.Clone();
            if (parts.Length >= 2 && !(parts[0] == "players" || (parts[0] == "prizes" && (parts[1] == "claim" || parts[1] == "fulfill")))) parts[1] = "*";
            return string.Join("/", parts);
        }
        #endregion

        #region Players
        private JToken Register(JObject b)
        {
            string advertisingId = Required(b, "advertisingId");
            byte[] clientKey;
            try
            {
                clientKey = Convert.FromBase64String(Decrypt(Required(b, "encryptedPayload")));
                using (var check = RSA.Create()) check.ImportSubjectPublicKeyInfo(clientKey, out _);
            }
            catch (CryptographicException) { throw new ApiError(400, "encryptedPayload is not a client public key encrypted with the server public key"); }
            catch (FormatException) { throw new ApiError(400, "encryptedPayload is not a client public key encrypted with the server public key"); }

            var p = new Player { Id = NewId(), AdvertisingId = advertisingId, Token = RandomText(24), PublicKey = clientKey };
            playersByToken[p.Token] = p;
            return new JObject { ["encryptedPlayerToken"] = EncryptFor(p, p.Token), ["externalPlayerId"] = p.Id };
        }

        private JToken Auth(JObject b)
        {
            string advertisingId = Required(b, "advertisingId");
            string token;
            try { token = Decrypt(Required(b, "encryptedPayload")); }
            catch (Exception e) when (e is CryptographicException || e is FormatException) { throw new ApiError(401, "invalid player token"); }
            Player p;
            if (!playersByToken.TryGetValue(token, out p) || p.AdvertisingId != advertisingId) throw new ApiError(401, "invalid player token");
            string name = Str(b, "playerName");
            if (!string.IsNullOrWhiteSpace(name)) p.Name = CheckName(name);

            var session = new Session { Id = NewId(), Player = p, Expires = Now + SessionLifetime };
            sessions[session.Id] = session;
            return new JObject
            {
                ["sessionApiKey"] = RandomText(16),
                ["sessionExpirationDate"] = DateTimeOffset.FromUnixTimeMilliseconds(session.Expires).UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'"),
                ["sessionId"] = session.Id,
            };
        }

        private Player CurrentPlayer(string sessionId)
        {
            Session session;
            if (string.IsNullOrEmpty(sessionId) || !sessions.TryGetValue(sessionId, out session)) throw new ApiError(401, "invalid Session-Id");
            if (session.Expires <= Now) { sessions.Remove(sessionId); throw new ApiError(401, "session expired"); }
            return session.Player;
        }

        /// <summary>Empty body on success (ATSampleFlowHelper.AssignPlayerName reads that as done).</summary>
        private JToken UpdatePlayer(Player p, JObject b)
        {
            if (b["playerName"] != null) p.Name = CheckName(Str(b, "playerName"));
            return null;
        }

        private static string CheckName(string name)
        {
            name = (name ?? string.Empty).Trim();
            if (name.Length == 0) throw new ApiError(400, "playerName must not be empty");
            if (name.Length > 32) throw new ApiError(400, "playerName is longer than 32 characters");
            return name;
        }
        #endregion

        #region Tournaments
        private static bool IsLive(Tournament t) { long now = Now; return !t.Closed && t.DateStart <= now && now < t.DateEnd; }
        private static bool IsUpcoming(Tournament t) { return !t.Closed && t.DateStart > Now; }

        private Tournament FindTournament(string id)
        {
            var t = tournaments.FirstOrDefault(x => x.Id == id);
            if (t == null) throw new ApiError(404, "tournament not found: " + id);
            return t;
        }

        private static IEnumerable<Entry> EntriesOf(Player p, Tournament t)
        {
            return t.Matches.SelectMany(m => m.Entries).Where(e => e.Player == p);
        }

        /// <summary>The entry a player enters next: his match with attempts left, else null (a new one is needed).</summary>
        private static Entry OpenEntry(Player p, Tournament t)
        {
            return EntriesOf(p, t).Where(e => e.AttemptsRemaining > 0).OrderByDescending(e => e.Joined).FirstOrDefault();
        }

        private static Match JoinableMatch(Player p, Tournament t)
        {
            return t.Matches.FirstOrDefault(m => m.Entries.Count < t.PlayersPerMatch && m.Entries.All(e => e.Player != p));
        }

        private static bool CanEnter(Player p, Tournament t)
        {
            if (!IsLive(t)) return false;
            if (OpenEntry(p, t) != null) return true;
            return EntriesOf(p, t).Count() < t.MatchesPerPlayer && (JoinableMatch(p, t) != null || t.Matches.Count < t.MatchesMax);
        }

        private JToken TournamentList(Player p, Dictionary<string, string> q)
        {
            string filter = Query(q, "filterBy") ?? "live";
            Func<Tournament, bool> keep;
            if (filter == "live") keep = IsLive;
            else if (filter == "upcoming") keep = IsUpcoming;
            else throw new ApiError(400, "filterBy must be live or upcoming");
            CheckPeriod(q);
            var list = tournaments.Where(keep).OrderBy(t => t.DateStart).ThenBy(t => t.DateEnd).AsEnumerable();
            int limit = QueryInt(q, "limit");
            if (limit > 0) list = list.Take(limit);
            return new JObject
            {
                ["tournaments"] = new JArray(list.Select(t => TournamentJson(t, new JObject
                {
                    ["canEnter"] = CanEnter(p, t),
                    ["matchesPerPlayer"] = t.MatchesPerPlayer,
                }))),
            };
        }

        /// <summary>The fields every tournament shape of the API shares, added to the shape's own.</summary>
        private static JObject TournamentJson(Tournament t, JObject own)
        {
            own["dateEnd"] = t.DateEnd;
            own["dateStart"] = t.DateStart;
            own["imageUrl"] = t.ImageUrl;
            own["playerAttemptsPerMatch"] = t.AttemptsPerMatch;
            own["playersPerMatch"] = t.PlayersPerMatch;
            own["prizeBundles"] = BundlesJson(t);
            own["title"] = t.Title;
            own["subtitle"] = t.Subtitle;
            own["tournamentId"] = t.Id;
            return own;
        }

        private JToken TournamentDetails(Player p, Tournament t)
        {
            return TournamentJson(t, new JObject
            {
                ["canEnter"] = CanEnter(p, t),
                ["description"] = t.Description,
                ["hasKey"] = t.AccessKey != null,
                ["matchesPerPlayer"] = t.MatchesPerPlayer,
                ["scoreType"] = t.ScoreType,
                ["winType"] = t.WinType,
            });
        }

        private static void CheckLive(Tournament t)
        {
            if (t.Closed || t.DateEnd <= Now) throw new ApiError(400, "tournament has ended");
            if (t.DateStart > Now) throw new ApiError(400, "tournament has not started");
        }

        /// <summary>Enters the player's match in the tournament (his match with attempts left, else a joined or
        /// newly opened one) and uses an attempt.</summary>
        private JToken EnterTournament(Player p, Tournament t, JObject b)
        {
            CheckLive(t);
            if (t.AccessKey != null && Str(b, "accessKey") != t.AccessKey) throw new ApiError(403, "this tournament needs its access key");
            var entry = OpenEntry(p, t);
            if (entry == null)
            {
                if (EntriesOf(p, t).Count() >= t.MatchesPerPlayer) throw new ApiError(400, "no attempts remaining in this tournament");
                var match = JoinableMatch(p, t);
                if (match == null)
                {
                    if (t.Matches.Count >= t.MatchesMax) throw new ApiError(400, "tournament is full");
                    match = new Match { Id = NewId(), Tournament = t };
                    t.Matches.Add(match);
                }
                entry = Join(p, match);
            }
            return UseAttempt(entry);
        }

        private static Entry Join(Player p, Match m)
        {
            var entry = new Entry { Player = p, Match = m, AttemptsRemaining = m.Tournament.AttemptsPerMatch, Joined = Now };
            m.Entries.Add(entry);
            return entry;
        }

        private static JToken UseAttempt(Entry e)
        {
            if (e.AttemptsRemaining <= 0) throw new ApiError(400, "no attempts remaining in this match");
            e.AttemptsRemaining--;
            e.InAttempt = true;
            return new JObject
            {
                ["attemptsRemaining"] = e.AttemptsRemaining,
                ["matchId"] = e.Match.Id,
                ["metadata"] = string.Empty,
                ["tournamentId"] = e.Match.Tournament.Id,
            };
        }
        #endregion

        #region Matches
        private Match FindMatch(string id)
        {
            var m = tournaments.SelectMany(t => t.Matches).FirstOrDefault(x => x.Id == id);
            if (m == null) throw new ApiError(404, "match not found: " + id);
            return m;
        }

        private static Entry EntryOf(Player p, Match m) { return m.Entries.FirstOrDefault(e => e.Player == p); }

        private JToken MatchList(Player p, Dictionary<string, string> q)
        {
            string filter = Query(q, "filterBy") ?? "live";
            string type = Query(q, "matchType") ?? "all";
            if (type != "all" && type != "developer" && type != "player-generated") throw new ApiError(400, "matchType must be all, developer or player-generated");
            long since = CheckPeriod(q);
            Func<Entry, bool> keep;
            switch (filter)
            {
                case "live": keep = e => IsLive(e.Match.Tournament); break;
                case "all": keep = e => true; break;
                case "unclaimed-prizes": keep = e => AwardsOf(e).Any(a => a.Status == "UNCLAIMED"); break;
                case "claimed-prizes": keep = e => AwardsOf(e).Any(a => a.Status == "CLAIMED"); break;
                case "fulfilled-prizes": keep = e => AwardsOf(e).Any(a => a.Status == "FULFILLED"); break;
                case "prizes-won": keep = e => AwardsOf(e).Any(); break;
                default: throw new ApiError(400, "filterBy must be live, all, unclaimed-prizes, claimed-prizes, fulfilled-prizes or prizes-won");
            }
            // Every match here belongs to a developer tournament; there are no player-generated ones.
            var list = type == "player-generated" ? Enumerable.Empty<Entry>()
                : tournaments.SelectMany(t => t.Matches).Select(m => EntryOf(p, m)).Where(e => e != null && e.Joined >= since && keep(e))
                    .OrderByDescending(e => e.Joined);
            int limit = QueryInt(q, "limit");
            if (limit > 0) list = list.Take(limit);
            return new JObject
            {
                ["matches"] = new JArray(list.Select(e =>
                {
                    var t = e.Match.Tournament;
                    return new JObject
                    {
                        ["attemptsRemaining"] = e.AttemptsRemaining,
                        ["canEnter"] = IsLive(t) && e.AttemptsRemaining > 0,
                        ["dateEnd"] = t.DateEnd,
                        ["dateStart"] = t.DateStart,
                        ["imageUrl"] = t.ImageUrl,
                        ["matchId"] = e.Match.Id,
                        ["matchesPerPlayer"] = t.MatchesPerPlayer,
                        ["playerAttemptsPerMatch"] = t.AttemptsPerMatch,
                        ["playersPerMatch"] = t.PlayersPerMatch,
                        ["prizeBundles"] = BundlesJson(t),
                        ["subtitle"] = t.Subtitle,
                        ["title"] = t.Title,
                        ["tournamentId"] = t.Id,
                    };
                })),
                ["playerMatches"] = new JArray(),
            };
        }

        private bool CanJoin(Player p, Match m)
        {
            var t = m.Tournament;
            return IsLive(t) && t.AccessKey == null && m.Entries.Count < t.PlayersPerMatch && EntriesOf(p, t).Count() < t.MatchesPerPlayer;
        }

        private JToken MatchDetails(Player p, Match m)
        {
            var t = m.Tournament;
            var e = EntryOf(p, m);
            return new JObject
            {
                ["attemptsRemaining"] = e != null ? e.AttemptsRemaining : 0,
                ["awardedPrizes"] = new JArray((e != null ? AwardsOf(e) : Enumerable.Empty<Award>()).Select(a => new JObject
                {
                    ["awardedPrizeId"] = a.Id,
                    ["status"] = a.Status,
                    ["prizeTitle"] = prizes.ContainsKey(a.PrizeId) ? prizes[a.PrizeId].Title : string.Empty,
                })),
                ["canEnter"] = e != null ? IsLive(t) && e.AttemptsRemaining > 0 : CanJoin(p, m),
                ["score"] = e != null ? e.Score : 0,
                ["scoreDate"] = e != null ? e.ScoreDate : 0,
                ["lastScore"] = e != null ? e.LastScore : 0,
                ["lastScoreDate"] = e != null ? e.LastScoreDate : 0,
                ["matchId"] = m.Id,
                ["playerName"] = p.Name,
                ["tournamentDetails"] = TournamentJson(t, new JObject
                {
                    ["accessKey"] = string.Empty, // not given away to players
                    ["creatorPlayerName"] = string.Empty,
                    ["creatorExternalPlayerId"] = string.Empty,
                    ["description"] = t.Description,
                }),
            };
        }

        /// <summary>Uses an attempt of the player's entry in the match; a player not yet in it joins it if there is room.</summary>
        private JToken EnterMatch(Player p, Match m)
        {
            CheckLive(m.Tournament);
            var e = EntryOf(p, m);
            if (e == null)
            {
                if (m.Tournament.AccessKey != null) throw new ApiError(403, "this tournament needs its access key: enter it through the tournament");
                if (m.Entries.Count >= m.Tournament.PlayersPerMatch) throw new ApiError(400, "match is full");
                if (EntriesOf(p, m.Tournament).Count() >= m.Tournament.MatchesPerPlayer) throw new ApiError(400, "no more matches for this player in this tournament");
                e = Join(p, m);
            }
            return UseAttempt(e);
        }

        /// <summary>INDIVIDUAL keeps the best score by winType (HIGHEST/LOWEST); CUMULATIVE adds. A score sent without entering
        /// (AdminControlPanel.OnSubmitScore) uses an attempt itself.</summary>
        private JToken SubmitScore(Player p, Match m, JObject b)
        {
            var e = EntryOf(p, m);
            if (e == null) throw new ApiError(400, "player has not entered this match");
            CheckLive(m.Tournament);
            if (b["score"] == null || b["score"].Type == JTokenType.Null) throw new ApiError(400, "score is required");
            long score = (long)b["score"];
            if (!e.InAttempt) UseAttempt(e);
            long now = Now;
            if (m.Tournament.ScoreType == "CUMULATIVE")
            {
                e.Score += score;
                e.ScoreDate = now;
            }
            else if (!e.HasScore || (m.Tournament.WinType == "LOWEST" ? score < e.Score : score > e.Score))
            {
                e.Score = score;
                e.ScoreDate = now;
            }
            e.HasScore = true;
            e.LastScore = score;
            e.LastScoreDate = now;
            e.InAttempt = false;
            return new JObject { ["score"] = e.Score };
        }

        private JToken AddAttempts(Player p, Match m, JObject b)
        {
            var e = EntryOf(p, m);
            if (e == null) throw new ApiError(400, "player has not entered this match");
            CheckLive(m.Tournament);
            int add = b["addAttempts"] == null ? 0 : (int)b["addAttempts"];
            if (add <= 0) throw new ApiError(400, "addAttempts must be at least 1");
            e.AttemptsRemaining += add;
            return new JObject { ["attemptsRemaining"] = e.AttemptsRemaining };
        }

        /// <summary>Players of the match who have a score, best first by winType; ties go to the earlier score.</summary>
        private static List<Entry> Ranked(Match m)
        {
            bool lowest = m.Tournament.WinType == "LOWEST";
            return m.Entries.Where(e => e.HasScore)
                .OrderBy(e => lowest ? e.Score : -e.Score).ThenBy(e => e.ScoreDate).ThenBy(e => e.Joined).ToList();
        }

        /// <summary>A page of the ranking (limit, cursor), the current player's item and his neighbours; `next` is the
        /// following page's path and query, relative to the player API URL (ATNetwork.GenericGet prepends it).</summary>
        private JToken Leaderboard(Player p, Match m, Dictionary<string, string> q)
        {
            var ranked = Ranked(m);
            int limit = QueryInt(q, "limit");
            if (limit <= 0) limit = 10;
            if (limit > 1000) throw new ApiError(400, "limit must be at most 1000");
            int cursor = Math.Max(0, QueryInt(q, "cursor"));
            int neighbours = QueryInt(q, "currentPlayerNeighbors");
            Func<int, JObject> item = i => new JObject
            {
                ["externalPlayerId"] = ranked[i].Player.Id,
                ["playerName"] = ranked[i].Player.Name,
                ["score"] = ranked[i].Score,
                ["isCurrentPlayer"] = ranked[i].Player == p,
                ["rank"] = i + 1,
            };
            var result = new JObject
            {
                ["leaderboard"] = new JArray(Enumerable.Range(cursor, Math.Max(0, Math.Min(limit, ranked.Count - cursor))).Select(item)),
            };
            int mine = ranked.FindIndex(e => e.Player == p);
            if (mine >= 0)
            {
                result["currentPlayer"] = item(mine);
                if (neighbours > 0)
                {
                    int from = Math.Max(0, mine - neighbours), to = Math.Min(ranked.Count - 1, mine + neighbours);
                    result["neighbors"] = new JArray(Enumerable.Range(from, to - from + 1).Select(item));
                }
            }
            if (cursor + limit < ranked.Count)
            {
                result["next"] = "/matches/" + Uri.EscapeDataString(m.Id) + "/leaderboard?limit=" + limit + "&cursor=" + (cursor + limit);
            }
            return result;
        }
        #endregion

        #region Prizes
        private Prize FindPrize(string id)
        {
            Prize prize;
            if (!prizes.TryGetValue(id, out prize)) throw new ApiError(404, "prize not found: " + id);
            return prize;
        }

        private IEnumerable<Award> AwardsOf(Entry e) { return awardList.Where(a => a.Player == e.Player && a.Match == e.Match); }

        private static JToken PrizeDetails(Prize prize)
        {
            return new JObject
            {
                ["dateCreated"] = prize.Created,
                ["dateExpired"] = 0,
                ["description"] = prize.Description,
                ["imageUrl"] = prize.ImageUrl,
                ["prizeId"] = prize.Id,
                ["prizeInfoType"] = prize.InfoType,
                ["title"] = prize.Title,
            };
        }

        private List<Award> RequestedAwards(Player p, JObject b, List<string> failed)
        {
            var ids = StrArray(b, "awardedPrizeIds");
            if (ids.Length == 0) throw new ApiError(400, "awardedPrizeIds is required");
            var found = new List<Award>();
            foreach (var id in ids)
            {
                Award a;
                if (id != null && awards.TryGetValue(id, out a) && a.Player == p) found.Add(a);
                else failed.Add(id);
            }
            return found;
        }

        private JObject PrizeResult(Award a, string status)
        {
            Prize prize;
            prizes.TryGetValue(a.PrizeId, out prize);
            return new JObject
            {
                ["matchId"] = a.Match.Id,
                ["encryptedPrizeInfo"] = prize != null && !string.IsNullOrEmpty(prize.Info) ? EncryptFor(a.Player, prize.Info) : string.Empty,
                ["prizeInfoType"] = prize != null ? prize.InfoType : string.Empty,
                ["status"] = status,
            };
        }

        /// <summary>UNCLAIMED -> CLAIMED; an already claimed one comes back as RECLAIMED; unknown, foreign or fulfilled ids fail.</summary>
        private JToken Claim(Player p, JObject b)
        {
            var failed = new List<string>();
            var results = new JArray();
            foreach (var a in RequestedAwards(p, b, failed))
            {
                if (a.Status == "UNCLAIMED") { a.Status = "CLAIMED"; results.Add(PrizeResult(a, "CLAIMED")); }
                else if (a.Status == "CLAIMED") results.Add(PrizeResult(a, "RECLAIMED"));
                else failed.Add(a.Id);
            }
            return new JObject { ["externalPlayerId"] = p.Id, ["failedAwardedPrizeIds"] = new JArray(failed), ["prizes"] = results };
        }

        /// <summary>CLAIMED -> FULFILLED; unknown, foreign or not claimed ids fail.</summary>
        private JToken Fulfill(Player p, JObject b)
        {
            var failed = new List<string>();
            var results = new JArray();
            foreach (var a in RequestedAwards(p, b, failed))
            {
                if (a.Status == "CLAIMED") { a.Status = "FULFILLED"; results.Add(PrizeResult(a, "FULFILLED")); }
                else failed.Add(a.Id);
            }
            return new JObject { ["externalPlayerId"] = p.Id, ["failedAwardedPrizeIds"] = new JArray(failed), ["prizes"] = results };
        }
        #endregion

        #region Admin
        private JToken AddPrizes(JObject b)
        {
            var list = b["prizes"] as JArray;
            if (list == null || list.Count == 0) throw new ApiError(400, "prizes is required");
            var added = new JArray();
            var failed = new JArray();
            foreach (var token in list)
            {
                var o = token as JObject ?? new JObject();
                var prize = new Prize
                {
                    Id = NewId(), Title = Str(o, "title") ?? string.Empty, Description = Str(o, "description") ?? string.Empty,
                    Info = Str(o, "prizeInfo") ?? string.Empty, InfoType = "VENDOR", ImageUrl = Str(o, "imageUrl") ?? string.Empty, Created = Now,
                };
                var json = new JObject
                {
                    ["description"] = prize.Description, ["prizeId"] = string.Empty, ["title"] = prize.Title,
                    ["prizeInfo"] = prize.Info, ["prizeInfoType"] = prize.InfoType,
                };
                if (prize.Title.Trim().Length == 0) { failed.Add(json); continue; }
                prizes[prize.Id] = prize;
                json["prizeId"] = prize.Id;
                added.Add(json);
            }
            return new JObject { ["addedPrizes"] = added, ["failedPrizes"] = failed };
        }

        private JToken PrizeList()
        {
            return new JObject
            {
                ["prizes"] = new JArray(prizes.Values.OrderBy(x => x.Created).Select(x => new JObject
                {
                    ["description"] = x.Description, ["prizeId"] = x.Id, ["title"] = x.Title, ["prizeInfoType"] = x.InfoType,
                })),
            };
        }

        /// <summary>Prize ids of bundles are kept as given, known or not (the admin panel's defaults name fixed ids).</summary>
        private JToken AddTournament(JObject b)
        {
            var t = new Tournament
            {
                Id = NewId(),
                Title = Str(b, "title") ?? string.Empty,
                Subtitle = Str(b, "subtitle") ?? string.Empty,
                Description = Str(b, "description") ?? string.Empty,
                ImageUrl = Str(b, "imageUrl") ?? string.Empty,
                DateStart = Long(b, "dateStart"),
                DateEnd = Long(b, "dateEnd"),
                MatchesMax = (int)Long(b, "matchesMax"),
                MatchesPerPlayer = (int)Long(b, "matchesPerPlayer"),
                PlayersPerMatch = (int)Long(b, "playersPerMatch"),
                AttemptsPerMatch = (int)Long(b, "playerAttemptsPerMatch"),
                ScoreType = Str(b, "scoreType"),
                WinType = Str(b, "winType"),
            };
            if (t.Title.Trim().Length == 0) throw new ApiError(400, "title is required");
            if (t.DateEnd <= t.DateStart) throw new ApiError(400, "dateEnd must be after dateStart");
            if (t.DateEnd <= Now) throw new ApiError(400, "dateEnd must be in the future");
            if (t.MatchesMax < 1 || t.MatchesPerPlayer < 1 || t.PlayersPerMatch < 1 || t.AttemptsPerMatch < 1)
                throw new ApiError(400, "matchesMax, matchesPerPlayer, playersPerMatch and playerAttemptsPerMatch must be at least 1");
            if (t.ScoreType != "INDIVIDUAL" && t.ScoreType != "CUMULATIVE") throw new ApiError(400, "scoreType must be INDIVIDUAL or CUMULATIVE");
            if (t.WinType != "HIGHEST" && t.WinType != "LOWEST") throw new ApiError(400, "winType must be HIGHEST or LOWEST");
            foreach (var token in (b["prizeBundles"] as JArray) ?? new JArray())
            {
                var o = token as JObject ?? new JObject();
                t.Bundles.Add(new Bundle
                {
                    Title = Str(o, "title") ?? string.Empty, Description = Str(o, "description") ?? string.Empty,
                    ImageUrl = Str(o, "imageUrl") ?? string.Empty, PrizeIds = StrArray(o, "prizeIds"),
                    RankFrom = (int)Long(o, "rankFrom"), RankTo = (int)Long(o, "rankTo"),
                });
            }
            if (Bool(b, "generateAccessKey")) t.AccessKey = RandomText(4);
            tournaments.Add(t);

            var json = new JObject
            {
                ["tournamentId"] = t.Id, // not in the game's AddTournamentResponse, which has no id field
                ["accessKey"] = t.AccessKey ?? string.Empty,
                ["dateEnd"] = t.DateEnd,
                ["dateStart"] = t.DateStart,
                ["description"] = t.Description,
                ["matchesMax"] = t.MatchesMax,
                ["matchesPerPlayer"] = t.MatchesPerPlayer,
                ["playerAttemptsPerMatch"] = t.AttemptsPerMatch,
                ["playersPerMatch"] = t.PlayersPerMatch,
                ["prizeBundles"] = BundlesJson(t),
                ["title"] = t.Title,
                ["scoreType"] = t.ScoreType,
                ["subtitle"] = t.Subtitle,
                ["winType"] = t.WinType,
            };
            return json;
        }

        /// <summary>Copies of the tournament starting at startTime, then every cadence ms before endTime, each lasting duration ms.</summary>
        private JToken AddSeries(Tournament template, JObject b)
        {
            long cadence = Long(b, "cadence"), duration = Long(b, "duration"), start = Long(b, "startTime"), end = Long(b, "endTime");
            if (cadence <= 0 || duration <= 0) throw new ApiError(400, "cadence and duration must be positive");
            if (end <= start) throw new ApiError(400, "endTime must be after startTime");
            if ((end - start + cadence - 1) / cadence > 1000) throw new ApiError(400, "a series has at most 1000 tournaments");
            if (start + duration <= Now) throw new ApiError(400, "the series' first tournament would already be over");
            var ids = new JArray();
            for (long s = start; s < end; s += cadence)
            {
                if (s + duration <= Now) continue;
                var t = new Tournament
                {
                    Id = NewId(), Title = template.Title, Subtitle = template.Subtitle, Description = template.Description,
                    ImageUrl = template.ImageUrl, ScoreType = template.ScoreType, WinType = template.WinType, AccessKey = template.AccessKey,
                    DateStart = s, DateEnd = s + duration, MatchesMax = template.MatchesMax, MatchesPerPlayer = template.MatchesPerPlayer,
                    PlayersPerMatch = template.PlayersPerMatch, AttemptsPerMatch = template.AttemptsPerMatch, Bundles = template.Bundles,
                };
                tournaments.Add(t);
                ids.Add(t.Id);
            }
            return new JObject { ["seriesId"] = NewId(), ["tournamentIds"] = ids };
        }

        private JToken CloseTournament(Tournament t)
        {
            if (t.Closed) throw new ApiError(400, "tournament is already closed");
            var awarded = Close(t);
            return new JObject { ["tournamentId"] = t.Id, ["awardedPrizeIds"] = new JArray(awarded.Select(a => a.Id)) };
        }

        /// <summary>Ends the tournament: in each match, ranks the players and awards each bundle's prizes for its ranks as UNCLAIMED.</summary>
        private List<Award> Close(Tournament t)
        {
            t.Closed = true;
            var awarded = new List<Award>();
            foreach (var m in t.Matches)
            {
                var ranked = Ranked(m);
                foreach (var bundle in t.Bundles)
                {
                    for (int rank = Math.Max(1, bundle.RankFrom); rank <= Math.Min(bundle.RankTo, ranked.Count); rank++)
                    {
                        foreach (var prizeId in bundle.PrizeIds.Where(id => !string.IsNullOrEmpty(id)))
                        {
                            var a = new Award { Id = NewId(), PrizeId = prizeId, Status = "UNCLAIMED", Player = ranked[rank - 1].Player, Match = m };
                            awards[a.Id] = a;
                            awardList.Add(a);
                            awarded.Add(a);
                        }
                    }
                }
            }
            return awarded;
        }

        /// <summary>Tournaments whose end date has passed are closed (and their prizes awarded) on the next request.</summary>
        private void Settle()
        {
            long now = Now;
            foreach (var t in tournaments.Where(x => !x.Closed && x.DateEnd <= now).ToList()) Close(t);
        }
        #endregion

        #region JSON and crypto helpers
        private static JArray BundlesJson(Tournament t)
        {
            return new JArray(t.Bundles.Select(x => new JObject
            {
                ["description"] = x.Description,
                ["imageUrl"] = x.ImageUrl,
                ["prizeIds"] = new JArray(x.PrizeIds),
                ["rankFrom"] = x.RankFrom,
                ["rankTo"] = x.RankTo,
                ["title"] = x.Title,
            }));
        }

        private static JObject Body(string text, bool emptyAllowed = false)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                if (emptyAllowed) return new JObject();
                throw new ApiError(400, "a JSON body is required");
            }
            try
            {
                var o = JToken.Parse(text) as JObject;
                if (o == null) throw new ApiError(400, "the body must be a JSON object");
                return o;
            }
            catch (JsonException e) { throw new ApiError(400, "invalid JSON body: " + e.Message); }
        }

        private static string Str(JObject o, string name)
        {
            var v = o[name];
            return v == null || v.Type == JTokenType.Null ? null : (string)v;
        }

        private static string Required(JObject o, string name)
        {
            var v = Str(o, name);
            if (string.IsNullOrEmpty(v)) throw new ApiError(400, name + " is required");
            return v;
        }

        private static long Long(JObject o, string name)
        {
            var v = o[name];
            return v == null || v.Type == JTokenType.Null ? 0 : (long)v;
        }

        private static bool Bool(JObject o, string name)
        {
            var v = o[name];
            return v != null && v.Type != JTokenType.Null && (bool)v;
        }

        private static string[] StrArray(JObject o, string name)
        {
            var a = o[name] as JArray;
            return a == null ? new string[0] : a.Select(x => x.Type == JTokenType.Null ? null : (string)x).ToArray();
        }

        private static string Query(Dictionary<string, string> q, string name)
        {
            string v;
            return q.TryGetValue(name, out v) && v.Length > 0 ? v : null;
        }

        private static int QueryInt(Dictionary<string, string> q, string name)
        {
            string v = Query(q, name);
            int n;
            if (v == null) return 0;
            if (!int.TryParse(v, out n)) throw new ApiError(400, name + " must be a number");
            return n;
        }

        /// <summary>period all/day/week/month; returns the earliest join time it keeps.</summary>
        private static long CheckPeriod(Dictionary<string, string> q)
        {
            switch (Query(q, "period") ?? "all")
            {
                case "all": return long.MinValue;
                case "day": return Now - 24L * 3600 * 1000;
                case "week": return Now - 7L * 24 * 3600 * 1000;
                case "month": return Now - 30L * 24 * 3600 * 1000;
            }
            throw new ApiError(400, "period must be all, day, week or month");
        }

        /// <summary>RSA PKCS#1 v1.5 with the server private key, as ATNetwork encrypts with the server public key (Crypto.Encrypt).</summary>
        private string Decrypt(string base64)
        {
            return Encoding.UTF8.GetString(key.Decrypt(Convert.FromBase64String(base64), RSAEncryptionPadding.Pkcs1));
        }

        /// <summary>RSA PKCS#1 v1.5 with the player's public key, base64, as Crypto.Decrypt reads it. Text longer than
        /// one block (key bytes - 11) is encrypted block by block and the ciphertexts joined.</summary>
        private static string EncryptFor(Player p, string text)
        {
            using (var rsa = RSA.Create())
            {
                rsa.ImportSubjectPublicKeyInfo(p.PublicKey, out _);
                var plain = Encoding.UTF8.GetBytes(text);
                int block = rsa.KeySize / 8 - 11;
                var cipher = new List<byte>();
                for (int i = 0; i < plain.Length || i == 0; i += block)
                {
                    cipher.AddRange(rsa.Encrypt(plain.Skip(i).Take(block).ToArray(), RSAEncryptionPadding.Pkcs1));
                }
                return Convert.ToBase64String(cipher.ToArray());
            }
        }
        #endregion
    }
}
