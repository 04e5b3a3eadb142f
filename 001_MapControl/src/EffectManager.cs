using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out effects by name, placed in the map and puzzle scenes. An effect is taken from the cache or
/// made from its prefab (Resources "Effects/" + name), set at the given position, given its live and
/// callback times and played; EffectBase returns it to the cache when its live time is over.
/// </summary>
public class EffectManager : MonoBehaviour
{
    public enum Name
    {
        None,
        BombGenerate,
        ChartGoldRemove,
        ChartIn_01,
        ChartIn_02,
        ChartIn_03,
        ChartRedRemove,
        Chart_HP1Remove,
        Chart_HP2Remove,
        Chart_HP3Remove,
        ClearLogo,
        ColorBombGenerate,
        ContinueEffect,
        CrossBombGenerate,
        CrossBombRemove,
        EnemySkillSelectPoint,
        FailedLogo,
        FlowerFlyEffect,
        FlyToUIEffect,
        GaugeFx,
        GimmickPieceRemove,
        GroundPiece_Remove_HP1,
        GroundPiece_Remove_HP2,
        HitEffect,
        Item_ColorBombDeploy,
        Item_CrossBombDeploy,
        Item_Scoop,
        LastBounsCutin,
        LastBouns_Coin,
        LastBouns_CoinBag,
        MapObjAppear_Normal,
        NormalPieceDelete,
        ParterreDamage,
        PassiveSkillSelectPoint,
        PieceEffect,
        PieceMove_Hor,
        PieceMove_Ver,
        ReadyGoLogo,
        Rock1Remove,
        Rock2Remove,
        Rock3Remove,
        RockStrongbox1Remove,
        RockStrongbox2Remove,
        RockStrongbox3Remove,
        ShuffleCutin,
        SkillBtn_Effect,
        Test1,
        // Skill cut-ins by cat id (SkillLogicBase builds the name from the id).
        SkillCutin_Cat_1,
        SkillCutin_Cat_2,
        SkillCutin_Cat_3,
        SkillCutin_Cat_4,
        SkillCutin_Cat_5,
        SkillCutin_Cat_6,
        SkillCutin_Cat_7,
        SkillCutin_Cat_8,
        SkillCutin_Cat_9,
        SkillCutin_Cat_10,
        SkillCutin_Cat_11,
        SkillCutin_Cat_12,
        SkillCutin_Cat_13,
        SkillCutin_Cat_14,
        SkillCutin_Cat_15,
        SkillCutin_Cat_16,
        SkillCutin_Cat_17,
        SkillCutin_Cat_18,
        SkillCutin_Cat_19,
        SkillCutin_Cat_20,
    }

    /// <summary>
    /// Seconds an effect lives and seconds until its callback; a negative live time lives until stopped.
    /// </summary>
    private struct Timing
    {
        public readonly float LiveTime;
        public readonly float CallbackTime;

        public Timing(float liveTime, float callbackTime)
        {
            LiveTime = liveTime;
            CallbackTime = callbackTime;
        }
    }

    private const string PATH_EFFECT = "Effects/";
    private const string PATH_COLOR_BOMB_PIECE_EFFECT = "Effects/ColorBombPieceEffect";
    private const string SKILL_CUTIN = "SkillCutin_Cat_";

    // The prefabs' own timings are not in the code: these are plain values. A callback comes before the
    // end of the live time, else it never fires; a fly-to effect arrives at its callback time.
    private static readonly Timing DEFAULT_TIMING = new Timing(1f, 0.5f);
    private static readonly Timing SKILL_CUTIN_TIMING = new Timing(2f, 1.5f);
    private static readonly Dictionary<Name, Timing> TIMINGS = new Dictionary<Name, Timing>
    {
        { Name.ReadyGoLogo, new Timing(2f, 1.5f) },
        { Name.ClearLogo, new Timing(2.5f, 2f) },
        { Name.FailedLogo, new Timing(2.5f, 2f) },
        { Name.ContinueEffect, new Timing(1.5f, 1f) },
        { Name.ShuffleCutin, new Timing(1.5f, 1f) },
        { Name.LastBounsCutin, new Timing(2f, 1.5f) },
        { Name.LastBouns_CoinBag, new Timing(-1f, -1f) },
        { Name.HitEffect, new Timing(-1f, -1f) },
        { Name.BombGenerate, new Timing(0.5f, 0.4f) },
        { Name.FlyToUIEffect, new Timing(1f, 0.6f) },
        { Name.FlowerFlyEffect, new Timing(1.2f, 0.8f) },
        { Name.LastBouns_Coin, new Timing(1f, 0.5f) },
        { Name.GaugeFx, new Timing(1f, 0.5f) },
        { Name.ParterreDamage, new Timing(1f, 0.5f) },
    };

