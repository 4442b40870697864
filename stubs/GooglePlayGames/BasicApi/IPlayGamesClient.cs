// Stand-in for the Google Play Games plug-in (the client behind the platform), used because the real one cannot run here.
using System;

namespace GooglePlayGames.BasicApi
{
    public interface IPlayGamesClient
    {
        void Authenticate(Action<bool> callback);
        bool IsAuthenticated();
        void SignOut();
        void SubmitScore(string leaderboardId, long score, Action<bool> callback);
        void ReportAchievementProgress(string achievementId, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}
