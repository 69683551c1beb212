/*
 * On Awake, registers itself as _ins and asks the current Android activity to run
 * InitGamekeyValue. InitGamekeyValue then takes a JSON string holding the analytics key, the
 * analytics channel and the ads game ID. It starts analytics with logging off and, where ads are
 * supported, initializes them outside test mode.
 */
using SimpleJson;
using UnityEngine;
using UnityEngine.Advertisements;

public class GameSDKMessage : MonoBehaviour
{
    public static GameSDKMessage _ins;

    void Awake()
    {
        _ins = this;
        RequFunc("InitGamekeyValue");
    }

    static void RequFunc(string Funcname, params object[] args)
    {
        AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call(Funcname, args);
    }

    void InitGamekeyValue(string msg)
    {
        JsonObject jsonObject = SimpleJson.SimpleJson.DeserializeObject<JsonObject>(msg);
        Umeng.Analytics.StartWithAppKeyAndChannelId(jsonObject.GetString("UmengID"), jsonObject.GetString("UmengChannel"));
        Umeng.Analytics.SetLogEnabled(false);
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(jsonObject.GetString("UnityAdID"), false);
        }
    }
}
