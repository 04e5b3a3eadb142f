/*
 * Queues image requests and works through them one at a time on a GameObject that Download creates
 * on demand. Update takes the first queued ImageHandler and runs the OnDownLoad coroutine, which
 * tries the local cache, falls back to a web request, saves the result and fills the handler. The
 * static fields keep a single live Manager. The object destroys itself once the queue is empty and
 * no download is running, and the next Download call creates a fresh one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ImageDownloader
{
    //ダウンロードしに行くマネージャー
    //基本的にこのクラスは１つでいい。
    public class Manager : MonoBehaviour
    {
        static GameObject thisObject;
        static Manager instance;


        //--------------------
        //public

        //画像ダウンロード
        public static ImageHandler Download(string fileName, string dirName, string url)
        {
            if (thisObject == null)
            {
                thisObject = new GameObject("ImageDownLoader");
                // AddComponent runs Awake at once; thisObject already points at this object, so
                // Awake keeps it and sets the queue to null before AddDownloadData creates and
                // fills it.
                instance = thisObject.AddComponent<Manager>();
            }

            ImageHandler data = new ImageHandler(fileName, dirName, url);
            instance.AddDownloadData(data);

            return data;
        }


        //-------------------
        // override

        void Awake()
        {
            if (thisObject == null)
            {
                thisObject = this.gameObject;
                instance = this;
            }
            // Any other Manager, such as one placed in a scene while another is live, destroys its
            // own object.
            if (thisObject != this.gameObject)
            {
                Destroy(this.gameObject);
                return;
            }

            m_LoadList = null;
            m_Downloading = false;
        }


        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                thisObject = null;
            }

            // Stopping by name works because the coroutine was started with the same string.
            StopCoroutine("OnDownLoad");
            m_Downloading = false;

            if (m_LoadList != null)
            {
                for (var i = m_LoadList.Count - 1; i >= 0; i--)
                {
                    // Queued handlers that never ran are emptied and left with IsFinish false.
                    m_LoadList[i].Reset("", "", "");
                }

                m_LoadList.Clear();
                m_LoadList = null;
            }
        }



        void Update()
        {
            if (instance != this) return;
            // m_Downloading lets only one coroutine run at a time; OnDownLoad clears it when a
            // request ends.
            if (m_Downloading) return;
            if (m_LoadList == null) return;

            // This branch is only reached after at least one request, because m_LoadList stays
            // null until AddDownloadData runs.
            if (m_LoadList.Count <= 0)
            {
                Destroy(thisObject);
                instance = null;
                thisObject = null;
                return;
            }

            m_Downloading = true;

            StartCoroutine("OnDownLoad", m_LoadList[0]);
            m_LoadList.RemoveAt(0);
        }



        void AddDownloadData(ImageHandler data)
        {
            if (data == null) return;
            if (m_LoadList == null)
            {
                m_LoadList = new List<ImageHandler>();
            }

            m_LoadList.Add(data);

            if (data.IsFinish)
            {
                //再更新して欲しい
                data.Reset();
            }
        }


        //---------------------
        // ダウンロード・キャッシュを読み込む

        IEnumerator OnDownLoad(ImageHandler data)
        {
            if (data == null) yield break;


            Debug.Log(" >>>> ImageDownLoader : OnDownLoad(" + data.FilePath + ")");

            Texture2D result = ImageLocalCache.LoadImage(data.FilePath);
            if (result == null)
            {
                using (WWW www = new WWW(data.Url))
                {
                    //通信完了まで待機
                    while (!www.isDone) yield return new WaitForSeconds(0.1f);

                    if (!string.IsNullOrEmpty(www.error))
                    {
                        Debug.LogError("Download Error:" + www.error);
                        data.SetDownloadData(null, DateTime.Now);
                        m_Downloading = false;
                        yield break;
                    }

                    result = new Texture2D(1, 1);
                    // The cache is written only when the bytes decode; SaveImage may hand back a
                    // blank texture that replaces result.
                    if (result.LoadImage(www.bytes))
                    {
                        result = ImageLocalCache.SaveImage(result, data.FilePath);
                    }
                }
            }

            data.SetDownloadData(result, DateTime.Now);
            result = null;

            m_Downloading = false;
        }



        //-------------------
        //private

        List<ImageHandler> m_LoadList;
        bool m_Downloading;
    }
}
