// Stand-in for the Google Play Games plug-in (the client used where Play Games is absent), used because the
// real one cannot run here. Never signed in; every call answers false.
using System;

namespace GooglePlayGames.BasicApi
{
    public class DummyClient : IPlayGamesClient
    {
        public void Authenticate(Action<bool> callback)
        {
            callback(false);
        }

        public bool IsAuthenticated()
        {
            return false;
        }

        public void SignOut()
        {
        }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            callback(false);
        }

        public void ReportAchievementProgress(string achievementId, double progress, Action<bool> callback)
        {
            callback(false);
        }

        public void ShowAchievementsUI()
        {
        }

        public void ShowLeaderboardUI()
        {
        }
    }
}