    // The script an effect's prefab carries, for a prefab found without one.
    private static readonly Dictionary<Name, Type> SCRIPTS = new Dictionary<Name, Type>
    {
        { Name.BombGenerate, typeof(BombGenerateEffect) },
        { Name.HitEffect, typeof(HitEffect) },
        { Name.PieceEffect, typeof(PieceEffect) },
        { Name.ContinueEffect, typeof(ContinueEffect) },
        { Name.NormalPieceDelete, typeof(PieceDeleteEffect) },
        { Name.CrossBombRemove, typeof(PieceDeleteEffect) },
        { Name.FlyToUIEffect, typeof(FlyToUIEffect) },
        { Name.FlowerFlyEffect, typeof(FlyToEffectBase) },
        { Name.ParterreDamage, typeof(FlyToEffectBase) },
        { Name.LastBouns_Coin, typeof(FlyToEffectBase) },
        { Name.GaugeFx, typeof(SkillGaugeParticle) },
    };

    // Effects the map scene shows, loaded ahead from the asset bundles.
    private static readonly Name[] MAP_EFFECTS = { Name.MapObjAppear_Normal };

    /// <summary>
    /// Seconds between two colour bomb lines, and how long the last one shows before the bomb goes on.
    /// </summary>
    private const float COLOR_BOMB_LINE_INTERVAL = 0.05f;
    private const float COLOR_BOMB_LINE_TIME = 0.3f;

    /// <summary>
    /// Seconds a copy of a warping piece takes to fall out of sight.
    /// </summary>
    private const float PIECE_FALL_TIME = 0.2f;

    public static EffectManager Instance { get; private set; }

    private readonly Dictionary<Name, GameObject> prefabs = new Dictionary<Name, GameObject>();
    private readonly Dictionary<Name, List<EffectBase>> cache = new Dictionary<Name, List<EffectBase>>();

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void Init()
    {
        Instance = this;
    }

    public IEnumerator PrepareCache_LoadFromAB_Map()
    {
        foreach (Name n in MAP_EFFECTS)
        {
            prefabs[n] = SingletonDontDestroyMonoBehaviour<AssetLoader>.Instance.GetImmediate<GameObject>(AssetLoader.Type.MapResources, PATH_EFFECT + n, true);
            yield return null;
        }
    }

    public void ClearAll()
    {
        foreach (List<EffectBase> list in cache.Values)
        {
            foreach (EffectBase e in list)
            {
                if (e != null)
                    Destroy(e.gameObject);
            }
        }
        cache.Clear();
        prefabs.Clear();
    }

    public void Play(Name n, Vector3 worldPos, EffectBase.Callback cb = null)
    {
        PlayAndGet(n, worldPos, cb);
    }

    public EffectBase PlayAndGet(Name n, Vector3 worldPos, EffectBase.Callback cb = null)
    {
        return PlayAndGet<EffectBase>(n, worldPos, cb);
    }

    /// <summary>
    /// The effect comes back already playing; cb fires after its callback time.
    /// </summary>
    public T PlayAndGet<T>(Name n, Vector3 worldPos, EffectBase.Callback cb = null) where T : EffectBase
    {
        EffectBase e = TakeFromCache(n);
        if (e == null)
        {
            e = Create(n);
        }
        e.transform.position = worldPos;

        Timing timing = GetTiming(n);
        e.Init(n, timing.LiveTime, timing.CallbackTime);
        e.Play(cb);
        return e as T;
    }

    public void EnterToCache(EffectBase e)
    {
        e.gameObject.SetActive(false);
        // Back under the manager: the object it was attached to may go away or be hidden.
        e.transform.SetParent(transform, false);

        List<EffectBase> list;
        if (!cache.TryGetValue(e.EffectName, out list))
        {
            list = new List<EffectBase>();
            cache.Add(e.EffectName, list);
        }
        if (!list.Contains(e))
        {
            list.Add(e);
        }
    }

