// Stand-in for the Google Play Games plug-in (the Android client), used because the real one cannot run here.
// Signs in the device's local player, keeps the last score reported to each leaderboard and the last
// progress reported to each achievement, and its "UI" prints what it holds.
using System;
using System.Collections.Generic;
using GooglePlayGames.Android;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using UnityEngine;

namespace GooglePlayGames.Native
{
    public class NativeClient : IPlayGamesClient
    {
        private readonly AndroidClient androidClient;
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        private string playerName;

        public NativeClient(PlayGamesClientConfiguration configuration, AndroidClient androidClient)
        {
            this.androidClient = androidClient;
        }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in always succeeds here, using the machine's user name with no account or
            // network, whereas the plug-in signs in through Google Play services and can fail.
            playerName = androidClient.GetLocalPlayerName();
            Logger.d("Signed in as " + playerName);
            callback(true);
        }

        public bool IsAuthenticated()
        {
            return playerName != null;
        }

        public void SignOut()
        {
            Logger.d("Signed out " + playerName);
            playerName = null;
        }

        public void SubmitScore(string leaderboardId, long score, Action<bool> callback)
        {
            if (!IsAuthenticated())
            {
                callback(false);
                return;
            }
            scores[leaderboardId] = score;
            callback(true);
        }

        public void ReportAchievementProgress(string achievementId, double progress, Action<bool> callback)
        {
            if (!IsAuthenticated())
            {
                callback(false);
                return;
            }
            achievements[achievementId] = progress;
            callback(true);
        }

        public void ShowAchievementsUI()
        {
            // Prints the stored progress to the log instead of opening the Play Games achievements
            // screen.
            Debug.Log("Play Games achievements of " + playerName + ": " + Describe(achievements));
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Play Games leaderboards of " + playerName + ": " + Describe(scores));
        }

        private static string Describe<T>(Dictionary<string, T> values)
        {
            var parts = new List<string>();
            foreach (var pair in values)
            {
                parts.Add(pair.Key + " = " + pair.Value);
            }
            return "{ " + string.Join(", ", parts) + " }";
        }
    }
}
