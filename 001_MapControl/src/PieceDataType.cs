/// <summary>
/// Stage layout codes; a cell lists one or more. Stage files store the names
/// (see StageFileLoader). PieceDataTable turns a code into a piece (ToPieceData) or a cell type
/// (ToGridType); statue codes are read by StatueManager. The warp codes must be 200..213
/// (PieceDataTable.ToGridType).
/// </summary>
public enum PieceDataType
{
    NoPiece,

    StripeBomb,
    BorderBomb,
    ColorBomb,
    LineBomb,
    WrappingBomb,
    SmallCrossBomb,
    CrossBomb,

    Chart_HP1,
    Chart_HP2,
    Chart_HP3,
    Chart_Orange_HP1,
    Chart_Blue_HP1,

    Piece_Through,
    Piece_NoThrough,

    TreasureBox_HP4,
    TreasureBox_HP2,

    Rock_HP1,
    Rock_HP2,
    Rock_HP3,
    Rock_TB_HP1,
    Rock_TB_HP2,
    Rock_TB_HP3,

    Apple_MC1,
    Apple_MC2,
    Apple_MC3,
    Apple_MC4,
    Apple_MC5,
    AppleBlue_SG1,
    AppleBlue_SG2,
    AppleBlue_SG3,
    AppleBlue_SG4,
    AppleBlue_SG5,

    Small_Rock,

    Key_1,
    Key_2,
    Key_3,
    HPRecoveryPiece,

    Color_Purple,
    Color_Yellow,
    Color_Pink,
    Color_Green,
    Color_Blue,
    Color_Red,

    Statue_Ground_Hp1,
    Statue_Ground_Hp2,
    Parterre,

    Grid_BornPoint,
    Grid_SpaceThrough,
    Grid_SpaceNoThrough,
    Grid_CanPutNoThroughGrid,
    Grid_KeyHole,

    Statue2x1_Left,
    Statue2x1_Right,
    Statue2x1_Up,
    Statue2x1_Down,
    Statue2x3_Left,
    Statue2x3_Right,
    Statue2x3_Up,
    Statue2x3_Down,
    Statue3x6_Left,
    Statue3x6_Right,
    Statue3x6_Up,
    Statue3x6_Down,

    Warp_Blue_Out = 200,
    Warp_Blue_In = 201,
    Warp_Cian_Out = 202,
    Warp_Cian_In = 203,
    Warp_Green_Out = 204,
    Warp_Green_In = 205,
    Warp_Orange_Out = 206,
    Warp_Orange_In = 207,
    Warp_Purple_Out = 208,
    Warp_Purple_In = 209,
    Warp_Red_Out = 210,
    Warp_Red_In = 211,
    Warp_Yellow_Out = 212,
    Warp_Yellow_In = 213,
}