    /// <summary>
    /// A copy of the piece's look falls from upPos to downPos and goes, while the piece itself drops in.
    /// </summary>
    public void PlayPieceFallingEffect(GameObject piece, Vector3 upPos, Vector3 downPos)
    {
        SpriteRenderer pieceSprite = piece.GetComponentInChildren<SpriteRenderer>();
        if (pieceSprite == null)
            return;

        GameObject copy = new GameObject("fall_" + piece.name);
        copy.transform.SetParent(transform, false);
        copy.transform.position = upPos;
        SpriteRenderer sr = copy.AddComponent<SpriteRenderer>();
        sr.sprite = pieceSprite.sprite;
        sr.sortingLayerName = pieceSprite.sortingLayerName;
        sr.sortingOrder = pieceSprite.sortingOrder;

        StaticMonoBehaviour<AutoTimer>.Instance.AddUpdate(PIECE_FALL_TIME, delegate (float f) {
            if (copy != null)
                copy.transform.position = Vector3.Lerp(upPos, downPos, f);
        }, delegate {
            if (copy != null)
                Destroy(copy);
        });
    }

    /// <summary>
    /// Lines from the colour bomb to each target, one after another (a piece look where the value is true),
    /// then onOver.
    /// </summary>
    public IEnumerator PlayColorBombLineEffect(Vector3 from, Dictionary<Vector3, bool> targets, PieceColor color, PieceType partnerType, NoParameterDel onOver)
    {
        GameObject prefab = Resources.Load<GameObject>(PATH_COLOR_BOMB_PIECE_EFFECT);
        foreach (KeyValuePair<Vector3, bool> target in targets)
        {
            if (target.Value && prefab != null)
            {
                ColorBombPieceEffect e = Instantiate(prefab, transform).GetComponent<ColorBombPieceEffect>();
                if (e != null)
                {
                    e.transform.position = target.Key;
                    e.IsCanCache = false;
                    e.Init(Name.None, COLOR_BOMB_LINE_TIME, -1f);
                    e.SetPieceType(color, partnerType);
                    e.Play(null);
                }
            }
            yield return new WaitForSeconds(COLOR_BOMB_LINE_INTERVAL);
        }
        yield return new WaitForSeconds(COLOR_BOMB_LINE_TIME);

        if (onOver != null)
            onOver();
    }

    private EffectBase TakeFromCache(Name n)
    {
        List<EffectBase> list;
        if (!cache.TryGetValue(n, out list))
            return null;

        while (list.Count > 0)
        {
            EffectBase e = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            // Skips effects destroyed with the object they were attached to, and live ones.
            if (e != null && !e.IsLive)
            {
                e.transform.SetParent(transform, false);
                return e;
            }
        }
        return null;
    }

    private EffectBase Create(Name n)
    {
        GameObject prefab;
        if (!prefabs.TryGetValue(n, out prefab) || prefab == null)
        {
            prefab = Resources.Load<GameObject>(PATH_EFFECT + n);
            prefabs[n] = prefab;
        }

        GameObject go;
        if (prefab != null)
        {
            go = Instantiate(prefab, transform);
        }
        else
        {
            // Without its prefab the effect shows nothing but still keeps its times, so callers waiting
            // for its callback go on.
            Debug.LogError("EffectManager : effect prefab '" + PATH_EFFECT + n + "' not found");
            go = new GameObject(n.ToString());
            go.transform.SetParent(transform, false);
        }

        EffectBase e = go.GetComponent<EffectBase>();
        if (e == null)
        {
            Type script;
            if (!SCRIPTS.TryGetValue(n, out script))
            {
                script = typeof(EffectBase);
            }
            e = (EffectBase)go.AddComponent(script);
            // Such a bare prefab lacks the Animator callers play the effect's states on, too.
            if (go.GetComponent<Animator>() == null)
            {
                go.AddComponent<Animator>();
            }
        }
        return e;
    }

    private static Timing GetTiming(Name n)
    {
        Timing timing;
        if (TIMINGS.TryGetValue(n, out timing))
            return timing;
        if (n.ToString().StartsWith(SKILL_CUTIN))
            return SKILL_CUTIN_TIMING;
        return DEFAULT_TIMING;
    }
}
