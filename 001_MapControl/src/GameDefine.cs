public static class GameDefine
{
    /// <summary>
    /// Server obj_kind values.
    /// </summary>
    public enum ObjectKind
    {
        /// <summary>
        /// Extra character reward: listed by name only, without a count.
        /// </summary>
        ExChara_Kind = 240,
    }
}
