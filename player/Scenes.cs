using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What each scene holds, as the scene files would: its root objects and their inspector values.
    /// </summary>
    public static class Scenes
    {
        /// <summary>The server the game talks to, unless it plays offline (ServerType.Local).</summary>
        public static ServerType ServerType = ServerType.DebugServer;

        /// <summary>Which of the running events the debug server's HUD shows (LocalDataLoader's inspector value).</summary>
        public static EventType EventTypeDebug = EventType.BigEvent;

        /// <summary>Sets the engine's part up: the scenes, the native plug-ins, and the game server's address.</summary>
        public static void Register(string serverRoot)
        {
            // The game's libraries are loaded up front, so that scripts and prefabs are found by name.
            foreach (string name in new[] { "MapControl", "ImageDownloader" }) Assembly.Load(name);
            // Built afresh each time, so that AllWindows wraps each window's own builder once.
            Prefabs.Builders.Clear();
            WindowPrefabs.Register();
            HTTP.ServerRoot = serverRoot;
            AndroidBilling.NativeBillingUtil.Register();
            MapPrefabs.Register();
            MapWindowPrefabs.Register();
            Engine.SceneBuilders["Title"] = Title;
            Engine.SceneBuilders["Loading"] = Loading;
            Engine.SceneBuilders["Map"] = Map;
            Engine.SceneBuilders["Puzzle"] = Puzzle;
            Engine.SceneBuilders["StageTest"] = StageTest;
            Engine.SceneBuilders["MTPResourceRelease"] = MTPResourceReleaseScene;
            Engine.SceneBuilders["PurchaseTest"] = () =>
            {
                Title();
                ShopPrefabs.PurchaseTest();
            };
            PuzzlePrefabs.Register();
            SocialPrefabs.Register();
            ShopPrefabs.Register();
            WindowPrefabs.AllWindows();
        }

        /// <summary>What every scene holds: the camera, the event system, and the game data kept across
        /// scenes (play may start in any scene; a scene entered again drops its copy).</summary>
        static Camera Common(string cameraName = "Main Camera")
        {
            GameData();
            GameObject camera = new GameObject(cameraName);
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0f, 0f, -10f);
            new GameObject("EventSystem").AddComponent<EventSystem>();
            return camera.AddComponent<Camera>();
        }

        static void GameData()
        {
            GameObject data = new GameObject("DataManager");
            data.AddComponent<LocalDataLoader>().EventTypeDebug = EventTypeDebug;
            data.AddComponent<InspectorField>();
            data.AddComponent<DataManager>().ServerType = ServerType;
        }

        static void Title()
        {
            Common();
            Place<TitleManager>("TitleManager");
            UIManager<TitleUIManager>("TitleUIManager");
            ShopPrefabs.BootTools();
        }

        static void Loading()
        {
            Common();
            Place<LoadingManager>("LoadingManager");
            UIManager<LoadingUIManager>("LoadingUIManager");
            ShopPrefabs.InstallProfile();
        }

        static void Map()
        {
            Camera camera = Common("Map Camera");
            camera.orthographic = true;
            camera.transform.position = new Vector3(0f, 10f, 0f);
            camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            camera.gameObject.AddComponent<MapManager>();
            // The map's rectangle is centred on its position (world x/z); a mouse zoom of 100 pixels is 2 units.
            MapControl.MapCameraController controller = camera.gameObject.AddComponent<MapControl.MapCameraController>();
            controller.MapRect = new Rect(0f, 0f, 40f, 40f);
            controller.Scale_Mul = 0.02f;
            camera.gameObject.AddComponent<MapTimeManager>();
            MapUIManager ui = UIManager<MapUIManager>("MapUIManager");
            // Its character and camera references are set when the map starts.
            new GameObject("ADVManager").AddComponent<ADVManager>().transform.SetParent(ui.transform, false);
            MapPrefabs.Live2DCharas(Place<Live2DCharaManager>("Live2DCharaManager"));
            Place<EffectManager>("EffectManager");
            MapPrefabs.Clouds(Place<MapObjManager>("MapObjManager"));
            Place<CharaManager>("CharaManager");
        }

        static void Puzzle()
        {
            Camera camera = Common();
            camera.orthographicSize = 5f;
            PuzzleUIManager ui = UIManager<PuzzleUIManager>("PuzzleUIManager");
            GameObject backFade = new GameObject("BackFade");
            backFade.AddComponent<SpriteRenderer>().color = Color.black;
            backFade.SetActive(false);
            Set(ui, "backFade", backFade);
            camera.gameObject.AddComponent<PuzzleManager>();
            PuzzlePanel panel = Place<PuzzlePanel>("PuzzlePanel");
            new GameObject("PiecePanel").transform.SetParent(panel.transform, false);
            new GameObject("BGPanel").transform.SetParent(panel.transform, false);
            // The cat's skill as the scene's tester carries it (SkillController reads it): two columns cleared.
            Place<PuzzleTester>("PuzzleTester").TestActiveSkill = new SkillData { Type = SkillType.StripeDelete, Name = "ねこパンチ", SkillGauge = 20, Param1 = 2 };
            Place<EffectManager>("EffectManager");
            MapPrefabs.Live2DCharas(Place<Live2DCharaManager>("Live2DCharaManager"));
        }

        static void StageTest()
        {
            Common();
            Place<StageTestScene>("StageTestScene");
        }

        static void MTPResourceReleaseScene()
        {
            Place<MTPResourceRelease>("MTPResourceRelease");
        }

        /// <summary>A root object carrying the script, its inspector references filled with placeholders.</summary>
        internal static T Place<T>(string name) where T : MonoBehaviour
        {
            T script = new GameObject(name).AddComponent<T>();
            Prefabs.Fill(script);
            return script;
        }

        /// <summary>A UI manager as every scene lays it out: three canvases, the input blocker, the loading
        /// icon and the fade image on the front one, and the purchase settings of a store build.</summary>
        static T UIManager<T>(string name) where T : BaseUIManager
        {
            T manager = new GameObject(name, typeof(RectTransform)).AddComponent<T>();
            Transform front = null;
            foreach (string canvas in new[] { "BackCanvas", "MiddleCanvas", "FrontCanvas" })
            {
                front = Child(manager.transform, canvas).transform;
                front.gameObject.AddComponent<Canvas>();
                front.gameObject.AddComponent<GraphicRaycaster>();
            }
            FullScreen(front, "ForbidAllUIInput");
            Child(front, "Loading").SetActive(false);
            Set(manager, "fadeImage", FullScreen(front, "Fade"));
            manager.Setting = ScriptableObject.CreateInstance<PurchaseSettings>();
            manager.Setting.TypeOfPurchase = PurchaseSettings.PurchaseType.PRODUCTION;
            Prefabs.Fill(manager);
            return manager;
        }

        /// <summary>An image over the whole screen that lets touches through until told otherwise.</summary>
        internal static Image FullScreen(Transform front, string name)
        {
            Image image = Child(front, name).AddComponent<Image>();
            image.raycastTarget = false;
            ((RectTransform)image.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            return image;
        }

        internal static GameObject Child(Transform parent, string name)
        {
            GameObject child = new GameObject(name, typeof(RectTransform));
            child.transform.SetParent(parent, false);
            return child;
        }

        /// <summary>An inspector field that the class keeps private.</summary>
        internal static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f == null) continue;
                f.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
