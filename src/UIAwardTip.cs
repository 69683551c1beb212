/*
 * Reward popup that fills up to two item slots with an icon and an amount, and closes itself when
 * OK is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAwardTip : BaseView
{
    private Button okButton;

    public Image[] ItemImages;
    public Text[] ItemText;
    public GameObject[] ItemObjs;

    private void Awake()
    {
        okButton = transform.Find("OKButton").GetComponent<Button>();
        okButton.onClick.AddListener(() => {
            GameController._instance.pm.CloseCurrentPanel();
            SoundManager.Instance.PlayClickButtonAudio();
        });
    }

    public void initAwardTip(int itemNum,Sprite[] ItemSprite,int[] ItemNum)
    {
        // Uses two fixed slots: itemNum 1 fills slot 0 and hides slot 1, 0 hides both, and 3 fills
        // only two. The three public arrays need at least two entries.
        for(int i = 0; i < 2; i++)
        {
            if (i < itemNum)
            {
                ItemImages[i].sprite = ItemSprite[i];
                ItemText[i].text = ItemNum[i].ToString();
                ItemObjs[i].SetActive(true);
            }else
            {
                ItemObjs[i].SetActive(false);
            }
        }
    }
}
