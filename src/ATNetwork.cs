/*
 * A persistent singleton that owns the player credential and wraps the server's REST calls. On
 * Start it obtains an advertising id, then Initialize registers the device and authenticates to
 * get a session id. Registration sends the public half of a freshly generated key pair encrypted
 * with the server key, then re-encrypts the player token it gets back. Each request method builds
 * its URL from ATConstants.Server.URL, sets headers with HeaderBuilder, sends through HTTPManager
 * and hands its callback a response parsed by FromJson, or null on failure. IsRegistered and
 * IsAuthenticated are read from credential fields, so the session-bound calls depend on that
 * sequence having finished.
 */
using UnityEngine;

public class ATNetwork : Singleton<ATNetwork>
{
    private const string GameKey = "<GAME_KEY>";
    /// <summary>
    /// Read from the AT_SERVER_PUBLIC_KEY environment variable when it is set, otherwise from the
    /// embedded value; Registration uses it to encrypt both the client key and the player token.
    /// </summary>
    private static string ServerPublicKey { get { return System.Environment.GetEnvironmentVariable("AT_SERVER_PUBLIC_KEY") ?? "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAmVQwCIr2wzGVM4KPNZNyCGS4cRyHdqe2Xep8j3veF9EwRAVYmPq6+Ru8lIuPTlxYqTRtAULIBOuMC/3erFIOwp71t0N1xZKvIJr/cduRPXqzd+P4O3015hBIESlZR73XXVbBkmCU8HQoo7iVNW5LjjibEW9agztwXi5wXVNVMiRe9Z41zcQHSSwLcznLPHDZdYXNGCp/X22oKRzr6Dwtsw5GQobZQtV3FQX8AOxTOwtpCJd2rXNtiAZLrYAhMwijcC9Pl3oA6FdT/I8e3fXTKpXkojGhMQ/N5N4iCP4O+XHb4G7sKiIBfk614pXNcNJNvqnn4Ku+TqlIe5ABMJd32QIDAQAB"; } }

    /// <summary>
    /// Holds the advertising id, key pair, encrypted token and session id; the three flags below
    /// are computed from it on every read.
    /// </summary>
    public ATCredential credential = new ATCredential();
    public bool HasAdvertisingId { get { return credential.AdvertisingId.HasValue(); } }
    public bool IsRegistered { get { return credential.EncryptedTokenRequest.HasValue(); } }
    public bool IsAuthenticated { get { return credential.sessionId.HasValue(); } }

    private void Awake()
    {
        Immortalize();
    }

    private void Start()
    {
        // Initialize runs only after the advertising id attempt has finished, whether or not the
        // platform supplied an id.
        AssignAdvertisingId(Initialize);
    }
    
