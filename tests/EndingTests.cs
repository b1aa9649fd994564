/*
 * Plays room 2 through to its endings and checks what each one leaves behind: the unlock
 * percentages saved per ending, the ending music, the clear and game-over panels, continuing for
 * points, retrying, the copy of the share image and the replay of unlocked endings. Answer presses
 * the given choice indexes in order, and the choice pressed last is the one that reaches the
 * ending.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class EndingTests
{
    /// <summary>
    /// Opens the given room's chat after a tutorial in which that character was picked.
    /// </summary>
    static Game InChat(int room = 2)
    {
        return Game.AfterTutorial(room).Do("tap Messanger.OnTalk", "tap Messanger.ShowChat " + room, "wait 2");
    }

    /// <summary>
    /// Gives the name of the clip that the background-music source holds, which tells which track
    /// is playing.
    /// </summary>
    static string Music(Game game) { return Game.Get<AudioSource>(game.gm.bgm, "audioBGM").clip.name; }

    [Fact]
    public void TheFaithEndingIsSavedPlayedAndLeadsToTheClearPanel()
    {
        // After five answers of 0, the grid offers choice 1 and hides choice 0.
        var game = InChat().Answer(2, 0, 0, 0, 0, 0);
        Assert.Contains("grid/1/label: 你的信仰我支持。", game.Screen());
        Assert.False(Game.Find("choiceMode/grid/0").activeSelf);

        game.Do("press Keyboard/openBtn", "wait 1", "press choiceMode/grid/1", "wait 10");
        // Choice 1 opens ending slot 1 at 100; the array has one entry for each of room 2's four
        // endings.
        Assert.Equal(new[] { 0, 100, 0, 0 }, PlayerPrefsX.GetIntArray("PlayerPrefsEndingAnLock2"));
        Assert.True(Game.Find("2/endBtns/1/new").activeSelf);
        Assert.Equal("100", Game.Find("2/endBtns/incoming").GetComponent<UILabel>().text);
        Assert.Equal("endNyuusinBGM", Music(game));
        Assert.Contains("endingImage/endSP: [end2_3]", game.Screen());
        Assert.Contains("Dialog/endingText: 美香把", game.Screen());

        // Two ConfirmText taps close the ending text and the dialog after it, which brings back
        // the common music and shows the result line.
        game.Do("wait 30", "tap DialogManager.ConfirmText", "wait 2", "tap DialogManager.ConfirmText", "wait 2");
        Assert.Equal("commonBGM", Music(game));
        Assert.Contains("gameClear/resultLB: 最后的收信 : 100% 0% 80% 0", game.Screen());
        Assert.Contains("grid/1/label: 再次观看结局", game.Screen());

        // Choice 0 on the clear panel writes the share image into the save folder; the file is
        // then overwritten so the test can check that a second press leaves an existing file
        // alone.
        game.Do("press choiceMode/grid/0", "wait 1");
        string copy = Path.Combine(game.save, "share_c2_nyuusin.jpg");
        Assert.True(File.Exists(copy));
        File.WriteAllText(copy, "kept");
        game.Do("press Keyboard/openBtn", "wait 1", "press choiceMode/grid/0", "wait 1");
        Assert.Equal("kept", File.ReadAllText(copy));
    }

    [Fact]
    public void AChoiceWithMentalMinusOneEndsBadAtOnceAndOffersToContinue()
    {
        // Choice 2 in the second set ends badly at once and sets ending slot 3 to 100.
        var game = InChat().Answer(2, 0);
        game.Do("press Keyboard/openBtn", "wait 1", "press choiceMode/grid/2", "wait 12");
        Assert.Equal(new[] { 0, 0, 0, 100 }, PlayerPrefsX.GetIntArray("PlayerPrefsEndingAnLock2"));
        Assert.Equal("endBadBGM", Music(game));
        game.Do("wait 30", "tap DialogManager.ConfirmText", "wait 2");
        Assert.True(Game.Find("Chat/gameOver").activeSelf);
        Assert.Contains("grid/1/label: 用点数继续", game.Screen());

        // With only 40 points the continue fails and the saved message list is left as it was; the
        // successful continue below shows the cost is 50.
        int points = game.gm.myPoint;
        game.gm.myPoint = 40;
        game.Do("press choiceMode/grid/1", "press pContinueConfirm/yes");
        Assert.Contains("pContinueFailed/text: 点数不足。", game.Screen());
        Assert.Equal(new[] { 0, 1, 9 }, PlayerPrefsX.GetIntArray("PlayerPrefsMessageID2"));

        game.gm.myPoint = points;
        // A continue rolls the message list back to before the bad choice, counts one continue for
        // character 2 and sets mental back to 1.
        game.Do("tap DialogManager.HideDialog", "press Keyboard/openBtn", "wait 1", "press choiceMode/grid/1", "press pContinueConfirm/yes");
        Assert.Contains("pContinueComp/text: 可以继续了。", game.Screen());
        Assert.Equal(points - 50, game.gm.myPoint);
        Assert.Equal(new[] { 0, 1 }, PlayerPrefsX.GetIntArray("PlayerPrefsMessageID2"));
        Assert.Equal(1, PlayerPrefsX.GetIntArray("PlayerPrefsContinueCounts")[2]);
        Assert.Equal(1f, game.gm.charaMentals[2]);
    }

    [Fact]
    public void MentalFallingToZeroEndsWithTheLastEnding()
    {
        // These answers bring mental down, so the last choice 2 drops it to zero and the game ends
        // in slot 3.
        var game = InChat().Answer(2, 2, 0, 2);
        game.Do("press Keyboard/openBtn", "wait 1", "press choiceMode/grid/2", "wait 60");
        Assert.Equal(100, PlayerPrefsX.GetIntArray("PlayerPrefsEndingAnLock2")[3]);
        Assert.Contains("MessageF(Clone)/message: 够了。", game.Screen("room2"));
    }

    [Fact]
    public void TheGameOverMenuStartsTheChatOver()
    {
        // Confirming a retry resets the room's message list to its first message and counts one
        // retry.
        var game = InChat().Answer(2, 0).Do("press Keyboard/openBtn", "wait 1", "press choiceMode/grid/2", "wait 42",
            "tap DialogManager.ConfirmText", "wait 2", "press Keyboard/openBtn", "wait 1", "press choiceMode/grid/2", "press rConfirm/yes");
        Assert.True(Game.Find("retry/rComplete").activeSelf);
        Assert.Equal(new[] { 0 }, PlayerPrefsX.GetIntArray("PlayerPrefsMessageID2"));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerPrefsRetryCount"));
    }

    [Fact]
    public void AReplayPlaysTheEndingsOwnMusic()
    {
        var game = Game.AfterTutorial(2);
        // All four endings are unlocked and confirmed before the restart, so each one replays
        // straight away.
        PlayerPrefsX.SetIntArray("PlayerPrefsEndingAnLock2", 100, 100, 100, 100);
        PlayerPrefsX.SetIntArray("PlayerPrefsEndingConfirm2", 1, 1, 1, 1);
        game = game.Restart();
        string[] music = { "endNormalBGM", "endNyuusinBGM", "endKaisinBGM", "endBadBGM" };
        // Each replay is started through ShowEnding with the button's path, and the 40-second wait
        // lets it finish before the next one.
        for (int end = 0; end < 4; end++)
        {
            game.Do("tap GameManager.ShowEnding 2/endBtns/" + end, "wait 1");
            Assert.Equal(music[end], Music(game));
            game.Do("wait 40");
        }
    }
}
