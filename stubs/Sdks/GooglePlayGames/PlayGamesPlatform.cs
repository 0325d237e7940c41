// Stand-in for the Google Play Games plugin's platform (GooglePlayGames.PlayGamesPlatform): Activate
// makes it the engine's Social platform; signing in succeeds as a local player; unlocking or
// progressing an achievement, reporting a score and showing the achievements or leaderboards are
// written to the log and answered with success while signed in (with failure otherwise, as the plugin does).
using System;
using System.Globalization;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;

        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        // The stand-in needs no settings; Instance makes the platform on first use.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void UnlockAchievement(string achievementID, Action<bool> callback)
        {
            Answer("unlock achievement " + achievementID, callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Answer("report progress " + progress.ToString(CultureInfo.InvariantCulture) + " of achievement " + achievementID, callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Answer("report score " + score + " to " + board, callback);
        }

        public void ShowAchievementsUI()
        {
            Answer("show achievements", null);
        }

        public void ShowLeaderboardUI()
        {
            Answer("show leaderboards", null);
        }

        private void Answer(string what, Action<bool> callback)
        {
            bool signedIn = user.authenticated;
            Debug.Log("GooglePlayGames: " + what + (signedIn ? string.Empty : " failed: not signed in"));
            if (callback != null)
            {
                callback(signedIn);
            }
        }
    }
}
