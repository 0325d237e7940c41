/*
 * Serializable request and response shapes for the admin calls. Each derives from ATDefinition<T>,
 * so ATAdminNetwork can turn it to and from JSON. The tournament request and response share their
 * fields through the self-referencing generic AddTournament<T>. Prize bundles tie a rank range to
 * a list of prize ids. Default factories and chaining helpers give the admin panels starting
 * values to edit before they are sent.
 */
using System;
using UnityEngine;

namespace ATAdmin {
	#region Post.AddPrizeList
	[Serializable] public class AddPrizeListRequest : ATDefinition<AddPrizeListRequest> {
		public AddPrizeListRequest_Prize[] prizes;

		public AddPrizeListRequest(AddPrizeListRequest_Prize[] prizes) {
			this.prizes = prizes;
		}
	}

	[Serializable] public class AddPrizeListRequest_Prize : ATDefinition<AddPrizeListRequest_Prize> {
		public string description;
		public string title;
		public string prizeInfo;

		public AddPrizeListRequest_Prize(string title, string description, string prizeInfo, string imageUrl = "") {
			this.title = title;
			this.description = description;
			this.prizeInfo = prizeInfo;
		}
	}

	[Serializable] public class AddPrizeListResponse : ATDefinition<AddPrizeListResponse> {
		public AddPrizeListResponse_Prize[] addedPrizes;
		public AddPrizeListResponse_Prize[] failedPrizes;
	}
	[Serializable] public class AddPrizeListResponse_Prize : ATDefinition<AddPrizeListResponse_Prize> {
		public string description;
		public string prizeId;
		public string title;
		public string prizeInfo;
		public string prizeInfoType;
	}
	#endregion

	#region Post.AddTournament
    [Serializable] public class AddTournamentRequest : AddTournament<AddTournamentRequest> {
        public bool generateAccessKey;

		public AddTournamentRequest(
			string title, string description,
			long dateStart, long dateEnd,
			AddTournament_PrizeBundle[] prizeBundles,
			int matchesMax, int matchesPerPlayer, int playersPerMatch, int playerAttemptsPerMatch
		) {
			this.title = title;
			this.description = description;
			this.dateStart = dateStart;
			this.dateEnd = dateEnd;
			this.prizeBundles = prizeBundles;
			this.matchesMax = matchesMax;
			this.matchesPerPlayer = matchesPerPlayer;
			this.playersPerMatch = playersPerMatch;
			this.playerAttemptsPerMatch = playerAttemptsPerMatch;
		}

		/// <summary>
		/// Builds a tournament that starts now and lasts one week: the end is the start plus
		/// 604,800,000, which is seven days in milliseconds. The trailing numbers map in
		/// constructor order to matchesMax 1, matchesPerPlayer 1, playersPerMatch 10,000,000 and
		/// playerAttemptsPerMatch 10,000. The prize bundle array is empty.
		/// </summary>
		public static AddTournamentRequest Default() {
			return new AddTournamentRequest(
				"Tournament Title",
				"Tournament Description",
				DateTime.Now.ToTimestamp(), DateTime.Now.ToTimestamp() + (long)new TimeSpan(7, 0, 0, 0).TotalMilliseconds,
				new AddTournament_PrizeBundle[] { },
				1, 1, 1000 * 1000 * 10, 1000 * 10
			);
		}
    }

    [Serializable] public class AddTournamentResponse : AddTournament<AddTournamentResponse> {
		public string accessKey;
	}

	/// <summary>
	/// The constraint T : AddTournament&lt;T&gt; lets the inherited ATDefinition&lt;T&gt; helpers
	/// work on the concrete request or response type while both share these fields. scoreType,
	/// subtitle and winType start with values, so they go out non-null unless the code reassigns
	/// them.
	/// </summary>
	[Serializable] public class AddTournament<T> : ATDefinition<T> where T : AddTournament<T> {
		public long dateEnd;
		public long dateStart;
		public string description;
		public string[][] entryRequirements;
		public string[][] visibilityRequirements;
		public int matchesMax;
		public int matchesPerPlayer;
		public int playerAttemptsPerMatch;
		public int playersPerMatch;
		public AddTournament_PrizeBundle[] prizeBundles;
		public string title;
        public string scoreType = "CUMULATIVE";
        public string subtitle = " ";
        public string winType = "HIGHEST";
	}

