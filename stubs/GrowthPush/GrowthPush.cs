// Stand-in for the GrowthPush push-notification SDK: it registers nothing; it records each call in Calls
// and logs it.
using System.Collections.Generic;
using UnityEngine;

public class GrowthPush
{
    public enum Environment
    {
        Development,
        Production,
    }

    static readonly GrowthPush instance = new GrowthPush();

    /// <summary>The calls made, in order.</summary>
    public static readonly List<string> Calls = new List<string>();

    public static GrowthPush GetInstance()
    {
        return instance;
    }

    static void Record(string call)
    {
        Calls.Add(call);
        Debug.Log("GrowthPush: " + call);
    }

    public void Initialize(string applicationId, string credentialId, Environment environment)
    {
        Record("Initialize " + applicationId + " " + credentialId + " " + environment);
    }

    public void RequestDeviceToken(string senderId)
    {
        Record("RequestDeviceToken " + senderId);
    }
}
