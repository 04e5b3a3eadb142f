// Stand-in for iTween: ValueTo tweens a number from "from" to "to" over "time" seconds on the engine's
// clock, sending the value to the target's "onupdate" method every frame and calling its "oncomplete"
// method at the end (both by SendMessage, as iTween does); DrawPath draws a smooth path through points
// with Gizmos. Only the linear ease, the one the game uses, is known.
using System;
using System.Collections;
using SdkStandIns;
using UnityEngine;

public static class iTween
{
    public enum EaseType
    {
        linear,
    }

    /// <summary>A table of the given name/value pairs; names are matched ignoring case.</summary>
    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash takes name/value pairs.");
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Tweens a float; the value goes to the "onupdate" method of the target.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Hashtable a = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        float from = Convert.ToSingle(a["from"]);
        float to = Convert.ToSingle(a["to"]);
        float time = a.Contains("time") ? Convert.ToSingle(a["time"]) : 1f;
        SdkClock.Run(Run(target, from, to, time, a["onupdate"] as string, a["oncomplete"] as string));
    }

    static IEnumerator Run(GameObject target, float from, float to, float time, string onUpdate, string onComplete)
    {
        float elapsed = 0f;
        while (true)
        {
            yield return null;
            if (target == null) yield break;
            if (!target.activeInHierarchy) continue;
            elapsed += Time.deltaTime;
            float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
            if (onUpdate != null) target.SendMessage(onUpdate, from + (to - from) * t, SendMessageOptions.DontRequireReceiver);
            if (t < 1f) continue;
            if (onComplete != null) target.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
            yield break;
        }
    }

    public static void DrawPath(Vector3[] path, Color color)
    {
        Gizmos.color = color;
        DrawPath(path);
    }

    /// <summary>Draws a Catmull-Rom curve through the points in the current Gizmos colour.</summary>
    public static void DrawPath(Vector3[] path)
    {
        const int steps = 16;
        for (int i = 0; i + 1 < path.Length; i++)
        {
            Vector3 a = path[Math.Max(i - 1, 0)];
            Vector3 b = path[i];
            Vector3 c = path[i + 1];
            Vector3 d = path[Math.Min(i + 2, path.Length - 1)];
            Vector3 last = b;
            for (int s = 1; s <= steps; s++)
            {
                float t = s / (float)steps;
                Vector3 p = 0.5f * (2f * b + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * (t * t) + (3f * b - a - 3f * c + d) * (t * t * t));
                Gizmos.DrawLine(last, p);
                last = p;
            }
        }
    }
}
