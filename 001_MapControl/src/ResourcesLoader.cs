/*
 * Keeps one shared ResourcesLoader that caches prefabs, sprites and audio clips loaded from Unity
 * Resources. When DataManager.Instance.UseAssetBundle is set, many loads go through AssetLoader
 * instead. In the puzzle flow, InitInPuzzle preloads the piece atlas and piece prefabs.
 * CreatePiece and CreateGrid then instantiate from that cache, and CreatePuzzleBackground adds
 * edge and corner decorations to each grid based on its neighbours. The sprite helpers turn enums
 * or ObjData into a path, then either read the GetSprite cache or assign the sprite later from an
 * asynchronous AssetLoader callback. ClearAll drops every cache and the singleton, so the next
 * Instance access starts empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourcesLoader
{
    /// <summary>
    /// Created by the Instance getter on first use and reset to null by ClearAll.
    /// </summary>
    static ResourcesLoader instance;
    /// <summary>
    /// Prefab cache keyed by short names such as "Piece2" or by a Resources path. An entry may hold
    /// null, and GetGameObject reloads any entry that is null.
    /// </summary>
    Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

    /// <summary>
    /// Sprite cache keyed by Resources path. Atlas sprites are stored under "Images/Pieces/" plus
    /// the sprite name so that GetSprite finds them with the same path form.
    /// </summary>
    Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

    /// <summary>
    /// Audio cache keyed by the name LoadAudioClip receives, before any folder prefix is added.
    /// Only non-null clips are stored.
    /// </summary>
    Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();

    public ResourcesLoader() { }

    /// <summary>
    /// Builds the instance lazily. After ClearAll, the next access creates a new instance with
    /// empty caches.
    /// </summary>
    public static ResourcesLoader Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ResourcesLoader();
            }
            return instance;
        }
    }

    /// <summary>
    /// This is a coroutine, so the caller must run it with StartCoroutine. It loads every sprite of
    /// the piece atlas at once and then the puzzle prefabs under fixed keys.
    /// </summary>
    public IEnumerator InitInPuzzle()
    {
        Sprite[] all = Resources.LoadAll<Sprite>("Images/Pieces/PiecesAtlas");
        foreach (Sprite item in all)
        {
            string key = "Images/Pieces/" + item.name;
            // The guard lets atlas sprites that are already cached be skipped. The prefab Adds
            // below have no such guard.
            if (!sprites.ContainsKey(key))
            {
                sprites.Add("Images/Pieces/" + item.name, item);
            }
        }
        // The prefab loads start only after at least 0.2 seconds of scaled time, so they run on a
        // later frame than the atlas load.
        yield return new WaitForSeconds(0.2f);
        // Dictionary.Add throws on an existing key, so none of these keys may already be cached
        // when this runs. A missing prefab is stored as null, and GetGameObject later retries
        // Resources.Load using the key itself as the path.
        prefabs.Add("Piece2", Resources.Load<GameObject>("Pieces\\Piece2"));
        prefabs.Add("GridBackground", Resources.Load<GameObject>("Pieces\\GridBackground"));
        prefabs.Add("BorderBomb", Resources.Load<GameObject>("Pieces\\BorderBomb"));
        prefabs.Add("ColorBomb", Resources.Load<GameObject>("Pieces\\ColorBomb"));
        prefabs.Add("StripeBomb", Resources.Load<GameObject>("Pieces\\StripeBomb"));
        prefabs.Add("WrappingBomb", Resources.Load<GameObject>("Pieces\\WrappingBomb"));
        prefabs.Add("SpaceNoThrough", Resources.Load<GameObject>("Pieces\\SpaceNoThrough"));
        prefabs.Add("SpaceThrough", Resources.Load<GameObject>("Pieces\\SpaceThrough"));
        prefabs.Add("ChartPiece", Resources.Load<GameObject>("Pieces\\ChartPiece"));
        prefabs.Add("RockPiece", Resources.Load<GameObject>("Pieces\\RockPiece"));
        prefabs.Add("WarpGrid", Resources.Load<GameObject>("Pieces\\WarpGrid"));
        prefabs.Add("ApplePiece", Resources.Load<GameObject>("Pieces\\ApplePiece"));
        prefabs.Add("SmallRock", Resources.Load<GameObject>("Pieces\\SmallRock"));
        // Unlike the other keys, the Wall prefab comes from the Obj folder.
        prefabs.Add("Wall", Resources.Load<GameObject>("Obj\\Wall"));
        prefabs.Add("KeyPiece", Resources.Load<GameObject>("Pieces\\KeyPiece"));
        prefabs.Add("KeyHoleGrid", Resources.Load<GameObject>("Pieces\\KeyHoleGrid"));
        prefabs.Add("AppleBluePiece", Resources.Load<GameObject>("Pieces\\AppleBluePiece"));
        prefabs.Add("SmallCrossBomb", Resources.Load<GameObject>("Pieces\\SmallCrossBomb"));
        prefabs.Add("HPRecoveryPiece", Resources.Load<GameObject>("Pieces\\HPRecoveryPiece"));
        prefabs.Add("CrossBomb", Resources.Load<GameObject>("Pieces\\CrossBomb"));
        prefabs.Add("GroundPiece", Resources.Load<GameObject>("Pieces\\GroundPiece"));
        prefabs.Add("ParterrePiece", Resources.Load<GameObject>("Pieces\\ParterrePiece"));
    }

    /// <summary>
    /// Coroutine that waits for an asynchronous Resources load plus 0.01 seconds, then caches the
    /// result under _name. Add throws if _name is already present.
    /// </summary>
    IEnumerator LoadLocalRes(string _name, string _path)
    {
        ResourceRequest request = Resources.LoadAsync<GameObject>(_path);
        yield return request;
        yield return new WaitForSeconds(0.01f);
        prefabs.Add(_name, request.asset as GameObject);
    }

    /// <summary>
    /// Maps the piece type to a prefab key, instantiates the prefab under pieceParent and places it
    /// at localPos. It returns null when no prefab could be instantiated or the new object has no
    /// BasePiece2.
    /// </summary>
    public BasePiece2 CreatePiece(PieceType pt, Transform pieceParent, Vector3 localPos)
    {
        string prefabKey = string.Empty;

        if (pt == PieceType.Normal)
        {
            prefabKey = "Piece2";
        }
        else if (pt == PieceType.Bomb_Border)
        {
            prefabKey = "BorderBomb";
        }
        else if (pt == PieceType.Bomb_Color)
        {
            prefabKey = "ColorBomb";
        }
        else if (pt == PieceType.Bomb_Stripe)
        {
            prefabKey = "StripeBomb";
        }
        else if (pt == PieceType.Bomb_Wrapping)
        {
            prefabKey = "WrappingBomb";
        }
        else if (pt == PieceType.Chart)
        {
            prefabKey = "ChartPiece";
        }
        else if (pt == PieceType.Rock)
        {
            prefabKey = "RockPiece";
        }
        else if (pt == PieceType.SpaceNoThrough)
        {
            prefabKey = "SpaceNoThrough";
        }
        else if (pt == PieceType.SpaceThrough)
        {
            prefabKey = "SpaceThrough";
        }
        else if (pt == PieceType.TreasureBox)
        {
            // TreasureBox gets no prefab key here, the same as an unsupported type but without the
            // error log.
            prefabKey = string.Empty;
        }
        else if (pt == PieceType.Apple)
        {
            prefabKey = "ApplePiece";
        }
        else if (pt == PieceType.SmallRock)
        {
            prefabKey = "SmallRock";
        }
        else if (pt == PieceType.Key)
        {
            prefabKey = "KeyPiece";
        }
        else if (pt == PieceType.AppleBlue)
        {
            prefabKey = "AppleBluePiece";
        }
        else if (pt == PieceType.Bomb_SmallCross)
        {
            prefabKey = "SmallCrossBomb";
        }
        else if (pt == PieceType.HPRecoveryPiece)
        {
            prefabKey = "HPRecoveryPiece";
        }
        else if (pt == PieceType.Bomb_Cross)
        {
            prefabKey = "CrossBomb";
        }
        else if (pt == PieceType.Ground)
        {
            prefabKey = "GroundPiece";
        }
        else if (pt == PieceType.Parterre)
        {
            prefabKey = "ParterrePiece";
        }
        else
        {
            // Logs the error but still continues to the instantiation below with the empty key.
            Debug.LogError("CreatePiece(...) not support PieceType '" + pt + "' ...");
        }

        // Goes through Instance, so it uses the shared cache. If the prefab exists but lacks
        // BasePiece2, the instantiated object stays in the scene and null is returned.
        BasePiece2 piece = Instance.GetGameObject<BasePiece2>(prefabKey, pieceParent);
        if (piece != null)
        {
            // GetGameObject has already zeroed localPosition; this replaces it with the caller's
            // position.
            piece.transform.localPosition = localPos;
        }
        return piece;
    }

    /// <summary>
    /// PuzzleBaseSetting builds the path from the colour, and GetSprite caches the result under
    /// that path.
    /// </summary>
    public Sprite GetPieceSprite(PieceColor pc)
    {
        return GetSprite(PuzzleBaseSetting.KomaSpritePath(pc));

    }

    public Sprite GetCrossBombSprite(PieceColor pc)
    {
        return GetSprite(PuzzleBaseSetting.CrossBombSpritePath(pc));

    }

    public Sprite GetWrappingBombSprite(PieceColor pc)
    {
        return GetSprite(PuzzleBaseSetting.WrappingBombSpritePath(pc));
    }

    public Sprite GetItemSprite(Item item)
    {
        return GetSprite(PuzzleBaseSetting.ItemSpritePath(item));
    }

    /// <summary>
    /// ObjData signals a failed path lookup with "Error" or an empty string. That case logs an
    /// error and returns null without touching the sprite cache.
    /// </summary>
    public Sprite GetIconSprite(ObjData data)
    {
        string path = ObjData.GetSpritePath(data);

        if (path == "Error" || path == string.Empty)
        {
            Debug.LogError("Getting Sprite is misstake!");
            return null;
        }

        return GetSprite(path);
    }

    /// <summary>
    /// Same check as the ObjData overload, but the path comes from kind and id, with id defaulting
    /// to 0.
    /// </summary>
    public Sprite GetIconSprite(ObjKind kind, int id = 0)
    {
        string path = ObjData.GetSpritePath(kind, id);

        if (path == "Error" || path == string.Empty)
        {
            Debug.LogError("Getting Sprite is misstake!");
            return null;
        }

        return GetSprite(path);
    }

    /// <summary>
    /// Used by LoadCharaIconSprite(Image, int) when asset bundles are off.
    /// </summary>
    private Sprite GetCharaIconSprite(int catID)
    {
        string path = ObjData.GetCharaIconPath(catID);

        if (path == "Error" || path == string.Empty)
        {
            Debug.LogError("Getting Sprite is misstake!");
            return null;
        }

        return GetSprite(path);
    }

    /// <summary>
    /// Without asset bundles, the sprite is set immediately from the Resources cache. With bundles,
    /// it is requested from MapResources and assigned when the callback fires.
    /// </summary>
    public void LoadCharaIconSprite(Image _image, SexType type)
    {
        if (!DataManager.Instance.UseAssetBundle)
        {
            _image.sprite = GetCharaIconSprite(type);
            return;
        }

        string path = ObjData.GetCharaIconPath(type);

        if (path == "Error" || path == string.Empty)
        {
            Debug.LogError("Getting Sprite is misstake!");
        }

        // The lowercased path is requested asynchronously, so the image may be destroyed before
        // the callback runs. Unity's overloaded null check in the callback covers that case.
        AssetLoader.Instance
            .GetAsyncCoroutine<Sprite>(AssetLoader.Type.MapResources, path.ToLower(), (s) =>
            {
                if (s != null && _image != null)
                {
                    _image.sprite = s;
                }
            });
    }

    /// <summary>
    /// Public counterpart of the catID lookup, keyed by SexType.
    /// </summary>
    public Sprite GetCharaIconSprite(SexType type)
    {
        string path = ObjData.GetCharaIconPath(type);

        if (path == "Error" || path == string.Empty)
        {
            Debug.LogError("Getting Sprite is misstake!");
            return null;
        }

        return GetSprite(path);
    }

    /// <summary>
    /// Used by LoadCollectionIconSprite when asset bundles are off.
    /// </summary>
    private Sprite GetCollectionIconSprite(int ID)
    {
        string path = ObjData.GetCollectionIconPath(ID);

        if (path == "Error" || path == string.Empty)
        {
            Debug.LogError("Getting Sprite is misstake!");
            return null;
        }

        return GetSprite(path);
    }

    /// <summary>
    /// Lazy cache over Resources.Load&lt;Sprite&gt;. The first call per path loads the sprite, and
    /// later calls return the stored value.
    /// </summary>
    public Sprite GetSprite(string path)
    {
        if (!sprites.ContainsKey(path))
        {
            // A failed load stores null. Because only ContainsKey is checked, later calls return
            // that null without loading again.
            sprites[path] = Resources.Load<Sprite>(path);
        }

        return sprites[path];
    }

    /// <summary>
    /// Instantiates through the untyped overload. If T is absent, the new object remains and null
    /// is returned.
    /// </summary>
    public T GetGameObject<T>(string name, Transform parent) where T : Component
    {
        GameObject obj = GetGameObject(name, parent);
        if (obj != null)
        {
            return obj.GetComponent<T>();
        }
        return null;
    }

    /// <summary>
    /// Looks up the cache by name. If the entry is missing or null, it calls Resources.Load with
    /// name as the path and stores the result even when it is null. Then it instantiates the prefab
    /// under parent with local position zero. For example, if "Wall" was cached as null, the next
    /// call tries Resources.Load("Wall").
    /// </summary>
    public GameObject GetGameObject(string name, Transform parent)
    {
        GameObject prefab = null;

        if (prefabs.ContainsKey(name))
        {
            prefab = prefabs[name];
        }

        if (prefab == null)
        {
            prefab = Resources.Load<GameObject>(name);
            prefabs[name] = prefab;
        }

        if (prefab == null)
        {
            return null;
        }

        // Instantiate with a parent keeps the prefab's local transform relative to parent. The
        // next line then resets only the position.
        GameObject obj = MonoBehaviour.Instantiate(prefabs[name], parent);
        obj.transform.localPosition = Vector3.zero;

        return obj;
    }

    /// <summary>
    /// Same lookup and reload as GetGameObject, but the prefab's own local position relative to
    /// parent is kept.
    /// </summary>
    public GameObject GetGameObjectNotSetPos(string name, Transform parent)
    {
        GameObject prefab = null;

        if (prefabs.ContainsKey(name))
        {
            prefab = prefabs[name];
        }

        if (prefab == null)
        {
            prefab = Resources.Load<GameObject>(name);
            prefabs[name] = prefab;
        }

        if (prefab == null)
        {
            return null;
        }

        GameObject obj = MonoBehaviour.Instantiate(prefabs[name], parent);

        return obj;
    }

    /// <summary>
    /// Instantiates at local zero, then moves the object to localPosition when it exists.
    /// </summary>
    public GameObject GetGameObject(string name, Transform parent, Vector3 localPosition)
    {
        GameObject obj = GetGameObject(name, parent);
        if (obj != null)
        {
            obj.transform.localPosition = localPosition;
        }
        return obj;
    }

    /// <summary>
    /// Like the position overload, and also applies localScale. A negative component in localScale
    /// mirrors the object.
    /// </summary>
    public GameObject GetGameObject(string name, Transform parent, Vector3 localPosition, Vector3 localScale)
    {
        GameObject obj = GetGameObject(name, parent);
        if (obj != null)
        {
            obj.transform.localPosition = localPosition;
            obj.transform.localScale = localScale;
        }
        return obj;
    }

    /// <summary>
    /// Warp and KeyHole grids come from prefabs. Every other type becomes an empty GameObject with
    /// the matching Grid component added, and unmatched types get NormalGrid. The object is then
    /// placed by index and initialised. The Warp and KeyHole results are used without a null check,
    /// so those prefabs must load.
    /// </summary>
    public Grid CreateGrid(Transform parent, Vector2 index, PiecePool pool, GridData data)
    {
        Grid grid = null;
        GameObject obj = null;

        if (data.GridType == GridType.Warp)
        {
            obj = GetGameObject("WarpGrid", parent);
            grid = obj.GetComponent<WarpGrid>();
        }
        else if (data.GridType == GridType.KeyHole)
        {
            obj = GetGameObject("KeyHoleGrid", parent);
            grid = obj.GetComponent<KeyHoleGrid>();
        }
        else
        {
            obj = new GameObject(string.Empty);
            obj.transform.parent = parent;


            switch (data.GridType)
            {
                case GridType.BornPoint:
                    grid = obj.AddComponent<BornPointGrid>();
                    break;
                case GridType.SpaceNoThrough:
                    grid = obj.AddComponent<SpaceNoThroughGrid>();
                    break;
                case GridType.SpaceThrough:
                    grid = obj.AddComponent<SpaceThroughGrid>();
                    break;
                case GridType.CanPutNoThroughGrid:
                    grid = obj.AddComponent<CanPutNoThroughGrid>();
                    break;
                default:
                    grid = obj.AddComponent<NormalGrid>();
                    break;
            }
        }

        obj.transform.localPosition = PuzzlePanel.IndexToLocalPos(index);
        // Init runs after the object is parented and positioned.
        grid.Init(index, pool, data);
        return grid;
    }

    /// <summary>
    /// Creates the same background prefab for every grid whose IsHadBackground is set. Each one is
    /// decorated with edge pieces according to which neighbours also have a background.
    /// </summary>
    public void CreatePuzzleBackground(PuzzleStageData data, Dictionary<Vector2, Grid> grids)
    {
        //ぱずる
        string path = "BG/GridBackground_1";

        foreach(var pair in grids)
        {
            if (pair.Value.IsHadBackground)
            {
                Instance.CreateGridBackground(pair.Value, path, grids);
            }
        }
    }

    /// <summary>
    /// Instantiates the background under the grid, then adds edge lines, outer corners and inner
    /// corners as children of that background. Each piece depends on whether the neighbouring
    /// indices have a background. The scale signs mirror one prefab for each side or corner.
    /// </summary>
    private void CreateGridBackground(Grid g, string _name, Dictionary<Vector2, Grid> grids)
    {
        GameObject s = GetGameObject(_name, g.transform);

        // Unit scale; the calls below negate x or y to mirror the shared edge prefabs.
        Vector3 scale = new Vector3(1, 1, 1);

        // A line on the +y side is drawn when neither (0,1) nor (1,1) has a background but (1,0)
        // does. For example, at index (2,3) this checks (2,4) and (3,4), then (3,3).
        if (!IsHadBackground(grids, g.Index + new Vector2(0, 1), g.Index + new Vector2(1, 1)))
        {
            if (IsHadBackground(grids, g.Index + new Vector2(1, 0)))
            {
                GetGameObject("BG\\edge_line", s.transform, new Vector3(0.379f, 0.538f, 0f), new Vector3(scale.x, scale.y, scale.z));
            }
        }

        // Mirror of the +y case for the -y side, with y scale negated.
        if (!IsHadBackground(grids, g.Index + new Vector2(0, -1), g.Index + new Vector2(1, -1)))
        {
            if (IsHadBackground(grids, g.Index + new Vector2(1, 0)))
            {
                GetGameObject("BG\\edge_line", s.transform, new Vector3(0.379f, -0.538f, 0f), new Vector3(scale.x, -scale.y, scale.z));
            }
        }

        // The -x side gets a vertical line when neither (-1,0) nor (-1,1) has a background but
        // (0,1) does.
        if (!IsHadBackground(grids, g.Index + new Vector2(-1, 0), g.Index + new Vector2(-1, 1)))
        {
            if (IsHadBackground(grids, g.Index + new Vector2(0, 1)))
            {
                GetGameObject("BG\\edge_lineH", s.transform, new Vector3(-0.532f, 0.374f, 0f), new Vector3(scale.x, scale.y, scale.z));
            }
        }

        // Mirror of the -x case for the +x side, with x scale negated.
        if (!IsHadBackground(grids, g.Index + new Vector2(1, 0), g.Index + new Vector2(1, 1)))
        {
            if (IsHadBackground(grids, g.Index + new Vector2(0, 1)))
            {
                GetGameObject("BG\\edge_lineH", s.transform, new Vector3(0.532f, 0.374f, 0f), new Vector3(-scale.x, scale.y, scale.z));
            }
        }

        // An outer corner is placed when both orthogonal neighbours touching that corner lack a
        // background. The four blocks cover the four corners through sign flips.
        if (!IsHadBackground(grids, g.Index + new Vector2(0, 1), g.Index + new Vector2(1, 0)))
        {
            GetGameObject("BG\\edge_horn", s.transform, new Vector3(0.34f, 0.343f, 0f), new Vector3(scale.x, scale.y, scale.z));
        }

        if (!IsHadBackground(grids, g.Index + new Vector2(0, 1), g.Index + new Vector2(-1, 0)))
        {
            GetGameObject("BG\\edge_horn", s.transform, new Vector3(-0.34f, 0.343f, 0f), new Vector3(-scale.x, scale.y, scale.z));
        }

        if (!IsHadBackground(grids, g.Index + new Vector2(0, -1), g.Index + new Vector2(1, 0)))
        {
            GetGameObject("BG\\edge_horn", s.transform, new Vector3(0.34f, -0.343f, 0f), new Vector3(scale.x, -scale.y, scale.z));
        }

        if (!IsHadBackground(grids, g.Index + new Vector2(0, -1), g.Index + new Vector2(-1, 0)))
        {
            GetGameObject("BG\\edge_horn", s.transform, new Vector3(-0.34f, -0.343f, 0f), new Vector3(-scale.x, -scale.y, scale.z));
        }


        // An inner corner is placed when the diagonal neighbour has a background but the +y
        // neighbour does not.
        if (IsHadBackground(grids, g.Index + new Vector2(1, 1)))
        {
           if (!IsHadBackground(grids, g.Index + new Vector2(0, 1)))
            {
                GetGameObject("BG\\edge_hornIn", s.transform, new Vector3(0.19f, 0.57f, 0f), new Vector3(scale.x, scale.y, scale.z));
            }
        }

        if (IsHadBackground(grids, g.Index + new Vector2(-1, 1)))
        {
            if (!IsHadBackground(grids, g.Index + new Vector2(0, 1)))
            {
                GetGameObject("BG\\edge_hornIn", s.transform, new Vector3(-0.19f, 0.57f, 0f), new Vector3(-scale.x, scale.y, scale.z));
            }
        }

        // The -y inner corners check the -y neighbour instead of the +y one.
        if (IsHadBackground(grids, g.Index + new Vector2(1, -1)))
        {
            if (!IsHadBackground(grids, g.Index + new Vector2(0, -1)))
            {
                GetGameObject("BG\\edge_hornIn", s.transform, new Vector3(0.19f, -0.57f, 0f), new Vector3(scale.x, -scale.y, scale.z));
            }
        }

        if (IsHadBackground(grids, g.Index + new Vector2(-1, -1)))
        {
            if (!IsHadBackground(grids, g.Index + new Vector2(0, -1)))
            {
                GetGameObject("BG\\edge_hornIn", s.transform, new Vector3(-0.19f, -0.57f, 0f), new Vector3(-scale.x, -scale.y, scale.z));
            }
        }

    }

    /// <summary>
    /// Returns true if any of the given indices exists in grids with a background, so a negated
    /// call means that none of them does. Missing indices count as having no background, and an
    /// empty list returns false.
    /// </summary>
    private bool IsHadBackground(Dictionary<Vector2, Grid> grids, params Vector2[] v2s)
    {
        for(int i = 0; i<v2s.Length; i++)
        {
            if (grids.ContainsKey(v2s[i]) && grids[v2s[i]].IsHadBackground)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Destroys edge when the grid at index has a background. A missing index leaves edge in place.
    /// </summary>
    private void CheckGridBackgroundEdge(Vector2 index, GameObject edge, Dictionary<Vector2, Grid> grids)
    {
        if (!grids.ContainsKey(index))
        {
            return;
        }

        if (grids[index].IsHadBackground)
        {
            MonoBehaviour.Destroy(edge);
        }
    }

    /// <summary>
    /// Returns early only when neither index has a background; otherwise edge is destroyed.
    /// </summary>
    private void CheckGridBackgroundEdge(Vector2 index1, Vector2 index2, GameObject edge, Dictionary<Vector2, Grid> grids)
    {
        if (!grids.ContainsKey(index1) || !grids[index1].IsHadBackground)
        {
            if (!grids.ContainsKey(index2) || !grids[index2].IsHadBackground)
            {
                return;
            }
        }
        MonoBehaviour.Destroy(edge);
    }

    /// <summary>
    /// Without asset bundles, the sprite is assigned immediately through GetIconSprite. With
    /// bundles, it is fetched from MapResources and set in the callback if both the sprite and the
    /// image still exist.
    /// </summary>
    public void LoadIconSprite(Image _image, ObjData data)
    {
        if (!DataManager.Instance.UseAssetBundle)
        {
            _image.sprite = GetIconSprite(data);
            return;
        }

        string path = ObjData.GetSpritePath(data);

        if (path == "Error" || path == string.Empty)
        {
            Debug.LogError("Getting Sprite is misstake!");
        }

        AssetLoader.Instance
            .GetAsyncCoroutine<Sprite>(AssetLoader.Type.MapResources, path.ToLower(), (s) =>
            {
                if (s != null && _image != null)
                {
                    _image.sprite = s;
                }
            });
    }

    /// <summary>
    /// SpriteRenderer version of the Image overload, with the same two branches.
    /// </summary>
    public void LoadIconSprite(SpriteRenderer _sprite, ObjData data)
    {
        if (!DataManager.Instance.UseAssetBundle)
        {
            _sprite.sprite = GetIconSprite(data);
            return;
        }

        string path = ObjData.GetSpritePath(data);

        if (path == "Error" || path == string.Empty)
        {
            Debug.LogError("Getting Sprite is misstake!");
        }

        AssetLoader.Instance
            .GetAsyncCoroutine<Sprite>(AssetLoader.Type.MapResources, path.ToLower(), (s) =>
            {
                if (s != null && _sprite != null)
                {
                    _sprite.sprite = s;
                }
            });
    }

    /// <summary>
    /// Looks up the path by kind and id, then follows the same two branches as the ObjData
    /// overload.
    /// </summary>
    public void LoadIconSprite(Image _image, ObjKind kind, int id = 0)
    {
        if (!DataManager.Instance.UseAssetBundle)
        {
            _image.sprite = GetIconSprite(kind, id);
            return;
        }

        string path = ObjData.GetSpritePath(kind, id);

        if (path == "Error" || path == string.Empty)
        {
            Debug.LogError("Getting Sprite is misstake!");
        }

        AssetLoader.Instance
            .GetAsyncCoroutine<Sprite>(AssetLoader.Type.MapResources, path.ToLower(), (s) =>
            {
                if (s != null && _image != null)
                {
                    _image.sprite = s;
                }
            });
    }

    /// <summary>
    /// catID version of the SexType method, with the same two branches.
    /// </summary>
    public void LoadCharaIconSprite(Image _image, int catID)
    {
        if (!DataManager.Instance.UseAssetBundle)
        {
            _image.sprite = GetCharaIconSprite(catID);
            return;
        }

        string path = ObjData.GetCharaIconPath(catID);

        if (path == "Error" || path == string.Empty)
        {
            Debug.LogError("Getting Sprite is misstake!");
        }

        AssetLoader.Instance
            .GetAsyncCoroutine<Sprite>(AssetLoader.Type.MapResources, path.ToLower(), (s) =>
            {
                if (s != null && _image != null)
                {
                    _image.sprite = s;
                }
            });
    }

    /// <summary>
    /// Unlike the other icon loaders, the non-bundle branch skips a null image instead of assigning
    /// to it.
    /// </summary>
    public void LoadCollectionIconSprite(Image _image, int ID)
    {
        if (!DataManager.Instance.UseAssetBundle)
        {
            if(_image != null)
            {
                _image.sprite = GetCollectionIconSprite(ID);
            }
            
            return;
        }

        string path = ObjData.GetCollectionIconPath(ID);

        if (path == "Error" || path == string.Empty)
        {
            Debug.LogError("Getting Sprite is misstake!");
        }

        AssetLoader.Instance
            .GetAsyncCoroutine<Sprite>(AssetLoader.Type.MapResources, path.ToLower(), (s) =>
            {
                if (s != null && _image != null)
                {
                    _image.sprite = s;
                }
            });
    }

    /// <summary>
    /// Logs and returns null when the object cannot be loaded. If T is missing, the object remains
    /// and null is returned.
    /// </summary>
    public T LoadGameObject<T>(string name, Transform parent, AssetLoader.Type at = AssetLoader.Type.Unspecified) where T : Component
    {
        GameObject obj = LoadGameObject(name, parent, at);
        if(obj == null)
        {
            Debug.LogError("ResourcesLoader -> LoadGameObject<T> error : can't find :" + name);
            return null;
        }
        return obj.GetComponent<T>();
    }

    /// <summary>
    /// Resolves an Unspecified type from the current scene. With bundles, it takes the object from
    /// AssetLoader and calls SetParent, which keeps world position. Without bundles, name serves as
    /// both the prefab cache key and the Resources path.
    /// </summary>
    public GameObject LoadGameObjectNotChangePos(string name, Transform parent, AssetLoader.Type at = AssetLoader.Type.Unspecified)
    {
        at = GetAssetLoaderType(at);

        if (DataManager.Instance.UseAssetBundle)
        {
            GameObject obj = AssetLoader.Instance.GetImmediate<GameObject>(at, name, false);
            if (obj == null)
            {
                Debug.LogError("ResourcesLoader LoadGameObjectNotChangePos() error : can't find " + name);
                return null;
            }
            obj.transform.SetParent(parent);
            return obj;
        }
        else
        {
            return GetGameObjectNotSetPos(name, parent);
        }
    }

    /// <summary>
    /// Same loading as LoadGameObjectNotChangePos, then moves the object to local zero.
    /// </summary>
    public GameObject LoadGameObject(string name, Transform parent, AssetLoader.Type at = AssetLoader.Type.Unspecified)
    {
        GameObject obj = LoadGameObjectNotChangePos(name, parent, at);
        if (obj != null)
        {
            obj.transform.localPosition = Vector3.zero;
        }

        return obj;
    }

    /// <summary>
    /// Returns the sprite synchronously from either the Resources cache or AssetLoader.GetImmediate
    /// for the resolved type.
    /// </summary>
    public Sprite LoadSprite(string path, AssetLoader.Type at = AssetLoader.Type.Unspecified)
    {
        if (!DataManager.Instance.UseAssetBundle)
        {
            return GetSprite(path);
        }

        at = GetAssetLoaderType(at);
        return AssetLoader.Instance.GetImmediate<Sprite>(at, path, true);
    }

    /// <summary>
    /// Without bundles, the sprite is assigned at once. With bundles, it is requested
    /// asynchronously for the resolved type and assigned only if both the sprite and the image
    /// still exist.
    /// </summary>
    public void LoadSprite(Image _image, string path, AssetLoader.Type at = AssetLoader.Type.Unspecified)
    {
        if (!DataManager.Instance.UseAssetBundle)
        {
            _image.sprite = GetSprite(path);
            return;
        }

        at = GetAssetLoaderType(at);

        if (!DataManager.Instance.UseAssetBundle)
        {
            _image.sprite = GetSprite(path);
            return;
        }

        if (path == "Error" || path == string.Empty)
        {
            Debug.LogError("Getting Sprite is misstake!");
        }

        AssetLoader.Instance
            .GetAsyncCoroutine<Sprite>(at, path.ToLower(), (s) =>
            {
                if (s != null && _image != null)
                {
                    _image.sprite = s;
                }
            });
    }

    /// <summary>
    /// The path uses the enum's numeric value padded to three digits, so a value of 7 gives
    /// "Sound/BGM/bgm_007". PadLeft never truncates, so 1234 stays four digits. Background music
    /// never uses the local flag.
    /// </summary>
    public AudioClip LoadAudioClip(BGM bgm, AssetLoader.Type at = AssetLoader.Type.Unspecified)
    {
        string path = "Sound/BGM/bgm_" + ((int)bgm).ToString().PadLeft(3, '0');
        return LoadAudioClip(path, false,  at);
    }

    /// <summary>
    /// Same three-digit naming under Sound/SE. isLocalRes is passed through to choose the load
    /// route.
    /// </summary>
    public AudioClip LoadAudioClip(SE se, bool isLocalRes = false, AssetLoader.Type at = AssetLoader.Type.Unspecified)
    {
        string path = "Sound/SE/se_" + ((int)se).ToString().PadLeft(3, '0');
        return LoadAudioClip(path, isLocalRes, at);
    }

    /// <summary>
    /// Returns a cached clip first. Otherwise, with bundles on and isLocalRes false, it checks that
    /// the bundle exists and loads the clip from it. In every other case it loads from Resources,
    /// adding the "map_adv_testpro/" prefix unless isLocalRes is set. Failures are not cached, so
    /// the next call tries again.
    /// </summary>
    AudioClip LoadAudioClip(string resName, bool isLocalRes, AssetLoader.Type at = AssetLoader.Type.Unspecified)
    {
        if(audioClips.ContainsKey(resName) && audioClips[resName] != null)
        {
            return audioClips[resName];
        }

        // The key is captured before resName gets its prefixes, so the cache check above matches
        // what callers pass in.
        string cacheKey = resName;
        AudioClip clip = null;
        if (!isLocalRes && DataManager.Instance.UseAssetBundle)
        {
            // For SE 5, "Sound/SE/se_005" becomes this folder plus "sound/se/se_005". abName adds
            // ".ogg", and path adds AssetLoader.AssetExtension after that.
            resName = "assets/utage_projects/map_adv_testpro/resources/map_adv_testpro/" + resName.ToLower();
            string abName = resName + ".ogg";
            string path = abName + AssetLoader.AssetExtension;


            at = GetAssetLoaderType(at);

            // A missing bundle is only logged with Debug.Log and returns null without being
            // cached.
            if (!AssetBundleProcessor.Instance.IsAssetBundleExist(path))
            {
                Debug.Log("assetbundle name:" + path + " not exists !!!\n");
                return null;
            }

            clip = AssetLoader.Instance.GetImmediate<AudioClip>(at, resName, abName, path, true);
        }
        else
        {
            if (!isLocalRes)
            {
                resName = "map_adv_testpro/" + resName;
            }
            clip = Resources.Load(resName) as AudioClip;
        }
        if (clip != null)
        {
            audioClips[cacheKey] = clip;
        }
        else
        {
            Debug.LogError("ResourcesLoader.LoadAudioClip(...) error can't find AudioClip :" + resName + ", isLocalRes : " + isLocalRes + "\n"); 
        }

        return clip;
    }

    /// <summary>
    /// Only Unspecified is resolved, to PuzzleResources in the Puzzle scene and MapResources
    /// elsewhere. An explicit type is returned unchanged.
    /// </summary>
    AssetLoader.Type GetAssetLoaderType(AssetLoader.Type at)
    {
        if (at == AssetLoader.Type.Unspecified)
        {
            if (SceneSwitch.Instance.NowScene == SceneSwitch.SceneID.Puzzle)
            {
                at = AssetLoader.Type.PuzzleResources;
            }
            else
            {
                at = AssetLoader.Type.MapResources;
            }
        }
        return at;
    }

    /// <summary>
    /// Empties and drops all three caches and the singleton reference, so the next Instance access
    /// builds a fresh loader. Objects already instantiated and loaded assets are not destroyed or
    /// unloaded here.
    /// </summary>
    public void ClearAll()
    {
        prefabs.Clear();
        sprites.Clear();
        audioClips.Clear();

        audioClips = null;
        sprites = null;
        prefabs = null;
        instance = null;
    }
}
