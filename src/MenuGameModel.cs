/*
 * Declares the game's shared state: the menu/battle mode enum, the per-level item that carries
 * lock state, and mGameData. mGameData is a class of static fields that the other classes use
 * directly. Static fields keep their values across scene loads for as long as the app runs.
 */
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu state the game starts in (Home is the same state) and the battle.
/// </summary>
public enum GameModel
{
    UILevel,
    /// <summary>
    /// Home has the same value as UILevel, so a check against either one matches both.
    /// </summary>
    Home = UILevel,
    LevelBattle,
}

public class MlevelItem
{
    public int ID;
    public bool isPass;
    public bool islock;
    /// <summary>
    /// The argument order is id, islock, isPass, unlike the field order.
    /// </summary>
    public MlevelItem(int _id, bool _islock, bool _isPass)
    {
        ID = _id;
        islock = _islock;
        isPass = _isPass;
    }
}

public class mGameData
{
    /// <summary>
    /// Level table keyed by level ID as a string; set by DataManager.LoadLevelStarInfo and null
    /// until then.
    /// </summary>
    public static JsonObject DBJdata;
    /// <summary>
    /// Holds MaxLevel and a PropDB object of prop counts; set by DataManager.LoadPlayerData.
    /// </summary>
    public static JsonObject DBPlayerData;

    public static Dictionary<string, bool> DBBallPerfabs = new Dictionary<string, bool>();//key 编号-true 未解锁 -false 已解锁
    public static Dictionary<string, int> DBPropNums = new Dictionary<string, int>();//key 编号-解锁数量

    public static string SignInTimer = string.Empty;
    public static bool hasDropPoint = false;
    public static bool isFirst = true;
    public static Vector2 dropPoint = new Vector2(0f, -4f);
    public static Vector2 Origin = new Vector2(0, -4f);
    public static Vector3 RefPoint = Vector3.zero;

    public static bool OnBattle = false;
    public static GameModel mGameModel = GameModel.UILevel;
    public static int CurrentBallPerfabs = 0;
    public static int BallNum = 0;
    public static int squareScore = 0;
    public static string gameResult = "victory";
    public static int successStars = 0;
    public static int TotalScore = 0;
    public static int CurrentScore = 0;
    public static int MaxLevel = 0;
    public static int currentLevel = 0;
    public static int gainScore = 0;
    public static int currentLives = 2;
    public static int currentSquareCount = 0;

    /// <summary>
    /// Backed by a string: the getter parses it with int.Parse and the setter stores the number's
    /// text.
    /// </summary>
    public static int CurrentGems
    {
        get
        {
            return int.Parse(_currentGems);
        }
        set
        {
            _currentGems = value.ToString();
        }
    }
    public static int CurrentSignInTimes
    {
        get { return int.Parse(_currentSignInTimes); }
        set {
            _currentSignInTimes = value.ToString();
        }
    }
    private static string _currentGems = "0";
    private static string _currentSignInTimes = "0";

    public static Dictionary<string, string> gameDataDic = new Dictionary<string, string>();
    public static Dictionary<string, string> gameBattleWeight = new Dictionary<string, string>();
    public static Dictionary<string, string> languagesENDic = new Dictionary<string, string>();
    public static Dictionary<string, string> languagesCNDic = new Dictionary<string, string>();
    public static Dictionary<string, string> currentLanguageDic;
    public static string language = "EN";
}
