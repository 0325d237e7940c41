/*
 * Sends admin requests to the tournament service through one long-lived singleton. Each call
 * builds a URL from Server.URL plus a route and adds the admin game key and a JSON content type as
 * headers. It then passes the body to HTTPManager. The raw result string is parsed with FromJson
 * into the matching response type, and the caller's callback then receives it.
 */
using UnityEngine;
using System;

namespace ATAdmin {
    public class ATAdminNetwork : Singleton<ATAdminNetwork> {
        void Awake() {
            if(!Immortalize()) return;
        }

        public void AddTournament(AddTournamentRequest request, Action<AddTournamentResponse> response) {
            Singleton<HTTPManager>.Instance.PostRequest(
				ATAdminConstants.Server.URL + "/tournaments",
				new HeaderBuilder().GameKey(ATAdminConstants.Server.AdminApiKey).ContentType("application/json").header,
				request.ToJson(), result => response(ATDefinition<AddTournamentResponse>.FromJson(result))
			);
        }

        /// <summary>
        /// tournamentId is joined into the path as it stands, so an id of "abc" gives URL +
        /// "/tournaments/abc/series". The id must therefore be bare text with no slashes.
        /// </summary>
        public void AddTournamentSeries(string tournamentId, AddTournamentSeriesRequest request, Action<AddTournamentSeriesResponse> response) {
            Singleton<HTTPManager>.Instance.PostRequest(
				ATAdminConstants.Server.URL + "/tournaments/" + tournamentId + "/series",
				new HeaderBuilder().GameKey(ATAdminConstants.Server.AdminApiKey).ContentType("application/json").header,
				request.ToJson(), result => response(ATDefinition<AddTournamentSeriesResponse>.FromJson(result))
			);
        }

        /// <summary>
        /// The body is the fixed text "notnull", not JSON. The result string is dropped, so the
        /// callback carries no data and only marks that the request returned.
        /// </summary>
        public void CloseTournament(string tournamentId, Action response) {
            Singleton<HTTPManager>.Instance.PostRequest(
				ATAdminConstants.Server.URL + "/tournaments/" + tournamentId + "/close",
				new HeaderBuilder().GameKey(ATAdminConstants.Server.AdminApiKey).ContentType("application/json").header,
				"notnull", result => response()
			);
        }

        public void AddPrizeList(AddPrizeListRequest request, Action<AddPrizeListResponse> response) {
            Singleton<HTTPManager>.Instance.PostRequest(
				ATAdminConstants.Server.URL + "/prizes",
				new HeaderBuilder().GameKey(ATAdminConstants.Server.AdminApiKey).ContentType("application/json").header,
				request.ToJson(), result => response(ATDefinition<AddPrizeListResponse>.FromJson(result))
			);
        }

        /// <summary>
        /// This is a GET with an empty body, but it takes the same parse-then-callback path as the
        /// POST calls.
        /// </summary>
        public void GetPrizeList(Action<GetPrizeListResponse> response) {
            Singleton<HTTPManager>.Instance.GetRequest(
                ATAdminConstants.Server.URL + "/prizes",
                new HeaderBuilder().GameKey(ATAdminConstants.Server.AdminApiKey).ContentType("application/json").header,
                string.Empty, result => response(ATDefinition<GetPrizeListResponse>.FromJson(result))
            );
        }
    }
}
