// Stand-in for the Google Play Games plugin's platform (GooglePlayGames.PlayGamesPlatform) as the
// scripts reach it through UnityEngine.Social: sign-in, scores, achievements and the leaderboard
// and achievement screens. PlayGamesStandIn is the service's side: sign-in succeeds only when a
// test has put an account on the device, and it keeps the scores, achievements and screens shown.
// Answers arrive at the end of the frame, as the service's callbacks would come later.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public static class PlayGamesStandIn
    {
        /// <summary>The Google account signed in on the device; null: none, and sign-in fails.</summary>
        public static string account;
        /// <summary>Scores reported, in order, as (leaderboard, score).</summary>
        public static readonly List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();
        /// <summary>Achievement progress by ID, in percent (100: unlocked).</summary>
        public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        /// <summary>Screens shown, in order: "achievements", "leaderboards" or "leaderboard:ID".</summary>
        public static readonly List<string> shownUI = new List<string>();

        static readonly List<Action> _pending = new List<Action>();

        static PlayGamesStandIn()
        {
            PlayerLoop.onLateFrame += () =>
            {
                var actions = _pending.ToArray();
                _pending.Clear();
                foreach (var a in actions) a();
            };
            PlayerLoop.onReset += () =>
            {
                account = null;
                scores.Clear();
                achievements.Clear();
                shownUI.Clear();
                _pending.Clear();
                PlayGamesPlatform.Instance.user.authenticated = false;
            };
        }

        internal static void Later(Action action) { _pending.Add(action); }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform _instance;

        internal readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => _instance ?? (_instance = new PlayGamesPlatform());

        /// <summary>Makes this platform Social.Active.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => user;

        public void Authenticate(ILocalUser unused, Action<bool> callback)
        {
            PlayGamesStandIn.Later(() =>
            {
                user.authenticated = PlayGamesStandIn.account != null;
                if (DebugLogEnabled) Debug.Log("[Play Games] Authenticate: " + user.authenticated);
                callback?.Invoke(user.authenticated);
            });
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Answer(() => PlayGamesStandIn.scores.Add(new KeyValuePair<string, long>(board, score)), callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Answer(() => PlayGamesStandIn.achievements[achievementID] = Math.Min(100.0, progress), callback);
        }

        public void UnlockAchievement(string achievementID, Action<bool> callback)
        {
            ReportProgress(achievementID, 100.0, callback);
        }

        public void ShowAchievementsUI() { Show("achievements"); }
        public void ShowLeaderboardUI() { Show("leaderboards"); }
        public void ShowLeaderboardUI(string leaderboardId) { Show("leaderboard:" + leaderboardId); }

        /// <summary>Signed in: the service takes it and answers true; otherwise false.</summary>
        void Answer(Action take, Action<bool> callback)
        {
            var ok = user.authenticated;
            PlayGamesStandIn.Later(() =>
            {
                if (ok) take();
                callback?.Invoke(ok);
            });
        }

        void Show(string screen)
        {
            if (user.authenticated) PlayGamesStandIn.shownUI.Add(screen);
            else Debug.LogError("[Play Games] " + screen + " can only be shown after authentication.");
        }
    }
}
