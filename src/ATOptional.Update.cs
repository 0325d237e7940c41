/// <summary>
/// Collects optional string parameters for updating a player, a push notification token and a new
/// name, with chaining setters.
/// </summary>
public class UpdatePlayerRequestOptional : ATOptional<UpdatePlayerRequestOptional>
{
	public UpdatePlayerRequestOptional SetDevicePushNotificationToken(string value)
	{
		stringParameters["devicePushNotificationToken"] = value;
		return this;
	}

	public UpdatePlayerRequestOptional SetPlayerName(string value)
	{
		stringParameters["playerName"] = value;
		return this;
	}
}
