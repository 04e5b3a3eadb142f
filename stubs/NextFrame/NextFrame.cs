// Not a stand-in for a product: the helper with which the sign-in (Facebook, Twitter) and billing
// stand-ins answer on a later frame of the engine stand-in, as their native sides answer asynchronously.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns
{
    /// <summary>Runs actions on the next frame, from a hidden object kept across scenes.</summary>
    internal sealed class NextFrame : MonoBehaviour
    {
        static NextFrame runner;

        readonly List<KeyValuePair<int, Action>> due = new List<KeyValuePair<int, Action>>();

        public static void Run(Action action)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("StandIns.NextFrame");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<NextFrame>();
            }
            runner.due.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        void Update()
        {
            foreach (KeyValuePair<int, Action> entry in due.ToArray())
            {
                if (entry.Key >= Time.frameCount) continue;
                due.Remove(entry);
                entry.Value();
            }
        }
    }
}
