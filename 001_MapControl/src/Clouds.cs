/*
 * Builds and removes cloud sprites over a map from the records in cloudsData. Init clears old
 * clouds, then Load makes one copy of template01 or template02 for each record whose AreaID is
 * above the given area and groups the copies by AreaID. CloudUpdate sets the alpha of the
 * material's _Color. The Editor_ methods rebuild clouds for every record, write the placed
 * children back into the data, and remove the clouds of unlocked areas.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class Clouds : MonoBehaviour
{
    [SerializeField]
    private Material mat;

    [SerializeField]
    public CloudsData cloudsData;

    [SerializeField]
    public GameObject template01;//默认

    [SerializeField]
    public GameObject template02;//亮色

    /// <summary>
    /// RGB stays white; only CloudUpdate changes the alpha.
    /// </summary>
    private Color color = new Color(1, 1, 1, 0);

    public bool IsLog = false;

    /// <summary>
    /// Keyed by AreaID and filled only by CreateOneCloud; it stays null until Load or
    /// Editor_ClearAllCloud runs.
    /// </summary>
    private Dictionary<int, List<GameObject>> clouds;
    private void Awake()
    {
        // The object stays hidden until Init turns it on.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Lays the clouds of the areas still locked, those above nowAreaID; called again when an area
    /// unlocks, it first takes the old clouds away.
    /// </summary>
    public void Init(int nowAreaID)
    {
        Editor_ClearAllCloud();
        Load(nowAreaID);
        gameObject.SetActive(true);
    }

    public void CloudUpdate(float f)
    {
        // f is not clamped here, so it is written as the alpha unchanged.
        color.a = f;
        mat.SetColor("_Color", color);
    }

    private void Load(int nowAreaID)
    {
        clouds = new Dictionary<int, List<GameObject>>();

        foreach (var d in cloudsData.CloudDatas)
        {
            // With nowAreaID 3, records for areas 1 to 3 are skipped and area 4 and above get
            // clouds.
            if (d.AreaID <= nowAreaID)
            {
                continue;
            }
            CreateOneCloud(d);
        }
    }

    //编辑器专用****************************
    /// <summary>
    /// 清除游戏中所有云
    /// </summary>
    public void Editor_ClearAllCloud()
    {
        // On the first call nothing is tracked yet, so this returns before the child sweep.
        if (clouds == null)
        {
            clouds = new Dictionary<int, List<GameObject>>();
            return;
        }

        // Editor_LoadClouds keeps this dictionary, so the lists can still hold clouds destroyed by
        // an earlier clear; the null check skips them.
        foreach (var c in clouds)
        {
            foreach (var cc in c.Value)
            {
                if (cc != null)
                    DestroyImmediate(cc);
            }
        }

        // This catches children the dictionary does not track, and it spares objects named cloud01
        // or cloud02 and this object.
        List<GameObject> goList = Helper.GetAllChildren(gameObject, string.Empty);
        foreach (var g in goList)
        {
            if (g.name != "cloud01" && g.name != "cloud02" && g != gameObject)
            {
                DestroyImmediate(g);
            }
        }
    }

    public void Editor_LoadClouds()
    {
        // The AreaID filter is not applied here, so every record gets a cloud.
        Editor_ClearAllCloud();
        foreach (var d in cloudsData.CloudDatas)
        {
            CreateOneCloud(d);
        }
    }

    public UnityEngine.Object Editor_GetDataAndHideClouds()
    {
        // Clear comes first, so the data ends up holding only the current direct children.
        cloudsData.Clear();
        foreach (Transform t in transform)
        {
            if (t.name == "cloud01" || t.name == "cloud02" || t == gameObject)
            {
                continue;
            }
            // This mirrors CreateOneCloud: a child with template01's sprite is type 1, and any
            // other sprite is type 2.
            int type = 1;
            if (t.GetComponent<SpriteRenderer>().sprite != template01.GetComponent<SpriteRenderer>().sprite)
            {
                type = 2;
            }
            cloudsData.AddData(t.gameObject, type, IsLog);
        }
        return cloudsData;
    }

    /// <summary>
    /// 解锁减少云的数量
    /// </summary>
    /// <param name="unlockArea"></param>
    public void Editor_UnlockTest(int unlockArea)
    {
        foreach (var c in clouds)
        {
            // Clouds are removed for areas at or below unlockArea; their lists are emptied, but
            // the keys stay.
            if (c.Key <= unlockArea)
            {
                foreach (var cc in c.Value)
                {
                    DestroyImmediate(cc.gameObject);
                }
                c.Value.Clear();
            }
        }
    }
    //****************************编辑器专用(end)

    /// <summary>
    /// 创建云
    /// </summary>
    /// <param name="d"></param>
    private void CreateOneCloud(CloudsData.Data d)
    {
        GameObject template = template01;
        // Any ObjTypeID other than 1 uses template02.
        if (d.ObjTypeID != 1)
        {
            template = template02;
        }

        GameObject cloud = Instantiate(template);
        if (!clouds.ContainsKey(d.AreaID))
        {
            clouds[d.AreaID] = new List<GameObject>();
        }
        clouds[d.AreaID].Add(cloud);
        cloud.transform.SetParent(transform);
        // The position is set after SetParent, so d.Position is a world position.
        cloud.transform.position = d.Position;
        cloud.transform.localScale = d.Scale;
        cloud.name = d.AreaID.ToString();
        cloud.SetActive(true);
    }
}
