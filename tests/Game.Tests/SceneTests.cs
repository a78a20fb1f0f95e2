using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// World 0 played from the start: tapping the stopped forge, a sale, and the catch game.
/// </summary>
public class SceneTests
{
    const string CTRL = "UIRoot/MainWindow/Root/imgCtrl";

    static IStageInfo Forge => StageMgr.Instance.GetIStageInfoList(0)[0];

    /// <summary>
    /// Waits in half seconds, tapping the forge at its screen point whenever it stops, until done.
    /// </summary>
    static bool PlayUntil(GamePlayer game, float seconds, System.Func<bool> done)
    {
        for (float t = 0; t < seconds && !done(); t += 0.5f)
        {
            if (Forge.IsStopHand)
            {
                game.Pointer(EventTriggerType.PointerDown, CTRL, "Stage_0(Clone)");
                game.Pointer(EventTriggerType.PointerUp, CTRL, "Stage_0(Clone)");
            }
            game.Wait(0.5f);
        }
        return done();
    }

    [Fact]
    public void TheForgeStopsForATapAndATapAtItsScreenPointGoesOn()
    {
        var game = TestGame.Boot();
        game.Wait(3);
        float stoppedAt = Forge.CurAnimTime;
        Assert.True(Forge.IsStopHand);
        Assert.Equal(StageAnimState.Pick1, Forge.CurAnimState);
        Assert.NotNull(TestGame.Find("UIRoot/MainWindow/Root/TeachMaskPanel/TeachClick/hand"));

        Assert.True(game.Pointer(EventTriggerType.PointerDown, CTRL, "Stage_0(Clone)"));
        Assert.True(game.Pointer(EventTriggerType.PointerUp, CTRL, "Stage_0(Clone)"));
        Assert.False(Forge.IsStopHand);
        Assert.Null(TestGame.Find("UIRoot/MainWindow/Root/TeachMaskPanel/TeachClick/hand"));
        game.Wait(1);
        Assert.True(Forge.CurAnimTime > stoppedAt);
    }

    [Fact]
    public void OnlyTheManualForgesOwnScreenPointStartsIt()
    {
        // At stage level 2 the third forge is the manual one, nearest the camera.
        var game = TestGame.Boot(TestGame.Saved("BottomStageData0", 2));
        game.Wait(1);
        var manual = StageMgr.Instance.GetIStageInfoList(0)[2];
        Assert.True(manual.IsStopHand);
        string stage1 = PointOf(StageView.Instance.GetStageItemView("Stage_0_1"));
        game.Pointer(EventTriggerType.PointerDown, CTRL, stage1);
        game.Pointer(EventTriggerType.PointerUp, CTRL, stage1);
        Assert.True(manual.IsStopHand);
        string stage2 = PointOf(StageView.Instance.GetStageItemView("Stage_0_2"));
        game.Pointer(EventTriggerType.PointerDown, CTRL, stage2);
        game.Pointer(EventTriggerType.PointerUp, CTRL, stage2);
        Assert.False(manual.IsStopHand);
    }

    static string PointOf(Component view)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(view.transform.position);
        return Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y);
    }

    [Fact]
    public void ASwordGoesToTheRackAndACustomerBuysIt()
    {
        var game = TestGame.Boot();
        Assert.True(PlayUntil(game, 20, () => SwordMgr.Instance.GetWaitSwordCount(0) > 0));
        Assert.Equal(0f, GradeMgr.Instance.GradeProgress());

        Assert.True(PlayUntil(game, 40, () => GradeMgr.Instance.GradeProgress() > 0));
        // The sale's earnings come back as experience: one sword of 45 out of the 200 the grade needs.
        Assert.Equal(45f / 200f, GradeMgr.Instance.GradeProgress(), 3);
        Assert.True(CurrencyMgr.Instance.CurrentGold.IsBiggerThan(new BigNumber(145)));
        Assert.Equal(0, SwordMgr.Instance.GetWaitSwordCount(0));
        game.Wait(1);
        Assert.Equal(CurrencyMgr.Instance.CurrentGold.ToString(),
            TestGame.Find("UIRoot/MainWindow/Root/TopPanel/Head/imgGold/txtGold").GetComponent<Text>().text);
    }

    [Fact]
    public void TheClawDropsOntoAnEggAndTheSkinIsWon()
    {
        // The skin step of the tutorial shows btnSkin from stage level 2.
        var game = TestGame.Boot(TestGame.Saved("BottomStageData0", 2));
        game.Wait(1);
        Assert.True(game.Click("UIRoot/MainWindow/Root/TopPanel/btnSkin"));
        Assert.True(game.Click("UIRoot/SkinWindow/Root/btnRoot/btnCatchDoll"));
        var line = TestGame.Find("UIRoot/GetSkinWindow/Root/CatchRoot/Machine/catchLine").GetComponent<RectTransform>();
        Vector2 lineBefore = line.sizeDelta;
        Assert.True(game.Click("UIRoot/GetSkinWindow/Root/BtnDown"));
        // One longer frame, as a phone has now and then, puts the arm off the step grid.
        Engine.Step(0.05f);
        var skin = SkinMgr.Instance.itemInfoList.Single(x => x.CurRefSkin.SkinID == 3002);
        Assert.Equal(DollState.Lock, skin.CurDollState);

        game.Wait(8);
        Assert.Null(TestGame.Find("UIRoot/GetSkinWindow"));
        Assert.NotEqual(DollState.Lock, skin.CurDollState);
        Assert.Equal(lineBefore, line.sizeDelta);
        Assert.Equal("char3002", TestGame.Find("UIRoot/SkinWindow").transform.Find("Root/moveRoot/imgChar/imgIcon").GetComponent<Image>().sprite.name);
        // The free catch is the kind that starts the two-hour wait.
        Assert.False(SkinMgr.Instance.IsCatchDollReady());
        Assert.StartsWith("01:59:", TestGame.Find("UIRoot/SkinWindow/Root/btnRoot/btnCatchDoll/txtTime").GetComponent<Text>().text);
    }
}
