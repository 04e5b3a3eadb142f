/// <summary>
/// Piece sounds asked for once per piece: falling, landing, skill point.
/// The SE list holds no fall, landing or skill-point sound, so these play nothing; once SE has
/// them, each should sound at most once a frame however many pieces ask (as ComboSEPlayer does
/// for deletions).
/// </summary>
public class PieceSEPlayer
{
    public PieceSEPlayer()
    {
    }

    public void PlayPieceFallSE()
    {
    }

    public void PlayPieceFallOverSE()
    {
    }

    public void PlayAddSkillPointSE()
    {
    }
}
