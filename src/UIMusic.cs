/*
 * Shared back-home and sound-toggle bar whose back button decides where to return. From the menu's
 * shop in Home mode it goes straight back to the main menu and clears isInShop. Otherwise Result
 * either hands over to the settlement panel during a level battle or returns to the menu. The
 * icon's state is kept in step with UIMain through the paired InitMusic and CurrentMusicState
 * methods.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 这是一个公用的UIMusic，用于主界面和商店
/// </summary>
public class UIMusic : BaseView {

    private Button backHomeButton;

    private Button musicButton;

    private GameObject musicImage;

    private HCTweenRectTranPosition starHCT;

    private void Awake()
    {
        musicButton = transform.Find("Music").GetComponent<Button>();
        musicImage = musicButton.transform.Find("Close").gameObject;

        backHomeButton = transform.Find("BackHome").GetComponent<Button>();

        starHCT = GetComponent<HCTweenRectTranPosition>();

        backHomeButton.onClick.AddListener(OnBackHomeButtonClick);
        musicButton.onClick.AddListener(OnMusicButtonClick);
    }

    public void OnHCTweenForMusic(int index)
    {
        starHCT.transform.position = starHCT.Form;
        // The bar is always reset to its start position, but only index 1 plays the slide-in;
        // other values leave it parked there.
        if (index == 1)
        {
            starHCT.PlayForward();
        }
    }


    void OnMusicButtonClick()
    {
        SoundManager.Instance.PlayClickButtonAudio();

        // Same toggle as in UIMain: an active Close image means the sound is on.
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

    public void InitMusic()
    {
        bool isOpen = PanelManager.instance.uiMain.CurrentMusicState();

        if (isOpen)
        {
            musicImage.SetActive(true);
        }
        else
        {
            musicImage.SetActive(false);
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

    void OnBackHomeButtonClick()
    {
        if (!GameController._instance.mapRoot.isLoadingFinish) return;

        SoundManager.Instance.PlayClickButtonAudio();

        // Opening the shop from the battle HUD also sets isInShop, but the mode is then
        // LevelBattle, so that case goes to Result.
        if (PanelManager.instance.uiMain.isInShop && mGameData.mGameModel == GameModel.Home)
        {
            GameController._instance.pm.CloseCurrentPanel();
            GameController._instance.OpenUIMain();

            PanelManager.instance.uiMain.OnHCTweenForMain(1);

            // Input stays blocked until the map has been shown again.
            GameController._instance.mapRoot.isLoadingFinish = false;
            GameController._instance.mapRoot.ShowAndHide(1, () => { GameController._instance.mapRoot.isLoadingFinish = true; });


            PanelManager.instance.uiMain.InitMusic();
            PanelManager.instance.uiMain.isInShop = false;
        }
        else
        {
            Result();
        }
    }

    //结果页面返回主页
    void Result()
    {
        if (mGameData.mGameModel == GameModel.LevelBattle)
        {
            // During a level battle the settlement panel handles the return home.
            PanelManager.instance.uISettelment.BackHomeInit();
        }
        else
        {
            SoundManager.Instance.PlayChangePanelAudio();
            GameController._instance.pm.CloseCurrentPanel();
            GameController._instance.OpenUIMain();
            PanelManager.instance.uiMain.OnHCTweenForMain(1);

            GameController._instance.mapRoot.isLoadingFinish = false;
            GameController._instance.mapRoot.ShowAndHide(1, () => { GameController._instance.mapRoot.isLoadingFinish = true; });
        }
        // Runs on both branches so the menu's sound icon matches this bar.
        PanelManager.instance.uiMain.InitMusic();

    }
}
