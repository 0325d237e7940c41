/*
 * Collects optional parameters for entering tournaments and matches, and for listing and reading
 * matches. The two Enter builders keep playerAttributes as a nested string map seeded at
 * construction. The list and detail builders keep it as one plain string beside their other string
 * and int parameters.
 */
using System.Collections.Generic;

public class EnterTournamentRequestOptional : ATOptional<EnterTournamentRequestOptional>
{
	#region PUBLIC
	public EnterTournamentRequestOptional()
	{
        // Seeding guarantees that the playerAttributes map exists, with at least the entry json =
        // notnull, before any caller adds to it.
        this.SetPlayerAttributes("json", "notnull");
	}

    public EnterTournamentRequestOptional SetAccessKey(string value)
    {
        stringParameters["accessKey"] = value;
        return this;
    }

    public EnterTournamentRequestOptional SetPlayerAttributes(string key, string value)
    {
        // Creates the inner Dictionary on first use; the check keeps Add from being called for a
        // key already present.
        if (!string2Parameters.ContainsKey("playerAttributes"))
        {
            string2Parameters.Add("playerAttributes", new Dictionary<string, string>());
        }

        // A repeated key replaces the earlier value. For example, SetPlayerAttributes("level",
        // "5") then ("level", "6") leaves level = 6 beside json = notnull, and passing "json"
        // replaces the seed.
        string2Parameters["playerAttributes"][key] = value;
        return this;
    }
    #endregion
}

public class GetMatchListRequestOptional : ATOptional<GetMatchListRequestOptional>
{
	#region PUBLIC
	public GetMatchListRequestOptional SetMatchType(string value)
	{
        stringParameters["matchType"] = value;
		return this;
	}

	public GetMatchListRequestOptional SetFilterBy(string value)
	{
		stringParameters["filterBy"] = value;
		return this;
	}

	public GetMatchListRequestOptional SetLimit(int value)
	{
		intParameters["limit"] = value;
		return this;
	}

	public GetMatchListRequestOptional SetPeriod(string value)
	{
		stringParameters["period"] = value;
		return this;
	}

	public GetMatchListRequestOptional SetPlayerAttributes(string value)
	{
		stringParameters["playerAttributes"] = value;
		return this;
	}
	#endregion
}

public class GetMatchDetailsRequestOptional : ATOptional<GetMatchDetailsRequestOptional>
{
	#region PUBLIC
	public GetMatchDetailsRequestOptional SetPlayerAttributes(string value)
	{
		stringParameters["playerAttributes"] = value;
		return this;
	}
	#endregion
}

public class EnterMatchRequestOptional : ATOptional<EnterMatchRequestOptional>
{
    #region PUBLIC
    public EnterMatchRequestOptional()
    {
        this.SetPlayerAttributes("json", "notnull");
    }

    public EnterMatchRequestOptional SetPlayerAttributes(string key, string value)
    {
        if (!string2Parameters.ContainsKey("playerAttributes"))
        {
            string2Parameters.Add("playerAttributes", new Dictionary<string, string>());
        }

        string2Parameters["playerAttributes"][key] = value;
        return this;
    }
    #endregion
}
