/*
 * Defines the tournament list and detail responses that JsonUtility fills from server JSON. Each
 * tournament carries prize bundles that map a range of ranks to a set of prize ids. Each one also
 * exposes its epoch fields as DateTime values through ATExtensions.FromTimestamp.
 */
using System;

using UnityEngine;
using UnityEngine.Networking;

#region Responses
[Serializable]
public class GetTournamentListResponse_PrizeBundle : ATDefinition<GetTournamentListResponse_PrizeBundle>
{
	public string description;
	public string imageUrl;
	public string[] prizeIds;
	/// <summary>
	/// rankFrom and rankTo bound the ranks that receive this bundle's prizeIds.
	/// </summary>
	public int rankFrom;
	public int rankTo;
	public string title;
}

[Serializable]
public class GetTournamentListResponse_Tournament : ATDefinition<GetTournamentListResponse_Tournament>
{
    /// <summary>
    /// Fields missing from the JSON keep their defaults: zero for numbers and false for flags such
    /// as canEnter.
    /// </summary>
    public bool canEnter;
    // Epochs
    public long dateEnd;
    // Epochs
    public long dateStart;
    public string imageUrl;
    public int matchesPerPlayer;
    public int playerAttemptsPerMatch;
    public int playersPerMatch;
	public GetTournamentListResponse_PrizeBundle[] prizeBundles;
	public string title;
    public string subtitle;
    public string tournamentId;

    /// <summary>
    /// Computed on each read from the long field, calling the extension method statically with
    /// default(DateTime) as its first argument.
    /// </summary>
    public DateTime DateEnd { get { return ATExtensions.FromTimestamp(default(DateTime), this.dateEnd); } }
    public DateTime DateStart { get { return ATExtensions.FromTimestamp(default(DateTime), this.dateStart); } }
}

[Serializable]
public class GetDeveloperTournamentDetailsResponse : ATDefinition<GetDeveloperTournamentDetailsResponse>
{
    public bool canEnter;
    // Epochs
    public long dateEnd;
    // Epochs
    public long dateStart;
    public string description;
    public bool hasKey;
	public string imageUrl;
	public int matchesPerPlayer;
	public int playerAttemptsPerMatch;
	public int playersPerMatch;
    public GetTournamentListResponse_PrizeBundle[] prizeBundles;
    /// <summary>
    /// Holds one of the ATConstants.ScoreType values; winType below holds one of the
    /// ATConstants.WinType values.
    /// </summary>
    public string scoreType;
    public string subtitle;
    public string title;
    public string tournamentId;
	public string winType;

	public DateTime DateEnd { get { return ATExtensions.FromTimestamp(default(DateTime), this.dateEnd); } }
	public DateTime DateStart { get { return ATExtensions.FromTimestamp(default(DateTime), this.dateStart); } }
}

[Serializable]
public class GetDeveloperTournamentDetailsResponse_PrizeBundle : ATDefinition<GetDeveloperTournamentDetailsResponse_PrizeBundle>
{
	public string description;
	public string imageUrl;
	public string[] prizeIds;
	public int rankFrom;
	public int rankTo;
	public string title;
}

[Serializable]
public class GetDeveloperTournamentListResponse : ATDefinition<GetDeveloperTournamentListResponse>
{
	public GetTournamentListResponse_Tournament[] tournaments;
}
#endregion
