using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tutorial, the skin window and the rate window, played from the start or from saved progress.
/// </summary>
public class ProgressTests
{
    const string MW = "UIRoot/MainWindow/Root/";
    const string HAND = MW + "TeachMaskPanel/TeachClick/hand";
    const string SPEED = MW + "BottomPanel/content/btnBottom(Clone)";
    const string STAGE = MW + "BottomPanel/content/btnBottom(Clone)[2]";

    static bool Done(TeachType type)
    {
        return Singleton<TeachMgr>.Instance.GetTeachInfo(type).IsComplete();
    }

    
    [Fact]
    public void Tutorial_StepsShowAndCompleteAsThePlayerDoesWhatEachAsks()
    {
        string file = TestGame.Saved("CURRENT_GOLD", "1000");
        var game = TestGame.Boot(file);
        game.Wait(3);
        // The forge waits for a tap and the hand points at it; a tap on the stage takes it away.
        Assert.NotNull(GamePlayer.FindActive(HAND));
        TestGame.Tap(game, "Stage_0(Clone)");
        Assert.Null(GamePlayer.FindActive(HAND));

        // Step 1 (Bottom): only the stage button shows until a stage is bought; then speed and price
        // come two seconds later.
        Assert.Null(GamePlayer.FindActive(SPEED));
        Assert.False(Done(TeachType.Bottom));
        Assert.True(game.Click(STAGE));
        Assert.True(Done(TeachType.Bottom));
        Assert.Null(GamePlayer.FindActive(SPEED));
        game.Wait(2.1f);
        Assert.NotNull(GamePlayer.FindActive(SPEED));

        // Step 3 (LeftClick) counts a lower tap only 3 s after level 1; completing it completes
        // the bonus step before it.
        Assert.False(Done(TeachType.Bonus));
        TestGame.Tap(game, "540 100");
        Assert.False(Done(TeachType.LeftClick));
        game.Wait(1);
        TestGame.Tap(game, "540 100");
        Assert.True(Done(TeachType.LeftClick));
        Assert.True(Done(TeachType.Bonus));

        // Step 4 (Skin): btnSkin appears with the second stage, and its click completes the step.
        Assert.Null(GamePlayer.FindActive(MW + "TopPanel/btnSkin"));
        Assert.True(game.Click(STAGE));
        Assert.False(Done(TeachType.Skin));
        Assert.True(game.Click(MW + "TopPanel/btnSkin"));
        Assert.True(Done(TeachType.Skin));
        Assert.NotNull(GamePlayer.FindActive("UIRoot/SkinWindow"));
        Assert.False(Done(TeachType.Queue));
        Assert.Null(GamePlayer.FindActive(MW + "TopPanel/accessory/btnQueue"));

        // The steps done stay done after a restart, and the bottom buttons show at once.
        game.Quit();
        game = TestGame.Boot(file);
        Assert.True(Done(TeachType.Skin) && Done(TeachType.LeftClick) && !Done(TeachType.Queue));
        Assert.NotNull(GamePlayer.FindActive(SPEED));
    }

    [Fact]
    public void SkinWindow_UpgradeADollAndCloseToSeeTheNewSkinNotice()
    {
        var game = TestGame.Boot(TestGame.Saved("BottomStageData0", 2, "Doll_Unlock3001", 1, "Doll_Cur_Exp3001", 2));
        Assert.True(game.Click(MW + "TopPanel/btnSkin"));
        const string TILE = "UIRoot/SkinWindow/Root/Content/chars(Clone)/root/";
        Assert.Equal("Lv1", TestGame.Text(TILE + "level/coinText"));
        Assert.Equal("2/2", TestGame.Text(TILE + "slider/text"));
        Assert.True(game.Click(TILE + "BtnLevelUp"));
        Assert.Equal("Lv2", TestGame.Text(TILE + "level/coinText"));
        Assert.Equal("0/4", TestGame.Text(TILE + "slider/text"));
        Assert.Equal("x15%", TestGame.Text(TILE + "coinAdd/coinText"));
        Assert.Null(GamePlayer.FindActive(TILE + "BtnLevelUp"));

        // A free catch brings the first skin, 3002; its notice waits for the window to close.
        Assert.True(game.Click("UIRoot/SkinWindow/Root/btnRoot/btnCatchDoll"));
        Assert.True(game.Click("UIRoot/GetSkinWindow/Root/BtnDown"));
        game.Wait(10);
        Assert.Equal("1/2", TestGame.Text("UIRoot/SkinWindow/Root/Content/chars(Clone)[1]/root/slider/text"));
        Assert.Null(GamePlayer.FindActive("UIRoot/SkinTipWindow"));
        Assert.True(game.Click("UIRoot/SkinWindow/Root/Bg/BtnClose"));
        Assert.Null(GamePlayer.FindActive("UIRoot/SkinWindow"));
        Assert.Equal("10% more income on the swords I produce", TestGame.Text("UIRoot/SkinTipWindow/Root/content/txtDes"));
        Assert.True(game.Click("UIRoot/SkinTipWindow/Root/btnSure"));
        Assert.Null(GamePlayer.FindActive("UIRoot/SkinTipWindow"));

        // The notice is shown once: closing again without a catch shows nothing.
        Assert.True(game.Click(MW + "TopPanel/btnSkin"));
        Assert.True(game.Click("UIRoot/SkinWindow/Root/Bg/BtnClose"));
        Assert.Null(GamePlayer.FindActive("UIRoot/SkinTipWindow"));

        // At level 3 the need is 6, and five saved points stay five.
        game = TestGame.Boot(TestGame.Saved("BottomStageData0", 2, "Doll_Unlock3001", 1, "Doll_Level3001", 3, "Doll_Cur_Exp3001", 5));
        Assert.True(game.Click(MW + "TopPanel/btnSkin"));
        Assert.Equal("5/6", TestGame.Text(TILE + "slider/text"));
    }

