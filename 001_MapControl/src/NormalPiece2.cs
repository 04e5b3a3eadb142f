/*
 * A plain coloured piece that falls, can be replaced and matches with pieces of the same colour.
 * Init sets the colour, which writes into PieceData and picks the sprite. Fall events drive an
 * optional animation controller, and deletion can play a delete effect that reuses the piece's
 * current sprite.
 */
using UnityEngine;

public class NormalPiece2 : BasePiece2
{
    protected SpriteRenderer pieceSpriteRenderer;

    public PieceColor PieceColor { get { return this.PieceData.Color; } }

    public SpriteRenderer PieceSpriteRenderer
    {
        get { return pieceSpriteRenderer; }
    }

    public override bool IsCanFall { get { return true; } }

    public override bool IsReplaceable { get { return true; } }

    public override bool IsCanMatch { get { return true; } }


    public override void Init(Vector2 index, PieceData pieceData, PuzzlePanel puzzlePanel)
    {
        base.Init(index, pieceData, puzzlePanel);
        // SetPieceColor finds the renderer on first use, so it works here before anything else has
        // set it.
        SetPieceColor(pieceData.Color);

        aniController = GetComponentInChildren<PieceAniControl>();
        if (aniController != null)
        {
            aniController.Init();
        }

        canDamgeSource = DamgeSource.Normal;
    }

    public virtual void SetPieceColor(PieceColor color)
    {
        // The colour is stored in PieceData itself, so PieceColor and matching see the new value
        // at once.
        this.PieceData.Color = color;
        if (pieceSpriteRenderer == null)
        {
            // Looked up once by the child name "sprite" and cached for later calls.
            pieceSpriteRenderer = Helper.FindChild<SpriteRenderer>(this, "sprite");
        }

        PieceSpriteRenderer.sprite = ResourcesLoader.Instance.GetPieceSprite(color);
        if (PuzzleBaseSetting.Values.Debug_IsChangePieceName)
        {
            gameObject.name = this.ToString();
        }
    }

    public override string ToString()
    {
        // Example: a piece at (3,5) gives its type name followed by " <3,5> color : " and its
        // colour.
        return Helper.GetTypeName(this.GetType()) + " <" + this.Index.x + "," + this.Index.y + "> color : " + this.PieceColor;
    }

    public override bool IsCanMatchWith(BasePiece2 other)
    {
        if (this.IsCanMatch == false || other.IsCanMatch == false)
        {
            return false;
        }
        // The cast assumes other is a NormalPiece2. The same index means the same cell, so a piece
        // never matches itself.
        if (Index == ((NormalPiece2)other).Index)
        {
            return false;
        }

        if (this.PieceColor == ((NormalPiece2)other).PieceColor)
        {
            return true;
        }
        return false;
    }

    public override void OnCreateEvent()
    {
        base.OnCreateEvent();
    }

    public override void OnDeleteEvent(bool isPlayDeleteEffect)
    {
        if (isPlayDeleteEffect)
        {
            PieceDeleteEffect deleteEffect = EffectManager.Instance.PlayAndGet<PieceDeleteEffect>(EffectManager.Name.NormalPieceDelete, transform.position);
            // With no renderer found, the effect is given a null sprite rather than skipped.
            if (pieceSpriteRenderer != null)
            {
                deleteEffect.SetSprite(pieceSpriteRenderer.sprite);
            }
            else
            {
                deleteEffect.SetSprite(null);
            }
        }
        base.OnDeleteEvent(isPlayDeleteEffect);
    }

    public override void OnStartFallEvent()
    {
        if (aniController != null)
        {
            aniController.Play(PieceAniControl.Ani.Fall);
        }
        base.OnStartFallEvent();
    }

    public override void OnEndFallEvent()
    {
        if (aniController != null)
        {
            aniController.Play(PieceAniControl.Ani.TouchDown);
        }
        base.OnEndFallEvent();
    }
}
