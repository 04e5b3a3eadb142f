/*
 * Runs coroutines on one shared MonoBehaviour instance through static methods, which return null
 * or do nothing when no instance exists. Routines started with StartImmediate are also registered
 * for one frame. LateUpdate steps each registered enumerator once more unless its current yield is
 * an unfinished WWW or a coroutine that IsFinished reports as still running.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public sealed class CoroutineProcessor : StaticMonoBehaviour<CoroutineProcessor>
{
    /// <summary>
    /// Written by GetYieldStatus and read back by IsFinished right after starting it.
    /// </summary>
    private bool _isFinished = false;

    /// <summary>
    /// Maps coroutine handles from StartImmediate to their enumerators until the next LateUpdate
    /// takes them.
    /// </summary>
    private Dictionary<Coroutine, IEnumerator> _coroutinePairs = new Dictionary<Coroutine, IEnumerator>();

	public CoroutineProcessor() {
	}

    public static bool IsFinished(Coroutine coroutine)
    {
        if (instance == null || coroutine == null)
        {
            return true;
        }

        // StartCoroutine runs GetYieldStatus up to its first yield, which clears the flag before
        // waiting on the given coroutine. The helper is stopped at once so it does not linger, and
        // the flag as it stands then is returned.
        Coroutine startedCoroutine = instance.StartCoroutine(instance.GetYieldStatus(coroutine));

        if (startedCoroutine != null)
        {
            instance.StopCoroutine(startedCoroutine);
        }

        return instance._isFinished;
    }

    private IEnumerator GetYieldStatus(Coroutine coroutine)
    {
        _isFinished = false;

        yield return coroutine;

        _isFinished = true;
    }

    public static Coroutine Start(IEnumerator routine)
    {
        if (instance == null)
        {
            return null;
        }

        return instance.StartCoroutine(routine);
    }

    /// <summary>
    /// ExecutionOrder より先に Coroutine を実行維持したい時に使います
    /// </summary>
    public static Coroutine StartImmediate(IEnumerator routine)
    {
        Coroutine coroutine = Start(routine);

        if (coroutine == null)
        {
            return null;
        }

        // The same enumerator is also driven by Unity's scheduler, so a step taken in LateUpdate
        // advances the running coroutine too.
        instance._coroutinePairs.Add(coroutine, routine);

        return coroutine;
    }

    public static void Stop(Coroutine coroutine)
    {
        if (instance == null || coroutine == null)
        {
            return;
        }

        instance.StopCoroutine(coroutine);
    }

    void LateUpdate()
    {
        // Registrations last one frame, so each routine gets at most one extra step; one made
        // while stepping waits for the next frame.
        Dictionary<Coroutine, IEnumerator> pairs = _coroutinePairs;
        _coroutinePairs = new Dictionary<Coroutine, IEnumerator>();

        foreach (KeyValuePair<Coroutine, IEnumerator> keyValuePair in pairs)
        {
            IEnumerator enumerator = keyValuePair.Value;

            if (enumerator == null)
            {
                continue;
            }

            WWW www = enumerator.Current as WWW;

            if (www != null && !www.isDone)
            {
                continue;
            }

            WaitForSeconds waitForSeconds = enumerator.Current as WaitForSeconds;

            // A WaitForSeconds does not hold the routine back; its private m_Seconds field is read
            // by reflection only to log the delay.
            if (waitForSeconds != null)
            {
                FieldInfo field = typeof(WaitForSeconds).GetField("m_Seconds", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);

                float waitTime = (float)field.GetValue(waitForSeconds);

                Debug.Log("WaitForSeconds:" + waitTime);
            }

            Coroutine coroutine = enumerator.Current as Coroutine;

            if (coroutine != null && !IsFinished(coroutine))
            {
                continue;
            }

            enumerator.MoveNext();
        }
    }
}
