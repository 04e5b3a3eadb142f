/*
 * Keeps a time given at construction and advances it locally. Each constructor records
 * Time.realtimeSinceStartup, and CulculatedNow adds the real seconds elapsed since then to
 * NowDate. NextUpdateTime is either passed in or set to MapTimeManager.nullTime.
 */
using System;

using UnityEngine;

public class ServerTime : ServerData
{
        /// <summary>
        /// Realtime at construction, the base for CulculatedNow's elapsed seconds.
        /// </summary>
        float timeSicneStart;

        public ServerTime(DateTime date)
        {
            NowDate = date;
            NextUpdateTime = MapTimeManager.nullTime;
            this.timeSicneStart = Time.realtimeSinceStartup;
        }

        public ServerTime(DateTime nowDate, DateTime nextUpdateTime)
        {
            NowDate = nowDate;
            NextUpdateTime = nextUpdateTime;
            this.timeSicneStart = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// サーバー時間を取得.
        /// </summary>
        public DateTime NowDate
        {
            get;
            private set;
        }

        /// <summary>
        /// 予約更新時間.
        /// </summary>
        public DateTime NextUpdateTime
        {
            get;
            private set;
        }

        /// <summary>
        /// 現在時刻を計算.
        /// </summary>
        public DateTime CulculatedNow
        {
            get
            {
                // Example: built at 100.0 s and read at 130.5 s gives NowDate plus 30.5 s.
                // realtimeSinceStartup ignores Time.timeScale, so pausing the game does not stop
                // it.
                float timeSpan = Time.realtimeSinceStartup - this.timeSicneStart;
                return NowDate.AddSeconds(timeSpan);
            }            
        }

}
