/*
 * Stand-in for the Google Play Games plug-in (GooglePlayGames). Signing in signs in a local player
 * unless the environment variable PLAY_GAMES_SIGN_IN is "refuse"; reported scores and achievement
 * progress are kept for the run and printed, and the Show...UI calls print what was kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private static PlayGamesPlatform instance;
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        private bool signedIn;

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());
        public static bool DebugLogEnabled { get; set; }

        /// <summary>
        /// The configuration is ignored here; the plug-in builds its client from it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => this;
        public bool authenticated => signedIn;

        /// <summary>
        /// No sign-in screen is shown here, and the callback runs at once, before this method
        /// returns.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            signedIn = Environment.GetEnvironmentVariable("PLAY_GAMES_SIGN_IN") != "refuse";
            Console.WriteLine(signedIn ? "[play games] signed in" : "[play games] sign-in refused");
            callback(signedIn);
        }

        public void SignOut()
        {
            signedIn = false;
            Console.WriteLine("[play games] signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn)
            {
                scores[board] = Math.Max(score, scores.TryGetValue(board, out var s) ? s : 0);
                Console.WriteLine($"[play games] score {score} reported to {board}");
            }
            callback(signedIn);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (signedIn)
            {
                achievements[achievementID] = progress;
                Console.WriteLine($"[play games] achievement {achievementID} at {progress}%");
            }
            callback(signedIn);
        }

        public void ShowLeaderboardUI(string leaderboardId) =>
            Console.WriteLine($"[play games] leaderboard {leaderboardId}: best {(scores.TryGetValue(leaderboardId ?? "", out var s) ? s : 0)}");

        public void ShowAchievementsUI() =>
            Console.WriteLine("[play games] achievements: " +
                (achievements.Count == 0 ? "none" : string.Join(", ", achievements.Select(a => $"{a.Key} {a.Value}%"))));
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameClient { }
}
