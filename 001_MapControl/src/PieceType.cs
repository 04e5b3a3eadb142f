/// <summary>
/// Kind of a piece on the board; picks its prefab (ResourcesLoader.CreatePiece) and its behaviour.
/// </summary>
public enum PieceType
{
    Normal,
    Bomb_Stripe,
    Bomb_Stripe_Row,
    Bomb_Stripe_Culumn,
    Bomb_Border,
    Bomb_Wrapping,
    Bomb_Color,
    Bomb_Cross,
    Bomb_SmallCross,
    Chart,
    Rock,
    TreasureBox,
    SmallRock,
    SpaceThrough,
    SpaceNoThrough,
    Apple,
    AppleBlue,
    Key,
    HPRecoveryPiece,
    Ground,
    Parterre,
}
