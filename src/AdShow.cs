using System;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Tries to show the rewarded video placement when an ad is ready to show.
/// </summary>
public class AdShow : MonoBehaviour
{
    /// <summary>
    /// Enable this if you're interested in testing with test ads.
    /// </summary>
    private static Boolean enableTestMode = false;

	/// <summary>
	/// Callbacks are held in statics because the ad result arrives later through HandleShowResult;
	/// each ShowAd call overwrites the previous set.
	/// </summary>
	private static System.Action _handleFinished;
	private static System.Action _handleSkipped;
	private static System.Action _handleFailed;
	private static System.Action _onContinue;

	private void Awake()
	{
	}

	void Start ()
	{
	}

    /// <summary>
    /// Tries to show the ad that was placed.
    /// </summary>
    public static void ShowAd(System.Action handleFinished, System.Action handleSkipped, System.Action handleFailed, System.Action onContinue)
    {
		_handleFinished = handleFinished;
		_handleSkipped = handleSkipped;
		_handleFailed = handleFailed;
		_onContinue = onContinue;


        // When no rewarded video is ready nothing is shown and none of the stored callbacks ever
        // run, including onContinue.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            Debug.Log("Showing ad now...");
            
            ShowOptions options = new ShowOptions();
			options.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", options);
        }
    }

    /// <summary>
    /// The result after the ad has been shown.
    /// </summary>
    static void HandleShowResult(ShowResult result)
    {
        // A result outside the three handled cases runs no result callback but still reaches
        // onContinue below.
        switch (result)
        {
		case ShowResult.Finished:
            Debug.Log("The ad was successfully shown.");
			if (!object.ReferenceEquals (_handleFinished, null)) {
				_handleFinished ();
			}

            break;

		case ShowResult.Skipped:
            Debug.LogWarning("The ad was skipped before reaching the end.");
			if (!object.ReferenceEquals (_handleSkipped, null)) {
				_handleSkipped ();
			}
            break;

		case ShowResult.Failed:
            Debug.LogError("The ad failed to be shown.");
			if (!object.ReferenceEquals (_handleFailed, null)) {
				_handleFailed ();
			}
            break;
        }
		// onContinue runs after whichever result callback fired, so it always follows finished,
		// skipped or failed handling.
		if (!object.ReferenceEquals (_onContinue, null)) {
			_onContinue ();
		}
    }
}
