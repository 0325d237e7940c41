/// <summary>
/// Chaining builder for the optional playerName parameter of authentication.
/// </summary>
public class AuthPlayerRequestOptional : ATOptional<AuthPlayerRequestOptional>
{
	#region PUBLIC
	public AuthPlayerRequestOptional SetPlayerName(string value)
	{
		stringParameters["playerName"] = value;
		return this;
	}
	#endregion
}
