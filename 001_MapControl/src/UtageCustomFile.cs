/*
 * A Utage asset file that loads synchronously through the AssetLoader singleton from its
 * ADVResources set instead of going through a download. The constructor builds a lowercase load
 * path with the extension removed. LoadAsync picks the asset type from the file type and stores
 * the result in the matching base property. It then sets the load flags and invokes exactly one of
 * the two callbacks before yielding once. Unload does nothing.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using Utage;

/// <summary>
/// ファイル管理クラス
/// </summary>
public class UtageCustomFile : AssetFileBase
{
    /// <summary>
    /// ロードパス
    /// </summary>
    private string LoadPath { get; set; }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="mangager">管理クラス</param>
    /// <param name="fileInfo">対応するファイル情報</param>
    /// <param name="settingData">Utageの設定データ</param>
    public UtageCustomFile(AssetFileManager mangager, AssetFileInfo fileInfo, IAssetFileSettingData settingData)
        : base(mangager, fileInfo, settingData)
    {
        LoadPath = fileInfo.FileName.ToLower();
        string ext = Path.GetExtension(LoadPath);
        // Replace removes every occurrence of the extension text, not only the suffix: "BG/a.png"
        // becomes "bg/a", and "x.png.png" becomes "x".
        if (!string.IsNullOrEmpty(ext))
            LoadPath = LoadPath.Replace(ext, string.Empty);
    }

    /// <summary>
    /// キャッシュか、ローカルにあるとき
    /// </summary>
    public override bool CheckCacheOrLocal()
    {
        // Always there is local.
        return true;
    }

    /// <summary>
    /// ロードを開始
    /// </summary>
    public override IEnumerator LoadAsync(Action onComplete, Action onFailed)
    {
        IsLoadEnd = false;
        IsLoadError = false;
        bool isSuccess = false;
        // Any file type other than these four cases leaves isSuccess false and so takes the
        // failure path.
        switch (FileInfo.FileType)
        {
            case AssetFileType.Text:
                Text = SingletonDontDestroyMonoBehaviour<AssetLoader>.Instance.GetImmediate<TextAsset>(AssetLoader.Type.ADVResources, LoadPath, true);
                if (Text != null)
                    isSuccess = true;
                break;
            case AssetFileType.Sound:
                Sound = SingletonDontDestroyMonoBehaviour<AssetLoader>.Instance.GetImmediate<AudioClip>(AssetLoader.Type.ADVResources, LoadPath, true);
                if (Sound != null)
                    isSuccess = true;
                break;
            case AssetFileType.Texture:
                Texture = SingletonDontDestroyMonoBehaviour<AssetLoader>.Instance.GetImmediate<Texture2D>(AssetLoader.Type.ADVResources, LoadPath, true);
                if (Texture != null)
                    isSuccess = true;
                break;
            case AssetFileType.UnityObject:
                UnityObject = SingletonDontDestroyMonoBehaviour<AssetLoader>.Instance.GetImmediate<UnityEngine.Object>(AssetLoader.Type.ADVResources, LoadPath, true);
                if (UnityObject != null)
                    isSuccess = true;
                break;
        }

        if (isSuccess)
        {
            IsLoadEnd = true;
            // Both callbacks run before the coroutine's single yield, so they fire during the
            // first step of the enumerator.
            onComplete();
        }
        else
        {
            IsLoadError = true;
            onFailed();
        }
        yield return 0f;
    }

    /// <summary>
    /// アンロードを開始
    /// </summary>
    public override void Unload()
    {
    }
}
