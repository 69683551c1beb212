/*
 * Drives the end-of-level result screen. ShowSuccessPanel or ShowFailPanel updates the shared
 * mGameData counters, saves progress after a win, reports the outcome through Umeng.GA and shows
 * the matching panel and background. Each panel button plays a click sound and goes through
 * AgainInit, which restarts play through Again and then hides both panels and both backgrounds.
 * The isNext flag is set only by the next button, and it makes Again load the following level
 * instead of replaying the current one. BackHomeInit returns to the main menu, and the two tween
 * methods reset the entrance animations and can replay them.
 */
using UnityEngine;
using UnityEngine.UI;
using Umeng;

public class UISettelment : BaseView
{
    private GameObject successPanel;
    private GameObject failPanel;
    private Button nextButton;
    private Button successAgainButton;
    private Button failAgainButton;
    private Text failTitleText;
    private Text successTitleText;
    private GameObject successBG;
    private GameObject failBG;
    /// <summary>
    /// Set by the next button, then read and cleared in Again; it chooses between loading the
    /// following level and replaying the current one.
    /// </summary>
    private bool isNext;
    
    /// <summary>
    /// Entrance tweens for the success panel; OnHCTweenForSuccess resets all of them and can replay
    /// them.
    /// </summary>
    public HCTweenRectTranPosition[] successHCT;
    public HCTweenRectTranPosition failHCT;
    
    void Awake()
    {
        // Children are found by fixed hierarchy paths, so renaming or moving one in the prefab
        // makes Find return null and this line throw.
        successPanel = transform.Find("Parent/SuccessPanel").gameObject;
        failPanel = transform.Find("Parent/FailPanel").gameObject;
        nextButton = successPanel.transform.Find("NextButton").GetComponent<Button>();
        successAgainButton = successPanel.transform.Find("AgainButton").GetComponent<Button>();
        failAgainButton = failPanel.transform.Find("AgainButton").GetComponent<Button>();
        failTitleText = failPanel.transform.Find("Title").GetComponent<Text>();
        successTitleText = successPanel.transform.Find("Title").GetComponent<Text>();
        successBG = transform.Find("Parent/BG/SuccessBG").gameObject;
        failBG = transform.Find("Parent/BG/FailBG").gameObject;
        nextButton.onClick.AddListener(OnNextButtonClick);
        successAgainButton.onClick.AddListener(OnVictoryAgainButtonClick);
        failAgainButton.onClick.AddListener(OnFailAgainButtonClick);

        // Both result panels start hidden until ShowSuccessPanel or ShowFailPanel is called.
        successPanel.SetActive(false);
        failPanel.SetActive(false);
    }
    void Start()
    {
    }
    private void OnNextButtonClick()
    {
        SoundManager.Instance.PlayClickButtonAudio();
        // Must be set before AgainInit, because Again reads it right away to pick the next-level
        // branch.
        isNext = true;
        AgainInit();
    }
    private void OnVictoryAgainButtonClick()
    {
        SoundManager.Instance.PlayClickButtonAudio();
        AgainInit();
    }
    private void OnFailAgainButtonClick()
    {
        SoundManager.Instance.PlayClickButtonAudio();
        AgainInit();
    }
    public void ShowSuccessPanel()
    {
        SoundManager.Instance.StopBrickAudio();
        mGameData.currentSquareCount = 0;
        // MaxLevel only grows when the cleared level is at or beyond it, so replaying an earlier
        // level leaves it alone. Example: MaxLevel 3 with currentLevel 3 becomes 4, but with
        // currentLevel 1 it stays 3.
        if(mGameData.MaxLevel <= mGameData.currentLevel)
        {
            mGameData.MaxLevel ++;
        }
        // Unlocks the next entry only if one exists. With 10 levels in LevelDBPlist, clearing
        // index 8 unlocks index 9, while clearing index 9 changes nothing.
        if(mGameData.currentLevel< GameController._instance.mapRoot.levelBuilder.LevelDBPlist.Count - 1)
        {
            DataManager._LevelItems[mGameData.currentLevel + 1].islock = false;
        }
        // Saved after the counters and the unlock flag change, so the stored data includes this
        // clear.
        DataManager.SavePlayerData();
        DataManager.SaveSuccessStars();

        successPanel.SetActive(true);
        successBG.SetActive(true);
        // currentLevel is zero-based, so the title shows it plus one.
        successTitleText.text = (mGameData.currentLevel + 1)+"";
        Umeng.GA.FinishLevel("Level-"+(mGameData.currentLevel + 1));
    }
    public void ShowFailPanel()
    {
        SoundManager.Instance.PlayLostAudio();
        SoundManager.Instance.StopBrickAudio();
        failPanel.SetActive(true);
        failBG.SetActive(true);
        mGameData.currentSquareCount = 0;
        // A failure resets lives to 2 for the next attempt.
        mGameData.currentLives = 2;
        failTitleText.text = (mGameData.currentLevel + 1) + "";
        Umeng.GA.FailLevel("Level-" + (mGameData.currentLevel + 1));
    }
    
