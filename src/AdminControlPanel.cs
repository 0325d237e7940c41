/*
 * Runs an in-game admin console that drives the tournament, match, prize and leaderboard services
 * through buttons wired up in Awake. Most actions call UpdateStatus(false, ...) to hide every
 * button and show progress, then UpdateStatus(true, ...) in the network callback to bring them
 * back, so only one request runs from the panel at a time. Start and the user-switching actions
 * wait in a coroutine until ATNetwork reports authentication, then Test loads the prize list and
 * re-enables the panel. Tournament creation passes one AddTournamentRequest back and forth between
 * TournamentListPanel and PrizeListPanel through callbacks, refreshing it from the tournament
 * panel at each hop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ATAdmin;

public class AdminControlPanel : PanelManager<AdminControlPanel>
{
	/// <summary>
	/// Inspector-assigned references; the Space attributes only group the buttons visually in the
	/// Inspector.
	/// </summary>
	[Serializable]
	public class AdminControlPanelView
	{
		public Text statusText;
		[Space(16)]
		public Button unregisterButton;
		public Button newUserButton;
		public Button renameButton;
		[Space(16)]
		public Button autoPlayButton;
		public Button populateLeaderboardButton;
		[Space(16)]
		public Button prizeListButton;
		public Button addPrizeButton;
		[Space(16)]
		public Button matchListButton;
		public Button liveTournamentListButton;
		public Button upcomingTournamentListButton;
		public Button addTournamentButton;
	}

	public AdminControlPanelView view;

	void Awake()
	{
		// Buttons stay hidden until Start's authentication wait finishes and Test calls
		// UpdateStatus(true, ...).
		EnableButtons (false);

		// Assignment replaces any earlier handler. The error body is parsed as ATErrorMessage
		// JSON, and when it has no message the raw error string is shown instead.
		Singleton<HTTPManager>.Instance.onError = (er) => {
			ATErrorMessage ATerror = JsonUtility.FromJson<ATErrorMessage>(er);
			string text = ATerror != null && ATerror.message.HasValue() ? ATerror.message : er;

			Singleton<InputPopupPanel>.Instance.Show(text, null);
		};

		// Hides every button and clears the status, then shows only newUserButton again, so
		// creating a new user is the only action left after unregistering.
		view.unregisterButton.onClick.AddListener (() => {
			UpdateStatus(false, string.Empty);

			Singleton<ATNetwork>.Instance.ClearCredential();
			view.newUserButton.gameObject.SetActive(true);
		});

		// Clearing the credential before Initialize makes authentication start a fresh user; Test
		// then reloads prizes, sets the name label and re-enables the panel.
		view.newUserButton.onClick.AddListener (() => {
			view.renameButton.GetComponentInChildren<Text>().text = "NAME?";

			UpdateStatus(false, "AUTHENTICATING...");
			
			Singleton<ATNetwork>.Instance.ClearCredential();
			Singleton<ATNetwork>.Instance.Initialize();
			WaitForAuthentication(Test);
		});

		// Label is read once from the stored credential at Awake; later changes come from the
		// rename callback and Test.
		string loadingPlayerName = Singleton<ATNetwork>.Instance.credential.PlayerName;
		view.renameButton.GetComponentInChildren<Text>().text = loadingPlayerName.HasValue() ? loadingPlayerName : "NAME?";
		view.renameButton.onClick.AddListener (() => {
			string playerName = Singleton<ATNetwork>.Instance.credential.PlayerName;

			// Empty input is ignored, so the buttons are never hidden and nothing is sent.
			Singleton<InputPopupPanel>.Instance.Show("NAME", playerName, "Enter Name...", (newName) => {
				if (newName.HasValue())
				{
					UpdateStatus(false, "UPDATING NAME...");

					// The local credential and label change only inside the success callback,
					// after the server accepted the new name.
					Singleton<ATNetwork>.Instance.UpdatePlayer(new UpdatePlayerRequestOptional().SetPlayerName(newName), (result) => {
						UpdateStatus(true, "UPDATE NAME COMPLETED");
						Singleton<ATNetwork>.Instance.credential.PlayerName = newName;
						view.renameButton.GetComponentInChildren<Text>().text = newName;
					});
				}
			});
		});

		view.prizeListButton.onClick.AddListener (() => {
			LoadPrizeList();
		});

		view.addPrizeButton.onClick.AddListener (() => {
			// Opens the prize editor on a blank prize; the confirmed prize is sent as a
			// one-element AddPrizeListRequest.
			Singleton<PrizeListPanel>.Instance.Load(new AddPrizeListRequest_Prize(string.Empty, string.Empty, string.Empty, string.Empty), (prize) => {
				UpdateStatus(false, "CREATING PRIZE...");

				Singleton<ATAdminNetwork>.Instance.AddPrizeList(new AddPrizeListRequest(new[] { prize }), (apr) => {
					// When the response lists an added prize, the first one's details are
					// requested before reloading the list; either branch re-enables the buttons
					// and reloads.
					if (apr != null && apr.addedPrizes != null && apr.addedPrizes.Length > 0)
					{
						Singleton<ATPrizeDepot>.Instance.RequestCachedPrizeDetails(apr.addedPrizes[0].prizeId, (pdr) => {
							UpdateStatus(true, "CREATING PRIZE COMPLETED");
							LoadPrizeList();
						});
					}
					else
					{
						UpdateStatus(true, "CREATING PRIZE ENDED");
						LoadPrizeList();
					}
				});
			});
		});

		view.addTournamentButton.onClick.AddListener (() => {
			// New tournaments start from the default request plus the bundles GeneratePrizeBundles
			// builds for its default of 2000 players.
			AddTournamentRequest newTournament = AddTournamentRequest.Default();

			AddTournament_PrizeBundle[] prizeBundles = GeneratePrizeBundles();
			ShowAddTournament(newTournament, prizeBundles);
		});

		view.matchListButton.onClick.AddListener (() => {
			UpdateStatus(false, "LOADING MATCHES...");

			// Filter strings "all", "live" and "upcoming" select the list; a null response only
			// re-enables the buttons.
			Singleton<ATNetwork>.Instance.GetMatchList(new GetMatchListRequestOptional().SetFilterBy("all"), (ml) => {
				UpdateStatus(true, "LOADING MATCHES COMPLETED");

				if (ml != null)
				{ OnMatchListLoaded(ml); }
			});
		});

		view.liveTournamentListButton.onClick.AddListener (() => {
			UpdateStatus(false, "LOADING LIVE TOURNAMENTS...");
			
			Singleton<ATNetwork>.Instance.GetTournamentList(new GetDeveloperTournamentListRequestOptional().SetFilterBy("live"), (tl) => {
				UpdateStatus(true, "LOADING LIVE TOURNAMENTS COMPLETED");

				if (tl != null)
				{ OnTournamentListLoaded(tl); }
			});
		});

		view.upcomingTournamentListButton.onClick.AddListener (() => {
			UpdateStatus(false, "LOADING UPCOMING TOURNAMENTS...");
			
			Singleton<ATNetwork>.Instance.GetTournamentList(new GetDeveloperTournamentListRequestOptional().SetFilterBy("upcoming"), (tl) => {
				UpdateStatus(true, "LOADING UPCOMING TOURNAMENTS COMPLETED");
				
				if (tl != null)
				{ OnTournamentListLoaded(tl); }
			});
		});
		
		view.autoPlayButton.onClick.AddListener (() => {
			// Random default score from 100 to 999, since the int overload of Random.Range
			// excludes its maximum.
			int randomScore = UnityEngine.Random.Range(100, 1000);

			Singleton<InputPopupPanel>.Instance.Show("SCORE", randomScore, (newScore) => {
				UpdateStatus(false, "FINDING MATCH...");
				
				// FindLiveMatch reports a match and whether the player has entered it; an
				// unentered match is entered first so the score can be submitted.
				ATSampleFlowHelper.FindLiveMatch((mdr, hasEntered) => {
					if (mdr != null)
					{
						UpdateStatus(false, string.Format("({1}) SUBMITTING SCORE ({0})...", newScore, mdr.tournamentDetails.title));
						
						if (hasEntered)
						{
							Singleton<ATNetwork>.Instance.SubmitScore(mdr.matchId, new SubmitScoreRequest(newScore), (ssr) => {
								UpdateStatus(true, "SUBMIT SCORE ENDED");
							});
						}
						else
						{
							Singleton<ATNetwork>.Instance.EnterMatch(mdr.matchId, null, (emr) => {
								Singleton<ATNetwork>.Instance.SubmitScore(mdr.matchId, new SubmitScoreRequest(newScore), (ssr) => {
									UpdateStatus(true, "SUBMIT SCORE ENDED");
								});
							});
						}
					}
					else
					{
						UpdateStatus(true, "NO MATCH FOUND");
					}
				});
			});
		});
		
		view.populateLeaderboardButton.onClick.AddListener (() => {
			// Saved because PopulateLeaderboards replaces the credential with a new user per
			// score; the completion callback restores these two values and re-authenticates as the
			// original player.
			string token = Singleton<ATNetwork>.Instance.credential.EncryptedTokenRequest;
			string pName = Singleton<ATNetwork>.Instance.credential.PlayerName;

			Singleton<InputPopupPanel>.Instance.Show("POPULATE LEADERBOARDS WITH NEW USERS", 10, (count) => {
				UpdateStatus(false, string.Format("POPULATING {0} LEADERBOARDS", count));

				PopulateLeaderboards(count,
				                     () => {
										UpdateStatus(false, string.Format("POPULATE {0} LEADERBOARDS COMPLETED", count));
										Singleton<ATNetwork>.Instance.ClearCredential();
										Singleton<ATNetwork>.Instance.credential.EncryptedTokenRequest = token;
										Singleton<ATNetwork>.Instance.credential.PlayerName = pName;
										Singleton<ATNetwork>.Instance.Initialize();
										WaitForAuthentication(Test);
				                     });
			});
		});
	}

	/// <summary>
	/// Recursively creates count throwaway users: each step clears the credential, re-initializes,
	/// waits for authentication, submits a random score from 10 to 99 to a live match and recurses
	/// with count - 1. For count 3 that gives three users and three scores before onComplete. If no
	/// live match is found it stops at once and calls onComplete.
	/// </summary>
	void PopulateLeaderboards(int count, Action onComplete)
	{
		// Base case; a count of zero or less completes immediately, so the caller still restores
		// the original credential.
		if (count <= 0) { onComplete(); return; }
		
		UpdateStatus(false, string.Format("({0}) SUBMITTING LEADERBOARDS...", count));

		view.renameButton.GetComponentInChildren<Text>().text = "NAME?";

		Singleton<ATNetwork>.Instance.ClearCredential();
		Singleton<ATNetwork>.Instance.Initialize();
		WaitForAuthentication(() => {
			int score = UnityEngine.Random.Range(10, 100);
			
			ATSampleFlowHelper.FindLiveMatch((mdr, hasEntered) => {
				if (mdr != null)
				{
					if (hasEntered)
					{
						Singleton<ATNetwork>.Instance.SubmitScore(mdr.matchId, new SubmitScoreRequest(score), (ssr) => {
							// The SubmitScore result is not checked, so a failed submit still
							// moves on to the next user.
							PopulateLeaderboards(--count, onComplete);
						});
					}
					else
					{
						Singleton<ATNetwork>.Instance.EnterMatch(mdr.matchId, null, (emr) => {
							Singleton<ATNetwork>.Instance.SubmitScore(mdr.matchId, new SubmitScoreRequest(score), (ssr) => {
								PopulateLeaderboards(--count, onComplete);
							});
						});
					}
				}
				else { onComplete(); }
			});
		});
	}

	// ADD TOURNAMENT //

	struct PrizeRangeData
	{
		/// <summary>
		/// reward is the prize amount for a tier; percent is the fraction of playerCount that gives
		/// the tier's last rank.
		/// </summary>
		public int reward;
		public float percent;
	}

	/// <summary>
	/// Opens the tournament editor with four callbacks: submit, edit the bundle list, add one
	/// bundle, and regenerate bundles from a player count. Each editing callback stores the bundles
	/// into newTournament first so they survive the trip through PrizeListPanel.
	/// </summary>
	void ShowAddTournament(AddTournamentRequest newTournament, AddTournament_PrizeBundle[] prizeBundles)
	{
		newTournament.prizeBundles = prizeBundles;
		Singleton<TournamentListPanel>.Instance.ShowAddTournament(newTournament, (atr) => {
			UpdateStatus(false, "CREATING TOURNAMENT...");

			Singleton<ATAdminNetwork>.Instance.AddTournament(atr, (r) => {
				UpdateStatus(true, "CREATING TOURNAMENT ENDED");
			});
		},
		(pbs) => {
			newTournament.prizeBundles = pbs;
			LoadPrizeBundles(newTournament);
		},
		(pbs) => {
			newTournament.prizeBundles = pbs;
			LoadPrizeBundle(newTournament, AddTournament_PrizeBundle.Default());
		},
		() => {
			Singleton<InputPopupPanel>.Instance.Show("NUMBER OF PLAYERS?", 2000,
				(playerCount) => {
					newTournament.prizeBundles = GeneratePrizeBundles(playerCount);
					LoadPrizeBundles(newTournament);
				});
		},
		null);
	}

	/// <summary>
	/// Rank 1 gets 1000, then each tier runs from the previous tier's last rank + 1 to
	/// round(playerCount * percent). For 2000 players: 2-20 get 500, 21-80 get 350, 81-200 get 200,
	/// 201-500 get 100, 501-1000 get 50 and 1001-2000 get 30.
	/// </summary>
	AddTournament_PrizeBundle[] GeneratePrizeBundles(int playerCount = 2000)
	{
		AddTournament_PrizeBundle[] prizeBundles = new AddTournament_PrizeBundle[0];
		
		int from = 1;
		int to = 1;
		
		// Add returns a new array, so the result must be assigned back.
		prizeBundles = prizeBundles.Add(AddTournament_PrizeBundle.Default().AssignPrize(1000).AssignRank(from, to));
		
		List<PrizeRangeData> ranges = new List<PrizeRangeData>();
		ranges.Add(new PrizeRangeData() { reward = 500, percent = 0.01f });
		ranges.Add(new PrizeRangeData() { reward = 350, percent = 0.04f });
		ranges.Add(new PrizeRangeData() { reward = 200, percent = 0.10f });
		ranges.Add(new PrizeRangeData() { reward = 100, percent = 0.25f });
		ranges.Add(new PrizeRangeData() { reward = 50, percent = 0.50f });
		ranges.Add(new PrizeRangeData() { reward = 30, percent = 1f });
		
		for (int i=0, l=ranges.Count; i < l; i++)
		{
			from = to + 1;
			// Mathf.RoundToInt rounds an exact .5 to the even integer.
			to = Mathf.RoundToInt(playerCount * ranges[i].percent);
			
			prizeBundles = prizeBundles.Add(AddTournament_PrizeBundle.Default().AssignPrize(ranges[i].reward).AssignRank(from, to));
		}

		return prizeBundles;
	}
	
	/// <summary>
	/// Edits a single bundle. Confirming appends it to the tournament's bundles and reopens the
	/// tournament editor. Choosing a prize opens the prize picker and then re-enters this method
	/// with the chosen prize id or, on cancel, with the bundle unchanged.
	/// </summary>
	void LoadPrizeBundle(AddTournamentRequest newTournament, AddTournament_PrizeBundle prizeBundle)
	{
		Singleton<PrizeListPanel>.Instance.Load(prizeBundle, (npb) => {
			// newTournament is replaced by the request TournamentListPanel returns for these
			// bundles before the editor is reopened.
			newTournament = Singleton<TournamentListPanel>.Instance.GetTournamentData(newTournament.prizeBundles);
			ShowAddTournament(newTournament, newTournament.prizeBundles.Add(npb));
		}, (pbi) => {
			// The bundle is re-read from the prize panel's first entry so edits made in the panel
			// are kept across the prize picker.
			prizeBundle = Singleton<PrizeListPanel>.Instance.GetPrizeBundles()[0];
			
			Singleton<PrizeListPanel>.Instance.Load(Singleton<ATPrizeDepot>.Instance.GetPrizes(), (prize) => {
				newTournament = Singleton<TournamentListPanel>.Instance.GetTournamentData(newTournament.prizeBundles);
				// A picked prize replaces the bundle's prize ids with that single id.
				prizeBundle.prizeIds = new string[] { prize.prizeId };
				LoadPrizeBundle(newTournament, prizeBundle);
			}, () => {
				newTournament = Singleton<TournamentListPanel>.Instance.GetTournamentData(newTournament.prizeBundles);
				LoadPrizeBundle(newTournament, prizeBundle);
			});
		});
	}
	
	/// <summary>
	/// Shows every bundle of the request. Confirming reopens the editor with the returned bundles,
	/// and changing a prize goes to OnChangePrize with the bundle index. The last callback re-reads
	/// the bundles from the panel before reopening.
	/// </summary>
	void LoadPrizeBundles(AddTournamentRequest newTournament)
	{
		Singleton<PrizeListPanel>.Instance.Load(newTournament.prizeBundles, (npbs) => {
			newTournament = Singleton<TournamentListPanel>.Instance.GetTournamentData(npbs);
			ShowAddTournament(newTournament, npbs);
		}, null, (pbi) => {
			OnChangePrize(newTournament, pbi);
		}, () => {
			AddTournament_PrizeBundle[] npbs = Singleton<PrizeListPanel>.Instance.GetPrizeBundles();
			newTournament = Singleton<TournamentListPanel>.Instance.GetTournamentData(npbs);
			ShowAddTournament(newTournament, newTournament.prizeBundles);
		});
	}
	
	/// <summary>
	/// The bundles are read from the panel before the prize picker replaces its contents; pbi must
	/// index into that array.
	/// </summary>
	void OnChangePrize(AddTournamentRequest newTournament, int pbi)
	{
		AddTournament_PrizeBundle[] npbs = Singleton<PrizeListPanel>.Instance.GetPrizeBundles();
		
		Singleton<PrizeListPanel>.Instance.Load(Singleton<ATPrizeDepot>.Instance.GetPrizes(), (prize) => {
			newTournament = Singleton<TournamentListPanel>.Instance.GetTournamentData(npbs);
			
			// Only bundle pbi changes, and its prize list becomes exactly the one picked id.
			npbs[pbi].prizeIds = new string[] { prize.prizeId };

			LoadPrizeBundles(newTournament);
		}, () => {
			newTournament = Singleton<TournamentListPanel>.Instance.GetTournamentData(npbs);
			LoadPrizeBundles(newTournament);
		});
	}

	void LoadPrizeList()
	{
		UpdateStatus(false, "LOADING PRIZES...");

		RequestPrizeList((plr) => {
			UpdateStatus(true, "LOADING PRIZES COMPLETED");

			if (plr != null)
			{ Singleton<PrizeListPanel>.Instance.Load(plr.prizes, null); }
		});
	}

	/// <summary>
	/// Passes the prize list itself, not the details, to onComplete, and only after
	/// LoadPrizesDetails has heard back for every distinct prize; a null list is passed through as
	/// null.
	/// </summary>
	void RequestPrizeList(Action<GetPrizeListResponse> onComplete = null)
	{
		Singleton<ATAdminNetwork>.Instance.GetPrizeList((pl) => {
			if (pl != null) { LoadPrizesDetails(pl, (prizes) => { onComplete(pl); }); }
			else { onComplete(null); }
		});
	}

	// LEADERBOARD //
	void OnRequestLeaderboard(GetMatchDetailsResponse match)
	{
		UpdateStatus(false, "LOADING LEADERBOARDS...");

		// A positive lastScoreDate marks the player as having played. In that case the 50 entries
		// around the player are shown; otherwise the top 50.
		bool hasPlayed = match.lastScoreDate > 0;
		
		GetLeaderboardRequestOptional request = new GetLeaderboardRequestOptional().SetLimit(50);
		
		if (hasPlayed) { request.SetCurrentPlayerNeighbors(50); }
		
		Singleton<ATNetwork>.Instance.GetLeaderboard(match.matchId, request, (mlr) => {
			UpdateStatus(true, "LOADING LEADERBOARDS COMPLETED");

			if (mlr != null)
			{
				Singleton<PlayerListPanel>.Instance.ShowLeaderboards(hasPlayed ? mlr.neighbors : mlr.leaderboard);
			}
		}, false);
	}

	// MATCH //
	void OnMatchListLoaded(GetMatchListResponse ml)
	{
		Singleton<TournamentListPanel>.Instance.ShowMatchList(ml.matches, OnRequestMatchDetails, OnEnterMatch, OnSubmitScore);
	}
	
	void OnTournamentListLoaded(GetDeveloperTournamentListResponse tl)
	{
		// The last callback shows a tournament's prize bundles in the prize panel.
		Singleton<TournamentListPanel>.Instance.ShowTournamentList(tl.tournaments, OnRequestTournamentDetails, OnEnterTournament, OnCloseTournament, (prizeBundles) => {
			Singleton<PrizeListPanel>.Instance.Load(prizeBundles, null);
		});
	}
	
	void OnRequestTournamentDetails(string tournamentId)
	{
		UpdateStatus(false, "LOADING TOURNAMENT DETAILS...");
		
		Singleton<ATNetwork>.Instance.GetTournamentDetails(tournamentId, null, (tdr) => {
			if (tdr != null)
			{ OnTournamentDetailsLoaded(tdr); }
			else
			{ UpdateStatus(true, "LOADING TOURNAMENT DETAILS FAILED"); }
		});
	}
	
	void OnEnterTournament(string tournamentId)
	{
		UpdateStatus(false, "ENTERING TOURNAMENT...");
		
		Singleton<ATNetwork>.Instance.EnterTournament(tournamentId, null, (etr) => {
			if (etr != null)
			{ OnEnterTournamentCompleted(etr); }
			else
			{ UpdateStatus(true, "ENTER TOURNAMENT FAILED"); }
		});
	}
	
	void OnCloseTournament(string tournamentId)
	{
		UpdateStatus(false, "CLOSING TOURNAMENT...");

		// Buttons are hidden before the popup opens, so both confirm and cancel re-enable them.
		Singleton<InputPopupPanel>.Instance.Show("END TOURNAMENT?",
		                                         () => {
													Singleton<ATAdminNetwork>.Instance.CloseTournament(tournamentId, () => {
														UpdateStatus(true, "CLOSING TOURNAMENT ENDED");
													});
												},
		                                         () => {
													UpdateStatus(true, "CLOSING TOURNAMENT ENDED");
												});
	}

	void OnTournamentDetailsLoaded(GetDeveloperTournamentDetailsResponse tdr)
	{
		UpdateStatus(true, "LOADING TOURNAMENT DETAILS COMPLETED");

		Singleton<TournamentListPanel>.Instance.ShowTournamentDetails(tdr, OnEnterTournament, OnCloseTournament, null);
	}
	
	void OnEnterTournamentCompleted(EnterTournamentResponse etr)
	{
		UpdateStatus(true, "ENTER TOURNAMENT COMPLETED");
		
		if (etr != null)
		{ OnRequestMatchDetails(etr.matchId); }
	}

	void OnRequestMatchDetails(string matchId)
	{
		UpdateStatus(false, "LOADING MATCH DETAILS...");
		
		Singleton<ATNetwork>.Instance.GetMatchDetails(matchId, null, (mdr) => {
			if (mdr != null)
			{ OnMatchDetailsLoaded(mdr); }
			else
			{ UpdateStatus(true, "LOAD MATCH DETAILS FAILED"); }
		});
	}
	
	void OnMatchDetailsLoaded(GetMatchDetailsResponse mdr)
	{
		UpdateStatus(true, "LOADING MATCH DETAILS COMPLETED");

		// The prize callback lists the match's awarded prizes. Picking one hides both panels,
		// claims that single awardedPrizeId and reloads the match details to show the new state.
		Singleton<TournamentListPanel>.Instance.ShowMatchDetails(mdr, OnEnterMatch, OnSubmitScore, OnRequestLeaderboard,
		                  	(mat) => {
								Singleton<PrizeListPanel>.Instance.Load(mdr.awardedPrizes, (prize) => {
									Singleton<PrizeListPanel>.Instance.Hide();
									Singleton<TournamentListPanel>.Instance.Hide();

									UpdateStatus(false, prize.prizeTitle + " CLAIMING PRIZE... ");

									Singleton<ATNetwork>.Instance.ClaimPrizes(new ClaimPrizeListRequest(new[] { prize.awardedPrizeId }), (cpr) => {
										UpdateStatus(true, "CLAIMING PRIZE ENDED");
										OnRequestMatchDetails(mdr.matchId);
									});
								});
							},
		                  	null);
	}
	
	void OnEnterMatch(string matchId)
	{
		UpdateStatus(false, "ENTERING MATCH...");
		
		Singleton<ATNetwork>.Instance.EnterMatch(matchId, null, (emr) => {
			if (emr != null)
			{
				UpdateStatus(true, "ENTER MATCH COMPLETED");
				OnRequestMatchDetails(matchId);
			}
			else
			{ UpdateStatus(true, "ENTER MATCH FAILED"); }
		});
	}
	
	void OnSubmitScore(string matchId)
	{
		// Default score is 0. Success or failure, the match details are reloaded afterwards.
		Singleton<InputPopupPanel>.Instance.Show("SCORE", 0, (score) => {
			Singleton<TournamentListPanel>.Instance.Hide();
			
			UpdateStatus(false, "SUBMITTING SCORE...");
			
			Singleton<ATNetwork>.Instance.SubmitScore(matchId, new SubmitScoreRequest(score), (ssr) => {
				if (ssr != null)
				{ UpdateStatus(true, "SUBMIT SCORE COMPLETED"); }
				else
				{ UpdateStatus(true, "SUBMIT SCORE FAILED"); }
				
				OnRequestMatchDetails(matchId);
			});
		});
	}

	/// <summary>
	/// Deduplicates prize ids, then sends one details request per distinct id. Because the counter
	/// counts every callback, null ones too, onComplete fires once all have replied. Ids with a
	/// null reply are left out of the dictionary. For ids [a, a, b] two requests are made and
	/// onComplete runs after the second reply.
	/// </summary>
	public static void LoadPrizesDetails(GetPrizeListResponse prizeList, Action<Dictionary<string, GetPrizeDetailsResponse>> onComplete)
	{
		Dictionary<string, GetPrizeDetailsResponse> prizesCollection = new Dictionary<string, GetPrizeDetailsResponse>();

		GetPrizeListResponse_Prize[] prizes = prizeList.prizes;
		
		List<string> ids = new List<string>();
		
		for (int i=0, l=prizes.Length; i < l; i++)
		{
			// List.Contains makes deduplication quadratic in the number of prizes.
			if (!ids.Contains(prizes[i].prizeId))
			{ ids.Add(prizes[i].prizeId); }
		}
		
		int prizeTotalCount = ids.Count;
		int prizeDetailsCollected = 0;

		// Without this early return an empty list would never call onComplete, since no callback
		// would arrive to bump the counter.
		if (prizeTotalCount == 0)
		{ onComplete(prizesCollection); return; }

		for (int i=0, l=ids.Count; i < l; i++)
		{
			// Declared inside the loop so each callback captures its own id rather than the shared
			// loop index.
			string prizeId = ids[i];
			
			Singleton<ATPrizeDepot>.Instance.RequestCachedPrizeDetails(prizeId, (pdr) => {
				if (pdr != null)
				{ prizesCollection[prizeId] = pdr; }

				prizeDetailsCollected++;
				
				if (prizeDetailsCollected >= prizeTotalCount)
				{ onComplete(prizesCollection); }
			});
		}
	}

	// ALL SET UP HERE // 
	void Start()
	{
		// Runs after Awake has hidden the buttons; Test re-enables them once authenticated.
		UpdateStatus(false, "AUTHENTICATING...");
		WaitForAuthentication(Test);
	}

	void WaitForAuthentication(Action onComplete)
	{ StartCoroutine(WaitingForAuthentication(onComplete)); }

	/// <summary>
	/// WaitUntil checks IsAuthenticated once per frame with no timeout, so onComplete waits as long
	/// as authentication does.
	/// </summary>
	IEnumerator WaitingForAuthentication(Action onComplete)
	{
		yield return new WaitUntil (() => Singleton<ATNetwork>.Instance.IsAuthenticated);
		onComplete();
	}

	/// <summary>
	/// After authentication, loads the prize list and its details, then shows the player name and
	/// re-enables the panel.
	/// </summary>
	void Test()
	{
		RequestPrizeList((plr) => {
			view.renameButton.GetComponentInChildren<Text>().text = Singleton<ATNetwork>.Instance.credential.PlayerName;

			UpdateStatus(true, "AUTHENTICATION COMPLETED");
		});
	}

	/// <summary>
	/// Pass false when a request starts and true when it ends, so the button state shows whether a
	/// request is in progress.
	/// </summary>
	void UpdateStatus(bool willEnableButtons, string text)
	{
		EnableButtons(willEnableButtons);
		view.statusText.text = text;
	}

	/// <summary>
	/// Recolors child images only when showing; all eleven action buttons are toggled together.
	/// </summary>
	public void EnableButtons(bool willEnable)
	{
		if (willEnable)
		{ this.RecolorAllChildImages(); }

		view.unregisterButton.gameObject.SetActive(willEnable);
		view.newUserButton.gameObject.SetActive(willEnable);
		view.renameButton.gameObject.SetActive(willEnable);
		view.autoPlayButton.gameObject.SetActive(willEnable);
		view.populateLeaderboardButton.gameObject.SetActive(willEnable);
		view.prizeListButton.gameObject.SetActive(willEnable);
		view.addPrizeButton.gameObject.SetActive(willEnable);
		view.matchListButton.gameObject.SetActive(willEnable);
		view.liveTournamentListButton.gameObject.SetActive(willEnable);
		view.upcomingTournamentListButton.gameObject.SetActive(willEnable);
		view.addTournamentButton.gameObject.SetActive(willEnable);
	}
}
