/*
 * Runs the shop panel. Start wires its three item buttons to BuyShopItem, each with its own index.
 * Item 0 shows a rewarded ad and grants one of each of two props. Items 1 and 2 start an in-app
 * purchase and grant a batch of one prop when the callback reports 1. Grants go through
 * DataManager.AddPropNum and are shown in the award tip UI using the ItemSprite sprites. When the
 * game model is LevelBattle, OnShopPanelClick returns to the battle, and ShowBgImage makes the
 * background partly transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShop : BaseView
{
    /// <summary>
    /// Only indices 0 to 2 are wired, so this array needs at least three entries.
    /// </summary>
    public Button[] shopItem;
    /// <summary>
    /// Entries 0 and 1 hold the sprites for props 0 and 1 in the award tips.
    /// </summary>
    public Image[] ItemSprite;
    private Image BGImage;

    public HCTweenRectTranPosition[] item;

    void Awake()
    {
        BGImage = transform.Find("Panel").GetComponent<Image>();
    }
    void Start()
    {
        AddButtonListen();
    }
    public void OnShopPanelClick()
    {
        if (mGameData.mGameModel == GameModel.LevelBattle)
        {
            GameController._instance.OpenUIBattle();
            Time.timeScale = 1;
            // The isInShop flag and full background opacity are restored 0.2 seconds after the
            // battle UI reopens.
            GameController._instance.mLogicScheduler.Schedule(()=> {

                PanelManager.instance.uiMain.isInShop = false;
                BGImage.color = new Color(1, 1, 1, 1);
            },0.2f,"");
        }
    }
    public void ShowBgImage()
    {
        // Alpha 0.8; OnShopPanelClick later sets it back to fully opaque.
        BGImage.color = new Color(1, 1, 1, 0.8f);
    }
    void AddButtonListen()
    {
        // Each lambda passes a fixed index, and no button here passes 3, so case 3 in BuyShopItem
        // is reached only through other calls.
        shopItem[0].onClick.AddListener(() =>
        {
            BuyShopItem(0);
        });
        shopItem[1].onClick.AddListener(() =>
        {
            BuyShopItem(1);
        });
        shopItem[2].onClick.AddListener(() =>
        {
            BuyShopItem(2);
        });

    }
    public void OnHCTweenForShop(int index)
    {
        foreach (HCTweenRectTranPosition hct in item)
        {
            hct.transform.position = hct.Form;
            if (index == 1)
            {
                hct.PlayForward();
            }
        }
    }
    void BuyShopItem(int index)
    {
        SoundManager.Instance.PlayClickButtonAudio();
        switch (index)
        {
            case 0:
                // The first delegate grants one of prop 0 and one of prop 1 and shows both in a
                // two-item tip; the other callbacks are null or empty.
                UnityAdsAndAdmob.ShowUnityAd(delegate ()
                    {
                        DataManager.AddPropNum(0, 1);
                        DataManager.AddPropNum(1, 1);
                        OnTwoAwardTips(2, ItemSprite[0].sprite, ItemSprite[1].sprite, 1, 1);
                    }, 
                null, delegate()
                {

                }
                ,null);
                break;
            case 1:
                // Button 1 uses product 1 and grants 20 of prop 0 when the result is 1; a result
                // of 0 does nothing.
                UnityAdsAndAdmob.purchaser.DoIapPurchase(1, delegate (int i)
                    {
                        if (i == 0)
                        {
                        }
                        else if (i == 1)
                        {
                            DataManager.AddPropNum(0, 20);
                            OnOneAwardTips(1, ItemSprite[0].sprite, 20);
                        }
                    });
                break;
            case 2:
                // Button 2 uses product 0, not 2, and grants 15 of prop 1 when the result is 1.
                UnityAdsAndAdmob.purchaser.DoIapPurchase(0, delegate (int i)
                    {
                        if (i == 0)
                        {
                        }
                        else if (i == 1)
                        {
                            DataManager.AddPropNum(1, 15);
                            OnOneAwardTips(1, ItemSprite[1].sprite, 15);
                        }
                    });
                break;
            case 3:
                UnityAdsAndAdmob.purchaser.DoIapPurchase(2, delegate (int i)
                    {
                        if (i == 0)
                        {
                        }
                        else if (i == 1)
                        {
                        }
                    });
                break;
        }

        // Saved once per click, whichever case ran.
        DataManager.SavePlayerData();
    }
    /// <summary>
    /// Wraps one sprite and its count into arrays for OpenUIAwardTip; the first argument passes
    /// through as the tip's entry count, which callers here set to 1.
    /// </summary>
    public void OnOneAwardTips(int itemNum, Sprite ItemSprite, int ItemNum)
    {
        Sprite[] item = { ItemSprite };
        int[] number = { ItemNum };
        GameController._instance.OpenUIAwardTip(itemNum, item, number);
    }
    /// <summary>
    /// Same as OnOneAwardTips with two entries; the ad reward calls it with 2.
    /// </summary>
    public void OnTwoAwardTips(int itemNum, Sprite ItemSprite, Sprite ItemSprite2, int ItemNum, int ItemNum2)
    {
        Sprite[] item = { ItemSprite, ItemSprite2 };
        int[] number = { ItemNum, ItemNum2 };
        GameController._instance.OpenUIAwardTip(itemNum, item, number);
    }
}
