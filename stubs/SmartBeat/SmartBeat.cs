// Stand-in for the SmartBeat crash-reporting SDK (class SmartBeat in namespace SmartBeat): it reports
// nothing; it records each call in Calls and logs it.
using System.Collections.Generic;
using UnityEngine;

namespace SmartBeat
{
    public static class SmartBeat
    {
        /// <summary>The calls made, in order ("init 12345678 true", "enableLog", ...).</summary>
        public static readonly List<string> Calls = new List<string>();

        static void Record(string call)
        {
            Calls.Add(call);
            Debug.Log("SmartBeat: " + call);
        }

        public static void init(string appKey, bool enabled)
        {
            Record("init " + appKey + " " + enabled.ToString().ToLowerInvariant());
        }

        public static void enableScreenshot()
        {
            Record("enableScreenshot");
        }

        public static void enableLog()
        {
            Record("enableLog");
        }

        public static void enableDebugLog(string tag)
        {
            Record("enableDebugLog " + tag);
        }

        public static void enableLogRedirect(string tag)
        {
            Record("enableLogRedirect " + tag);
        }

        public static void onPause(bool pause)
        {
            Record("onPause " + pause.ToString().ToLowerInvariant());
        }
    }
}
