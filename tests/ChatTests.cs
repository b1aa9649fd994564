/*
 * Drives a whole game through Game's text commands into room 2's chat and checks what a choice
 * leads to: the gauges, the saved message and choice lists, the points, the reply that comes after
 * a wait, notifications and badges while the room is closed, hint and time items, and the history
 * rebuilt after a restart. Each test starts from a new save folder through Game.AfterTutorial.
 * Some tests write PlayerPrefs themselves and then restart, so the game starts on those values.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChatTests
{
    /// <summary>
    /// Opens room 2 from the talk list and then opens the keyboard, so the choice grid is showing;
    /// the waits give the chat time to load and the keyboard time to open.
    /// </summary>
    static Game InChat(Game game)
    {
        return game.Do("tap Messanger.OnTalk", "tap Messanger.ShowChat 2", "wait 2", "press Keyboard/openBtn", "wait 1");
    }

    [Fact]
    public void AChoiceMovesTheGaugesAndTheReplyTypesOutAfterTheWait()
    {
        var game = InChat(Game.AfterTutorial(2)).Do("press choiceMode/grid/0", "wait 4");
        Assert.Contains("MessageM(Clone)/message: 相信，神一直在看着我们。", game.Screen());
        // The screen dump writes the label's line break as a backslash and an n, so the expected
        // text escapes the backslash; reading the label's text directly gives a real newline
        // instead.
        Assert.Contains("lValue: 60 %\\n(+10 %)", game.Screen());
        Assert.Equal(new[] { 0, 1 }, PlayerPrefsX.GetIntArray("PlayerPrefsMessageID2"));
        Assert.Equal(new[] { 0 }, PlayerPrefsX.GetIntArray("PlayerPrefsChoicesNums2"));
        // Index 2 is the chosen character's slot in the five-entry gauge arrays; the last argument
        // compares to three decimal places.
        Assert.Equal(0.6f, PlayerPrefsX.GetFloatArray("PlayerPrefsCBalances")[2], 3);
        Assert.Equal(0.65f, PlayerPrefsX.GetFloatArray("PlayerPrefsCMentals")[2], 3);
        Assert.Equal(310, PlayerPrefs.GetInt("PlayerPrefsMyPoint"));
        // The reply must not be there yet, because the character's wait is still running four
        // seconds after the answer.
        Assert.DoesNotContain("真的吗？太好了！", game.Screen());

        // Twelve more seconds let the reply come and be typed out, and the next set of choices
        // fills the grid.
        game.Do("wait 12");
        Assert.Contains("MessageF(Clone)/message: 真的吗？太好了！", game.Screen());
        Assert.Contains("grid/0/label: 我也想去看看。", game.Screen());
        // The gauge sprite is filled to the same 0.6 as the saved balance.
        Assert.Equal(0.6f, Game.Get<UISprite>(game.gm.messanger, "balanceSP").fillAmount, 3);
    }

    [Fact]
    public void AReplyToAClosedRoomBecomesANotificationWithABadge()
    {
        // Answers twice, leaves the chat for the friend list and waits 30 seconds, so the reply
        // arrives while room 2 is closed.
        var game = InChat(Game.AfterTutorial(2)).Do("press choiceMode/grid/0", "wait 20", "press Keyboard/openBtn", "wait 1",
            "press choiceMode/grid/1", "wait 8", "press Header/chatBack", "wait 1", "tap Messanger.OnFriend", "wait 30");
        // Column 2 is room 2's column; its badge, the tab badge and the saved badge array all
        // count the 3 unread messages.
        RoomListColumn column = Game.Get<RoomListColumn[]>(game.gm.messanger.room, "columns")[2];
        Assert.Equal("3", Game.Get<UILabel>(column, "roomBadgeLB").text);
        Assert.Equal("3", Game.Find("tabBadge/tabBadgeCount").GetComponent<UILabel>().text);
        Assert.Equal("收到图片。     ", Game.Get<UILabel>(column, "roomTextLB").text);
        Assert.Equal("-5", column.name);
        Assert.Equal("美香发来了\n新的信息。       ", Game.Find("replyBanner/replayName").GetComponent<UILabel>().text);
        Assert.Equal(3, PlayerPrefsX.GetIntArray("PlayerPrefsBadge")[2]);

        // Opening the room again shows the photo notification in the history and resets the saved
        // badge count to 0.
        game.Do("tap Messanger.OnTalk", "tap Messanger.ShowChat 2", "wait 1");
        Assert.Contains("room2/NotifyI(Clone)/sp: [photo2]", game.Screen());
        Assert.Equal(0, PlayerPrefsX.GetIntArray("PlayerPrefsBadge")[2]);
    }

    [Fact]
    public void GaugesAreClampedToOne()
    {
        var game = Game.AfterTutorial(2);
        // Character 2's balance starts at 0.95, so the +0.1 from choice 0 would make 1.05; it is
        // clamped to 1, and the label shows 100 % with the +10 % still beside it.
        PlayerPrefsX.SetFloatArray("PlayerPrefsCBalances", 0.5f, 0.5f, 0.95f, 0.5f, 0.5f);
        game = InChat(game.Restart()).Do("press choiceMode/grid/0", "wait 10");
        Assert.Equal(1f, PlayerPrefsX.GetFloatArray("PlayerPrefsCBalances")[2]);
        Assert.Equal("100 %\n(+10 %)", Game.Find("stateLBFrame/lValue").GetComponent<UILabel>().text);
    }

    [Fact]
    public void AHintIsUsedOnceForASetOfChoicesAndNotWithoutItems()
    {
        // A hint puts good marks on the first two choices, a clear mark on the third, and a mental
        // mark on the first.
        var game = InChat(Game.AfterTutorial(2)).Do("tap Messanger.OnHint", "wait 1");
        var marks = Game.Get<UISprite[]>(game.gm.messanger, "goodMarks").Select(s => s.spriteName);
        Assert.Equal(new[] { "good_s_02", "good_k_02", "clear" }, marks);
        Assert.Equal("mental_plus_1", Game.Get<UISprite[]>(game.gm.messanger, "mentalMarks")[0].spriteName);
        // A second tap on the same set of choices uses no further item, so the count reads 4 after
        // both taps.
        game.Do("tap Messanger.OnHint");
        Assert.Equal(4, game.gm.hintItem);

        // With no hint items the hint shows no marks and the count stays at 0; the use counter
        // still reads 1, from the use before the restart.
        PlayerPrefs.SetInt("PlayerPrefsHintItem", 0);
        game = InChat(game.Restart()).Do("tap Messanger.OnHint", "wait 1");
        Assert.Equal("", Game.Get<UISprite[]>(game.gm.messanger, "goodMarks")[0].spriteName);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerPrefsHintItemUse"));
        Assert.Equal(0, game.gm.hintItem);
    }

    [Fact]
    public void TimeItemsShortenTheWaitUntilTheReplyComes()
    {
        // Answer(2, 0) waits out the first reply, and the next answer leaves a wait running, which
        // the wait button shows as 00:59.
        var game = InChat(Game.AfterTutorial(2)).Do("press choiceMode/grid/0", "wait 20").Answer(2, 0)
            .Do("press Keyboard/openBtn", "wait 1", "press choiceMode/grid/0", "wait 8", "press Keyboard/openBtn", "wait 1");
        Assert.Contains("waitButtons/wait: 00:59", game.Screen());
        int wait = game.gm.charaWaits[2];
        // One hourglass cuts the remaining wait by 10 seconds and lowers the item count from 30 to
        // 29.
        game.Do("tap Messanger.OnShortTime");
        Assert.Equal(wait - 10, game.gm.charaWaits[2]);
        Assert.Equal(29, game.gm.timeItem);

        // Pressing and then dragging out after 0.1 seconds uses one item and starts no repeat.
        game.Do("tap LongTap.OnPress true", "wait 0.1", "tap LongTap.OnDragOut timeItemButton", "wait 1");
        Assert.Equal(28, game.gm.timeItem);
        // Holding for 0.3 seconds before release uses two more items; the repeated OnAction must
        // stop once the button is released.
        game.Do("tap LongTap.OnPress true", "wait 0.3", "tap LongTap.OnPress false", "wait 1");
        Assert.Equal(26, game.gm.timeItem);
        Assert.False(Game.Find("timeItemButton").GetComponent<LongTap>().IsInvoking("OnAction"));

        // A long hold keeps spending items until the reply ends the wait, which brings the total
        // use count to 6.
        game.Do("tap LongTap.OnPress true", "wait 1");
        Assert.False(game.gm.charaWaitsFlag[2]);
        Assert.Equal(6, PlayerPrefs.GetInt("PlayerPrefsTimeItemUse"));
        // The reply hid the button before the release: the next wait uses no hourglass by itself.
        game.Do("wait 20").Answer(2, 0);
        Assert.Equal(6, PlayerPrefs.GetInt("PlayerPrefsTimeItemUse"));
    }

    [Fact]
    public void TheHistoryIsRebuiltAfterARestartAndTheWaitGoesOnLessTheTimeAway()
    {
        // The game is played and saved under German formats and then read back under en-US, so any
        // saved value that depends on culture has to survive the change.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        var game = InChat(Game.AfterTutorial(2)).Do("press choiceMode/grid/0", "wait 20").Answer(2, 1, 0)
            .Do("press Keyboard/openBtn", "wait 1", "press choiceMode/grid/2", "wait 8", "quit");
        // The device's region changes before the game starts again.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        int wait = game.gm.charaWaits[2];
        // Moves the quit time stamp ten seconds back, so the wait on restart should drop by the
        // time spent away: between 12 and 15 seconds less than at quit, once the start-up waits
        // are counted in.
        PlayerPrefs.SetString("PrefsTimeStamp", DateTime.Now.AddSeconds(-10).ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.Save();
        // Builds the game on the same folder directly, without Restart, because the game was
        // already quit above.
        game = InChat(new Game(game.save).Do("wait 5", "tap Splash.OnConfirmSplash", "wait 2"));
        string chat = game.Screen("room2");
        Assert.Contains("MessageM(Clone)/message: 你是不是被骗了？", chat);
        Assert.Contains("MessageF(Clone)/message: 我没有被骗！", chat);
        Assert.Contains("MessageM(Clone)/message: 我不想管了。", chat);
        // The reply to the last choice is still pending, so it is not part of the rebuilt history.
        Assert.DoesNotContain("谢谢你听我说这些。", chat);
        Assert.True(game.gm.charaWaitsFlag[2]);
        Assert.InRange(game.gm.charaWaits[2], wait - 15, wait - 12);
        Assert.InRange(Game.Get<UISprite>(game.gm.messanger, "waitSP").fillAmount, 0.04f, 0.1f);

        // Waits out the rest of the wait, plus 10 seconds for the reply to be typed out.
        game.Do("wait " + (game.gm.charaWaits[2] + 10));
        Assert.Contains("MessageF(Clone)/message: 谢谢你听我说这些。", game.Screen("room2"));
    }
}
