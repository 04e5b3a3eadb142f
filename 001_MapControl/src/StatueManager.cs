/*
 * Creates every statue listed in a stage's deploy data and keeps a cell-to-statue map, so a ground
 * deletion reaches the statue covering that cell. After the initial pieces exist,
 * OnCreateInitPiecesOver sets each statue's hp. OnGroundDeletePiece lowers RemainingCount when a
 * statue becomes found, and each waiting-input event reveals at most one found statue.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatueManager
{
    public bool IsShowTest;
    public int RemainingCount { get; private set; }
    public bool IsHadStatue { get; private set; }

    private PuzzlePanel puzzlePanel;
    /// <summary>
    /// One entry per covered cell. When two statues claim the same cell, the first one keeps it.
    /// </summary>
    private Dictionary<Vector2, Statue> checkIndexs = new Dictionary<Vector2, Statue>();
    public void Init(PuzzleStageData stageData, PuzzlePanel puzzlePanel)
    {
        this.puzzlePanel = puzzlePanel;
        foreach (var item in stageData.DeployDatas)
        {
            foreach (var pdt in item.Value)
            {
                if (IsStatue(pdt))
                {
                    CreateStatue(item.Key, pdt);
                }
            }
        }
        EventManager.Instance.AddListener<OnEnterWaitingInputState>(OnEnterWaitingInputState);
    }

    /// <summary>
    /// Must follow creation of the initial pieces, because hp depends on which grids hold a second
    /// piece. Each statue appears here once per covered cell, and the hp guard in Statue turns the
    /// repeated calls into no-ops.
    /// </summary>
    public void OnCreateInitPiecesOver()
    {
        if (!IsHadStatue)
        {
            return;
        }
        foreach (var item in checkIndexs)
        {
            item.Value.CheckAllIndexAndSetHP(puzzlePanel);
        }
        PuzzleUIManager.Instance.Main.OnStatueFound(RemainingCount);

        if (PuzzleTester.Instance.IsShowStatueTest)
        {
            ShowTest();
        }
    }

    private void CreateStatue(Vector2 index, PieceDataType pdt)
    {
        // Set before the grid check, so a statue type whose anchor has no grid still marks the
        // stage as having statues.
        IsHadStatue = true;
        var grid = puzzlePanel.Pool.GetGrid(index);
        if (grid == null)
        {
            Debug.LogError(string.Format("StatueManager->CreateStatue('{0}') Error :  can't put statue in index'{1}' where is no any grid ...", pdt, index));
            return;
        }
        Vector3 pos = grid.transform.position;
        var statue = ResourcesLoader.Instance.GetGameObject(@"Pieces\Statue", puzzlePanel.transform, pos).GetComponent<Statue>();
        statue.Init(index, pdt);
        // Counts statues, not cells.
        RemainingCount++;
        foreach (var item in statue.CheckIndexs)
        {
            if (!checkIndexs.ContainsKey(item.Key))
            {
                checkIndexs[item.Key] = statue;
            }
            else
            {
                Debug.LogError(string.Format("StatueManager->CreateStatue('{0}') Error : index'{1}' had more then one Statue !!! ...", pdt, index));
            }
        }
    }

    public void OnGroundDeletePiece(Vector2 index)
    {
        if (!IsHadStatue)
        {
            return;
        }
        if (!checkIndexs.ContainsKey(index))
        {
            return;
        }
        var statue = checkIndexs[index];
        // Statues already found are skipped, so RemainingCount drops only on the deletion that
        // takes a statue's hp to zero.
        if (statue.IsFound)
        {
            return;
        }
        statue.OnDeletePiece(index, puzzlePanel);
        if (statue.IsFound)
        {
            RemainingCount--;
            PuzzleUIManager.Instance.Main.OnStatueFound(RemainingCount);
        }
    }

    public void ClearAll()
    {
        checkIndexs.Clear();
        puzzlePanel = null;
    }

    private bool IsStatue(PieceDataType pdt)
    {
        if (pdt == PieceDataType.Statue2x1_Left || pdt == PieceDataType.Statue2x1_Right ||
            pdt == PieceDataType.Statue2x1_Up || pdt == PieceDataType.Statue2x1_Down ||
            pdt == PieceDataType.Statue2x3_Left || pdt == PieceDataType.Statue2x3_Right ||
            pdt == PieceDataType.Statue2x3_Up || pdt == PieceDataType.Statue2x3_Down ||
            pdt == PieceDataType.Statue3x6_Left || pdt == PieceDataType.Statue3x6_Right ||
            pdt == PieceDataType.Statue3x6_Up || pdt == PieceDataType.Statue3x6_Down)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns after the first reveal, so several found statues are revealed one per event.
    /// </summary>
    private void OnEnterWaitingInputState(OnEnterWaitingInputState e)
    {
        foreach (var item in checkIndexs)
        {
            var statue = item.Value;
            if (statue.IsFound && !statue.IsDelete())
            {
                statue.DeleteStatue(puzzlePanel);
                return;
            }
        }
    }

    private void ShowTest()
    {
        foreach (var item in checkIndexs)
        {
            foreach (var item2 in item.Value.CheckIndexs)
            {
                var grid = puzzlePanel.Pool.GetGrid(item2.Key);
                if (grid == null)
                {
                    continue;
                }
                // Red marks cells already marked true; green marks cells still counted in hp.
                VisualTest.AddPoint(50f, grid.transform.position, item2.Value ? Color.red : Color.green);
            }
        }

    }
}
