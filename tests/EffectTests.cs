/*
 * Checks, on a freshly started first level, that a particle effect keeps running while the game is
 * paused and that a FallDownObj falls, rebounds above its floor and then hides. The second test
 * builds bare BaseBall objects that cast both rays from the ball's own transform, then checks what
 * the rays do at the paddle, at the bottom and at a block.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
    [Fact]
    public void EffectsRunWhilePausedAndFallDownObjBouncesThenHides()
    {
        Game.StartLevel(1);
        GameObject effect = Game.Props()[0].heartEffect;
        effect.SetActive(true);

        Game.Do("click PauseButton", "wait 0.5");
        // Pausing sets the time scale to 0, as PanelTests asserts, so a particle time of 0.5 after
        // a 0.5-second wait shows the effect runs on unscaled time.
        Assert.Equal(0.5f, effect.GetComponent<ParticleSystem>().time, 1);

        Game.Do("click ContinueButton");
        GameObject drop = new GameObject("Drop");
        drop.transform.localPosition = new Vector3(0, 5, 0);
        drop.AddComponent<FallDownObj>().Emite(2f);
        List<float> heights = new List<float>();
        for (int i = 0; i < 55; i++)
        {
            Player.Wait(Player.FrameTime);
            heights.Add(drop.transform.localPosition.y);
        }
        // Emite(2f) is the floor height. The first frame below 2.05 counts as landing, and a later
        // height above 2.2 proves a rebound. Requiring landed > 0 also requires the drop to start
        // above the floor.
        int landed = heights.FindIndex(y => y < 2.05f);
        Assert.True(landed > 0 && heights.Skip(landed).Max() > 2.2f);
        Player.Wait(0.2f);
        Assert.Equal(2f, drop.transform.localPosition.y);
        Assert.False(drop.activeSelf);
    }

    static BaseBall RayBall(Vector3 position, Vector2 direction)
    {
        GameObject go = new GameObject("RayBall");
        go.SetActive(false);
        go.layer = Scene.BallLayer;
        go.transform.position = position;
        go.AddComponent<CircleCollider2D>().radius = 0.1f;
        GameObject sprite = new GameObject("Sprite");
        sprite.transform.SetParent(go.transform, false);
        sprite.AddComponent<SpriteRenderer>();
        BaseBall ball = go.AddComponent<BaseBall>();
        ball.NumOfRays = 2;
        ball.RayPoint = new[] { go.transform, go.transform };
        go.SetActive(true);
        ball.SetDirectionVec2(direction);
        ball.Moving();
        // One frame lets the rays be cast before the caller reads the ball.
        Player.Wait(Player.FrameTime);
        return ball;
    }

    [Fact]
    public void BaseBallRaysTurnOffPaddleEndAtSensorAndHitBlocks()
    {
        Game.StartLevel(1);

        Assert.True(RayBall(Game.Paddle.position + Vector3.up * 0.15f, Vector2.down).BallDir.y > 0);
        Assert.True(RayBall(new Vector3(0.3f, 1.5f, 0), Vector2.down).GetIsDestory());
        RayBall(new Vector3(1f, 3.6f, 0), Vector2.up);
        Assert.True(Game.PieceAt(1f, 3.94f).isDestory);
    }
}
