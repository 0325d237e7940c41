/*
 * Defines the responses for entering tournaments and matches, listing a player's matches and
 * reading one match in detail. A match list splits into developer matches with prize bundles and
 * player-generated matches with a creator name. Match details nest the player's score, awarded
 * prizes and the parent tournament's settings. Every epoch long has a DateTime property that
 * converts it through ATExtensions.FromTimestamp on each read.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

#region Responses
[Serializable]
public class EnterTournamentResponse : ATDefinition<EnterTournamentResponse>
{
	/// <summary>
	/// Has the same four fields as EnterMatchResponse below, so either type can parse a reply with
	/// these keys.
	/// </summary>
	public int attemptsRemaining;
	public string matchId;
	public string metadata;
	public string tournamentId;
}

[Serializable]
public class GetMatchListResponse : ATDefinition<GetMatchListResponse>
{
	/// <summary>
	/// The two arrays are independent; a JSON body may fill either, both or neither.
	/// </summary>
	public GetMatchListResponse_Match[] matches;
	public GetMatchListResponse_PlayerGeneratedMatch[] playerMatches;
}

[Serializable]
public class GetMatchListResponse_Match : ATDefinition<GetMatchListResponse_Match>
{
    /// <summary>
    /// The attempt and match counts are plain ints, and keys absent from the JSON read as 0.
    /// </summary>
    public int attemptsRemaining;
    public bool canEnter;
    public long dateEnd;
    public long dateStart;
    public string imageUrl;
    public string matchId;
    public int matchesPerPlayer;
    public int playerAttemptsPerMatch;
    public int playersPerMatch;
    public GetMatchListResponse_PrizeBundle[] prizeBundles;
    public string subtitle;
    public string title;
	public string tournamentId;
	public DateTime DateEnd { get { return ATExtensions.FromTimestamp(default(DateTime), this.dateEnd); } }
	public DateTime DateStart { get { return ATExtensions.FromTimestamp(default(DateTime), this.dateStart); } }
}


[Serializable]
public class GetMatchListResponse_PlayerGeneratedMatch : ATDefinition<GetMatchListResponse_PlayerGeneratedMatch>
{
    public int attemptsRemaining;
    public string creatorPlayerName;
    public long dateEnd;
    public long dateStart;
    public string imageUrl;
    public string matchId;
    public int playerAttemptsPerMatch;
    public int playersPerMatch;
    public string subtitle;
    public string title;
    public string tournamentId;

	public DateTime DateEnd { get { return ATExtensions.FromTimestamp(default(DateTime), this.dateEnd); } }
	public DateTime DateStart { get { return ATExtensions.FromTimestamp(default(DateTime), this.dateStart); } }
}

/// <summary>
/// Field for field the same as the tournament prize bundle types, but a separate class, so a change
/// to one doesn't reach the others.
/// </summary>
[Serializable]
public class GetMatchListResponse_PrizeBundle : ATDefinition<GetMatchListResponse_PrizeBundle>
{
    public string description;
    public string imageUrl;
    public string[] prizeIds;
    public int rankFrom;
    public int rankTo;
    public string title;
}

[Serializable]
public class GetMatchDetailsResponse : ATDefinition<GetMatchDetailsResponse>
{
    public int attemptsRemaining;
    public GetMatchDetailsResponse_AwardedPrize[] awardedPrizes;
    public bool canEnter;
    /// <summary>
    /// Scores are read as double although SubmitScoreRequest sends an int, so a submitted 42 reads
    /// back as 42.0.
    /// </summary>
    public double score;
    public long scoreDate;
    public double lastScore;
    public long lastScoreDate;
    public string matchId;
    public string playerName;
    /// <summary>
    /// JsonUtility fills this nested object from the matching JSON object, including its own
    /// prizeBundles array.
    /// </summary>
    public GetMatchDetailsResponse_TournamentDetails tournamentDetails;

    public DateTime ScoreDate { get { return ATExtensions.FromTimestamp(default(DateTime), this.scoreDate); } }
    public DateTime LastScoreDate { get { return ATExtensions.FromTimestamp(default(DateTime), this.lastScoreDate); } }
}


[Serializable]
public class GetMatchDetailsResponse_AwardedPrize : ATDefinition<GetMatchDetailsResponse_AwardedPrize>
{
    public string awardedPrizeId;
    /// <summary>
    /// Holds one of the ATConstants.PrizeStatus values; awardedPrizeId is the kind of id that the
    /// awardedPrizeIds arrays of the claim and fulfill requests carry.
    /// </summary>
    public string status;
    public string prizeTitle;
}

[Serializable]
public class GetMatchDetailsResponse_PrizeBundle : ATDefinition<GetMatchDetailsResponse_PrizeBundle>
{
    public string description;
    public string imageUrl;
    public string[] prizeIds;
    public int rankFrom;
    public int rankTo;
    public string title;
}

[Serializable]
public class GetMatchDetailsResponse_TournamentDetails : ATDefinition<GetMatchDetailsResponse_TournamentDetails>
{
    /// <summary>
    /// Matches by name the accessKey parameter that EnterTournamentRequestOptional.SetAccessKey
    /// sets.
    /// </summary>
    public string accessKey;
    public string creatorPlayerName;
    public string creatorExternalPlayerId;
    public long dateEnd;
    public long dateStart;
    public string description;
    public string imageUrl;
    public int playerAttemptsPerMatch;
    public int playersPerMatch;
    public GetMatchDetailsResponse_PrizeBundle[] prizeBundles;
    public string title;
    public string subtitle;
    public string tournamentId;

	public DateTime DateEnd { get { return ATExtensions.FromTimestamp(default(DateTime), this.dateEnd); } }
	public DateTime DateStart { get { return ATExtensions.FromTimestamp(default(DateTime), this.dateStart); } }
}

[Serializable]
public class EnterMatchResponse : ATDefinition<EnterMatchResponse>
{
	public int attemptsRemaining;
	public string matchId;
	public string metadata;
	public string tournamentId;
}
#endregion
