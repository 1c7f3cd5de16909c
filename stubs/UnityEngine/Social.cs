// Stand-in for the sign-in, leaderboard and achievement service behind UnityEngine.Social: the
// local user signs in; reported scores (the best on each board) and achievement progress are kept
// while the program runs, and the leaderboard and achievement screens print them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                // Sign-in always succeeds and calls back at once with true, whereas the real
                // platform service can fail or answer later.
                authenticated = true;
                callback(true);
            }
        }

        static LocalUser user = new LocalUser();
        static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        static readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        static Social()
        {
            Engine.Resetting += () =>
            {
                user = new LocalUser();
                scores.Clear();
                progress.Clear();
            };
        }

        public static ILocalUser localUser { get { return user; } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated && (!scores.ContainsKey(board) || scores[board] < score))
                scores[board] = score;
            callback(user.authenticated);
        }

        public static void ReportProgress(string achievement, double percent, Action<bool> callback)
        {
            if (user.authenticated && (!progress.ContainsKey(achievement) || progress[achievement] < percent))
                progress[achievement] = percent;
            callback(user.authenticated);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("leaderboard:");
            foreach (KeyValuePair<string, long> p in scores)
                Console.WriteLine("  {0}: {1:N0}", p.Key, p.Value);
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("achievements:");
            foreach (KeyValuePair<string, double> p in progress)
                Console.WriteLine("  {0}: {1:0}%", p.Key, p.Value);
        }
    }
}
