/*
 * Starts a fresh game and checks that the splash confirm screen leads into the tutorial chat
 * without logging any engine error.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashLeadsIntoTheTutorialChat()
    {
        var game = new Game().Do("wait 5");
        Assert.Contains("UI/Splash/confirm/attention", game.Screen());
        Assert.True(Game.Find("Splash/confirm/startBtn").GetComponent<UIButton>().isEnabled);

        // Twenty seconds is enough for the splash to close and the first message and choice to
        // appear.
        game.Do("press Splash/confirm/startBtn", "wait 20");
        Assert.False(Game.Find("UI/Splash").activeSelf);
        Assert.Contains("initChat/Scroll/room0/MessageF(Clone)/message: 我是神。", game.Screen());
        Assert.Contains("initChoiceMode/0/label: 相信。", game.Screen());
        Assert.Empty(Engine.errors);
    }
}
