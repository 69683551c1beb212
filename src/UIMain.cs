/*
 * Main menu panel with start, level select, shop and a sound toggle. Each button first checks
 * mapRoot.isLoadingFinish, so clicks are dropped during map transitions. The shop and back-home
 * paths clear that flag and set it again in the ShowAndHide callback. The sound state is the
 * active flag of the button's Close image, which UIMusic mirrors through InitMusic so that the two
 * sound buttons agree.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMain : BaseView
{
    private Button startButton;                 //开始游戏按钮

    private Button levelSelectButton;           //选择关卡

    private Button shopButton;                  //商店

    private Button musicButton;                 //音乐开关按钮

    private GameObject musicImage;

    public bool isInShop = false;

    private List<LevelItem> _LevelItems;

    private HCTweenRectTranPosition TopBox;
    private HCTweenRectTranPosition BottomBox;

    private void Awake()
    {
        startButton = transform.Find("BottomBox/StartButton").GetComponent<Button>();
        levelSelectButton = transform.Find("BottomBox/LevelSelectButton").GetComponent<Button>();
        shopButton = transform.Find("BottomBox/Shop").GetComponent<Button>();
        musicButton = transform.Find("BottomBox/Music").GetComponent<Button>();

        musicImage = musicButton.transform.Find("Close").gameObject;

        startButton.onClick.AddListener(OnStartButtonClick);
        levelSelectButton.onClick.AddListener(OnLevelSelectButtonClick);
        shopButton.onClick.AddListener(OnShopButtonClick);
        musicButton.onClick.AddListener(OnMusicButtonClick);

        TopBox = transform.Find("TopBox").GetComponent<HCTweenRectTranPosition>();
        BottomBox = transform.Find("BottomBox").GetComponent<HCTweenRectTranPosition>();
    }

    void Start()
    {
        // Starts with sound on: an active Close image means the effects are enabled.
        musicImage.SetActive(true);
        SoundManager.Instance.PlayOrStopSoundAudio(0);
        OnHCTweenForMain(1);

        SoundManager.Instance.PlayChangePanelAudio();
    }

    public void OnHCTweenForMain(int index)
    {
        // Both bars jump to their start positions first so the slide-in replays each time.
        TopBox.transform.position = TopBox.Form;
        BottomBox.transform.position = BottomBox.Form;


        TopBox.PlayForward();
        BottomBox.PlayForward();

    }

    //点击开始游戏按钮回调
    void OnStartButtonClick()
    {
        if (!GameController._instance.mapRoot.isLoadingFinish) return;

        SoundManager.Instance.PlayClickButtonAudio();

        GameController._instance.OpenUIMusic();

        GameController._instance.pm.CloseCurrentPanel();

        GameController._instance.mapRoot.ShowAndHide(0);

        GameController._instance.OpenUIBattle();

        // Called after OpenUIMusic so the music panel copies this panel's sound state.
        PanelManager.instance.uIMusic.InitMusic();

        // Clamps MaxLevel to the last level index: with 10 levels and MaxLevel 12 it becomes 9,
        // currentLevel is 9 and level data 10 is loaded.
        if (mGameData.MaxLevel >= GameController._instance.mapRoot.levelBuilder.LevelDBPlist.Count - 1)
        {
            mGameData.MaxLevel = GameController._instance.mapRoot.levelBuilder.LevelDBPlist.Count - 1;
        }

        mGameData.currentLevel = mGameData.MaxLevel;

        GameController._instance.mapRoot.levelBuilder.OnInitLevelData(mGameData.MaxLevel + 1);

        // The game-mode switch is handed to the logic scheduler with 0.2f instead of being set
        // directly.
        GameController._instance.mLogicScheduler.Schedule(() => {
            mGameData.mGameModel = GameModel.LevelBattle;
        }, 0.2f);
    }

    //选择关卡按钮
    void OnLevelSelectButtonClick()
    {
        if (!GameController._instance.mapRoot.isLoadingFinish) return;

        SoundManager.Instance.PlayChangePanelAudio();

        SoundManager.Instance.PlayClickButtonAudio();

        GameController._instance.OpenLevelSelect();

        // Lock states are applied again each time, since levels may have been unlocked after the
        // grid was built in Awake.
        PanelManager.instance.uILevelSelect.UpdateLevelSelect();

        GameController._instance.OpenUIMusic();
        PanelManager.instance.uIMusic.OnHCTweenForMusic(1);

        PanelManager.instance.uIMusic.InitMusic();

        GameController._instance.mapRoot.ShowAndHide(0);

        PanelManager.instance.uILevelSelect.HCTMoving();
    }

    //商店按钮
    void OnShopButtonClick()
    {
        if (!GameController._instance.mapRoot.isLoadingFinish) return;

        SoundManager.Instance.PlayChangePanelAudio();

        SoundManager.Instance.PlayClickButtonAudio();

        GameController._instance.OpenUIShop();
        // Marks that the shop was opened from the menu; UIMusic's back button checks this together
        // with the Home game mode to return here.
        isInShop = true;
        PanelManager.instance.uIShop.OnHCTweenForShop(1);

        GameController._instance.OpenUIMusic();
        PanelManager.instance.uIMusic.OnHCTweenForMusic(1);

        PanelManager.instance.uIMusic.InitMusic();

        // Blocks every button guarded by isLoadingFinish until ShowAndHide calls back.
        GameController._instance.mapRoot.isLoadingFinish = false;
        GameController._instance.mapRoot.ShowAndHide(0,()=> { GameController._instance.mapRoot.isLoadingFinish = true; });
    }

    //音乐开关按钮
    void OnMusicButtonClick()
    {
        if (!GameController._instance.mapRoot.isLoadingFinish) return;

        SoundManager.Instance.PlayClickButtonAudio();

        // Toggles the sound: an inactive Close image turns it on with 0, and an active one turns
        // it off with 1.
        if (!musicImage.activeSelf)
        {
            musicImage.SetActive(true);
            SoundManager.Instance.PlayOrStopSoundAudio(0);
        }
        else
        {
            musicImage.SetActive(false);
            SoundManager.Instance.PlayOrStopSoundAudio(1);
        }
    }

    public bool CurrentMusicState()
    {
        if (musicImage.activeSelf)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void InitMusic()
    {
        // Copies the shared music panel's state so both sound buttons show the same icon after
        // returning here.
        bool isOpen = PanelManager.instance.uIMusic.CurrentMusicState();

        if (isOpen)
        {
            musicImage.SetActive(true);
        }
        else
        {
            musicImage.SetActive(false);
        }
    }
}
