/*
 * Holds static tournament state and enters a live tournament match. The state is the upcoming
 * list, the mode flag, integer flags backed by PlayerPrefs and the start and end data
 * dictionaries. Entering a match runs as a chain of asynchronous ATSampleFlowHelper callbacks.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


public class TournamentManager {

	public static System.Collections.Generic.List<GetTournamentListResponse_Tournament> UpcomingTournaments {get; set;}

	public static bool IsTournamentMode;
	//TOURNAMENT START AND END DATA
	public static int IsTournamentFirstTime {
		get {
			return PlayerPrefs.GetInt("IsTournamentFirstTime", 0);
		}
		set {
			PlayerPrefs.SetInt("IsTournamentFirstTime", value);
		}
	}

	public static int WillTournamentGameRecordData {
		get {
			return PlayerPrefs.GetInt("WillTournamentGameRecordData", 0);
		}
		set {
			PlayerPrefs.SetInt("WillTournamentGameRecordData", value);
		}
	}

	public static int WillTournamentEndRecordData {
		get {
			return PlayerPrefs.GetInt("WillTournamentEndRecordData", 0);
		}
		set {
			PlayerPrefs.SetInt("WillTournamentEndRecordData", value);
		}
	}

	public static Dictionary<string, string> tournamentGameStartDatas = new Dictionary<string, string>();
	public static Dictionary<string, string> tournamentGameEndDatas = new Dictionary<string, string>();

	/// <summary>
	/// If a live match is already entered, onEnteredMatch runs at once. If one exists but is not
	/// entered, the code enters it. On the first failure it clears the helper cache and reruns the
	/// whole flow once with willForceEnter false. With no live match, it looks for an enterable
	/// tournament and enters that. Every failure path hides the loading panel instead of calling
	/// onEnteredMatch.
	/// </summary>
	public static void EnterTournament(Action onEnteredMatch, bool willForceEnter = true) {
		ATSampleFlowHelper.FindLiveMatch((liveMatch, hasEnteredMatch) => {
			if(liveMatch != null) {
				if(hasEnteredMatch) {
					onEnteredMatch();
					return;
				} else {
					ATSampleFlowHelper.EnterMatch((emr) => {
						if(emr != null)	{
							onEnteredMatch();
							return;
						}
						if(willForceEnter) {
							ATSampleFlowHelper.ClearCache();					
							EnterTournament(onEnteredMatch, false);
						} else {
							UI.Abstract.Screen<LoadingPanel>.Instance.HideLoading();
							Debug.Log("FAILED TO ENTER MATCH");
						}
					});
				}
			} else {
				ATSampleFlowHelper.FindEnterableTournament((tournament) => {
					if(tournament != null) {
						ATSampleFlowHelper.EnterTournament((etr) => {
							if(etr != null) {
								onEnteredMatch();
							} else {
								 UI.Abstract.Screen<LoadingPanel>.Instance.HideLoading();
							}
						});
					} else {
						 UI.Abstract.Screen<LoadingPanel>.Instance.HideLoading();
					}
				});
			}
		});	
	}	
}
