/*
 * Builds the level-select grid once in Awake, with one LevelItem for each entry in the level
 * builder's list, and refreshes their lock states from DataManager when the panel is reopened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UILevelSelect : BaseView {

    private GameObject content;
    private GameObject levelItem;
    private Text unlockText;
    private HCTweenRectTranPosition HCTRectMoving;

    public List<LevelItem> levelItemlist = new List<LevelItem>();

    private void Awake()
    {
        content = transform.Find("CenterContent/Scroll View/Viewport/Content").gameObject;
        HCTRectMoving = transform.Find("CenterContent").GetComponent<HCTweenRectTranPosition>();

        InitLevelInfo();
    }

    public void HCTMoving()
    {
        HCTRectMoving.transform.position = HCTRectMoving.Form;

        HCTRectMoving.PlayForward();
    }

    void InitLevelInfo()
    {
        levelItem = Resources.Load<GameObject>("Prefab/UI/LevelItem");
        // DataManager._LevelItems is indexed with the same i, so it must have at least as many
        // entries as LevelDBPlist.
        for (int i = 0; i < GameController._instance.mapRoot.levelBuilder.LevelDBPlist.Count; i++)
        {
            GameObject levelitem = Instantiate(levelItem, Vector2.zero, Quaternion.identity);
            LevelItem levelItemObj = levelitem.GetComponent<LevelItem>();

            unlockText = levelItemObj.transform.Find("UnLock/Text").GetComponent<Text>();
            // The label shows the one-based position, while id comes from the stored level ID.
            unlockText.text = (i + 1).ToString();

            levelitem.transform.SetParent(content.transform);
            // Reset after parenting, because SetParent keeps the world scale and would otherwise
            // leave the item scaled by the canvas.
            levelitem.transform.localScale = Vector3.one;
            levelItemObj.id = DataManager._LevelItems[i].ID;
            // A locked entry maps to 0 and an unlocked one to 1.
            levelItemObj.OpenLock((DataManager._LevelItems[i].islock ? 0 : 1));
            levelItemlist.Add(levelItemObj);

        }


    }

    public void UpdateLevelSelect()
    {
        for(int i = 0; i < levelItemlist.Count; i++)
        {
            levelItemlist[i].OpenLock((DataManager._LevelItems[i].islock ? 0 : 1));
        }
    }

	
}
