using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>The puzzle reached from the Map's stage window with the game server stand-in, as a player plays it.</summary>
    public class PuzzleMapTests : PuzzlePlay
    {
        /// <summary>A new player through terms and sex select onto the Map, to the first tutorial step.</summary>
        void NewPlayerOnMap()
        {
            NewPlayer();
            // Waits until the Map's UI manager exists and shows the tutorial window, and fails if
            // that does not happen within the bound.
            Assert.True(Engine.RunUntil(() => MapUIManager.Instance != null && MapUIManager.Instance.GetWindow<PuzzleTutorialWindow>() != null, 1500));
        }

        /// <summary>A player past every tutorial, with that main stage open, back on the Map (the news closed).</summary>
        void VeteranOnMap(int stage)
        {
            NewPlayerOnMap();
            // StartAgain restarts with the player data edited. The tutorials list is emptied, the
            // main stage entry "1" is set to the given stage, and bonus_day is set to a day far
            // ahead.
            StartAgain(p =>
            {
                p["tutorials"] = new JsonArray();
                p["stages"] = new JsonObject { ["1"] = stage };
                p["bonus_day"] = "2999-01-01T00:00:00";
            });
            // Waits for the Map and then closes the news web view window that opens on it.
            Run("wait 20", "click WebViewWindow.OnClick_Close", "wait 1");
        }

        /// <summary>The stage window opened from the Map's puzzle button, then GO, up to the first wait for a move.</summary>
        void Go(params string[] beforeGo)
        {
            Run("click MapMainWindow.OnClick_Puzzle", "wait 1");
            // The given clicks, for example the booster choices, run in the stage window before
            // GO.
            Run(beforeGo);
            Run("click MapStageWindiow.OnClick_GO");
            // The board must become ready for input within the bound, or the test fails.
            Assert.True(Engine.RunUntil(() => Panel != null && Panel.IsCanInput, 600));
        }

        static UserInfo User
        {
            // Read again on every access, so each check sees the user data DataManager holds at
            // that moment.
            get { return DataManager.Instance.GetData<UserInfo>(); }
        }

        [Fact]
        public void TheStageWindowsGoStartsTheStageWithItsTutorialAndAWinComesBackToTheMapWithItsRewards()
        {
            NewPlayerOnMap();
            // Back on the tutorial pop-up says the tutorial is nearly done; the notice closes by itself.
            Run("back", "screen");
            Assert.Contains("title [\"休憩中\"]", ScreenFrom("TextWindow"));
            Run("wait 2.5");
            // After 2.5 seconds the notice has closed without any click.
            Assert.Null(MapUIManager.Instance.GetWindow<TextWindow>());
            Run("click MapMainWindow.OnClick_Puzzle", "wait 1", "screen");
            // The stage window previews the stage file's mission.
            Assert.Contains("normalMission(Clone) [MissionTargetItem]\n              text [\"10\"]", ScreenFrom("MapStageWindiow(Clone)"));
            Go();
            // After GO the player holds four hearts, and the selected stage is stage 1.
            Assert.Equal(4, User.heart);
            Assert.Equal(1, DataManager.Instance.MapToPuzzleData.SelectedStageID);
            Run("screen");
            Assert.Contains("Text [\"同じ色のピースを3つ以上 / そろえて消そう！\"]", ScreenFrom("PuzzleTutorialWindow"));
            // Two clicks page through the tutorial window, after which it closes.
            Run("click PuzzleTutorialWindow.OnClick", "click PuzzleTutorialWindow.OnClick", "wait 1");
            Assert.Null(PuzzleUIManager.Instance.GetWindow<PuzzleTutorialWindow>());

            // The test menu's Win button ends the stage as won.
            Run("click PuzzleMainWindow.OnClick_TestMenu TestMenu", "click PuzzleMainWindow.OnClick_Win Win");
            Assert.True(Engine.RunUntil(() => PuzzleUIManager.Instance.GetWindow<ResultRewardWindow>() != null, 900));
            Run("wait 1", "screen");
            string result = ScreenFrom("ResultBGWindow(Clone)");
            // The result window shows one heart and one star given, and the finish data points at
            // stage 2 as the next stage.
            Assert.Contains("m_PresentHeartNum [\"1\"]", result);
            Assert.Contains("m_PresentStarNum [\"1\"]", result);
            Assert.True(DataManager.Instance.PuzzleToMapData.IsWin);
            Assert.Equal(2, DataManager.Instance.PuzzleToMapData.FinishData.next_stage.stage_id);

            // Next on the reward window leads to the bonds window, and its Next returns to the Map
            // with main stage 2 open.
            Run("click ResultRewardWindow.OnClick_Next", "wait 3", "screen");
            Assert.Contains("m_SystemMessage [\"少し仲良くなった\"]", ScreenFrom("ResultBondsWindow(Clone)"));
            Run("click ResultBondsWindow.OnClick_Next");
            Assert.True(Engine.RunUntil(() => MapUIManager.Instance != null && MapUIManager.Instance.GetWindow<MapMainWindow>() != null, 300));
            Assert.Equal(2, DataManager.Instance.MainStageData.stage_id);
        }

        [Fact]
        public void ALostStageOffersAPaidContinueThenGivingUpReopensItsStageWindow()
        {
            NewPlayerOnMap();
            Go();
            Run("click PuzzleTutorialWindow.OnClick", "click PuzzleTutorialWindow.OnClick", "wait 1");
            // The test menu's Lost button fails the stage. The failed window offers a continue for
            // 100 coins that adds 5 moves, and shows the score 0 of the mission's 10.
            Run("click PuzzleMainWindow.OnClick_TestMenu TestMenu", "click PuzzleMainWindow.OnClick_Lost Lost", "wait 3", "screen");
            string failed = ScreenFrom("PuzzleFailedWindow(Clone)");
            Assert.Contains("coin [\"100\"]", failed);
            Assert.Contains("txtTitle [\"手数切れ！\"]", failed);
            Assert.Contains("addValue [\"+5\"]", failed);
            Assert.Contains("Score [\"0/10\"]", failed);

            int coins = User.coin;
            // Taking the continue spends 100 coins, counts one continue, and resumes play with 5
            // moves.
            Run("click PuzzleFailedWindow.OnClick_Continue", "wait 4", "screen");
            Assert.Equal(coins - 100, User.coin);
            Assert.Equal(1, DataManager.Instance.PuzzleToMapData.ContinueCount);
            Assert.Contains("HUD: moves 5 ", ScreenFrom("PuzzlePanel:"));

            // Losing again and closing the failed window reopens the stage window on top of the
            // puzzle, with the stage not won.
            Run("click PuzzleMainWindow.OnClick_TestMenu TestMenu", "click PuzzleMainWindow.OnClick_Lost Lost", "wait 3", "click PuzzleFailedWindow.OnClick_Close", "wait 2");
            Assert.NotNull(PuzzleUIManager.Instance.GetWindow<MapStageWindiow>());
            Assert.False(DataManager.Instance.PuzzleToMapData.IsWin);
            Run("click MapStageWindiow.OnClick_Close");
            Assert.True(Engine.RunUntil(() => MapUIManager.Instance != null && MapUIManager.Instance.GetWindow<MapMainWindow>() != null, 300));
        }

        [Fact]
        public void TheChosenBoostersGoOnTheBoardAndThePauseWindowRestartsOrLeavesToTheMap()
        {
            VeteranOnMap(9);
            // Three boosters are picked in the stage window before GO. The board then holds one
            // colour bomb and one green cross bomb, and the skill gauge is full.
            Go("click MapStageWindiow.OnClick_SelectItemColorBomb", "click MapStageWindiow.OnClick_SelectItemHammer", "click MapStageWindiow.OnClick_SelectItemAreaBomb");
            Assert.Equal(1, Count(PieceType.Bomb_Color));
            Assert.Equal(1, Panel.Pool.Pieces.Count(p => p.PieceType == PieceType.Bomb_Cross && p.PieceData.Color == PieceColor.Color04));
            Assert.True(Hud.IsSkillGaugeMax());
            // Each of the three matching player items reads obj_value 1 in DataManager after the
            // stage starts.
            Assert.Equal(new[] { 1, 1, 1 }, new[] { Item.SkillGaugeMax, Item.ColorBombDeploy, Item.LineBombDeploy }
                .Select(i => DataManager.Instance.GetDataFromList<PlayerItem>(pi => pi.ItemType == i).obj_value));

            Run("click PuzzleMainWindow.OnClick_Pause", "wait 0.5", "screen");
            Assert.Contains("PuzzlePauseWindow(Clone)", ScreenFrom("== scene"));
            // The colour bomb swiped under the pause window stays; after Continue the same swipe plays.
            Vector2 bomb = Panel.Pool.Pieces.First(p => p.PieceType == PieceType.Bomb_Color).Index;
            // The swipe goes down unless the bomb is on the bottom row, in which case it goes up.
            Swipe((int)bomb.x, (int)bomb.y, 0, bomb.y > 0 ? -1 : 1);
            // While the pause window is open the swipe does nothing, so the 25 moves remain.
            Assert.Equal(25, Hud.GetRemainingMoveCount());
            Run("click PuzzlePauseWindow.OnClick_Continue", "wait 1");
            Assert.Null(PuzzleUIManager.Instance.GetWindow<PuzzlePauseWindow>());
            Swipe((int)bomb.x, (int)bomb.y, 0, bomb.y > 0 ? -1 : 1);
            // After Continue the same swipe plays and spends one move.
            Assert.Equal(24, Hud.GetRemainingMoveCount());
            // Back pauses, and back again closes the pause window.
            Until(() => Panel.IsCanInput);
            Run("back", "wait 0.5");
            Assert.NotNull(PuzzleUIManager.Instance.GetWindow<PuzzlePauseWindow>());
            Run("back", "wait 0.5");
            Assert.Null(PuzzleUIManager.Instance.GetWindow<PuzzlePauseWindow>());
            Run("back", "wait 0.5");
            Assert.NotNull(PuzzleUIManager.Instance.GetWindow<PuzzlePauseWindow>());

            // Restart passes through the MTPResourceRelease scene and returns to the same stage
            // with its 25 moves.
            Run("click PuzzlePauseWindow.OnClick_Restart");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MTPResourceRelease", 120));
            Assert.True(Engine.RunUntil(() => Panel != null && Panel.IsCanInput, 900));
            Assert.Equal(25, Hud.GetRemainingMoveCount());
            // The pause window's Map button leaves the puzzle for the Map's main window.
            Run("click PuzzleMainWindow.OnClick_Pause", "wait 0.5", "click PuzzlePauseWindow.OnClick_Map");
            Assert.True(Engine.RunUntil(() => MapUIManager.Instance != null && MapUIManager.Instance.GetWindow<MapMainWindow>() != null, 300));
        }

        [Fact]
        public void TheShovelSpendsTheServersShovelsAndWithNoneLeftOffersToBuyThemItsTutorialShowsOnce()
        {
            VeteranOnMap(10);
            Go();
            Run("screen");
            // Stage 10 opens with the shovel tutorial, and the item button shows one shovel.
            Assert.Contains("Text [\"スコップでピースを掘り出そう！\"]", ScreenFrom("PuzzleTutorialWindow"));
            Assert.Contains("itemCount [\"1\"]", ScreenFrom("btnItem"));

            // A single shovel tap deletes only the tapped cell (3,4).
            Assert.Equal(Cells((3, 4)), Deleted(() => Run("click ScoopController.OnClick_UseScoop", "wait 1", Touch(3, 4), Release(3, 4))));
            Run("wait 2", "screen");
            Assert.Null(PuzzleUIManager.Instance.GetWindow<PuzzleTutorialWindow>());
            Assert.Contains("itemCount [\"0\"]", ScreenFrom("btnItem"));
            // The shovel count is now 0 both on the button and in the player data DataManager
            // holds.
            Assert.Equal(0, DataManager.Instance.GetDataFromList<PlayerItem>(pi => pi.ItemType == Item.Shovel).obj_value);
            // With no shovel left, the shovel button opens the purchase window.
            Run("click ScoopController.OnClick_UseScoop", "wait 1");
            Assert.NotNull(PuzzleUIManager.Instance.GetWindow<ItemPurchaseWindow>());
            // A swipe under the purchase window moves no piece; once it is closed, the same swipe does.
            Swipe(5, 4, 0, 1, 0f);
            Assert.Equal(PuzzlePanel.State.WaitingInput, Panel.NowState);
            Run("click ItemPurchaseWindow.OnClick_Close", "wait 1");
            Swipe(5, 4, 0, 1, 0f);
            Assert.Equal(PuzzlePanel.State.PieceExchange, Panel.NowState);

            // Played again, the stage's tutorial, once seen, stays away.
            Until(() => Panel.IsCanInput);
            // Restarting from the pause window replays the stage, and its tutorial, already seen,
            // does not open again.
            Run("click PuzzleMainWindow.OnClick_Pause", "wait 0.5", "click PuzzlePauseWindow.OnClick_Restart");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MTPResourceRelease", 120));
            Assert.True(Engine.RunUntil(() => Panel != null && Panel.IsCanInput, 900));
            Run("wait 1");
            Assert.Null(PuzzleUIManager.Instance.GetWindow<PuzzleTutorialWindow>());
        }

        [Fact]
        public void AfterAStageTestBackGoesToTheTitleAndTheNextLogInReachesTheMap()
        {
            StartServer();
            Enter(2);
            Run("click PuzzleMainWindow.OnClick_TestMenu TestMenu", "click PuzzleMainWindow.OnClick_Win Win");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "StageTest", 1800));
            Run("frames 2", "click StageTestScene.OnClick_Back");
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Title", 120));
            // The title reached from the stage test is set to the debug server, and the new-player
            // buttons from there lead to the Map.
            Assert.Equal(ServerType.DebugServer, DataManager.Instance.ServerType);
            Run(NewPlayerButtons);
            Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Map", 1500));
        }
    }
}
