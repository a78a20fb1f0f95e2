using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FrameworkTests
{
    /// <summary>
    /// A send reaches the handlers registered when it was sent, even one that an earlier handler
    /// removes (itself or another) during delivery; one registered during delivery waits for the
    /// next send.
    /// </summary>
    [Fact]
    public void HandlersThatUnregisterDuringDeliveryKeepTheSendWhole()
    {
        TestGame.Boot();
        var calls = new List<string>();
        BroadcastCallBack first = null, second = null, late = null;
        second = o => calls.Add("second" + o[0]);
        late = o => calls.Add("late" + o[0]);
        first = o =>
        {
            calls.Add("first" + o[0]);
            Send.UnregisterMsg(SendType.LoadingProgress, first);
            Send.UnregisterMsg(SendType.LoadingProgress, second);
            Send.RegisterMsg(SendType.LoadingProgress, late);
        };
        Send.RegisterMsg(SendType.LoadingProgress, first);
        Send.RegisterMsg(SendType.LoadingProgress, second);

        Send.SendMsg(SendType.LoadingProgress, 1);
        Send.SendMsg(SendType.LoadingProgress, 2);

        Assert.Equal(new[] { "first1", "second1", "late2" }, calls);
    }

    /// <summary>
    /// Before its first open a window's Instance exists with its controls found, closed; SetData
    /// then OpenWindow shows the data. Closing a window that was never opened does nothing: it
    /// keeps the data SetData gave, and a window never used is not made.
    /// </summary>
    [Fact]
    public void WindowInstanceIsUsableBeforeItsFirstOpen()
    {
        var game = TestGame.Boot();
        RefitInfo refit = Singleton<RefitMgr>.Instance.GetRefitInfoList(0)[0];
        var sent = new List<object[]>();
        Send.RegisterMsg(SendType.RefitInfoChange, o => sent.Add(o));

        UnlockWindow window = BaseWindowWrapper<UnlockWindow>.Instance;
        window.SetData(refit);
        Assert.False(window.gameObject.activeSelf);
        Singleton<WindowMgr>.Instance.CloseWindow<UnlockWindow>();
        Singleton<WindowMgr>.Instance.CloseWindow<RateWindow>();
        Singleton<WindowMgr>.Instance.OpenWindow<UnlockWindow>();

        Assert.Equal("Unlock a new refit!", TestGame.Find("UIRoot/UnlockWindow/Root/content/txtDes").GetComponent<Text>().text);
        Assert.True(game.Click("UIRoot/UnlockWindow/Root/btnSure"));
        Assert.Equal(new object[] { 0, refit.refRefit.RefitID + "" }, Assert.Single(sent));
        Assert.False(window.gameObject.activeSelf);
        Transform root = GameObject.Find("UIRoot").transform;
        Assert.DoesNotContain(Enumerable.Range(0, root.childCount), i => root.GetChild(i).name == "RateWindow");
    }

    /// <summary>
    /// Times changes the number and returns it; the operators leave their operands alone.
    /// IsBiggerThan is >=, IsBiggerAndNotEquals is >.
    /// </summary>
    [Fact]
    public void BigNumberArithmetic()
    {
        var ten = new BigNumber(10);
        Assert.Same(ten, ten.Times(3));
        Assert.Equal("30", ten.ToString());

        var sum = ten + new BigNumber(5);
        var diff = ten - new BigNumber(5);
        var product = ten * 2;
        Assert.Equal(new[] { "30", "35", "25", "60" }, new[] { ten, sum, diff, product }.Select(x => x.ToString()));

        Assert.True(ten.IsBiggerThan(new BigNumber(30)));
        Assert.False(ten.IsBiggerAndNotEquals(new BigNumber(30)));
        Assert.True(ten.IsBiggerAndNotEquals(new BigNumber(29.5)));
        Assert.False(ten.IsBiggerThan(new BigNumber(30.5)));
    }

    /// <summary>
    /// Whole numbers below 1000, then three digits, cut not rounded, with K, M, B, T, aa, ab...
    /// </summary>
    [Theory]
    [InlineData(999.9, 0, "999")]
    [InlineData(1, 1, "1.00K")]
    [InlineData(12.349, 1, "12.3K")]
    [InlineData(999.99, 1, "999K")]
    [InlineData(1.5, 2, "1.50M")]
    [InlineData(250, 3, "250B")]
    [InlineData(7, 4, "7.00T")]
    [InlineData(1, 5, "1.00aa")]
    [InlineData(2, 6, "2.00ab")]
    [InlineData(3, 31, "3.00ba")]
    public void BigNumberShowsEachSuffix(double num, int units, string shown)
    {
        var number = new BigNumber(num, units);
        Assert.Equal(shown, number.ToString());
        Assert.Equal(shown, number.ToRoundString());
        Assert.Equal(shown, number.To3LengthString());
    }
}
