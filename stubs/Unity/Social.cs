// Stand-in for the Unity engine's Social API (headless, no rendering, no sound): nobody is signed in unless a test signs a player in.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        bool underage { get; }
    }

    public interface IAchievement
    {
        void ReportProgress(Action<bool> callback);
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        DateTime lastReportedDate { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();
        static readonly List<IAchievement> achievements = new List<IAchievement>();
        public static readonly List<(long score, string board)> ReportedScores = new List<(long, string)>();
        public static int LeaderboardUIShown { get; private set; }
        public static int AchievementsUIShown { get; private set; }
        public static ILocalUser localUser { get { return user; } }

        public static void SignInForTest(string userName, string id) { user.name = userName; user.userId = id; }

        public static void Reset()
        {
            user.name = user.userId = null;
            user.authenticated = false;
            achievements.Clear();
            ReportedScores.Clear();
            LeaderboardUIShown = AchievementsUIShown = 0;
        }

        public static IAchievement CreateAchievement() { return new Achievement(); }
        public static void LoadAchievements(Action<IAchievement[]> callback) { callback(achievements.ToArray()); }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated) ReportedScores.Add((score, board));
            callback(user.authenticated);
        }

        /// <summary>
        /// These open no UI and only count calls, whereas Unity shows the active platform's
        /// leaderboard or achievement screen.
        /// </summary>
        public static void ShowLeaderboardUI() { LeaderboardUIShown++; }
        public static void ShowAchievementsUI() { AchievementsUIShown++; }

        class LocalUser : ILocalUser
        {
            internal string name, userId;
            public bool authenticated { get; internal set; }
            public string userName { get { return name ?? ""; } }
            public string id { get { return userId ?? "0"; } }
            /// <summary>
            /// Always false here; in Unity the active social platform supplies this value.
            /// </summary>
            public bool underage { get { return false; } }
            /// <summary>
            /// No platform is contacted: sign-in succeeds only after SignInForTest has set a name.
            /// </summary>
            public void Authenticate(Action<bool> callback) { authenticated = name != null; callback(authenticated); }
        }

        class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed { get { return percentCompleted >= 100.0; } }
            public DateTime lastReportedDate { get; private set; }

            public void ReportProgress(Action<bool> callback)
            {
                if (user.authenticated)
                {
                    lastReportedDate = DateTime.Now;
                    achievements.RemoveAll(a => a.id == id);
                    achievements.Add(this);
                }
                callback(user.authenticated);
            }
        }
    }
}