    void AgainInit()
    {
        // The restart runs first, and then both result panels and backgrounds are hidden,
        // whichever of them was showing.
        Again();
        successPanel.SetActive(false);
        failPanel.SetActive(false);
        failBG.SetActive(false);
        successBG.SetActive(false);
    }

    private void Again()
    {
        GameController._instance.pm.CloseCurrentPanel();
        GameController._instance.OpenUIBattle();
        // Replay branch: resets the gun and rebuilds the current level through mapRoot.AgainInit.
        if (!isNext)
        {
            GameController._instance.mapRoot.shootGun.ReSetGun();
            mGameData.mGameModel = GameModel.UILevel;
            GameController._instance.mapRoot.AgainInit();
        }
        else
        {
            GameController._instance.mapRoot.shootGun.ReSetGun();
            // Next-level branch: the level switch runs inside the ShowAndHide callback, so
            // currentLevel is incremented then and not at once.
            GameController._instance.mapRoot.ShowAndHide(0, delegate()
            {
                mGameData.mGameModel = GameModel.UILevel;
                GameController._instance.mapRoot.CleanAddtionInQueue();
                DataManager.LoadLevelStarInfo();
                GameController._instance.mapRoot.CurrentSequence = 0;
                GameController._instance.mapRoot.shootGun.MovingColliderTrans.gameObject.SetActive(false);
                mGameData.currentLevel++;
                // Clamps to the last index, so pressing next on the final level reloads it.
                // Example: with 10 levels, currentLevel 9 becomes 10 and is clamped back to 9.
                if(mGameData.currentLevel > GameController._instance.mapRoot.levelBuilder.LevelDBPlist.Count - 1)
                {
                    mGameData.currentLevel = GameController._instance.mapRoot.levelBuilder.LevelDBPlist.Count - 1;
                }
                // Called with currentLevel plus one, the same number the result titles display.
                GameController._instance.mapRoot.levelBuilder.OnInitLevelData(mGameData.currentLevel + 1);
            });
            // Cleared here and not inside the callback, so isNext is already false when Again
            // returns.
            isNext = false;
        }
        // In both branches, LevelBattle is set 0.2 seconds after the restart starts.
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            mGameData.mGameModel = GameModel.LevelBattle;
        }, 0.2f, "");
    }
    public void BackHomeInit()
    {
        SoundManager.Instance.PlayClickButtonAudio();
        // Leaves battle state and shows the main menu, replaying its entrance tween with index 1.
        mGameData.OnBattle = false;
        GameController._instance.pm.CloseCurrentPanel();
        GameController._instance.OpenUIMain();
        PanelManager.instance.uiMain.OnHCTweenForMain(1);
        GameController._instance.mapRoot.GoHomeInit();
        mGameData.mGameModel = GameModel.UILevel;

        successPanel.SetActive(false);
        failPanel.SetActive(false);
        failBG.SetActive(false);
        successBG.SetActive(false);
    }
    public void OnHCTweenForSuccess(int index)
    {
        // Each tween snaps back to its Form position; only index 1 also plays it forward, so any
        // other index just resets them.
        foreach (HCTweenRectTranPosition hct in successHCT)
        {
            hct.transform.position = hct.Form;
            if (index == 1)
            {
                hct.PlayForward();
            }
        }
    }
    public void OnHCTweenForFail(int index)
    {
        failHCT.transform.position = failHCT.Form;
        if (index == 1)
        {
            failHCT.PlayForward();
        }
    }
}
