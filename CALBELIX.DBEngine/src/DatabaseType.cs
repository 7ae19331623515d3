namespace CALBELIX.DBEngine
{
    /// <summary>
    /// list of database types
    /// </summary>
    public enum DatabaseType
    {
        /// <summary>
        /// Explicit numbers matter if database types are saved or compared numerically.
        /// </summary>
        Access = 0,
        dBASE = 1,
        Excel = 2
    }
}
