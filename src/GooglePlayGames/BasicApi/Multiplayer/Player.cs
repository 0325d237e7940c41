/*
 * Multiplayer participant profile built from name, id and avatar URL, only within this assembly.
 */
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Player : PlayGamesUserProfile
    {
        internal Player(string displayName, string playerId, string avatarUrl) : base(displayName, playerId, avatarUrl) { }
    }
}