    /// <summary>
    /// Levels up through btnLevel (the saved experience must be enough) and says whether the rate
    /// window opened.
    /// </summary>
    static bool LevelUpOpensRate(GamePlayer game)
    {
        Assert.True(game.Click(MW + "TopPanel/Head/btnLevel"));
        Assert.True(game.Click("UIRoot/CollectWindow/Root/btnClose"));
        return GamePlayer.FindActive("UIRoot/RateWindow") != null;
    }

    [Fact]
    public void RateWindow_OpensAtLevelThreeAndRateOpensTheStorePage()
    {
        var game = TestGame.Boot(TestGame.Saved("CUR_GRADE", 2, "CUR_EXP", "1000"));
        string log = "";
        Application.LogCallback listen = (text, stack, type) => log += text + "\n";
        Application.logMessageReceived += listen;
        try
        {
            Assert.True(LevelUpOpensRate(game));
            Assert.Equal("Do you like our game?", TestGame.Text("UIRoot/RateWindow/Root/txtDes"));
            Assert.True(game.Click("UIRoot/RateWindow/Root/btnSure"));
        }
        finally
        {
            Application.logMessageReceived -= listen;
        }
        Assert.Contains("[HWManager] store rating page opened", log);
        Assert.True(LocalSave.GetBool("HasRating"));
        Assert.Null(GamePlayer.FindActive("UIRoot/RateWindow"));
    }

    [Fact]
    public void RateWindow_LaterAtLevelsFortyAndEightyAnHourApartAndNeverOnceRated()
    {
        // Closed at level 3, it does not come back at level 4.
        var game = TestGame.Boot(TestGame.Saved("CUR_GRADE", 2, "CUR_EXP", "1000"));
        Assert.True(LevelUpOpensRate(game));
        Assert.True(game.Click("UIRoot/RateWindow/Root/btnClose"));
        Assert.Null(GamePlayer.FindActive("UIRoot/RateWindow"));
        Assert.False(LocalSave.GetBool("HasRating"));
        Assert.Equal(1, Singleton<RateMgr>.Instance.RateCount);
        string now = Singleton<TimeMgr>.Instance.GetTimeStamp(true).ToString();

        Assert.False(LevelUpOpensRate(TestGame.Boot(TestGame.Saved("CUR_GRADE", 3, "CUR_EXP", "1e9", "RateCountKey", 1, "LastRateTimeKey", "0"))));
        Assert.False(LevelUpOpensRate(TestGame.Boot(TestGame.Saved("CUR_GRADE", 39, "CUR_EXP", "1e9", "RateCountKey", 1, "LastRateTimeKey", now))));
        Assert.True(LevelUpOpensRate(TestGame.Boot(TestGame.Saved("CUR_GRADE", 39, "CUR_EXP", "1e9", "RateCountKey", 1, "LastRateTimeKey", "0"))));
        Assert.False(LevelUpOpensRate(TestGame.Boot(TestGame.Saved("CUR_GRADE", 79, "CUR_EXP", "1e12", "RateCountKey", 2, "LastRateTimeKey", "0", "HasRating", 1))));
        Assert.True(LevelUpOpensRate(TestGame.Boot(TestGame.Saved("CUR_GRADE", 79, "CUR_EXP", "1e12", "RateCountKey", 2, "LastRateTimeKey", "0"))));
        Assert.False(LevelUpOpensRate(TestGame.Boot(TestGame.Saved("CUR_GRADE", 99, "CUR_EXP", "1e12", "RateCountKey", 3, "LastRateTimeKey", "0"))));
    }
}
