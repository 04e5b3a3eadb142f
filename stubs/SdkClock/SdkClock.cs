// Not an SDK: the hidden object on which the SDK stand-ins run their timed work (tweens, ad and sign-in
// replies), so that work goes by the engine stand-in's clock. A MonoBehaviour on a DontDestroyOnLoad
// GameObject made on first use, hidden from the scene listing.
using System;
using System.Collections;
using UnityEngine;

namespace SdkStandIns
{
    internal sealed class SdkClock : MonoBehaviour
    {
        static SdkClock instance;

        static SdkClock Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("SdkClock");
                    go.hideFlags = HideFlags.HideAndDontSave;
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<SdkClock>();
                }
                return instance;
            }
        }

        /// <summary>Runs a routine as a coroutine of the hidden object.</summary>
        public static void Run(IEnumerator routine)
        {
            Instance.StartCoroutine(routine);
        }

        /// <summary>Calls the action on the next frame.</summary>
        public static void NextFrame(Action action)
        {
            Run(AfterOneFrame(action));
        }

        static IEnumerator AfterOneFrame(Action action)
        {
            yield return null;
            action();
        }
    }
}
