// Stand-in for the engine's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms). The default
// platform is a local one whose user signs in successfully and whose Show*UI and ReportScore calls only
// log; a sign-in SDK replaces it through Social.Active.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Social forwards each call to Active, a Local platform made on first use until a caller sets
    /// another; Reset drops it so the next use makes a fresh Local.
    /// </summary>
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
        void ReportScore(long score, string board, Action<bool> callback);
    }

    public class Local : ISocialPlatform
    {
        readonly LocalUser user = new LocalUser();
        public ILocalUser localUser { get { return user; } }
        public void ShowAchievementsUI() { Debug.Log("Social (local): ShowAchievementsUI"); }
        public void ShowLeaderboardUI() { Debug.Log("Social (local): ShowLeaderboardUI"); }
        public void ReportScore(long score, string board, Action<bool> callback) { Debug.Log("Social (local): ReportScore " + score + " to " + board); if (callback != null) callback(user.authenticated); }
    }

    public class LocalUser : ILocalUser
    {
        bool signedIn;
        public string userName { get { return signedIn ? "Local User" : string.Empty; } }
        public string id { get { return signedIn ? "local-user" : string.Empty; } }
        public bool authenticated { get { return signedIn; } }
        public void Authenticate(Action<bool> callback) { signedIn = true; if (callback != null) callback(true); }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform active;
        public static ISocialPlatform Active { get { return active ?? (active = new Local()); } set { active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        internal static void Reset() { active = null; }
    }
}
