/*
 * Drives the tournament screen: it adds one detail row per tournament, switches between the list,
 * prize and leaderboard scroll views, and fills them from server callbacks. Start waits for
 * network authentication, then looks for an unclaimed prize to claim and pay out as coins. Play
 * requests pass a registered-name check and a version check before entering tournament mode and
 * loading gameplay. isPlayButtonClicked blocks repeat entries until a failed version check clears
 * it. Several server callbacks check whether this object was destroyed before touching it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UI.Abstract;
using System.Collections;
using DarkTonic.MasterAudio;
using BeltarixUnityWrapper;

using System.Collections.Generic;

public class TournamentPanel : Screen<TournamentPanel>
{

    #region INSPECTOR

    [SerializeField]
    protected GameObject tournamentListScrollBG;
    [SerializeField]
    private GameObject tournamentPrizeScrollBG;
    [SerializeField]
    private GameObject tournamentLeaderboardScrollBG;

    [SerializeField]
    private GameObject tournamentPlayerDetailPanelPrefab;
    [SerializeField]
    private GameObject[] tournamentDetails;
    [SerializeField]
    private GameObject overlayWarningGameObject;
    [SerializeField]
    private GameObject overlayLoadingImage;

    [SerializeField]
    private Button tournamentHomeButton;

    [SerializeField]
    private GameObject tournamentDetailPrefab;
    [SerializeField]
    protected Transform tournamentListScrollContent;

    [SerializeField]
    private GameObject tournamentPrizePrefab;
    [SerializeField]
    private Transform tournamentPrizeScrollContent;
    [SerializeField]
    private Sprite awardSprite;

    [SerializeField]
    private Transform tournamentLeaderboardScrollContent;

    public Animator tournamentPanelAnimator;

    #endregion

    /// <summary>
    /// Set when an entry attempt starts. Only Awake and a failed version check reset it to false.
    /// </summary>
    protected bool isPlayButtonClicked;

    #region PROPERTIES

    /// <summary>
    /// Update advances this in whole steps of interval seconds, and it is sent to analytics as an
    /// int.
    /// </summary>
    private float sessionTime;
    private int interval = 1;
    ScrollItemStayAide scrollAide = new ScrollItemStayAide();
    /// <summary>
    /// Static, so its value is shared by every instance. It is set from the current player's row
    /// whenever a leaderboard is shown.
    /// </summary>
    public static bool PlayerHasPrize { get; set; }

    public bool IsTournamentDetected { get; set; }

    #endregion

    #region LIFECYCLE 

    protected virtual void Awake()
    {
        isPlayButtonClicked = false;
    }

    private IEnumerator Start()
    {
        // The templates are hidden so that copies stay inactive until their content is filled in.
        tournamentPlayerDetailPanelPrefab.SetActive(false);
        tournamentDetailPrefab.SetActive(false);

        // Checked once per frame until authentication completes; only then is the prize lookup
        // started.
        yield return new WaitUntil(() => Singleton<ATNetwork>.Instance.IsAuthenticated);

        FindUnclaimedPrize();
    }

    #endregion

    /// <summary>
    /// Shows the tournament list.
    /// </summary>
    /// <param name="tournament">Tournament.</param>
    public void ShowTournamentList(GetTournamentListResponse_Tournament tournament)
    {
        overlayWarningGameObject.SetActive(false);

        // Each call appends a row, and rows already in the list are kept.
        GameObject tournamentDetailGameObject = Instantiate(tournamentDetailPrefab, tournamentListScrollContent);
        TournamentDetailsController tournamentDetailsController = tournamentDetailGameObject.GetComponent<TournamentDetailsController>();
        tournamentDetailsController.SetTournamentDetails(tournament);
        tournamentDetailsController.CheckTournament(PlayTournament, () =>
        {
            // The prize view is built from this row's own tournament at click time.
            GeneratePrizes(tournamentPrizePrefab, tournamentPrizeScrollContent, tournament);

            tournamentListScrollBG.SetActive(false);
            tournamentPrizeScrollBG.SetActive(true);

        }, () =>
        {
            // The loading overlay stays up until a leaderboard or a warning replaces it.
            ShowOverlayWarning("LOADING LEADERBOARDS", true);

            ATSampleFlowHelper.FindLiveMatch((liveMatch, hasEnteredMatch) =>
            {
                if (liveMatch != null)
                {
                    // Unity objects compare equal to null once destroyed, so a callback arriving
                    // after the panel is gone stops here.
                    if(this == null) { return; }

                    print("SHOW MATCH: " + liveMatch.ToJson());

                    ATSampleFlowHelper.RequestLeaderboardWithPrize(liveMatch, 50, (leaderboards) =>
                    {
                        if(this == null) { return; }

                        print(" SHOW LEADERBOARDS " + leaderboards);

                        ShowTournamentLeaderboard(leaderboards);
                    });
                }
                else
                {
                    ShowOverlayWarning("YOU HAVE TO JOIN TO VIEW LEADERBOARDS.");
                }
            });

            // The view switches as soon as the button is clicked, before the leaderboard request
            // returns.
            tournamentListScrollBG.SetActive(false);
            tournamentLeaderboardScrollBG.SetActive(true);
        });

        tournamentDetailGameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the tournament leaderboard.
    /// </summary>
    /// <param name="leaderboards">Leaderboards.</param>
    public void ShowTournamentLeaderboard(LeaderboardItemWithPrize[] leaderboards)
    {
        overlayWarningGameObject.SetActive(false);

        // Child 0 of the content is kept, and every other row is destroyed.
        ClearScrollView(tournamentLeaderboardScrollContent, false);

        scrollAide.Refresh(this);

        // The scroll view is hidden while rows are built and shown again once they are done.
        GetComponentInChildren<ScrollRect>(true).gameObject.SetActive(false);
        if (leaderboards != null && leaderboards.Length > 0)
        {
            for (int i = 0; i < leaderboards.Length; i++)
            {
                GameObject tournamentDetailGameObject = Instantiate(tournamentPlayerDetailPanelPrefab, tournamentLeaderboardScrollContent);

                // The row layout is fixed: child 0 holds the rank, child 1 the prize icon and
                // amount, child 2 the name, and child 3 the score.
                Text rankText = tournamentDetailGameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>();
                Text playerNameText = tournamentDetailGameObject.transform.GetChild(2).GetComponentInChildren<Text>();
                Text scoreText = tournamentDetailGameObject.transform.GetChild(3).GetComponentInChildren<Text>();

                // A rank of 0 or less is shown as "-".
                rankText.text = leaderboards[i].rank > 0 ? leaderboards[i].rank.ToString() : "-";
                playerNameText.text = leaderboards[i].playerName;
                scoreText.text = leaderboards[i].score.ToString();

                // Prize icon and amount are set only when child 1 has at least two children.
                if (tournamentDetailGameObject.transform.GetChild(1).childCount > 1)
                {
                    tournamentDetailGameObject.transform.GetChild(1).GetChild(0).gameObject.SetActive(leaderboards[i].HasPrize);
                    tournamentDetailGameObject.transform.GetChild(1).GetChild(1).gameObject.SetActive(leaderboards[i].HasPrize);

                    tournamentDetailGameObject.transform.GetChild(1).GetChild(1).GetComponent<Text>().text = leaderboards[i].DisplayPrizeInfo.GetAmount().ToString();
                }

                // The current player's row gets its background image, sets PlayerHasPrize and
                // becomes the item scrollAide keeps in view.
                if (leaderboards[i].isCurrentPlayer)
                {
                    tournamentDetailGameObject.GetComponent<Image>().enabled = true;
                    PlayerHasPrize = leaderboards[i].HasPrize;
                    scrollAide.Setup(this, i, tournamentDetailGameObject, tournamentLeaderboardScrollContent);
                }

                tournamentDetailGameObject.SetActive(true);
            }
        }
        else
        {
            ShowOverlayWarning("NO TOURNAMENT PARTICIPANTS YET.");
        }

        GetComponentInChildren<ScrollRect>(true).gameObject.SetActive(true);
        SetActiveTournamentDetails(true);
    }

    private void FindUnclaimedPrize()
    {
        ATSampleFlowHelper.FindUnclaimedPrizeWithMatch((unclaimedPrize, match) =>
        {
            // With nothing to claim, no popup appears and no coins are given.
            if (unclaimedPrize == null)
            {
                return;
            }

            ClaimPrize(unclaimedPrize, (pdr) =>
            {
                if (pdr == null)
                {
                    return;
                }

                print("AWARD " + unclaimedPrize.prizeTitle.GetAmount());

                // Coins are added when the popup runs this action, not at the moment of the claim.
                // The same action is passed in two callback slots.
                Action action = () =>
                {
                    Singleton<UserDataManager>.Instance.Coin += unclaimedPrize.prizeTitle.GetAmount();
                };

                Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("CONGRATULATIONS", string.Format("YOU HAVE WON\n{0} FROM {1} TOURNAMENT", unclaimedPrize.prizeTitle, match.title), "OK", awardSprite), action, null, action, true, false);

                // Analytics is sent right after the popup is shown, without waiting for the
                // player's reply.
                AnalyticsData.SendRewardClaim(unclaimedPrize.prizeTitle.GetAmount());
            });
        });
    }

    private void ClaimPrize(GetMatchDetailsResponse_AwardedPrize prize, Action<GetMatchDetailsResponse_AwardedPrize> onComplete)
    {
        // When the panel is destroyed or the prize is null, onComplete is never called, so no
        // popup follows.
        if(this == null) {return;}

        if (prize == null)
        {
            return;
        }

        ATSampleFlowHelper.ClaimPrize(prize.awardedPrizeId, (isSuccess) =>
        {
            if (isSuccess)
            {
                onComplete(prize);
            }
            else
            {
                // A failed claim passes the default value, which the caller's null check treats as
                // failure.
                onComplete(default(GetMatchDetailsResponse_AwardedPrize));
            }
        });
    }

    public void Hide()
    {
        SetActiveTournamentDetails(false);
    }


    /// <summary>
    /// Sets the tournamentDetails active.
    /// </summary>
    /// <param name="isActive">If set to <c>true</c> is active.</param>
    public void SetActiveTournamentDetails(bool isActive)
    {
        for (int i = 0; i < tournamentDetails.Length; i++)
        {
            tournamentDetails[i].gameObject.SetActive(isActive);
        }
    }

    public void BackToMainScreen()
    {
        StartCoroutine(WaitForAnimationEnd());
    }

    IEnumerator WaitForAnimationEnd()
    {
        // A fixed wait of 0.5 s after the exit trigger comes before the screen goes back.
        tournamentPanelAnimator.SetTrigger("TransitionOut");
        yield return new WaitForSeconds(0.5f);
        TournamentScreen.Instance.OnBackClick();
    }

    public void PlayTournament()
    {
        // Without a player name and a registration, the name panel opens instead. RegisterName
        // calls this again after a successful name assignment.
        if (Singleton<ATNetwork>.Instance.credential.PlayerName.HasValue() && Singleton<ATNetwork>.Instance.IsRegistered)
        {
            LoadingPanel.Instance.ShowLoading("ENTERING TOURNAMENT...");

            // Loading is shown before this check, so a repeat click still shows loading again but
            // starts nothing new.
            if (isPlayButtonClicked)
                return;

			isPlayButtonClicked = true;

			ValidateVersion(() =>
            {
                AnalyticsData.SendFirstMainMenuScreenDataAnalytics("Play_Online");
                // The session time is cast to int, so 12.0 seconds are sent as 12.
                AnalyticsData.SendMainMenuDataAnalytics("Play_Online", (int)sessionTime);

                TournamentManager.IsTournamentMode = true;

                AnalyticsData.SendPlayAnalytics(false, true, FriendBoosterType.None);

                LoadingPanel.Instance.ShowLoading("ENTERING TOURNAMENT...");

                TournamentManager.EnterTournament(() =>
                {
                    // Session analytics
                    Singleton<UserDataManager>.Instance.LifetimeSession++;

                    // The lifetime session is added only on the first record and only when the key
                    // is absent, so Dictionary.Add never sees a duplicate key.
                    if (TournamentManager.IsTournamentMode && TournamentManager.WillTournamentEndRecordData == 0 && !TournamentManager.tournamentGameEndDatas.ContainsKey("Lifetime_Session_Number"))
                    {
                        TournamentManager.tournamentGameEndDatas.Add("Lifetime_Session_Number", Singleton<UserDataManager>.Instance.LifetimeSession.ToString());
                    }

                    // The first-play event is logged once; after it, the flag is set to 1.
                    if (TournamentManager.WillTournamentGameRecordData == 0)
                    {
                        NAZARASDK.Analytics.TDLogEvent(ParameterName.First_Play_Tournament_Game.ToString(), TournamentManager.tournamentGameStartDatas);
                        TournamentManager.WillTournamentGameRecordData = 1;
                    }

                    TournamentScreen.Instance.Exit();
                    GameplayScreen.Load();
                }, true);
            });
        }
        else
        {
            Manager<EnterNamePanel>.Instance.PanelIn();
        }
    }

    //This is for playing tournament while Main Menu is shown
    public void PlayMatch()
    {
        // Uses the same name, registration and click guards as PlayTournament, but loads gameplay
        // directly without EnterTournament or the session analytics.
        MasterAudio.PlaySoundAndForget("ui_buttonclick");

        if (Singleton<ATNetwork>.Instance.credential.PlayerName.HasValue() && Singleton<ATNetwork>.Instance.IsRegistered)
        {
            LoadingPanel.Instance.ShowLoading("ENTERING TOURNAMENT...");

            if (isPlayButtonClicked)
                return;

            isPlayButtonClicked = true;

            ValidateVersion(() =>
            {
                AnalyticsData.SendFirstMainMenuScreenDataAnalytics("Play_Online");

                TournamentManager.IsTournamentMode = true;

                GameplayScreen.Load();
            });
        }
        else
        {
            Manager<EnterNamePanel>.Instance.PanelIn();
        }
    }

    /// <summary>
    /// Registers the name.
    /// </summary>
    public void RegisterName()
    {
        MasterAudio.PlaySoundAndForget("ui_buttonclick");

        // Validation runs on the raw input, and the trimmed text is what gets sent.
        if (IsValidName(Manager<EnterNamePanel>.Instance.enterNameInputField.text))
        {
            LoadingPanel.Instance.ShowLoading("VALIDATING TOURNAMENT NAME...");
            ATSampleFlowHelper.AssignPlayerName(Manager<EnterNamePanel>.Instance.enterNameInputField.text.Trim(), (newName) =>
             {
                 // A null name from the server means the name was rejected.
                 if (newName != null)
                 {
                     LoadingPanel.Instance.HideLoading();
                     Manager<EnterNamePanel>.Instance.PanelOut();

                     // Both popup callbacks call PlayTournament, so closing the popup either way
                     // enters the tournament.
                     Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("", "PLAY MORE TO TOP THE LEADERBOARD AND WIN COINS", "OK"), () =>
                         {
                             PlayTournament();
                         },
                          null, () =>
                          {
                              PlayTournament();
                          });
                 }
                 else
                 {
                     LoadingPanel.Instance.HideLoading();

                     Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("", "PLEASE ENTER VALID NAME", "OK"), null, null, null);
                 }
             });
        }
        else
        {
            Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("", "PLEASE ENTER VALID NAME", "OK"), null, null, null);
        }
    }

    /// <summary>
    /// Whether the name is valid. I.E. Not empty
    /// </summary>
    /// <returns><c>true</c>, if valid name was ised, <c>false</c> otherwise.</returns>
    /// <param name="name">Name.</param>
    private bool IsValidName(string name)
    {
        // The name is checked both as typed and after Trim, so padded input is judged by its
        // trimmed text.
        if (name.HasValue() && name.Trim().HasValue())
            return true;
        return false;
    }

    public void CloseEnterNamePanel()
    {
        MasterAudio.PlaySoundAndForget("ui_buttonclick");
        Manager<EnterNamePanel>.Instance.PanelOut();
    }

    /// <summary>
    /// Generates the prizes.
    /// </summary>
    /// <param name="prizeDetailPrefab">Prize detail prefab.</param>
    /// <param name="prizeScrollContent">Prize scroll content.</param>
    /// <param name="tournament">Tournament.</param>
    private void GeneratePrizes(GameObject prizeDetailPrefab, Transform prizeScrollContent, GetTournamentListResponse_Tournament tournament)
    {
        // The view is cleared before the null check, so a null tournament leaves only child 0 of
        // the content.
        ClearScrollView(prizeScrollContent, false);

        if (tournament == null)
        {
            return;
        }

        //Hide prize prefab since this prefab is collected only
        prizeDetailPrefab.SetActive(false);

        for (int i = 0; i < tournament.prizeBundles.Length; i++)
        {
            GetTournamentListResponse_PrizeBundle prizeBundle = tournament.prizeBundles[i];

            GetPrizeDetailsResponse prizeDetail = null;

            // Each pass overwrites prizeDetail, so the bundle's last prize id supplies the name.
            // With no ids it stays null, and the prize text is empty.
            for (int j = 0; j < prizeBundle.prizeIds.Length; j++)
            {
                prizeDetail = Singleton<ATPrizeDepot>.Instance.GetPrizeDetails(prizeBundle.prizeIds[j]);
            }

            GameObject prizeDetailGameObject = Instantiate(prizeDetailPrefab, prizeScrollContent);
            prizeDetailGameObject.SetActive(true);
            Text rankRewardText = prizeDetailGameObject.transform.GetChild(0).GetComponent<Text>();
            Text prizeNameText = prizeDetailGameObject.transform.GetChild(2).GetComponent<Text>();

            // Equal ranks show one ordinal. Ranks 4 to 10 show the two ordinals joined by " - ".
            rankRewardText.text = prizeBundle.rankFrom == prizeBundle.rankTo ? prizeBundle.rankFrom.ToOrdinal() : string.Format("{0} - {1}", prizeBundle.rankFrom.ToOrdinal(), prizeBundle.rankTo.ToOrdinal());
            prizeNameText.text = prizeDetail != null ? prizeDetail.title.GetAmount().ToString() : string.Empty;
        }
    }

    public void ValidateVersion(Action onComplete)
    {
        // On a false result, the same branch handles both no connection and an outdated build; the
        // internet check picks the message.
        Singleton<VersionChecker>.Instance.IsValidVersion(IsValidVersion =>
        {

            if (IsValidVersion)
                onComplete();
            else
            {
                // Clearing the flag lets the player try to enter again after a failed check.
                isPlayButtonClicked = false;

                LoadingPanel.Instance.HideLoading();

                if (!InternetChecker.HasInternet)
                {
                    Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("", "No internet connection.", "OK"), null, null, null);
                    return;
                }

                Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("", "You need to update this game to play further", "OK"),
                    () =>
                    {
                        Singleton<VersionChecker>.Instance.OpenDownloadPage();
                    }, null, null);
            }
        });
    }

    private void ClearScrollView(Transform scrollContent, bool includeFirstChildren = true)
    {
        // Destroy takes effect at the end of the frame, so childCount and the indices stay stable
        // during the loop.
        for (int i = 0; i < scrollContent.childCount; i++)
        {
            if (!includeFirstChildren && i == 0)
                continue;
            Destroy(scrollContent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Closes the leaderboard.
    /// </summary>
    public void CloseLeaderboard()
    {
        if (overlayWarningGameObject.activeInHierarchy)
        {
            overlayWarningGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the overlay warning.
    /// </summary>
    /// <param name="overlayText">Overlay text.</param>
    /// <param name="showLoadingImage">If set to <c>true</c> show loading image.</param>
    public virtual void ShowOverlayWarning(string overlayText, bool showLoadingImage = false)
    {
        overlayWarningGameObject.SetActive(true);
        // The first Text found under the overlay gets the message, in upper case.
        overlayWarningGameObject.transform.GetComponentInChildren<Text>().text = overlayText.ToUpper();
        overlayLoadingImage.SetActive(showLoadingImage);
    }

    /// <summary>
    /// Tracks the session time in steps of the interval
    /// </summary>
    private void Update()
    {
        // sessionTime rises by one interval per frame at most. At Time.time 3.2 with sessionTime
        // 3, it becomes 4, so it stays about one step ahead of elapsed seconds.
        if (Time.time >= sessionTime)
        {
            sessionTime += interval;
        }

    }
}
