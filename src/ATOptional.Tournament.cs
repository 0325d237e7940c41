/// <summary>
/// Collects optional query parameters for listing developer tournaments, keeping the strings and
/// the int limit in separate maps; every setter returns this for chaining.
/// </summary>
public class GetDeveloperTournamentListRequestOptional : ATOptional<GetDeveloperTournamentListRequestOptional>
{
	#region PUBLIC
	/// <summary>
	/// Takes values such as those in ATConstants.TournamentFilter; SetPeriod takes
	/// ATConstants.Period values.
	/// </summary>
	public GetDeveloperTournamentListRequestOptional SetFilterBy(string value)
	{
		stringParameters["filterBy"] = value;
		return this;
	}

	public GetDeveloperTournamentListRequestOptional SetLimit(int value)
	{
		intParameters["limit"] = value;
		return this;
	}

	public GetDeveloperTournamentListRequestOptional SetPeriod(string value)
	{
		stringParameters["period"] = value;
		return this;
	}

	public GetDeveloperTournamentListRequestOptional SetPlayerAttributes(string value)
	{
		stringParameters["playerAttributes"] = value;
		return this;
	}
	#endregion
}

public class GetDeveloperTournamentDetailsRequestOptional : ATOptional<GetDeveloperTournamentDetailsRequestOptional>
{
	#region PUBLIC
	/// <summary>
	/// Unlike the Enter builders, this keeps playerAttributes as one plain string rather than a
	/// key-value map.
	/// </summary>
	public GetDeveloperTournamentDetailsRequestOptional SetPlayerAttributes(string value)
	{
		stringParameters["playerAttributes"] = value;
		return this;
	}
	#endregion
}
