/*
 * Turns a level-layout code (PieceDataType) into runtime data. ToPieceData builds the PieceData
 * placed in a cell, and ToGridType builds the GridData for the cell itself. Both methods are
 * static and keep no state, so callers use them without an instance even though the class is a
 * MonoBehaviour. ToPieceData can return null, which means the cell holds no piece. ToGridType
 * never returns null and falls back to a Normal grid for any code it does not handle.
 */
using UnityEngine;

public class PieceDataTable : MonoBehaviour
{
    /// <summary>
    /// The method starts from a Normal piece in color pc. Bomb, space, treasure box and small rock
    /// codes change only its PieceType and keep pc. The other codes replace the object with a
    /// subclass or a fixed-color piece, and pc is then ignored. NoPiece and any code not listed
    /// return null, so callers must handle a missing piece.
    /// </summary>
    public static PieceData ToPieceData(PieceDataType _type, PieceColor pc)
    {
        PieceData pd = new PieceData(PieceType.Normal, pc);

        if (_type == PieceDataType.StripeBomb) {
            pd.PieceType = PieceType.Bomb_Stripe;
        } else if (_type == PieceDataType.BorderBomb) {
            pd.PieceType = PieceType.Bomb_Border;
        } else if (_type == PieceDataType.ColorBomb) {
            pd.PieceType = PieceType.Bomb_Color;
        } else if (_type == PieceDataType.LineBomb) {
            // Random.Range with int arguments excludes the upper bound, so the result is 0 or 1
            // with equal chance: 1 gives a row stripe and 0 a column stripe. The choice is made
            // again on every call, so the same layout code can yield different bombs.
            pd.PieceType = Random.Range(0, 2) == 1 ? PieceType.Bomb_Stripe_Row : PieceType.Bomb_Stripe_Culumn;
        } else if (_type == PieceDataType.WrappingBomb) {
            pd.PieceType = PieceType.Bomb_Wrapping;
            // This is the only bomb given an explicit Hp of 1; the other bombs keep whatever Hp
            // the PieceData constructor sets.
            pd.Hp = 1;
        } else if (_type == PieceDataType.SmallCrossBomb) {
            pd.PieceType = PieceType.Bomb_SmallCross;
        } else if (_type == PieceDataType.CrossBomb) {
            pd.PieceType = PieceType.Bomb_Cross;
        } else if (_type == PieceDataType.Chart_HP1) {
            // The second argument follows the HP number in the enum name, so Chart_HP1 to
            // Chart_HP3 pass 1 to 3. The Orange and Blue variants change the first argument and
            // pass 1 as the second.
            pd = new ChartPieceData(1, 1);
        } else if (_type == PieceDataType.Chart_HP2) {
            pd = new ChartPieceData(1, 2);
        } else if (_type == PieceDataType.Chart_HP3) {
            pd = new ChartPieceData(1, 3);
        } else if (_type == PieceDataType.Chart_Orange_HP1) {
            pd = new ChartPieceData(2, 1);
        } else if (_type == PieceDataType.Chart_Blue_HP1) {
            pd = new ChartPieceData(3, 1);
        } else if (_type == PieceDataType.Piece_Through) {
            pd.PieceType = PieceType.SpaceThrough;
        } else if (_type == PieceDataType.Piece_NoThrough) {
            pd.PieceType = PieceType.SpaceNoThrough;
        } else if (_type == PieceDataType.TreasureBox_HP4) {
            pd.PieceType = PieceType.TreasureBox;
            // Both treasure box codes share one PieceType and differ only in starting Hp, 4 or 2.
            pd.Hp = 4;
        } else if (_type == PieceDataType.TreasureBox_HP2) {
            pd.PieceType = PieceType.TreasureBox;
            pd.Hp = 2;
        } else if (_type == PieceDataType.Rock_HP1) {
            // The bool is true only for the Rock_TB codes, and RockPiece turns those into an apple
            // piece when they are destroyed. The int follows the HP number in the name.
            pd = new RockPieceData(false, 1);
        } else if (_type == PieceDataType.Rock_HP2) {
            pd = new RockPieceData(false, 2);
        } else if (_type == PieceDataType.Rock_HP3) {
            pd = new RockPieceData(false, 3);
        } else if (_type == PieceDataType.Rock_TB_HP1) {
            pd = new RockPieceData(true, 1);
        } else if (_type == PieceDataType.Rock_TB_HP2) {
            pd = new RockPieceData(true, 2);
        } else if (_type == PieceDataType.Rock_TB_HP3) {
            pd = new RockPieceData(true, 3);
        } else if (_type == PieceDataType.Apple_MC1) {
            // The first argument follows the number in the enum name, 1 to 5. The AppleBlue
            // branches pass the same numbers and add PieceType.AppleBlue.
            pd = new ApplePieceData(1, 1);
        } else if (_type == PieceDataType.Apple_MC2) {
            pd = new ApplePieceData(2, 1);
        } else if (_type == PieceDataType.Apple_MC3) {
            pd = new ApplePieceData(3, 1);
        } else if (_type == PieceDataType.Apple_MC4) {
            pd = new ApplePieceData(4, 1);
        } else if (_type == PieceDataType.Apple_MC5) {
            pd = new ApplePieceData(5, 1);
        } else if (_type == PieceDataType.AppleBlue_SG1) {
            pd = new ApplePieceData(1, PieceType.AppleBlue, 1);
        } else if (_type == PieceDataType.AppleBlue_SG2) {
            pd = new ApplePieceData(2, PieceType.AppleBlue, 1);
        } else if (_type == PieceDataType.AppleBlue_SG3) {
            pd = new ApplePieceData(3, PieceType.AppleBlue, 1);
        } else if (_type == PieceDataType.AppleBlue_SG4) {
            pd = new ApplePieceData(4, PieceType.AppleBlue, 1);
        } else if (_type == PieceDataType.AppleBlue_SG5) {
            pd = new ApplePieceData(5, PieceType.AppleBlue, 1);
        } else if (_type == PieceDataType.Small_Rock) {
            pd.PieceType = PieceType.SmallRock;
        } else if (_type == PieceDataType.NoPiece) {
            // An explicit null marks a cell with no piece, which is the same result an unknown
            // code gives.
            pd = null;
        } else if (_type == PieceDataType.Key_1) {
            pd = new KeyPieceData(0);
        } else if (_type == PieceDataType.Key_2) {
            pd = new KeyPieceData(20);
        } else if (_type == PieceDataType.Key_3) {
            pd = new KeyPieceData(30);
        } else if (_type == PieceDataType.HPRecoveryPiece) {
            // IsLoop is set through a cast because pd is typed as PieceData; the cast succeeds
            // because pd was just assigned an HPRecoveryPieceData.
            pd = new HPRecoveryPieceData(40);
            (pd as HPRecoveryPieceData).IsLoop = true;
        } else if (_type == PieceDataType.Color_Purple) {
            // Color codes fix the color whatever pc is, e.g. Color_Purple always yields
            // PieceColor.Color01.
            pd = new PieceData(PieceType.Normal, PieceColor.Color01);
        } else if (_type == PieceDataType.Color_Yellow) {
            pd = new PieceData(PieceType.Normal, PieceColor.Color02);
        } else if (_type == PieceDataType.Color_Pink) {
            pd = new PieceData(PieceType.Normal, PieceColor.Color03);
        } else if (_type == PieceDataType.Color_Green) {
            pd = new PieceData(PieceType.Normal, PieceColor.Color04);
        } else if (_type == PieceDataType.Color_Blue) {
            pd = new PieceData(PieceType.Normal, PieceColor.Color05);
        } else if (_type == PieceDataType.Color_Red) {
            pd = new PieceData(PieceType.Normal, PieceColor.Color06);
        } else if (_type == PieceDataType.Statue_Ground_Hp1) {
            pd = new GroundPieceData(1);
        } else if (_type == PieceDataType.Statue_Ground_Hp2) {
            pd = new GroundPieceData(2);
        } else if (_type == PieceDataType.Parterre)
        {
            pd = new ParterrePieceData(3, 3);
        }
        
        else {
            pd = null;
        }

        return pd;
    }

