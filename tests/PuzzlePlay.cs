using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// A stage played from the stage test scene as a person would: its id typed in, Go, then swipes on the
    /// board's cells. A test may lay the board out itself, in the stage files' codes.
    /// </summary>
    public abstract class PuzzlePlay : Play
    {
        protected PuzzlePanel Panel
        {
            get { return UnityEngine.Object.FindObjectOfType<PuzzlePanel>(); }
        }

        protected PuzzleMainWindow Hud
        {
            get { return PuzzleUIManager.Instance.Main; }
        }

        /// <summary>The Puzzle scene is left as a person leaves it (its clean-up reads the game's kept data, which
        /// the engine's reset would take away first).</summary>
        public override void Dispose()
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Puzzle") Run("scene StageTest");
            base.Dispose();
        }

        /// <summary>Plays the stage of that id up to the first wait for a move.</summary>
        protected void Enter(int stageId)
        {
            Run("scene StageTest", "frames 1", "type StageTestScene.inp " + stageId, "click StageTestScene.OnClick_Go", "wait 7");
        }

        /// <summary>Plays a layout of the test's own under its stage id (the stage file of that id is loaded, then
        /// replaced before the Puzzle scene reads it).</summary>
        protected void Enter(PuzzleStageData layout)
        {
            Run("scene StageTest", "frames 1", "type StageTestScene.inp " + layout.StageID, "click StageTestScene.OnClick_Go");
            StageTestScene.SelectStage = layout;
            Run("wait 7");
        }

        /// <summary>A layout as a stage file writes it: rows from the top, cells split by spaces, codes joined by
        /// '+'; a digit is a colour (1 purple, 2 yellow, 3 pink, 4 green, 5 blue, 6 red), "-" lists nothing.</summary>
        protected static PuzzleStageData Stage(int moves, string[] rows, params TargetData[] targets)
        {
            return Stage(2001, moves, false, rows, targets);
        }

        protected static PuzzleStageData Stage(int id, int limit, bool isTime, string[] rows, params TargetData[] targets)
        {
            string[] colours = { "Color_Purple", "Color_Yellow", "Color_Pink", "Color_Green", "Color_Blue", "Color_Red" };
            var deploy = new Dictionary<Vector2, List<PieceDataType>>(new DictionaryIntComparers());
            var walls = new Dictionary<Vector2, List<Wall.Dir>>(new DictionaryIntComparers());
            for (int r = 0; r < rows.Length; r++)
            {
                string[] cells = rows[r].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                for (int x = 0; x < cells.Length; x++)
                {
                    Vector2 index = new Vector2(x, rows.Length - 1 - r);
                    foreach (string code in cells[x].Split('+').Where(c => c != "-"))
                    {
                        if (code.StartsWith("Wall_")) Add(walls, index, Enum.Parse<Wall.Dir>(code.Substring(5)));
                        else Add(deploy, index, Enum.Parse<PieceDataType>(char.IsDigit(code[0]) ? colours[code[0] - '1'] : code));
                    }
                }
            }
            int cols = rows[0].Split(' ', StringSplitOptions.RemoveEmptyEntries).Length;
            return new PuzzleStageData(id, cols, rows.Length, new ClearMission(limit, isTime, targets), deploy, walls);
        }

        static void Add<T>(Dictionary<Vector2, List<T>> cells, Vector2 index, T code)
        {
            if (!cells.ContainsKey(index)) cells[index] = new List<T>();
            cells[index].Add(code);
        }

        /// <summary>A board of the five random colours with no match and one move (purple (2,1) down), as wide and
        /// high as asked, under a row of born points; the given cells hold other codes.</summary>
        protected static string[] Board(int cols, int rows, params (int x, int y, string code)[] cells)
        {
            string[] board = new string[rows + 1];
            board[0] = string.Join(" ", Enumerable.Repeat("-", cols));
            for (int y = 0; y < rows; y++)
            {
                board[rows - y] = string.Join(" ", Enumerable.Range(0, cols).Select(x =>
                    cells.Where(c => c.x == x && c.y == y).Select(c => c.code).FirstOrDefault()
                    ?? ((x == 1 && y == 0) || (x == 2 && y == 1) ? "1" : ((x + 2 * y) % 5 + 1).ToString())));
            }
            return board;
        }

        /// <summary>The cells whose pieces the action deleted, seen once the board has fallen again (before any match
        /// the fall makes is deleted).</summary>
        protected HashSet<Vector2> Deleted(Action action)
        {
            HashSet<Vector2> deleted = new HashSet<Vector2>();
            foreach (BasePiece2 piece in Panel.Pool.Pieces)
            {
                Vector2 index = piece.Index;
                piece.EventOnDelete += () => deleted.Add(index);
            }
            action();
            Until(() => Panel.NowState == PuzzlePanel.State.PieceMatching);
            return deleted;
        }

        protected static HashSet<Vector2> Cells(params (int x, int y)[] cells)
        {
            return new HashSet<Vector2>(cells.Select(c => new Vector2(c.x, c.y)));
        }

        /// <summary>Runs frames until the condition holds (at most ten seconds of play).</summary>
        protected void Until(Func<bool> condition)
        {
            for (int frame = 0; frame < 300 && !condition(); frame++) Run("frames 1");
        }

        /// <summary>A swipe from a cell to its neighbour, typed at the cells' screen points.</summary>
        protected void Swipe(int x, int y, int dx, int dy, float waitAfter = 3f)
        {
            Vector3 from = ScreenPoint(x, y), to = ScreenPoint(x + dx, y + dy);
            Run(string.Format("touch {0} {1}", from.x, from.y), string.Format("drag {0} {1}", to.x, to.y),
                string.Format("release {0} {1}", to.x, to.y), "wait " + waitAfter);
        }

        protected string Touch(int x, int y)
        {
            Vector3 p = ScreenPoint(x, y);
            return string.Format("touch {0} {1}", p.x, p.y);
        }

        protected string Release(int x, int y)
        {
            Vector3 p = ScreenPoint(x, y);
            return string.Format("release {0} {1}", p.x, p.y);
        }

        protected Vector3 ScreenPoint(int x, int y)
        {
            return Camera.main.WorldToScreenPoint(Panel.transform.TransformPoint(PuzzlePanel.IndexToLocalPos(new Vector2(x, y))));
        }

        protected BasePiece2 PieceAt(int x, int y)
        {
            return Panel.Pool.GetPiece(new Vector2(x, y));
        }

        /// <summary>What the last screen printed for a cell of the board.</summary>
        protected string Cell(int x, int y)
        {
            string board = ScreenFrom("PuzzlePanel:");
            string row = board.Split('\n').First(l => l.TrimStart().StartsWith(y + " ") && !l.Contains("Y\\X"));
            return row.Split(' ', StringSplitOptions.RemoveEmptyEntries)[2 + x];
        }

        protected int Count(PieceType type)
        {
            return Panel.Pool.Grids_Array.Count(g => g.GetPiece() != null && g.GetPiece().PieceType == type);
        }

        /// <summary>What the last screen printed from its first line holding the text on.</summary>
        protected string ScreenFrom(string text)
        {
            string all = Screen.ToString();
            return all.Substring(all.LastIndexOf(text, StringComparison.Ordinal));
        }
    }
}
