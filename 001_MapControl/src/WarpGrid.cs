/*
 * A warp cell that is either an entrance or an exit. Init shows only the matching sprite and
 * particle effect and picks the sprite by warp colour, and PlayEffect plays the particles of that
 * side.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarpGrid : Grid
{
    public enum WarpID
    {
        Blue,
        Cian,
        Green,
        Orange,
        Purple,
        Red,
        Yellow,
    }

    public WarpID WID { get; private set; }
    public SpriteRenderer In_Sprite;
    public ParticleSystem In_Effect;
    public SpriteRenderer Out_Sprite;
    public ParticleSystem Out_Effect;

    public List<Sprite> colorSprites = new List<Sprite>();
    public List<Color> effectColor = new List<Color>();

    protected override bool isPlaceable
    {
        get { return false; }
    }
    public override bool IsCanBevelFall
    {
        get { return false; }
    }
    /// <summary>
    /// base.Init must run first, because it sets Data, which this method reads. colorSprites needs
    /// an entry at each WarpID's position; for example, Yellow reads index 6.
    /// </summary>
    public override void Init(Vector2 index, PiecePool pool, GridData data)
    {
        base.Init(index, pool, data);
        WID = data.WarpID;

        if (data.IsWarpIn)
        {
            Out_Sprite.gameObject.SetActive(false);
            Out_Effect.gameObject.SetActive(false);
            SetTexture(In_Sprite);
        }
        else
        {
            In_Sprite.gameObject.SetActive(false);
            In_Effect.gameObject.SetActive(false);
            SetTexture(Out_Sprite);
        }

        // Overwrites the name set by the base to add the warp ID and the direction.
        name = "Grid <" + index.x + "," + index.y + "> type : " + Type + " '" + WID + ", " + (Data.IsWarpIn ? "In'" : "Out'");
    }

    public void PlayEffect()
    {
        if (Data.IsWarpIn) In_Effect.Play();
        else Out_Effect.Play();
    }

    void SetEffectColor(ParticleSystem peffect)
    {
        peffect.startColor = effectColor[((int)Data.WarpID)];
    }

    void SetTexture(SpriteRenderer _sprite)
    {
        _sprite.sprite = colorSprites[((int)Data.WarpID)];
    }
}
