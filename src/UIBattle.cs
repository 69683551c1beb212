/*
 * Drives the in-battle HUD: pause, the two prop buttons with their remaining counts, and the lives
 * label. Prop counts are read from mGameData.DBPropNums under the keys "0" and "1". Pressing a
 * prop button either spends one through DataManager and triggers the map effect or, when none are
 * left, freezes time and opens the shop instead. The top and bottom bars slide in through their
 * tweens each time InitPropCount runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class UIBattle : BaseView
{
    private Button pauseButton;             //暂停按钮

    private Button shootPropButton;
    private Button clonePropButton;

    private Text propScatteringCount;       //散射道具数量
    private Text propSplitingCount;         //子弹克隆道具

    private Text livesText;                 //生命值

    private HCTweenRectTranPosition TopBox;
    private HCTweenRectTranPosition BottonBox;

    private void Awake()
    {
        pauseButton = transform.Find("TopBox/PauseButton").GetComponent<Button>();
        shootPropButton = transform.Find("BottonBox/PropInfo/Shoot").GetComponent<Button>();
        clonePropButton = transform.Find("BottonBox/PropInfo/Clone").GetComponent<Button>();

        propScatteringCount = shootPropButton.transform.Find("Text").GetComponent<Text>();
        propSplitingCount = clonePropButton.transform.Find("Text").GetComponent<Text>();

        livesText = transform.Find("TopBox/LifeInfo/Text").GetComponent<Text>();

        pauseButton.onClick.AddListener(OnPauseButtonClick);
        shootPropButton.onClick.AddListener(OnShootPropButtonClick);
        clonePropButton.onClick.AddListener(OnClonePropButtonClick);

        TopBox = transform.Find("TopBox").GetComponent<HCTweenRectTranPosition>();
        BottonBox = transform.Find("BottonBox").GetComponent<HCTweenRectTranPosition>();
    }

    /// <summary>
    /// Snaps both bars back to their tween start position before playing, so the slide-in replays
    /// from the start on every call.
    /// </summary>
    public void HCTGoMoving()
    {
        TopBox.transform.position = TopBox.Form;
        TopBox.PlayForward();

        BottonBox.transform.position = BottonBox.Form;
        BottonBox.PlayForward();
    }

    void Start()
    {
        // 0+"" forms the string key "0"; the keys "0" and "1" hold the scattering and splitting
        // prop counts.
        propScatteringCount.text = "X" + mGameData.DBPropNums[0+""];

        propSplitingCount.text = "X" + mGameData.DBPropNums[1 + ""];
    }

    void OnPauseButtonClick()
    {
        // Ignored while the map is still loading or in transition.
        if (!GameController._instance.mapRoot.isLoadingFinish) return;
        SoundManager.Instance.PlayChangePanelAudio();

        SoundManager.Instance.PlayClickButtonAudio();

        // Freezing time stops timeScale-based movement while the settings panel is open.
        Time.timeScale = 0;
        
        GameController._instance.OpenUISetting();

        PanelManager.instance.uISetting.OnHCTForSetting();

        GameController._instance.mapRoot.shootGun.isShooting = true;

        mGameData.OnBattle = false;
    }

    void OnShootPropButtonClick()
    {
        SoundManager.Instance.PlayClickButtonAudio();

        // With zero or fewer left, time is paused and the shop opens with its background, and
        // isInShop is set just as UIMain's shop button sets it.
        if (mGameData.DBPropNums[0 + ""] <= 0)
        {
            Time.timeScale = 0;

            PanelManager.instance.uiMain.isInShop = true;
            GameController._instance.OpenUIShop();
            PanelManager.instance.uIShop.ShowBgImage();
            PanelManager.instance.uIShop.OnHCTweenForShop(1);
        }
        else
        {
            DataManager.ReducePropNum(0, 1);

            GameController._instance.mapRoot.OnScattering();

            // The label is read again from DBPropNums after the reduction rather than counted down
            // locally.
            propScatteringCount.text = "X" + mGameData.DBPropNums[0 + ""];
        }

    }

    void OnClonePropButtonClick()
    {
        SoundManager.Instance.PlayClickButtonAudio();

        if (mGameData.DBPropNums[1 + ""] <= 0)
        {
            Time.timeScale = 0;

            PanelManager.instance.uiMain.isInShop = true;
            GameController._instance.OpenUIShop();
            PanelManager.instance.uIShop.ShowBgImage();
            PanelManager.instance.uIShop.OnHCTweenForShop(1);
        }
        else
        {
            DataManager.ReducePropNum(1, 1);

            GameController._instance.mapRoot.OnSpliting();

            propSplitingCount.text = "X" + mGameData.DBPropNums[1 + ""];
        }

    }

    public void HitLifes(int hitTimes)
    {
        // Each call removes exactly one life: 3 lives becomes 2 and the label shows X2.
        mGameData.currentLives -= 1;
        livesText.text = "X" + mGameData.currentLives;
        
    }

    public void InitLifes()
    {
        livesText.text = "X" + mGameData.currentLives;

    }

    public void InitPropCount()
    {
        propScatteringCount.text = "X" + mGameData.DBPropNums[0 + ""];

        propSplitingCount.text = "X" + mGameData.DBPropNums[1 + ""];

        HCTGoMoving();
    }
}
