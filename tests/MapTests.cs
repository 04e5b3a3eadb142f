/*
 * Plays the Map scene end to end through the harness. A player either starts new from the title or
 * is restarted with the server's player record changed first. The tests then click, tap, drag and
 * step frames through windows, stories, puzzle stages and the camera. The helpers build on each
 * other: NewPlayerOnMap waits for the first tutorial popup, LogInAgain restarts and waits for the
 * main window, and ReturningPlayerOnMap adds the news and any login bonus on top. Checks read game
 * state or the printed screen, and Shown takes a fresh screen each time.
 */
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
        /// <summary>A new player through terms, sex select and loading onto the Map, then through the opening
        /// story to the first tutorial step.</summary>
        void NewPlayerOnMap()
        {
            NewPlayer();
            // Allows up to 1200 frames, because the opening story plays before the popup appears.
            Assert.True(Until(() => Window<PuzzleTutorialWindow>() != null, 1200));
        }

        /// <summary>The same player starting the game again, with the server's record changed first.</summary>
        void LogInAgain(Action<JsonObject> change)
        {
            StartAgain(change);
            // Allows up to 900 frames for the main window after the restart.
            Assert.True(Until(() => Window<MapMainWindow>() != null, 900));
        }

        /// <summary>A player who has been through the first tutorials logs in again (the server's record changed
        /// further by <paramref name="more"/>): the news opens and is closed.</summary>
        void ReturningPlayerOnMap(Action<JsonObject> more = null)
        {
            NewPlayerOnMap();
            LogInAgain(p =>
            {
                // Drops every tutorial id below 6 from the record. `more` can then change it
                // further.
                p["tutorials"] = new JsonArray(p["tutorials"].AsArray().Select(t => (int)t).Where(t => t >= 6).Select(t => (JsonNode)t).ToArray());
                if (more != null) more(p);
            });
            // The news always opens on this log-in. The bonus window opens only when the record
            // leaves a bonus due, so the helper stops early when none is shown.
            Assert.True(Until(() => Window<WebViewWindow>() != null, 300));
            Run("click WebViewWindow.OnClick_Close", "wait 1");
            if (Window<MapLoginBonusWindow>() == null) return;
            // Takes the first box, closes the bonus window, and leaves its done window with Go.
            Run("click MapLoginBonusWindow.OnClick_item 0", "wait 2", "click MapLoginBonusWindow.OnClick_Close", "wait 1", "click MapLoginBonusDoneWindow.OnClick_Go", "wait 1");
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
            // Returns null instead of throwing when no MapUIManager exists, so Until can poll it
            // across scene changes.
            return MapUIManager.Instance == null ? null : MapUIManager.Instance.GetWindow<T>();
        }

        string Shown()
        {
            // The screen buffer is cleared first, so each call returns only the newest dump rather
            // than all of them joined.
            Screen.GetStringBuilder().Clear();
            Run("screen");
            return Screen.ToString();
        }

        static Camera MapCamera
        {
            // The map's camera is the Camera on the same object as the MapManager.
            get { return Object.FindObjectOfType<MapManager>().GetComponent<Camera>(); }
        }

        /// <summary>A touch released where the object stands on the screen.</summary>
        void Tap(Component c)
        {
            // Converts a world position to screen pixels through the map camera. The pixel values
            // are cut to whole numbers for the touch commands.
            Vector3 p = MapCamera.WorldToScreenPoint(c.transform.position);
            Run(string.Format("touch {0} {1}", (int)p.x, (int)p.y), string.Format("release {0} {1}", (int)p.x, (int)p.y));
        }

        static Character Chara(int id)
        {
            // First throws if no character has the id.
            return Object.FindObjectsOfType<Character>().First(c => c.ID == id);
        }

        static List<string> MapObjects()
        {
            // Sorted as numbers before being turned into text, so object 10 would come after 9.
            return Object.FindObjectsOfType<MapObj>().Select(m => m.ID).OrderBy(i => i).Select(i => i.ToString()).ToList();
        }

        void PlayStory(string name)
        {
            // PlayTestADV starts the named story. The wait then holds until the ADV reports that
            // it is playing.
            Run("click MapManager.PlayTestADV " + name);
            Assert.True(Until(() => MapUIManager.Instance.ADV.isPlay, 200));
        }

        [Fact]
        public void M1_ANewPlayerSeesTheOpeningStoryThenTheMapWithItsObjectsCharactersAndHud()
        {
            NewPlayer();
            // The opening story's first line reaches the screen while the Opening tutorial is
            // still pending.
            Assert.True(Until(() => Shown().Contains("シロ「ようこそ、ねこ島へ！」"), 1200));
            Assert.True(DataManager.Instance.IsTutorial((int)KindTutorial.Opening));
            // Opening is cleared once the story has run.
            Assert.True(Until(() => !DataManager.Instance.IsTutorial((int)KindTutorial.Opening), 600));
            // A new map has objects 1 and 2, and characters 0 and 1.
            Assert.Equal(new[] { "1", "2" }, MapObjects());
            Assert.Equal(new[] { 0, 1 }, Object.FindObjectsOfType<Character>().Select(c => c.ID).OrderBy(i => i));
            string screen = Shown();
            // The starting HUD shows 5 hearts, 1,000 coins, and the heart timer at MAX.
            Assert.Contains("numHeart [\"5\"]", screen);
            Assert.Contains("numCoin [\"1,000\"]", screen);
            Assert.Contains("txtTimeHeart [\"MAX\"]", screen);
        }

        [Fact]
        public void M2_TheFirstTutorialPointsAtThePuzzle_ALoggedInPlayerGetsNewsThenTheLoginBonus()
        {
            NewPlayerOnMap();
            // The tutorial text points at the puzzle button, and the main window still accepts
            // clicks.
            Assert.Contains("パズルボタンを押して", Shown());
            Assert.Equal(MapMainWindow.State.CanOpenWindow, Window<MapMainWindow>().StateMain);
            Run("click MapMainWindow.OnClick_Puzzle", "wait 1");
            // The puzzle button opens the stage window and closes the tutorial popup.
            Assert.NotNull(Window<MapStageWindiow>());
            Assert.Null(Window<PuzzleTutorialWindow>());

            // Back later with the first tutorials done and today's bonus still to come.
            LogInAgain(p =>
            {
                p["tutorials"] = new JsonArray(p["tutorials"].AsArray().Select(t => (int)t).Where(t => t >= 6).Select(t => (JsonNode)t).ToArray());
                // A bonus day at the earliest DateTime leaves today's bonus due.
                p["bonus_day"] = "0001-01-01T00:00:00";
            });
            Assert.True(Until(() => Window<WebViewWindow>() != null, 300));
            // No tutorial popup for a player past the first tutorials.
            Assert.Null(Window<PuzzleTutorialWindow>());
            Run("click WebViewWindow.OnClick_Close", "wait 1");
            Assert.NotNull(Window<MapLoginBonusWindow>());
            // Taking box 1 shows an effect within two seconds.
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
            // The camera moves against the finger: dragging right 200 pixels sends x below -1,
            // while z stays 0.
            Run("touch 320 568", "drag 420 568", "drag 520 568", "drag 520 568");
            float x = cam.transform.position.x;
            Assert.True(x < -1f);
            Assert.Equal(0f, cam.transform.position.z, 3);
            Run("release 520 568", "frames 3");
            // After release, the camera keeps moving the same way for a few frames.
            Assert.True(cam.transform.position.x < x);
            Run("wait 3");
            x = cam.transform.position.x;
            Run("wait 1");
            // By three seconds the glide has stopped, and another second does not move it.
            Assert.Equal(x, cam.transform.position.x);

            Run("key LeftAlt down", "touch 320 568", "drag 320 668");
            // With Alt held, the orthographic size stays between 3 and 12. A drag to 2000 cannot
            // push it past 3, and dragging back to the first point gives 12.
            Assert.Equal(3f, cam.orthographicSize, 3);
            Run("drag 320 2000");
            Assert.Equal(3f, cam.orthographicSize, 3);
            Run("drag 320 568");
            Assert.Equal(12f, cam.orthographicSize, 3);
            Run("release 320 568", "key LeftAlt up");

            // Dragged far to the right: the view's left edge stops at the map's (x -20).
            for (int i = 0; i < 10; i++) Run("touch 100 568", "drag 600 568", "drag 600 568", "drag 600 568", "release 600 568");
            Run("wait 3");
            // The view's half width is orthographicSize × aspect, or 12 × aspect when zoomed out.
            // For the left edge to stop at -20, the camera must sit at x = -20 + 12 × aspect.
            Assert.Equal(-20f + 12f * cam.aspect, cam.transform.position.x, 3);
        }

        [Fact]
        public void M4_TheOpeningStoryGlidesTheCameraToItsPoint_ADragMeanwhileIsIgnored()
        {
            NewPlayer();
            Camera cam = null;
            // Waits for the MapManager's camera to exist and start moving left (x below -0.1) as
            // the opening story moves it.
            Assert.True(Until(() => (cam = Object.FindObjectOfType<MapManager>()?.GetComponent<Camera>()) != null && cam.transform.position.x < -0.1f, 1200));
            Run("touch 320 568", "drag 500 700", "drag 500 700", "release 500 700");
            Assert.True(Until(() => Window<PuzzleTutorialWindow>() != null, 600));
            // The glide ends exactly at (-4, 10, -4), so the drag made during it moved nothing.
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
            // A tap on bare ground at world (5, 0, 5).
            Run(string.Format("touch {0} {1}", (int)bare.x, (int)bare.y), string.Format("release {0} {1}", (int)bare.x, (int)bare.y), "wait 1");
            // The player has not moved from the origin.
            Assert.Equal(Vector3.zero, player.position);
            Tap(flowers);
            Run("wait 4");
            // Tapping object 1 sends the player to (-6, 0, -4) within four seconds, and the screen
            // dump shows its NavMeshAgent at that point.
            Assert.Equal(new Vector3(-6f, 0f, -4f), player.position);
            Assert.Contains("NavMeshAgent at (-6.0, 0.0, -4.0)", Shown());
        }

        [Fact]
        public void M6_ATappedCatShowsItsName_StoriesHideTheCharacters()
        {
            ReturningPlayerOnMap();
            ZoomOut();
            Tap(Chara(1));
            // Tapping cat 1 shows its name.
            Assert.Contains("txtName [\"シロ\"]", Shown());
            Run("wait 3");
            // The name label is gone three seconds later.
            Assert.DoesNotContain("txtName", Shown());

            PlayStory("boy_main_01_001");
            // While a story plays, no Character objects exist. Both come back when it ends.
            Assert.Empty(Object.FindObjectsOfType<Character>());
            Assert.True(Until(() => !MapUIManager.Instance.ADV.isPlay, 600));
            Assert.Equal(2, Object.FindObjectsOfType<Character>().Length);
        }

        [Fact]
        public void M7_CloudsLieOverTheLockedAreasAndLiftWhenAStoryUnlocksOne()
        {
            ReturningPlayerOnMap();
            Clouds clouds = Object.FindObjectOfType<Clouds>();
            // Areas 2 and 3 are locked under clouds. A second cloud component also exists.
            Assert.Equal(new[] { "2", "3" }, CloudNames(clouds));
            Assert.NotNull(Object.FindObjectOfType<Clouds2>());
            PlayStory("boy_main_01_003");
            Assert.True(Until(() => !MapUIManager.Instance.ADV.isPlay, 900));
            // The story unlocks area 2: its cloud goes and object 3 appears.
            Assert.Equal(new[] { "3" }, CloudNames(clouds));
            Assert.Equal(new[] { "1", "2", "3" }, MapObjects());
        }

        static string[] CloudNames(Clouds clouds)
        {
            // Only child renderers with one-character names count as clouds, which leaves out the
            // others.
            return clouds.GetComponentsInChildren<SpriteRenderer>().Select(r => r.name).Where(n => n.Length == 1).ToArray();
        }

        [Fact]
        public void M8_TheClockFetchesTheCatsAgainWhenOneComesBack_NotForAPastDate()
        {
            ReturningPlayerOnMap();
            DataManager dm = DataManager.Instance;
            CharacterList cat = dm.GetDataList<CharacterList>()[0];
            // A release end five seconds in the past.
            cat.release_end = dm.GetData<ServerTime>().CulculatedNow.AddSeconds(-5).ToString(MapTimeManager.TIME_FORMAT);
            MapTimeManager.Instance.Update_AllTimeData();
            Run("wait 2");
            // A past date triggers no fetch, so the same list object is still there.
            Assert.Same(cat, dm.GetDataList<CharacterList>()[0]);

            // Three seconds ahead: one second on, the list is unchanged.
            cat.release_end = dm.GetData<ServerTime>().CulculatedNow.AddSeconds(3).ToString(MapTimeManager.TIME_FORMAT);
            MapTimeManager.Instance.Update_AllTimeData();
            Run("wait 1");
            Assert.Same(cat, dm.GetDataList<CharacterList>()[0]);
            Run("wait 3");
            // Four seconds on, the clock has fetched the cats again. The fresh record is a new
            // object with no release end.
            Assert.NotSame(cat, dm.GetDataList<CharacterList>()[0]);
            Assert.True(string.IsNullOrEmpty(dm.GetDataList<CharacterList>()[0].release_end));
        }

        [Fact]
        public void M10_AStorySendsEachMapCommand_APopupHoldsItUntilClosed_AMistakeIsReportedAndPassedOver()
        {
            ReturningPlayerOnMap();
            Camera cam = MapCamera;
            Transform player = Chara(0).transform;
            PlayStory("map_commands");
            // The story's first command opens a popup with body text.
            Assert.True(Until(() => Shown().Contains("text [\"お知らせの本文\"]"), 600));
            Run("wait 2");
            // The camera is at (0, 10, 0), and the story waits there until the popup's OK.
            Assert.Equal(new Vector3(0f, 10f, 0f), cam.transform.position);
            Run("click TextWindow.OnClick_OK");
            // Each faulty command opens an error popup that holds the story until OK, and then the
            // story goes on.
            Assert.True(Until(() => Shown().Contains("Map obj '6' already exist !!"), 300));
            // The camera has moved to (14, 10, 10), and object 6 stands.
            Assert.Equal(new Vector3(14f, 10f, 10f), cam.transform.position);
            Assert.Contains("6", MapObjects());
            Run("click TextWindow.OnClick_OK");
            Assert.True(Until(() => Shown().Contains("Map obj '6' not exist !!"), 300));
            Run("click TextWindow.OnClick_OK");
            // The characters are hidden while the player walks to (3, 0, 3), with the camera
            // following at height 10.
            Assert.Empty(Object.FindObjectsOfType<Character>());
            Assert.True(Until(() => player.position == new Vector3(3f, 0f, 3f), 600));
            Assert.Equal(new Vector3(3f, 10f, 3f), cam.transform.position);
            // By the middle line of text, cloud 2 has lifted, object 6 is gone, the camera is at
            // (5, 10, -5), and both characters are back.
            Assert.True(Until(() => Shown().Contains("MessageText [\"まんなかの文。\"]"), 600));
            Assert.Equal(new[] { "3" }, CloudNames(Object.FindObjectOfType<Clouds>()));
            Assert.DoesNotContain("6", MapObjects());
            Assert.Equal(new Vector3(5f, 10f, -5f), cam.transform.position);
            Assert.Equal(2, Object.FindObjectsOfType<Character>().Length);
            // The background music is not yet playing. It plays only after the story ends.
            Assert.DoesNotContain("bgm_001 playing", Shown());
            // For the middle line, the message text is centred and its parent raised to y 200.
            Assert.Equal(TextAnchor.MiddleCenter, Object.FindObjectOfType<Utage.UguiNovelText>().alignment);
            Assert.Equal(new Vector2(0f, 200f), ((RectTransform)Object.FindObjectOfType<Utage.UguiNovelText>().transform.parent).anchoredPosition);
            Assert.True(Until(() => Shown().Contains("パラメータ   エラー"), 300));
            // The later line is back to upper left.
            Assert.Equal(TextAnchor.UpperLeft, Object.FindObjectOfType<Utage.UguiNovelText>().alignment);
            Run("wait 3");
            // Three seconds on, the story is still playing, held by the error popup.
            Assert.True(MapUIManager.Instance.ADV.isPlay);
            Run("click TextWindow.OnClick_OK");
            Assert.True(Until(() => !MapUIManager.Instance.ADV.isPlay, 600));
            // After the story, the camera is back at (0, 10, 0).
            Assert.Equal(new Vector3(0f, 10f, 0f), cam.transform.position);
            Assert.Contains("bgm_001 playing", Shown());
        }

        /// <summary>From the HUD's puzzle button through the stage window into the first stage, its tutorial
        /// pages read.</summary>
        void IntoTheFirstStage()
        {
            Run("click MapMainWindow.OnClick_Puzzle", "wait 1", "click MapStageWindiow.OnClick_GO");
            // Allows up to 600 frames for the puzzle scene's tutorial. Its pages are then clicked
            // through, one each second, until none is left.
            Assert.True(Until(() => PuzzleUIManager.Instance != null && PuzzleUIManager.Instance.GetWindow<PuzzleTutorialWindow>() != null, 600));
            while (PuzzleUIManager.Instance.GetWindow<PuzzleTutorialWindow>() != null) Run("click PuzzleTutorialWindow.OnClick", "wait 1");
        }

        /// <summary>The stage given up through the game's test menu (Lose), then the failed window and the stage
        /// window closed: back to the Map.</summary>
        void LoseAndGoBack()
        {
            // Gives up the stage through the game's test menu.
            Run("click PuzzleMainWindow.OnClick_TestMenu TestMenu", "click PuzzleMainWindow.OnClick_Lost Lost");
            Assert.True(Until(() => PuzzleUIManager.Instance.GetWindow<PuzzleFailedWindow>() != null, 600));
            Run("click PuzzleFailedWindow.OnClick_Close");
            Assert.True(Until(() => PuzzleUIManager.Instance.GetWindow<MapStageWindiow>() != null, 300));
            Run("click MapStageWindiow.OnClick_Close");
            Assert.True(Until(() => Window<MapMainWindow>() != null, 600));
        }

        [Fact]
        public void M12_BackFromALostStageTheMapFetchesItsDataAgainAndTheFirstTutorialComesBack()
        {
            NewPlayerOnMap();
            IntoTheFirstStage();
            LoseAndGoBack();
            // Back from a lost stage, the flags read back-from-puzzle and not won.
            Assert.True(DataManager.Instance.PuzzleToMapData.IsBackFromPuzzle);
            Assert.False(DataManager.Instance.PuzzleToMapData.IsWin);
            Assert.True(Until(() => Window<PuzzleTutorialWindow>() != null, 300));
            // The main-puzzle tutorial is pending again.
            Assert.True(DataManager.Instance.IsTutorial((int)KindTutorial.MainPuzzle));
            // One heart was spent on the stage: 5 becomes 4, on the server data and on the HUD.
            Assert.Equal(4, DataManager.Instance.GetData<UserInfo>().heart);
            Assert.Contains("numHeart [\"4\"]", Shown());
        }

        /// <summary>The stage window opened (the HUD's puzzle button unless told), GO, the stage's tutorial pages
        /// read, the stage won through the test menu and the result windows read: back on the Map.</summary>
        void WinTheStage(string openStageWindow = "click MapMainWindow.OnClick_Puzzle")
        {
            Run(openStageWindow, "wait 1", "click MapStageWindiow.OnClick_GO");
            // `?.` gives null while no PuzzlePanel exists, and `== true` stays false until one
            // exists and accepts input.
            Assert.True(Until(() => Object.FindObjectOfType<PuzzlePanel>()?.IsCanInput == true, 900));
            while (PuzzleUIManager.Instance.GetWindow<PuzzleTutorialWindow>() != null) Run("click PuzzleTutorialWindow.OnClick", "wait 1");
            Run("click PuzzleMainWindow.OnClick_TestMenu TestMenu", "click PuzzleMainWindow.OnClick_Win Win");
            // Allows up to 1800 frames from Win to the reward window.
            Assert.True(Until(() => PuzzleUIManager.Instance.GetWindow<ResultRewardWindow>() != null, 1800));
            Run("wait 1", "click ResultRewardWindow.OnClick_Next", "wait 3", "click ResultBondsWindow.OnClick_Next");
            Assert.True(Until(() => Window<MapMainWindow>() != null, 600));
        }

        [Fact]
        public void M12_AWinThatLevelsTheCatShowsTheLevelUpThenTheSuddenStageTutorial_ThenTheCatsAdventureWindow()
        {
            // At stage 9 with the cat one win short of level 3 (the server's player file edited: the wins take long).
            ReturningPlayerOnMap(p =>
            {
                // The record says stage 9 of area 1, with the cat at level 2 and 200 experience.
                p["stages"] = new JsonObject { ["1"] = 9 };
                p["cats"][0]["level"] = 2;
                p["cats"][0]["exp"] = 200;
            });
            WinTheStage();
            Assert.True(Until(() => Shown().Contains("Text [\"ネコのレベルが上がった！\"]"), 300));
            // The stage shown is now 10, one past the 9 in the record.
            Assert.Contains("txtStageID [\"10\"]", Shown());
            // Cat 1 is missing from the map.
            Assert.DoesNotContain(Object.FindObjectsOfType<Character>(), c => c.ID == 1);
            Run("click PuzzleTutorialWindow.OnClick", "wait 1", "click PuzzleTutorialWindow.OnClick", "wait 1");
            // Two clicks clear LevelUp. One more click clears OpenSuddenStage.
            Assert.False(DataManager.Instance.IsTutorial(KindTutorial.LevelUp));
            Assert.Contains("Text [\"おでかけステージが開いたよ！\"]", Shown());
            Run("click PuzzleTutorialWindow.OnClick", "wait 1");
            Assert.False(DataManager.Instance.IsTutorial(KindTutorial.OpenSuddenStage));
            // The time left shows as 01:5x, so less than two minutes are left.
            Assert.Matches("txtLimit \\[\"あと01:5[0-9]で帰還\"\\]", Shown());
        }

        [Fact]
        public void M12_AWonEventStagePastAPointThresholdShowsItsReward()
        {
            // Set before the log-in, so the Map offers the small event.
            Player.Scenes.EventTypeDebug = EventType.SmallEvent;
            ReturningPlayerOnMap();
            Run("click MapMainWindow.OnClick_Event");
            Assert.True(Until(() => Window<SmallEventWindow>() != null, 300));
            WinTheStage("click SmallEventWindow.OnClick_Play");
            Assert.True(Until(() => Window<TextAndSomePictsWindow>() != null, 300));
            // 1000 points passed a threshold whose reward is 50 coins.
            Assert.Contains("txtComent [\"1000ポイント達成！ / コイン × 50\"]", Shown());
            Run("click TextAndSomePictsWindow.OnClick_OK", "wait 1");
            // Closing the reward leads to the news.
            Assert.NotNull(Window<WebViewWindow>());
        }

        [Fact]
        public void M12_TheBigEventsPlayOpensItsNextStage_AWinAddsToItsPoints()
        {
            // An empty tutorial list, so no tutorial comes before the event window.
            ReturningPlayerOnMap(p => p["tutorials"] = new JsonArray());
            Run("click MapMainWindow.OnClick_Event", "wait 1");
            // One win raises the clear state from 0 to 3,000 of 3,000.
            Assert.Contains("m_TextClearState [\"0/3,000\"]", Shown());
            WinTheStage("click BigEventWindow.OnClick_Play");
            Run("wait 2", "click WebViewWindow.OnClick_Close", "wait 1", "click MapMainWindow.OnClick_Event", "wait 1");
            Assert.Contains("m_TextClearState [\"3,000/3,000\"]", Shown());
        }

        [Fact]
        public void M12_M13_TheFirstWinOfStage3PlaysItsStory_ThenTheReviewPromptAsks_TheChoiceIsKept_TheBridgeTaskBuildsWhatStaysAfterAReload()
        {
            // The record is at stage 3 with main task 3, so this win is the first one of stage 3.
            ReturningPlayerOnMap(p => { p["stages"] = new JsonObject { ["1"] = 3 }; p["main_task"] = 3; });
            WinTheStage();
            Assert.True(Until(() => Window<TextAndSomePictsWindow>() != null, 1500));
            Assert.Contains("txtTitle [\"川の向こう\"]", Shown());
            // Only object 1 stands before the bridge task.
            Assert.Equal(new[] { "1" }, MapObjects());
            Run("click TextAndSomePictsWindow.OnClick_OK", "wait 1", "click MapTaskWindow.OnClick_Close", "wait 1", "click WebViewWindow.OnClick_Close", "wait 1");
            // The review prompt follows the story's popups.
            Assert.Contains("ねこ島日記をお楽しみ", Shown());
            Assert.Equal(REVIEW_TYPE.UnSubmit, LocalData.ReviewStatus);
            Run("click TextWindow.OnClick_OK", "wait 1", "click MapCerberusWindow.OnReview", "wait 1");
            // OnReview moves the status from UnSubmit to COMMIT and closes the window.
            Assert.Equal(REVIEW_TYPE.COMMIT, LocalData.ReviewStatus);
            Assert.Null(Window<MapCerberusWindow>());

            Run("click MapMainWindow.OnClick_Task", "wait 1", "click MainTaskListItem.OnClick_Item");
            Assert.True(Until(() => Window<TextAndSomePictsWindow>() != null, 1500));
            // Starting the next task shows its bridge popup.
            Assert.Contains("txtTitle [\"橋をかける\"]", Shown());
            // After a reload with the record unchanged, cloud 3 stays and objects 1 and 3 stand,
            // so the bridge task's building was kept.
            LogInAgain(null);
            Assert.Equal(new[] { "3" }, CloudNames(Object.FindObjectOfType<Clouds>()));
            Assert.Equal(new[] { "1", "3" }, MapObjects());
            Run("click WebViewWindow.OnClick_Close", "wait 1", "click MapMainWindow.OnClick_Task", "wait 1");
            // The HUD shows 2 stars, and the task window lists the next task.
            Assert.Contains("numStar [\"2\"]", Shown());
            Assert.Contains("m_TaskName [\"畑をたがやす\"]", Shown());
        }

        [Fact]
        public void Adjust_AWonStageTracksItsResultEvent()
        {
            // Tracked is static and shared across tests, so it is cleared before this one.
            com.adjust.sdk.Adjust.Tracked.Clear();
            NewPlayerOnMap();
            WinTheStage();
            // Exactly one event, st0001, is tracked for the first stage won.
            Assert.Equal(new[] { "st0001" }, com.adjust.sdk.Adjust.Tracked);
        }

        [Fact]
        public void ThePlayGamesWindowOfASignedInPlayerSignsOutAndClosesOnTheBackKey()
        {
            ReturningPlayerOnMap();
            // With gpg_login saved in PlayerPrefs, the window opens in its signed-in state.
            Run("call PlayerPrefs.SetString gpg_login gpg_login", "click MapMainWindow.OnClick_PlayGame", "frames 5");
            // Carriage returns are removed so the multi-line match holds with either line ending.
            Assert.Contains("btnLogin [btnLogoutBg]\n          Text [\"ログアウト\"]", Shown().Replace("\r", ""));
            Run("click PlayGameWindow.OnClick_Login", "frames 5");
            Assert.Contains("btnLogin [btnLoginBg]\n          Text [\"ログイン\"]", Shown().Replace("\r", ""));
            // The button signs the player out: PlayerPrefs under LOGIN now holds LOGOUT.
            Assert.Equal(Achivement.LOGOUT, PlayerPrefs.GetString(Achivement.LOGIN));
            // The back key closes the window.
            Run("back", "frames 5");
            Assert.Null(Window<PlayGameWindow>());
        }

        [Fact]
        public void M14_TheHudShowsTheCountersAndTheSale_EachButtonOpensItsWindow_TheHeartTimerCounts()
        {
            // No login bonus today: the day's box (a heart on some days) would change the counters.
            ReturningPlayerOnMap(p => p["bonus_day"] = "2999-01-01T00:00:00");
            string screen = Shown();
            foreach (string part in new[] { "numHeart [\"5\"]", "txtTimeHeart [\"MAX\"]", "numStar [\"3\"]", "btnSale", "btnEvent" }) Assert.Contains(part, screen);
            // All eight buttons are clicked in one run, and each window is checked after a single
            // wait.
            Run("click MapMainWindow.OnClick_Task", "click MapMainWindow.OnClick_CatInfo", "click MapMainWindow.OnClick_Menu", "click MapMainWindow.OnClick_Present",
                "click MapMainWindow.OnClick_AddHeart", "click MapMainWindow.OnClick_PlayGame", "click MapMainWindow.OnClick_News", "click MapMainWindow.OnClick_Event", "wait 1");
            Assert.NotNull(Window<MapTaskWindow>());
            Assert.NotNull(Window<MapCatInfoWindow>());
            Assert.NotNull(Window<MapMenuWindow>());
            Assert.NotNull(Window<MapPresentWindow>());
            Assert.NotNull(Window<MapBuyHeartWindow>());
            Assert.NotNull(Window<PlayGameWindow>());
            Assert.NotNull(Window<WebViewWindow>());
            Assert.NotNull(Window<BigEventWindow>());

            IntoTheFirstStage();
            LoseAndGoBack();
            Run("wait 1");
            string before = Shown();
            Assert.Contains("numHeart [\"4\"]", before);
            // The heart went at the stage's start, some 16 s of game time ago.
            Assert.Matches("txtTimeHeart \\[\"29:4[0-9]\"\\]", before);
            Run("wait 2");
            // Two seconds on, the screen differs, so the timer is counting.
            Assert.NotEqual(before, Shown());
        }

        [Fact]
        public void M15_TheProfileShowsThePlayersLive2DModel_ATapSwitchesItsAnimation()
        {
            ReturningPlayerOnMap();
            Run("click MapMainWindow.OnClick_Menu", "wait 1", "click MapMenuWindow.OnClick_Profile", "wait 1");
            // The player's model is cloned with an Animator and a CubismModel.
            Assert.Contains("MAN(Clone) [Animator, CubismModel]", Shown());
            Assert.Equal(Live2DCharaManager.Ani_Player_Idle, Live2DCharaManager.Instance.PlayingAniName);
            Run("click MapProfileWindow.OnClick_Chara");
            // A tap switches to one of click1 to click9.
            Assert.Matches("^click[1-9]$", Live2DCharaManager.Instance.PlayingAniName);
            // The model sits on the Live2D layer.
            Assert.Equal(LayerMask.NameToLayer("Live2D"), Object.FindObjectOfType<Live2D.Cubism.Core.CubismModel>().gameObject.layer);
        }

        [Fact]
        public void M16_LeavingForThePuzzleTearsTheMapDown()
        {
            NewPlayerOnMap();
            IntoTheFirstStage();
            LoseAndGoBack();
            Assert.True(DataManager.Instance.PuzzleToMapData.IsBackFromPuzzle);
            Assert.True(Until(() => Window<PuzzleTutorialWindow>() != null, 300));
            Run("click MapMainWindow.OnClick_Puzzle", "wait 1", "click MapStageWindiow.OnClick_GO");
            Assert.True(Until(() => PuzzleUIManager.Instance != null, 600));
            // In the puzzle scene, the MapManager and the Map's UI manager are gone and the back
            // flag is reset. EffectManager is still there.
            Assert.Null(Object.FindObjectOfType<MapManager>());
            Assert.False(DataManager.Instance.PuzzleToMapData.IsBackFromPuzzle);
            Assert.True(MapUIManager.Instance == null);
            Assert.NotNull(EffectManager.Instance);
        }

        [Fact]
        public void StoryRewardTexts_CountEachRewardButAFoundThing_TheNewCatFollows_ThenTheCallerGoesOn()
        {
            ReturningPlayerOnMap();
            MapManager map = Object.FindObjectOfType<MapManager>();
            int called = 0;
            map.GetStoryReward(new List<StoryFinishData>(), () => called++);
            // An empty list calls back at once, during the call itself.
            Assert.Equal(1, called);
            // The coin entry (kind 120) shows with its 30, and kind 240 shows by name alone. The
            // character entry follows in its own popup.
            map.GetStoryReward(new List<StoryFinishData>
            {
                new StoryFinishData { is_character = true, title = "なかま", comment = "クロがやってきた", reward_list = new List<ObjData> { new ObjData { obj_kind = 200, obj_id = 2, obj_value = 1 } } },
                new StoryFinishData
                {
                    title = "ごほうび", comment = "よくできました",
                    reward_list = new List<ObjData> { new ObjData { obj_kind = 120, obj_id = 2, obj_value = 30 }, new ObjData { obj_kind = 240, obj_id = 5, obj_value = 1 } },
                },
            }, () => called++);
            Run("wait 1");
            Assert.Contains("txtComent [\"よくできました / コイン × 30 / 古い鍵\"]", Shown());
            Run("click TextAndSomePictsWindow.OnClick_OK", "wait 1");
            Assert.Contains("クロがやってきた", Shown());
            // The callback has still not run while the character popup is open.
            Assert.Equal(1, called);
            Run("click TextAndPictWindow.OnClick_OK", "wait 1");
            // It runs once, on that popup's OK.
            Assert.Equal(2, called);
        }

        [Fact]
        public void ReviewPrompt_AfterAWonStageFromTheSetOneOnEveryGap_NeverOnceAnswered()
        {
            ReturningPlayerOnMap();
            MapManager map = Object.FindObjectOfType<MapManager>();
            PuzzleToMapData ptm = DataManager.Instance.PuzzleToMapData;
            // Flags set by hand, as if just back from a won stage.
            ptm.IsBackFromPuzzle = true;
            ptm.IsWin = true;
            // Wins at stages 2, 4 and 5 bring no prompt.
            foreach (int stage in new[] { 2, 4, 5 })
            {
                ptm.LastStageID = stage;
                map.ReviewRequest();
                Assert.Null(Window<TextWindow>());
            }
            ptm.IsWin = false;
            ptm.LastStageID = 3;
            map.ReviewRequest();
            // A lost stage 3 brings no prompt either.
            Assert.Null(Window<TextWindow>());

            ptm.IsWin = true;
            ptm.LastStageID = 6;
            map.ReviewRequest();
            // A won stage 6 prompts.
            Assert.Contains("ねこ島日記をお楽しみ", Shown());
            Run("click TextWindow.OnClick_OK", "wait 1", "click MapCerberusWindow.OnCancel", "wait 1");
            // Cancel records DENY.
            Assert.Equal(REVIEW_TYPE.DENY, LocalData.ReviewStatus);
            ptm.LastStageID = 9;
            map.ReviewRequest();
            // Once the prompt is answered, a later win (stage 9) brings no prompt.
            Assert.Null(Window<TextWindow>());
        }

        /// <summary>The new player's first task (the tutorial task), started from the task window.</summary>
        void StartFirstTask()
        {
            NewPlayerOnMap();
            Run("click MapMainWindow.OnClick_Task", "wait 1", "click MainTaskListItem.OnClick_Item");
            // The first item in the task list starts its story.
            Assert.True(Until(() => MapUIManager.Instance.ADV.isPlay, 300));
        }

        [Fact]
        public void M9_AStartedTaskPlaysItsStoryWithTheMapHidden()
        {
            StartFirstTask();
            Assert.True(Until(() => Shown().Contains("MessageText [\"小川沿いに花を植えよう。\"]"), 300));
            // While the story plays, the main window is inactive, the task window is closed and no
            // characters exist.
            Assert.False(Window<MapMainWindow>().gameObject.activeSelf);
            Assert.Null(Window<MapTaskWindow>());
            Assert.Empty(Object.FindObjectsOfType<Character>());
        }

        [Fact]
        public void M11_TheStoryEndTellsTheServer_TheRewardPopupLeadsToTheTaskWindow_TheRewardIsAPresent()
        {
            StartFirstTask();
            Assert.True(Until(() => Window<TextAndSomePictsWindow>() != null, 900));
            Assert.Contains("txtComent [\"ストーリーを読んだごほうび / コイン × 10\"]", Shown());
            // The reward popup comes after the story, with the main window active again.
            Assert.True(Window<MapMainWindow>().gameObject.activeSelf);
            Run("click TextAndSomePictsWindow.OnClick_OK", "wait 1");
            // OK on the reward leads to the task window, which lists the next task.
            Assert.NotNull(Window<MapTaskWindow>());
            string shown = Shown();
            Assert.Contains("m_TaskName [\"小川沿いに木を植える\"]", shown);
            // The reward waits among the presents (two at the start): received there, it reaches the HUD.
            Assert.Contains("numCoin [\"1,000\"]", shown);
            // The present count is 3: the two starting presents plus this reward.
            Assert.Contains("PresentNumber\n          Text [\"3\"]", shown);
            Run("click MapTaskWindow.OnClick_Close", "wait 1", "click MapMainWindow.OnClick_Present", "wait 1", "click MapPresentWindow.OnClick_ReceiveAll", "wait 2");
            // 1,000 + 10 from the story reward, with the remaining 100 from the starting presents,
            // makes 1110.
            Assert.Equal(1110, DataManager.Instance.GetData<UserInfo>().coin);
        }
    }
}
