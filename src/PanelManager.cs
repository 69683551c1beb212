using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the panels of the canvas and a stack of the open ones: opening a panel hides the one on
/// top, and closing the top panel shows the one under it again.
/// </summary>
public class PanelManager : MonoBehaviour
{
    public static PanelManager instance;

    public UIMain uiMain;
    public UIBattle uIBattle;
    public UILevelSelect uILevelSelect;
    public UIMusic uIMusic;
    public UISettelment uISettelment;
    public UISetting uISetting;
    public UIShop uIShop;
    public UIAwardTip uIAwardTip;

    List<BaseView> _panelStack = new List<BaseView>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A panel already in the stack closes the panels above it; a new one goes on top.
    /// </summary>
    public void OpenPanel(BaseView panel)
    {
        int index = _panelStack.IndexOf(panel);
        if (index >= 0)
        {
            while (_panelStack.Count > index + 1)
            {
                CloseCurrentPanel();
            }
        }
        else
        {
            if (_panelStack.Count > 0)
            {
                _panelStack[_panelStack.Count - 1].gameObject.SetActive(false);
            }
            _panelStack.Add(panel);
        }
        panel.gameObject.SetActive(true);
    }

    public void CloseCurrentPanel()
    {
        if (_panelStack.Count == 0)
        { return; }
        _panelStack[_panelStack.Count - 1].gameObject.SetActive(false);
        _panelStack.RemoveAt(_panelStack.Count - 1);
        if (_panelStack.Count > 0)
        {
            _panelStack[_panelStack.Count - 1].gameObject.SetActive(true);
        }
    }
}
