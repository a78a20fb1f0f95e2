using Xunit;

public class NameTests
{
    const string STAGE_BUTTON = "UIRoot/MainWindow/Root/BottomPanel/content/btnBottom(Clone)[2]";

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
}
