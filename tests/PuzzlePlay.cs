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
            Run("scene StageTest");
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

        /// <summary>A swipe from a cell to its neighbour, typed at the cells' screen points.</summary>
        protected void Swipe(int x, int y, int dx, int dy, float waitAfter = 3f)
        {
            Vector3 from = ScreenPoint(x, y), to = ScreenPoint(x + dx, y + dy);
            Run(string.Format("touch {0} {1}", from.x, from.y), string.Format("drag {0} {1}", to.x, to.y),
                string.Format("release {0} {1}", to.x, to.y), "wait " + waitAfter);
        }

        protected Vector3 ScreenPoint(int x, int y)
        {
            return Camera.main.WorldToScreenPoint(Panel.transform.TransformPoint(PuzzlePanel.IndexToLocalPos(new Vector2(x, y))));
        }

        protected BasePiece2 PieceAt(int x, int y)
        {
            return Panel.Pool.GetPiece(new Vector2(x, y));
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
