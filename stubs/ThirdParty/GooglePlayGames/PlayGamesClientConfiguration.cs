// Stand-in for Google Play Games plugin (third-party Unity asset, namespace GooglePlayGames.BasicApi):
// the client configuration and its builder. There is no service to configure.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
