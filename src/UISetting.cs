/*
 * Runs the in-game settings menu, whose three buttons sit inside a tweened MovingBox. Continue
 * closes the menu and resumes battle. Again restarts the current level through mapRoot.AgainInit.
 * Back Home returns to the main menu, and both Again and Back Home first hide the gun's moving
 * collider. Every one of these paths sets Time.timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISetting : BaseView
{
    private Button continueButton;
    private Button backHomeButton;
    private Button againButton;
    private Animator continueAnimator;
    private Animator backHomeAnimator;
    private Animator againAnimator;
    /// <summary>
    /// Container tween; OnHCTForSetting snaps it to its Form position and plays it forward.
    /// </summary>
    private HCTweenRectTranPosition MovingBox;

    void Awake()
    {
        MovingBox = transform.Find("MovingBox").GetComponent<HCTweenRectTranPosition>();

        continueButton = transform.Find("MovingBox/ContinueButton").GetComponent<Button>();
        backHomeButton = transform.Find("MovingBox/BackHomeButton").GetComponent<Button>();
        againButton = transform.Find("MovingBox/AgainButton").GetComponent<Button>();

        continueAnimator = continueButton.GetComponent<Animator>();
        backHomeAnimator = backHomeButton.GetComponent<Animator>();
        againAnimator = againButton.GetComponent<Animator>();

        // Unscaled time lets the button animations run whatever value Time.timeScale holds.
        continueAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
        backHomeAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
        againAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;

        continueButton.onClick.AddListener(OnContinueButtonClick);
        backHomeButton.onClick.AddListener(OnBackHomeButtonClick);
        againButton.onClick.AddListener(OnAgainButtonClick);
    }
    void Start()
    {
    }
    public void OnHCTForSetting()
    {
        MovingBox.transform.position = MovingBox.Form;
        MovingBox.PlayForward();
    }
    private void OnContinueButtonClick()
    {
        SoundManager.Instance.PlayClickButtonAudio();
        SoundManager.Instance.PlayChangePanelAudio();
        Time.timeScale = 1;
        mGameData.OnBattle = true;
        GameController._instance.pm.CloseCurrentPanel();
        // After 0.01 seconds, shooting is switched off unless the gun's isUpPress flag is set.
        GameController._instance.mLogicScheduler.Schedule(()=> {
            if (!GameController._instance.mapRoot.shootGun.isUpPress)
            {
                GameController._instance.mapRoot.shootGun.isShooting = false;
            }
        },0.01f,"");
    }
    private void OnBackHomeButtonClick()
    {
        SoundManager.Instance.PlayClickButtonAudio();
        GameController._instance.mapRoot.shootGun.MovingColliderTrans.gameObject.SetActive(false);
        BackHomeInit();
    }
    private void OnAgainButtonClick()
    {
        SoundManager.Instance.PlayClickButtonAudio();
        GameController._instance.mapRoot.shootGun.MovingColliderTrans.gameObject.SetActive(false);
        AgainInit();
    }
    private void AgainInit()
    {
        Time.timeScale = 1;
        // The model stays UILevel during the restart and changes to LevelBattle 0.2 seconds later,
        // the same pattern UISettelment.Again uses.
        mGameData.mGameModel = GameModel.UILevel;
        GameController._instance.OpenUIBattle();
        GameController._instance.mapRoot.AgainInit();
        GameController._instance.mLogicScheduler.Schedule(() =>
        {
            mGameData.mGameModel = GameModel.LevelBattle;
        }, 0.2f, "");
    }
    private void BackHomeInit()
    {
        // Restores normal time, resets the map, swaps to the main UI with its entrance tween and
        // music, then clears battle state and the square counter.
        Time.timeScale = 1;
        GameController._instance.mapRoot.GoHomeInit();
        GameController._instance.pm.CloseCurrentPanel();
        GameController._instance.OpenUIMain();
        PanelManager.instance.uiMain.OnHCTweenForMain(1);
        PanelManager.instance.uiMain.InitMusic();
        mGameData.OnBattle = false;
        mGameData.currentSquareCount = 0;
    }
}
