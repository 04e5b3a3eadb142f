using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using MapControl;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The Map scene's jobs, played from the title as a new player (or one who logs in again).</summary>
    public class MapTests : Play
    {
        const string ToMap = "frames 60|click TitleMainWindow.OnClick_Start|frames 30|click TitleAgreeTermsWindow.OnClick_Agree|frames 30"
            + "|click SexSelectWindow.OnClick_Sex 1|frames 10|click SexSelectWindow.OnClick_YesNo true";

        /// <summary>A new player through terms, sex select and loading onto the Map, then through the opening
        /// story to the first tutorial step.</summary>
        void NewPlayerOnMap()
        {
            StartServer();
            Run("scene Title");
            Run(ToMap.Split('|'));
            Assert.True(Until(() => Window<PuzzleTutorialWindow>() != null, 1200));
        }

        /// <summary>The same player starting the game again, with the server's record changed first.</summary>
        void LogInAgain(Action<JsonObject> change)
        {
            Engine.Reset();
            Application.persistentDataPath = DataPath;
            string file = Path.Combine(DataPath, "server-players.json");
            JsonObject players = JsonNode.Parse(File.ReadAllText(file)).AsObject();
            foreach (KeyValuePair<string, JsonNode> p in players) change(p.Value.AsObject());
            File.WriteAllText(file, players.ToJsonString());
            StartServer();
            Run("scene Title", "frames 60", "click TitleMainWindow.OnClick_Start");
            Assert.True(Until(() => Window<MapMainWindow>() != null, 900));
        }

        /// <summary>A player who has been through the first tutorials logs in again: the news opens and is closed.</summary>
        void ReturningPlayerOnMap()
        {
            NewPlayerOnMap();
            LogInAgain(p => p["tutorials"] = new JsonArray(p["tutorials"].AsArray().Select(t => (int)t).Where(t => t >= 6).Select(t => (JsonNode)t).ToArray()));
            Assert.True(Until(() => Window<WebViewWindow>() != null, 300));
            Run("click WebViewWindow.OnClick_Close", "wait 1");
            if (Window<MapLoginBonusWindow>() != null) Run("click MapLoginBonusWindow.OnClick_item 0", "wait 2", "click MapLoginBonusWindow.OnClick_Close", "wait 1");
        }

        /// <summary>Alt held, the mouse dragged up: the camera zooms out to its widest.</summary>
        void ZoomOut()
        {
            Run("key LeftAlt down", "touch 320 568", "drag 320 1000", "release 320 1000", "key LeftAlt up");
        }

        static bool Until(Func<bool> condition, int frames)
        {
            return Engine.RunUntil(condition, frames);
        }

        static T Window<T>() where T : WindowBase
        {
            return MapUIManager.Instance == null ? null : MapUIManager.Instance.GetWindow<T>();
        }

        string Shown()
        {
            Screen.GetStringBuilder().Clear();
            Run("screen");
            return Screen.ToString();
        }

        static Camera MapCamera
        {
            get { return Object.FindObjectOfType<MapManager>().GetComponent<Camera>(); }
        }

        /// <summary>A touch released where the object stands on the screen.</summary>
        void Tap(Component c)
        {
            Vector3 p = MapCamera.WorldToScreenPoint(c.transform.position);
            Run(string.Format("touch {0} {1}", (int)p.x, (int)p.y), string.Format("release {0} {1}", (int)p.x, (int)p.y));
        }

        static Character Chara(int id)
        {
            return Object.FindObjectsOfType<Character>().First(c => c.ID == id);
        }

        static List<string> MapObjects()
        {
            return Object.FindObjectsOfType<MapObj>().Select(m => m.ID).OrderBy(i => i).Select(i => i.ToString()).ToList();
        }

        void PlayStory(string name)
        {
            Run("click MapManager.PlayTestADV " + name);
            Assert.True(Until(() => MapUIManager.Instance.ADV.isPlay, 200));
        }

        [Fact]
        public void M1_ANewPlayerSeesTheOpeningStoryThenTheMapWithItsObjectsCharactersAndHud()
        {
            StartServer();
            Run("scene Title");
            Run(ToMap.Split('|'));
            Assert.True(Until(() => Shown().Contains("シロ「ようこそ、ねこ島へ！」"), 1200));
            Assert.True(DataManager.Instance.IsTutorial((int)KindTutorial.Opening));
            Assert.True(Until(() => !DataManager.Instance.IsTutorial((int)KindTutorial.Opening), 600));
            Assert.Equal(new[] { "1", "2" }, MapObjects());
            Assert.Equal(new[] { 0, 1 }, Object.FindObjectsOfType<Character>().Select(c => c.ID).OrderBy(i => i));
            string screen = Shown();
            Assert.Contains("numHeart [\"5\"]", screen);
            Assert.Contains("numCoin [\"1,000\"]", screen);
            Assert.Contains("txtTimeHeart [\"MAX\"]", screen);
        }

        [Fact]
        public void M2_TheFirstTutorialPointsAtThePuzzle_ALoggedInPlayerGetsNewsThenTheLoginBonus()
        {
            NewPlayerOnMap();
            Assert.Contains("パズルボタンを押して", Shown());
            Assert.Equal(MapMainWindow.State.CanOpenWindow, Window<MapMainWindow>().StateMain);
            Run("click MapMainWindow.OnClick_Puzzle", "wait 1");
            Assert.NotNull(Window<MapStageWindiow>());
            Assert.Null(Window<PuzzleTutorialWindow>());

            // Back later with the first tutorials done and today's bonus still to come.
            LogInAgain(p =>
            {
                p["tutorials"] = new JsonArray(p["tutorials"].AsArray().Select(t => (int)t).Where(t => t >= 6).Select(t => (JsonNode)t).ToArray());
                p["bonus_day"] = "0001-01-01T00:00:00";
            });
            Assert.True(Until(() => Window<WebViewWindow>() != null, 300));
            Assert.Null(Window<PuzzleTutorialWindow>());
            Run("click WebViewWindow.OnClick_Close", "wait 1");
            Assert.NotNull(Window<MapLoginBonusWindow>());
            Run("click MapLoginBonusWindow.OnClick_item 1", "wait 2");
            Assert.Contains("Effect", Shown());
            Run("click MapLoginBonusWindow.OnClick_Close", "wait 1");
            Assert.Null(Window<MapLoginBonusWindow>());
        }
        [Fact]
        public void M3_DragPansTheCameraWithInertia_AltDragZooms_BothStayInBounds()
        {
            ReturningPlayerOnMap();
            Camera cam = MapCamera;
            Run("touch 320 568", "drag 420 568", "drag 520 568", "drag 520 568");
            float x = cam.transform.position.x;
            Assert.True(x < -1f);
            Assert.Equal(0f, cam.transform.position.z, 3);
            Run("release 520 568", "frames 3");
            Assert.True(cam.transform.position.x < x);
            Run("wait 3");
            x = cam.transform.position.x;
            Run("wait 1");
            Assert.Equal(x, cam.transform.position.x);

            Run("key LeftAlt down", "touch 320 568", "drag 320 668");
            Assert.Equal(7f, cam.orthographicSize, 3);
            Run("drag 320 2000");
            Assert.Equal(12f, cam.orthographicSize, 3);
            Run("drag 320 568");
            Assert.Equal(3f, cam.orthographicSize, 3);
            Run("release 320 568", "key LeftAlt up");

            // Dragged far to the right: the view's left edge stops at the map's (x -20).
            for (int i = 0; i < 10; i++) Run("touch 100 568", "drag 600 568", "drag 600 568", "drag 600 568", "release 600 568");
            Run("wait 3");
            Assert.Equal(-20f + 3f * cam.aspect, cam.transform.position.x, 3);
        }

        [Fact]
        public void M4_TheOpeningStoryGlidesTheCameraToItsPoint_ADragMeanwhileIsIgnored()
        {
            StartServer();
            Run("scene Title");
            Run(ToMap.Split('|'));
            Camera cam = null;
            Assert.True(Until(() => (cam = Object.FindObjectOfType<MapManager>()?.GetComponent<Camera>()) != null && cam.transform.position.x < -0.1f, 1200));
            Run("touch 320 568", "drag 500 700", "drag 500 700", "release 500 700");
            Assert.True(Until(() => Window<PuzzleTutorialWindow>() != null, 600));
            Assert.Equal(new Vector3(-4f, 10f, -4f), cam.transform.position);
        }

        [Fact]
        public void M5_ATappedMapObjectDrawsThePlayerThere_ATapOnBareGroundDoesNothing()
        {
            ReturningPlayerOnMap();
            ZoomOut();
            MapObj flowers = Object.FindObjectsOfType<MapObj>().First(m => m.ID == 1);
            Transform player = Chara(0).transform;
            Vector3 bare = MapCamera.WorldToScreenPoint(new Vector3(5f, 0f, 5f));
            Run(string.Format("touch {0} {1}", (int)bare.x, (int)bare.y), string.Format("release {0} {1}", (int)bare.x, (int)bare.y), "wait 1");
            Assert.Equal(Vector3.zero, player.position);
            Tap(flowers);
            Run("wait 4");
            Assert.Equal(new Vector3(-6f, 0f, -4f), player.position);
            Assert.Contains("NavMeshAgent at (-6.0, 0.0, -4.0)", Shown());
        }

        [Fact]
        public void M6_ATappedCatShowsItsName_StoriesHideTheCharacters()
        {
            ReturningPlayerOnMap();
            ZoomOut();
            Tap(Chara(1));
            Assert.Contains("txtName [\"シロ\"]", Shown());
            Run("wait 3");
            Assert.DoesNotContain("txtName", Shown());

            PlayStory("boy_main_01_001");
            Assert.Empty(Object.FindObjectsOfType<Character>());
            Assert.True(Until(() => !MapUIManager.Instance.ADV.isPlay, 600));
            Assert.Equal(2, Object.FindObjectsOfType<Character>().Length);
        }

        [Fact]
        public void M7_CloudsLieOverTheLockedAreasAndLiftWhenAStoryUnlocksOne()
        {
            ReturningPlayerOnMap();
            Clouds clouds = Object.FindObjectOfType<Clouds>();
            Assert.Equal(new[] { "2", "3" }, CloudNames(clouds));
            Assert.NotNull(Object.FindObjectOfType<Clouds2>());
            PlayStory("boy_main_01_003");
            Assert.True(Until(() => !MapUIManager.Instance.ADV.isPlay, 900));
            Assert.Equal(new[] { "3" }, CloudNames(clouds));
            Assert.Equal(new[] { "1", "2", "3" }, MapObjects());
        }

        static string[] CloudNames(Clouds clouds)
        {
            return clouds.GetComponentsInChildren<SpriteRenderer>().Select(r => r.name).Where(n => n.Length == 1).ToArray();
        }

        [Fact]
        public void M8_TheClockFetchesTheCatsAgainWhenOneComesBack_NotForAPastDate()
        {
            ReturningPlayerOnMap();
            DataManager dm = DataManager.Instance;
            CharacterList cat = dm.GetDataList<CharacterList>()[0];
            cat.release_end = dm.GetData<ServerTime>().CulculatedNow.AddSeconds(-5).ToString(MapTimeManager.TIME_FORMAT);
            MapTimeManager.Instance.Update_AllTimeData();
            Run("wait 2");
            Assert.Same(cat, dm.GetDataList<CharacterList>()[0]);

            cat.release_end = dm.GetData<ServerTime>().CulculatedNow.AddSeconds(3).ToString(MapTimeManager.TIME_FORMAT);
            MapTimeManager.Instance.Update_AllTimeData();
            Run("wait 1");
            Assert.Same(cat, dm.GetDataList<CharacterList>()[0]);
            Run("wait 3");
            Assert.NotSame(cat, dm.GetDataList<CharacterList>()[0]);
            Assert.True(string.IsNullOrEmpty(dm.GetDataList<CharacterList>()[0].release_end));
        }

        /// <summary>The new player's first task (the tutorial task), started from the task window.</summary>
        void StartFirstTask()
        {
            NewPlayerOnMap();
            Run("click MapMainWindow.OnClick_Task", "wait 1", "click MainTaskListItem.OnClick_Item");
            Assert.True(Until(() => MapUIManager.Instance.ADV.isPlay, 300));
        }

        [Fact]
        public void M9_AStartedTaskPlaysItsStoryWithTheMapHidden()
        {
            StartFirstTask();
            Assert.True(Until(() => Shown().Contains("MessageText [\"小川沿いに花を植えよう。\"]"), 300));
            Assert.False(Window<MapMainWindow>().gameObject.activeSelf);
            Assert.Null(Window<MapTaskWindow>());
            Assert.Empty(Object.FindObjectsOfType<Character>());
        }

        [Fact]
        public void M11_TheStoryEndTellsTheServer_TheRewardPopupLeadsToTheTaskWindow()
        {
            StartFirstTask();
            Assert.True(Until(() => Window<TextAndSomePictsWindow>() != null, 900));
            Assert.Contains("txtComent [\"ストーリーを読んだごほうび / コイン × 10\"]", Shown());
            Assert.True(Window<MapMainWindow>().gameObject.activeSelf);
            Run("click TextAndSomePictsWindow.OnClick_OK", "wait 1");
            Assert.NotNull(Window<MapTaskWindow>());
            Assert.Contains("m_TaskName [\"小川沿いに木を植える\"]", Shown());
        }
    }
}
