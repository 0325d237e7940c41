// Stand-in for the Google Play Games plugin's player profile (GooglePlayGames.PlayGamesUserProfile):
// a display name and a player id. The constructor is protected internal so that the
// game's in-tree GooglePlayGames.BasicApi.Multiplayer.Player (in the Game assembly) can derive from it.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesUserProfile : IUserProfile
    {
        protected internal PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
        {
            userName = displayName;
            id = playerId;
        }

        public string userName { get; private set; }
        public string id { get; private set; }
    }
}
