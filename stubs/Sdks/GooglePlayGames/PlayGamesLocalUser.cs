// Stand-in for the Google Play Games plugin's local user (GooglePlayGames.PlayGamesLocalUser): there is
// no Google account on the stand-in device, so signing in always succeeds as a local player. The
// signed-in state lives in a hidden engine object, like the plugin's own runner object, so it ends
// when the engine is reset (a restarted game signs in again).
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
    {
        private SignedInSession session;

        internal PlayGamesLocalUser()
            : base("Local Player", "local", string.Empty)
        {
        }

        public bool authenticated
        {
            get { return session != null; }
        }

        public void Authenticate(Action<bool> callback)
        {
            if (session == null)
            {
                GameObject gameObject = new GameObject("PlayGames Session");
                UnityEngine.Object.DontDestroyOnLoad(gameObject);
                session = gameObject.AddComponent<SignedInSession>();
                Debug.Log("GooglePlayGames: signed in as local player");
            }
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    // Marks the signed-in state for as long as the engine keeps it.
    internal class SignedInSession : MonoBehaviour
    {
    }
}
