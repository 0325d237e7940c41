/*
 * Drives the tournament screen once the network layer is ready. It shows a loading message and
 * waits until ATNetwork has a session id. It then looks up a live tournament and the upcoming ones
 * through ATSampleFlowHelper and shows them on the TournamentPanel screen. Results are cached in
 * ATSampleFlowHelper.liveTournament and TournamentManager.UpcomingTournaments, so a later Start
 * reuses them instead of fetching again. Callbacks can arrive after this object is destroyed,
 * which is why several methods check this == null first.
 */
using UI.Abstract;
using System;
using System.Collections;
using UnityEngine;

public class ATSampleFlow : MonoBehaviour
{
    private static bool hasRequestedAwardedPrizes;
    [SerializeField]
    private Sprite awardSprite;

    private IEnumerator Start()
    {
        Screen<TournamentPanel>.Instance.ShowOverlayWarning("LOADING TOURNAMENTS...", true);

        // Start is a coroutine so it can yield until a session id exists; if authentication never
        // succeeds, it keeps waiting.
        yield return new WaitUntil(() => ATNetwork.Instance.IsAuthenticated);

        if (ATSampleFlowHelper.liveTournament == null)
        {
            ATSampleFlowHelper.FindLiveTournament(tournament =>
            {
                if (tournament != null)
                {
                    // The live tournament is stored before upcoming tournaments are checked, so
                    // the no-tournament warning is suppressed from then on.
                    ShowTournamentIntroPopup();
                    ShowLiveTournament(tournament);
                    CheckAllUpcomingTournaments();
                }
                else
                {
                    CheckAllUpcomingTournaments();
                }
            });
        }
        else
        {
            ShowLiveTournament(ATSampleFlowHelper.liveTournament);
            CheckAllUpcomingTournaments();
        }
    }

    private void CheckAllUpcomingTournaments()
    {
        // The cache list is created on first use so the count check below cannot meet null.
        if (TournamentManager.UpcomingTournaments == null)
        {
            TournamentManager.UpcomingTournaments = new System.Collections.Generic.List<GetTournamentListResponse_Tournament>();
        }

        // Only an empty cache triggers a fetch; a filled cache is shown directly.
        if (TournamentManager.UpcomingTournaments.Count <= 0)
        {
            ATSampleFlowHelper.FindAllUpcomingTournament(tournaments =>
            {
                if (tournaments != null)
                {
                    if (tournaments.Count > 0)
                    {
                        TournamentManager.UpcomingTournaments = new System.Collections.Generic.List<GetTournamentListResponse_Tournament>(tournaments);

                        ShowAllUpcomingTournament(TournamentManager.UpcomingTournaments);
                    }
                    else if (ATSampleFlowHelper.liveTournament == null)
                    {
                        // The warning appears only when there is neither an upcoming tournament
                        // nor a live one, whether the reply was an empty list or null.
                        Screen<TournamentPanel>.Instance.ShowOverlayWarning("NO ONGOING OR UPCOMING TOURNAMENTS.", false);
                    }
                }
                else if (ATSampleFlowHelper.liveTournament == null)
                {
                    Screen<TournamentPanel>.Instance.ShowOverlayWarning("NO ONGOING OR UPCOMING TOURNAMENTS.", false);
                }
            });
        }
        else
        {
            ShowAllUpcomingTournament(TournamentManager.UpcomingTournaments);
        }
    }

    private void ShowTournamentIntroPopup()
    {
        // The PlayerPrefs flag limits the welcome popup to the first time it is shown and is set
        // right after showing it.
        if (PlayerPrefs.GetInt("TournamentPopup", 0) == 0)
        {
            Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("WELCOME!", "YOU CAN NOW PLAY THE ULTIMATE SUPER BHEEM TOURNAMENT!", "OK", null, false, "CANCEL"), () => { }, null, null, false, false);
            PlayerPrefs.SetInt("TournamentPopup", 1);
        }
    }

    private void TestRewardPopup()
    {
        Singleton<GenericPopupManager>.Instance.Show(new PopupMessage("CONGRATULATIONS", "YOU HAVE WON\n", "OK", awardSprite, false, "CANCEL"), () => { }, null, null, true, false);
    }

    private void ClaimPrize(GetMatchDetailsResponse_AwardedPrize prize, Action<GetMatchDetailsResponse_AwardedPrize> onComplete)
    {
        // Unity's overloaded == reports a destroyed MonoBehaviour as null, so callbacks that
        // arrive late stop here.
        if (this == null)
        {
            return;
        }

        if (prize == null)
        {
            return;
        }

        // onComplete receives the prize on success and null on failure; a null prize returns early
        // without calling onComplete.
        ATSampleFlowHelper.ClaimPrize(prize.awardedPrizeId, isSuccess =>
        {
            if (isSuccess)
            {
                onComplete.Invoke(prize);
            }
            else
            {
                onComplete.Invoke(null);
            }
        });
    }

    private void ShowUpcomingTournament(GetTournamentListResponse_Tournament tournament)
    {
        if (this == null)
        {
            return;
        }
        print("SHOW UPCOMING TOURNAMENT: " + tournament.ToJson());
        // The countdown text comes from ToTimeRemaining on the start date, in whole days, hours
        // and minutes.
        Screen<TournamentPanel>.Instance.ShowOverlayWarning(string.Format("Super Bheem will be back in... {0}", tournament.DateStart.ToTimeRemaining()), false);
    }

    private void ShowAllUpcomingTournament(System.Collections.Generic.List<GetTournamentListResponse_Tournament> tournaments)
    {
        if (this == null)
        {
            return;
        }
        for (var i = 0; i < tournaments.Count; i++)
        {
            var tournament = tournaments[i];
            print("SHOW UPCOMING TOURNAMENT(S): " + tournament.ToJson());
            // Skips drawing when no panel instance is available.
            if (Screen<TournamentPanel>.Instance)
            {
                Screen<TournamentPanel>.Instance.ShowTournamentList(tournament);
            }
        }
    }

    private void ShowMatch(GetMatchDetailsResponse match, bool hasEnteredMatch)
    {
        if (this == null)
        {
            return;
        }
        print("SHOW MATCH: " + match.ToJson());
    }

    private void ShowLiveTournament(GetTournamentListResponse_Tournament tournament)
    {

        Screen<TournamentPanel>.Instance.ShowTournamentList(tournament);

        // The stored tournament lets a later Start skip the fetch and keeps the no-tournament
        // warning from showing.
        ATSampleFlowHelper.liveTournament = tournament;
    }

    private void ShowLeaderboard(LeaderboardItemWithPrize[] leaderboards)
    {
        if (this == null)
        {
            return;
        }
        print(" SHOW LEADERBOARDS " + leaderboards);
        Screen<TournamentPanel>.Instance.ShowTournamentLeaderboard(leaderboards);
    }
}
