/*
 * Plays the game as a user would and checks upgrades, tap speed-ups, offline earnings and the
 * daily free-spin reset against the managers that hold them. Each test boots from saved values,
 * advances time with Wait, and clicks hierarchy paths or taps screen points. Restarts call Quit
 * and boot the same saved file. When a value changes between sessions, PlayerPrefs.Save is called
 * so the next boot reads it. Elapsed real time is simulated by moving a stored timestamp back.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Upgrades, idle production, taps, offline earnings and the daily refresh, played as a user would.
/// </summary>
public class ProductionTests
{
    const string BOTTOM = "UIRoot/MainWindow/Root/BottomPanel/content/";

    
    [Fact]
    public void BottomBarUpgradesTakeTheirCostAndRaiseTheirLevel()
    {
        // From 6000 gold, the first two upgrades leave 5.77K. The 5760 stage upgrade then leaves
        // "10", so the gold must have been between 5770 and 5771, and the two upgrades cost about
        // 230 together.
        var game = TestGame.Boot(TestGame.Saved("CURRENT_GOLD", "6000", "BottomStageData0", 3, "Teach_Complete_1", 1));
        game.Wait(3);
        Assert.True(game.Click(BOTTOM + "btnBottom(Clone)"));
        Assert.Equal("x2", TestGame.Text(BOTTOM + "btnBottom(Clone)/txtValue"));
        Assert.Equal("$880", TestGame.Text(BOTTOM + "btnBottom(Clone)/txtUpgrade/txtCost"));
        Assert.True(game.Click(BOTTOM + "btnBottom(Clone)[1]"));
        Assert.Equal("x2", TestGame.Text(BOTTOM + "btnBottom(Clone)[1]/txtValue"));
        Assert.Equal("5.77K", CurrencyMgr.Instance.CurrentGold.ToString());
        Assert.Null(StageView.Instance.GetStageItemView("Stage_0_4"));
        Assert.Null(TestGame.Find("UIRoot/NewStageWindow"));

        // Stage level 4 costs 90 * 4^3 and opens the new-stage notice.
        Assert.True(game.Click(BOTTOM + "btnBottom(Clone)[2]"));
        Assert.Equal(4, BottomDataMgr.Instance.GetDatas(0).stageData.DataLevel);
        Assert.Equal("x5", TestGame.Text(BOTTOM + "btnBottom(Clone)[2]/txtValue"));
        Assert.Equal("10", CurrencyMgr.Instance.CurrentGold.ToString());
        Assert.True(StageView.Instance.GetStageItemView("Stage_0_4").gameObject.activeSelf);
        Assert.NotNull(TestGame.Find("UIRoot/NewStageWindow"));

        // Gold is short for all three now.
        Assert.False(game.Click(BOTTOM + "btnBottom(Clone)"));
        Assert.False(game.Click(BOTTOM + "btnBottom(Clone)[1]"));
        Assert.False(game.Click(BOTTOM + "btnBottom(Clone)[2]"));
        Assert.Equal("10", CurrencyMgr.Instance.CurrentGold.ToString());
    }

    [Fact]
    public void TapsOnTheUpperAndLowerScreenSpeedUpForAWhile()
    {
        var game = TestGame.Boot(TestGame.Saved("BottomStageData0", 4));
        game.Wait(1);
        var forge = StageMgr.Instance.GetIStageInfoList(0)[0];
        float walk = CustomerMgr.Instance.GetCustomerSpeed(0);
        // A tap at y 1500, the upper screen in Unity's bottom-up coordinates, sets the right timer
        // above 1.8 s and forge speed to 1.5, with the left timer at zero. A tap at y 300 sets the
        // left timer and multiplies customer speed by 1.5.
        TestGame.Tap(game, "540 1500");
        Assert.True(PlayerMgr.Instance.ClickRightTime > 1.8f);
        Assert.Equal(0f, PlayerMgr.Instance.ClickLeftTime);
        Assert.Equal(1.5f, forge.GetSpeed());
        Assert.NotNull(TestGame.Find("UIRoot/MainWindow/Root/PS_Speed"));
        TestGame.Tap(game, "540 300");
        Assert.True(PlayerMgr.Instance.ClickLeftTime > 1.8f);
        Assert.Equal(walk * 1.5f, CustomerMgr.Instance.GetCustomerSpeed(0));

        // After 2.1 s both timers have run out, both speeds are back to normal, and the speed
        // effect is gone.
        game.Wait(2.1f);
        Assert.False(PlayerMgr.Instance.IsClickTopSpeedUp() || PlayerMgr.Instance.IsClickBottomSpeedUp());
        Assert.Equal(1f, forge.GetSpeed());
        Assert.Equal(walk, CustomerMgr.Instance.GetCustomerSpeed(0));
        Assert.Null(TestGame.Find("UIRoot/MainWindow/Root/PS_Speed"));
    }

    [Fact]
    public void TimeAwayOpensCollectWindowAndCollectingPaysIt()
    {
        string prefs = TestGame.Saved();
        var game = TestGame.Boot(prefs);
        game.Wait(1);
        // A pause and resume one second apart leaves nothing to collect.
        game.Pause();
        game.Resume();
        Assert.Null(TestGame.Find("UIRoot/CollectWindow"));

        // Quit, an hour passes, start again: an hour at the start earns less than the 200 floor.
        game.Quit();
        // The stored quit time is set an hour back and saved, so the next boot counts an hour
        // away. The payout is the 200 floor, which takes gold from 100 to 300.
        LocalSave.SetString("QUIT_GAME_RECORD", (TimeMgr.Instance.GetTimeStamp() - 3600).ToString());
        PlayerPrefs.Save();
        game = TestGame.Boot(prefs);
        game.Wait(1);
        Assert.Equal("Welcome Back", TestGame.Text("UIRoot/CollectWindow/Root/BG/txtTitle"));
        Assert.Equal("+200", TestGame.Text("UIRoot/CollectWindow/Root/img/gold/txtGold"));
        Assert.True(game.Click("UIRoot/CollectWindow/Root/btnClose"));
        Assert.Null(TestGame.Find("UIRoot/CollectWindow"));
        Assert.Equal("300", CurrencyMgr.Instance.CurrentGold.ToString());

        // In the background for two hours, then back: the ad pays three times.
        game.Pause();
        // Moving QuitRecord back 7200 s while paused makes the resume count two hours away. The
        // shown amount is again 200, and the ad collect pays 600, taking gold from 300 to 900.
        TimeMgr.Instance.QuitRecord -= 7200;
        game.Resume();
        Assert.Equal("+200", TestGame.Text("UIRoot/CollectWindow/Root/img/gold/txtGold"));
        Assert.True(game.Click("UIRoot/CollectWindow/Root/btnCollect"));
        Assert.Equal("900", CurrencyMgr.Instance.CurrentGold.ToString());
    }

    [Fact]
    public void ANewDayResetsTheFreeSpins()
    {
        // Saving yesterday as the last date makes the first boot treat today as a new day, which
        // clears the six used spins.
        string yesterday = DateTime.Now.Date.AddDays(-1).ToString();
        string prefs = TestGame.Saved("DAILY_FREE_COUNT", 6, "LAST_DATE_TIME", yesterday);
        var game = TestGame.Boot(prefs);
        Assert.Equal(0, SpinMgr.Instance.DailyFreeCount);
        Assert.True(SpinMgr.Instance.IsDailyFree());

        // The six spins used again; a start on the same day leaves them used.
        game.Quit();
        // The count is saved again after Quit, and the same-day boot keeps it at six.
        LocalSave.SetInt("DAILY_FREE_COUNT", 6);
        PlayerPrefs.Save();
        game = TestGame.Boot(prefs);
        Assert.Equal(6, SpinMgr.Instance.DailyFreeCount);
        Assert.False(SpinMgr.Instance.IsDailyFree());

        // Midnight passes while playing: the minute timer, on its own thread, leaves the day as it
        // is and the next frame resets the spins.
        TimeMgr.Instance.LastDateTime = DateTime.Now.Date.AddDays(-1);
        // The private timer handler is found by reflection and run on a separate thread with null
        // sender and arguments, and Join waits for it before the check.
        var tick = typeof(TimeMgr).GetMethod("CheckUpdatetimer_Elapsed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        var timer = new System.Threading.Thread(() => tick.Invoke(TimeMgr.Instance, new object[] { null, null }));
        timer.Start();
        timer.Join();
        Assert.Equal(DateTime.Now.Date.AddDays(-1), TimeMgr.Instance.LastDateTime);
        // The date moves to today only once a frame runs, and the spins reset with it.
        game.Wait(0.1f);
        Assert.Equal(DateTime.Now.Date, TimeMgr.Instance.LastDateTime);
        Assert.Equal(0, SpinMgr.Instance.DailyFreeCount);
    }
}
