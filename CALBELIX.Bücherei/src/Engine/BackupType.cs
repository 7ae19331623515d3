namespace CALBELIX.Bücherei.Engine {
    /// <summary>
    /// Write copies the database into the backup folder, Read copies the backup back.
    /// </summary>
    public enum BackupType {
        Read,
        Write
    }
}
