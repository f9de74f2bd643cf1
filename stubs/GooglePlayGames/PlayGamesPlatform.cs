// Stand-in for the games sign-in and leaderboard service (GooglePlayGames). No account is reached:
// a local player signs in on a later frame and best scores are kept per leaderboard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public string id { get { return authenticated ? "local-player" : "0"; } }
            public string userName { get { return authenticated ? "Player" : ""; } }
            public void Authenticate(Action<bool> callback)
            {
                // Sign-in always succeeds on a later frame, as a fixed local player. The real
                // service can fail or ask for the user's consent.
                Runtime.Later(() =>
                {
                    authenticated = true;
                    Runtime.Log("[games] signed in as " + userName);
                    callback(true);
                });
            }
        }

        public static PlayGamesPlatform Instance = new PlayGamesPlatform();
        readonly LocalUser user = new LocalUser();
        public readonly Dictionary<string, long> Boards = new Dictionary<string, long>();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }
        public ILocalUser localUser { get { return user; } }
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated) { callback(false); return; }
            if (!Boards.TryGetValue(board, out long best) || score > best) Boards[board] = score;
            Runtime.Log("[games] score " + score + " posted to " + board);
            callback(true);
        }
        public void ShowLeaderboardUI(string board)
        {
            Runtime.Log("[games] leaderboard " + board + ": " + (Boards.TryGetValue(board, out long best) ? user.userName + " " + best : "no scores"));
        }
    }
}
