/*
 * Tests my page: the sound and notification toggles kept across a restart, the banner carousel and
 * its tweens, the play log label, and the name change form with its confirm step and the reload of
 * the chats. The DOTween tween list is read by reflection so that live tweens can be counted.
 */
using System.Collections;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class MyPageTests
{
    static Game InMyPage()
    {
        return Game.AfterTutorial(2).Do("tap Messanger.OnMyPage", "wait 1");
    }

    [Fact]
    public void SoundAndNotificationTogglesAreSavedAndRestored()
    {
        // Both toggles are turned off: the music mutes and NGUI's sound volume drops to 0.
        var game = InMyPage().Do("press Setting/sound", "press Setting/push");
        Assert.True(Game.Get<AudioSource>(game.gm.bgm, "audioBGM").mute);
        Assert.Equal(0f, NGUITools.soundVolume);

        game = game.Restart().Do("tap Messanger.OnMyPage", "wait 1");
        Assert.Contains("Setting/push: [button_lize_off]", game.Screen());
        Assert.Contains("Setting/sound: [button_bgm_off]", game.Screen());
        Assert.True(Game.Get<AudioSource>(game.gm.bgm, "audioBGM").mute);
        Assert.False(game.gm.pushFlag);
    }

    [Fact]
    public void TheBannersTurnEveryFiveSecondsAndLeaveNoFinishedSlideBehind()
    {
        var game = InMyPage().Do("wait 2");
        // Reads DOTween's private static tween list so its size can be compared after many banner
        // turns; a size that keeps growing would mean finished slides are kept.
        var tweens = (IList)typeof(DOTween).GetField("tweens", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        int held = tweens.Count;
        string banner = Game.Find("banners/center").GetComponent<UISprite>().spriteName;
        // Five seconds is one turn, so the centre banner changes.
        game.Do("wait 5");
        Assert.NotEqual(banner, Game.Find("banners/center").GetComponent<UISprite>().spriteName);
        game.Do("wait 30");
        Assert.Equal(held, tweens.Count);
    }

    [Fact]
    public void ThePlayLogShowsItsSixValues()
    {
        var game = Game.AfterTutorial(2);
        // These counters fill the play log, and the restart makes my page show them.
        PlayerPrefs.SetInt("PlayerPrefsTimeItemUse", 3);
        PlayerPrefs.SetInt("PlayerPrefsHintItemUse", 2);
        PlayerPrefs.SetInt("PlayerPrefsContinueCount", 4);
        PlayerPrefs.SetInt("PlayerPrefsRetryCount", 5);
        game = game.Restart().Do("tap Messanger.OnMyPage", "wait 1");
        // The six values each sit on a line of their own, and the spaces after the last one are
        // part of the label's text.
        Assert.Equal("1日\n3次\n2次\n1/5\n4次\n5次           ", Game.Find("Setting/playLog").GetComponent<UILabel>().text);
    }

    [Fact]
    public void OkIsEnabledOnlyByAChangeAndAnUnsavedChangeAsksFirst()
    {
        // Typing the first name that is already saved is no change, so OK stays off until the
        // gender is switched.
        var game = InMyPage().Do("tap Messanger.ShowNameChange", "wait 1", "type NameChange/firstInput 小明");
        UIButton ok = Game.Find("NameChange/ok").GetComponent<UIButton>();
        Assert.False(ok.isEnabled);
        game.Do("press NameChange/female");
        Assert.True(ok.isEnabled);

        // Leaving with an unsaved change asks first; cancel throws the change away, keeps the
        // stored gender and leaves my page.
        game.Do("press Header/nameChangeBack");
        Assert.Contains("changeConfirm/text: 保存更改吗？", game.Screen());
        game.Do("press changeConfirm/cancel", "wait 1");
        Assert.True(Game.Find("NameChange/female").GetComponent<UIButton>().isEnabled);
        Assert.Equal(0, game.gm.maleFlag);
        Assert.False(game.gm.messanger.myPageFlag);

        // Saving a new first name leaves the gender as it was stored, 0.
        game.Do("press Setting/nameChange", "wait 1", "type NameChange/firstInput 大明", "press NameChange/ok");
        Assert.Equal("大明", PlayerPrefs.GetString("PlayerPrefsFisrtName"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerPrefsMale"));
    }

    [Fact]
    public void ASavedNameIsCutToFourAndReloadsTheChats()
    {
        // A last name of five characters is saved cut to its first four.
        var game = InMyPage().Do("tap Messanger.ShowNameChange", "wait 1", "type NameChange/lastInput 司马长风先", "press NameChange/ok", "wait 1");
        Assert.Equal("司马长风", PlayerPrefs.GetString("PlayerPrefsLastName"));
        Assert.Contains("NameChange/myName: 司马长风 小明", game.Screen());

        // Leaving after a saved name change reloads the chats behind a loading dialog, so room 2
        // greets the player by the new last name.
        game.Do("press Header/nameChangeBack");
        Assert.Contains("Dialog/loading/text: 读取中……", game.Screen());
        game.Do("wait 3", "tap Messanger.OnTalk", "tap Messanger.ShowChat 2", "wait 1");
        Assert.Contains("MessageF(Clone)/message: 司马长风先生，好久不见！", game.Screen("room2"));
        Assert.DoesNotContain("王先生", game.Screen("room2"));
        Assert.False(game.gm.messanger.myPageFlag);

        // An empty first name keeps the name that was saved.
        game.Do("press Header/chatBack", "wait 1", "tap Messanger.OnMyPage", "tap Messanger.ShowNameChange", "wait 1", "type NameChange/firstInput",
            "press NameChange/ok");
        Assert.Equal("小明", PlayerPrefs.GetString("PlayerPrefsFisrtName"));
    }
}
