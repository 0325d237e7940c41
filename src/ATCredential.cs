/*
 * Keeps a player's credentials. The advertising id, encrypted token request and player name
 * persist in PlayerPrefs across launches, and their getters return an empty string when unset. The
 * key pair, encrypted client key request and session id live only in the instance.
 */
using UnityEngine;

public class ATCredential
{
    public KeyPair      keyPair;
    
    public string encryptedClientKeyRequest = string.Empty;
    public string sessionId = string.Empty;

    public const string GamePublicKey ="YOUR_GAME_PUBLIC_KEY";

    public string AdvertisingId {
        get
        {
            return PlayerPrefs.GetString("AT_AdvertisingId", string.Empty);
        }

        set
        {
            PlayerPrefs.SetString("AT_AdvertisingId", value);
        }
    }

    public string EncryptedTokenRequest
    {
        get
        {
            return PlayerPrefs.GetString("AT_EncryptedTokenRequest", string.Empty);
        }

        set
        {
            PlayerPrefs.SetString("AT_EncryptedTokenRequest", value);
        }
    }
    
    public string PlayerName
    {
        get
        {
            return PlayerPrefs.GetString("AT_PlayerName", string.Empty);
        }

        set
        {
            PlayerPrefs.SetString("AT_PlayerName", value);
        }
    }

    /// <summary>
    /// Static and limited to the three PlayerPrefs entries; the AT_PublicKey and AT_PrivateKey
    /// entries written by KeyPair, and any instance's fields, stay as they are.
    /// </summary>
    public static void Clear()
    {
        PlayerPrefs.DeleteKey("AT_EncryptedTokenRequest");
        PlayerPrefs.DeleteKey("AT_AdvertisingId");
        PlayerPrefs.DeleteKey("AT_PlayerName");
    }
}
