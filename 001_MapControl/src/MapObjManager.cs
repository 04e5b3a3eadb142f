using System.Collections.Generic;
using MapControl;
using UnityEngine;

/// <summary>
/// Keeps the island areas and the map objects: builds the objects the main task progress has
/// placed, creates, deletes and unlocks on a story's command, and passes object taps on.
/// </summary>
public class MapObjManager : MonoBehaviour {

    /// <summary>
    /// Folder of the map object prefabs (MasterMapobject.file_name), in Resources or MapResources.
    /// </summary>
    [SerializeField] private string prefabFolder = "MapObj/";
    [SerializeField] private Clouds clouds;
    [SerializeField] private Clouds2 clouds2;

    public MapObj.OnClickDel OnClickEvent;

    private List<Area> areas = new List<Area>();
    private Dictionary<int, MapObj> mapObjs = new Dictionary<int, MapObj>();

    /// <summary>
    /// Areas in id order: an area whose exit task (to_task_id) lies behind the current main task is
    /// cleared, the first one still open is played, the rest are locked. An object is standing once
    /// its arrange task lies behind the current main task and until its remove task does.
    /// </summary>
    public void Init(MapCameraController cc)
    {
        int taskID = GetMainTaskID();

        List<MasterArea> masterAreas = DataManager.Instance.GetDataList<MasterArea>();
        masterAreas.Sort((a, b) => a.id.CompareTo(b.id));
        bool isPlayingFound = false;
        int nowAreaID = 0;
        foreach (MasterArea ma in masterAreas)
        {
            Area.Status status = Area.Status.Locked;
            if (!isPlayingFound)
            {
                isPlayingFound = ma.to_task_id == 0 || ma.to_task_id >= taskID;
                status = isPlayingFound ? Area.Status.NowPlaying : Area.Status.Cleared;
                nowAreaID = ma.id;
            }
            areas.Add(new Area(ma, status));
        }

        foreach (MasterMapobject mmo in DataManager.Instance.GetDataList<MasterMapobject>())
        {
            if (mmo.arrange_task_id < taskID && (mmo.remove_task_id == 0 || mmo.remove_task_id >= taskID))
            {
                AddMapObj(mmo);
            }
        }

        if (clouds != null)
        {
            clouds.Init(nowAreaID);
        }
        if (clouds2 != null)
        {
            clouds2.Init(cc.CameraViewSize.Camera);
        }
    }

    public bool IsExist(int mapObjID)
    {
        return mapObjs.ContainsKey(mapObjID);
    }

    /// <summary>
    /// Builds the object at its master position with its appear effect.
    /// </summary>
    public void CreateMapObj(int mapObjID, Vector2 pos)
    {
        MasterMapobject mmo = DataManager.Instance.GetDataFromList<MasterMapobject>((m) => m.id == mapObjID);
        if (mmo == null)
        {
            Debug.LogError("MapObjManager : map obj '" + mapObjID + "' not in master data");
            return;
        }
        AddMapObj(mmo).PlayAppearEffect();
    }

    public void DeleteMapObj(int mapObjID)
    {
        MapObj obj;
        if (mapObjs.TryGetValue(mapObjID, out obj))
        {
            mapObjs.Remove(mapObjID);
            obj.DeleteObj();
        }
    }

    /// <summary>
    /// The area in play is cleared and the next one starts unlocking; their objects are tinted
    /// again and the clouds over the unlocking area go.
    /// </summary>
    public void UnlockNextArea()
    {
        int i = areas.FindIndex((a) => a.NowStatus == Area.Status.NowPlaying || a.NowStatus == Area.Status.NowInUnlocking);
        if (i < 0 || i + 1 >= areas.Count)
        {
            return;
        }
        areas[i].NowStatus = Area.Status.Cleared;
        areas[i + 1].NowStatus = Area.Status.NowInUnlocking;
        foreach (MapObj obj in mapObjs.Values)
        {
            SetArea(obj);
        }
        if (clouds != null)
        {
            clouds.Init(areas[i + 1].MData.id);
        }
    }

    private MapObj AddMapObj(MasterMapobject mmo)
    {
        GameObject go = ResourcesLoader.Instance.LoadGameObject(prefabFolder + mmo.file_name, transform, AssetLoader.Type.MapResources);
        go.transform.position = new Vector3((float)mmo.x_cord, 0f, (float)mmo.y_cord);
        // A prefab without a script of its own gets the plain MapObj.
        MapObj obj = go.GetComponent<MapObj>();
        if (obj == null)
        {
            obj = go.AddComponent<MapObj>();
        }
        obj.Init(mmo);
        SetArea(obj);
        obj.OnClickEvent += OnClickMapObj;
        mapObjs[mmo.id] = obj;
        return obj;
    }

    private void SetArea(MapObj obj)
    {
        Area area = areas.Find((a) => a.MData.id == obj.MData.area);
        if (area != null)
        {
            obj.SetStatusByAreaStatus(area);
        }
    }

    private void OnClickMapObj(MapObj obj)
    {
        if (OnClickEvent != null)
        {
            OnClickEvent(obj);
        }
    }

    /// <summary>
    /// task_id of the main task in progress; with none left every task is behind.
    /// </summary>
    private int GetMainTaskID()
    {
        TaskListData mainTask = DataManager.Instance.GetDataFromList<TaskListData>((t) => t.Category == TaskType.MainTask);
        return mainTask != null ? mainTask.task_id : int.MaxValue;
    }
}
