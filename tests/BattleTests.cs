/*
 * xUnit tests that start level 1 through Game and then drive it with scripted finger commands,
 * timed waits via Player.Wait and direct calls on squares and the map. They check that the paddle
 * is clamped and that a release launches a ball, that a launched ball breaks a square and a broken
 * one takes no more hits, and that prop drops follow the weights set and the CurrentSequence
 * counter.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    [Fact]
    public void FingerMovesPaddleWithinBoundsAndReleaseLaunches()
    {
        Game.StartLevel(1);

        Game.Do("press 540 400", "move 5000 400");
        // Finger positions far past either screen edge leave the paddle at x 5.13 on the right and
        // -0.13 on the left, checked to three decimals.
        Assert.Equal(5.13f, Game.Paddle.position.x, 3);
        Game.Do("move -5000 400");
        Assert.Equal(-0.13f, Game.Paddle.position.x, 3);
        Game.Do("move 540 400", "release", "wait 0.1");
        RigdiBall ball = Game.Gun._WorldBallsPool.Single();
        Assert.True(Game.Gun.isShooting);
        Assert.True(ball.GetComponent<Rigidbody2D>().velocity.y > 0);
        Assert.True(ball.transform.position.y > 2.3f);
    }

    [Fact]
    public void LaunchedBallHitsTheSquareAboveTheFinger()
    {
        Game.StartLevel(1);
        Game.Launch();
        Player.Wait(0.5f);

        Assert.True(Game.PieceAt(2.5f, 3.94f).isDestory);
        Assert.Equal(13, mGameData.currentSquareCount);
    }

    [Fact]
    public void HitsTakeAttackOffScoreAndBrokenSquareTakesNoMoreHits()
    {
        Game.StartLevel(1);
        ChunkCollider square = Game.PieceAt(1f, 4.44f);

        Game.Hit(square);
        Assert.Equal(1, square.Score);
        Assert.True(square.gameObject.activeSelf);
        Game.Hit(square);
        Assert.False(square.gameObject.activeSelf);
        // A ray hit on the broken square must not count it again, so the count stays at 13.
        square.OnRaycast(1);
        Assert.Equal(13, mGameData.currentSquareCount);
    }

    [Fact]
    public void BreakingDropsPropsByWeightOnePerTwoSecondsAtMostEight()
    {
        Game.StartLevel(1);
        Game.SetWeights(0, 1, 0, 0);
        Game.Map.OnCreateProp(new Vector3(1, 5, 0));
        Game.Map.OnCreateProp(new Vector3(2, 5, 0));

        AdditionCollider prop = Game.Props().Single(p => p.transform.position.y > 4);
        Assert.Equal(PropType.scattering, prop.propType);
        Assert.Equal(1, Game.Map.CurrentSequence);

        // At a CurrentSequence of 8 no drop adds to it even after 2.1 seconds; reset to 1 with
        // only the fourth weight set, a drop leaves it at 1.
        Game.Map.CurrentSequence = 8;
        Player.Wait(2.1f);
        Game.Map.OnCreateProp(new Vector3(1, 5, 0));
        Assert.Equal(8, Game.Map.CurrentSequence);
        Game.SetWeights(0, 0, 0, 1);
        Game.Map.CurrentSequence = 1;
        Game.Map.OnCreateProp(new Vector3(1, 5, 0));
        Assert.Equal(1, Game.Map.CurrentSequence);
    }
}
