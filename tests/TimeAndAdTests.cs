/*
 * Covers the hourglass, pending character waits and ads by scripting game time, pauses and resumes
 * with a backdated timestamp.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

public class TimeAndAdTests
{
    static Game Waiting()
    {
        // Opens chat 2, answers, and picks a choice; the 8 seconds after that leave a pending wait
        // for character 2.
        return Game.AfterTutorial(2).Do("tap Messanger.OnTalk", "tap Messanger.ShowChat 2", "wait 2")
            .Answer(2, 0).Do("press Keyboard/openBtn", "wait 1", "press choiceMode/grid/1", "wait 8");
    }

    [Fact]
    public void TheHourglassRecoversToItsMaxOverGameTime()
    {
        // Each short-time tap uses one unit, taking the hourglass from 30 to 28.
        var game = Waiting().Do("press Keyboard/openBtn", "wait 1", "tap Messanger.OnShortTime", "tap Messanger.OnShortTime");
        Assert.Equal(28, game.gm.timeItem);
        // One unit comes back about every 30 seconds: 28 becomes 29 after 31 s, then 30, where it
        // caps and the countdown reads 0.
        game.Do("wait 31");
        Assert.Equal(29, game.gm.timeItem);
        game.Do("wait 30");
        Assert.Equal(30, game.gm.timeItem);
        Assert.Equal("距离回复0", Game.Find("timerFrame/timeItemWait").GetComponent<UILabel>().text);
        game.Do("wait 30");
        Assert.Equal(30, game.gm.timeItem);
    }

    [Fact]
    public void TheBoughtRefillFillsTheHourglassAndEndsTheCountdown()
    {
        // Buys a refill in the shop, spends a unit in chat 2, then uses the refill, which fills
        // the hourglass to 30 and uses up the refill count.
        var game = Waiting().Do("press Header/chatBack", "wait 1", "tap Messanger.OnShop", "wait 1", "press free/1", "press countUI/ok",
            "press confirmUI/buy", "tap Messanger.OnTalk", "tap Messanger.ShowChat 2", "wait 1", "press Keyboard/openBtn", "wait 1",
            "tap Messanger.OnShortTime", "wait 2", "press waitButtons/cureButton", "wait 2");
        Assert.Equal(30, game.gm.timeItem);
        Assert.Equal(0, game.gm.timeItemCure);
        Assert.Equal("距离回复0", Game.Find("timerFrame/timeItemWait").GetComponent<UILabel>().text);
    }

    [Fact]
    public void AResumeAfterAPauseReleasesAFinishedWaitAndRefillsTheHourglass()
    {
        var game = Waiting().Do("press Keyboard/openBtn", "wait 1", "tap Messanger.OnShortTime", "press Header/chatBack", "wait 1", "press Header/chatBack", "wait 1",
            "tap Messanger.OnFriend", "pause");
        // Backdating the saved timestamp by 4 seconds makes resume count that time as elapsed.
        PlayerPrefs.SetString("PrefsTimeStamp", DateTime.Now.AddSeconds(-4).ToString(CultureInfo.InvariantCulture));
        game.Do("resume");
        Assert.Equal(29, game.gm.timeItem);
        // After 4 elapsed seconds, one unit is still missing and the countdown sits between 20 and
        // 25.
        Assert.InRange(game.gm.timeItemCount, 20, 25);

        game.Do("pause");
        // Pausing during a pending wait schedules a notification for it.
        Assert.Contains("美香发来了信息！", UM_NotificationController.Instance.scheduled[0]);

        // A 100-second gap ends both the wait and the countdown, so resume clears the notification
        // and the wait flag, fills and saves the hourglass, and sets character 2's badge to 3.
        PlayerPrefs.SetString("PrefsTimeStamp", DateTime.Now.AddSeconds(-100).ToString(CultureInfo.InvariantCulture));
        game.Do("resume", "wait 1");
        Assert.Empty(UM_NotificationController.Instance.scheduled);
        Assert.False(game.gm.charaWaitsFlag[2]);
        Assert.Equal(30, game.gm.timeItem);
        Assert.Equal(30, PlayerPrefs.GetInt("PlayerPrefsTimeItem"));
        Assert.Equal(3, PlayerPrefsX.GetIntArray("PlayerPrefsBadge")[2]);
    }

    [Fact]
    public void TheRedoMovieNeedsAPendingWait()
    {
        // After 40 seconds the wait is over, so the redo movie has nothing to undo.
        var game = Waiting().Do("press Keyboard/redoMovie", "wait 40", "press redoConfirm/watch");
        Assert.Contains("redoFailed/text: 现在没有可以重选的回答。", game.Screen());

        // Watching at once clears the wait and rolls chat 2's saved messages back to 0 and 1 and
        // its choices back to 0.
        game = Waiting().Do("press Keyboard/redoMovie", "press redoConfirm/watch", "wait 4");
        Assert.Contains("redoComp/text: 可以重新选择了。", game.Screen());
        Assert.False(game.gm.charaWaitsFlag[2]);
        Assert.Equal(new[] { 0, 1 }, PlayerPrefsX.GetIntArray("PlayerPrefsMessageID2"));
        Assert.Equal(new[] { 0 }, PlayerPrefsX.GetIntArray("PlayerPrefsChoicesNums2"));
        game.Do("press redoComp/ok", "wait 1");
        Assert.False(Game.Find("dialogFrame/redo").activeSelf);
    }

    [Fact]
    public void TheRectangleAdComesAfterThirtyIdleSecondsButNotOnTheShopTab()
    {
        // The rectangle ad is still hidden at 25 idle seconds and shows by 31.
        var game = Game.AfterTutorial(2).Do("wait 25");
        Assert.False(game.gm.rectAdFlag);
        game.Do("wait 6");
        Assert.True(game.gm.rectAdFlag);
        Assert.True(Game.Find("Dialog/rectangleAd").activeSelf);

        // On the shop tab, 65 seconds pass with no rectangle ad.
        game.Do("press rectangleAd/close", "tap Messanger.OnShop", "wait 65");
        Assert.False(game.gm.rectAdFlag);
        Assert.False(Game.Find("Dialog/rectangleAd").activeSelf);
    }
}
