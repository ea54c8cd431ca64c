// Stand-in for Unity's Social API (on Android, Google Play Games behind it): sign-in, achievements and
// scores are kept in memory and listed by the Show calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public static class Social
    {
        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            /// <summary>
            /// Sign-in always succeeds in this stub, calling back true at once, while Unity leaves
            /// the outcome to the platform.
            /// </summary>
            public void Authenticate(Action<bool> callback) { authenticated = true; Debug.Log("Signed in to Play Games"); callback(true); }
        }

        private static readonly LocalUser user = new LocalUser();
        private static readonly List<string> achievements = new List<string>();
        private static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static ILocalUser localUser { get { return user; } }

        /// <summary>
        /// The progress value is ignored here, so any report from a signed-in user unlocks the
        /// achievement at once.
        /// </summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated && !achievements.Contains(achievementID))
            {
                achievements.Add(achievementID);
                Debug.Log("Achievement unlocked: " + achievementID);
            }
            callback(user.authenticated);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated && (!scores.ContainsKey(board) || scores[board] < score)) scores[board] = score;
            if (user.authenticated) Debug.Log("Score " + score + " reported to " + board);
            callback(user.authenticated);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards:");
            foreach (var pair in scores) Debug.Log("  " + pair.Key + ": " + pair.Value);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Achievements:");
            foreach (string id in achievements) Debug.Log("  " + id);
        }

        /// <summary>A new start of the game signs in afresh.</summary>
        internal static void Reset() { user.authenticated = false; achievements.Clear(); scores.Clear(); }
    }
}
