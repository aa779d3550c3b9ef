// Stand-in for Unity's Social API with Game Center as the platform: a local player signs in; the
// scores reported are kept in memory per leaderboard; ShowLeaderboardUI prints the boards.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        bool underage { get; }
        IUserProfile[] friends { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        long value { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        IScore localUserScore { get; }
        IScore[] scores { get; }
        void LoadScores(Action<bool> callback);
    }

    public interface IAchievement { }

    public interface IAchievementDescription { }
}

namespace UnityEngine
{
    public static class Social
    {
        internal static readonly Dictionary<string, List<long>> boards = new Dictionary<string, List<long>>();
        static readonly LocalUser user = new LocalUser();
        static bool signedIn;

        public static ILocalUser localUser { get { return user; } }

        public static ILeaderboard CreateLeaderboard() { return new Leaderboard(); }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!boards.ContainsKey(board)) boards[board] = new List<long>();
            // Every reported score is kept, and all of them are listed; Game Center keeps only the
            // player's best per board.
            boards[board].Add(score);
            callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Game Center achievement " + achievementID + ": " + progress + "%");
            callback(user.authenticated);
        }

        public static void ShowLeaderboardUI()
        {
            if (boards.Count == 0) Debug.Log("Game Center leaderboard: no scores");
            foreach (var board in boards)
                Debug.Log("Game Center leaderboard " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(s => s).Select((s, i) => (i + 1) + ". " + user.userName + " " + s)));
        }

        public static void ShowAchievementsUI() { Debug.Log("Game Center achievements: none"); }

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get { return signedIn; } }
            public bool underage { get { return false; } }
            public string userName { get { return "LocalPlayer"; } }
            public string id { get { return "G:0001"; } }
            public IUserProfile[] friends { get { return new IUserProfile[0]; } }
            public void Authenticate(Action<bool> callback)
            {
                // Sign-in always succeeds at once; Unity's Game Center sign-in can fail and
                // answers later.
                signedIn = true;
                callback(true);
            }
        }

        sealed class Score : IScore
        {
            public long value { get; set; }
            public int rank { get; set; }
        }

        sealed class Leaderboard : ILeaderboard
        {
            public string id { get; set; }
            public IScore localUserScore { get; private set; }
            public IScore[] scores { get; private set; } = new IScore[0];

            /// <summary>False while the board holds no score.</summary>
            public void LoadScores(Action<bool> callback)
            {
                if (!boards.TryGetValue(id, out var list) || list.Count == 0)
                {
                    callback(false);
                    return;
                }
                scores = list.OrderByDescending(s => s).Select((s, i) => (IScore)new Score { value = s, rank = i + 1 }).ToArray();
                // localUserScore is the top score, as every score here belongs to the one local
                // player.
                localUserScore = scores[0];
                callback(true);
            }
        }
    }
}
