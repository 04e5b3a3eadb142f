using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace Player
{
    /// <summary>
    /// What each scene holds, as the scene files would: its root objects and their inspector values.
    /// Only the game's classes that are in the build are placed.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            // The game's libraries are loaded up front, so that scripts and prefabs are found by name.
            foreach (string name in new[] { "MapControl", "ImageDownloader" }) Assembly.Load(name);
            Engine.SceneBuilders["Title"] = Common;
            Engine.SceneBuilders["Loading"] = Common;
            Engine.SceneBuilders["Map"] = Common;
            Engine.SceneBuilders["Puzzle"] = Common;
            Engine.SceneBuilders["StageTest"] = Common;
            Engine.SceneBuilders["MTPResourceRelease"] = MTPResourceReleaseScene;
        }

        static void Common()
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
        }

        static void MTPResourceReleaseScene()
        {
            Common();
            Place<MTPResourceRelease>("MTPResourceRelease");
        }

        /// <summary>A root object carrying the script, its inspector references filled with placeholders.</summary>
        static T Place<T>(string name) where T : MonoBehaviour
        {
            T script = new GameObject(name).AddComponent<T>();
            Prefabs.Fill(script);
            return script;
        }
    }
}
