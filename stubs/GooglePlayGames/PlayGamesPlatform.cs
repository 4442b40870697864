// Stand-in for the Google Play Games plug-in (sign-in service), used because the real one cannot run here.
// The platform behind Social once activated; its client comes from the project's PlayGamesClientFactory.
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;

        public static PlayGamesPlatform Instance { get; private set; }

        private readonly PlayGamesClientConfiguration configuration;
        private readonly LocalUser user;
        private IPlayGamesClient client;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            this.configuration = configuration;
            user = new LocalUser(this);
        }

        // The first instance is kept for the whole run, as the sign-in is.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (Instance != null)
            {
                Logger.d("PlayGamesPlatform already initialized.");
                return;
            }
            Instance = new PlayGamesPlatform(configuration);
        }

        public static void Activate()
        {
            Logger.d("Activating PlayGamesPlatform.");
            // If InitializeInstance has not run, this sets Social.Active to null, whereas the
            // plug-in's Instance creates a platform with the default configuration on first use.
            Social.Active = Instance;
        }

        // Asked of the factory on first use.
        private IPlayGamesClient Client
        {
            get { return client ?? (client = PlayGamesClientFactory.GetPlatformPlayGamesClient(configuration)); }
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void SignOut()
        {
            Client.SignOut();
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Client.SubmitScore(board, score, callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Client.ReportAchievementProgress(achievementID, progress, callback);
        }

        public void ShowAchievementsUI()
        {
            Client.ShowAchievementsUI();
        }

        public void ShowLeaderboardUI()
        {
            Client.ShowLeaderboardUI();
        }

        private class LocalUser : ILocalUser
        {
            private readonly PlayGamesPlatform platform;

            public LocalUser(PlayGamesPlatform platform)
            {
                this.platform = platform;
            }

            public bool authenticated
            {
                get { return platform.Client.IsAuthenticated(); }
            }

            public void Authenticate(Action<bool> callback)
            {
                platform.Client.Authenticate(callback);
            }
        }
    }
}
