/*
 * Checks the top-panel accessory buttons end to end. Each test boots a fresh game from a save that
 * TestGame.Saved builds out of key and value pairs, then drives it by clicking UI objects by path
 * and by waiting game time. Afterwards it checks which objects are active, what text they show,
 * and the state held by the Singleton managers. Gold is read live from the currency manager, so a
 * value taken before a click and compared after it shows what the click spent or paid. The world
 * test boots four games, quitting one so that a second boot from the same save file shows what was
 * kept.
 */
using Xunit;

/// <summary>
/// The top panel's queue, refit, world and spin buttons and their windows, from saved
/// progress (world 0's stage level opens the buttons: queue 3, spin 5, refit 7, world 8).
/// </summary>
public class AccessoryTests
{
    const string ACC = "UIRoot/MainWindow/Root/TopPanel/accessory/";

    static double Gold => Singleton<CurrencyMgr>.Instance.CurrentGold.Value;

    [Fact]
    public void ButtonsShowOnceTheStageLevelReachesTheirStep()
    {
        var game = TestGame.Boot(TestGame.Saved("BottomStageData0", 2, "CURRENT_GOLD", "10000"));
        // Stage level 2 is below the queue button's step of 3, so each of the four buttons starts
        // hidden.
        foreach (string btn in new[] { "btnQueue", "btnRefit", "btnWorld", "btnSpin" })
        {
            Assert.Null(GamePlayer.FindActive(ACC + btn));
        }
        // After this click queue (step 3) shows but spin (step 5) does not, so the click leaves
        // the stage level at 3 or 4.
        Assert.True(game.Click("UIRoot/MainWindow/Root/BottomPanel/content/btnBottom(Clone)[2]"));
        Assert.NotNull(GamePlayer.FindActive(ACC + "btnQueue"));
        Assert.Null(GamePlayer.FindActive(ACC + "btnSpin"));
    }

    [Fact]
    public void QueueUpgradeTakesItsGoldAndRaisesItsLevel()
    {
        var game = TestGame.Boot(TestGame.Saved("BottomStageData0", 3, "CURRENT_GOLD", "1000000"));
        Assert.True(game.Click(ACC + "btnQueue"));
        const string row = "UIRoot/QueueWindow/Root/SR/content/queue(Clone)/";
        Assert.Equal("Customer Capacity x3", TestGame.Text(row + "txtValue"));
        QueueInfo capacity = Singleton<QueueMgr>.Instance.GetCurWaitData().capacityInfo;
        // Cost and gold are taken before the click, so the check compares against the price of the
        // level being bought.
        double cost = capacity.GetCost().Value, before = Gold;

        Assert.True(game.Click(row + "btnUpgrade"));
        // The capacity starts at level 0 in this save, so one upgrade gives level 1 and the shown
        // value moves from x3 to x4.
        Assert.Equal(1, capacity.DataLevel);
        Assert.Equal(before - cost, Gold);
        Assert.Equal("Customer Capacity x4", TestGame.Text(row + "txtValue"));
    }

    [Fact]
    public void RefitUpgradeRaisesItsLevelAndShowsTheUnlockNotice()
    {
        // 500 gold pays the shown $400 but not the next level's $900.
        var game = TestGame.Boot(TestGame.Saved("BottomStageData0", 7, "CURRENT_GOLD", "500", "CUR_GRADE", 3));
        Assert.True(game.Click(ACC + "btnRefit"));
        const string row = "UIRoot/RefitWindow/Root/SR/content/refitting(Clone)/";
        Assert.Equal("Anvil", TestGame.Text(row + "txtDes"));
        Assert.Equal("$400", TestGame.Text(row + "btnUpgrade/txtCost"));
        double before = Gold;

        Assert.True(game.Click(row + "btnUpgrade"));
        // The refit is looked up by its description in list 0, the same Anvil row the window
        // showed.
        Assert.Equal(1, Singleton<RefitMgr>.Instance.GetRefitInfoList(0).Find(x => x.refRefit.Des == "Anvil").CurLevel);
        Assert.Equal(before - 400, Gold);
        // Buying closes the refit window and opens the unlock notice, which its Sure button then
        // closes.
        Assert.Null(GamePlayer.FindActive("UIRoot/RefitWindow"));
        Assert.Equal("Unlock a new refit!", TestGame.Text("UIRoot/UnlockWindow/Root/content/txtDes"));
        Assert.True(game.Click("UIRoot/UnlockWindow/Root/btnSure"));
        Assert.Null(GamePlayer.FindActive("UIRoot/UnlockWindow"));
    }

