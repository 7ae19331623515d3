using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jalbebex.Installer.Compression
{
    /// <summary>
    /// Provides read access to the files of a zip archive on disk.
    /// </summary>
    public sealed class ZipArchive : IDisposable
    {
        private readonly System.IO.Compression.ZipArchive archive;

        private ZipArchive(System.IO.Compression.ZipArchive archive)
        {
            this.archive = archive;
        }

        /// <summary>
        /// Gets the files of the archive, folder entries included.
        /// </summary>
        public IEnumerable<ZipFileInfo> Files
        {
            get
            {
                return this.archive.Entries.Select(entry => new ZipFileInfo(entry)).ToList();
            }
        }

        /// <summary>
        /// Opens the archive at the given path for reading. Entry names that are not flagged as UTF-8 are read
        /// with code page 858 through <see cref="FakeAsciiEncoding"/>. The entries are always read
        /// on demand, so <paramref name="streaming"/> changes nothing.
        /// </summary>
        public static ZipArchive OpenOnFile(string path, FileMode mode, FileAccess access, FileShare share, bool streaming)
        {
            var stream = new FileStream(path, mode, access, share);

            return new ZipArchive(new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Read, false, new FakeAsciiEncoding()));
        }

        public void Dispose()
        {
            this.archive.Dispose();
        }
    }
}
