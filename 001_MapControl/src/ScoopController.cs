/*
 * Drives the shovel item button, which removes one chosen piece from the board. Init shows the
 * item count, subscribes to the waiting-input event and applies the tutorial lock. When clicked
 * with no items left, the button opens the purchase window. Otherwise it starts a use: the panel
 * is paused, the background is faded, destroyable pieces are lifted to the top layer, and the
 * panel's piece-touch event is hooked. While a use is pending, Update pumps the panel input
 * itself. A touch on a destroyable piece plays the scoop effect and then deletes that piece; any
 * other outcome cancels the use. EndItemUse undoes the setup and, on success, reports the use to
 * the server.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoopController : MonoBehaviour
{
    [SerializeField]
    Text itemCount;

    [SerializeField]
    GameObject btn;

    [SerializeField]
    GameObject nobtn;

    PuzzleMainWindow mainWindow;
    /// <summary>
    /// True from UseProcess until EndItemUse; it gates Update, OnTouchPiece and EndItemUse.
    /// </summary>
    bool isUsing;
    PuzzlePanel puzzlePanel;
    Button thisBtn;
    /// <summary>
    /// Arms the cancel on the first mouse release after a use starts; the second release then
    /// cancels.
    /// </summary>
    bool isCancel = false;
    /// <summary>
    /// Set once a valid piece is picked, so Update stops pumping input and cannot cancel while the
    /// effect plays.
    /// </summary>
    bool isUseSuccess = false;

    public void Init(PuzzleMainWindow mainWindow, PuzzlePanel puzzlePanel)
    {
        this.mainWindow = mainWindow;
        this.puzzlePanel = puzzlePanel;
        thisBtn = GetComponent<Button>();

        itemCount.text = GetItemCount().ToString();
        SetBtnActive(false);

        EventManager.Instance.AddListener<OnEnterWaitingInputState>(OnEnterWaitingInputState);

        btn.gameObject.SetActive(true);
        nobtn.gameObject.SetActive(false);

        TutorialCheck();
    }

    private int GetItemCount()
    {
        int count = 0;
        if (DataManager.Instance.IsUseLocalData == true)
        {
            // Local-data mode reports 99, so the purchase path is never reached offline.
            count = 99;
        }
        else
        {
            // Server mode reads the count from the PlayerItem entry whose type is Shovel.
            count = DataManager.Instance.GetDataFromList<PlayerItem>(item => item.ItemType == Item.Shovel).obj_value;
        }

        return count;
    }

    public void OnClick_UseScoop()
    {
        TutorialCheckToClose();

        int count = GetItemCount();
        if (count <= 0)
        {
            BuyItem();
            return;
        }

        // Ignores the click when a use is already pending and the panel is waiting for input.
        if (isUsing == true && puzzlePanel != null && puzzlePanel.NowState == PuzzlePanel.State.WaitingInput)
            return;

        UseProcess();
    }

    /// <summary>
    /// 사용처리 시작.
    /// </summary>
    private void UseProcess()
    {
        // The flags are reset at the start of each use, so the outcome of the previous use has no
        // effect on this one.
        isUseSuccess = false;
        isCancel = false;
        isUsing = true;
        thisBtn.enabled = false; //버튼을 끔.
        // The panel is forced to Pause here; EndItemUse moves it on to PieceFalling, but only if
        // it is still paused.
        puzzlePanel.ForceChangeState(PuzzlePanel.State.Pause);
        PuzzleUIManager.Instance.ForbidAllPlayerUIInput(false);
        mainWindow.ShowBackFade(true);
        puzzlePanel.Input.OnClickDownPiece += OnTouchPiece;
        // Only pieces that IsCanDestroy accepts for normal damage are raised to the top layer,
        // above the back fade shown just before. EndItemUse returns every piece to its default
        // layer.
        foreach(var grid in puzzlePanel.Pool.Grids_Array)
        {
            BasePiece2 piece = grid.GetPiece();
            if(piece != null && PuzzlePanel.IsCanDestroy(piece, DamgeSource.Normal))
            {
                grid.GetPiece().ChangeLayer(PuzzleBaseSetting.Values.TopLayer);
            }
        }
    }

    private void Update()
    {
        if (puzzlePanel == null)
            return;

        // The button is switched off whenever the panel leaves WaitingInput;
        // OnEnterWaitingInputState switches it back on.
        if (puzzlePanel.NowState != PuzzlePanel.State.WaitingInput && thisBtn.enabled == true)
        {
            SetBtnActive(false);
        }

        if (isUsing == true && isUseSuccess == false)
        {
            // While a use is pending, the panel's input is updated from here, so OnClickDownPiece
            // can still fire.
            puzzlePanel.Input.InputUpdate();

            // The first release only sets isCancel. A later release with no piece picked unhooks
            // the touch handler and ends the use as a cancel.
            if(Input.GetMouseButtonUp(0))
            {
                if(isCancel)
                {
                    puzzlePanel.Input.OnClickDownPiece -= OnTouchPiece;
                    EndItemUse(true);
                }
                else
                {
                    isCancel = true;
                }
            }
        }
    }

    private void OnTouchPiece(Vector2 selectIndex, PuzzleInput.Dir dir)
    {
        // Touches that arrive after the use has ended are ignored.
        if (isUsing == false)
            return;
        // Unhooking first limits each use to a single touch.
        puzzlePanel.Input.OnClickDownPiece -= OnTouchPiece;

        BasePiece2 pb = puzzlePanel.Pool.GetPiece(selectIndex);
        // A piece that cannot take normal damage counts as a miss, and the else branch cancels the
        // use.
        if (PuzzlePanel.IsCanDestroy(pb, DamgeSource.Normal) == false)
            pb = null;

        //파편파괴 -> 아이템 이펙트.
        if (pb != null)
        {
            isUseSuccess = true;
            PuzzleDataManager.Instance.AddItemUseRecord(Item.Shovel);

            // The use sound plays half a second after the touch, not at once.
            AutoTimer.Instance.AddDelay(0.5f, () =>
                SoundManager.Instance.PlaySE(SE.UsePuzzleItem));

            //이와 같이 한다면, 아이템 사용을 캔슬 할 수 없다. 반드시, 사용해야 할 듯.
            PlayScoopEffect(pb, () =>
            {
                // The layers are restored and the panel is resumed before the piece is deleted,
                // all after the effect finishes.
                EndItemUse(false);
                puzzlePanel.Pool.DeletePiece(selectIndex, false, DamgeSource.Normal);
            });
        }
        else
        {
            EndItemUse(true);
        }
    }

    private void EndItemUse(bool _isCancel)
    {
        // Extra calls after the use has ended do nothing, so the cancel path and the success path
        // cannot both run the cleanup.
        if (!isUsing) { return; }
        foreach (var grid in puzzlePanel.Pool.Grids_Array)
        {
            if ( grid.IsHadPiece )
            {
                grid.GetPiece().BackToDefaultLayer();
            }
        }

        mainWindow.ShowBackFade(false);
        isUsing = false;
        thisBtn.enabled = true; //버튼을 킴
        if (puzzlePanel.NowState == PuzzlePanel.State.Pause)
        {
            puzzlePanel.ForceChangeState(PuzzlePanel.State.PieceFalling);
        }

        // Only a successful use in server mode consumes an item; the label is refreshed when the
        // connection's callback runs.
        if (_isCancel == false && DataManager.Instance.IsUseLocalData == false)
        {
            Connections connection = new Connections();
            connection.UseItemInPuzzle(() => itemCount.text = GetItemCount().ToString());
        }
    }

    private void PlayScoopEffect(BasePiece2 pb, NoParameterDel onDelete)
    {
        EffectBase eb = EffectManager.Instance.PlayAndGet(EffectManager.Name.Item_Scoop, pb.transform.position);
        SpriteRenderer pieceImage = Helper.FindChild<SpriteRenderer>(eb.transform, "pieces");
        // Unless the piece is locked by a small rock, the piece is hidden and its sprite is copied
        // into the effect's "pieces" child, so the effect shows that piece being scooped.
        if (pieceImage != null && puzzlePanel.Pool.IsLockBySmallRock(pb) == false)
        {
            pb.Hide(false);
            pieceImage.enabled = true;
            pieceImage.sprite = ((NormalPiece2)pb).PieceSpriteRenderer.sprite;
        }
        else
        {
            pieceImage.enabled = false;
        }

        // onDelete runs only when the effect reports that it has finished.
        eb.Play((EffectBase e) => { onDelete(); });
    }

    private void BuyItem()
    {
        // After a purchase, the count label is refreshed and a use starts directly, behind the
        // same guard as OnClick_UseScoop.
        BaseUIManager.Instance.Open<ItemPurchaseWindow>(new ToItemPurchasePara(Item.Shovel, () =>
        {
            itemCount.text = GetItemCount().ToString();
            if (isUsing == true && puzzlePanel != null && puzzlePanel.NowState == PuzzlePanel.State.WaitingInput)
                return;

            UseProcess();
        }));
    }

    private void TutorialCheck()
    {
        if (PuzzleManager.IsCheckTutorial() == false)
            return;

        // On stages 1 through ScoopTutorialStageID, the button is swapped for nobtn and made
        // non-interactable; ShowBtn reverses this.
        if (puzzlePanel.StageData.StageID > 0 && puzzlePanel.StageData.StageID <= PuzzleDataManager.ScoopTutorialStageID)
        {
            GetComponent<Button>().interactable = false;
            btn.gameObject.SetActive(false);
            nobtn.gameObject.SetActive(true);
        }
    }

    private void TutorialCheckToClose()
    {
        if (PuzzleManager.IsCheckTutorial() == false)
            return;

        // Only on the tutorial stage itself does a click close the tutorial window.
        if (puzzlePanel.StageData.StageID != PuzzleDataManager.ScoopTutorialStageID)
            return;

        //FadeBtn때문에 이렇게 한다.
        PuzzleUIManager.Instance.Close<PuzzleTutorialWindow>();
    }

    public void ShowBtn()
    {
        btn.gameObject.SetActive(true);
        GetComponent<Button>().interactable = true;
        nobtn.gameObject.SetActive(false);
    }

    private void SetBtnActive(bool enabled)
    {
        thisBtn.enabled = enabled;
    }

    private void OnEnterWaitingInputState(OnEnterWaitingInputState e)
    {
        if (e.IsGameOver)
            SetBtnActive(false);
        else
            SetBtnActive(true);
    }
}
