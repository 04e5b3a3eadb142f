using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns the pointer into board events: a press on a cell (OnClickDownPiece) and, once the drag
/// leaves that cell, one swipe from it (OnTouchPiece). Polled by its owner through InputUpdate.
/// </summary>
public class PuzzleInput
{
    public enum Dir
    {
        Up,
        Down,
        Left,
        Right
    }

    public delegate void TouchDel(Vector2 selectIndex, Dir dir);

    /// <summary>
    /// A swipe that left the pressed cell, with the direction of the larger move (Up = +y).
    /// </summary>
    public event TouchDel OnTouchPiece;

    /// <summary>
    /// A press on a cell; dir is Up.
    /// </summary>
    public event TouchDel OnClickDownPiece;

    private Camera cam;
    private Transform panel;
    private Transform touchMark;
    private PuzzleStageData stageData;

    private bool isPressed;
    private bool isSwiped;
    private Vector2 pressIndex;

    public void Init(Camera cam, Transform panel, Transform touchMark, PuzzleStageData data)
    {
        this.cam = cam;
        this.panel = panel;
        this.touchMark = touchMark;
        this.stageData = data;
        isPressed = false;
    }

    public void InputUpdate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OnPress();
        }
        else if (isPressed && Input.GetMouseButton(0))
        {
            OnDrag();
        }

        if (Input.GetMouseButtonUp(0))
        {
            isPressed = false;
            touchMark.gameObject.SetActive(false);
        }
    }

    private void OnPress()
    {
        isPressed = false;
        // Presses on a window (pause menu, HUD buttons) are not board presses.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        Vector2 local = GetPanelLocalPos();
        Vector2 index = new Vector2(
            Mathf.Floor((local.x + PuzzlePanel.PanelWorldSize.x / 2) / PuzzlePanel.PieceUnitSize.x),
            Mathf.Floor((local.y + PuzzlePanel.PanelWorldSize.y / 2) / PuzzlePanel.PieceUnitSize.y));
        if (index.x < 0 || index.y < 0 || index.x >= stageData.ColCount || index.y >= stageData.RowCount)
        {
            return;
        }

        isPressed = true;
        isSwiped = false;
        pressIndex = index;

        touchMark.gameObject.SetActive(true);
        touchMark.position = panel.TransformPoint(PuzzlePanel.IndexToLocalPos(index));

        if (OnClickDownPiece != null)
        {
            OnClickDownPiece(index, Dir.Up);
        }
    }

    private void OnDrag()
    {
        if (isSwiped)
        {
            return;
        }

        Vector2 move = GetPanelLocalPos() - (Vector2)PuzzlePanel.IndexToLocalPos(pressIndex);
        if (Mathf.Abs(move.x) <= PuzzlePanel.PieceUnitSize.x / 2 && Mathf.Abs(move.y) <= PuzzlePanel.PieceUnitSize.y / 2)
        {
            return;
        }

        isSwiped = true;
        Dir dir;
        if (Mathf.Abs(move.x) > Mathf.Abs(move.y))
        {
            dir = move.x > 0 ? Dir.Right : Dir.Left;
        }
        else
        {
            dir = move.y > 0 ? Dir.Up : Dir.Down;
        }

        if (OnTouchPiece != null)
        {
            OnTouchPiece(pressIndex, dir);
        }
    }

    private Vector2 GetPanelLocalPos()
    {
        Vector3 world = cam.ScreenToWorldPoint(Input.mousePosition);
        return panel.InverseTransformPoint(world);
    }
}
