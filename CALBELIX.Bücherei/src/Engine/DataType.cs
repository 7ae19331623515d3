namespace CALBELIX.Bücherei.Engine {
    /// <summary>
    /// The type that Configuration.Read converts a stored setting to.
    /// </summary>
    public enum DataType {
        Bool,
        Int,
        Decimal,
        String
    }
}
