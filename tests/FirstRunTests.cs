/*
 * Checks a new player's first run: what the tutorial saves and unlocks, that a restart skips it,
 * and how the name form cuts long names and refuses an empty one.
 */
using UnityEngine;
using Xunit;

public class FirstRunTests
{
    [Fact]
    public void TutorialUnlocksTheChosenFriendAndTheRestartSkipsIt()
    {
        var game = Game.AfterTutorial(2);

        // Once the tutorial is over, the keyboard button is wired to ShowChoices.
        Assert.Equal("Messanger.ShowChoices", Game.Find("Keyboard/openBtn").GetComponent<UIButton>().onClick[0].ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerPrefsLoginDay"));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerPrefsFriendCount"));
        Assert.Equal("小明", PlayerPrefs.GetString("PlayerPrefsFisrtName"));
        // The sort array marks only character 2, the one that was picked.
        Assert.Equal(new[] { 0, 0, 1, 0, 0 }, PlayerPrefsX.GetIntArray("PlayerPrefsSortNum"));
        Assert.True(Game.Find("2/endBtns").activeSelf);
        Assert.True(Game.Find("roomTable/-1/2").GetComponent<UIButton>().isEnabled);
        Assert.True(game.gm.IsInvoking("ShowRectAd"));

        game = game.Restart();
        Assert.Contains("Header/title: [title_friend]", game.Screen());
        Assert.Contains("timerFrame/timeItem: 30", game.Screen());
        game.Do("tap Messanger.OnTalk", "wait 1");
        Assert.Contains("roomTable/-1/text: 你相信神吗？", game.Screen());
        Assert.Contains("roomTable/-1/badge/badgeCount: 1", game.Screen());
        // No errors may be recorded over the whole run, restart included.
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void NamesAreCutToFourAndAnEmptyNameSendsNothing()
    {
        // The first name is typed with six characters and is kept as its first four.
        var game = new Game().Do("wait 5", "tap Splash.OnConfirmSplash", "wait 20", "press Keyboard/openBtn", "wait 1",
            "press initChoiceMode/0", "wait 10", "press Keyboard/openBtn",
            "type nameChange/firstInput 小明同学很长", "type nameChange/lastInput 欧阳", "press nameChange/female", "press nameChange/ok");
        Assert.Contains("nameConfirm/name: 欧阳 小明同学", game.Screen());
        Assert.False(Game.Find("nameChange/male").activeSelf);

        // With an empty first name, submitting keeps the form open, saves no name and sends no
        // message.
        game.Do("press nameConfirm/cancel", "type nameChange/firstInput", "press nameChange/ok", "press nameConfirm/submit", "wait 10");
        Assert.True(Game.Find("Dialog/dialogFrame/nameChange").activeSelf);
        Assert.False(PlayerPrefs.HasKey("PlayerPrefsFisrtName"));
        Assert.DoesNotContain("MessageM(Clone)/message: 欧阳", game.Screen());
    }
}
