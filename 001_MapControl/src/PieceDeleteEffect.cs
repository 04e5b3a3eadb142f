using UnityEngine;

/// <summary>
/// The burst of a deleted piece, drawn with the piece's sprite.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class PieceDeleteEffect : EffectBase
{
    public void SetSprite(Sprite s)
    {
        GetComponent<SpriteRenderer>().sprite = s;
    }
}
