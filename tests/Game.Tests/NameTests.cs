using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NameTests
{
    const string STAGE_BUTTON = "UIRoot/MainWindow/Root/BottomPanel/content/btnBottom(Clone)[2]";

    /// <summary>
    /// Back after an hour: the world in use earns offline, so the collect window offers its
    /// money (raised to the 200 floor) and closing it adds that.
    /// </summary>
    [Fact]
    public void CurrentWorldCountsInOfflineEarnings()
    {
        long hourAgo = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 3600;
        var game = TestGame.Boot(TestGame.Saved("QUIT_GAME_RECORD", hourAgo.ToString()));

        GameObject offered = TestGame.Find("UIRoot/CollectWindow/Root/img/gold/txtGold");
        Assert.NotNull(offered);
        Assert.Equal("+200", offered.GetComponent<Text>().text);
        Assert.True(game.Click("UIRoot/CollectWindow/Root/btnClose"));
        Assert.Equal("300", Singleton<CurrencyMgr>.Instance.CurrentGold.ToString());
    }

    /// <summary>
    /// The fifth stage bought is a sharpen stage; after its first sword is handed up it starts
    /// over and makes another.
    /// </summary>
    [Fact]
    public void SharpenStageMakesASecondSword()
    {
        var game = TestGame.Boot(TestGame.Saved("CURRENT_GOLD", "100000"));
        int sharpenSwords = 0;
        Send.RegisterMsg(SendType.CreateSword, o =>
        {
            if (((IStageInfo)o[0]).CurStageType == StageType.Sharpen) sharpenSwords++;
        });
        for (int i = 0; i < 4; i++)
        {
            Assert.True(game.Click(STAGE_BUTTON));
        }
        Assert.Equal(1, sharpenSwords);

        game.Wait(20);

        Assert.True(sharpenSwords >= 2, "sharpen swords: " + sharpenSwords);
    }

    /// <summary>
    /// The skin window's free catch, played to a caught egg, starts the two-hour wait.
    /// </summary>
    [Fact]
    public void FreeCatchStartsTheTwoHourWait()
    {
        var game = TestGame.Boot(TestGame.Saved("BottomStageData0", 2));
        Assert.True(game.Click("UIRoot/MainWindow/Root/TopPanel/btnSkin"));
        Assert.True(game.Click("UIRoot/SkinWindow/Root/btnRoot/btnCatchDoll"));
        Assert.True(game.Click("UIRoot/GetSkinWindow/Root/BtnDown"));

        game.Wait(5);

        Assert.InRange(Singleton<SkinMgr>.Instance.CatchTime, 7190, 7200);
        Assert.Equal("02:00:00", TestGame.Find("UIRoot/SkinWindow/Root/btnRoot/btnCatchDoll/txtTime").GetComponent<Text>().text);
    }
}
