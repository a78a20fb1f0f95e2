using UnityEngine.UI;
using Xunit;

public class TableTests
{
    /// <summary>
    /// At level 50 with 20M gold: the world window shows world 1's unlock cost from RefWorld 1002
    /// (10 x 1000^2) and unlocking takes it; the refit window's first row costs RefRefit 2001's
    /// BasePrice 100 x (0+2)^CostMul 2.
    /// </summary>
    [Fact]
    public void WorldAndRefitCostsComeFromTheTables()
    {
        var game = TestGame.Boot(TestGame.Saved("BottomStageData0", 8, "CUR_GRADE", 50, "CURRENT_GOLD", "20000000"));

        Assert.True(game.Click("UIRoot/MainWindow/Root/TopPanel/accessory/btnRefit"));
        Assert.Equal("Anvil", TestGame.Text("UIRoot/RefitWindow/Root/SR/content/refitting(Clone)/txtDes"));
        Assert.Equal("$400", TestGame.Text("UIRoot/RefitWindow/Root/SR/content/refitting(Clone)/btnUpgrade/txtCost"));
        Assert.True(game.Click("UIRoot/RefitWindow/Root/btnClose"));

        Assert.True(game.Click("UIRoot/MainWindow/Root/TopPanel/accessory/btnWorld"));
        Assert.Equal("10.0M", TestGame.Text("UIRoot/WorldWindow/Root/SR/content/world1/btnUnlock/txtCost"));
        Assert.True(game.Click("UIRoot/WorldWindow/Root/SR/content/world1/btnUnlock"));

        Assert.Equal("10.0M", Singleton<CurrencyMgr>.Instance.CurrentGold.ToString());
        Assert.Equal(1, Singleton<WorldMgr>.Instance.CurWorldID);
    }
}
