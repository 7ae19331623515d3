using System.IO;

namespace Jalbebex.Installer.Compression
{
    /// <summary>
    /// Describes one file of a <see cref="ZipArchive"/>.
    /// </summary>
    public sealed class ZipFileInfo
    {
        private readonly System.IO.Compression.ZipArchiveEntry entry;

        internal ZipFileInfo(System.IO.Compression.ZipArchiveEntry entry)
        {
            this.entry = entry;
        }

        /// <summary>
        /// Gets the path of the file inside the archive, with "/" between its folders; a folder
        /// entry ends with "/".
        /// </summary>
        public string Name
        {
            get
            {
                return this.entry.FullName;
            }
        }

        /// <summary>
        /// Opens the file's content. What the stream allows follows the access the archive was
        /// opened with; mode and access here only state the caller's intent.
        /// </summary>
        public Stream GetStream(FileMode mode, FileAccess access)
        {
            return this.entry.Open();
        }
    }
}
