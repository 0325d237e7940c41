/// <summary>
/// Collects optional int parameters for a leaderboard request, the current player's neighbor count
/// and a limit, with chaining setters.
/// </summary>
public class GetLeaderboardRequestOptional : ATOptional<GetLeaderboardRequestOptional>
{
	#region PUBLIC
	public GetLeaderboardRequestOptional SetCurrentPlayerNeighbors(int value)
	{
		intParameters["currentPlayerNeighbors"] = value;
		return this;
	}

	public GetLeaderboardRequestOptional SetLimit(int value)
	{
		intParameters["limit"] = value;
		return this;
	}
	#endregion
}
