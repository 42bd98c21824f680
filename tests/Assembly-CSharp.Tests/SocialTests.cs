using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Messaging;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// Messaging through FirebaseHelper, sign-in, scores and achievements through SocialUtil on the
/// Play Games stand-in, and local notifications through MellenexNotiHelper.
/// </summary>
public class SocialTests : EngineTest
{
    [Fact]
    public void FirebaseHelper_RaisesTokenAndMessageEventsUntilRemoved()
    {
        var got = new List<string>();
        EventHandler<TokenReceivedEventArgs> onToken = (s, e) => got.Add("token " + e.Token);
        EventHandler<MessageReceivedEventArgs> onMessage = (s, e) => got.Add("message " + e.Message.Data["gift"]);
        FirebaseHelper.AddTokenReceived(onToken);
        FirebaseHelper.AddMessageReceived(onMessage);
        // Only tok-1 and the gems message arrive while the handlers are attached. Nothing
        // delivered after removal reaches the list.
        MessagingStandIn.DeliverToken("tok-1");
        MessagingStandIn.DeliverMessage(new FirebaseMessage { Data = new Dictionary<string, string> { { "gift", "gems" } } });
        FirebaseHelper.RemoveTokenReceived(onToken);
        FirebaseHelper.RemoveMessageReceived(onMessage);
        MessagingStandIn.DeliverToken("tok-2");
        MessagingStandIn.DeliverMessage(new FirebaseMessage());

        Assert.Equal(new[] { "token tok-1", "message gems" }, got);
        // After handlers are added, the availability check has finished and succeeded.
        Assert.True(FirebaseHelper.avaliable);
        Assert.False(FirebaseHelper.dependenceChecking);
    }

    [Fact]
    public void SocialUtil_SignsInOnlyWithAnAccountAndThenAnswersAtOnce()
    {
        var answers = new List<bool>();
        // With no account, the answer waits for a frame and then comes back false.
        SocialUtil.Authenticate(answers.Add);
        Assert.Empty(answers);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { false }, answers);
        Assert.False(SocialUtil.authenticated);

        PlayGamesStandIn.account = "player@example.com";
        SocialUtil.Authenticate(answers.Add);
        PlayerLoop.Tick(0.02f);
        Assert.True(SocialUtil.authenticated);
        Assert.True(SocialUtil.localUser.authenticated);

        // Already signed in: answered before any frame passes.
        SocialUtil.Authenticate(answers.Add);
        // The first false comes from the attempt without an account. The second comes after a
        // frame. The third comes at once.
        Assert.Equal(new[] { false, true, true }, answers);
    }

    [Fact]
    public void SocialUtil_ReportsScoresAndAchievementsAndShowsTheirScreens()
    {
        var answers = new List<bool>();
        SocialUtil.ReportScore(10, "board.main", answers.Add);
        // Before sign-in, ReportScore answers false and ShowLeaderboard shows nothing.
        SocialUtil.ShowLeaderboard(null);
        PlayerLoop.Tick(0.02f);
        Assert.Equal(new[] { false }, answers);
        Assert.Empty(PlayGamesStandIn.scores);
        Assert.Empty(PlayGamesStandIn.shownUI);

        PlayGamesStandIn.account = "player@example.com";
        SocialUtil.Authenticate(answers.Add);
        PlayerLoop.Tick(0.02f);
        SocialUtil.ReportScore(1200, "board.main", answers.Add);
        SocialUtil.ReportProgress("ach.half", 50f, answers.Add);
        SocialUtil.UnlockAchievement("ach.done", answers.Add);
        // A null board shows the full leaderboard list. A name shows only that board.
        SocialUtil.ShowLeaderboard(null);
        SocialUtil.ShowLeaderboard("board.main");
        SocialUtil.ShowAchievements();
        PlayerLoop.Tick(0.02f);

        // The leading false is the report made before sign-in. Then sign-in, score, progress and
        // unlock each answer true.
        Assert.Equal(new[] { false, true, true, true, true }, answers);
        Assert.Equal(new KeyValuePair<string, long>("board.main", 1200), PlayGamesStandIn.scores.Single());
        Assert.Equal(50.0, PlayGamesStandIn.achievements["ach.half"]);
        Assert.Equal(100.0, PlayGamesStandIn.achievements["ach.done"]);
        Assert.Equal(new[] { "leaderboards", "leaderboard:board.main", "achievements" }, PlayGamesStandIn.shownUI);
    }

    [Fact]
    public void MellenexNotiHelper_SchedulesReplacesAndCancelsNotifications()
    {
        MellenexNotiHelper.PendNoti(1, 60000, "Energy", "<b>Full</b>");
        MellenexNotiHelper.PendNoti(2, 3600000, "Chest", "Ready");
        // Pending id 1 again replaces the first entry and moves it after id 2.
        MellenexNotiHelper.PendNoti(1, 1000, "Energy", "Soon full");

        Assert.Equal(new[] { 2, 1 }, LocalNotification.scheduled.Select(n => n.id));
        var n1 = LocalNotification.scheduled[1];
        Assert.Equal((1000L, "Energy", "Soon full", "default"), (n1.delayMs, n1.title, n1.message, n1.channel));
        // The background colour, channel and sound, vibrate and light flags come from the helper,
        // not from the caller.
        Assert.Equal(new Color32(0xff, 0x44, 0x44, 255), n1.bgColor);
        Assert.True(n1.sound && n1.vibrate && n1.lights);

        MellenexNotiHelper.Stop(2);
        Assert.Equal(new[] { 1 }, LocalNotification.scheduled.Select(n => n.id));
        MellenexNotiHelper.ClearAll();
        Assert.Empty(LocalNotification.scheduled);
    }
}
