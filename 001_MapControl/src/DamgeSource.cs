/// <summary>
/// What damages a piece; BasePiece2.IsCanDamage compares it with the piece's own source.
/// </summary>
public enum DamgeSource
{
    None,
    Normal,
    Macthing,
    NextPieceMacthing,
    NextPieceDelete,
    Bomb,
    Skill,
    DestoryKey,
}
