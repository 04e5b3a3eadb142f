using UnityEngine;

/// <summary>
/// Keeps the asset bundle version: the one the server announces (SERVER_VERSION) and the installed one
/// (PlayerPrefs).
/// </summary>
public class AssetBundleProcessor : SingletonDontDestroyMonoBehaviour<AssetBundleProcessor>
{
    private const string KEY_ASSET_VERSION = "AssetBundleVersion";

    public string SERVER_VERSION { get; private set; }

    /// <summary>
    /// Records the server's version; true when there is one and it differs from the installed one.
    /// </summary>
    public static bool IsAssetUpdated(string serverBundleVersion)
    {
        if (string.IsNullOrEmpty(serverBundleVersion))
        {
            return false;
        }
        Instance.SERVER_VERSION = serverBundleVersion;
        return serverBundleVersion != PlayerPrefs.GetString(KEY_ASSET_VERSION, string.Empty);
    }

    public static void SaveAssetVersion()
    {
        if (!string.IsNullOrEmpty(Instance.SERVER_VERSION))
        {
            PlayerPrefs.SetString(KEY_ASSET_VERSION, Instance.SERVER_VERSION);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The bundles' assets are served from Resources (AssetLoader): a bundle is there when Resources holds
    /// the asset it is named after ("…/resources/x/y.ogg" + AssetLoader.AssetExtension).
    /// </summary>
    public bool IsAssetBundleExist(string bundlePath)
    {
        string path = bundlePath;
        if (path.EndsWith(AssetLoader.AssetExtension))
        {
            path = path.Substring(0, path.Length - AssetLoader.AssetExtension.Length);
        }
        path = AssetLoader.ToResourcesPath(path);
        int dot = path.LastIndexOf('.');
        if (dot > path.LastIndexOf('/'))
        {
            path = path.Substring(0, dot);
        }
        return Resources.Load(path) != null;
    }
}
