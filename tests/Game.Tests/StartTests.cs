using UnityEngine.UI;
using Xunit;

public class StartTests
{
    const string STAGE_BUTTON = "UIRoot/MainWindow/Root/BottomPanel/content/btnBottom(Clone)[2]";

    /// <summary>
    /// A first launch shows 100 gold, level 1 and, on the bottom bar, only the stage button that
    /// the starting gold can buy.
    /// </summary>
    [Fact]
    public void FirstStartShowsGoldLevelAndTheStageButton()
    {
        var game = TestGame.Boot();
        game.Wait(1);

        Assert.Equal("100", Singleton<CurrencyMgr>.Instance.CurrentGold.ToString());
        Assert.Equal("100", TestGame.Text("UIRoot/MainWindow/Root/TopPanel/Head/imgGold/txtGold"));
        Assert.Equal("Level 1", TestGame.Text("UIRoot/MainWindow/Root/TopPanel/Head/levelProgress/txtLevel"));
        Assert.Null(GamePlayer.FindActive("UIRoot/MainWindow/Root/BottomPanel/content/btnBottom(Clone)"));
        Assert.Equal("Forges", TestGame.Text(STAGE_BUTTON + "/txtDes"));
        Assert.Equal("$90", TestGame.Text(STAGE_BUTTON + "/txtUpgrade/txtCost"));
        Assert.Equal("x1", TestGame.Text(STAGE_BUTTON + "/txtValue"));
        Assert.True(GamePlayer.FindActive(STAGE_BUTTON).GetComponent<Button>().enabled);
    }
}
