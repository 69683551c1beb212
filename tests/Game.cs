using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Boots the scene the player builds, with fresh statics, and drives it as the player does.
/// </summary>
static class Game
{
    public static MapRoot Map => GameController._instance.mapRoot;
    public static BBGun Gun => Map.shootGun;
    public static PanelManager Pm => PanelManager.instance;
    public static Transform Paddle => Gun.MovingColliderTrans;

    static Game()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "block-breaker-tests.json"));
    }

    public static void Boot(bool keepSave = false)
    {
        Engine.Reset();
        if (!keepSave)
        {
            PlayerPrefs.DeleteAll();
        }
        DataManager._LevelItems.Clear();
        mGameData.DBPropNums.Clear();
        mGameData.MaxLevel = mGameData.currentLevel = mGameData.currentSquareCount = 0;
        mGameData.currentLives = 2;
        mGameData.OnBattle = false;
        mGameData.mGameModel = GameModel.UILevel;
        Scene.Build();
        Player.Wait(1);
    }

    /// <summary>
    /// Saved progress of an earlier start: MaxLevel (0-based) and the two prop stocks.
    /// </summary>
    public static void Save(int maxLevel, int shoot = 2, int clone = 2)
    {
        PlayerPrefs.SetString("PlayerData", "{\"MaxLevel\":" + maxLevel + ",\"PropDB\":{\"0\":" + shoot + ",\"1\":" + clone + "}}");
        PlayerPrefs.SetString("JdataStar", "{\"0\":{\"ID\":0},\"1\":{\"ID\":1},\"2\":{\"ID\":2}}");
    }

    /// <summary>
    /// Boots and plays level n (1-based) through the start button.
    /// </summary>
    public static void StartLevel(int level, int shoot = 2, int clone = 2)
    {
        PlayerPrefs.DeleteAll();
        Save(level - 1, shoot, clone);
        Boot(true);
        Do("click StartButton", "wait 0.3");
    }

    public static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Player.Run(line);
        }
    }

    /// <summary>
    /// The level's prop weights, as MapRoot reads them from a level file.
    /// </summary>
    public static void SetWeights(int heart, int scatter, int split, int none)
    {
        Map.initPropCreate(SimpleJson.SimpleJson.DeserializeObject<SimpleJson.JsonObject>("{\"AddHeard\":\"" + heart
            + "\",\"scattering\":\"" + scatter + "\",\"Spliting\":\"" + split + "\",\"Null\":\"" + none + "\"}"));
    }

    /// <summary>
    /// Drops a prop just above the paddle's height and lets it fall there.
    /// </summary>
    public static void DropProp(float x)
    {
        Map.OnCreateProp(new Vector3(x, Paddle.position.y + 0.6f, 0));
        Player.Wait(0.6f);
    }

    public static void Launch()
    {
        Do("press 540 400", "release", "wait 0.2");
    }

    /// <summary>
    /// Sends every ball in play down past the paddle onto the bottom sensor.
    /// </summary>
    public static void LoseBalls(float wait = 0.5f)
    {
        foreach (RigdiBall ball in Gun._WorldBallsPool)
        {
            ball.transform.position = new Vector3(0.3f, 1.6f, 0);
            ball.SetDirectionVec2(Vector2.down);
            ball.Moving();
        }
        Player.Wait(wait);
    }

    public static List<ChunkCollider> Pieces()
    {
        return Map.BaseColliders.Where(c => c.gameObject.activeInHierarchy && !c.isDestory).ToList();
    }

    public static ChunkCollider PieceAt(float x, float y)
    {
        return Map.BaseColliders.Single(c => Vector3.Distance(c.transform.position, new Vector3(x, y, 0)) < 0.01f);
    }

    public static void Hit(ChunkCollider piece, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            piece.gameObject.SendMessage("OnRaycast", 1);
        }
    }

    public static string[] OpenPanels()
    {
        return Engine.Objects.Where(go => go != null && go.activeInHierarchy && go.GetComponent<BaseView>() != null)
            .Select(go => go.name).OrderBy(n => n).ToArray();
    }

    public static GameObject Find(string path)
    {
        return Engine.Objects.Last(go => go != null && Player.PathOf(go).EndsWith(path));
    }

    public static List<AdditionCollider> Props()
    {
        return Engine.Objects.Where(go => go != null && go.activeInHierarchy)
            .Select(go => go.GetComponent<AdditionCollider>()).Where(p => p != null).ToList();
    }

    public static List<RigdiBall> MovingBalls()
    {
        return Engine.Objects.Where(go => go != null && go.activeInHierarchy)
            .Select(go => go.GetComponent<Rigidbody2D>())
            .Where(b => b != null && !b.isKinematic && b.velocity.magnitude > 0 && b.GetComponent<RigdiBall>() != null)
            .Select(b => b.GetComponent<RigdiBall>()).ToList();
    }

    /// <summary>
    /// A box that has just started its slide-in is between its Form (10 above To) and To, then lands on To.
    /// </summary>
    public static void AssertSlides(HCTweenRectTranPosition hct)
    {
        Assert.InRange(hct.transform.position.y, hct.To.y + 1, hct.Form.y + 0.01f);
        Player.Wait(0.5f);
        Assert.Equal(hct.To, hct.transform.position);
    }
}
