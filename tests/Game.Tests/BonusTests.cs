/*
 * Boots the game through TestGame, advances its clock with Wait, and drives the UI by clicking
 * hierarchy paths, then checks BonusMgr through its singleton. Each test starts from a fresh boot,
 * sometimes seeded with saved values, so every timing is counted from that boot. The offer tests
 * parse the first word of the offer's description as a BonusType, so that text must begin with an
 * enum name.
 */
using System;
using System.IO;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The bonus offer, the fly bonus and the boost, played from the main window.
/// </summary>
public class BonusTests
{
    const string OFFER = "UIRoot/MainWindow/Root/TopPanel/Bonus/itemView";

    static BonusMgr Bonus => Singleton<BonusMgr>.Instance;

    [Fact]
    public void OfferDoublesItsValueForThirtySecondsThenEnds()
    {
        var game = TestGame.Boot();
        // No offer is showing at boot, so the click is refused; after 61 s of play one has
        // appeared.
        Assert.False(game.Click(OFFER));
        game.Wait(61);
        string des = TestGame.Text(OFFER + "/imgDes/txtDes");
        BonusType type = Enum.Parse<BonusType>(des.Split(' ')[0]);
        Assert.Equal(1f, Bonus.GetGlobalValue(type));

        Assert.True(game.Click(OFFER));
        Assert.Equal(2f, Bonus.GetGlobalValue(type));
        // After 29 s the taken offer is still running; 1.5 s later, 30.5 s in all, it has ended
        // and the value is back to 1.
        game.Wait(29);
        Assert.True(Bonus.IsGlobalUp(type));
        game.Wait(1.5f);
        Assert.Equal(1f, Bonus.GetGlobalValue(type));
        Assert.False(Bonus.IsGlobalUp(type));
    }

    [Fact]
    public void LaterOffersAreNotFreeAndLapseUntaken()
    {
        var game = TestGame.Boot();
        game.Wait(61);
        game.Click(OFFER);
        game.Wait(61);
        // The second offer, 122 s after boot, shows this image. After 21 s more without being
        // taken it can no longer be clicked, and the value stays 1.
        Assert.NotNull(GamePlayer.FindActive(OFFER + "/imgDes/Image"));
        BonusType type = Enum.Parse<BonusType>(TestGame.Text(OFFER + "/imgDes/txtDes").Split(' ')[0]);
        game.Wait(21);
        Assert.False(game.Click(OFFER));
        Assert.Equal(1f, Bonus.GetGlobalValue(type));
    }

    [Fact]
    public void SavedBonusTimeResumesAfterRestart()
    {
        // A saved remaining time of 10 s is already running at boot, so gold is doubled at once
        // and back to 1 by 10.5 s.
        var game = TestGame.Boot(TestGame.Saved("BonusGold", 10f));
        Assert.Equal(2f, Bonus.GetGlobalValue(BonusType.Gold));
        game.Wait(10.5f);
        Assert.Equal(1f, Bonus.GetGlobalValue(BonusType.Gold));
    }

    [Fact]
    public void FlyBonusPaysTheGoldItShows()
    {
        var game = TestGame.Boot();
        game.Wait(89);
        // The fly button is still hidden at 89 s and can be clicked by 91 s.
        Assert.Null(GamePlayer.FindActive("UIRoot/MainWindow/Root/BottomPanel/btnFlyBonus"));
        game.Wait(2);
        Assert.True(game.Click("UIRoot/MainWindow/Root/BottomPanel/btnFlyBonus"));
        Assert.True(game.Click("UIRoot/FlyTipWindow/Root/btn/btnFly"));
        Assert.Equal("+" + Bonus.flyNum.ToRoundString(), TestGame.Text("UIRoot/FlyWindow/Root/img/gold/txtGold"));
        double before = Singleton<CurrencyMgr>.Instance.CurrentGold.Value;
        Assert.True(game.Click("UIRoot/FlyWindow/Root/btnSure"));
        Assert.Equal(before + Bonus.flyNum.Value, Singleton<CurrencyMgr>.Instance.CurrentGold.Value);
        Assert.True(Bonus.flyNum.Value > 0);
    }

    [Fact]
    public void BoostAdAddsTwoMinutesAndLightsAPoint()
    {
        Assert.False(TestGame.Boot().Click("UIRoot/MainWindow/Root/TopPanel/Boost/btnBoost"));

        // Without saved stage progress the boost button is refused; with stage level 6 saved, the
        // click opens the bonus window.
        var game = TestGame.Boot(TestGame.Saved("BottomStageData0", 6));
        game.Wait(1);
        Assert.True(game.Click("UIRoot/MainWindow/Root/TopPanel/Boost/btnBoost"));
        string log = "";
        UnityEngine.Application.LogCallback listen = (text, stack, type) => log += text + "\n";
        UnityEngine.Application.logMessageReceived += listen;
        Assert.True(game.Click("UIRoot/BonusWindow/Root/btnAD"));
        UnityEngine.Application.logMessageReceived -= listen;
        // The ad is ready, so it is shown with no "no ads" toast.
        Assert.DoesNotContain("[Toast]", log);
        // One ad grants 120 s, which is already counting down. After the 10 s wait, 110 s remain,
        // and the second ad adds 120, hence the range 229.5 to 230.
        Assert.InRange(Bonus.BoostInfo.BonusTime, 119.9f, 120f);
        Assert.Equal(1, Bonus.BoostCount);
        // After one ad the first point differs in colour from the second, and the second matches
        // the fifth.
        var points = GamePlayer.FindActive("UIRoot/BonusWindow/Root/Point").GetComponentsInChildren<Image>();
        Assert.NotEqual(points[0].color, points[1].color);
        Assert.Equal(points[1].color, points[4].color);
        Assert.Equal(2f, Bonus.GetGlobalValue(BonusType.Boost));
        Assert.Equal("01:59", TestGame.Text("UIRoot/BonusWindow/Root/Des/fill/txtTime"));

        game.Wait(10);
        Assert.True(game.Click("UIRoot/BonusWindow/Root/btnAD"));
        Assert.InRange(Bonus.BoostInfo.BonusTime, 229.5f, 230f);
        Assert.Equal(2, Bonus.BoostCount);
    }
}
