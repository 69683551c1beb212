// Stand-in for the Umeng analytics SDK: logs and records each call; no network.
using System.Collections.Generic;

namespace Umeng
{
    public static class Analytics
    {
        // Every call as "Name:arg1,arg2", in order.
        public static List<string> Calls = new List<string>();

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Record("StartWithAppKeyAndChannelId", appKey + "," + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            Record("SetLogEnabled", value.ToString());
        }

        public static void Reset()
        {
            Calls.Clear();
        }

        internal static void Record(string name, string args)
        {
            string call = name + ":" + args;
            Calls.Add(call);
            UnityEngine.Debug.Log("Umeng " + call);
        }
    }

    public static class GA
    {
        public static void FinishLevel(string level)
        {
            Analytics.Record("FinishLevel", level);
        }

        public static void FailLevel(string level)
        {
            Analytics.Record("FailLevel", level);
        }
    }
}
