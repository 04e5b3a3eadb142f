// Stand-in for the GrowthPush push-notification SDK: it accepts the calls and registers nothing.
using UnityEngine;

public class GrowthPush
{
    public enum Environment
    {
        Development,
        Production,
    }

    static readonly GrowthPush instance = new GrowthPush();

    public static GrowthPush GetInstance()
    {
        return instance;
    }

    public void Initialize(string applicationId, string credentialId, Environment environment)
    {
        Debug.Log("GrowthPush: initialize (" + environment + ")");
    }

    public void RequestDeviceToken(string senderId)
    {
    }
}
