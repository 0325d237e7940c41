// Stand-in for the Google Play Games plugin's client configuration (GooglePlayGames.BasicApi): the
// game builds the default one; the stand-in platform needs no settings from it.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
