/*
 * Initialises the SmartBeat library on Awake with an app key chosen from DataManager's server
 * type. It then turns on the library's screenshot, log, debug-log and log-redirect features, and
 * forwards application pause changes to it.
 */
using UnityEngine;

namespace SmartBeat
{
    public class SmartBeatBehaviour : MonoBehaviour
    {
        private const string DEV_APP_KEY     = "12345678";
        private const string HONBAN_APP_KEY  = "YOUR_SMARTBEAT_APP_KEY";

        private void Awake()
        {
            string appKey   = string.Empty;
            ServerType type = DataManager.Instance.ServerType;

            // Only HonbanServer gets HONBAN_APP_KEY; every other server type falls back to
            // DEV_APP_KEY.
            if (type == ServerType.HonbanServer)
            {
                appKey = HONBAN_APP_KEY;
            }
            else
            {
                appKey = DEV_APP_KEY;
            }
            SmartBeat.init(appKey, enabled());
            init();
        }

        private void init()
        {
            SmartBeat.enableScreenshot();
            SmartBeat.enableLog();
            SmartBeat.enableDebugLog("LogTag");
            SmartBeat.enableLogRedirect("Unity");
        }

        bool enabled()
        {
            bool b = true;
            return b;
        }

        void OnApplicationPause(bool pauseStatus)
        {
            SmartBeat.onPause(pauseStatus);
        }
    }
}
