// Stand-in for Unity Ads: always supported, ready once initialized, Show answers NextResult at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        // The result the next Show reports; a test may set it.
        public static ShowResult NextResult = ShowResult.Finished;

        public static bool isSupported
        {
            get { return true; }
        }

        public static bool isInitialized { get; private set; }

        /// <summary>
        /// Only logs and sets the flag at once; the real Unity Ads starts its SDK with gameId, and
        /// its initialization does not finish at once.
        /// </summary>
        public static void Initialize(string gameId, bool testMode)
        {
            Debug.Log("Advertisement.Initialize(" + gameId + ", " + testMode + ")");
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement.Show(" + placementId + ") -> " + NextResult);
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(NextResult);
            }
        }

        public static void Reset()
        {
            isInitialized = false;
            NextResult = ShowResult.Finished;
        }
    }
}
