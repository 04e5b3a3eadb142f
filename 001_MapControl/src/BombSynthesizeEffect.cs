/*
 * Effect that shows two pieces side by side; after Init, SetSprite picks each side's sprite from
 * the piece passed in.
 */
using UnityEngine;

public class BombSynthesizeEffect : EffectBase {

    [SerializeField]
    SpriteRenderer bomb_left;
    [SerializeField]
    SpriteRenderer bomb_right;

    public override void Init(EffectManager.Name _name, float liveTime, float callbackTime) {
        base.Init(_name, liveTime, callbackTime);    
    }

    /// <summary>
    /// スプライトをセット
    /// </summary>
    /// <param name="bp1">左のピース</param>
    /// <param name="bp2">右のピース</param>
    public void SetSprite(BasePiece2 bp1, BasePiece2 bp2) {
        // Each side is decided on its own: a Bomb_Color piece gets the shared "ColorBig" sprite,
        // any other type gets the plain sprite for its PieceData color, so bp1 and bp2 must be
        // non-null.
        if (bp1.PieceType == PieceType.Bomb_Color) {
            bomb_left.sprite = ResourcesLoader.Instance.GetSprite(PuzzleBaseSetting.KomaSpritePath("ColorBig"));
        } else {
            bomb_left.sprite = ResourcesLoader.Instance.GetPieceSprite(bp1.PieceData.Color);
        }
        if (bp2.PieceType == PieceType.Bomb_Color) {
            bomb_right.sprite = ResourcesLoader.Instance.GetSprite(PuzzleBaseSetting.KomaSpritePath("ColorBig"));
        } else {
            bomb_right.sprite = ResourcesLoader.Instance.GetPieceSprite(bp2.PieceData.Color);
        }

    }

}
