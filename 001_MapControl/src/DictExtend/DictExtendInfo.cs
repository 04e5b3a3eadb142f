namespace DictExtend
{
    /// <summary>
    /// PiecePool imports this namespace; the dictionary comparers it uses are global (Helper.cs), so
    /// nothing else lives here.
    /// </summary>
    public static class DictExtendInfo
    {
    }
}
