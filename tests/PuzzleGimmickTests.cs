using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PuzzleGimmickTests : PuzzlePlay
    {
        [Fact]
        public void GimmicksNextToAMatchOrUnderItTakeTheirHits()
        {
            Enter(Stage(20, Board(7, 7, (0, 1, "Rock_HP2"), (1, 1, "Apple_MC3"), (1, 0, "1+Chart_HP1"), (0, 0, "1+Small_Rock"),
                (3, 0, "Parterre"), (5, 0, "Grid_KeyHole+Key_1")),
                new TargetData(DeleteTarget.Chart, 1), new TargetData(DeleteTarget.Key, 1), new TargetData(DeleteTarget.Normal_Color03, 50)));
            // The key on its hole is collected as soon as a move is awaited.
            Run("screen");
            Assert.Contains("missions Chart 1 left, Key 0 left, Normal_Color03 50 left", ScreenFrom("PuzzlePanel:"));

            Swipe(2, 1, 0, -1);
            Run("screen");
            // The rock next to the match loses a hit point, the apple next to it goes and gives its moves, the chart
            // and the small rock over matched pieces go with them, the parterre next to it loses a hit point.
            Assert.Contains("HUD: moves 22 ", ScreenFrom("PuzzlePanel:"));
            Assert.Contains("missions Chart 0 left, Key 0 left", ScreenFrom("PuzzlePanel:"));
            Assert.Equal("Ro1", Cell(0, 1));
            Assert.Equal("Pt2", Cell(3, 0));
            Assert.DoesNotContain("/s", ScreenFrom("PuzzlePanel:").Split("HUD:")[0]);
            Assert.DoesNotContain("Ap3", ScreenFrom("PuzzlePanel:").Split("HUD:")[0]);
        }

        [Fact]
        public void AStatueIsFoundWhenItsGroundIsClearedAndAKeyIsCollectedOnceItFallsOnAKeyHole()
        {
            Enter(Stage(20, Board(7, 7, (4, 1, "4+Statue2x1_Down+Statue_Ground_Hp1"), (4, 0, "5+Statue_Ground_Hp1"),
                (6, 1, "Key_1"), (6, 0, "2+Grid_KeyHole")),
                new TargetData(DeleteTarget.Statue, 1), new TargetData(DeleteTarget.Key, 1), new TargetData(DeleteTarget.Normal_Color03, 50)));
            Run("screen");
            Assert.Contains("Statue<4,1> - Statue2x1_Down on (4,1) (4,0), under the ground", ScreenFrom("PuzzlePanel:"));

            Run("click ScoopController.OnClick_UseScoop", Touch(6, 0), Release(6, 0), "wait 2");
            Run("click ScoopController.OnClick_UseScoop", Touch(4, 0), Release(4, 0), "wait 2", "screen");
            Assert.Contains("missions Statue 1 left, Key 0 left", ScreenFrom("PuzzlePanel:"));
            Assert.Contains("under the ground", ScreenFrom("PuzzlePanel:"));

            Run("click ScoopController.OnClick_UseScoop", Touch(4, 1), Release(4, 1), "wait 1");
            Until(() => Panel.IsCanInput);
            Run("screen");
            Assert.Contains("missions Statue 0 left, Key 0 left", ScreenFrom("PuzzlePanel:"));
        }
    }
}
