using System;
using UnityEngine;

/// <summary>
/// The map clock: the date format the server and the local data use, the "no date" value, and the
/// next moments the cached data runs out of date — a cat back from its adventure (release_end) or
/// appearing (appear_end), and the server's reserved update (ServerTime.NextUpdateTime). When one
/// passes it fetches that data again.
/// </summary>
public class MapTimeManager : MonoBehaviour {

    public const string TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

    /// <summary>
    /// No date: earlier than any real one.
    /// </summary>
    public static readonly DateTime nullTime = DateTime.MinValue;

    public static MapTimeManager Instance { get; private set; }

    private DateTime nextCharaTime = nullTime;
    private DateTime nextUpdateTime = nullTime;
    private bool isRequesting;

    public void Init()
    {
        Instance = this;
        Update_AllTimeData();
    }

    /// <summary>
    /// Driven by MapManager each frame once the map is up. The engine calls it too, from the
    /// start; a call before Init, or a second call in a frame, finds nothing to do.
    /// </summary>
    public void Update()
    {
        if (Instance != this || isRequesting || DataManager.Instance.IsUseLocalData)
        {
            return;
        }
        DateTime now = DataManager.Instance.GetData<ServerTime>().CulculatedNow;
        if (nextCharaTime != nullTime && nextCharaTime <= now)
        {
            nextCharaTime = nullTime;
            isRequesting = true;
            new Connections().GetUserCharacter((result, isError) =>
            {
                isRequesting = false;
                if (!isError)
                {
                    DataManager.Instance.UpdateDataList(ApiDefine.character_list, result);
                    Update_AllTimeData();
                }
            });
        }
        else if (nextUpdateTime != nullTime && nextUpdateTime <= now)
        {
            nextUpdateTime = nullTime;
            isRequesting = true;
            new Connections().GetLeftDataInMap(() =>
            {
                isRequesting = false;
                Update_AllTimeData();
            });
        }
    }

    /// <summary>
    /// Takes the earliest future countdown of the cached characters and the server's next
    /// reserved update.
    /// </summary>
    public void Update_AllTimeData()
    {
        DateTime now = DataManager.Instance.GetData<ServerTime>().CulculatedNow;
        nextCharaTime = nullTime;
        if (DataManager.Instance.IsListExist<CharacterList>())
        {
            foreach (CharacterList c in DataManager.Instance.GetDataList<CharacterList>())
            {
                nextCharaTime = Earlier(nextCharaTime, c.release_end, now);
                nextCharaTime = Earlier(nextCharaTime, c.appear_end, now);
            }
        }
        DateTime next = DataManager.Instance.GetData<ServerTime>().NextUpdateTime;
        nextUpdateTime = next > now ? next : nullTime;
    }

    private static DateTime Earlier(DateTime current, string date, DateTime now)
    {
        if (string.IsNullOrEmpty(date))
        {
            return current;
        }
        DateTime d = DateTime.ParseExact(date, TIME_FORMAT, null);
        if (d <= now || (current != nullTime && current <= d))
        {
            return current;
        }
        return d;
    }
}
