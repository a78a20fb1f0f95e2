/*
 * Boots the game from saved values through TestGame and checks gold, experience and level in
 * CurrencyMgr and GradeMgr against the head panel and the collect, settings and cheat windows.
 * Tests that restart call Quit and then boot the same saved file, so values from the first session
 * must be read back on the second boot. The head panel's gold text is expected to equal
 * BigNumber.ToString of the same amount.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Gold, experience and level on the head panel, the settings window and the cheat window.
/// </summary>
public class CurrencyTests
{
    const string HEAD = "UIRoot/MainWindow/Root/TopPanel/Head/";

    /// <summary>
    /// Reads gold as a plain double so tests can compare and subtract it directly.
    /// </summary>
    static double Gold()
    {
        return Singleton<CurrencyMgr>.Instance.CurrentGold.Value;
    }

    /// <summary>
    /// From stage level 4 the forges run by themselves: swords are made and sold with nothing
    /// pressed, and the sales raise gold and experience on the head panel.
    /// </summary>
    [Fact]
    public void IdleSales_RaiseGoldAndExperienceOnTheHeadPanel_AndBothAreKept()
    {
        string file = TestGame.Saved("BottomStageData0", 4);
        var game = TestGame.Boot(file);
        // A fresh save starts with 100 gold.
        Assert.Equal("100", TestGame.Text(HEAD + "imgGold/txtGold"));
        game.Wait(25);
        // After 25 s idle, forge 0 has not stopped, SaveIndex has reached 4, and gold must be at
        // least the amount given here.
        Assert.False(StageMgr.Instance.HaveStopForge(0));
        Assert.True(SwordMgr.Instance.SaveIndex >= 4);
        Assert.True(Singleton<CurrencyMgr>.Instance.CurrentGold.IsBiggerThan(new BigNumber(100 + 21.15 * 2)));
        Assert.NotEqual("100", TestGame.Text(HEAD + "imgGold/txtGold"));
        Assert.True(GamePlayer.FindActive(HEAD + "levelProgress/imgBG/imgFill").GetComponent<Image>().fillAmount > 0);

        // Both are saved, and a restart shows them at once.
        double gold = Gold();
        float progress = Singleton<GradeMgr>.Instance.GradeProgress();
        // Gold and progress are read before Quit, and the second boot from the same file must show
        // both unchanged, in GradeMgr and on the fill bar.
        game.Quit();
        TestGame.Boot(file);
        Assert.Equal(gold, Gold());
        Assert.Equal(new BigNumber(gold).ToString(), TestGame.Text(HEAD + "imgGold/txtGold"));
        Assert.Equal(progress, GamePlayer.FindActive(HEAD + "levelProgress/imgBG/imgFill").GetComponent<Image>().fillAmount);
    }

    [Fact]
    public void LevelBarFull_BtnLevelOpensTheLevelUpCollect_AndCollectingRaisesTheLevel()
    {
        // 250 saved experience fills level 1, so btnLevel shows in place of the progress bar until
        // the level is collected.
        var game = TestGame.Boot(TestGame.Saved("CUR_EXP", "250"));
        Assert.Null(GamePlayer.FindActive(HEAD + "levelProgress"));
        Assert.True(game.Click(HEAD + "btnLevel"));
        Assert.Equal("Level Up", TestGame.Text("UIRoot/CollectWindow/Root/BG/txtTitle"));
        string reward = TestGame.Text("UIRoot/CollectWindow/Root/img/gold/txtGold");
        Assert.StartsWith("+", reward);

        Assert.True(game.Click("UIRoot/CollectWindow/Root/btnClose"));
        Assert.Null(GamePlayer.FindActive("UIRoot/CollectWindow"));
        Assert.Equal(2, Singleton<GradeMgr>.Instance.CurGrade);
        Assert.Equal("Level 2", TestGame.Text(HEAD + "levelProgress/txtLevel"));
        Assert.Null(GamePlayer.FindActive(HEAD + "btnLevel"));
        // The reward text equals the gold gained over the starting 100, and progress restarts at
        // zero for level 2.
        Assert.Equal("+" + new BigNumber(Gold() - 100), reward);
        Assert.Equal(0, Singleton<GradeMgr>.Instance.GradeProgress());
    }

    [Fact]
    public void Settings_ToggleSoundAndVibration_AndTheyStayAsSetAfterARestart()
    {
        // The same saved file is booted twice so the toggles can be read back after the restart.
        string file = TestGame.Saved();
        var game = TestGame.Boot(file);
        const string WIN = "UIRoot/SettingWindow/Root/";
        Assert.True(game.Click(HEAD + "btnSetting"));
        Assert.Equal("Sound: ON", TestGame.Text(WIN + "btnSound/txtDes"));
        Assert.True(game.Click(WIN + "btnSound"));
        Assert.True(game.Click(WIN + "btnVibrate"));
        Assert.Equal("Sound: OFF", TestGame.Text(WIN + "btnSound/txtDes"));
        Assert.Equal("Vibrate: OFF", TestGame.Text(WIN + "btnVibrate/txtDes"));

        // With sound off, a click plays nothing.
        string log = "";
        Application.LogCallback listen = (text, stack, type) => log += text + "\n";
        Application.logMessageReceived += listen;
        try
        {
            // The listener is removed in finally, so a failing click does not leave it attached to
            // the global log event.
            Assert.True(game.Click(WIN + "btnClose"));
        }
        finally
        {
            Application.logMessageReceived -= listen;
        }
        Assert.DoesNotContain("[Sound]", log);
        Assert.Null(GamePlayer.FindActive("UIRoot/SettingWindow"));

        game.Quit();
        game = TestGame.Boot(file);
        Assert.False(Singleton<SettingsMgr>.Instance.OpenMusic);
        Assert.False(Singleton<SettingsMgr>.Instance.OpenVibrate);
        Assert.True(game.Click(HEAD + "btnSetting"));
        Assert.Equal("Sound: OFF", TestGame.Text(WIN + "btnSound/txtDes"));
        Assert.Equal("Vibrate: OFF", TestGame.Text(WIN + "btnVibrate/txtDes"));
    }

    [Fact]
    public void FiveTapsOnTheGold_OpenTheCheatWindow()
    {
        var game = TestGame.Boot();
        // Two rounds show that the tap count starts over after the window opens. Each round, four
        // taps open nothing and the fifth opens it.
        for (int round = 0; round < 2; round++)
        {
            for (int i = 0; i < 4; i++)
            {
                Assert.True(game.Click(HEAD + "imgGold/txtGold"));
            }
            Assert.Null(GamePlayer.FindActive("UIRoot/CheatWindow"));
            Assert.True(game.Click(HEAD + "imgGold/txtGold"));
            Assert.NotNull(GamePlayer.FindActive("UIRoot/CheatWindow/Root/btn/btnLog"));

            // The level, gold and diamond buttons grant one level, 100 x 1000^2 gold and 5000 diamonds.
            int grade = Singleton<GradeMgr>.Instance.CurGrade;
            double gold = Gold(), diamonds = Singleton<CurrencyMgr>.Instance.SuperGold.Value;
            Assert.True(game.Click("UIRoot/CheatWindow/Root/btn/btnLevelUp"));
            Assert.True(game.Click("UIRoot/CheatWindow/Root/btn/btnAddGold"));
            Assert.True(game.Click("UIRoot/CheatWindow/Root/btn/btnAddDiamond"));
            Assert.Equal(grade + 1, Singleton<GradeMgr>.Instance.CurGrade);
            Assert.Equal(gold + 100e6, Gold());
            Assert.Equal(diamonds + 5000, Singleton<CurrencyMgr>.Instance.SuperGold.Value);
            Assert.True(game.Click("UIRoot/CheatWindow/Root/btnClose"));
            Assert.Null(GamePlayer.FindActive("UIRoot/CheatWindow"));
        }
    }
}
