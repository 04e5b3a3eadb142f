using System;
using System.Collections.Generic;
using MapControl;
using UnityEngine;

/// <summary>
/// Puts the player and the owned cats that are at home (not away on an adventure, already
/// appeared) on the map, hides and shows them around stories, and shows the tip of a tapped cat.
/// </summary>
public class CharaManager : MonoBehaviour {

    /// <summary>
    /// Prefab paths in Resources or MapResources; {0} in the cat path is the MasterCharacter id.
    /// </summary>
    [SerializeField] private string playerPrefab = "MapChara/Player";
    [SerializeField] private string catPrefab = "MapChara/Cat{0}";
    [SerializeField] private Vector3 playerStartPos = Vector3.zero;
    /// <summary>
    /// The cats stand evenly on a circle of this radius around the player's start.
    /// </summary>
    [SerializeField] private float catRadius = 2f;

    public MapPlayer Player { get; private set; }

    private List<Character> charas = new List<Character>();

    public void Init(MapCameraController cc, MapObjManager mom)
    {
        Player = new MapPlayer(CreateChara(playerPrefab, 0, playerStartPos));

        DateTime now = DataManager.Instance.GetData<ServerTime>().CulculatedNow;
        List<CharacterList> cats = DataManager.Instance.GetDataList<CharacterList>().FindAll((c) => IsPast(c.release_end, now) && IsPast(c.appear_end, now));
        for (int i = 0; i < cats.Count; i++)
        {
            float angle = Mathf.PI * 2f * i / cats.Count;
            Vector3 pos = playerStartPos + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * catRadius;
            Character cat = CreateChara(string.Format(catPrefab, cats[i].master_id), cats[i].master_id, pos);
            cat.OnClickEvent = OnClickCat;
        }
    }

    /// <summary>
    /// kind 0 hides every character, another value the cat of that MasterCharacter id.
    /// </summary>
    public void HideChara(int kind)
    {
        foreach (Character c in charas)
        {
            if (kind == 0 || c.ID == kind)
            {
                c.gameObject.SetActive(false);
            }
        }
    }

    public void ShowChara()
    {
        foreach (Character c in charas)
        {
            c.gameObject.SetActive(true);
        }
    }

    private Character CreateChara(string path, int id, Vector3 pos)
    {
        GameObject go = ResourcesLoader.Instance.LoadGameObject(path, transform, AssetLoader.Type.MapResources);
        // A prefab without a script of its own gets the plain Character.
        Character c = go.GetComponent<Character>();
        if (c == null)
        {
            c = go.AddComponent<Character>();
        }
        c.Init(id);
        c.SetPos(pos);
        charas.Add(c);
        return c;
    }

    private void OnClickCat(Character cat)
    {
        MapMainWindow wd = MapUIManager.Instance.GetWindow<MapMainWindow>();
        if (wd != null)
        {
            wd.ShowCatTouchTips(cat);
        }
    }

    /// <summary>
    /// An empty date is no countdown.
    /// </summary>
    private bool IsPast(string date, DateTime now)
    {
        return string.IsNullOrEmpty(date) || DateTime.ParseExact(date, MapTimeManager.TIME_FORMAT, null) <= now;
    }
}
