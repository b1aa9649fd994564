/*
 * Drives a game that is past the tutorial and opened on the shop through scripted commands, then
 * checks buying point items, the count picker's wrapping, and paid store products against game
 * state, saved prefs and on-screen labels.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    static Game InShop()
    {
        // One second of waiting lets the shop screen settle before any press.
        return Game.AfterTutorial(2).Do("tap Messanger.OnShop", "wait 1");
    }

    [Fact]
    public void APointItemIsBoughtOnlyWithEnoughPoints()
    {
        // The count starts at 1, so two plus presses give 3, and the label's 90pt works out to 30
        // points each.
        var game = InShop().Do("press free/0", "press countUI/plus", "press countUI/plus");
        Assert.Contains("countUI/mathLB: 3个\\n需要点数90pt", game.Screen());
        game.Do("press countUI/ok");
        Assert.Contains("confirmUI/confLB: 神谕键 3个\\n消费点数90pt", game.Screen());
        game.Do("press confirmUI/buy", "wait 1");
        // The 300 starting points minus the 90 spent leave 210, and the hint count rises by the 3
        // bought, reaching 8.
        Assert.Equal(210, game.gm.myPoint);
        Assert.Equal(8, game.gm.hintItem);
        Assert.Equal("8", Game.Find("free/0/count").GetComponent<UILabel>().text);
        Assert.False(Game.Find("dialogFrame/buyItem").activeSelf);

        // This buy raises the hourglass max to 40, and the limit label shows what is left.
        game.Do("press free/2", "press countUI/ok", "press confirmUI/buy");
        Assert.Equal(40, game.gm.timeItemMax);
        Assert.Equal("残り  4つ", Game.Find("free/2/limit").GetComponent<UILabel>().text);

        // With the points left after the two buys, this item fails: the failure text shows, the
        // confirm text is gone, and nothing is added to the refill count.
        game.Do("press free/1", "press countUI/ok", "press confirmUI/buy");
        Assert.Contains("buyItem/failedUI/text: 点数不足。", game.Screen());
        Assert.DoesNotContain("confLB", game.Screen());
        Assert.Equal(0, game.gm.timeItemCure);
    }

    [Fact]
    public void TheCountWrapsBetweenOneAndTheMax()
    {
        // Minus from 1 wraps to this item's max of 10, and plus from 10 wraps back to 1.
        var game = InShop().Do("press free/0", "press countUI/minus");
        Assert.Contains("mathLB: 10个", game.Screen());
        game.Do("press countUI/plus");
        Assert.Contains("mathLB: 1个", game.Screen());
        // The item in slot 2 has a max of 5, so minus from 1 lands on 5.
        game.Do("tap DialogManager.HideDialog", "press free/2", "press countUI/minus");
        Assert.Contains("mathLB: 5个", game.Screen());
    }

    [Fact]
    public void AnUnpaidPurchaseGrantsNothing()
    {
        // No product is marked paid, so even after the grant methods are tapped directly and the
        // game quits, points stay at 300 in memory and in saved prefs, and no item or no-ads flag
        // is set.
        var game = InShop().Do("tap Shop.OnNonFree", "press points/0", "press goods/3",
            "tap PurcharseManager.giveItem god_consume04", "tap GameManager.ConfirmNonConsumeItem 2", "tap GameManager.AddPoint 1000", "quit");
        Assert.Equal(300, game.gm.myPoint);
        Assert.Equal(300, PlayerPrefs.GetInt("PlayerPrefsMyPoint", 300));
        Assert.False(game.gm.nonConsumeItem[3]);
        Assert.False(game.gm.nonConsumeItem[2]);
        Assert.True(game.gm.adFlag);
        Assert.False(Game.Find("Dialog/loading").activeSelf);
    }

    [Fact]
    public void PaidProductsGrantPointsTheInfiniteHourglassNoAdsAndThePackage()
    {
        var game = InShop().Do("tap Shop.OnNonFree");
        // Marking products as paid before pressing lets each press complete; points/4 then adds
        // 6200 to the starting 300.
        UM_InAppPurchaseManager.Client.MarkPaidForTest("god_consume04");
        UM_InAppPurchaseManager.Client.MarkPaidForTest("god_nonconsume00");
        UM_InAppPurchaseManager.Client.MarkPaidForTest("god_nonconsume02");
        game.Do("press points/4", "wait 3");
        Assert.Equal(6500, game.gm.myPoint);

        game.Do("press goods/0");
        // The bought hourglass shows as infinite and disables the refill item in slot free/1.
        Assert.Equal("∞", Game.Find("timerFrame/timeItem").GetComponent<UILabel>().text);
        Assert.True(Game.Find("topButtons/timerFrameInfinity").activeSelf);
        Assert.Equal("購入済み", Game.Find("goods/0/label").GetComponent<UILabel>().text);
        Assert.False(Game.Find("free/1").GetComponent<UIButton>().isEnabled);

        game.Do("press goods/2");
        // Buying no-ads clears the ad flag and cancels the scheduled rectangle ad.
        Assert.False(game.gm.adFlag);
        Assert.False(game.gm.IsInvoking("ShowRectAd"));
        Assert.False(Game.Find("friendTable/100").activeSelf);

        UM_InAppPurchaseManager.Client.MarkPaidForTest("god_nonconsume03");
        game.Do("press goods/3");
        // The package sets item flag 1, makes the hint count infinite, and disables its own
        // button.
        Assert.True(game.gm.nonConsumeItem[1]);
        Assert.Equal("∞", Game.Find("free/0/count").GetComponent<UILabel>().text);
        Assert.False(Game.Find("goods/3").GetComponent<UIButton>().isEnabled);
    }
}