    [Fact]
    public void WorldUnlocksWithLevelAndGoldAndCanBeChosen()
    {
        const string list = "UIRoot/WorldWindow/Root/SR/content/";
        var poor = TestGame.Boot(TestGame.Saved("BottomStageData0", 8, "CURRENT_GOLD", "1000000", "CUR_GRADE", 50));
        Assert.True(poor.Click(ACC + "btnWorld"));
        // With 1,000,000 gold the unlock fails: the richer save below ends at 90,000,000 after
        // buying, so world 1 costs 10,000,000.
        Assert.False(poor.Click(list + "world1/btnUnlock"));

        var game = TestGame.Boot(TestGame.Saved("BottomStageData0", 8, "CURRENT_GOLD", "100000000", "CUR_GRADE", 50));
        Assert.True(game.Click(ACC + "btnWorld"));
        // World 2 asks for level 100, above the saved grade of 50, so it stays locked.
        Assert.Equal("Level 100 Unlock", TestGame.Text(list + "world2/lockRoot"));
        Assert.True(game.Click(list + "world1/btnUnlock"));
        Assert.Equal(1, Singleton<WorldMgr>.Instance.CurWorldID);
        Assert.Equal(90000000d, Gold);

        Assert.True(game.Click(ACC + "btnWorld"));
        // Choosing world 0 again switches back without locking world 1 again.
        Assert.True(game.Click(list + "world0/btnChoose"));
        Assert.Equal(0, Singleton<WorldMgr>.Instance.CurWorldID);
        Assert.Equal(WorldState.Unlock, Singleton<WorldMgr>.Instance.worldInfoList[1].CurWorldState);

        // The tip after the first close of the world window does not come back after a restart.
        string file = TestGame.Saved("BottomStageData0", 8, "CUR_GRADE", 50);
        game = TestGame.Boot(file);
        Assert.True(game.Click(ACC + "btnWorld"));
        Assert.True(game.Click("UIRoot/WorldWindow/Root/Head/btnClose"));
        Assert.True(game.Click("UIRoot/WorldTipWindow/Root/btnSure"));
        // Quitting before the second boot from the same file means the missing tip below comes
        // from what the first run kept.
        game.Quit();
        game = TestGame.Boot(file);
        Assert.True(game.Click(ACC + "btnWorld"));
        Assert.True(game.Click("UIRoot/WorldWindow/Root/Head/btnClose"));
        Assert.Null(GamePlayer.FindActive("UIRoot/WorldTipWindow"));
    }

    [Fact]
    public void SpinTurnsTheWheelThenPaysItsSlot()
    {
        var game = TestGame.Boot(TestGame.Saved("BottomStageData0", 5, "CURRENT_GOLD", "1000"));
        Assert.True(game.Click(ACC + "btnSpin"));
        Assert.True(game.Click("UIRoot/SpinWindow/Root/btnPay/btnDiamond"));
        // At 2.5 s of game time the wheel has turned but no prize tip shows yet; 0.6 s more, 3.1 s
        // in all, brings the tip.
        game.Wait(2.5f);
        Assert.Null(GamePlayer.FindActive("UIRoot/SpinTipWindow"));
        Assert.NotEqual(0f, GamePlayer.FindActive("UIRoot/SpinWindow/Root/imgSpin").transform.localEulerAngles.z);
        game.Wait(0.6f);
        // The prize is read before Sure is clicked, and Sure must add exactly that amount to the
        // gold.
        double before = Gold, prize = Singleton<SpinMgr>.Instance.spinNum.Value;
        Assert.Equal("Earning x" + Singleton<SpinMgr>.Instance.spinNum.ToRoundString(),
            TestGame.Text("UIRoot/SpinTipWindow/Root/content/txtDes"));

        Assert.True(game.Click("UIRoot/SpinTipWindow/Root/btnSure"));
        Assert.True(prize > 0);
        Assert.Equal(before + prize, Gold);

        // After the list is built again, as on a reload, each paid spin still lands on an entry.
        Singleton<CurrencyMgr>.Instance.AddGold(new BigNumber(1000), GoldType.Diamond);
        Singleton<SpinMgr>.Instance.InitList();
        for (int i = 0; i < 20; i++)
        {
            // Each of the twenty spins must return an entry, never null, from the rebuilt list.
            Assert.NotNull(Singleton<SpinMgr>.Instance.TryDiamondUnLock());
        }
    }
}
