/*
 * Manages the board: grid cells in a dictionary keyed by Vector2 index, with x as column and y as
 * row and pieces falling toward lower y, plus a list of active pieces and a cache of removed
 * pieces that later spawns reuse. CreateInitPieces must run first; it builds the grids, walls,
 * warps and born points, places stage pieces and random fillers, and shuffles. During play,
 * DeletePiece damages a cell and moves removed pieces from the active list to the cache. AddPiece
 * and the born-point check spawn pieces, the IsCanFall methods choose landing cells across walls,
 * pass-through cells and warps, and Shuffle recolours pieces until HitFinder finds a hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DictExtend;
using UnityEngine.UI;

/// <summary>
/// 管理在場上所有的Piece
/// 創建、刪除Piece
/// Date: 2021.08.12
/// </summary>

public class PiecePool
{
    public WallManager WallManager;

    /// <summary>
    /// Created in CreateInitPieces, so DeletePiece and born-point spawning need that call to have
    /// run first.
    /// </summary>
    private LateAppearCounter lateAppearCounter;

    private StatueManager statueManager;

    // 棋子池
    private List<BasePiece2> pieces = new List<BasePiece2>();

    // 棋子快取
    private List<BasePiece2> pieceCache = new List<BasePiece2>();

    // 所有格子
    private Dictionary<Vector2, Grid> grids;

    // 依照類型分類的所有格子
    private Dictionary<GridType, Grid[]> grids_Array_ClassifiedByType;

    private Transform pieceParent, gridParent;

    private PuzzlePanel puzzlePanel;

    private List<BornPointGrid> bornPointGrids = new List<BornPointGrid>();

    // 待產生的ChatPiece清單
    public List<ChartWaitData> waitChartPiece = new List<ChartWaitData>();

    // 棋子選定判斷用委任，選定符合條件的棋子
    public delegate bool PieceDelegate(BasePiece2 bp);

    /// <summary>
    /// The grid dictionary uses DictionaryIntComparers for its Vector2 keys, and every index lookup
    /// in this class goes through it. Walls, warps and statues are created here, while grids and
    /// pieces wait for CreateInitPieces.
    /// </summary>
    public PiecePool(Transform pieceParent, Transform gridParent, PuzzlePanel puzzlePanel)
    {
        // 創建一個DictionaryIntComparers 
        grids = new Dictionary<Vector2, Grid>(
            new DictionaryIntComparers());

        this.pieceParent = pieceParent;
        this.gridParent = gridParent;
        this.puzzlePanel = puzzlePanel;

        // WarpManager初始化
        this.WarpManager = new WarpManager();

        // 墻壁管理器初始化
        this.WallManager = new WallManager(this.gridParent);

        this.statueManager = new StatueManager();
    }

    public PuzzleStageData StageData { get; private set; }

    public WarpManager WarpManager { get; private set; }

    // 棋子數量
    public int ActivePieceCount { get { return pieces.Count; } }

    // 目前的畫面中的所有棋子
    public List<BasePiece2> Pieces
    {
        get { return pieces; }
    }

    public Grid[] Grids_Array { get; private set; }

    public int ShuffleLoopCount { get; private set; }

    #region 刪除棋子

    #region DeletePiece

    /// <summary>
    /// 刪除某位置的棋子
    /// 刪除成功，回傳true
    /// </summary>
    public bool DeletePiece(Vector2 index, DamgeSource ds)
    {
        return DeletePiece(index, true, ds);
    }

    /// <summary>
    /// 清除部分特效
    /// </summary>
    public bool DeletePiece(Vector2 index, bool isPlayDeleteEffect, DamgeSource ds, bool isNoEvent = false)
    {
        // An index outside the board, or a cell with neither a main nor a front piece, reports
        // that nothing was deleted.
        if (IsInvalidIndex(index))
        {
            return false;
        }

        // 取得格子
        Grid grid = grids[index];

        if (!grid.IsHadPiece && !grid.IsHadSecondPiece)
        {
            return false;
        }

        // 直接刪除棋子，沒有觸發任何事件
        if (isNoEvent)
        {
            // The silent path skips damage, effects, state checks and data logging, and moves the
            // main piece straight into the cache, hidden and reset to Normal so GetPieceFromCache
            // can reuse it.
            BasePiece2 p = grid.GetPiece();

            if (p == null)
            {
                // A cell holding only a front piece still reports success here, although nothing
                // is removed.
                return true;
            }

            this.pieces.RemoveAll(x => ReferenceEquals(x, p));
            this.pieceCache.Add(p);
            p.Hide(true);
            p.SetPieceState(BasePiece2.State.Normal);
            grid.SetPiece(null);

            return true;
        }

        bool isDel, isDelSecond;

        // 受到傷害
        grid.OnDamge(isPlayDeleteEffect, ds, out isDel, out isDelSecond);

        // 前置棋子刪除
        if (isDelSecond)
        {
            // The front piece goes first so the main piece beneath it can be shown again after the
            // cover is gone.
            BasePiece2 p = grid.GetSecondPiece();

            this.pieces.RemoveAll(x => ReferenceEquals(x, p));
            this.pieceCache.Add(p);

            grid.SetSecondPiece(null);

            p.OnDeleteEvent(isPlayDeleteEffect);

            // A removed Ground front piece is reported to the statue manager with this cell index.
            if (p.PieceData.PieceType == PieceType.Ground)
            {
                this.statueManager.OnGroundDeletePiece(index);
            }

            if (grid.IsHadPiece)
            {
                grid.GetPiece().Show();
            }
        }

        // 本體棋子刪除
        if (isDel)
        {
            // The main piece is removed from the grid before the panel state changes and before
            // its own delete event, so handlers that run then see an empty cell.
            BasePiece2 p = grid.GetPiece();

            this.pieces.RemoveAll(x => ReferenceEquals(x, p));
            this.pieceCache.Add(p);

            grid.SetPiece(null);

            this.CheckPuzzleStateWhenPieceDelete();

            p.OnDeleteEvent(isPlayDeleteEffect);

            this.lateAppearCounter.DeleteOnePiece();
        }

        // 將刪除資訊紀錄到Controller
        PuzzleDataManager.Instance.OnPieceDetele(index, ds);

        // Only removal of the main piece returns true; destroying a front piece alone returns
        // false.
        return isDel;
    }

    /// <summary>
    /// Scans the cache, not the active list, since deleted pieces stay there while their delete
    /// animation runs. A normal piece still in Deleting sets isHad, while a bomb still being
    /// created sets isHadBombCreating; each piece counts toward at most one flag.
    /// </summary>
    public void IsHadAnyPieceInDeletingState(out bool isHad, out bool isHadBombCreating)
    {
        isHad = false;
        isHadBombCreating = false;

        for (int i = 0; i < this.pieceCache.Count; i++)
        {
            if (this.pieceCache[i] == null)
            {
                continue;
            }

            if (this.pieceCache[i] is NormalPiece2 && this.pieceCache[i].NowState == BasePiece2.State.Deleting)
            {
                isHad = true;
            }
            else if (PuzzlePanel.IsBomb(this.pieceCache[i]) &&
                ((BombPieceBase)this.pieceCache[i]).IsInCreating)
            {
                isHadBombCreating = true;
            }
        }
    }

    /// <summary>
    /// A shorter form of the scan above that stops at the first normal piece still deleting and
    /// ignores bombs.
    /// </summary>
    public bool IsHadAnyPieceInDeletingState()
    {
        for (int i = 0; i < this.pieceCache.Count; i++)
        {
            if (this.pieceCache[i] != null && this.pieceCache[i] is NormalPiece2 &&
                this.pieceCache[i].NowState == BasePiece2.State.Deleting)
            {
                return true;
            }
        }

        return false;
    }

    #endregion

    #endregion

    #region 產生新棋子

    #region AddNormalPiece AddSpecialPiece -> AddPiece

    /// <summary>
    /// 在場上某位置產生新的棋子
    /// </summary>
    public BasePiece2 AddPiece(Vector2 index, PieceData pd, bool isSecondPiece = false)
    {
        // An unknown index gives a null grid and ends the call before any piece is created.
        Grid grid = this.GetGrid(index);

        // 檢查是否已經有Piece在這個Grid裡
        if (grid == null)
        {
            Debug.Log("AddNormalPiece(..) : " + "Index  " + index + "  invalid ...");
            return null;
        }
        else if (!isSecondPiece && grid.IsHadPiece)
        {
            Debug.Log("AddNormalPiece(..) : " + "Index  " + index + "  already had piece ...");
            return null;
        }

        // 處理隨機顏色
        if (pd.Color == PieceColor.None)
        {
            // PieceColor.None means a random colour, and it is written back into the caller's
            // PieceData.
            pd.Color = this.GetRandomPieceColor();
        }

        // A cached piece of the same type in Normal state is reused; only when none exists is a
        // new one created.
        BasePiece2 bp = this.GetPieceFromCache(pd);

        // 沒有棋子快取
        if (bp == null)
        {
            bp = this.CreatePiece(index, pd);
        }

        if (bp != null)
        {
            this.pieces.Add(bp);

            // The layer comes from the piece's own IsSecondPiece, not from the isSecondPiece
            // argument, which only relaxes the occupancy check above.
            if (!bp.IsSecondPiece)
            {
                grid.SetPiece(bp);
            }
            else
            {
                grid.SetSecondPiece(bp as SecondPieceBase);
            }

            // This snaps the piece to the grid position, which also matters for cached pieces that
            // still sit where they were deleted.
            bp.transform.position = grid.transform.position;

            bp.OnCreateEvent();
        }
        else
        {
            Debug.LogError("AddNormalPiece(..) : " + "failure ...");
        }

        return bp;
    }

    /// <summary>
    /// 棋子是否可以在開局初始化時 產生這個棋子
    /// </summary>
    private bool IsCanPutPieceAtFirst(Grid grid,PieceData pd)
    {
        // Late-appearing pieces are left to the late-appear counter and enter the board later from
        // born points.
        if(LateAppearCounter.IsLateAppearPiece(pd))
        {
            return false;
        }

        // Non-normal pieces are placed at the start only on grids that allow special pieces then.
        if(pd.PieceType != PieceType.Normal && !grid.IsCanPutSpecialPieceAtFirst)
        {
            return false;
        }


        if(pd.PieceType == PieceType.Chart)
        {
            ChartPieceData cpd = (ChartPieceData)pd;

            // A chart piece with level 2 or higher is queued in waitChartPiece with its cell and
            // is not placed now; a level 1 chart piece is placed normally.
            if (cpd.ChartLevel > 1)
            {
                waitChartPiece.Add(
                    new ChartWaitData(grid.Index, pd));
                return false;
            }
        }

        return true;
    }


        #endregion
    #region CreateInitPieces

    public void CreateInitPieces(PuzzleStageData stageData)
    {
        // Order matters: the grids must exist before statues and the late-appear counter set up,
        // because the counter is built from the born-point list that CreateAllGrid fills.
        this.StageData = stageData;

        this.CreateAllGrid(stageData);

        this.statueManager.Init(this.StageData, this.puzzlePanel);

        this.lateAppearCounter = new LateAppearCounter(this.bornPointGrids);

        this.lateAppearCounter.GetLateAppearPieceData(stageData);

        bool isRefreshed = false;

        foreach (var pair in this.grids)
        {
            bool isHadPiece;

            // isHadPiece reports whether the stage defines anything for this cell; if it does not,
            // the cell may get a random filler below.
            List<PieceData> pds = stageData.GetPieceData(pair.Key, out isHadPiece);

            for (int i = 0; i < pds.Count; i++)
            {
                // Pieces filtered out here are not created; chart pieces of higher level go into
                // waitChartPiece instead.
                if (!IsCanPutPieceAtFirst(pair.Value, pds[i]))
                {
                    continue;
                }

                BasePiece2 bp  = this.CreatePiece(pair.Key, pds[i]);

                if (bp.IsSecondPiece)
                {
                    pair.Value.SetSecondPiece(bp as SecondPieceBase);
                }
                else
                {
                    pair.Value.SetPiece(bp);
                }

                this.pieces.Add(bp);
                bp.OnCreateEvent();
            }

            // A random normal piece fills a cell only when the stage gave it nothing, no main
            // piece was placed, and the grid type allows generation at start.
            if (!isHadPiece && !pair.Value.IsHadPiece && pair.Value.IsGenerateNormalPieceAtFirst)
            {
                BasePiece2 bp = this.CreatePiece(pair.Key, 
                    new PieceData(PieceType.Normal,this.GetRandomPieceColor()));

                isRefreshed = true;

                pair.Value.SetPiece(bp);

                this.pieces.Add(bp);
                bp.OnCreateEvent();
            }
        }

        // 重新整理一次盤面
        if (isRefreshed)
        {
            // The shuffle runs only when random fillers were added, so a board fully defined by
            // the stage keeps its designed colours.
            this.Shuffle(true);
        }

        // 初始化結束，進行雕像生成
        this.statueManager.OnCreateInitPiecesOver();
    }


    #endregion

    #region 調換棋子

    // 檢視某個格位上的棋子 是否可以配對
    public bool GridIsCanMatch(Vector2 index)
    {
        Grid grid = null;

        // Unknown indexes and empty cells cannot match; otherwise the grid's own IsCanMatch
        // decides.
        if(this.grids.TryGetValue(index,out grid))
        {
            // 該格上沒有棋子
            if(!grid.IsHadPiece)
            {
                return false;
            }

            return grid.IsCanMatch;
        }


        return false;
    }

    // 是否可以替換棋子
    public bool IsReplaceable(Vector2 index, Vector2 toIndex)
    {
        // Both cells must exist, both must hold a piece whose piece and grid allow replacing, and
        // no wall may stand between them.
        if (!this.grids.ContainsKey(index) || !this.grids.ContainsKey(toIndex))
        {
            return false;
        }

        Grid toGrid = grids[toIndex];

        if (!toGrid.IsHadPiece || !toGrid.GetPiece().IsReplaceable || !toGrid.IsReplaceable())
        {
            return false;
        }

        Grid grid = grids[index];

        if (!grid.IsHadPiece || !grid.GetPiece().IsReplaceable || !grid.IsReplaceable())
        {
            return false;
        }

        if (this.WallManager.IsBlock(index, toIndex))
        {
            // 兩格中間有牆壁
            return false;
        }

        return true;
    }

    // 棋子交換
    public void PieceExchange(Vector2 index1, Vector2 index2)
    {
        // Swaps only the grid references, leaving transforms unmoved; an empty cell counts as
        // swappable, but walls and adjacency are not checked here.
        Grid grid_1 = this.GetGrid(index1);
        Grid grid_2 = this.GetGrid(index2);

        if (grid_1 == null || grid_2 == null)
        {
            return;
        }

        BasePiece2 bp_1 = grid_1.GetPiece();
        BasePiece2 bp_2 = grid_2.GetPiece();

        if (bp_1 == null || bp_1.IsReplaceable)
        {
            if (bp_2 == null || bp_2.IsReplaceable)
            {
                grid_1.SetPiece(bp_2);
                grid_2.SetPiece(bp_1);
            }
        }
    }

    #endregion

    #region 棋盤下降

    /// <summary>
    /// 判斷棋子 是否可以往下落(有木樁判定機制, 若該顆沒下降代表該顆棋子周圍有木樁）
    /// 可以下落，回傳true
    /// </summary>
    public bool IsCanFall(BasePiece2 bp, out Vector2 fallToIndex)
    {
        fallToIndex = Vector2.zero;

        // The piece's own flag is checked first; the board-level check then decides where it
        // lands.
        if (!bp.IsCanFall)
        {
            return false;
        }

        return this.IsCanFall(bp.Index, out fallToIndex);
    }


    #endregion

    #region 重力引導棋子

    /// <summary>
    /// 棋子起落點 重力引導棋子
    /// </summary>
    public void CheckAndCreatePieceFromBornPointGrid()
    {
        // Each born point that is empty, with a grid directly below it, an open cell somewhere
        // below and a replaceable grid below, spawns one piece per call.
        for (int i = 0; i < this.bornPointGrids.Count; i++)
        {
            BornPointGrid bpGrid = this.bornPointGrids[i];

            if (bpGrid.IsHadPiece)
            {
                continue;
            }

            // 取得他的下一格
            Grid downGrid = this.GetGrid(new Vector2(bpGrid.Index.x,bpGrid.Index.y - 1));

            if(downGrid == null)
            {
                continue;
            }

            // 選出可以從起落點Grid 落下的棋子
            if (this.IsHadSpaceBelow(bpGrid.Index))
            {
                if (downGrid.IsReplaceable())
                {
                    PieceData pd = new PieceData(PieceType.Normal);
                    // The late-appear counter may replace this plain normal PieceData, which is
                    // how delayed stage pieces enter the board.
                    pd = this.lateAppearCounter.CheckKey(pd);
                    this.AddPiece(bpGrid.Index, pd, false);
                }
            }
        }
    }

    #endregion

    #endregion


    private bool IsHadSpaceBelow(Vector2 index)
    {
        // Looks one cell down and recurses further down through SpaceThrough pieces, so a born
        // point above a stack of such pieces still sees an empty cell under them.
        index += new Vector2(0, -1);

        if (this.IsInvalidIndex(index))
        {
            return false;
        }

        Grid grid = this.GetGrid(index);

        if (grid == null)
        {
            return false;
        }

        if (!grid.IsHadPiece)
        {
            return true;
        }

        if (grid.IsHadPiece && grid.GetPiece().PieceType == PieceType.SpaceThrough)
        {
            return this.IsHadSpaceBelow(new Vector2(index.x, index.y));
        }

        return false;
    }

    public void StartCoroutine(System.Collections.IEnumerator routine)
    {
        // PiecePool is a plain class, so coroutines run on the panel's MonoBehaviour.
        this.puzzlePanel.StartCoroutine(routine);
    }

    #region 洗牌

    /// <summary>
    /// 洗牌機制
    /// </summary>
    /// <param name="isInitShuffle">是否為開局初始化時的洗牌</param>
    public void Shuffle(bool isInitShuffle = false)
    {
        //  這個迴圈只可能跑30次，沒有成功洗出可以連消的牌就會跳出迴圈
        HitFinder.HitData hitData = null;
        // Each round recolours pieces and asks HitFinder for a match; it stops on the first hit or
        // after 30 rounds.
        int maxShuffleTimes = 30, times = maxShuffleTimes;

        #region 隨機打亂所有目前場上的Piece顏色

        // while迴圈可以讓Shuffle做到能保證什麼樣的遊戲開始條件
        while (times > 0 && hitData == null)
        {
            times--;

            // 亂數選取盤面上正常 Piece 的顏色
            this.ShuffleAllPieces(isInitShuffle);

            // Controller 的 hitFinder 負責尋找可以消除的棋子 ，通常是跑個Function傳入該盤面 ，然後回傳可以消除的棋子位置
            HitFinder hitFinder = new HitFinder(this);
            // 尋找 Hit
            hitData = hitFinder.FindHit();
        }

        // 若shuffle指定次數 還是沒成功
        if (hitData == null)
        {
            // ShuffleLoopCount counts consecutive shuffles that ended without a hit; any
            // successful shuffle resets it to 0.
            this.ShuffleLoopCount++;
        }
        else
        {
            this.ShuffleLoopCount = 0;
        }

        #endregion
    }

    #endregion

    #region 其他用的Function

    // 是否為不合法的index
    public bool IsInvalidIndex(Vector2 index)
    {
        // Valid indexes are exactly the keys created in CreateAllGrid, so this also serves as the
        // bounds check.
        return !this.grids.ContainsKey(index);
    }

    public PieceColor GetRandomPieceColor()
    {
        return (PieceColor)PuzzleDataManager.
                    Instance.GetRandomPieceColor();
    }

    public void ClearAll()
    {
        if (this.statueManager != null)
        {
            this.statueManager.ClearAll();
        }
    }


    #endregion

    #region Utility

    /// <summary>
    /// 第index筆資料是否為炸彈
    /// </summary>
    public bool IsBomb(Vector2 index)
    {
        if (IsInvalidIndex(index))
        {
            return false;
        }

        Grid grid = this.grids[index];

        if (!grid.IsHadPiece)
        {
            return false;
        }

        return PuzzlePanel.IsBomb(grid.GetPiece());
    }

    public BasePiece2 GetPiece(Vector2 index)
    {
        Grid grid = this.GetGrid(index);

        if (grid == null)
        {
            return null;
        }

        return grid.GetPiece();
    }

    public Grid GetGrid(Vector2 index)
    {
        Grid result = null;

        if (this.grids.TryGetValue(index, out result))
        {
            return result;
        }

        return null;
    }

    /// <summary>
    /// 取得依照GirdType分類的Grid
    /// null =>代表沒有此類型的Grid
    /// </summary>
    /// <param name="gt"></param>
    /// <returns></returns>
    public Grid[] GetGridsByType(GridType gt)
    {
        // Absent types give null rather than an empty array; the table exists only after
        // CreateInitPieces has built the grids.
        if (!grids_Array_ClassifiedByType.ContainsKey(gt))
        {
            return null;
        }

        return grids_Array_ClassifiedByType[gt];
    }
    
    /// <summary>
    /// 取得指定位置上的正常棋子
    /// </summary>
    public List<NormalPiece2> GetNormalPiecesNoNull(params Vector2[] indexs)
    {
        List<NormalPiece2> result = new List<NormalPiece2>();

        for (int i = 0; i < indexs.Length; i++)
        {
            BasePiece2 p = this.GetPiece(indexs[i]);

            // Positions off the board or holding non-normal pieces are skipped, so the list may be
            // shorter than the input.
            if (p != null && p is NormalPiece2)
            {
                result.Add(p as NormalPiece2);
            }
        }

        return result;
    }

    public List<BasePiece2> GetPiecesNoNull(List<Vector2> indexs)
    {
        return this.GetPiecesNoNull(indexs.ToArray());
    }

    /// <summary>
    /// 取得指定位置的Piece ( 取值過程中 沒有Null的情況存在 )
    /// </summary>
    public List<BasePiece2> GetPiecesNoNull(params Vector2[] indexs)
    {
        List<BasePiece2> result = new List<BasePiece2>();

        for (int i = 0; i < indexs.Length; i++)
        {
            BasePiece2 p = this.GetPiece(indexs[i]);

            if (p != null)
            {
                result.Add(p);
            }
        }

        return result;
    }

    /// <summary>
    /// 取得一顆場上可破壞的棋子(若onlyGetNormalpiece為true, 即只取得Normalpiece)
    /// </summary>
    public BasePiece2 GetOneRandomCanDestroyPiece(bool isOnlyGetNormalPiece, PieceDelegate selectCondition = null)
    {
        // isOnlyGetNormalPiece and selectCondition both filter the result.
        List<BasePiece2> bps = this.GetRandomCanDestroyPieces(1, (bp) =>
            (!isOnlyGetNormalPiece || bp.PieceType == PieceType.Normal)
            && (selectCondition == null || selectCondition(bp)));

        if (bps.Count > 0)
        {
            return bps[0];
        }

        return null;
    }

    /// <summary>
    /// 亂數取得複數棋子
    /// </summary>
    public List<BasePiece2> GetRandomCanDestroyPieces(int count, PieceDelegate selectCondition = null)
    {
        List<BasePiece2> result = new List<BasePiece2>();

        // A zero or negative count returns an empty list without touching the selector.
        if (count <= 0)
        {
            return result;
        }

        result = Helper.RandomSelect(count, this.pieces, (bp) =>
        {
            // Front pieces, pieces not in Normal state, such as those already deleting, and pieces
            // with no damage source are never candidates.
            if (bp == null || bp.IsSecondPiece || bp.NowState != BasePiece2.State.Normal
                || bp.CanDamgeSource == DamgeSource.None)
            {
                return false;
            }

            if (selectCondition == null)
            {
                return true;
            }

            return selectCondition(bp);
        });

        return result;
    }

    public List<BasePiece2> GetRandomCanDestroyPieces(int count, bool isOnlyGetNormalPiece)
    {
        if(!isOnlyGetNormalPiece)
        {
            return this.GetRandomCanDestroyPieces(count, null);
        }

        return this.GetRandomCanDestroyPieces(count, (bp) =>
        {
            if(bp.PieceType == PieceType.Normal)
            {
                return true;
            }

            return false;
        });
    }

    #endregion

    #region Status

    /// <summary>
    /// 若Piece上有大小障礙物在上面  -> 代表他處理鎖死狀態
    /// 若是 --> True，否 -> False
    /// </summary>
    public bool IsLockBySmallRock(BasePiece2 bp)
    {
        if (bp == null)
        {
            return false;
        }

        Grid g = this.GetGrid(bp.Index);

        if (g == null)
        {
            return false;
        }

        // Only a front piece of type SmallRock counts; other front pieces do not lock.
        if (g.IsHadSecondPiece && g.GetSecondPiece().PieceData.PieceType == PieceType.SmallRock)
        {
            return true;
        }

        return false;
    }


    #endregion

    #region private methods

    // (洗牌用) 亂數選取盤面上的棋子
    private void ShuffleAllPieces(bool isInitShuffle = false)
    {
        // 嘗試改變盤面顏色次數
        int maxTryTimes = 6;

        for (int i = 0; i < this.pieces.Count; i++)
        {
            // Skips non-normal pieces and Color06 pieces, and skips pieces held by a small rock
            // except during the first shuffle.
            if(this.pieces[i] == null || this.pieces[i].PieceType != PieceType.Normal ||
                this.pieces[i].PieceData.Color == PieceColor.Color06 || (!isInitShuffle && Helper.IsCatchBySmallRock(this.pieces[i], this)))
            {
                continue;
            }


            // 檢查上下左右是否有Normal Piece，沒有就跳下一個
            List<NormalPiece2> neigbors =
                        this.GetNormalPiecesNoNull(
                    new Vector2(this.pieces[i].Index.x + 1,this.pieces[i].Index.y),
                    new Vector2(this.pieces[i].Index.x - 1,this.pieces[i].Index.y),
                    new Vector2(this.pieces[i].Index.x,this.pieces[i].Index.y + 1),
                    new Vector2(this.pieces[i].Index.x,this.pieces[i].Index.y - 1));

            // A piece with no normal neighbour in the four directions keeps its colour.
            if(neigbors.Count == 0)
            {
                continue;
            }

            int times = 0;

            // 嘗試改變顏色
            while (times < maxTryTimes)
            {
                times++;

                // Up to 6 random colours are tried; the first that differs from every neighbour is
                // applied, and if all 6 clash the colour stays as it was.
                PieceColor color = this.GetRandomPieceColor();

                bool isCanChange = true;

                // 遍巡旁邊是否有複數顏色
                for (int j = 0; j < neigbors.Count; j++)
                {
                    if (neigbors[j].PieceColor == color)
                    {
                        isCanChange = false;
                        break;
                    }
                }

                // 可以許變就變色結束
                if (isCanChange)
                {
                    NormalPiece2 np = this.pieces[i] as NormalPiece2;
                    np.SetPieceColor(color);
                    break;
                }
            }
        }

    }
    #endregion


    #region 棋盤下降
    private BasePiece2 GetPieceFromCache(PieceData pd)
    {
        BasePiece2 result = null;

        for (int i = 0; i < this.pieceCache.Count; i++)
        {
            // The first cached piece of the same type in Normal state is taken out of the cache
            // and initialised again with the new data.
            if (this.pieceCache[i].PieceType == pd.PieceType && this.pieceCache[i].NowState == BasePiece2.State.Normal)
            {
                result = this.pieceCache[i];

                this.pieceCache.RemoveAt(i);

                result.Init(result.Index, pd, this.puzzlePanel);

                break;
            }
        }

        return result;
    }

    /// <summary>
    /// 判斷棋子是否可以落下
    /// </summary>
    private bool IsCanFall(Vector2 index, out Vector2 fallToIndex, bool isOnlyCheckVerticalDir = false)
    {
        fallToIndex = Vector2.zero;

        if (this.IsInvalidIndex(index))
        {
            return false;
        }

        Grid grid = this.GetGrid(index);

        // The grid itself must allow falling before any direction is tried.
        if (!grid.IsCanFall())
        {
            return false;
        }

        #region 垂直往下判斷
        Vector2 toIndex = new Vector2(index.x, index.y - 1);
        
        if (this.IsInvalidIndex(toIndex))
        {
            return false;
        }

        // Trying straight down first: for a piece at (3,5) this is (3,4), used when empty,
        // replaceable and not walled off.
        if (IsCanMoveToGrid(index, toIndex))
        {
            fallToIndex = toIndex;
            return true;
        }

        // When the cell below lets pieces through, the search continues from that cell, so
        // fallToIndex becomes a cell further down.
        if (IsCanThrough(toIndex)
            && IsCanFall(toIndex, out fallToIndex, false))
        {
            return true;
        }

        // When the cell below is a warp entrance, the search continues from the matching warp
        // exit.
        if (this.WarpManager.IsWarpInGrid(toIndex)
            && IsCanFall(this.WarpManager.GetWarpOutIndex(toIndex), out fallToIndex, false))
        {
            return true;
        }

        if(isOnlyCheckVerticalDir)
        {
            return false;
        }

        #endregion

        // 檢查是否可以斜著落下
        if (!IsCanBevelFall(index))
        {
            return false;
        }

        #region 左下判斷
        // Diagonals are tried left first, then right, as (2,4) then (4,4) for a piece at (3,5).
        Vector2 toIndex2 = new Vector2(index.x - 1, index.y - 1);
        
        if (!IsInvalidIndex(toIndex2) && IsCanMoveToGrid(index, toIndex2) 
            && !this.IsHadAnyPieceFromVerticalDirectionCanFallTo(toIndex2))
        {
            fallToIndex = toIndex2;
            return true;
        }

        #endregion

        #region 右下判斷
        Vector2 toIndex3 = new Vector2(index.x + 1, index.y - 1);

        if (!IsInvalidIndex(toIndex3) && IsCanMoveToGrid(index, toIndex3)
            && !this.IsHadAnyPieceFromVerticalDirectionCanFallTo(toIndex3))
        {
            fallToIndex = toIndex3;
            return true;
        }
        #endregion
        
        return false;
    }

    /// <summary>
    /// 檢查Grid是否可以斜著落下
    /// ==>有些情況可以影響是否可以斜著下降 , 如 : 上方是前置物棋子時 就不可以
    /// </summary>
    private bool IsCanBevelFall(Vector2 index)
    {
        Grid grid = this.GetGrid(index);
        // A SpaceThrough piece in the cell blocks diagonal falls; otherwise the grid's own flag
        // decides.
        if (grid.IsHadPiece && grid.GetPiece().PieceType == PieceType.SpaceThrough)
        {
            return false;
        }

        return grid.IsCanBevelFall;
    }

    /// <summary>
    /// 是否可以往下落
    /// </summary>
    private bool IsCanFall(BasePiece2 bp)
    {
        Vector2 fallToIndex;

        return this.IsCanFall(bp, out fallToIndex);
    }
    
    



    /// <summary>
    /// 由跳顏色得知的, 之前的棋子有 "不能往下落的物體" ，則回推不可以往下落
    /// </summary>
    private bool IsHadAnyPieceFromVerticalDirectionCanFallTo(Vector2 targetIndex)
    {
        int times = 0;
        // Walks upward from the target for at most RowCount + 1 cells, stopping at the board edge.
        while(times < this.StageData.RowCount + 1)
        {
            times++;

            Vector2 tempIndex = new Vector2(targetIndex.x, targetIndex.y + times);

            // 超出邊界後 代表沒有其他棋子
            if (this.IsInvalidIndex(tempIndex))
            {
                return false;
            }

            Vector2 ignore;
            BasePiece2 bp = GetPiece(tempIndex);

            if (bp != null)
            {
                // The first piece above that cannot fall shields the target; a piece that can fall
                // but is blocked vertically lets the walk go on upward.
                if (!bp.IsCanFall)
                {
                    return false;
                }

                if (IsCanFall(bp.Index, out ignore, true))
                {
                    return true;
                }
            }

            // At a warp exit, the search jumps to the matching entrance and looks above it, since
            // pieces there drop through the warp into this column.
            if (this.WarpManager.IsWarpOutGrid(tempIndex))
            {
                return this.IsHadAnyPieceFromVerticalDirectionCanFallTo(
                    this.WarpManager.GetWarpInIndex(tempIndex));
            }
        }

        return false;
    }

    /// <summary>
    /// 是否可以移動到Grid
    /// </summary>
    private bool IsCanMoveToGrid(Vector2 start, Vector2 targetIndex)
    {
        // 棋子是否可以落下
        Grid grid = this.grids[targetIndex];

        if (grid.IsHadPiece || !grid.IsReplaceable())
        {
            return false;
        }

        if (this.WallManager.IsBlock(start, targetIndex))
        {
            // 兩格中間有牆壁
            return false;
        }

        return true;
    }

    private bool IsCanThrough(Vector2 targetIndex)
    {
        Grid grid = this.grids[targetIndex];

        // A cell lets pieces through when either the grid or the piece on it says so.
        if (grid.IsCanThrough)
            return true;

        if (grid.IsHadPiece && grid.GetPiece().IsCanThrough)
        {
            return true;
        }

        return false;
    }

    #endregion

    #region 初始化

    /// <summary>
    /// 建立所有Grid
    /// </summary>
    private void CreateAllGrid(PuzzleStageData stageData)
    {
        bool isHadPremadeBorpPointGrid = false;

        // Cells are created column by column, with j as the row and larger j higher on the board.
        for (int i = 0; i < stageData.ColCount; i++)
        {
            for (int j = 0; j < stageData.RowCount; j++)
            {
                Vector2 index = new Vector2(i, j);

                // 路障方向
                List<Wall.Dir> wallDir = stageData.GetWallData(index);

                if (wallDir.Count > 0)
                {
                    this.WallManager.Add(index, wallDir);
                }

                // 建立Grid物件
                GridData gd = stageData.GetGridData(index);

                if(gd.GridType == GridType.NormalPiece)
                {
                    // Normal cells in the bottom and top rows become SpaceNoThrough; with a
                    // RowCount of 8, rows 0 and 7 are turned into these spaces.
                    if (j == stageData.RowCount - 1 || j == 0)
                        gd.GridType = GridType.SpaceNoThrough;
                }

                Grid grid = ResourcesLoader.Instance.CreateGrid(gridParent,index, this, gd);

                if(gd.GridType == GridType.Warp)
                {
                    this.WarpManager.Add(grid as WarpGrid);
                }

                if (gd.GridType == GridType.BornPoint)
                {
                    bornPointGrids.Add(grid as BornPointGrid);

                    isHadPremadeBorpPointGrid = true;

                    VisualTest.AddWireSphere(grid.transform.position, 0.25f, 999, Color.green);
                    VisualTest.AddWireSphere(grid.transform.position, 0.14f, 999, Color.green);
                }

                this.grids.Add(index, grid);
            }
        }

        // Born points are derived only when the stage defines none; predefined ones are kept as
        // given.
        if (!isHadPremadeBorpPointGrid)
        {
            this.SetBornPointGrid(stageData);
        }

        // ==> 尋找grid的四格的Grid們
        foreach (var pair in this.grids)
        {
            // Neighbours are linked after born-point replacement, so the new BornPointGrid objects
            // are the ones linked.
            pair.Value.SetNeighborGrids();
        }

        // 生成背景
        ResourcesLoader.Instance.CreatePuzzleBackground(stageData, this.grids);

        // 初始化 Grids Data
        this.InitGrids_Array();
    }

    private void SetBornPointGrid(PuzzleStageData stageData)
    {
        for (int i = 0; i < stageData.ColCount; i++)
        {
            // Scans each column downward from the top and stops at the first cell that can drop
            // into the one below it; that cell becomes the column's single born point.
            for (int j = stageData.RowCount - 1; j > 0; j--)
            {
                // No pieces exist yet when CreateAllGrid calls this, so the move check mainly
                // tests grid replaceability and walls.
                Vector2 index = new Vector2(i, j - 1);

                if (this.IsInvalidIndex(index))
                {
                    // 不合法的索引
                    continue;
                }

                // 下方可以落下
                if (this.IsCanMoveToGrid(new Vector2(i, j), index))
                {
                    Vector2 neighborIndex = new Vector2(i, j);
                    Grid grid = this.GetGrid(neighborIndex);

                    if (grid == null)
                    {
                        continue;
                    }

                    // If that cell is a warp, the column gets no born point at all.
                    if (grid.Data.GridType == GridType.Warp)
                    {
                        // 上方不可以為Warp
                        break;
                    }

                    // 可視化
                    VisualTest.AddWireSphere(grid.transform.position, 0.25f
                        , 999, Color.green);

                    VisualTest.AddWireSphere(grid.transform.position, 0.14f
                        , 999, Color.green);

                    // 產生一個新的Grid取代他
                    GameObject.Destroy(grid.gameObject);

                    GridData gd = new GridData(GridType.BornPoint);
                    BornPointGrid newGrid =
                        ResourcesLoader.Instance.CreateGrid(this.gridParent, neighborIndex,this,gd)
                        as BornPointGrid;

                    this.bornPointGrids.Add(newGrid);
                    // The new grid replaces the old one in the dictionary under the same index,
                    // after the old GameObject has been destroyed.
                    this.grids[neighborIndex] = newGrid;

                    break;
                }
            }
        }
    }

    private BasePiece2 CreatePiece(Vector2 index, PieceData pd)
    {
        // Pieces are placed by local position under pieceParent, while AddPiece later sets the
        // world position from the grid.
        BasePiece2 bp = ResourcesLoader.Instance.CreatePiece(pd.PieceType, this.pieceParent,
            PuzzlePanel.IndexToLocalPos(index));

        if (bp != null)
        {
            bp.Init(index, pd,this.puzzlePanel);
        }

        return bp;
    }

    #endregion

    #region CheckPuzzleStateWhenPieceDelete

    // 刪除檢查Puzzle狀態
    private void CheckPuzzleStateWhenPieceDelete()
    {
        // No state change happens while the panel is paused; otherwise the panel is forced into
        // PieceDeleting once.
        if(this.puzzlePanel.NowState == PuzzlePanel.State.Pause)
        {
            return;
        }

        if (this.puzzlePanel.NowState != PuzzlePanel.State.PieceDeleting)
        {
            this.puzzlePanel.ForceChangeState(PuzzlePanel.State.PieceDeleting,
                new ToPieceDeletingParameter());
        }
    }

    #endregion

    #region InitGrids_Array

    private void InitGrids_Array()
    {
        this.Grids_Array = new Grid[this.grids.Count];

        Dictionary<GridType, List<Grid>> classifiedGrids =
            new Dictionary<GridType, List<Grid>>();

        int index = 0;

        foreach (var pair in this.grids)
        {
            // The flat array follows the dictionary's enumeration order, and grids are grouped by
            // their final Type, including born points created by replacement.
            this.Grids_Array[index] = pair.Value;
            index++;


            // 分類
            if (!classifiedGrids.ContainsKey(pair.Value.Type))
            {
                classifiedGrids[pair.Value.Type] = new List<Grid>();
            }

            classifiedGrids[pair.Value.Type].Add(pair.Value);
        }

        // 依照類型分類的Grids
        this.grids_Array_ClassifiedByType = new Dictionary<GridType, Grid[]>();

        foreach (var gridsWithType in classifiedGrids)
        {
            this.grids_Array_ClassifiedByType[gridsWithType.Key] = gridsWithType.Value.ToArray();
        }
    }

    #endregion
}
