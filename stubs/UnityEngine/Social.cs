// Stand-in for Unity's Social API on Game Center (UnityEngine.Social, UnityEngine.SocialPlatforms),
// a sign-in service that is not here: the local user always signs in, reported scores are kept
// per board (the highest), and the leaderboard UI prints them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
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
            public string userName => authenticated ? "LocalPlayer" : "";

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        static readonly LocalUser user = new LocalUser();
        static readonly Dictionary<string, long> boards = new Dictionary<string, long>();

        public static ILocalUser localUser => user;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated && (!boards.TryGetValue(board, out long best) || score > best))
                boards[board] = score;
            callback(user.authenticated);
        }

        public static void ShowLeaderboardUI()
        {
            foreach (KeyValuePair<string, long> kv in boards)
                Debug.Log("Leaderboard " + kv.Key + ": " + user.userName + " " + kv.Value);
        }
    }
}
