/*
 * A static facade over Unity's Social API, exposed to Lua through the CustomLuaClass attribute.
 * The static constructor runs before any member is used, enables Play Games debug logging and
 * activates Play Games as Social.Active, so every later call goes to that platform.
 * ShowLeaderboard and UnlockAchievement cast Social.Active to PlayGamesPlatform to reach calls the
 * generic API lacks.
 */
using System;
using GooglePlayGames;
using SLua;
using UnityEngine;
using UnityEngine.SocialPlatforms;

[CustomLuaClass]
public class SocialUtil {
    static SocialUtil() {
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();
    }
    public static bool authenticated {
        get {
            return Social.localUser.authenticated;
        }
    }
    public static void Authenticate(Action<bool> callback) {
        // When the user is already signed in, the callback runs at once without contacting the
        // platform.
        if (authenticated) {
            callback(true);
        } else {
            Social.Active.Authenticate(Social.localUser, (bool success) => {
                callback(success);
            });
        }
    }
    public static void ShowLeaderboard(string leaderboardID) {
        PlayGamesPlatform platform = Social.Active as PlayGamesPlatform;
        // A null ID opens the list of all leaderboards; any other ID opens that single board.
        if (leaderboardID == null) {
            platform.ShowLeaderboardUI();
        } else {
            platform.ShowLeaderboardUI(leaderboardID);
        }

    }
    public static void ShowAchievements() {
        Social.Active.ShowAchievementsUI();
    }
    public static void ReportScore(long score, string boardID, Action<bool> callback)
    {
        // The callback is passed straight through and receives the platform's success flag.
        Social.Active.ReportScore(score, boardID, callback);
    }
    public static void ReportProgress(string achievementID, float progress, Action<bool> callback) {
        Social.Active.ReportProgress(achievementID, progress, callback);
    }
    public static void UnlockAchievement(string achievementID, Action<bool> callback) {
        PlayGamesPlatform platform = Social.Active as PlayGamesPlatform;
        platform.UnlockAchievement(achievementID, callback);
    }

    public static ILocalUser localUser {get {return Social.localUser;}}
}
