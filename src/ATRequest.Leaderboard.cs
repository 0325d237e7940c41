/*
 * Defines a match leaderboard response: the ranked list, the current player's own entry and the
 * neighbor entries, whose count GetLeaderboardRequestOptional.SetCurrentPlayerNeighbors sets.
 */
using System;

using UnityEngine.Networking;

#region Responses
[Serializable]
public class GetMatchLeaderboardResponse : ATDefinition<GetMatchLeaderboardResponse>
{
    public GetMatchLeaderboardResponse_LeaderboardItem currentPlayer;
    public GetMatchLeaderboardResponse_LeaderboardItem[] leaderboard;
    public GetMatchLeaderboardResponse_LeaderboardItem[] neighbors;
    /// <summary>
    /// Kept as an opaque string.
    /// </summary>
    public string next;
}

[Serializable]
public class GetMatchLeaderboardResponse_LeaderboardItem : ATDefinition<GetMatchLeaderboardResponse_LeaderboardItem>
{
    public string externalPlayerId;
    public string playerName;
    public double score;
    public bool isCurrentPlayer;
    public int rank;
}
#endregion
