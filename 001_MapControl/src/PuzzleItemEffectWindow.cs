/*
 * Plays the effects of items chosen before a puzzle. The window shows one icon per selected item,
 * and the UseItem coroutine applies the items under a dark overlay. For each bomb item it picks a
 * random destroyable piece, plays a deploy effect there and hides the piece. After one second it
 * swaps that piece for a bomb and lifts the bomb to the top layer for another second. The skill
 * gauge item fills the gauge at the end, or after a two-second wait when no bomb item was chosen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class PuzzleItemEffectWindow : WindowBase
{
    [SerializeField]
    private Image black;

    [SerializeField]
    private GameObject iconItem1;
    [SerializeField]
    private GameObject iconItem2;
    [SerializeField]
    private GameObject iconItem3;

    List<Item> items;
    protected override void OnOpenBeforeAni(WindowParameter p)
    {
        items = (p as ToItemEffectWindow).SelectedItem;

        // Each icon is tied to one item, so any subset of the three icons can show at once.
        iconItem1.SetActive(items.Contains(Item.SkillGaugeMax));
        iconItem2.SetActive(items.Contains(Item.ColorBombDeploy));
        iconItem3.SetActive(items.Contains(Item.LineBombDeploy));

        black.enabled = true;
    }

    public IEnumerator UseItem(PiecePool piecePool)
    {
        black.enabled = true;

        // Both targets are chosen before either is deleted, so the two effects play during the
        // same one-second wait.
        if (items.Contains(Item.ColorBombDeploy) ||
            items.Contains(Item.LineBombDeploy))
        {
            // An empty DeleteInfo has IsFinded false and no NewPiece, so an unselected bomb passes
            // through DeletePiece and the layer reset with no effect.
            DeleteInfo colorDei = new DeleteInfo();
            if (items.Contains(Item.ColorBombDeploy))
            {
                colorDei = GetDeleteInfo(Item.ColorBombDeploy, piecePool);
            }

            DeleteInfo lineDei = new DeleteInfo();
            if (items.Contains(Item.LineBombDeploy))
            {
                lineDei = GetDeleteInfo(Item.LineBombDeploy, piecePool);
            }

            yield return new WaitForSeconds(1f);

            if (items.Contains(Item.ColorBombDeploy))
            {
                DeletePiece(colorDei, piecePool);
            }

            if (items.Contains(Item.LineBombDeploy))
            {
                DeletePiece(lineDei, piecePool);
            }

            yield return new WaitForSeconds(1f);

            // DeletePiece sets NewPiece, and because DeleteInfo is a class the change is visible
            // here. NewPiece stays null if no piece was found or the delete failed.
            if (colorDei.NewPiece != null)
            {
                colorDei.NewPiece.BackToDefaultLayer();
            }

            if (lineDei.NewPiece != null)
            {
                lineDei.NewPiece.BackToDefaultLayer();
            }

            if (items.Contains(Item.SkillGaugeMax))
            {
                PuzzleUIManager.Instance.Main.AddSkillGaugeByPercentage(1f);
            }
        }
        else if (items.Contains(Item.SkillGaugeMax))
        {
            yield return new WaitForSeconds(2f);
            PuzzleUIManager.Instance.Main.AddSkillGaugeByPercentage(1f);
        }

        black.enabled = false;
    }


    /// <summary>
    /// Returns null for any item other than the two bomb items; only bomb items are passed in.
    /// </summary>
    private PieceData GetItemData(PieceColor pc, Item _item)
    {
        PieceData pd = null;
        switch (_item)
        {
            case Item.LineBombDeploy:
                pd = new PieceData(PieceType.Bomb_Cross, pc);
                break;
            case Item.ColorBombDeploy:
                pd = new PieceData(PieceType.Bomb_Color, pc);
                break;
        }

        return pd;
    }

    DeleteInfo GetDeleteInfo(Item _item,
        PiecePool piecePool)
    {
        DeleteInfo info = new DeleteInfo();
        info.Item = _item;

        // Asks for one destroyable piece. An empty result leaves IsFinded false, so DeletePiece
        // later does nothing.
        List<BasePiece2> pieces = piecePool.GetRandomCanDestroyPieces(1, true);
        if (pieces.Count == 0)
        {
            return info;
        }

        info.IsFinded = true;
        info.Color = pieces[0].PieceData.Color;
        info.Index = pieces[0].Index;

        EffectManager.Name effectName = EffectManager.Name.PassiveSkillSelectPoint;
        if (_item == Item.ColorBombDeploy)
            effectName = EffectManager.Name.Item_ColorBombDeploy;

        if (_item == Item.LineBombDeploy)
        {
            effectName = EffectManager.Name.Item_CrossBombDeploy;
            // The cross bomb ignores the picked piece's color and always uses Color04; the color
            // bomb keeps the piece's color.
            info.Color = PieceColor.Color04;
        }

        EffectBase effectBase = EffectManager.Instance.PlayAndGet(effectName, pieces[0].WorldPos, null);
        pieces[0].Hide(true);

        return info;
    }

    void DeletePiece(DeleteInfo di, PiecePool piecePool)
    {
        if (!di.IsFinded) return;

        // AddPiece runs at the same index with the bomb data only after a successful delete. A
        // failed delete leaves the hidden piece as it is and plays no sound.
        var result = piecePool.DeletePiece(di.Index,
            false, DamgeSource.Skill, true);

        if (result)
        {
            PieceData pd = GetItemData(di.Color, di.Item);
            var newPiece = piecePool.AddPiece(di.Index, pd, false);

            di.NewPiece = newPiece;

            di.NewPiece.ChangeLayer(PuzzleBaseSetting.Values.TopLayer);

            SoundManager.Instance.PlaySE(SE.ItemChangePiece, false);
        }
    }

    /// <summary>
    /// Carries one bomb's target from selection to replacement across the coroutine's waits.
    /// </summary>
    private class DeleteInfo
    {
        public bool IsFinded = false;
        public Vector2 Index;
        public PieceColor Color;
        public Item Item;
        public BasePiece2 NewPiece;
    }
}


public class ToItemEffectWindow : WindowParameter
{
    public List<Item> SelectedItem = new List<Item>();
}
