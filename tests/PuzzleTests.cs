/*
 * Plays stages from the stage test scene and checks what the board, the HUD and the printed screen
 * show. The tests cover a stage file's board, the hint and refused swaps, match shapes and the
 * bombs they make, touching lines, falls through warps and spaces, the no-move shuffle, losing on
 * moves or time, the win's coin bonus, the skill gauge, the shovel, the combo sound and the test
 * menu. Most tests build their layout with Stage or Board and enter it with Enter. They then drive
 * input with Swipe or shovel taps, and read the result from the screen dump, Hud, or the panel's
 * piece pool.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PuzzleTests : PuzzlePlay
    {
        [Fact]
        public void TheStageTestSceneRefusesAnUnknownIdThenPlaysAStageFileWithItsBoardAndHud()
        {
            // No stage file exists for id 99, so the scene prints its error and stays in place.
            Run("scene StageTest", "frames 1", "type StageTestScene.inp 99", "click StageTestScene.OnClick_Go", "screen");
            Assert.Contains("\"id : 99 , not exist !! ...\"", Screen.ToString());

            // For stage 8 the start window is showing after 3.6 seconds. After 3.4 seconds more, 7
            // in total as in Enter, the panel is waiting for a move.
            Run("type StageTestScene.inp 8", "click StageTestScene.OnClick_Go", "wait 3.6", "screen");
            Assert.Contains("PuzzleStartWindow", ScreenFrom("== scene Puzzle"));
            Run("wait 3.4", "screen");
            string screen = ScreenFrom("PuzzlePanel:");
            Assert.StartsWith("PuzzlePanel: state WaitingInput, waiting for a move", screen);
            // These are the cell and wall codes the screen prints for stage 8's file.
            Assert.Contains("@wBo", screen);
            Assert.Contains("@wBi", screen);
            Assert.Contains("Ro2@c", screen);
            Assert.Contains("walls: (3,3) Up; (3,6) Right; (6,0) Left", screen);
            Assert.Contains("HUD: moves 20 | score 0 | missions Normal_Color04 15 left", screen);
            Assert.Equal(8, Panel.Pool.GetGridsByType(GridType.BornPoint).Length + Panel.Pool.GetGridsByType(GridType.Warp).Length - 1);
        }

        [Fact]
        public void TheHintShowsAMoveThenASwapWithoutMatchGoesBackOneAcrossAWallIsRefusedAndOneThatMatchesIsPlayed()
        {
            // The rows run from y = 5 at the top down to y = 0, so the "4+Wall_Up" cell is (3,2)
            // with a wall on its up side.
            Enter(Stage(20, new[] { "- - - - - -", "3 4 5 1 2 3", "2 3 4 5 1 2", "1 2 3 4+Wall_Up 5 1", "5 1 2 3 4 5", "1 1 2 1 3 4" },
                new TargetData(DeleteTarget.Normal_Color01, 10)));
            Run("wait 6", "screen");
            Assert.Contains("hint: (1,1) (0,0) (0,2)", ScreenFrom("PuzzlePanel:"));

            // Cell (5,4) holds 3 and (5,3) holds 2. Swapping them matches nothing, so both colours
            // return to their cells.
            Swipe(5, 4, 0, -1);
            Run("screen");
            Assert.Equal(PieceColor.Color03, PieceAt(5, 4).PieceData.Color);
            Assert.Equal(PieceColor.Color02, PieceAt(5, 3).PieceData.Color);
            Assert.Contains("sounds: PieceExchange, PieceExchangeFailure", ScreenFrom("PuzzlePanel:"));

            // The swap upward from (3,2) crosses its wall, so it is refused and spends no move.
            Swipe(3, 2, 0, 1);
            Assert.Equal(PieceColor.Color04, PieceAt(3, 2).PieceData.Color);
            Assert.Equal(20, Hud.GetRemainingMoveCount());

            // Moving the purple at (3,0) left to (2,0) makes the bottom row 1 1 1 2. That deletes
            // three purples, so at most 7 of the 10 remain.
            Swipe(3, 0, -1, 0);
            Run("screen");
            Assert.Contains("HUD: moves 19 | score ", ScreenFrom("PuzzlePanel:"));
            Assert.True(Hud.MissionView.MissionTargetItemList[0].CurrentValue <= 7);
            // The refused swap only bumps (one exchange sound), the played one swaps and deletes.
            Assert.Contains("sounds: PieceExchange, PieceExchange, PieceDelete", ScreenFrom("PuzzlePanel:"));
        }

        [Theory]
        [InlineData("1 2 3 4 5 1/5 2 1 3 4 5/1 1 2 4 3 4", 2, 1, PieceType.Normal)]
        [InlineData("1 2 3 4 5 1/5 1 1 3 4 5/1 1 2 1 3 4", 2, 1, PieceType.Bomb_Cross)]
        [InlineData("1 2 3 4 5 1/5 1 1 3 4 5/1 1 2 1 1 4", 2, 1, PieceType.Bomb_Color)]
        [InlineData("1 1 3 4 5 1/5 3 1 1 4 5/4 1 1 2 3 4", 1, 0, PieceType.Bomb_Wrapping)]
        public void AMatchOf3DeletesAndOf4Or5OrLMakesItsBomb(string bottomRows, int x, int y, PieceType made)
        {
            // Three fixed rows at y = 5..3 sit over the three given rows at y = 2..0. The swipe
            // goes down from y = 1 and up from y = 0.
            Enter(Stage(20, new[] { "- - - - - -", "3 4 5 2 2 3", "2 1 4 5 1 2" }.Concat(bottomRows.Split('/')).ToArray(),
                new TargetData(DeleteTarget.Normal_Color03, 50)));
            // For example, the second case swaps the 1 at (2,1) with the 2 at (2,0), which makes
            // four 1s on the bottom row and therefore a cross bomb. The last case moves the 1 at
            // (1,0) up to (1,1), which joins the row (1..3,1) with the column (1,1..3) and makes a
            // wrapping bomb.
            Swipe(x, y, 0, y == 1 ? -1 : 1, 0.5f);
            Assert.Equal(20 - 1, Hud.GetRemainingMoveCount());
            // In the plain match case the check is that no cross bomb appeared.
            Assert.Equal(made == PieceType.Normal ? 0 : 1, Count(made == PieceType.Normal ? PieceType.Bomb_Cross : made));
        }

        [Fact]
        public void TwoLinesOfOneColourThatTouchAreBothFound()
        {
            // Purple: a line of four up column 0 from (0,2), and one of three up column 1 whose top (1,2) touches it.
            Enter(Stage(20, Board(7, 7, (0, 0, "4"), (0, 2, "1"), (0, 3, "1"), (0, 4, "1"), (1, 1, "1"), (2, 1, "5")),
                new TargetData(DeleteTarget.Normal_Color03, 50)));
            // The finder runs on the board as entered, with no move made. (0,5) and (1,2) come
            // from the Board pattern, because (x + 2y) % 5 + 1 gives 1 at both cells.
            var deleted = new MatchingFinder(Panel.Pool).GetAllMatching().SelectMany(m => m.GetDeletePieces()).Select(p => p.Index).ToList();
            // (0,5) is the top of the line of four and (1,0) is the bottom of the line of three,
            // so both lines are found.
            Assert.Contains(new Vector2(0, 5), deleted);
            Assert.Contains(new Vector2(1, 0), deleted);
        }

        [Fact]
        public void PiecesFallThroughTheWarpAndTheSpaceAndTheBornPointsRefill()
        {
            // The warp's entrance is at (0,1) and its exit at (3,5). The space-through cell is
            // (2,3).
            Enter(Stage(20, new[] { "Grid_BornPoint Grid_BornPoint Grid_BornPoint Warp_Blue_Out", "1 6 3 4", "2 3 Grid_SpaceThrough 1",
                "3 4 5 2", "Warp_Blue_In 3 1 3", "4 1 2 5" }, new TargetData(DeleteTarget.Normal_Color03, 50)));
            BasePiece2 overWarp = PieceAt(0, 2), overHole = PieceAt(3, 3), overSpace = PieceAt(2, 4);

            // The column under the warp's exit takes the piece over its entrance; that column refills from its born point.
            Assert.Equal(Cells((3, 2)), Deleted(() => Run("click ScoopController.OnClick_UseScoop", Touch(3, 2), Release(3, 2))));
            Assert.Same(overWarp, PieceAt(3, 4));
            Assert.Same(overHole, PieceAt(3, 2));
            Assert.NotNull(PieceAt(0, 4));

            // A piece falls through the space into the cell under it.
            Run("wait 2");
            // Deleting (2,2) lets the piece from (2,4) fall through the empty (2,3) into (2,2),
            // and the born point refills (2,4).
            Assert.Equal(Cells((2, 2)), Deleted(() => Run("click ScoopController.OnClick_UseScoop", Touch(2, 2), Release(2, 2))));
            Assert.Same(overSpace, PieceAt(2, 2));
            Assert.Null(PieceAt(2, 3));
            Assert.NotNull(PieceAt(2, 4));
        }

        [Fact]
        public void ABoardWithoutMoveIsShuffledIntoOneWithAMove()
        {
            // Changing (1,0) and (2,1) removes the purple pair that is Board's only move, so the
            // board starts with no move.
            PuzzleStageData layout = Stage(20, Board(7, 12, (1, 0, "2"), (2, 1, "5")), new TargetData(DeleteTarget.Normal_Color03, 50));
            Run("scene StageTest", "frames 1", "type StageTestScene.inp 2001", "click StageTestScene.OnClick_Go");
            StageTestScene.SelectStage = layout;
            // Enter is written out by hand so the wait can be 6.5 seconds, which checks the board
            // while it still has no move.
            Run("wait 6.5", "screen");
            Assert.Null(new HitFinder(Panel.Pool).FindHit());
            // Records eight cells of rows 11 and 10 so they can be compared after the shuffle.
            string topRows = Cell(0, 11) + Cell(1, 11) + Cell(2, 11) + Cell(3, 11) + Cell(0, 10) + Cell(1, 10) + Cell(2, 10) + Cell(3, 10);
            // No move is taken while the board is shuffled.
            WaitingInputState shuffling = Panel.GetNowState<WaitingInputState>();
            bool opened = false;
            // opened is combined with |=, so it stays true if input opened on any frame before the
            // state object changed.
            Until(() => (opened |= Panel.IsCanInput) || Panel.GetNowState<PuzzlePanelBaseState>() != shuffling);
            Assert.False(opened);
            Run("wait 2", "screen");
            Assert.Contains("sounds: Shuffle", Screen.ToString());
            Assert.StartsWith("PuzzlePanel: state WaitingInput, waiting for a move", ScreenFrom("PuzzlePanel:"));
            Assert.NotNull(new HitFinder(Panel.Pool).FindHit());
            // The whole board is shuffled, also past its tenth row.
            Assert.NotEqual(topRows, Cell(0, 11) + Cell(1, 11) + Cell(2, 11) + Cell(3, 11) + Cell(0, 10) + Cell(1, 10) + Cell(2, 10) + Cell(3, 10));
        }

        [Theory]
        [InlineData(false, "moves 1")]
        [InlineData(true, "time 4")]
        public void WhenTheMovesOrTheSecondsRunOutTheStageIsLostAndTheTestSceneComesBack(bool isTime, string before)
        {
            // The stage allows 1 move, or 10 seconds when isTime is set.
            Enter(Stage(2001, isTime ? 10 : 1, isTime, Board(7, 7), new TargetData(DeleteTarget.Normal_Color03, 50)));
            // Seconds count only once the start sequence is over.
            Run("wait 6", "screen");
            Assert.Contains("HUD: " + before + " ", ScreenFrom("PuzzlePanel:"));
            // The moves case spends its single move. The time case only waits for the clock to run
            // out.
            if (!isTime) Swipe(2, 1, 0, -1, 0f);
            // In stage test mode the failed window hands straight back to the stage test scene.
            Until(() => Panel == null);
            Run("wait 1.1", "screen");
            Assert.Contains("== scene StageTest", ScreenFrom("== scene"));
        }

        [Fact]
        public void TheLastMissionDoneTurnsTheMovesLeftIntoBombsThatFillTheCoinBagThenTheStageIsWon()
        {
            // Six moves and a mission of three purples. Swiping the 1 at (2,1) down makes the
            // bottom row 1 1 1 with one move spent, which leaves 5.
            Enter(Stage(6, Board(7, 7), new TargetData(DeleteTarget.Normal_Color01, 3)));
            Swipe(2, 1, 0, -1, 0f);
            string coins = null;
            // Each frame keeps the last text of the "Number" text mesh, the coin bag's count,
            // until the stage reaches PuzzleEnd.
            Until(() =>
            {
                TextMesh number = UnityEngine.Object.FindObjectsOfType<TextMesh>().FirstOrDefault(t => t.name == "Number");
                if (number != null) coins = number.text;
                return Panel.NowState == PuzzlePanel.State.PuzzleEnd;
            });
            Assert.Equal(5, PuzzleDataManager.Instance.MoveCountWhenWin);
            // The coin bag ends at the first reward coins plus one coin for each of the 5 moves
            // left.
            Assert.Equal((DataManager.Instance.MapToPuzzleData.GetFirstRewardCoin() + 5).ToString(), coins);
            Run("wait 2.5", "screen");
            Assert.Contains("SE_011", Screen.ToString());
            Run("wait 1.1", "screen");
            Assert.Contains("== scene StageTest", ScreenFrom("== scene"));
        }

        [Fact]
        public void TheGaugeFillsWithDeletedPiecesAndTheCatsSkillClearsTwoWholeColumnsOfATallBoard()
        {
            Enter(Stage(2001, 30, false, Board(7, 13), new TargetData(DeleteTarget.Normal_Color03, 50)));
            // Each swap plays a move found by HitFinder, from its piece toward HitMoveToIndex.
            // There are at most ten swaps, stopping early once the gauge is full.
            for (int swaps = 0; swaps < 10 && !Hud.IsSkillGaugeMax(); swaps++)
            {
                Until(() => Panel.IsCanInput);
                HitFinder.HitData hit = new HitFinder(Panel.Pool).FindHit();
                Swipe((int)hit.Hit.Index.x, (int)hit.Hit.Index.y, (int)(hit.HitMoveToIndex.x - hit.Hit.Index.x), (int)(hit.HitMoveToIndex.y - hit.Hit.Index.y));
            }
            Until(() => Panel.IsCanInput);
            Run("screen");
            Assert.Contains("skill gauge 20/20 (skill button on)", ScreenFrom("PuzzlePanel:"));

            Run("click SkillController.OnClick_UseSkill", "wait 0.5", "screen");
            Assert.Contains("SkillCutin_Cat_1(Clone)", ScreenFrom("PuzzlePanel:"));
            Assert.Contains("sounds: SkillCutin", ScreenFrom("PuzzlePanel:"));
            // Each column is cleared from the bottom to the top before anything falls.
            int emptied = 0;
            // Counts the columns with all 13 cells empty. Until stops at 300 frames, so the assert
            // shows whether two columns were reached.
            Until(() => (emptied = Enumerable.Range(0, 7).Count(x => Enumerable.Range(0, 13).All(y => PieceAt(x, y) == null))) == 2);
            Assert.Equal(2, emptied);
        }

        [Fact]
        public void TheShovelDeletesTheTappedPieceAndTwoTapsOffTheBoardPutItBack()
        {
            Enter(Stage(20, Board(7, 7), new TargetData(DeleteTarget.Normal_Color03, 50)));
            // Arming the shovel pauses the panel. Two taps at screen point (10,10), off the board,
            // disarm it without using an item.
            Run("click ScoopController.OnClick_UseScoop", "screen");
            Assert.StartsWith("PuzzlePanel: state Pause", ScreenFrom("PuzzlePanel:"));
            Run("touch 10 10", "release 10 10", "touch 10 10", "release 10 10", "wait 1", "screen");
            Assert.StartsWith("PuzzlePanel: state WaitingInput", ScreenFrom("PuzzlePanel:"));
            Assert.Empty(PuzzleDataManager.Instance.Statistics_Item);

            // The tap at (3,3) deletes only that cell and records one shovel in the item
            // statistics.
            Assert.Equal(Cells((3, 3)), Deleted(() => Run("click ScoopController.OnClick_UseScoop", Touch(3, 3), Release(3, 3))));
            Assert.Equal(new[] { (int)Item.Shovel }, PuzzleDataManager.Instance.Statistics_Item);
            Run("screen");
            Assert.Contains("sounds: UsePuzzleItem", Screen.ToString());
            Assert.Contains("itemCount [\"99\"]", ScreenFrom("== scene"));
        }

        [Fact]
        public void DeletionsWithinASecondRaiseTheComboSoundWhichStartsOverAfterAPause()
        {
            Enter(Stage(20, Board(7, 7, (3, 3, "BorderBomb")), new TargetData(DeleteTarget.Normal_Color03, 50)));
            // The border bomb's blast deletes several pieces within a second, so the combo sound
            // climbs from Comb1 to Comb3.
            Run("click ScoopController.OnClick_UseScoop", Touch(3, 3), Release(3, 3), "wait 1", "screen");
            Assert.Contains("sounds: UsePuzzleItem, PieceDelete, PieceDelete_Comb1, PieceDelete_Comb2, PieceDelete_Comb3", ScreenFrom("PuzzlePanel:"));
            Run("wait 3", "screen");
            // After three seconds without deletions, the next deletion plays no combo sound.
            Run("click ScoopController.OnClick_UseScoop", Touch(6, 6), Release(6, 6), "wait 1", "screen");
            Assert.Contains("sounds: PieceDelete, UsePuzzleItem", ScreenFrom("PuzzlePanel:"));
            Assert.DoesNotContain("Comb", ScreenFrom("PuzzlePanel:"));
        }

        [Fact]
        public void TheTestersMenuAddsMovesFillsTheGaugeSwapsFreelyAndSetsFiveMoves()
        {
            Enter(Stage(20, Board(7, 7), new TargetData(DeleteTarget.Normal_Color03, 50)));
            Run("click PuzzleMainWindow.OnClick_TestMenu TestMenu", "screen");
            Assert.Contains("TestMenu [\"Close Test Menu\"]", ScreenFrom("PuzzleMainWindow"));
            // Adding moves takes the count from 20 to 40.
            Run("click PuzzleMainWindow.OnClick_AddMoveCount AddMoveCount", "wait 0.2");
            Assert.Equal(40, Hud.GetRemainingMoveCount());
            Run("click PuzzleMainWindow.OnClick_TestMenu TestMenu", "click PuzzleMainWindow.OnClick_SkillGaugeMAX SkillGaugeMAX", "wait 1");
            Assert.True(Hud.IsSkillGaugeMax());
            Until(() => Panel.IsCanInput);
            Run("click PuzzleMainWindow.OnClick_TestMenu TestMenu", "click PuzzleMainWindow.OnClick_FreeReplace FreeReplace", "screen", "wait 0.2");
            Assert.Contains("FreeReplace [\"自由交換 On\"]", ScreenFrom("PuzzleMainWindow"));
            // A swap that matches nothing stays, and spends no move.
            Swipe(5, 5, 1, 0);
            Assert.Equal(PieceColor.Color02, PieceAt(5, 5).PieceData.Color);
            Assert.Equal(40, Hud.GetRemainingMoveCount());
            // MoveCount5 sets the count to 5 whatever it was.
            Run("click PuzzleMainWindow.OnClick_TestMenu TestMenu", "click PuzzleMainWindow.OnClick_MoveCount5 MoveCount5", "wait 0.2");
            Assert.Equal(5, Hud.GetRemainingMoveCount());
        }
    }
}
