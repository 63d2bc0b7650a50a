// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): on a mobile platform a local player signs in
// (the machine's user name, a blank picture, both in Social.localUser); scores and achievement progress are kept and logged.
using System;
using System.Collections.Generic;
using UnityEngine;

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
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        internal static PlayGamesClientConfiguration configuration;
        internal static bool activated;

        internal readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        internal readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        internal readonly Dictionary<string, int> steps = new Dictionary<string, int>();

        PlayGamesPlatform() { }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { PlayGamesPlatform.configuration = configuration; }

        /// <summary>
        /// Only sets a flag, unlike the plugin's Activate, which makes Play Games the platform
        /// behind Unity's Social API.
        /// </summary>
        public static void Activate() { activated = true; }

        static bool SignedIn { get { return Social.localUser.authenticated; } }

        public void Authenticate(Action<bool> callback)
        {
            bool ok = Application.isMobilePlatform;
            if (ok)
            {
                string name = Environment.UserName;
                Social.localUser = new LocalUser { userName = name, authenticated = true, image = new Texture2D(96, 96) };
                Debug.Log("GooglePlayGames: signed in as " + name);
            }
            else Debug.Log("GooglePlayGames: sign-in failed (not a mobile platform)");
            if (callback != null) callback(ok);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = SignedIn;
            if (ok)
            {
                long best;
                // Only the highest score per board is kept, in memory, whereas the plugin sends
                // each reported score to the Play Games service.
                if (!scores.TryGetValue(board, out best) || score > best) scores[board] = score;
                Debug.Log("GooglePlayGames: score " + score + " reported to board " + board + " (best " + scores[board] + ")");
            }
            else Debug.Log("GooglePlayGames: score " + score + " for board " + board + " not reported (not signed in)");
            if (callback != null) callback(ok);
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            bool ok = SignedIn;
            if (ok)
            {
                double kept;
                if (!this.progress.TryGetValue(achievementId, out kept) || progress > kept) this.progress[achievementId] = progress;
                Debug.Log("GooglePlayGames: achievement " + achievementId + " progress " + this.progress[achievementId]);
            }
            else Debug.Log("GooglePlayGames: achievement " + achievementId + " progress not reported (not signed in)");
            if (callback != null) callback(ok);
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            bool ok = SignedIn;
            if (ok)
            {
                int kept;
                this.steps.TryGetValue(achievementId, out kept);
                this.steps[achievementId] = kept + steps;
                Debug.Log("GooglePlayGames: achievement " + achievementId + " incremented by " + steps + " (" + this.steps[achievementId] + " steps)");
            }
            else Debug.Log("GooglePlayGames: achievement " + achievementId + " not incremented (not signed in)");
            if (callback != null) callback(ok);
        }

        /// <summary>
        /// Each Show method only writes a log line, where the plugin opens the Play Games screen.
        /// </summary>
        public void ShowAchievementsUI() { Debug.Log("GooglePlayGames: achievements shown"); }
        public void ShowLeaderboardUI() { Debug.Log("GooglePlayGames: leaderboards shown"); }
        public void ShowLeaderboardUI(string leaderboardId) { Debug.Log("GooglePlayGames: leaderboard " + leaderboardId + " shown"); }

        public void SignOut()
        {
            Social.localUser = new LocalUser();
            Debug.Log("GooglePlayGames: signed out");
        }
    }
}