    [Serializable] public class AddTournament_PrizeBundle : ATDefinition<AddTournament_PrizeBundle> {
		public string description = " ";
		public string[] prizeIds;
		public int rankFrom;
		public int rankTo;
        public string title;

		public AddTournament_PrizeBundle(string title, string description, int rankFrom, int rankTo, string[] prizeIds) {
			this.title = title;
			this.description = description;
			this.rankFrom = rankFrom;
			this.rankTo = rankTo;
			this.prizeIds = prizeIds;
		}

		/// <summary>
		/// Covers ranks 1 to 3 with a single fixed prize id. It is the same id that AssignPrize
		/// picks for 100.
		/// </summary>
		public static AddTournament_PrizeBundle Default() {
			return new AddTournament_PrizeBundle(
				"PrizeBundle Title",
				"PrizeBundle Description",
				1, 3,
				new string[] { "5e812954-d00e-4c48-b1cc-b5895540aa79" }
			);
		}

		/// <summary>
		/// Returns this so calls can chain, for example Default().AssignRank(4,
		/// 10).AssignPrize(500) in one expression.
		/// </summary>
		public AddTournament_PrizeBundle AssignRank(int fromRank, int toRank) {
			rankFrom = fromRank; rankTo = toRank;
			return this;
		}

		/// <summary>
		/// Replaces prizeIds with a new one-element array chosen by the value, so AssignPrize(750)
		/// leaves exactly one id. A value not listed only logs an error and keeps the existing
		/// prizeIds, and the bundle is still returned so a chain does not break.
		/// </summary>
		public AddTournament_PrizeBundle AssignPrize(int prize) {
			switch(prize) {
				case 2000: prizeIds = new string[] { "c7e54a4f-4e15-4da3-8659-b1fbeb8e8194" }; break;
				case 1500: prizeIds = new string[] { "ddc6d0e7-c89d-4185-8888-9ba6915d4985" }; break;
				case 1000: prizeIds = new string[] { "6aa7b58e-e127-4712-953b-eb097ad195a7" }; break;
				case 750: prizeIds = new string[] { "d52a7b8f-cc04-4bb3-84e1-f444194b4343" }; break;
                case 700: prizeIds = new string[] { "9c8059db-cb8e-4881-9afb-d09a68257042" }; break;
                case 530: prizeIds = new string[] { "4510fe3c-999e-4177-ac81-229422bb79fb" }; break;
                case 500: prizeIds = new string[] { "19b189c9-95a6-4770-bba0-189909b1ec12" }; break;
                case 400: prizeIds = new string[] { "33c56c9a-af56-4143-accf-c87a4eaa03bc" }; break;
                case 350: prizeIds = new string[] { "e4251b88-f028-499d-a4f4-f7f61c02a295" }; break;
				case 250: prizeIds = new string[] { "8a162140-a139-421b-858c-0de6653c9ae8" }; break;
				case 200: prizeIds = new string[] { "976b7bc0-60e6-4553-b83c-a6dd0d6de417" }; break;
				case 100: prizeIds = new string[] { "5e812954-d00e-4c48-b1cc-b5895540aa79" }; break;
                case 50: prizeIds = new string[] { "8a365049-cf31-4be6-8682-a24223ae21c7" }; break;
                case 30: prizeIds = new string[] { "36fe47ce-88e7-44a9-99a1-f758abd02fe6" }; break;
				default: Debug.LogError("MISSING PRIZE ID FOR " + prize); break;
			}
			return this;
		}
    }
	#endregion

	#region Post.AddTournamentSeries
	/// <summary>
	/// All four fields are sent exactly as set, with no defaults, so any field left unset is sent
	/// as zero.
	/// </summary>
	[Serializable] public class AddTournamentSeriesRequest : ATDefinition<AddTournamentSeriesRequest> {
        public long cadence;
        public long duration;
        public long endTime;
        public long startTime;
    }

	/// <summary>
	/// ATAdminNetwork hands this to the AddTournamentSeries callback after parsing the result.
	/// </summary>
	[Serializable] public class AddTournamentSeriesResponse : ATDefinition<AddTournamentSeriesResponse> {
        public string seriesId;
        public string[] tournamentIds;
    }
	#endregion

	#region Get.PrizeList
	[Serializable] public class GetPrizeListResponse : ATDefinition<GetPrizeListResponse> {
		public GetPrizeListResponse_Prize[] prizes;
	}
	[Serializable] public class GetPrizeListResponse_Prize : ATDefinition<GetPrizeListResponse_Prize> {
		public string description;
		public string prizeId;
		public string title;
		public string prizeInfoType;
	}
	#endregion
}
