/*
 * Carries data from the map to the puzzle: the puzzle start response, the master stage record and
 * values derived from them. These include the cat score bonus as integer and fraction, the
 * continue cost and the amount a continue restores. SetPuzzleStartData fills it from server data,
 * SetTestStageID builds a minimal record from a stage ID, and OnPuzzleContinue refreshes the
 * continue values. The stage getters read PuzzleStartData.stage, so one of the two setters must
 * run first.
 */
using System.Collections.Generic;
using Base;
using UnityEngine;

public class MapToPuzzleData
{
    public PuzzleStart PuzzleStartData { get; private set; }

    public MasterStage StageMasterData { get; private set; }

    public int ContinueCoin { get; private set; } // ゲームオーバー コンテニュー

    public int ContinueAddValue { get; private set; } // ゲームオーバー コンテニュー
    public bool IsBombEvent { get; private set; }
    public float CatScoreBouns { get; private set; }
    public int CatScoreBounsInt { get; private set; }
    /// <summary>
    /// Throws NullReferenceException if PuzzleStartData or its stage is still null.
    /// </summary>
    public int SelectedStageID { get { return PuzzleStartData.stage.stage_id; } }

    public PuzzleCategory PCategory
    {
        get
        {
            return (PuzzleCategory)PuzzleStartData.stage.category;
        }
    }

    public List<Item> SelectItems = new List<Item>();

    public void SetPuzzleStartData(PuzzleStart _data, MasterStage smd , bool isSmallEvent, int scoreBouns_userInfo)
    {
        // The bonus arrives as a whole number: 25 gives CatScoreBouns 0.25f and CatScoreBounsInt
        // 25.
        CatScoreBouns = scoreBouns_userInfo * 0.01f;
        CatScoreBounsInt = scoreBouns_userInfo;
        IsBombEvent = isSmallEvent;

        PuzzleStartData = _data;
        StageMasterData = smd;

        ContinueCoin = GetContinueCoin(_data);

        // The time value is used when positive and the turn value otherwise, so time 0 and turn 5
        // give 5. Without continue_object, ContinueAddValue keeps its previous value.
        if( _data != null && _data.continue_object != null)
        {
            ContinueAddValue = PuzzleStartData.continue_object.recovery_time_value;
            if( ContinueAddValue <= 0)
            {
                ContinueAddValue = PuzzleStartData.continue_object.recovery_turn_value;
            }
        }
        
    }

    public void SetTestStageID(int stageID)
    {
        if (PuzzleStartData == null)
        {
            PuzzleStartData = new PuzzleStart();
        }

        if (PuzzleStartData.stage == null)
        {
            PuzzleStartData.stage = new PuzzleStart.Stage();
        }

        // Category is fixed at 1, and the master record is found by matching stage_id in
        // DataManager's list.
        PuzzleStartData.stage.stage_id = stageID;
        PuzzleStartData.stage.category = 1;

        var stage = DataManager.Instance.GetDataFromList<MasterStage>(ms => ms.stage_id == stageID);

        StageMasterData = stage;
    }


    public StageList GetStageList()
    {
        // Needs PuzzleStartData.stage to be set.
        return new StageList()
        {
            category = PuzzleStartData.stage.category,
            event_id = PuzzleStartData.stage.event_id,
            stage_id = PuzzleStartData.stage.stage_id
        };
    }


    public int GetFirstRewardCoin()
    {
        if (StageMasterData != null)
        {
            return StageMasterData.first_reward_free_credit;
        }
        // Falls back to 10 when there is no master record.
        return 10;
    }
    public void OnPuzzleContinue(PuzzleContinue pc)
    {
        ContinueAddValue = pc.recovery_time_value;
        if (ContinueAddValue <= 0)
        {
            ContinueAddValue = pc.recovery_turn_value;
        }

        // The first continue object's value becomes the next continue cost; with an empty list the
        // cost is unchanged and an error is logged.
        if (pc.continue_object.obj.Count > 0)
        {
            ContinueCoin = pc.continue_object.obj[0].obj_value;
        }
        else
        {
            Debug.LogError("PuzzleContinue error continue_object.obj == null ...");
        }
    }

    /// <summary>
    /// Falls back to cat ID 1 when there is no start data or no chara.
    /// </summary>
    public int GetCatID()
    {
        if (PuzzleStartData == null)
            return 1;

        if (PuzzleStartData.chara == null)
            return 1;

        return PuzzleStartData.chara.id;
    }

    /// <summary>
    /// Returns -1 unless a first continue object exists and is of the credit kind.
    /// </summary>
    static int GetContinueCoin(PuzzleStart _data)
    {
        if (_data != null &&
            _data.continue_object != null &&
            _data.continue_object.obj != null &&
            _data.continue_object.obj.Count > 0 &&
            _data.continue_object.obj[0].obj_kind == (int)ObjKind.KIND_CREDIT)
        {
            return _data.continue_object.obj[0].obj_value;
        }
        else
        {
            return -1;
        }
    }
}
