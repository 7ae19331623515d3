namespace CALBELIX.DBEngine
{
    /// <summary>
    /// filter types enum
    /// </summary>
    public enum DBFilterType
    {
        /// <summary>
        /// Values are set explicitly, so renumbering changes any stored or persisted filter type.
        /// </summary>
        NotEqual = 0,
        Equal = 1,
        Smaller = 2,
        Bigger = 3,
        SmallerEqual = 4,
        BiggerEqual = 5
    }
}
