// Stand-in for the Unity engine's Resources: data files (TextAssets) come from the game's Resources folder
// (001_MapControl/Resources); art is a blank placeholder named by its path; a prefab is a placeholder
// GameObject (see UnityEngine.StandIn.Prefabs). Paths ignore case and take '/' or '\' alike.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, string> files;
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The Resources folder; found from the working folder upwards unless set.</summary>
        public static string RootPath { get; set; }

        internal static void Reset()
        {
            files = null;
            loaded.Clear();
        }

        static string Key(string path)
        {
            return path.Replace('\\', '/').Trim('/').ToLowerInvariant();
        }

        static string FindRoot()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "001_MapControl", "Resources");
                    if (Directory.Exists(candidate)) return candidate;
                }
            }
            return null;
        }

        static string FindFile(string path)
        {
            if (files == null)
            {
                files = new Dictionary<string, string>();
                string root = RootPath ?? FindRoot();
                if (root != null && Directory.Exists(root))
                {
                    foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                    {
                        string rel = Path.GetRelativePath(root, f);
                        files[Key(Path.Combine(Path.GetDirectoryName(rel), Path.GetFileNameWithoutExtension(rel)))] = f;
                    }
                }
            }
            string file;
            return files.TryGetValue(Key(path), out file) ? file : null;
        }

        /// <summary>A data file, else, under a Sound folder (the only art the game loads without naming its
        /// type), a blank AudioClip.</summary>
        public static Object Load(string path)
        {
            Object data = Load(path, typeof(Object));
            if (data != null || Array.IndexOf(Key(path).Split('/'), "sound") < 0) return data;
            return Load(path, typeof(AudioClip));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + Key(path);
            Object found;
            if (loaded.TryGetValue(key, out found) && found != null) return found;
            string file = FindFile(path);
            string name = Path.GetFileName(path.Replace('\\', '/'));
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                found = file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = Prefabs.Make(path);
                found = type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type)
                || type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Material))
            {
                found = Prefabs.Placeholder(type, name);
            }
            loaded[key] = found;
            return found;
        }

        /// <summary>Sub-sprites of an atlas: none are known, so an empty list.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return new T[0];
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // The request is finished before it is returned, so isDone is already true; in Unity,
            // LoadAsync completes on a later frame.
            ResourceRequest request = new ResourceRequest { loaded = Load<T>(path) };
            request.Finish();
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded and the operation is already done; Unity frees unreferenced
            // assets and finishes over later frames.
            AsyncOperation op = new AsyncOperation();
            op.Finish();
            return op;
        }
    }
}
