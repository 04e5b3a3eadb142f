/// <summary>
/// Turns aia.Param1 random destroyable, uncaught normal pieces into color bombs, reusing the
/// inherited replacement action with the type fixed.
/// </summary>
public class SkillColorBombCreate : SkillLineBombCreate {
    public SkillColorBombCreate(PuzzlePanel puzzlePanel, SkillData data) 
        : base(puzzlePanel, data) {
    }

    protected override void Phase_Prepare() {
        deletePieces = Helper.GetRandomCanDestroyNotBeCatchedNormalPieces(aia.Param1, puzzlePanel.Pool);
        ChangePieceLayer(false, deletePieces);
        CreateType = PieceType.Bomb_Color;
    } 
}
