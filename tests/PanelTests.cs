/*
 * Drives the UI panels with clicks sent through Game.Do. After each step it checks which BaseView
 * objects are open, the shared mGameData fields, the time scale and the saved PlayerPrefs. The
 * tests cover the result panel after a cleared level, the pause panel, the battle prop buttons
 * with their stocks, and the shop's ad and purchase buttons. They also cover ad callbacks for
 * skipped and failed results and the two music toggles. Each test boots or starts a level first,
 * because Game resets the statics and prefs there.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class PanelTests
{
    /// <summary>
    /// Clears the level by hitting each live piece as many times as its Score, then waits for the
    /// result panel. Pieces() is a snapshot list, so pieces that become live later are not hit.
    /// </summary>
    static void WinLevel()
    {
        foreach (ChunkCollider piece in Game.Pieces())
        {
            Game.Hit(piece, piece.Score);
        }
        Player.Wait(0.5f);
    }

    static string TextOf(string path)
    {
        // Find takes the last object whose path ends with the given suffix, so a short path
        // resolves to the newest match.
        return Game.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void ResultPanelPlaysNextReplaysAndGoesHome()
    {
        Game.StartLevel(1);
        WinLevel();

        // From the first level's result, Next starts the 0-based level 1, which has 21 squares, as
        // StartTests also expects.
        Game.Do("click NextButton", "wait 0.3");
        Assert.Equal(new[] { "UIBattle" }, Game.OpenPanels());
        Assert.Equal(1, mGameData.currentLevel);
        Assert.Equal(21, mGameData.currentSquareCount);
        Assert.True(mGameData.OnBattle);

        WinLevel();
        // The panel prefix keeps this AgainButton apart from the pause panel's
        // MovingBox/AgainButton.
        Game.Do("click SuccessPanel/AgainButton", "wait 0.3");
        Assert.Equal(1, mGameData.currentLevel);
        Assert.Equal(21, Game.Pieces().Count(c => c.colliderType == ColliderType.square));
        Assert.Equal(GameModel.LevelBattle, mGameData.mGameModel);

        WinLevel();
        // Going home restores the main backdrop of 16 pieces and the UILevel model.
        Game.Do("click BackHome", "wait 0.3");
        Assert.Equal(new[] { "UIMain" }, Game.OpenPanels());
        Assert.Equal(16, Game.Pieces().Count);
        Assert.Equal(GameModel.UILevel, mGameData.mGameModel);
    }

    [Fact]
    public void PauseContinuesRestartsAndGoesHome()
    {
        Game.StartLevel(1);
        Game.Hit(Game.PieceAt(2.5f, 3.94f));
        // Counted before the restart so the test can show that restarting reuses the same number
        // of piece objects instead of adding more.
        int pieceObjects = Engine.Objects.Count(go => go != null && go.GetComponent<ChunkCollider>() != null);

        Game.Do("click PauseButton");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new[] { "UISetting" }, Game.OpenPanels());
        // AssertSlides waits 0.5 seconds while the time scale is 0, so the slide-in must run on
        // unscaled time.
        Game.AssertSlides(Game.Find("MovingBox").GetComponent<HCTweenRectTranPosition>());
        Game.Do("click ContinueButton");
        Assert.Equal(new[] { "UIBattle" }, Game.OpenPanels());
        Assert.Equal(1, Time.timeScale);
        Assert.True(mGameData.OnBattle);

        Game.Do("click PauseButton", "click MovingBox/AgainButton", "wait 0.3");
        Assert.Equal(new[] { "UIBattle" }, Game.OpenPanels());
        // 14 is the square count the first level starts with, and the piece hit earlier must be
        // back.
        Assert.Equal(14, mGameData.currentSquareCount);
        Assert.False(Game.PieceAt(2.5f, 3.94f).isDestory);
        Assert.Equal(pieceObjects, Engine.Objects.Count(go => go != null && go.GetComponent<ChunkCollider>() != null));

        Game.Do("click PauseButton", "click BackHomeButton");
        Game.AssertSlides(Game.Find("UIMain/BottomBox").GetComponent<HCTweenRectTranPosition>());
        Assert.Equal(new[] { "UIMain" }, Game.OpenPanels());
        Assert.False(mGameData.OnBattle);
        Assert.Equal(16, Game.Pieces().Count);
    }

    [Fact]
    public void BattlePropButtonsSpendStockAndOpenTheShopAtZero()
    {
        // Starting with one of each stock lets the first click of each button spend the last unit.
        Game.StartLevel(1, 1, 1);

        Game.Do("click Shoot");
        Assert.Equal(0, mGameData.DBPropNums["0"]);
        Assert.Equal("X0", TextOf("Shoot/Text"));
        // The pool goes from the single paddle ball to 4 after Shoot, and Clone then triples those
        // 4 to 12.
        Assert.Equal(4, Game.Gun._WorldBallsPool.Count);
        Game.Do("click Clone", "wait 0.1");
        Assert.Equal("X0", TextOf("Clone/Text"));
        Assert.Equal(12, Game.Gun._WorldBallsPool.Count);

        // With the shoot stock at 0, the same button pauses the game and opens the shop instead.
        Game.Do("click Shoot");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new[] { "UIShop" }, Game.OpenPanels());
        Game.AssertSlides(Game.Pm.uIShop.item[0]);
        Game.Do("click Panel");
        Assert.Equal(new[] { "UIBattle" }, Game.OpenPanels());
        Assert.Equal(1, Time.timeScale);
        // Dragging from x 540 to 900 must move the paddle right, which shows input is back with
        // the battle once the shop closes.
        Game.Do("wait 0.3", "press 540 400", "move 900 400");
        Assert.True(Game.Paddle.position.x > 3.5f);
    }

    [Fact]
    public void ShopAdGivesBothPropsAndPurchasesNeedPayment()
    {
        Game.Boot();
        Game.Do("click Shop", "wait 0.3");
        Assert.Equal(new[] { "UIMusic", "UIShop" }, Game.OpenPanels());

        // The ad raises both stocks to 3 and writes them into the PlayerData JSON, while the award
        // tip shows 1 of each item.
        Game.Do("click AdButton");
        Assert.Equal(3, mGameData.DBPropNums["0"]);
        Assert.Equal(3, mGameData.DBPropNums["1"]);
        Assert.Contains("\"PropDB\":{\"0\":3,\"1\":3}", PlayerPrefs.GetString("PlayerData"));
        Assert.Equal(new[] { "UIAwardTip", "UIMusic" }, Game.OpenPanels());
        Assert.Equal(new[] { "1", "1" }, new[] { "Item0/Count", "Item1/Count" }.Select(TextOf));
        Game.Do("click OKButton");
        Assert.Equal(new[] { "UIMusic", "UIShop" }, Game.OpenPanels());

        // With no Purchaser.TestAnswer set, both buys change nothing. With answer 1, a shoot buy
        // takes 3 to 23 and a clone buy takes 3 to 18. The tip then shows a single row, so Item1
        // is hidden and Item0 shows the count of 15.
        Game.Do("click BuyShootButton", "click BuyCloneButton");
        Assert.Equal(3, mGameData.DBPropNums["0"]);
        Assert.Equal(3, mGameData.DBPropNums["1"]);
        Purchaser.TestAnswer = 1;
        Game.Do("click BuyShootButton");
        Assert.Equal(23, mGameData.DBPropNums["0"]);
        Assert.False(Game.Find("Item1").activeSelf);
        Game.Do("click OKButton", "click BuyCloneButton");
        Assert.Equal(18, mGameData.DBPropNums["1"]);
        Assert.Equal("15", TextOf("Item0/Count"));

        Game.Do("click OKButton", "click BackHome", "wait 0.3");
        Assert.Equal(new[] { "UIMain" }, Game.OpenPanels());
        Game.Do("click StartButton", "wait 0.3", "press 540 400", "move 900 400");
        Assert.True(Game.Paddle.position.x > 3.5f);
    }

    [Fact]
    public void SkippedOrFailedAdRunsItsCallbackThenContinue()
    {
        Game.Boot();
        List<string> calls = new List<string>();
        foreach (ShowResult result in new[] { ShowResult.Skipped, ShowResult.Failed })
        {
            // NextResult sets the outcome of the next ShowUnityAd. Each result must call only its
            // own callback and then the continue callback, and never the finished one.
            Advertisement.NextResult = result;
            UnityAdsAndAdmob.ShowUnityAd(() => calls.Add("finished"), () => calls.Add("skipped"), () => calls.Add("failed"), () => calls.Add("continue"));
        }
        Assert.Equal(new[] { "skipped", "continue", "failed", "continue" }, calls);
    }

    [Fact]
    public void MusicButtonsSwitchEveryEffectSoundAndAgree()
    {
        Game.Boot();
        // Every AudioSource on the sound manager is checked, so each effect source must follow the
        // toggle.
        AudioSource[] sources = SoundManager.Instance.GetComponents<AudioSource>();

        Game.Do("click UIMain/BottomBox/Music");
        Assert.All(sources, s => Assert.False(s.enabled));
        Game.Do("click LevelSelectButton");
        // The Close child of a music button is shown only while sound is on, on both the
        // level-select button and the main-panel button.
        Assert.False(Game.Find("UIMusic/Music/Close").activeSelf);
        Game.Do("click UIMusic/Music", "click BackHome", "wait 0.3");
        Assert.All(sources, s => Assert.True(s.enabled));
        Assert.True(Game.Find("UIMain/BottomBox/Music/Close").activeSelf);

        Game.Do("click StartButton", "wait 0.3");
        WinLevel();
        // Sound stays on through a level change, and a forced heart prop must then play the Prop2
        // clip on one of the sources.
        Game.Do("click NextButton", "wait 2");
        Assert.All(sources, s => Assert.True(s.enabled));
        Game.SetWeights(1, 0, 0, 0);
        Game.DropProp(2.5f);
        Assert.Contains(sources, s => s.playedClip != null && s.playedClip.name == "SoundClip/Prop2");

        // Toggling from the level-select panel must switch sound off and also update the main
        // panel's button.
        Game.Do("click PauseButton", "click BackHomeButton", "wait 2", "click LevelSelectButton", "wait 0.5");
        Game.Do("click UIMusic/Music", "click UnLock", "wait 0.3");
        Assert.All(sources, s => Assert.False(s.enabled));
        Assert.False(Game.Find("UIMusic/Music/Close").activeSelf);
        Assert.False(Game.Find("UIMain/BottomBox/Music/Close").activeSelf);
    }
}
