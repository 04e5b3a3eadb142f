using System;

/// <summary>
/// Local notifications while the game is in the background: when the app is suspended with hearts
/// missing, the time they are full again is set on the device; starting or coming back clears it.
/// </summary>
public class LocalPushManager : SingletonBase<LocalPushManager>
{
    private const int ID_HEART_FULL = 1;
    private const string TITLE_HEART_FULL = "ハート回復";
    private const string TEXT_HEART_FULL = "ハートが満タンになりました";

    public void OnAppStart()
    {
        LocalNotification.CancelAll();
    }

    public void OnSuspend()
    {
        DataManager data = DataManager.Instance;
        if (!data.IsDataExist<UserInfo>() || !data.IsDataExist<ServerTime>())
            return;
        UserInfo info = data.GetData<UserInfo>();
        if (info.heart >= data.MaxNumberHeart)
            return;
        // The next heart comes one interval after the last one, and one more each interval after it.
        DateTime full = DateTime.ParseExact(info.last_heart_recover_date, MapTimeManager.TIME_FORMAT, null)
            .AddSeconds(data.IntervalRecoverHeart * (data.MaxNumberHeart - info.heart));
        int seconds = (int)(full - data.GetData<ServerTime>().CulculatedNow).TotalSeconds;
        if (seconds > 0)
            LocalNotification.Schedule(ID_HEART_FULL, TITLE_HEART_FULL, TEXT_HEART_FULL, seconds);
    }

    public void OnResume()
    {
        LocalNotification.CancelAll();
    }
}
