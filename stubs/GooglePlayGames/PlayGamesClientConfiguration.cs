// Stand-in for Google Play Games (namespace GooglePlayGames.BasicApi): the client configuration and its
// builder. The game builds the default configuration; it holds no settings.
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
