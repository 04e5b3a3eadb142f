using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Loads the game's assets by kind when asset bundles are in use. This build carries no bundles: an asset
/// is served from Resources under the path it has inside its bundle's Resources folder, so the download is
/// only the master data and the manifest has nothing to read.
/// </summary>
public class AssetLoader : SingletonDontDestroyMonoBehaviour<AssetLoader>
{
    public enum Type
    {
        Unspecified,
        MapResources,
        PuzzleResources,
        ADVResources,
        Live2DResources
    }

    /// <summary>
    /// Ending of a bundle file name.
    /// </summary>
    public static string AssetExtension = ".unity3d";

    private const string RESOURCES_FOLDER = "/resources/";

    public bool IsLog = true;

    /// <summary>
    /// Progress of AssetBundleDL, 0 to 1.
    /// </summary>
    public float DLProgress { get; private set; }

    public void LoadLocalManifest(NoParameterDel onLoaded)
    {
        if (onLoaded != null)
        {
            onLoaded();
        }
    }

    /// <summary>
    /// Fetches what the bundles bring (the master data), records the server's bundle version as installed,
    /// then calls onOver.
    /// </summary>
    public IEnumerator AssetBundleDL(NoParameterDel onOver)
    {
        DLProgress = 0f;
        yield return SingletonDontDestroyMonoBehaviour<DataManager>.Instance.LoadMasterDataFromAB();
        AssetBundleProcessor.SaveAssetVersion();
        DLProgress = 1f;

        if (onOver != null)
        {
            onOver();
        }
    }

    /// <summary>
    /// Starts loading at once; onLoaded gets the asset, or null.
    /// </summary>
    public Coroutine GetAsyncCoroutine<T>(Type type, string path, Action<T> onLoaded) where T : UnityEngine.Object
    {
        return StartCoroutine(LoadAsync(path, onLoaded));
    }

    private IEnumerator LoadAsync<T>(string path, Action<T> onLoaded) where T : UnityEngine.Object
    {
        ResourceRequest request = Resources.LoadAsync<T>(path);
        yield return request;
        Log(path, request.asset);
        if (onLoaded != null)
        {
            onLoaded(request.asset as T);
        }
    }

    /// <summary>
    /// asAsset false gives a new instance of the asset (a GameObject), true the asset itself.
    /// </summary>
    public T GetImmediate<T>(Type type, string path, bool asAsset) where T : UnityEngine.Object
    {
        T asset = Resources.Load<T>(path);
        Log(path, asset);
        if (asAsset || asset == null)
        {
            return asset;
        }
        return Instantiate(asset);
    }

    /// <summary>
    /// resName is the asset's path in the project, abName its bundle entry, bundlePath the bundle file.
    /// </summary>
    public T GetImmediate<T>(Type type, string resName, string abName, string bundlePath, bool asAsset) where T : UnityEngine.Object
    {
        return GetImmediate<T>(type, ToResourcesPath(resName), asAsset);
    }

    /// <summary>
    /// Resources keeps no set per kind to drop; Resources.UnloadUnusedAssets (scene change) frees them.
    /// </summary>
    public void ClearResources(Type type)
    {
    }

    /// <summary>
    /// "assets/.../resources/map_adv_testpro/sound/se/se_012" gives "map_adv_testpro/sound/se/se_012".
    /// </summary>
    public static string ToResourcesPath(string assetPath)
    {
        int index = assetPath.LastIndexOf(RESOURCES_FOLDER, StringComparison.OrdinalIgnoreCase);
        if (index < 0)
        {
            return assetPath;
        }
        return assetPath.Substring(index + RESOURCES_FOLDER.Length);
    }

    private void Log(string path, UnityEngine.Object asset)
    {
        if (IsLog && asset == null)
        {
            Debug.LogWarning("AssetLoader : can't find '" + path + "'");
        }
    }
}
