/*
 * Checks the boot state and the ways into a level: the main-panel backdrop, the start button
 * choosing the saved level, and the clamp for a saved level past the last one. It also checks the
 * level-select lock display, and that progress and stocks are read back after a reboot that keeps
 * the prefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootsToMainPanelOverBackdropWithThreeBouncingBalls()
    {
        Game.Boot();

        Assert.Equal(new[] { "UIMain" }, Game.OpenPanels());
        Assert.Equal(16, Game.Pieces().Count);
        // Three balls must be moving on the backdrop. Comparing one position across half a second
        // shows they really advance.
        Assert.Equal(3, Game.MovingBalls().Count);
        Vector3 before = Game.MovingBalls()[0].transform.position;
        Player.Wait(0.5f);
        Assert.NotEqual(before, Game.MovingBalls()[0].transform.position);
        Assert.Equal(3, DataManager._LevelItems.Count);
        // Boot must also start analytics and leave the rewarded ad ready.
        Assert.Contains("StartWithAppKeyAndChannelId:local-umeng-key,local", Umeng.Analytics.Calls);
        Assert.True(Advertisement.IsReady("rewardedVideo"));
    }

    [Fact]
    public void StartButtonPlaysFurthestUnlockedLevelWithBallOnPaddle()
    {
        // StartLevel(2) saves MaxLevel 1, so the start button opens the 0-based level 1, with a
        // BoomSquare and 21 squares.
        Game.StartLevel(2);

        Assert.Equal(new[] { "UIBattle" }, Game.OpenPanels());
        Assert.Equal(1, mGameData.currentLevel);
        Assert.Equal(GameModel.LevelBattle, mGameData.mGameModel);
        Assert.Equal("BoomSquare", Game.PieceAt(2.5f, 4.44f).name);
        Assert.Equal(21, mGameData.currentSquareCount);
        // Dragging from x 700 to 800 moves the paddle, and the unlaunched ball must follow it,
        // staying 0.14 above.
        Game.Do("press 700 400", "move 800 400", "wait 0.1");
        RigdiBall ball = Game.Gun._WorldBallsPool.Single();
        Assert.True(Game.Paddle.position + Vector3.up * 0.14f == ball.transform.position);
        Assert.True(Game.Paddle.position.x > 3f);
    }

    [Fact]
    public void StartButtonClampsSavedLevelToLastOne()
    {
        // The saved MaxLevel 6 is past the three level items, so the start button plays the last
        // one, level 2.
        Game.StartLevel(7);

        Assert.Equal(2, mGameData.currentLevel);
        Assert.Equal("RowBar", Game.PieceAt(0f, 3.94f).name);
    }

    [Fact]
    public void LevelSelectShowsLocksAndStartsAnUnlockedLevel()
    {
        Game.Boot();
        Game.Do("click LevelSelectButton", "wait 0.5");

        LevelItem[] items = Engine.Objects.Where(go => go != null && go.activeInHierarchy)
            .Select(go => go.GetComponent<LevelItem>()).Where(i => i != null).ToArray();
        // Items appear in id order. Item 0 shows its UnLock child with the text 1, item 1 shows no
        // UnLock, and item 2 shows its Lock.
        Assert.Equal(new[] { 0, 1, 2 }, items.Select(i => i.id));
        Assert.True(items[0].transform.Find("UnLock").gameObject.activeSelf);
        Assert.False(items[1].transform.Find("UnLock").gameObject.activeSelf);
        Assert.True(items[2].transform.Find("Lock").gameObject.activeSelf);
        Assert.Equal("1", items[0].transform.Find("UnLock/Text").GetComponent<UnityEngine.UI.Text>().text);

        // The indexed UnLock click leaves level select open, while the plain UnLock click starts
        // level 0 with 14 squares.
        Game.Do("click UnLock 2");
        Assert.Equal(new[] { "UILevelSelect", "UIMusic" }, Game.OpenPanels());
        Game.Do("click UnLock", "wait 0.3");
        Assert.Equal(new[] { "UIBattle" }, Game.OpenPanels());
        Assert.Equal(0, mGameData.currentLevel);
        Assert.Equal(14, mGameData.currentSquareCount);
    }

    [Fact]
    public void ProgressAndStocksSurviveRestart()
    {
        Game.StartLevel(1);
        // Stocks move from 2 and 2 to 1 and 5, and the cleared level raises MaxLevel to 1.
        // Boot(true) keeps the prefs, so all of these must reload.
        DataManager.ReducePropNum(0, 1);
        DataManager.AddPropNum(1, 3);
        foreach (ChunkCollider piece in Game.Pieces())
        {
            Game.Hit(piece, piece.Score);
        }

        Game.Boot(true);

        Assert.Equal(1, mGameData.MaxLevel);
        Assert.Equal(1, mGameData.DBPropNums["0"]);
        Assert.Equal(5, mGameData.DBPropNums["1"]);
        Assert.False(DataManager._LevelItems[1].islock);
        Assert.True(DataManager._LevelItems[2].islock);
        Game.Do("click StartButton", "wait 0.3");
        Assert.Equal(1, mGameData.currentLevel);
    }
}
