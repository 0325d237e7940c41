/*
 * Defines the JSON bodies for player registration and authentication. JsonUtility writes each
 * public field under its own name, so renaming a field changes the key the server sees.
 */
using System;

using UnityEngine;
using UnityEngine.Networking;

#region Responses

[Serializable]
public class RegisterPlayerRequest : ATDefinition<RegisterPlayerRequest>
{
    public string advertisingId;
    public string encryptedPayload;

    public RegisterPlayerRequest(string advertisingId, string encryptedPayload)
    {
        this.advertisingId = advertisingId;
        this.encryptedPayload = encryptedPayload;
    }
}

[Serializable]
public class RegisterPlayerResponse : ATDefinition<RegisterPlayerResponse>
{
    public string encryptedPlayerToken;
    public string externalPlayerId;
}

[Serializable]
public class AuthPlayerRequest : ATDefinition<AuthPlayerRequest>
{
    public string advertisingId;
    public string encryptedPayload;
    /// <summary>
    /// These defaults are serialized with every AuthPlayerRequest unless the caller overwrites the
    /// fields.
    /// </summary>
    public string appBuildType = "development";
    public string deviceOSType = "Android";

    public AuthPlayerRequest(string advertisingId, string encryptedPayload)
    {
        this.advertisingId = advertisingId;
        this.encryptedPayload = encryptedPayload;
    }
}

[Serializable]
public class AuthPlayerResponse : ATDefinition<AuthPlayerResponse>
{
    public string sessionApiKey;
    /// <summary>
    /// Kept as the raw string the server sends; nothing here parses it into a date.
    /// </summary>
    public string sessionExpirationDate;
    public string sessionId;
}
#endregion
