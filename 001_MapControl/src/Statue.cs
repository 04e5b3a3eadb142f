/*
 * A statue covers a block of grid cells and counts as found once each covered cell that had a
 * second piece at check time has been reported deleted. Init chooses the sprite, rotates and
 * shifts the object, and fills CheckIndexs with the covered cells. CheckAllIndexAndSetHP then sets
 * hp to the number of cells still waiting. OnDeletePiece lowers hp by one per cleared cell, and
 * IsFound becomes true at zero. DeleteStatue plays the reveal, which may briefly pause the panel,
 * then deactivates the object and reports one statue to the mission view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Statue : MonoBehaviour
{
    /// <summary>
    /// Maps every covered cell to whether it is already cleared; false means the cell still counts
    /// toward hp. StatueManager reads these keys to route deletions to this statue.
    /// </summary>
    public Dictionary<Vector2, bool> CheckIndexs;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private SpriteRenderer flash;
    [SerializeField] private Animation _Animation;
    [SerializeField] private Sprite sprite_2x1;
    [SerializeField] private Sprite sprite_4x2;
    [SerializeField] private Sprite sprite_3x6;
    /// <summary>
    /// Layer data captured in Init so BackToDefaultLayer can undo ChangeToTopLayer.
    /// </summary>
    private LayerData defLayerData;

    /// <summary>
    /// -1 means CheckAllIndexAndSetHP has not run yet, so IsFound stays false until then.
    /// Afterwards hp counts the covered cells still waiting for a deletion.
    /// </summary>
    private int hp = -1;
    public bool IsFound
    {
        get
        {
            return hp == 0 ? true : false;
        }
    }
    /// <summary>
    /// Must run before any other call, because it creates CheckIndexs and captures the default
    /// layer that BackToDefaultLayer restores.
    /// </summary>
    public void Init(Vector2 index, PieceDataType pdt)
    {
        // Kept off until DeleteStatue turns it on for the reveal.
        _Animation.enabled = false;
        CheckIndexs = new Dictionary<Vector2, bool>();
        SetSprite(index, pdt);
        SetPosAndIndexs(index, pdt);
        defLayerData = spriteRenderer.GetLayerData();
    }

    /// <summary>
    /// Adds the anchor cell first, then, per orientation, rotates the sprite about z, shifts it
    /// from the anchor grid's position and adds the other covered cells. Both axes are offset in
    /// units of PieceUnitSize.x. Example: Statue2x1_Left at (3,5) covers (3,5) and (2,5), is
    /// rotated 270 degrees and moves by (-0.5u, 1.5u), where u is PieceUnitSize.x.
    /// </summary>
    private void SetPosAndIndexs(Vector2 index, PieceDataType pdt)
    {
        // Dictionary.Add throws on a repeated key, so each case below must list only distinct
        // cells other than the anchor.
        CheckIndexs.Add(index, false);
        switch (pdt)
        {
            case PieceDataType.Statue2x1_Left:
                transform.eulerAngles = new Vector3(0, 0, 270);
                transform.position += new Vector3(-PuzzlePanel.PieceUnitSize.x * 0.5f, PuzzlePanel.PieceUnitSize.x * 1.5f);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y), false);
                break;
            case PieceDataType.Statue2x1_Right:
                transform.eulerAngles = new Vector3(0, 0, 90);
                transform.position += new Vector3(PuzzlePanel.PieceUnitSize.x * 0.5f, PuzzlePanel.PieceUnitSize.x * 1.5f);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y), false);
                break;
            case PieceDataType.Statue2x1_Up:
                transform.eulerAngles = new Vector3(0, 0, 180);
                transform.position += new Vector3(0, PuzzlePanel.PieceUnitSize.x * 2);
                CheckIndexs.Add(new Vector2(index.x, index.y + 1), false);
                break;
            case PieceDataType.Statue2x1_Down:
                transform.position += new Vector3(0, PuzzlePanel.PieceUnitSize.x);
                CheckIndexs.Add(new Vector2(index.x, index.y - 1), false);
                break;
            // Covers six cells: three columns running left from the anchor, on the anchor row and
            // the row below it.
            case PieceDataType.Statue2x3_Left:
                transform.eulerAngles = new Vector3(0, 0, 270);
                transform.position += new Vector3(-PuzzlePanel.PieceUnitSize.x * 1, PuzzlePanel.PieceUnitSize.x);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y), false);
                CheckIndexs.Add(new Vector2(index.x - 2, index.y), false);
                CheckIndexs.Add(new Vector2(index.x, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x - 2, index.y - 1), false);
                break;
            case PieceDataType.Statue2x3_Right:
                transform.eulerAngles = new Vector3(0, 0, 90);
                transform.position += new Vector3(PuzzlePanel.PieceUnitSize.x * 1, PuzzlePanel.PieceUnitSize.x);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y), false);
                CheckIndexs.Add(new Vector2(index.x + 2, index.y), false);
                CheckIndexs.Add(new Vector2(index.x, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x + 2, index.y - 1), false);
                break;
            // Up grows upward in y and rightward in x; Down, below, mirrors it by growing down and
            // left.
            case PieceDataType.Statue2x3_Up:
                transform.eulerAngles = new Vector3(0, 0, 180);
                transform.position += new Vector3(PuzzlePanel.PieceUnitSize.x * 0.5f, PuzzlePanel.PieceUnitSize.x * 2.5f);
                CheckIndexs.Add(new Vector2(index.x, index.y + 1), false);
                CheckIndexs.Add(new Vector2(index.x, index.y + 2), false);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y), false);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y + 1), false);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y + 2), false);
                break;
            case PieceDataType.Statue2x3_Down:
                transform.position += new Vector3(-PuzzlePanel.PieceUnitSize.x * 0.5f, PuzzlePanel.PieceUnitSize.x * 0.5f);
                CheckIndexs.Add(new Vector2(index.x, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x, index.y - 2), false);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y), false);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y - 2), false);
                break;
            // Covers fifteen cells: five columns running left from the anchor, across three rows
            // going down.
            case PieceDataType.Statue3x6_Left:
                transform.eulerAngles = new Vector3(0, 0, 270);
                transform.position += new Vector3(-PuzzlePanel.PieceUnitSize.x * 2, PuzzlePanel.PieceUnitSize.x * 0.5f);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y), false);
                CheckIndexs.Add(new Vector2(index.x - 2, index.y), false);
                CheckIndexs.Add(new Vector2(index.x - 3, index.y), false);
                CheckIndexs.Add(new Vector2(index.x - 4, index.y), false);
                CheckIndexs.Add(new Vector2(index.x, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x - 2, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x - 3, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x - 4, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x, index.y - 2), false);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y - 2), false);
                CheckIndexs.Add(new Vector2(index.x - 2, index.y - 2), false);
                CheckIndexs.Add(new Vector2(index.x - 3, index.y - 2), false);
                CheckIndexs.Add(new Vector2(index.x - 4, index.y - 2), false);
                break;
            case PieceDataType.Statue3x6_Right:
                transform.eulerAngles = new Vector3(0, 0, 90);
                transform.position += new Vector3(PuzzlePanel.PieceUnitSize.x * 2, PuzzlePanel.PieceUnitSize.x * 0.5f);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y), false);
                CheckIndexs.Add(new Vector2(index.x + 2, index.y), false);
                CheckIndexs.Add(new Vector2(index.x + 3, index.y), false);
                CheckIndexs.Add(new Vector2(index.x + 4, index.y), false);
                CheckIndexs.Add(new Vector2(index.x, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x + 2, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x + 3, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x + 4, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x, index.y - 2), false);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y - 2), false);
                CheckIndexs.Add(new Vector2(index.x + 2, index.y - 2), false);
                CheckIndexs.Add(new Vector2(index.x + 3, index.y - 2), false);
                CheckIndexs.Add(new Vector2(index.x + 4, index.y - 2), false);
                break;
            // Covers three columns to the right, across five rows going up from the anchor.
            case PieceDataType.Statue3x6_Up:
                transform.eulerAngles = new Vector3(0, 0, 180);
                transform.position += new Vector3(PuzzlePanel.PieceUnitSize.x * 1, PuzzlePanel.PieceUnitSize.x * 3.5f);
                CheckIndexs.Add(new Vector2(index.x, index.y + 1), false);
                CheckIndexs.Add(new Vector2(index.x, index.y + 2), false);
                CheckIndexs.Add(new Vector2(index.x, index.y + 3), false);
                CheckIndexs.Add(new Vector2(index.x, index.y + 4), false);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y), false);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y + 1), false);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y + 2), false);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y + 3), false);
                CheckIndexs.Add(new Vector2(index.x + 1, index.y + 4), false);
                CheckIndexs.Add(new Vector2(index.x + 2, index.y), false);
                CheckIndexs.Add(new Vector2(index.x + 2, index.y + 1), false);
                CheckIndexs.Add(new Vector2(index.x + 2, index.y + 2), false);
                CheckIndexs.Add(new Vector2(index.x + 2, index.y + 3), false);
                CheckIndexs.Add(new Vector2(index.x + 2, index.y + 4), false);
                break;
            case PieceDataType.Statue3x6_Down:
                transform.position += new Vector3(-PuzzlePanel.PieceUnitSize.x, -PuzzlePanel.PieceUnitSize.x * 0.5f);
                CheckIndexs.Add(new Vector2(index.x, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x, index.y - 2), false);
                CheckIndexs.Add(new Vector2(index.x, index.y - 3), false);
                CheckIndexs.Add(new Vector2(index.x, index.y - 4), false);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y), false);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y - 2), false);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y - 3), false);
                CheckIndexs.Add(new Vector2(index.x - 1, index.y - 4), false);
                CheckIndexs.Add(new Vector2(index.x - 2, index.y), false);
                CheckIndexs.Add(new Vector2(index.x - 2, index.y - 1), false);
                CheckIndexs.Add(new Vector2(index.x - 2, index.y - 2), false);
                CheckIndexs.Add(new Vector2(index.x - 2, index.y - 3), false);
                CheckIndexs.Add(new Vector2(index.x - 2, index.y - 4), false);
                break;
            // Any other type keeps only the anchor cell, with no rotation or offset.
            default:

                break;
        }
    }

    /// <summary>
    /// Picks one of three sprites by size family and renames the object from its anchor and type,
    /// for example Statue&lt;3,5&gt; - Statue2x1_Left. An unlisted type keeps the prefab's sprite
    /// and name.
    /// </summary>
    private void SetSprite(Vector2 index, PieceDataType pdt)
    {
        if (pdt == PieceDataType.Statue2x1_Left || pdt == PieceDataType.Statue2x1_Right ||
            pdt == PieceDataType.Statue2x1_Up || pdt == PieceDataType.Statue2x1_Down)
        {
            name = string.Format("Statue<{0},{1}> - {2}", (int)index.x, (int)index.y, pdt);
            spriteRenderer.sprite = sprite_2x1;
        }
        if (pdt == PieceDataType.Statue2x3_Left || pdt == PieceDataType.Statue2x3_Right ||
            pdt == PieceDataType.Statue2x3_Up || pdt == PieceDataType.Statue2x3_Down)
        {
            name = string.Format("Statue<{0},{1}> - {2}", (int)index.x, (int)index.y, pdt);
            spriteRenderer.sprite = sprite_4x2;
        }
        if (pdt == PieceDataType.Statue3x6_Left || pdt == PieceDataType.Statue3x6_Right ||
            pdt == PieceDataType.Statue3x6_Up || pdt == PieceDataType.Statue3x6_Down)
        {
            name = string.Format("Statue<{0},{1}> - {2}", (int)index.x, (int)index.y, pdt);
            spriteRenderer.sprite = sprite_3x6;
        }
        // The flash overlay copies the main sprite so the effect matches the statue's shape.
        flash.sprite = spriteRenderer.sprite;
    }

    /// <summary>
    /// Runs only once, because later calls see a non-negative hp and return. This matters because
    /// StatueManager calls it once per covered cell. Each cell whose grid has a second piece stays
    /// false and adds one to hp; other cells are marked true at once. Example: a 2x1 statue with a
    /// second piece on one of its two cells ends with hp 1, and with none it ends at 0 and is found
    /// immediately.
    /// </summary>
    public void CheckAllIndexAndSetHP(PuzzlePanel puzzlePanel)
    {
        if (hp >= 0)
        {
            return;
        }
        hp = 0;
        // Iterates a copy because writing values into CheckIndexs while enumerating it would
        // invalidate the enumerator.
        var keys = new Dictionary<Vector2, bool>(CheckIndexs);
        foreach (var item in keys)
        {
            var grid = puzzlePanel.Pool.GetGrid(item.Key);
            if (grid == null)
            {
                Debug.LogError(string.Format("StatueManager->CheckAllIndexAndSetHP('{0}') Error :  can't put statue in index'{1}' where is no any grid ...", name, item.Key));
                continue;
            }
            if (grid.IsHadSecondPiece)
            {
                CheckIndexs[item.Key] = false;
                hp++;
            }
            else
            {
                CheckIndexs[item.Key] = true;
            }
        }
    }

    /// <summary>
    /// Lowers hp at most once per cell, since a cell already marked true is ignored and repeat
    /// deletions at the same index do not count twice. The index must be a key of CheckIndexs, or
    /// the indexer throws.
    /// </summary>
    public void OnDeletePiece(Vector2 index, PuzzlePanel puzzlePanel)
    {
        if (!CheckIndexs[index])
        {
            hp--;
            CheckIndexs[index] = true;

            if (PuzzleTester.Instance.IsShowStatueTest)
            {
                Debug.Log(name + "HP => " + hp + "\n");
            }
        }
    }

    /// <summary>
    /// Starts the reveal. The object stays active, so IsDelete stays false, until the coroutine
    /// finishes.
    /// </summary>
    public void DeleteStatue(PuzzlePanel puzzlePanel)
    {
        _Animation.enabled = true;
        _Animation.Play();
        StartCoroutine(StatueDeleteEffectProgress(puzzlePanel));
    }

    /// <summary>
    /// Deletion is signalled by deactivation at the end of StatueDeleteEffectProgress.
    /// </summary>
    public bool IsDelete()
    {
        return !gameObject.activeSelf;
    }

    public void ChangeToTopLayer()
    {
        spriteRenderer.ChangeLayer(PuzzleBaseSetting.Values.TopLayer);
    }

    public void BackToDefaultLayer()
    {
        // Relies on defLayerData having been captured in Init.
        spriteRenderer.ChangeLayer(defLayerData);
    }
    /// <summary>
    /// When missions remain, it shows a back fade, pauses the panel and draws the statue on the top
    /// layer for one second, then restores layer, state and fade in reverse order. When all
    /// missions are already complete it skips that pause. In both cases it then hides the statue
    /// and adds one statue to the mission count.
    /// </summary>
    private IEnumerator StatueDeleteEffectProgress(PuzzlePanel puzzlePanel)
    {
        var mw = PuzzleUIManager.Instance.Main;
        if (!mw.IsAllMissionComplete())
        {
            mw.ShowBackFade(true);
            puzzlePanel.PauseGameState();
            ChangeToTopLayer();
            yield return new WaitForSeconds(1f);
            BackToDefaultLayer();
            puzzlePanel.ContinueGameState();
            mw.ShowBackFade(false);
        }
        gameObject.SetActive(false);
        mw.MissionView.AddValue(DeleteTarget.Statue, 1);
    }

}
