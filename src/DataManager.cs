/*
 * Loads and saves player progress through PlayerPrefs as JSON strings: "PlayerData" holds MaxLevel
 * and the prop counts, and "JdataStar" holds one entry per level ID. All of it lives in static
 * fields of mGameData and in _LevelItems, so call order matters. DataLoadingAwake loads player
 * data first so that MaxLevel is known, then writes it back. It then builds one level item per
 * level-builder entry, and only after that derives the lock states. Prop counts change through
 * AddPropNum or ReducePropNum, and each change is saved at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;
using UnityEngine.Advertisements;

public class DataManager : MonoBehaviour
{

    /// <summary>
    /// Level entries; DataLoadingAwake appends one per level-builder entry on every run, each
    /// starting locked, and LoadLevelStarInfo then sets their lock state.
    /// </summary>
    public static List<MlevelItem> _LevelItems = new List<MlevelItem>();

    public IEnumerator DataLoadingAwake()
    {
        yield return new WaitForSeconds(.3f);

        LoadPlayerData();
        yield return new WaitForEndOfFrame();
        // Saving straight after loading writes a first run's defaults to PlayerPrefs.
        SavePlayerData();
        yield return new WaitForEndOfFrame();
        int length = GameController._instance.mapRoot.levelBuilder.LevelDBPlist.Count;
        for (int i = 0; i < length; i++)
        {
            _LevelItems.Add(new MlevelItem(i, true, false));
        }
        yield return new WaitForEndOfFrame();
        LoadLevelStarInfo();
    }

    void Start()
    {
    }

    #region 

    /// <summary>
    /// Adds {"ID": currentLevel} under the current level's key only when no entry exists, then
    /// writes the whole table to "JdataStar"; DBJdata must already be loaded.
    /// </summary>
    public static void SaveSuccessStars()
    {
        if (mGameData.DBJdata.ContainsKey(mGameData.currentLevel.ToString()))
        {
        }
        else
        {
            JsonObject tempObj2 = new JsonObject();
            tempObj2.Add("ID", mGameData.currentLevel);
            mGameData.DBJdata.Add(string.Empty +  mGameData.currentLevel, tempObj2);
        }
        PlayerPrefs.SetString("JdataStar", mGameData.DBJdata.ToString());
    }

    //加载关卡数据
    public static void LoadLevelStarInfo()
    {
        // With nothing saved, every level gets an {"ID": n} entry, MaxLevel is reset to 0, only
        // level 0 is unlocked and the table is saved at once.
        if (PlayerPrefs.GetString("JdataStar").Equals(string.Empty) || PlayerPrefs.GetString("JdataStar") == null)
        {
            mGameData.DBJdata = new JsonObject();
            for (int i = 0; i < _LevelItems.Count; i++)
            {
                JsonObject jsonObject = new JsonObject();
                int ID = _LevelItems[i].ID;
                mGameData.MaxLevel = 0;
                jsonObject.Add("ID", ID);
                if (_LevelItems[i].ID == 0)
                { _LevelItems[i].islock = false; }
                else
                { _LevelItems[i].islock = true; }
                mGameData.DBJdata.Add(ID.ToString(), jsonObject);
            }
            PlayerPrefs.SetString("JdataStar", mGameData.DBJdata.ToString());
        }
        else
        {
            // Lock states follow MaxLevel from LoadPlayerData, and only for items whose ID equals
            // their index: MaxLevel 2 opens levels 0 to 2 and locks 3 upward.
            JsonObject jsondata = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(PlayerPrefs.GetString("JdataStar"));
            mGameData.DBJdata = jsondata;
            for (int i = 0; i < _LevelItems.Count; i++)
            {
                if (mGameData.DBJdata.ContainsKey( _LevelItems[i].ID.ToString()))
                {
                    if (i == _LevelItems[i].ID)
                    {
                        if (i <= mGameData.MaxLevel)
                        {
                            _LevelItems[i].islock = false;
                        }
                        else if (i > mGameData.MaxLevel)
                        {
                            _LevelItems[i].islock = true;
                        }
                    }
                }
                else
                {
                    // A level missing from the saved table gets an entry in memory only; it is
                    // written when the table is next saved.
                    JsonObject jsonObject = new JsonObject();
                    jsonObject.Add("ID", _LevelItems[i].ID);
                    mGameData.DBJdata.Add(string.Empty +  _LevelItems[i].ID, jsonObject);
                }
            }
        }
    }

    //存取最大关卡次数-道具数据
    public static void SavePlayerData()
    {
        // Writes MaxLevel and the counts for keys "0" to DBPropNums.Count - 1 into DBPlayerData,
        // using 0 for any missing key, then saves it as "PlayerData"; the PropDB object must
        // already exist, so LoadPlayerData runs first.
        mGameData.DBPlayerData["MaxLevel"] = mGameData.MaxLevel;
        JsonObject tempPropDB = mGameData.DBPlayerData.GetJsonObject("PropDB");
        for (int i = 0; i < mGameData.DBPropNums.Count; i++)
        {
            if (mGameData.DBPropNums.ContainsKey(i.ToString()))
            {
                tempPropDB[i.ToString()] = mGameData.DBPropNums[i.ToString()];
            }
            else
            {
                tempPropDB.Add(i.ToString(), 0);
            }
        }
        PlayerPrefs.SetString("PlayerData", mGameData.DBPlayerData.ToString());
    }

    public static void LoadPlayerData()
    {
        // First run: MaxLevel is 0, and props "0" and "1" start with 2 each in DBPropNums.
        if (PlayerPrefs.GetString("PlayerData").Equals(string.Empty) || PlayerPrefs.GetString("PlayerData") == null)
        {
            mGameData.DBPlayerData = new JsonObject();
            mGameData.DBPlayerData.Add("MaxLevel", 0);
            JsonObject tempPropDB = new JsonObject();
            for (int i = 0; i < 2; i++)
            {
                mGameData.DBPropNums.Add(string.Empty + i, 2);
            }
            mGameData.DBPlayerData.Add("PropDB", tempPropDB);
        }
        else
        {
            // Saved data: MaxLevel and the counts of props 0 and 1 are read back, and a missing
            // count becomes 0 and is added to PropDB. DBPropNums.Add throws on keys already
            // present, so this runs once per session.
            mGameData.DBPlayerData = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(PlayerPrefs.GetString("PlayerData"));
            if (mGameData.DBPlayerData.ContainsKey("MaxLevel"))
            {
                mGameData.MaxLevel = mGameData.DBPlayerData.GetInt("MaxLevel");
            }
            if (mGameData.DBPlayerData.ContainsKey("PropDB"))
            {
                JsonObject tempPropDB = mGameData.DBPlayerData.GetJsonObject("PropDB");
                for (int i = 0; i < 2; i++)
                {
                    int tempNum = 0;
                    if (tempPropDB.ContainsKey(i + string.Empty))
                    {
                        tempNum = tempPropDB.GetInt(i + string.Empty);
                    }
                    else
                    {
                        tempPropDB.Add(string.Empty + i, 0);
                        mGameData.DBPlayerData["PropDB"] = tempPropDB;
                    }
                    mGameData.DBPropNums.Add(i + string.Empty, tempNum);
                }
            }
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// ID must already be a key of DBPropNums; each change is saved at once.
    /// </summary>
    public static void AddPropNum(int ID, int AddNum)
    {
        mGameData.DBPropNums[ID.ToString()] += AddNum;
        SavePlayerData();
    }

    public static void ReducePropNum(int ID, int ReduceNum)
    {
        mGameData.DBPropNums[ID.ToString()] -= ReduceNum;
        SavePlayerData();
    }

    public static void SavePlayerDataNormal()
    {
    }
    #endregion
}
