/*
 * Single-sprite effect whose image is chosen by SetPieceType after Init, from the piece color and
 * type.
 */
using UnityEngine;

/// <summary>
/// 虹の連鎖によって発生したエフェクト
/// </summary>
public class ColorBombPieceEffect : EffectBase {
    
    /// <summary>
    /// 画像表示エフェクト
    /// </summary>
    [SerializeField]
    SpriteRenderer spriteRenderer;

    public override void Init(EffectManager.Name _name, float liveTime, float callbackTime) {
        base.Init(_name, liveTime, callbackTime);
    }

    /// <summary>
    /// ピースによって切り替える
    /// </summary>
    /// <param name="color">ピースの色</param>
    /// <param name="pt">ピースの種類</param>
    public void SetPieceType(PieceColor color, PieceType pt) {
        // Cross and Wrapping bombs get their bomb-specific sprite for the color; every other
        // PieceType, including other bombs, falls back to the plain color sprite.
        if (pt == PieceType.Bomb_Cross) {
            spriteRenderer.sprite = ResourcesLoader.Instance.GetCrossBombSprite(color);
        } else if (pt == PieceType.Bomb_Wrapping) {
            spriteRenderer.sprite = ResourcesLoader.Instance.GetWrappingBombSprite(color);
        } else {
            spriteRenderer.sprite = ResourcesLoader.Instance.GetPieceSprite(color);
        }
    }
}
