/*
 * Piece effects built on EffectBase. BombGenerateEffect spawns one PieceEffect per deleted piece,
 * then each frame fades them and pulls them toward a centre point. HitEffect shows copies of the
 * hit pieces' sprites and restarts its animation. PieceEffect is the spawned sprite: its renderer
 * is fetched in Init and its sprite is chosen by colour.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombGenerateEffect : EffectBase
{
    Vector3 centerPos;
    List<PieceEffect> effectObjs = new List<PieceEffect>();

    public BombGenerateEffect() { }

    /// <summary>
    /// Null pieces are skipped. Each spawned effect gets this effect's liveTime as its own, and its
    /// start position is stored in TempPos for the lerp in Update.
    /// </summary>
    public void StartGenerateEffect(Vector3 centerPos, List<BasePiece2> deletePieces )
    {
        this.centerPos = centerPos;
        foreach (var piece in deletePieces)
        {
            if (piece != null)
            {
                var o = EffectManager.Instance.PlayAndGet(EffectManager.Name.PieceEffect, piece.transform.position) as PieceEffect;
                o.SetPieceColor(piece.PieceData.Color);
                o.SetMaxLiveTime(liveTime);
                o.SetLiveTime(liveTime);
                o.TempPos = piece.transform.position;
                effectObjs.Add(o);
            }
        }
    }
    /// <summary>
    /// As LiveTimePercentage falls from 1 to 0, per rises from 0 to 1. Alpha follows
    /// LiveTimePercentage while position moves from TempPos to centerPos, so at 0.25 a sprite is at
    /// 25% alpha and three quarters of the way to the centre.
    /// </summary>
    protected override void Update()
    {
        float per = 1 - LiveTimePercentage;

        for (int i=0;i<effectObjs.Count;i++)
        {
            Color c = effectObjs[i].SpriteRenderer.color;
            c.a = LiveTimePercentage;
            effectObjs[i].SpriteRenderer.color = c;
            effectObjs[i].transform.position = Vector3.Lerp(effectObjs[i].TempPos, centerPos, per);
        }
        base.Update();
    }
    public override void Release()
    {
        effectObjs.Clear();
        base.Release();
    }
}

public class HitEffect : EffectBase
{
    public List<SpriteRenderer> Sprites;
    public Animator _Animator;

    public HitEffect() { }

    /// <summary>
    /// All slots are hidden first. Slot i then shows hit i only when i is within Sprites and that
    /// hit is a NormalPiece2, so other hits leave their slot hidden and hits past the last slot are
    /// dropped. The animation restarts from time 0 on layer 0.
    /// </summary>
    public void PlayHitEffect(params BasePiece2[] hits)
    {
        for (int i = 0; i < Sprites.Count; i++)
        {
            Sprites[i].enabled = false;
        }
        for (int i = 0; i < hits.Length; i++) 
        {
            if (i < Sprites.Count && hits[i] is NormalPiece2)
            {
                Sprites[i].enabled = true;
                Sprites[i].transform.position = hits[i].WorldPos;
                Sprites[i].sprite = ((NormalPiece2)hits[i]).PieceSpriteRenderer.sprite;
            }
        }
        _Animator.Play("HitEffect", 0, 0);
    }
    /// <summary>
    /// Same as the params overload, taking a list.
    /// </summary>
    public void PlayHitEffect(List<BasePiece2> hits)
    {
        for (int i = 0; i < Sprites.Count; i++)
        {
            Sprites[i].enabled = false;
        }
        for (int i = 0; i < hits.Count; i++)
        {
            if (i < Sprites.Count && hits[i] is NormalPiece2)
            {
                Sprites[i].enabled = true;
                Sprites[i].transform.position = hits[i].WorldPos;
                Sprites[i].sprite = ((NormalPiece2)hits[i]).PieceSpriteRenderer.sprite;
            }
        }
        _Animator.Play("HitEffect", 0, 0);
    }
}

public class PieceEffect : EffectBase
{
    public SpriteRenderer SpriteRenderer;
    public Vector3 TempPos;

    public override void Init(EffectManager.Name _name, float liveTime, float callbackTime)
    {
        // The renderer is fetched before base.Init, so SetPieceColor works on the effect once Init
        // has run.
        SpriteRenderer = GetComponent<SpriteRenderer>();
        base.Init(_name, liveTime, callbackTime);
    }

    public void SetPieceColor(PieceColor color)
    {
        SpriteRenderer.sprite = ResourcesLoader.Instance.GetPieceSprite(color);
    }
}
