/*
 * Drives a tournament and match flow for one player through callbacks on the ATNetwork singleton.
 * The active tournament and match are held in static fields, and the active match id is kept in
 * PlayerPrefs. A typical flow finds a match or tournament, enters it, enters the match for an
 * attempt, submits a score and reads the leaderboard. EnterTournament needs liveTournament set,
 * and EnterMatch, SubmitScore and AddAttempt need currentMatch set. Prize details go through
 * ATPrizeDepot one id at a time, and failed network calls reach the caller as null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ATSampleFlowHelper {
    
    /// <summary>
    /// Set by callers and read by EnterTournament. FindEnterableTournament and FindLiveTournament
    /// return it as-is when set but never assign it.
    /// </summary>
    public static GetTournamentListResponse_Tournament liveTournament;
    /// <summary>
    /// Local copy of the active match, kept in step by EnterMatch, SubmitScore and AddAttempt
    /// without refetching.
    /// </summary>
    public static CachedMatchDetails currentMatch;

    /// <summary>
    /// Persists across sessions, unlike currentMatch; FindLiveMatch compares the two to notice that
    /// a different match is cached.
    /// </summary>
    private static string CurrentMatchId {
        get { return PlayerPrefs.GetString("CurrentMatchId", string.Empty); }
        set { PlayerPrefs.SetString("CurrentMatchId", value); }
    }

    public static void ClearCache() {
        currentMatch = null;
    }
    
    /// <summary>
    /// Prefers the cached match while isValid holds, and the bool passed on says whether an attempt
    /// is already entered. When the cached id differs from the stored id, the live tournament and
    /// the prize cache are cleared before reporting. Without a valid cached match, an existing
    /// enterable match is fetched and cached, and the bool is false.
    /// </summary>
    public static void FindLiveMatch(Action<GetMatchDetailsResponse, bool> onComplete) {
        if (currentMatch != null) {
            if (currentMatch.isValid) {
                if (currentMatch.matchId != CurrentMatchId) {
                    liveTournament = null;
                    Singleton<ATPrizeDepot>.Instance.Clear();
                }
                onComplete(currentMatch, currentMatch.hasEnteredMatch);
                return;
            }

            currentMatch = null;
        }
        
        FindExistingMatch(existingMatch => {
            if (existingMatch != null) {
                // A JSON round trip copies the response's fields into a new CachedMatchDetails.
                currentMatch = JsonUtility.FromJson<CachedMatchDetails>(existingMatch.ToJson());
                CurrentMatchId = currentMatch.matchId;
                onComplete(existingMatch, false);
            } else {
                onComplete(null, false);
            }
        });
    }

    public static void LoadPrizesDetails(GetMatchListResponse_Match match,
        Action<Dictionary<string, GetPrizeDetailsResponse>> onComplete) {
        // The list entry only supplies matchId. The bundles come from the fetched details, and a
        // failed fetch yields null.
        Singleton<ATNetwork>.Instance.GetMatchDetails(match.matchId, new GetMatchDetailsRequestOptional(), mdr => {
            if (mdr != null) {
                LoadPrizesDetails(mdr, prizeCollection => {
                    onComplete(prizeCollection);
                });
            } else {
                onComplete(null);
            }
        });
    }
    
    public static void LoadPrizesDetails(GetTournamentListResponse_Tournament tournament,
        Action<Dictionary<string, GetPrizeDetailsResponse>> onComplete) {
        // A JSON round trip converts the tournament bundles to the match-detail bundle type, so
        // that the shared array overload can read them.
        var prizeBundles = tournament.prizeBundles;
        var arr = new GetMatchDetailsResponse_PrizeBundle[prizeBundles.Length];
        
        for (int i = 0, k = prizeBundles.Length; i < k; i++) {
            arr[i] = ATDefinition<GetMatchDetailsResponse_PrizeBundle>.FromJson(prizeBundles[i].ToJson());
        }
        
        LoadPrizesDetails(arr, onComplete);
    }

    public static void LoadPrizesDetails(GetMatchDetailsResponse match,
        Action<Dictionary<string, GetPrizeDetailsResponse>> onComplete) {
        var prizeBundles = match.tournamentDetails.prizeBundles;
        LoadPrizesDetails(prizeBundles, onComplete);
    }
    
    /// <summary>
    /// Collects the distinct prize ids across all bundles in first-seen order, then fetches each
    /// through the prize cache, one after another. Example: bundles [a, b] and [b, c] give a, b, c
    /// and three sequential requests. Ids whose details come back null are left out of the result.
    /// </summary>
    public static void LoadPrizesDetails(GetMatchDetailsResponse_PrizeBundle[] prizeBundles,
        Action<Dictionary<string, GetPrizeDetailsResponse>> onComplete) {
        var prizesCollection = new Dictionary<string, GetPrizeDetailsResponse>();
        var allPrizeIds = new List<string>();

        for (int i = 0, k = prizeBundles.Length; i < k; i++) {
            var prizeIds = prizeBundles[i].prizeIds;
            for (int j = 0, l = prizeIds.Length; j < l; j++) {
                if (!allPrizeIds.Contains(prizeIds[j])) {
                    allPrizeIds.Add(prizeIds[j]);
                }
            }
        }

        var allPrizesCount = allPrizeIds.Count;
        var currentPrizeIndex = 0;

        // Must return here: RequestLoadPrizesInfo indexes allPrizeIds before checking the count,
        // so an empty list would throw.
        if (allPrizesCount == 0) {
            onComplete(prizesCollection);
            return;
        }
        
        RequestLoadPrizesInfo(allPrizeIds, currentPrizeIndex, prizesCollection, onComplete);
    }
    
    /// <summary>
    /// Recursion through callbacks: each reply stores its detail, advances the index, and then
    /// either finishes or requests the next id, so onComplete runs once after the last reply.
    /// </summary>
    private static void RequestLoadPrizesInfo(List<string> allPrizeIds, int prizeDetailsCollected,
        Dictionary<string, GetPrizeDetailsResponse> prizesCollection,
        Action<Dictionary<string, GetPrizeDetailsResponse>> onComplete) {
        var prizeTotalCount = allPrizeIds.Count;
        var prizeId = allPrizeIds[prizeDetailsCollected];

        RequestCachedPrizeDetails(prizeId, pdr => {
            if (pdr != null) {
                prizesCollection[prizeId] = pdr;
            }

            prizeDetailsCollected++;

            // Example: with three ids the index goes 0, 1, 2, 3, and reaching 3 ends the chain.
            if (prizeDetailsCollected >= prizeTotalCount) {
                onComplete(prizesCollection);
            } else {
                RequestLoadPrizesInfo(allPrizeIds, prizeDetailsCollected, prizesCollection, onComplete);
            }
        });
    }
    
    /// <summary>
    /// Requires liveTournament. The entered match's details are fetched and cached as already
    /// entered, and its id is persisted. The callback gets the enter response, or null if either
    /// request fails.
    /// </summary>
    public static void EnterTournament(Action<EnterTournamentResponse> onComplete) {
        var tournamentId = liveTournament.tournamentId;
        Singleton<ATNetwork>.Instance.EnterTournament(tournamentId, new EnterTournamentRequestOptional(), etr => {
            if (etr != null) {
                Singleton<ATNetwork>.Instance.GetMatchDetails(etr.matchId, new GetMatchDetailsRequestOptional(), mdr => {
                    if (mdr != null) {
                        currentMatch = JsonUtility.FromJson<CachedMatchDetails>(mdr.ToJson());
                        currentMatch.hasEnteredMatch = true;
                        CurrentMatchId = currentMatch.matchId;
                        onComplete(etr);
                    } else {
                        onComplete(null);
                    }
                });
            } else {
                onComplete(null);
            }
        }
        );
    }

    public static void EnterMatch(Action<EnterMatchResponse> onComplete) {
        // An entered attempt that SubmitScore or AddAttempt has not yet consumed is reused without
        // a network call, rebuilt from the cached fields.
        if (currentMatch.hasEnteredMatch) {
            onComplete(new EnterMatchResponse {
                attemptsRemaining = currentMatch.attemptsRemaining,
                matchId = currentMatch.matchId,
                tournamentId = currentMatch.tournamentDetails.tournamentId
            });
        } else {
            Singleton<ATNetwork>.Instance.EnterMatch(currentMatch.matchId, new EnterMatchRequestOptional(), emr => {
                if (emr != null) {
                    currentMatch.hasEnteredMatch = true;
                    // Keeps the local count in step with the server without refetching; for
                    // example, 3 remaining becomes 2.
                    currentMatch.attemptsRemaining--;
                }
                onComplete(emr);
            });
        }
    }

    public static void SubmitScore(int score, Action onComplete, Action onFail) {
        // Cleared before the request, so even when submission fails the next EnterMatch goes to
        // the network for a fresh attempt.
        currentMatch.hasEnteredMatch = false;
        Singleton<ATNetwork>.Instance.SubmitScore(currentMatch.matchId, new SubmitScoreRequest(score), ssr => {
            if (ssr != null) {
                // Keeps the server's returned score and the submitted score separately. Setting
                // lastScoreDate makes RequestLeaderboard treat the match as played when
                // currentMatch is passed to it.
                currentMatch.score = ssr.score;
                currentMatch.lastScore = score;
                currentMatch.lastScoreDate = DateTime.UtcNow.ToTimestamp();
                onComplete();
            } else {
                onFail();
            }
        });
    }

    /// <summary>
    /// Requests one more attempt after dropping any entered attempt. The server's count replaces
    /// the local one rather than being added to it.
    /// </summary>
    public static void AddAttempt(Action<AddAttemptsResponse> onComplete) {
        currentMatch.hasEnteredMatch = false;
        Singleton<ATNetwork>.Instance.AddAttempts(currentMatch.matchId, new AddAttemptsRequest(1), aar => {
            if(aar != null) {
                currentMatch.attemptsRemaining = aar.attemptsRemaining;
            }
            onComplete(aar);
        });
    }
    
    public static void AssignPlayerName(string newName, Action<string> onComplete) {
        Singleton<ATNetwork>.Instance.UpdatePlayer(
            new UpdatePlayerRequestOptional().SetPlayerName(newName),
            result => {
                // An empty result means the update succeeded; any text counts as failure and is
                // reported as null. The stored credential name changes only on success.
                if (!result.HasValue()) {
                    Singleton<ATNetwork>.Instance.credential.PlayerName = newName;
                    onComplete(newName);
                } else {
                    onComplete(null);
                }
            }
        );
    }

    /// <summary>
    /// A played match (lastScoreDate above zero) asks for up to limit neighbours around the player;
    /// otherwise the top limit entries are requested. If the ranked request fails, it is retried
    /// once with isForcedUnranked set. That retry fetches the plain leaderboard and passes on the
    /// result of Add with a local entry for the player.
    /// </summary>
    public static void RequestLeaderboard(GetMatchDetailsResponse match, int limit,
        Action<GetMatchLeaderboardResponse_LeaderboardItem[]> onComplete, bool isForcedUnranked = false) {
        var hasPlayed = match.lastScoreDate > 0;
        var requestOptional = new GetLeaderboardRequestOptional().SetLimit(limit);
        if (hasPlayed && !isForcedUnranked) {
            requestOptional.SetCurrentPlayerNeighbors(limit);
        }
        Singleton<ATNetwork>.Instance.GetLeaderboard(match.matchId, requestOptional, mlr => {
            if (mlr != null) {
                if (hasPlayed && !isForcedUnranked) {
                    // With no neighbour list but a currentPlayer entry, that single entry is
                    // returned, flagged as the current player.
                    if (mlr.neighbors == null && mlr.currentPlayer != null) {
                        mlr.currentPlayer.isCurrentPlayer = true;
                        onComplete(new[] {mlr.currentPlayer});
                    } else {
                        onComplete(mlr.neighbors);
                    }
                } else if (isForcedUnranked) {
                    // Built locally with rank 0, the match's own score and the credential's player
                    // name.
                    var currentPlayer = new GetMatchLeaderboardResponse_LeaderboardItem();
                    currentPlayer.isCurrentPlayer = true;
                    currentPlayer.rank = 0;
                    currentPlayer.score = match.score;
                    currentPlayer.playerName = Singleton<ATNetwork>.Instance.credential.PlayerName;
                    onComplete(mlr.leaderboard.Add(currentPlayer));
                } else {
                    onComplete(mlr.leaderboard);   
                }
            } else if (hasPlayed && !isForcedUnranked) {
                // Recursing with true cannot loop: on failure the forced call takes the final else
                // and returns null.
                RequestLeaderboard(match, limit, onComplete, true);
            } else {
                onComplete(null);
            }
        },false);
    }

    /// <summary>
    /// Loads the tournament's prize details first, then the leaderboard. Each row gets the prizes
    /// of every bundle whose rank range contains the row's rank. Example: rank 2 with bundles 1–3
    /// [x] and 2–2 [y] gives prizes [x, y], and Prize is x.
    /// </summary>
    public static void RequestLeaderboardWithPrize(GetMatchDetailsResponse match, int limit,
        Action<LeaderboardItemWithPrize[]> onComplete) {
        
        LoadPrizesDetails(match, prizeCollection => {
            RequestLeaderboard(match, limit, leaderboards => {
                if (leaderboards != null) {
                    var arr = new LeaderboardItemWithPrize[leaderboards.Length];

                    for (int i = 0, k = leaderboards.Length; i < k; i++) {
                        var leaderboard = leaderboards[i];
                        var item = leaderboard.Clone<GetMatchLeaderboardResponse_LeaderboardItem, LeaderboardItemWithPrize>();

                        var currentPrizes = new List<string>();

                        var prizeBundles = match.tournamentDetails.prizeBundles;
                        for (int j = 0, l = prizeBundles.Length; j < l; j++) {
                            // Both bounds are inclusive, so the locally built rank-0 row matches
                            // only bundles whose rankFrom is 0 or lower.
                            if (leaderboard.rank >= prizeBundles[j].rankFrom
                                && leaderboard.rank <= prizeBundles[j].rankTo) {
                                var prizeIds = match.tournamentDetails.prizeBundles[j].prizeIds;
                                for (int h = 0, s = prizeIds.Length; h < s; h++) {
                                    currentPrizes.Add(prizeIds[h]);
                                }
                            }
                        }

                        // A prize id missing from the collection leaves its slot null, so the
                        // array length still equals the count of matched ids.
                        item.prizes = new GetPrizeDetailsResponse[currentPrizes.Count];

                        for (int j = 0, l = currentPrizes.Count; j < l; j++) {
                            if (prizeCollection != null && prizeCollection.ContainsKey(currentPrizes[j])) {
                                item.prizes[j] = prizeCollection[currentPrizes[j]];
                            }
                        }

                        arr[i] = item;
                    }

                    onComplete(arr);
                } else {
                    onComplete(null);
                }
            }, false);
        });
    }

    /// <summary>
    /// Returns liveTournament when it is set, without a request. Otherwise it picks the
    /// soonest-ending live tournament that allows entry and reports it only after its prize details
    /// have been loaded into the cache. The result is not stored in liveTournament.
    /// </summary>
    public static void FindEnterableTournament(Action<GetTournamentListResponse_Tournament> onComplete) {
        if (liveTournament != null) {
            onComplete(liveTournament);
        } else {
            Singleton<ATNetwork>.Instance.GetTournamentList(
                new GetDeveloperTournamentListRequestOptional().SetFilterBy("live"), tlr => {
                    if (tlr != null) {
                        var tournaments = new List<GetTournamentListResponse_Tournament>();
                        for (int i = 0, k = tlr.tournaments.Length; i < k; i++) {
                            if (tlr.tournaments[i].canEnter) tournaments.Add(tlr.tournaments[i]);
                        }

                        if (tournaments.Count > 0) {
                            // Ascending by dateEnd, so index 0 is the earliest to end.
                            tournaments.Sort((t1, t2) => {
                                return t1.dateEnd.CompareTo(t2.dateEnd);
                            });
                            var tournament = tournaments[0];
                            LoadPrizesDetails(tournament, pdr => {
                                if (pdr != null) {
                                    onComplete(tournament);
                                } else {
                                    onComplete(null);
                                }
                            });
                        } else {
                            onComplete(null);
                        }
                    } else {
                        onComplete(null);
                    }
                });
        }
    }

    /// <summary>
    /// Same as FindEnterableTournament except that canEnter is not checked, so it can return a live
    /// tournament the player cannot enter.
    /// </summary>
    public static void FindLiveTournament(Action<GetTournamentListResponse_Tournament> onComplete) {
        if (liveTournament != null) {
            onComplete(liveTournament);
        } else {
            Singleton<ATNetwork>.Instance.GetTournamentList(
                new GetDeveloperTournamentListRequestOptional().SetFilterBy("live"), tlr => {
                    if (tlr != null) {
                        var tournaments = new List<GetTournamentListResponse_Tournament>();
                        for (int i = 0, k = tlr.tournaments.Length; i < k; i++) {
                            tournaments.Add(tlr.tournaments[i]);
                        }

                        if (tournaments.Count > 0) {
                            tournaments.Sort((t1, t2) => {
                                return t1.dateEnd.CompareTo(t2.dateEnd);
                            });
                            var tournament = tournaments[0];
                            LoadPrizesDetails(tournament, pdr => {
                                if (pdr != null) {
                                    onComplete(tournament);
                                } else {
                                    onComplete(null);
                                }
                            });
                        } else {
                            onComplete(null);
                        }
                    } else {
                        onComplete(null);
                    }
                });
        }
    }
    
    /// <summary>
    /// Picks the upcoming tournament with the earliest dateStart; a null or empty list gives null.
    /// </summary>
    public static void FindUpcomingTournament(Action<GetTournamentListResponse_Tournament> onComplete) {
        Singleton<ATNetwork>.Instance.GetTournamentList(
            new GetDeveloperTournamentListRequestOptional().SetFilterBy("upcoming"), tlr => {
                if (tlr != null && tlr.tournaments != null && tlr.tournaments.Length > 0) {
                    var tournaments = new List<GetTournamentListResponse_Tournament>(tlr.tournaments);
                    tournaments.Sort((t1, t2) => {
                        return t1.dateStart.CompareTo(t2.dateStart);
                    });
                    onComplete(tournaments[0]);
                } else {
                    onComplete(null);
                }
            });
    }

    /// <summary>
    /// Returns every upcoming tournament sorted by dateStart, or null rather than an empty list
    /// when there are none.
    /// </summary>
    public static void FindAllUpcomingTournament(Action<List<GetTournamentListResponse_Tournament>> onComplete) {
        Singleton<ATNetwork>.Instance.GetTournamentList(
            new GetDeveloperTournamentListRequestOptional().SetFilterBy("upcoming"), tlr => {
                if (tlr != null && tlr.tournaments != null && tlr.tournaments.Length > 0) {
                    var tournaments = new List<GetTournamentListResponse_Tournament>(tlr.tournaments);
                    tournaments.Sort((t1, t2) => {
                        return t1.dateStart.CompareTo(t2.dateStart);
                    });
                    onComplete(tournaments);
                } else {
                    onComplete(null);
                }
            });
    }
    
    /// <summary>
    /// Enters the soonest-ending enterable live tournament and passes on the new match's details.
    /// Unlike EnterTournament, it updates no cached state.
    /// </summary>
    private static void FindNewMatch(Action<GetMatchDetailsResponse> onComplete) {
        Singleton<ATNetwork>.Instance.GetTournamentList(
            new GetDeveloperTournamentListRequestOptional().SetFilterBy("live"), tlr => {
                if (tlr != null) {
                    var tournaments = new List<GetTournamentListResponse_Tournament>();
                    for (int i = 0, k = tlr.tournaments.Length; i < k; i++) {
                        if (tlr.tournaments[i].canEnter) tournaments.Add(tlr.tournaments[i]);
                    }

                    if (tournaments.Count > 0) {
                        tournaments.Sort((t1, t2) => {
                            return t1.dateEnd.CompareTo(t2.dateEnd);
                        });
                        Singleton<ATNetwork>.Instance.EnterTournament(tournaments[0].tournamentId,
                            new EnterTournamentRequestOptional(), etr => {
                                if (etr != null) {
                                    Singleton<ATNetwork>.Instance.GetMatchDetails(etr.matchId,
                                        new GetMatchDetailsRequestOptional(), mdr => {
                                            if (mdr != null) {
                                                onComplete(mdr);
                                            } else {
                                                onComplete(null);
                                            }
                                        });
                                } else {
                                    onComplete(null);
                                }
                            });
                    } else {
                        onComplete(null);
                    }
                } else {
                    onComplete(null);
                }
            });
    }

    /// <summary>
    /// Looks for live developer matches that allow entry and still have attempts left, takes the
    /// one ending soonest and fetches its details.
    /// </summary>
    private static void FindExistingMatch(Action<GetMatchDetailsResponse> onComplete) {
        Singleton<ATNetwork>.Instance.GetMatchList(
            new GetMatchListRequestOptional().SetFilterBy("live").SetMatchType("developer"),
            mlr => {
                if (mlr != null) {
                    var matches = new List<GetMatchListResponse_Match>();
                    for (int i = 0, k = mlr.matches.Length; i < k; i++) {
                        if (mlr.matches[i].canEnter && mlr.matches[i].attemptsRemaining > 0) matches.Add(mlr.matches[i]);
                    }

                    if (matches.Count > 0) {
                        matches.Sort((m1, m2) => {
                            return m1.dateEnd.CompareTo(m2.dateEnd);
                        });
                        Singleton<ATNetwork>.Instance.GetMatchDetails(matches[0].matchId,
                            new GetMatchDetailsRequestOptional(), mdr => {
                                if (mdr != null) {
                                    onComplete(mdr);
                                } else {
                                    onComplete(null);
                                }
                            });
                    } else {
                        onComplete(null);
                    }
                } else {
                    onComplete(null);
                }
            });
    }

    /// <summary>
    /// Asks for one match with unclaimed prizes and passes on the first of its awarded prizes whose
    /// status is UNCLAIMED, or null when there is none.
    /// </summary>
    public static void FindUnclaimedPrize(Action<GetMatchDetailsResponse_AwardedPrize> onComplete) {
        Singleton<ATNetwork>.Instance.GetMatchList(
            new GetMatchListRequestOptional().SetFilterBy("unclaimed-prizes").SetMatchType("developer").SetLimit(1),
            mlr => {
                if (mlr != null && mlr.matches.Length > 0) {
                    var match = mlr.matches[0];
                    Singleton<ATNetwork>.Instance.GetMatchDetails(match.matchId, new GetMatchDetailsRequestOptional(),
                        mdr => {
                            if (mdr != null) {
                                var awardedPrizes = mdr.awardedPrizes;
                                GetMatchDetailsResponse_AwardedPrize prize = null;
                                for (int i = 0, k = awardedPrizes.Length; i < k; i++) {
                                    if (awardedPrizes[i].status == "UNCLAIMED") {
                                        prize = awardedPrizes[i];
                                        break;
                                    }
                                }

                                onComplete(prize);
                            } else {
                                onComplete(null);
                            }
                        });
                } else {
                    onComplete(null);
                }
            });
    }

    /// <summary>
    /// Issues one details request per returned match and calls onComplete once per reply, paired
    /// with that match. The list itself is requested with a limit of 1.
    /// </summary>
    public static void FindUnclaimedPrizeWithMatch(
        Action<GetMatchDetailsResponse_AwardedPrize, GetMatchListResponse_Match> onComplete) {
        Singleton<ATNetwork>.Instance.GetMatchList(
            new GetMatchListRequestOptional().SetFilterBy("unclaimed-prizes").SetMatchType("developer").SetLimit(1),
            mlr => {
                if (mlr != null && mlr.matches.Length > 0) {
                    for (int index = 0, length = mlr.matches.Length; index < length; index++) {
                        var match = mlr.matches[index];
                        Singleton<ATNetwork>.Instance.GetMatchDetails(match.matchId,
                            new GetMatchDetailsRequestOptional(), mdr => {
                                if (mdr != null) {
                                    var awardedPrizes = mdr.awardedPrizes;
                                    GetMatchDetailsResponse_AwardedPrize prize = null;
                                    for (int i = 0, k = awardedPrizes.Length; i < k; i++) {
                                        if (awardedPrizes[i].status == "UNCLAIMED") {
                                            prize = awardedPrizes[i];
                                            break;
                                        }
                                    }

                                    onComplete(prize, match);
                                } else {
                                    onComplete(null, null);
                                }
                            });
                    }
                } else {
                    onComplete(null, null);
                }
            });
    }

    public static void ClaimPrize(string prizeId, Action<bool> onComplete) {
        Singleton<ATNetwork>.Instance.ClaimPrizes(new ClaimPrizeListRequest(new[] {prizeId}), cpr => {
            // Counts as success when a response arrived and no id is listed as failed; a null
            // failure list and an empty one both mean none failed.
            onComplete(cpr != null && (cpr.failedAwardedPrizeIds == null || cpr.failedAwardedPrizeIds.Length == 0));
        });
    }

    /// <summary>
    /// Delegates to ATPrizeDepot, which answers from its stored cache or else fetches the details
    /// and saves them.
    /// </summary>
    public static void RequestCachedPrizeDetails(string prizeId, Action<GetPrizeDetailsResponse> onComplete) {
        Singleton<ATPrizeDepot>.Instance.RequestCachedPrizeDetails(prizeId, onComplete);
    }
}

/// <summary>
/// Leaderboard row carrying the prizes its rank earns. Prize and DisplayPrizeInfo look only at the
/// first slot, so a null first slot reports no prize even when later slots are filled.
/// </summary>
public class LeaderboardItemWithPrize : GetMatchLeaderboardResponse_LeaderboardItem {
    public GetPrizeDetailsResponse[] prizes;

    public string DisplayPrizeInfo {
        get {
            if (HasPrize) {
                return Prize.title;
            }

            return string.Empty;
        }
    }

    public bool HasPrize {
        get { return Prize != null; }
    }

    public GetPrizeDetailsResponse Prize {
        get {
            if (prizes != null && prizes.Length > 0) {
                return prizes[0];
            }

            return null;
        }
    }
}

/// <summary>
/// Serializable so JsonUtility can fill it from a GetMatchDetailsResponse's JSON. hasEnteredMatch
/// is the local flag for an attempt that has been entered but not yet scored. isValid holds when
/// the match either is entered or has attempts left and allows entry, and the tournament's dateEnd
/// has not passed. Example: 0 attempts but entered, before dateEnd, is valid.
/// </summary>
[Serializable]
public class CachedMatchDetails : GetMatchDetailsResponse {
    public bool hasEnteredMatch;

    public bool isValid {
        get { return (attemptsRemaining > 0 && canEnter || hasEnteredMatch) && !(DateTime.UtcNow.ToTimestamp() > tournamentDetails.dateEnd); }
    }
}

[Serializable]
public class UpdatePlayerNameResponse : ATDefinition<UpdatePlayerNameResponse> {
    public string playerName;
}
