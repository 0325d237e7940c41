/*
 * Presents tournaments and matches in one panel with five modes: a create-tournament form, a
 * tournament list, tournament details, a match list and match details. Each Show method retitles
 * the panel, stores its onClose for the close button wired in Awake, shows the panel, destroys the
 * previous rows and builds fresh rows from the template. It wires a row button only when its
 * callback is supplied, and enter buttons only when canEnter is true. Actions that leave this view
 * hide the panel before calling back; prize, score and generate buttons keep it open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentListPanel : PanelManager<TournamentListPanel>
{
    public TournamentListPanelView view;
    /// <summary>
    /// Holds the rows built by the latest Show call; GetTournamentData reads only the first one.
    /// </summary>
    private List<TournamentListContent> tournamentListContents = new List<TournamentListContent>();

    //panel events
    private PanelEvent panelEvent = new PanelEvent();

    /// <summary>
    /// Close is wired once here and runs the onClose stored by whichever Show method ran last.
    /// </summary>
    private void Awake()
    {
        //contents
        view.tournamentListContent.gameObject.SetActive(false);

        //buttons
        AssignButton(view.closeButton, delegate {
            Hide();
            if (panelEvent.onClose != null)
                panelEvent.onClose();
        });
    }

    /// <summary>
    /// Returns null when no rows exist. Otherwise it reads the form from the first row, which is
    /// the only row ShowAddTournament builds, and combines it with the given bundles.
    /// </summary>
    public ATAdmin.AddTournamentRequest GetTournamentData(ATAdmin.AddTournament_PrizeBundle[] prizeBundles)
    {
        if(tournamentListContents.Count > 0)
        {
            TournamentListContent lc = tournamentListContents[0];
            return lc.GetTournamentRequestData(prizeBundles);
        }
        return null;
    }

    public void ShowAddTournament(ATAdmin.AddTournamentRequest tournament, Action<ATAdmin.AddTournamentRequest> onAddTournament = null, Action<ATAdmin.AddTournament_PrizeBundle[]> onPrizeBundle = null, Action<ATAdmin.AddTournament_PrizeBundle[]> onAddPrizeBundle = null, Action onGeneratePrizeBundle = null, Action onClose = null)
    {
        view.titleText.text = "CREATE TOURNAMENT";

        //set panel events
        panelEvent.onClose = onClose;

        Show();

        //clear
        tournamentListContents.DestroyAll();

        //set
        TournamentListContent lc = InstantiateContent<TournamentListContent>(view.tournamentListContent.gameObject);
        // The single form row is tracked so that GetTournamentData can read it later.
        tournamentListContents.Add(lc);
        lc.Load(tournament);
        if (onPrizeBundle != null)
        {
            AssignButton(lc.view.prizeBundleButton, delegate {
                // The closure reads tournament.prizeBundles when clicked, so the button sees it if
                // a caller replaces that field after this call. This button and the two below
                // leave the panel open.
                onPrizeBundle(tournament.prizeBundles);
            });
        }
        if (onAddPrizeBundle != null)
        {
            AssignButton(lc.view.addPrizeBundleButton, delegate {
                onAddPrizeBundle(tournament.prizeBundles);
            });
        }
        if (onGeneratePrizeBundle != null)
        {
            AssignButton(lc.view.generatePrizeBundleButton, delegate {
                onGeneratePrizeBundle();
            });
        }
        if (onAddTournament != null)
        {
            AssignButton(lc.view.addButton, delegate {
                Hide();
                // Form data is read at click time, while the bundles still come from the
                // tournament object passed in.
                onAddTournament(lc.GetTournamentRequestData(tournament.prizeBundles));
            });
        }
    }

    /// <summary>
    /// Each row passes the ids or bundles of its own tournament, because C# gives each foreach
    /// iteration a fresh tournamentData variable for the closures to capture.
    /// </summary>
    public void ShowTournamentList(GetTournamentListResponse_Tournament[] tournamentList, Action<string> onSelectTournament = null, Action<string> onEnterTournament = null, Action<string> onCloseTournament = null, Action<GetTournamentListResponse_PrizeBundle[]> onPrizeBundles = null, Action onClose = null)
    {
        view.titleText.text = "TOURNAMENT LIST";

        //set panel events
        panelEvent.onClose = onClose;

        Show();

        //clear
        tournamentListContents.DestroyAll();

        //for each
        foreach(var tournamentData in tournamentList)
        {
            TournamentListContent lc = InstantiateContent<TournamentListContent>(view.tournamentListContent.gameObject);
            tournamentListContents.Add(lc);
            lc.Load(tournamentData);
            if (onSelectTournament != null)
            {
                AssignButton(lc.view.selectButton, delegate {
                    Hide();
                    onSelectTournament(tournamentData.tournamentId);
                });
            }
            // Enter is wired only when this entry's canEnter is true and a callback is given.
            if (tournamentData.canEnter && onEnterTournament != null)
            {
                AssignButton(lc.view.enterButton, delegate {
                    Hide();
                    onEnterTournament(tournamentData.tournamentId);
                });
            }
            if(onPrizeBundles != null)
            {
                AssignButton(lc.view.prizeBundleButton, delegate {
                    // Viewing prize bundles is the one list action here that does not hide the
                    // panel.
                    onPrizeBundles(tournamentData.prizeBundles);
                });
            }
            if (onCloseTournament != null)
            {
                AssignButton(lc.view.closeButton, delegate {
                    Hide();
                    onCloseTournament(tournamentData.tournamentId);
                });
            }
        }
    }

    /// <summary>
    /// Shows one tournament as a single row with enter and close actions; as in the list, enter
    /// depends on canEnter.
    /// </summary>
    public void ShowTournamentDetails(GetDeveloperTournamentDetailsResponse tournament, Action<string> onEnterTournament = null, Action<string> onCloseTournament = null, Action onClose = null)
    {
        view.titleText.text = "TOURNAMENT DETAILS";

        //set panel events
        panelEvent.onClose = onClose;

        Show();

        //clear
        tournamentListContents.DestroyAll();

        TournamentListContent lc = InstantiateContent<TournamentListContent>(view.tournamentListContent.gameObject);
        tournamentListContents.Add(lc);
        lc.Load(tournament);
        if (tournament.canEnter && onEnterTournament != null)
        {
            AssignButton(lc.view.enterButton, delegate {
                Hide();
                onEnterTournament(tournament.tournamentId);
            });
        }
        if (onCloseTournament != null)
        {
            AssignButton(lc.view.closeButton, delegate {
                Hide();
                onCloseTournament(tournament.tournamentId);
            });
        }
    }

    /// <summary>
    /// Select and enter hide the panel and pass the match id; submit score leaves the panel open.
    /// </summary>
    public void ShowMatchList(GetMatchListResponse_Match[] matchList, Action<string> onSelect = null, Action<string> onEnter = null, Action<string> onSubmitScore = null, Action onPrizeBundle = null, Action onClose = null)
    {
        view.titleText.text = "MATCH LIST";

        //set panel events
        panelEvent.onClose = onClose;

        Show();

        //clear
        tournamentListContents.DestroyAll();

        //for each
        foreach (var matchData in matchList)
        {
            TournamentListContent lc = InstantiateContent<TournamentListContent>(view.tournamentListContent.gameObject);
            tournamentListContents.Add(lc);
            lc.Load(matchData);
            if (onSelect != null)
            {
                AssignButton(lc.view.selectButton, delegate {
                    Hide();
                    onSelect(matchData.matchId);
                });
            }
            if (matchData.canEnter && onEnter != null)
            {
                AssignButton(lc.view.enterButton, delegate {
                    Hide();
                    onEnter(matchData.matchId);
                });
            }
            if (onSubmitScore != null)
            {
                AssignButton(lc.view.scoreButton, delegate {
                    onSubmitScore(matchData.matchId);
                });
            }
        }
    }

    public void ShowMatchDetails(GetMatchDetailsResponse match, Action<string> onEnter = null, Action<string> onSubmitScore = null, Action<GetMatchDetailsResponse> onLeaderboards = null, Action<GetMatchDetailsResponse> onAwardedPrizes = null, Action onClose = null)
    {
        view.titleText.text = "MATCH DETAILS";

        //set panel events
        panelEvent.onClose = onClose;

        Show();

        //clear
        tournamentListContents.DestroyAll();

        TournamentListContent lc = InstantiateContent<TournamentListContent>(view.tournamentListContent.gameObject);
        tournamentListContents.Add(lc);
        lc.Load(match);
        if (match.canEnter && onEnter != null)
        {
            AssignButton(lc.view.enterButton, delegate {
                Hide();
                onEnter(match.matchId);
            });
        }
        // Awarded prizes are offered only when the match has a non-null, non-empty awardedPrizes
        // array and a callback exists.
        if(match.awardedPrizes != null && match.awardedPrizes.Length > 0 && onAwardedPrizes != null)
        {
            AssignButton(lc.view.prizeAwardedButton, delegate {
                onAwardedPrizes(match);
            });
        }
        if (onSubmitScore != null)
        {
            AssignButton(lc.view.scoreButton, delegate {
                onSubmitScore(match.matchId);
            });
        }
        if (onLeaderboards != null)
        {
            // Leaderboards hides this panel and passes the whole match, unlike enter and score,
            // which pass only the id.
            AssignButton(lc.view.leaderboardButton, delegate {
                Hide();
                onLeaderboards(match);
            });
        }
    }

    [Serializable]
    public class TournamentListPanelView
    {
        public Text titleText;
        public TournamentListContent tournamentListContent;
        
        public Button closeButton;
    }
}