    /// <summary>
    /// The method starts from a Normal grid and changes it only for grid-feature codes. Piece codes
    /// therefore map to a Normal grid, so both methods can be called on the same layout code.
    /// </summary>
    public static GridData ToGridType(PieceDataType _type)
    {
        GridData gridData = new GridData(GridType.Normal);

        if (_type == PieceDataType.Grid_BornPoint) {
            gridData.GridType = GridType.BornPoint;
        } else if (_type == PieceDataType.Grid_SpaceThrough) {
            gridData.GridType = GridType.SpaceThrough;
        } else if (_type == PieceDataType.Grid_SpaceNoThrough) {
            gridData.GridType = GridType.SpaceNoThrough;
        } else if (_type == PieceDataType.Grid_CanPutNoThroughGrid) {
            gridData.GridType = GridType.CanPutNoThroughGrid;
        } else if (_type == PieceDataType.Grid_KeyHole) {
            gridData.GridType = GridType.KeyHole;
        } else if ((int)_type >= 200 && (int)_type < 214) {
            switch (_type) {
                case PieceDataType.Warp_Blue_Out:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Blue, false);
                case PieceDataType.Warp_Blue_In:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Blue, true);
                case PieceDataType.Warp_Cian_Out:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Cian, false);
                case PieceDataType.Warp_Cian_In:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Cian, true);
                case PieceDataType.Warp_Green_Out:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Green, false);
                case PieceDataType.Warp_Green_In:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Green, true);
                case PieceDataType.Warp_Orange_Out:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Orange, false);
                case PieceDataType.Warp_Orange_In:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Orange, true);
                case PieceDataType.Warp_Purple_Out:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Purple, false);
                case PieceDataType.Warp_Purple_In:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Purple, true);
                case PieceDataType.Warp_Red_Out:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Red, false);
                case PieceDataType.Warp_Red_In:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Red, true);
                case PieceDataType.Warp_Yellow_Out:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Yellow, false);
                case PieceDataType.Warp_Yellow_In:
                    return new GridData(GridType.Warp, WarpGrid.WarpID.Yellow, true);
            }
        }

        return gridData;
    }
}
