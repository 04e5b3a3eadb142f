// Stand-in for the Utage story engine's asset file manager (namespace Utage): the engine's files are asked
// of the handlers added to the custom load manager's OnFindAsset; when none gives a file, it is read from
// Resources (the path without its extension). The stand-in engine loads only scenario text.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Utage
{
    public enum AssetFileType
    {
        Text,
        Texture,
        Sound,
        UnityObject,
    }

    /// <summary>Utage's setting data of a file (none in the stand-in).</summary>
    public interface IAssetFileSettingData
    {
    }

    public class AssetFileInfo
    {
        internal AssetFileInfo(string fileName, AssetFileType fileType)
        {
            FileName = fileName;
            FileType = fileType;
        }

        public string FileName { get; private set; }
        public AssetFileType FileType { get; private set; }
    }

    public class AssetFileManager
    {
        public delegate void FindAsset(AssetFileManager mangager, AssetFileInfo fileInfo, IAssetFileSettingData settingData, ref AssetFileBase asset);

        public class CustomLoadManager
        {
            public event FindAsset OnFindAsset;

            internal AssetFileBase Find(AssetFileManager manager, AssetFileInfo fileInfo)
            {
                AssetFileBase asset = null;
                if (OnFindAsset != null) OnFindAsset(manager, fileInfo, null, ref asset);
                return asset;
            }
        }

        static readonly AssetFileManager instance = new AssetFileManager();
        static readonly CustomLoadManager customLoadManager = new CustomLoadManager();

        public static CustomLoadManager GetCustomLoadManager()
        {
            return customLoadManager;
        }

        internal static AssetFileBase GetFile(string fileName, AssetFileType fileType)
        {
            AssetFileInfo info = new AssetFileInfo(fileName, fileType);
            return customLoadManager.Find(instance, info) ?? new ResourcesFile(instance, info);
        }

        sealed class ResourcesFile : AssetFileBase
        {
            public ResourcesFile(AssetFileManager manager, AssetFileInfo fileInfo) : base(manager, fileInfo, null)
            {
            }

            public override bool CheckCacheOrLocal()
            {
                return true;
            }

            public override IEnumerator LoadAsync(Action onComplete, Action onFailed)
            {
                string name = FileInfo.FileName;
                string path = Path.Combine(Path.GetDirectoryName(name), Path.GetFileNameWithoutExtension(name));
                Text = FileInfo.FileType == AssetFileType.Text ? Resources.Load<TextAsset>(path) : null;
                IsLoadEnd = Text != null;
                IsLoadError = !IsLoadEnd;
                if (IsLoadEnd) onComplete();
                else onFailed();
                yield break;
            }

            public override void Unload()
            {
                Text = null;
            }
        }
    }

    /// <summary>One file of the engine, loaded by LoadAsync.</summary>
    public abstract class AssetFileBase
    {
        protected AssetFileBase(AssetFileManager assetFileManager, AssetFileInfo fileInfo, IAssetFileSettingData settingData)
        {
            FileInfo = fileInfo;
        }

        public AssetFileInfo FileInfo { get; private set; }
        public bool IsLoadEnd { get; protected set; }
        public bool IsLoadError { get; protected set; }
        public TextAsset Text { get; protected set; }
        public AudioClip Sound { get; protected set; }
        public Texture2D Texture { get; protected set; }
        public UnityEngine.Object UnityObject { get; protected set; }

        /// <summary>Whether the file is at hand without a download.</summary>
        public abstract bool CheckCacheOrLocal();

        public abstract IEnumerator LoadAsync(Action onComplete, Action onFailed);

        public abstract void Unload();
    }
}
