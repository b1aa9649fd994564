/*
 * Covers the friends: unlocking a character for points, each character's ending list with its
 * unlock hints, clear bonus and replay, the god room that gives an item for watching a movie, and
 * the god ending that the twentieth ending opens. The god room appears only after a seeded roll in
 * room 2.
 */
using UnityEngine;
using Xunit;

public class FriendTests
{
    [Fact]
    public void AFriendIsUnlockedOnlyWithEnoughPoints()
    {
        // Unlocking character 0 costs 300 points, which is all the player has after the tutorial,
        // so the balance falls to 0 and the friend count rises to 2.
        var game = Game.AfterTutorial(2).Do("tap GameManager.OnReleaseProfDialog 0");
        Assert.Contains("releaseBtns/valueLB: 要消费300pt\\n开启这个角色吗？", game.Screen());
        game.Do("press releaseBtns/yes", "wait 1");
        Assert.Equal(0, game.gm.myPoint);
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerPrefsFriendCount"));
        RoomListColumn room = Game.Get<RoomListColumn[]>(game.gm.messanger.room, "columns")[0];
        Assert.True(Game.Get<UIButton>(room, "roomButton").isEnabled);
        Assert.Equal("友だち（2）", Game.Find("RoomList/roomCount").GetComponent<UILabel>().text);
        Assert.False(Game.Find("dialogFrame/profile").activeSelf);

        // A second unlock with no points left shows the notice and keeps character 1 locked.
        game.Do("tap GameManager.OnReleaseProfDialog 1", "press releaseBtns/yes");
        Assert.Contains("noPoint/text: 点数不足。", game.Screen());
        Assert.False(Game.Find("dialogFrame/profile").activeSelf);
        Assert.False(Game.Find("1/endBtns").activeSelf);
    }

    [Fact]
    public void TheEndingListShowsHowToUnlockThenTheBonusThenTheReplay()
    {
        var game = Game.AfterTutorial(2);
        // Ending 1 of room 2 is unlocked at 85 but not yet confirmed, so it is marked new.
        PlayerPrefsX.SetIntArray("PlayerPrefsEndingAnLock2", 0, 85, 0, 0);
        PlayerPrefs.SetInt("PlayerPrefsEndingCount", 1);
        game = game.Restart();
        Assert.True(Game.Find("2/endBtns/1/new").activeSelf);
        Assert.Equal("85", Game.Find("2/endBtns/incoming").GetComponent<UILabel>().text);

        // Ending 0 is still locked, so the dialog shows how to reach it instead.
        game.Do("tap GameManager.ShowEnding 2/endBtns/0");
        Assert.Contains("noClear/noClearLB: （普通结局）", game.Screen());

        // Opening a new ending confirms it and pays the bonus once: 400 points, the time-item
        // maximum raised from 30 to 32, and 6 hint items.
        game.Do("tap DialogManager.HideDialog", "tap GameManager.ShowEnding 2/endBtns/1", "wait 2");
        Assert.False(Game.Find("2/endBtns/1/new").activeSelf);
        Assert.Contains("clearBonus/pointLB: 400pt", game.Screen());
        Assert.Equal(400, game.gm.myPoint);
        Assert.Equal(32, game.gm.timeItemMax);
        Assert.Equal(32, game.gm.timeItem);
        Assert.Equal(6, game.gm.hintItem);
        Assert.Equal(new[] { 0, 1, 0, 0 }, PlayerPrefsX.GetIntArray("PlayerPrefsEndingConfirm2"));

        // Opening it a second time plays the ending image and pays nothing more.
        game.Do("tap DialogManager.HideDialog", "tap GameManager.ShowEnding 2/endBtns/1", "wait 5");
        Assert.Contains("endingImage/endSP: [end2_3]", game.Screen());
        Assert.Equal(400, game.gm.myPoint);
    }

    /// <summary>From the room list, answers in room 2 with a roll that brings the god room, and
    /// goes back to the list where its column shows.</summary>
    static Game GodRoom(Game game)
    {
        game.Do("tap Messanger.ShowChat 2", "wait 2");
        // Seed 11 is set just before the answer, so the roll that answer makes brings up the god
        // room.
        UnityEngine.Random.InitState(11);
        return game.Answer(2, 0).Do("press Header/chatBack", "wait 2");
    }

    [Fact]
    public void TheGodRoomGivesAnItemForAMovieAndTalksLongOnlyOnce()
    {
        var game = GodRoom(Game.AfterTutorial(2).Do("tap Messanger.OnTalk"));
        Assert.True(Game.Find("roomTable/-1000").activeSelf);

        // Watching the movie and picking item 0 gives a hint item and hides the god room.
        game.Do("press roomTable/-1000/god", "press movieItemConfirm/watch", "wait 5", "press movieItemSelect/0");
        Assert.Equal(6, game.gm.hintItem);
        Assert.False(Game.Find("roomTable/-1000").activeSelf);
        game.Do("press movieItemGet/ok", "wait 25");
        Assert.Contains("initChat/Scroll/room0/MessageF(Clone)/message: 你好，我是神。", game.Screen());
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerPrefsInitItemFlag"));

        // After the god talk is closed and the room comes back, 61 seconds without opening it make
        // it go away again.
        game = GodRoom(game.Do("tap MessangerInit.EndItemMessanger", "wait 1")).Do("wait 61");
        Assert.False(Game.Find("roomTable/-1000").activeSelf);
        // On the second visit the god greets the player with the shorter line.
        game = GodRoom(game).Do("press roomTable/-1000/god", "press movieItemConfirm/watch", "wait 5", "press movieItemSelect/0",
            "press movieItemGet/ok", "wait 10");
        Assert.Contains("initChat/Scroll/room0/MessageF(Clone)/message: 又见面了。", game.Screen());
    }

    [Fact]
    public void TheTwentiethEndingOpensTheGodEndingWhichIsSavedAsTheClear()
    {
        var game = Game.AfterTutorial(2);
        // With 19 endings already counted, the bad ending reached here is the twentieth and sets
        // EndingComp to 1.
        PlayerPrefs.SetInt("PlayerPrefsEndingCount", 19);
        game = game.Restart().Do("tap Messanger.OnTalk", "tap Messanger.ShowChat 2", "wait 2").Answer(2, 0)
            .Do("press Keyboard/openBtn", "wait 1", "press choiceMode/grid/2", "wait 50", "tap DialogManager.ConfirmText", "wait 5");
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerPrefsEndingComp"));
        Assert.Contains("endDialog/text: 所有的结局都看完了。", game.Screen());
        // The god room's text starts with the same play log values that my page shows.
        Assert.StartsWith("1日\n0次\n0次\n1/5\n0次\n0次", Game.Find("roomTable/-1000/text").GetComponent<UILabel>().text);

        // Talking through the god room to its end sets EndingComp to 2 and shows the game clear.
        game.Do("tap DialogManager.HideDialog", "press roomTable/-1000/god", "wait 15", "press Keyboard/openBtn", "wait 1",
            "press initChoiceMode/0", "wait 12", "press Keyboard/openBtn", "wait 1", "press initChoiceMode/0", "wait 20");
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerPrefsEndingComp"));
        Assert.Contains("gameClear/text: 游戏通关！", game.Screen());
        Assert.True(Game.Find("friendTable/0").activeSelf);

        // After a restart the god friend is still in the friend table, and its ending image is the
        // one named end.
        game = game.Restart();
        Assert.True(Game.Find("friendTable/0").activeSelf);
        game.Do("tap Friend.showEndingImage");
        Assert.Equal("end", Game.Find("image/imageSP").GetComponent<UISprite>().spriteName);
    }
}
