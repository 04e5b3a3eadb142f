/*
 * Loads one Live2D character prefab at a time by ID, places it under this object and cross-fades
 * its Animator to a named state. DataManager.UseAssetBundle picks the source: Resources directly,
 * or a coroutine that fetches from AssetLoader. Loading a new character destroys the previous one,
 * and Update throttles the CubismModel so it is enabled on only some frames. Init must run before
 * other classes use the static Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Base;
using Live2D.Cubism.Core;
using UnityEngine;

public class Live2DCharaManager : MonoBehaviour
{
    /// <summary>
    /// Animator state names passed to PlayAni; the idle and start constants hold the same name.
    /// </summary>
    public static  readonly string Ani_Cat_Idle             = "idle";
    public static  readonly string Ani_Cat_Start            = "idle";
    public static  readonly string Ani_Cat_Skill_Idle       = "skill_idle";
    public static  readonly string Ani_Cat_PuzzleClear      = "clear1";
    public static  readonly string Ani_Cat_Skill            = "panch"; 
    public static  readonly string Ani_Cat_LastMinute       = "lastMinute";
    public static  readonly string Ani_Cat_Surprise         = "surpriseOnce";
    public static  readonly string Ani_Cat_Sad              = "sad1";

    public static  readonly string Ani_Player_Idle          = "usually";
    public static  readonly string Ani_Cat_LastBonus        = "lastBonus";

    public static readonly string Ani_On_Click              = "click{0}";

    /// <summary>
    /// Inspector entry matched by ID in GetCharaData, giving the prefab path and the scale and
    /// local position applied after parenting.
    /// </summary>
    [System.Serializable]
    class Live2DCharaData
    {
        public string Description;

        /// <summary>
        /// キャラのID
        /// </summary>
        public string ID;
        /// <summary>
        /// キャラのPrefab
        /// </summary>
        public string PrefabPath;

        public Vector3 Scale = new Vector3(2f, 2f, 2f);
        public Vector3 LocalPosition = new Vector3(0f, 0f, 2f);
         
    }

    [SerializeField]
    List<Live2DCharaData> charaDatas = new List<Live2DCharaData>();

    Animator _Animator;

    public int CatAnimationValue = 7;
    public int PlayerAnimationValue = 9;
    private CubismModel cubismModel;

    public static Live2DCharaManager Instance { get; private set; }
    public string PlayingAniName { get; private set; }
    string _CharaID = string.Empty;

    Dictionary<string, GameObject> _CharaDict = new Dictionary<string, GameObject>();


    public bool IsShowLog = false;
    public int live2dAniStopFrame = 3;// 停止動作が走るまでのフレーム数


	private int frameCount = 0;


    public void Init()
    {
        Instance = this;

        PlayingAniName = string.Empty;
        _CharaID = string.Empty;
    }

    /// <summary>
    /// Without asset bundles the model is reloaded only when charaID differs from the current one;
    /// with bundles any non-null charaID destroys and reloads it. A null charaID keeps the current
    /// model and just plays aniName.
    /// </summary>
    public void PlayAni( string aniName, string charaID = null ,float transitionDuration = 0.1f)
    {
        if (!DataManager.Instance.UseAssetBundle)
        {
            LoadRes_PlayAni(aniName, charaID, transitionDuration);
        }
        else
        {
            // Stops every coroutine this component started, including an earlier LoadAB_PlayAni,
            // before starting the new one.
            StopAllCoroutines();
            StartCoroutine(LoadAB_PlayAni(aniName, charaID, transitionDuration));
        }


    }

    /// <summary>
    /// Hide and IsHide read _Animator, so a character must already be loaded; the next PlayAni
    /// turns a hidden one back on.
    /// </summary>
    public void Hide()
    {
        _Animator.gameObject.SetActive(false);
    }
    public bool IsHide()
    {
        return !_Animator.gameObject.activeSelf;
    }


    /// <summary>
    /// An unknown charaID falls back to the entry with ID "1"; the prefab is then instantiated from
    /// Resources and given the entry's position and scale.
    /// </summary>
    GameObject LoadChara(string charaID = null)
    {
        Live2DCharaData data = GetCharaData(charaID);

        if (data == null)
        {
            Debug.LogError("Live2DCharaManager Error : live2d cat 'id:" + charaID + "' not exist... (use id 1 instead for test)\n");
            data = GetCharaData("1");
        }

        GameObject chara = Instantiate(Resources.Load<GameObject>(data.PrefabPath));

        if (chara == null)
        {
            Debug.LogError("Live2DCharaManager Error : cat 'id:" + charaID + "' not exist...\n");
            return null;
        }

        chara.transform.SetParent(this.transform);
        chara.transform.localPosition = data.LocalPosition;
        chara.transform.localScale = data.Scale;

        return chara;
    }

    /// <summary>
    /// Linear search in which the first entry whose ID equals charaID wins; null means no entry
    /// matched.
    /// </summary>
    private Live2DCharaData GetCharaData(string charaID)
    {
        for (int i = 0; i < charaDatas.Count; i++)
        {
            if (charaDatas[i].ID.Equals(charaID))
            {
                return charaDatas[i];
            }
        }
        return null;
    }

    public bool IsCharaData(string charaID)
    {
        for (int i = 0; i < charaDatas.Count; i++)
        {
            if (charaDatas[i].ID.Equals(charaID))
            {
                return true;
            }
        }
        return false;
    }

    void OnDestroy()
    {
        ClearAll();
    }

    /// <summary>
    /// Clears the static Instance so callers stop reaching a destroyed manager; Init must run again
    /// to set it.
    /// </summary>
    public void ClearAll()
    {
        if (Instance == null)
        {
            return;
        }
        Instance = null;
    }

    void LoadRes_PlayAni( string aniName, string charaID = null, float transitionDuration = 0.001f)
    {
        if ( charaID != null && _CharaID != charaID)
        {
            if ( _Animator != null)
            {
                cubismModel = null;
                Destroy(_Animator.gameObject);
            }


            GameObject chara = LoadChara(charaID);

            if (chara == null)
            {
                return;
            }


            // Each object Helper.GetAllChildren returns goes onto the Live2D layer, which camera
            // culling masks use to decide what they draw.
            List<GameObject> allChildren = Helper.GetAllChildren(chara, string.Empty);
            for (int i = 0; i < allChildren.Count; i++)
            {
                allChildren[i].layer = LayerMask.NameToLayer("Live2D");
            }


            _Animator = chara.GetComponent<Animator>();
            cubismModel = _Animator.GetComponent<CubismModel>();
            _CharaID = charaID;
        }

        PlayAndCheckActive(aniName, transitionDuration);
    }

    IEnumerator LoadAB_PlayAni(string aniName, string charaID = null, float transitionDuration = 0.001f)
    {
        if (charaID == null)
        {
            PlayAndCheckActive(aniName, transitionDuration);
            yield break;
        }

        if (_Animator != null)
        {
            cubismModel = null;
            Destroy(_Animator.gameObject);
        }


        Live2DCharaData data = GetCharaData(charaID);

        // Bundle paths are normalised, so Live2D\Cat01 with a trailing space becomes live2d/cat01.
        string path = data.PrefabPath.ToLower().Replace("\\", "/").Trim();


        GameObject chara = AssetLoader.Instance.GetImmediate<GameObject>(AssetLoader.Type.Live2DResources, path, false);
        if (chara == null)
        {
            Debug.LogError(string.Format("LoadAB_PlayAni() : aniName '{0}', charaID '{1}' ", aniName, _CharaID));
            yield break;
        }

        chara.transform.SetParent(this.transform);
        chara.transform.localPosition = data.LocalPosition;
        chara.transform.localScale = data.Scale;

        chara.SetActive(true);

        List<GameObject> allChildren = Helper.GetAllChildren(chara, string.Empty);
        for (int i = 0; i < allChildren.Count; i++)
        {
            allChildren[i].layer = LayerMask.NameToLayer("Live2D");
        }

        _Animator = chara.GetComponent<Animator>();
        cubismModel = _Animator.GetComponent<CubismModel>();
        _CharaID = charaID;

        PlayAndCheckActive(aniName, transitionDuration);
    }

    private void PlayAndCheckActive( string aniName, float transitionDuration = 0.001f)
    {
        if (_Animator == null)
        {
            return;
        }
        // Reactivating the object here is what undoes Hide.
        if (!_Animator.gameObject.activeSelf)
        {
            _Animator.gameObject.SetActive(true);
        }

        _Animator.CrossFade(aniName, transitionDuration);
        PlayingAniName = aniName;

        if (IsShowLog)
        {
            Debug.Log(string.Format("PlayAni() : aniName '{0}', charaID '{1}' ", aniName, _CharaID));
        }
    }

    private void Update()
    {
        if (cubismModel == null)
        {
            return;
        }

        // The model is switched on only when IsCanUpdate returns true and off otherwise, so it
        // updates at a reduced rate.
        if(IsCanUpdate())
		{
            if (!cubismModel.enabled)
            {
                cubismModel.enabled = true;
            }
		}
        else
		{
            if (cubismModel.enabled)
            {
                cubismModel.enabled = false;
            }
		}

        
    }

    /// <summary>
    /// Counts calls rather than time: with live2dAniStopFrame 3 the counter reads 1, 2 and 3
    /// (false), then 4 exceeds 3, resets to 0 and returns true, giving one frame in four. Any other
    /// caller shifts this cadence.
    /// </summary>
    public bool IsCanUpdate()
    {
		frameCount++;
		if (frameCount > live2dAniStopFrame)
		{
			frameCount = 0;
            return true;
		}
        return false;
    }
}
