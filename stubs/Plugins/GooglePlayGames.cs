// Stands in for the Google Play Games plug-in: keeps its configuration and activation; sign-in is UnityEngine.Social's.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static BasicApi.PlayGamesClientConfiguration Configuration;
        public static bool DebugLogEnabled;
        public static bool Activated;

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { Configuration = configuration; }
        public static void Activate() { Activated = true; }
    }
}
