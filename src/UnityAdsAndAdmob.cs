using System;

/// <summary>
/// The shop's way to the rewarded ad (AdShow) and to in-app purchases.
/// </summary>
public static class UnityAdsAndAdmob
{
    public static Purchaser purchaser = new Purchaser();

    public static void ShowUnityAd(Action handleFinished, Action handleSkipped, Action handleFailed, Action onContinue)
    {
        AdShow.ShowAd(handleFinished, handleSkipped, handleFailed, onContinue);
    }
}