    public void ClearCredential()
    {
        // The static Clear runs before the replacement object is created, so the new credential is
        // built after that reset.
        ATCredential.Clear();
        credential = new ATCredential();
    }
    #region Network Request
    // MISC API
    public void GenericGet(string path, System.Action<string> response)
    {
        // The path is appended to the server URL as given and no separate query is passed, so any
        // query must already be in the path; the raw body is passed on unparsed, and the
        // leaderboard next links are fetched through here.
        HTTPManager.Instance.GetRequest(ATConstants.Server.URL + path, new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).header, null, response);
    }

    // TOURNAMENT API
    public void GetTournamentList(GetDeveloperTournamentListRequestOptional optional, System.Action<GetDeveloperTournamentListResponse> response)
    {
        // GET calls carry their options as a URL-escaped query string, built by ToEscapeURL after
        // Validate.
        HTTPManager.Instance.GetRequest(ATConstants.Server.URL + "/tournaments", new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).header, optional.Validate().ToEscapeURL(), (result) =>
        {
            response.Invoke(result.FromJson<GetDeveloperTournamentListResponse>());
        });
    }
    public void GetTournamentDetails(string tournamentId, GetDeveloperTournamentDetailsRequestOptional optional, System.Action<GetDeveloperTournamentDetailsResponse> response)
    {
        HTTPManager.Instance.GetRequest(ATConstants.Server.URL + "/tournaments/" + tournamentId, new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).header, optional.Validate().ToEscapeURL(), (result) =>
        {
            response.Invoke(result.FromJson<GetDeveloperTournamentDetailsResponse>());
        });
    }
    public void EnterTournament(string tournamentId, EnterTournamentRequestOptional optional, System.Action<EnterTournamentResponse> response)
    {
        // POST and PUT calls send JSON bodies, so they add a Content-Type header that the GET
        // calls leave out.
        HTTPManager.Instance.PostRequest(ATConstants.Server.URL + "/tournaments/" + tournamentId + "/enter", new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).ContentType("application/json").header, optional.Validate().ToJson(), (result) =>
        {
            response.Invoke(result.FromJson<EnterTournamentResponse>());
        });
    }

    // MATCH API
    public void GetMatchList(GetMatchListRequestOptional optional, System.Action<GetMatchListResponse> response)
    {
        HTTPManager.Instance.GetRequest(ATConstants.Server.URL + "/matches", new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).header, optional.Validate().ToEscapeURL(),(result) =>
        {
            response.Invoke(result.FromJson<GetMatchListResponse>());
        });
    }
    public void GetMatchDetails(string matchId, GetMatchDetailsRequestOptional optional, System.Action<GetMatchDetailsResponse> response)
    {
        HTTPManager.Instance.GetRequest(ATConstants.Server.URL + "/matches/" + matchId, new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).header, optional.Validate().ToEscapeURL(), (result) =>
        {
            response.Invoke(result.FromJson<GetMatchDetailsResponse>());
        });
    }
    public void EnterMatch(string matchId, EnterMatchRequestOptional optional, System.Action<EnterMatchResponse> response)
    {
        HTTPManager.Instance.PostRequest(ATConstants.Server.URL + "/matches/" + matchId + "/enter", new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).ContentType("application/json").header, optional.Validate().ToJson(), (result) =>
        {
            response.Invoke(result.FromJson<EnterMatchResponse>());
        });
    }
    public void SubmitScore(string matchId, SubmitScoreRequest request, System.Action<SubmitScoreResponse> response)
    {
        // The score is sent with PUT to the match's score path, and the request is serialized
        // without Validate.
        HTTPManager.Instance.PutRequest(ATConstants.Server.URL + "/matches/" + matchId + "/score", new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).ContentType("application/json").header, request.ToJson(), (result) =>
        {
            response.Invoke(result.FromJson<SubmitScoreResponse>());
        });
    }
    public void AddAttempts(string matchId, AddAttemptsRequest request, System.Action<AddAttemptsResponse> response)
    {
        HTTPManager.Instance.PostRequest(ATConstants.Server.URL + "/matches/" + matchId + "/attempts", new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).ContentType("application/json").header, request.ToJson(), (result) =>
        {
            response.Invoke(result.FromJson<AddAttemptsResponse>());
        });
    }

    //Leaderboard API
    public void GetLeaderboard(string matchId, GetLeaderboardRequestOptional optional, System.Action<GetMatchLeaderboardResponse> response, bool isAutoNext = false)
    {
        // With isAutoNext the callback fires once, after all following pages have been fetched and
        // appended; without it only the first page is returned.
        HTTPManager.Instance.GetRequest(ATConstants.Server.URL + "/matches/" + matchId + "/leaderboard", new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).header, optional.Validate().ToEscapeURL(), (result) =>
        {
            if (isAutoNext)
            {
                OnLeaderboardResponse(result, response);
            }
            else
            {
                response.Invoke(result.FromJson<GetMatchLeaderboardResponse>());
            }
        });
    }
    public void GetNextLeaderboard(GetMatchLeaderboardResponse leaderboard, System.Action<GetMatchLeaderboardResponse> response)
    {
        // Fetches one page per call: a null leaderboard, or one with no next link, answers null at
        // once and sends no request.
        if (leaderboard != null && leaderboard.next.HasValue())
        {
            GenericGet(leaderboard.next, (result) =>
            {
                response.Invoke(result.FromJson<GetMatchLeaderboardResponse>());
            });
        }
        else
        {
            response.Invoke(null);
        }
    }
    /// <summary>
    /// Follows next links recursively, carrying the pages gathered so far in previousResult. For
    /// example, a first page of 2 entries with a next link and a second page of 3 entries without
    /// one give a single response of 5 entries whose next is empty.
    /// </summary>
    private void OnLeaderboardResponse(string result, System.Action<GetMatchLeaderboardResponse> response, GetMatchLeaderboardResponse previousResult = null)
    {
        GetMatchLeaderboardResponse currentResult = null;
        if (previousResult != null)
        {
            currentResult = previousResult;
            // Next is cleared before parsing, so a page that fails to parse ends the chain instead
            // of fetching the same link again.
            currentResult.next = string.Empty;
            GetMatchLeaderboardResponse mlr = result.FromJson<GetMatchLeaderboardResponse>();
            if (mlr != null)
            {
                currentResult.next = mlr.next;
            }
            if (mlr != null && mlr.leaderboard != null)
            {
                for (int i = 0; i < mlr.leaderboard.Length; i++)
                {
                    // Add allocates a new array for each entry, so appending n entries copies the
                    // growing array n times.
                    currentResult.leaderboard = currentResult.leaderboard.Add(mlr.leaderboard[i]);
                }
            }
        }
        else
        {
            currentResult = result.FromJson<GetMatchLeaderboardResponse>();
        }

        if (currentResult != null && currentResult.next.HasValue())
        {
            GenericGet(currentResult.next, (res) =>
            {
                OnLeaderboardResponse(res, response, currentResult);
            });
        }
        else
        {
            // If the first page fails to parse, this passes null; if a later page fails, it passes
            // the pages gathered up to that point.
            response.Invoke(currentResult);
        }
    }

    // PRIZE API
    public void GetPrizeDetails(string prizeId, System.Action<GetPrizeDetailsResponse> response)
    {
        // Prize details are requested with an empty query string.
        HTTPManager.Instance.GetRequest(ATConstants.Server.URL + "/prizes/" + prizeId, new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).header, string.Empty, (result) =>
        {
            response.Invoke(result.FromJson<GetPrizeDetailsResponse>());
        });
    }
    public void ClaimPrizes(ClaimPrizeListRequest request, System.Action<ClaimPrizeListResponse> response)
    {
        HTTPManager.Instance.PostRequest(ATConstants.Server.URL + "/prizes/claim", new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).ContentType("application/json").header, request.ToJson(), (result) =>
        {
            response.Invoke(result.FromJson<ClaimPrizeListResponse>());
        });
    }
    public void FulfillPrizes(FulfillPrizeListRequest request, System.Action<FulfillPrizeListResponse> response)
    {
        HTTPManager.Instance.PostRequest(ATConstants.Server.URL + "/prizes/fulfill", new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).ContentType("application/json").header, request.ToJson(), (result) =>
        {
            response.Invoke(result.FromJson<FulfillPrizeListResponse>());
        });
    }

    // PLAYER API
    public void UpdatePlayer(UpdatePlayerRequestOptional optional, System.Action<string> response)
    {
        HTTPManager.Instance.PutRequest(ATConstants.Server.URL + "/players", new HeaderBuilder().SessionId(credential.sessionId).GameKey(GameKey).ContentType("application/json").header, optional.Validate().ToJson(), (result) =>
        {
            // The raw response text is handed back without parsing.
            response.Invoke(result);
        });
    }

    private void RegisterPlayer(RegisterPlayerRequest request, System.Action<RegisterPlayerResponse> response)
    {
        // Registration and authentication run before any session exists, so no Session-Id header
        // is set.
        HTTPManager.Instance.PostRequest(ATConstants.Server.URL + "/players/register", new HeaderBuilder().GameKey(GameKey).ContentType("application/json").header, request.ToJson(), (result) =>
        {
            response.Invoke(result.FromJson<RegisterPlayerResponse>());
        });
    }
    private void Authenticate(AuthPlayerRequest request, AuthPlayerRequestOptional optional, System.Action<AuthPlayerResponse> response)
    {
        // The required fields and the validated optional fields are combined into one JSON object
        // by JsonMerge.
        HTTPManager.Instance.PostRequest(ATConstants.Server.URL + "/players/auth", new HeaderBuilder().GameKey(GameKey).ContentType("application/json").header, request.ToJson().JsonMerge(optional.Validate().ToJson()), (result) =>
        {
            response.Invoke(result.FromJson<AuthPlayerResponse>());
        });
    }
    #endregion

    #region Initializing Network Request
    private void AssignAdvertisingId(System.Action onComplete)
    {
        // Skips the platform request when an id is already stored.
        if (HasAdvertisingId)
        {
            onComplete.Invoke();
            return;
        }

        // RequestAdvertisingIdentifierAsync returns false when the platform does not support the
        // request; the callback then does not run, so onComplete is called directly.
        if (!Application.RequestAdvertisingIdentifierAsync((id, withTracking, e) =>
        {
            // The id is stored even when empty; Initialize then replaces an empty id with the
            // device identifier.
            credential.AdvertisingId = id;
            onComplete.Invoke();
        }))
        {
            onComplete.Invoke();
        }
    }
    private void Registration(System.Action<bool> onComplete)
    {
        if (!IsRegistered)
        {
            // A new 1024-bit key pair is generated only when no encrypted token is stored yet, and
            // its public half is encrypted with the server key for the register call.
            credential.keyPair = KeyPair.Generate(1024);
            credential.encryptedClientKeyRequest = Crypto.Encrypt(ServerPublicKey, credential.keyPair.Public);
            
            RegisterPlayer(new RegisterPlayerRequest(credential.AdvertisingId, credential.encryptedClientKeyRequest), (rr) =>
            {
                if (rr != null)
                {
                    // The returned token is decrypted with the client's private key and
                    // re-encrypted with the server key; that stored value is what IsRegistered
                    // checks and what Authenticate sends.
                    string decryptedToken = Crypto.Decrypt(credential.keyPair.Private, rr.encryptedPlayerToken);
                    credential.EncryptedTokenRequest = Crypto.Encrypt(ServerPublicKey, decryptedToken);
                    print("Registration Completed");
                    onComplete.Invoke(true);
                }
                else
                {
                    print("Registration Failed");
                    onComplete.Invoke(false);
                }
            });
        }
        else
        {
            print("Registered Already");
            onComplete.Invoke(true);
        }
    }
    private void Authentication(System.Action<bool> onComplete)
    {
        if (!IsAuthenticated)
        {
            Authenticate(new AuthPlayerRequest(credential.AdvertisingId, credential.EncryptedTokenRequest), new AuthPlayerRequestOptional(), (ar) =>
            {
                if (ar != null)
                {
                    // Storing the session id makes IsAuthenticated true, which ATSampleFlow waits
                    // on before loading tournaments.
                    credential.sessionId = ar.sessionId;
                    print("Authentication Completed");
                    onComplete.Invoke(true);
                }
                else
                {
                    print("Authentication Failed");
                    onComplete.Invoke(false);
                }
            });
        }
        else
        {
            print("Authenticated Already");
            onComplete.Invoke(true);
        }
    }
    public void Initialize()
    {
        if (!HasAdvertisingId)
        {
            // Falls back to SystemInfo.deviceUniqueIdentifier when no advertising id was obtained.
            credential.AdvertisingId = SystemInfo.deviceUniqueIdentifier;
        }
        print("AdvertisingId: " + credential.AdvertisingId);

        // Authentication runs only after registration succeeds; a failed registration stops the
        // sequence here with no retry, and the authentication result is not used.
        Registration((isRegistered) =>
        {
            if (isRegistered)
            {
                Authentication((isAuthenticated) =>
                {
                });
            }
        });
    }
    #endregion
}
