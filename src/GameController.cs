/*
 * Other code reaches this one scene object through the static _instance, which Awake sets. Update
 * advances the LogicScheduler by each frame's scaled time. Most Open methods hand a panel to
 * PanelManager's stack.
 */
using UnityEngine;

/// <summary>
/// The game's start: loads the saved data, opens the main panel and moves between the panels.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController _instance;

    public MapRoot mapRoot;
    public PanelManager pm;
    public LogicScheduler mLogicScheduler;

    private DataManager dataManager;

    void Awake()
    {
        _instance = this;
        mLogicScheduler = new LogicScheduler();
        dataManager = GetComponent<DataManager>();
    }

    void Start()
    {
        StartCoroutine(dataManager.DataLoadingAwake());
        // The main panel opens right after the loading coroutine starts, without waiting for it to
        // finish.
        OpenUIMain();
    }

    void Update()
    {
        mLogicScheduler.Update(Time.deltaTime);
    }

    public void OpenUIMain()
    {
        pm.OpenPanel(pm.uiMain);
        // OpenPanel leaves the music overlay alone, so the main and battle panels hide it
        // themselves.
        pm.uIMusic.gameObject.SetActive(false);
    }

    public void OpenUIBattle()
    {
        pm.OpenPanel(pm.uIBattle);
        pm.uIMusic.gameObject.SetActive(false);
        // Prop counts and lives are refreshed on every open of the battle panel.
        pm.uIBattle.InitPropCount();
        pm.uIBattle.InitLifes();
    }

    public void OpenLevelSelect()
    {
        pm.OpenPanel(pm.uILevelSelect);
    }

    public void OpenUIShop()
    {
        pm.OpenPanel(pm.uIShop);
    }

    public void OpenUISetting()
    {
        pm.OpenPanel(pm.uISetting);
    }

    public void OpenUISettelment()
    {
        pm.OpenPanel(pm.uISettelment);
    }

    /// <summary>
    /// The music overlay is shared and stays outside the panel stack.
    /// </summary>
    public void OpenUIMusic()
    {
        pm.uIMusic.gameObject.SetActive(true);
    }

    public void OpenUIAwardTip(int itemNum, Sprite[] itemSprites, int[] itemNums)
    {
        pm.OpenPanel(pm.uIAwardTip);
        // The tip is filled after OpenPanel has activated it.
        pm.uIAwardTip.initAwardTip(itemNum, itemSprites, itemNums);
    }
}
