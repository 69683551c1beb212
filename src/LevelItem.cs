/*
 * Shows one level button in the level-select list as locked or unlocked, and starts that level
 * when it is clicked. UILevelSelect creates the items, sets id and calls OpenLock. A click closes
 * the current panel, opens the battle UI, loads the level data and switches the game mode to level
 * battle.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关卡类型
/// </summary>
public class LevelItem : MonoBehaviour
{
    private Button levelButton;
    public int id;


    private GameObject lockObj;
    private GameObject unLockObj;

    void Start()
    {
        levelButton = transform.Find("UnLock").GetComponent<Button>();

        lockObj = transform.Find("Lock").gameObject;
        unLockObj = transform.Find("UnLock").gameObject;
        levelButton.onClick.AddListener(OnLevelButtonClick);

    }

    /// <summary>
    /// Looks up the children again because UILevelSelect calls this right after Instantiate, before
    /// Start has filled the fields. 1 unlocks and 0 locks; any other value leaves the item as it
    /// is.
    /// </summary>
    public void OpenLock(int index,bool noPass = false)
    {
        lockObj = transform.Find("Lock").gameObject;
        unLockObj = transform.Find("UnLock").gameObject;
        levelButton = transform.Find("UnLock").GetComponent<Button>();
        if (index == 1) //解锁状态
        {
            levelButton.enabled = true;
            lockObj.SetActive(false);
            unLockObj.SetActive(true);
            
        }

        else if (index == 0) //锁状态
        {
            levelButton.enabled = false;
            lockObj.SetActive(true);
            unLockObj.SetActive(false);
        }
    }

    void OnLevelButtonClick()
    {
        SoundManager.Instance.PlayClickButtonAudio();

        PanelManager.instance.uiMain.InitMusic();

        GameController._instance.pm.CloseCurrentPanel();

        GameController._instance.OpenUIBattle();

        // Level data takes a number one above id, while currentLevel keeps id itself: id 0 loads
        // level 1.
        GameController._instance.mapRoot.levelBuilder.OnInitLevelData(id + 1);

        mGameData.currentLevel = id;

        GameController._instance.mLogicScheduler.Schedule(()=> {
            mGameData.mGameModel = GameModel.LevelBattle;
        }, 0.2f);

    }

}
