/*
 * Plays short battle rounds and checks props, special squares, ball loss and a cleared level.
 * SetWeights gives a single prop kind all the weight, and DropProp releases that prop just above
 * the paddle's height. CurrentSequence on MapRoot must be back at 0 once a prop is caught or has
 * fallen away. Ball loss goes through LoseBalls, which sends every pooled ball down onto the
 * bottom sensor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests
{
    [Fact]
    public void HeartGivesLifeUpTo99AndPropAtBottomFreesItsSlot()
    {
        Game.StartLevel(1);
        Game.SetWeights(1, 0, 0, 0);

        // Boot sets lives to 2, so one heart gives 3, shown as X3.
        Game.DropProp(2.5f);
        Assert.Equal(3, mGameData.currentLives);
        Assert.Equal("X3", Game.Find("LifeInfo/Text").GetComponent<Text>().text);
        Assert.Equal(0, Game.Map.CurrentSequence);

        Player.Wait(1.5f);
        // At 99, a further heart leaves the lives unchanged.
        mGameData.currentLives = 99;
        Game.DropProp(2.5f);
        Assert.Equal(99, mGameData.currentLives);
        Assert.Equal(0, Game.Map.CurrentSequence);

        Player.Wait(1.5f);
        // A prop dropped at x 0.3 instead of 2.5 keeps the sequence at 1 until it reaches the
        // bottom. It then frees it to 0 without giving a life.
        Game.DropProp(0.3f);
        Assert.Equal(1, Game.Map.CurrentSequence);
        Player.Wait(0.6f);
        Assert.Equal(0, Game.Map.CurrentSequence);
        Assert.Equal(99, mGameData.currentLives);
    }

    [Fact]
    public void ScatterSendsThreeBallsAndSplitTriplesTheBallsInPlay()
    {
        Game.StartLevel(1);

        Game.SetWeights(0, 1, 0, 0);
        Game.DropProp(2.5f);
        // Scatter adds three upward balls to the one on the paddle, and split then triples those 4
        // to 12.
        Assert.Equal(4, Game.Gun._WorldBallsPool.Count);
        Assert.Equal(3, Game.Gun._WorldBallsPool.Count(b => b.GetComponent<Rigidbody2D>().velocity.y > 0));

        Player.Wait(1.5f);
        Game.SetWeights(0, 0, 1, 0);
        Game.DropProp(2.5f);
        Assert.Equal(12, Game.Gun._WorldBallsPool.Count);
    }

    [Fact]
    public void BarsHitEverySquareInTheirRowOrColumn()
    {
        Game.StartLevel(3);

        // A ball fired down onto the bar at (0, 3.94) must destroy every square below y 4. It must
        // also leave the square above at Score 2 and show the bar's lightning effect.
        Game.Gun.CreateABall2PosByDir(new Vector3(0f, 3.94f, 0), Vector3.down);
        Player.Wait(0.1f);
        Assert.All(Game.Map.BaseColliders.Where(c => c.colliderType == ColliderType.square && c.transform.position.y < 4f),
            c => Assert.True(c.isDestory));
        Assert.Equal(2, Game.PieceAt(0.5f, 4.94f).Score);
        Assert.True(Game.PieceAt(0f, 3.94f).transform.Find("effects_shandian").gameObject.activeSelf);

        // The second bar, at (2.5, 4.94), must leave the two squares checked at y 5.44 with Scores
        // 2 and 3.
        Game.Gun.CreateABall2PosByDir(new Vector3(2.5f, 4.94f, 0), Vector3.down);
        Player.Wait(0.1f);
        Assert.Equal(2, Game.PieceAt(2.5f, 5.44f).Score);
        Assert.Equal(3, Game.PieceAt(2f, 5.44f).Score);
    }

    [Fact]
    public void BoomSquareHitsTheSquaresAroundIt()
    {
        Game.StartLevel(2);

        // One hit on the boom square lowers the three squares above it to 1 and destroys its left,
        // right and lower neighbours. It leaves (1.5, 4.44) at 2, and the remaining count must be
        // 15.
        Game.Hit(Game.PieceAt(2.5f, 4.44f));

        Assert.Equal(new[] { 1, 1, 1 }, new[] { 2f, 2.5f, 3f }.Select(x => Game.PieceAt(x, 4.94f).Score));
        Assert.All(new[] { Game.PieceAt(2f, 4.44f), Game.PieceAt(3f, 4.44f), Game.PieceAt(2.5f, 3.94f) }, c => Assert.True(c.isDestory));
        Assert.Equal(2, Game.PieceAt(1.5f, 4.44f).Score);
        Assert.Equal(15, mGameData.currentSquareCount);
    }

    [Fact]
    public void LosingEveryBallCostsALifeAndTheLastShowsTheFailPanel()
    {
        Game.StartLevel(1);
        Game.SetWeights(0, 1, 0, 0);
        // A scatter prop is put in flight before launch, so losing the balls must also free its
        // slot.
        Game.Map.OnCreateProp(new Vector3(1, 5, 0));
        Game.Launch();
        Game.LoseBalls();

        Assert.Equal(1, mGameData.currentLives);
        Assert.Equal(0, Game.Map.CurrentSequence);
        Assert.False(Game.Gun.isShooting);
        // After the first loss, one ball waits 0.14 above the paddle and shooting has stopped.
        Assert.True(Game.Paddle.position + Vector3.up * 0.14f == Game.Gun._WorldBallsPool.Single().transform.position);

        Game.Launch();
        Game.LoseBalls();
        Game.Launch();
        // The last loss waits only 0.05 seconds, so the fail panel must show at once, with lives
        // already reading 2.
        Game.LoseBalls(0.05f);

        Assert.Equal(new[] { "UIMusic", "UISettelment" }, Game.OpenPanels());
        Assert.True(Game.Find("FailPanel").activeSelf);
        Assert.Equal(2, mGameData.currentLives);
        Assert.Contains("FailLevel:Level-1", Umeng.Analytics.Calls);
        Game.AssertSlides(Game.Pm.uISettelment.failHCT);
        // The private scattering-prop queue is read by reflection and must hold 10 again after the
        // fail.
        var pool = (Queue<AdditionCollider>)typeof(MapRoot).GetField("propScatteringQueue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.Map);
        Assert.Equal(10, pool.Count);
    }

    [Fact]
    public void ClearingTheLevelShowsSuccessAndUnlocksTheNext()
    {
        Game.StartLevel(1);

        foreach (ChunkCollider piece in Game.Pieces())
        {
            Game.Hit(piece, piece.Score);
        }

        Assert.Equal(new[] { "UIMusic", "UISettelment" }, Game.OpenPanels());
        Assert.True(Game.Find("SuccessPanel").activeSelf);
        Assert.Empty(Game.Gun._WorldBallsPool);
        Assert.False(mGameData.OnBattle);
        // Clearing with MaxLevel 0 raises it to 1, unlocks the second level item and stores the
        // value in PlayerData.
        Assert.Equal(1, mGameData.MaxLevel);
        Assert.False(DataManager._LevelItems[1].islock);
        Assert.Contains("\"MaxLevel\":1", PlayerPrefs.GetString("PlayerData"));
        Assert.Contains("FinishLevel:Level-1", Umeng.Analytics.Calls);
        Game.AssertSlides(Game.Pm.uISettelment.successHCT[0]);
    }
}
