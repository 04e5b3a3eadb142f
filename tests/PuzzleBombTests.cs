/*
 * Checks which cells each bomb clears, on boards built with PuzzlePlay's Board and Stage helpers.
 * Each test enters a layout with the bombs near the centre, then sets off a blast with a shovel
 * tap or a swipe. The action runs inside Deleted, which records the cell of every piece whose
 * delete event fires until the board is matching again. That set is compared with the expected
 * cells, and both sides go through Sorted so that xUnit compares two sequences in the same order.
 * Expected turns a short code of rows, columns, squares and pluses into the cells of a 7x7 board.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PuzzleBombTests : PuzzlePlay
    {
        /// <summary>
        /// Each cell list gives the blast as space-separated "x,y" pairs around a bomb at (3,3),
        /// without the bomb's own cell.
        /// </summary>
        [Theory]
        [InlineData("CrossBomb", "1,3 2,3 4,3 5,3 3,1 3,2 3,4 3,5")]
        [InlineData("BorderBomb", "0,3 1,3 2,3 4,3 5,3 6,3")]
        [InlineData("StripeBomb", "3,0 3,1 3,2 3,4 3,5 3,6")]
        [InlineData("WrappingBomb", "2,2 3,2 4,2 2,3 4,3 2,4 3,4 4,4")]
        [InlineData("SmallCrossBomb", "2,3 4,3 3,2 3,4")]
        public void EachBombDeletedByTheShovelBlastsItsCells(string bomb, string cells)
        {
            Enter(Stage(20, Board(7, 7, (3, 3, bomb)), new TargetData(DeleteTarget.Normal_Color03, 50)));
            // The shovel is armed first, then the bomb's cell is touched and released at its
            // screen point.
            HashSet<Vector2> deleted = Deleted(() => Run("click ScoopController.OnClick_UseScoop", Touch(3, 3), Release(3, 3)));
            // Each "x,y" token is split on the comma, so "1,3" becomes the cell (1,3).
            HashSet<Vector2> expected = new HashSet<Vector2>(cells.Split(' ').Select(c => new Vector2(int.Parse(c.Split(',')[0]), int.Parse(c.Split(',')[1]))));
            // The shovel also deletes the bomb itself, so its cell joins the expected set.
            expected.Add(new Vector2(3, 3));
            Assert.Equal(Sorted(expected), Sorted(deleted));
        }

        /// <summary>Two bombs side by side swapped: the one swiped launches the pair's blast (cells: r = a row,
        /// c = a column, s = the square of that radius around the launching bomb, p = a plus of two cells around a
        /// cell, all = the board).</summary>
        [Theory]
        [InlineData("CrossBomb", "CrossBomb", "p3,3 p4,3")]
        [InlineData("BorderBomb", "StripeBomb", "r3 c4")]
        [InlineData("CrossBomb", "WrappingBomb", "r2 r3 r4 c3 c4 c5")]
        [InlineData("WrappingBomb", "WrappingBomb", "s2")]
        [InlineData("ColorBomb", "ColorBomb", "all")]
        public void TwoBombsSwappedBlastTogether(string swiped, string other, string cells)
        {
            Enter(Stage(20, Board(7, 7, (3, 3, swiped), (4, 3, other)), new TargetData(DeleteTarget.Normal_Color03, 50)));
            // The swiped bomb at (3,3) moves right onto (4,3), and no wait follows because Deleted
            // runs its own frames.
            HashSet<Vector2> deleted = Deleted(() => Swipe(3, 3, 1, 0, 0f));
            Assert.Equal(Sorted(Expected(cells)), Sorted(deleted));
            Assert.Equal(19, Hud.GetRemainingMoveCount());
        }

        [Fact]
        public void TwoColourBombsSwappedClearAWholeTallBoard()
        {
            // Both colour bombs sit on the bottom row of a board 7 wide and 12 high.
            Enter(Stage(20, Board(7, 12, (3, 0, "ColorBomb"), (4, 0, "ColorBomb")), new TargetData(DeleteTarget.Normal_Color03, 90)));
            // All 7 * 12 = 84 cells must be deleted.
            Assert.Equal(7 * 12, Deleted(() => Swipe(3, 0, 1, 0, 0f)).Count);
        }

        [Fact]
        public void AColourBombSwappedWithAPieceDeletesEveryPieceOfThatColour()
        {
            Enter(Stage(20, Board(7, 7, (3, 3, "ColorBomb")), new TargetData(DeleteTarget.Normal_Color03, 50)));
            PieceColor colour = PieceAt(4, 3).PieceData.Color;
            // The expected cells are read from the pool before the swipe, while each piece is
            // still at its starting cell.
            HashSet<Vector2> expected = new HashSet<Vector2>(Panel.Pool.Pieces.Where(p => p.PieceType == PieceType.Normal && p.PieceData.Color == colour).Select(p => p.Index));
            expected.Add(new Vector2(3, 3));
            Assert.Equal(Sorted(expected), Sorted(Deleted(() => Swipe(3, 3, 1, 0, 0f))));
        }

        /// <summary>
        /// The result starts with both bombs' cells, (3,3) and (4,3), and each token adds to it.
        /// "rN" adds row y = N and "cN" adds column x = N. "sN" adds the square within N of (4,3),
        /// so "s2" covers x 2..6 and y 1..5, 25 cells. "pX,Y" adds a plus with arms of two cells,
        /// so "p4,3" covers x = 4 for y 1..5 and y = 3 for x 2..6. "all" adds all 49 cells.
        /// </summary>
        static HashSet<Vector2> Expected(string cells)
        {
            HashSet<Vector2> all = new HashSet<Vector2>();
            for (int x = 0; x < 7; x++) for (int y = 0; y < 7; y++) all.Add(new Vector2(x, y));
            HashSet<Vector2> result = new HashSet<Vector2> { new Vector2(3, 3), new Vector2(4, 3) };
            foreach (string c in cells.Split(' '))
            {
                // For "all", n stays empty and is never indexed, because the c == "all" test comes
                // first in the filter.
                int[] n = c == "all" ? new int[0] : c.Substring(1).Split(',').Select(int.Parse).ToArray();
                result.UnionWith(all.Where(v => c == "all"
                    || (c[0] == 'r' && v.y == n[0]) || (c[0] == 'c' && v.x == n[0])
                    || (c[0] == 's' && Mathf.Abs(v.x - 4) <= n[0] && Mathf.Abs(v.y - 3) <= n[0])
                    || (c[0] == 'p' && ((v.x == n[0] && Mathf.Abs(v.y - n[1]) <= 2) || (v.y == n[1] && Mathf.Abs(v.x - n[0]) <= 2)))));
            }
            return result;
        }

        static IEnumerable<Vector2> Sorted(IEnumerable<Vector2> cells)
        {
            // The key x * 10 + y is unique while y stays below 10. For example (1,3) gets 13 and
            // (3,1) gets 31.
            return cells.OrderBy(v => v.x * 10 + v.y);
        }
    }
}
