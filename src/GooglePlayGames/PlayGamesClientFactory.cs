namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.OurUtils;
    using GooglePlayGames.Android;
    using GooglePlayGames.Native;
    using UnityEngine;

    internal class PlayGamesClientFactory
    {
        internal static IPlayGamesClient GetPlatformPlayGamesClient(PlayGamesClientConfiguration config)
        {
            if (Application.isEditor)
            {
                Logger.d("Creating IPlayGamesClient in editor, using DummyClient.");
                return new DummyClient();
            }
            else
            {
                #if (UNITY_ANDROID)
                Logger.d("Creating Android IPlayGamesClient Client");

                return new NativeClient(config, new AndroidClient());
                #else
                Logger.d("Android IPlayGamesClient not supported on this Unity platform, using DummyClient.");
                return new DummyClient();
                #endif
            }
        }
    }
}
