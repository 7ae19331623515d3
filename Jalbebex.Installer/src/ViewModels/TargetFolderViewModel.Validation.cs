namespace Jalbebex.Installer.ViewModels
{
    using System.IO;

    public sealed partial class TargetFolderViewModel
    {
        /// <summary>
        /// Checks that the path is not empty, holds no invalid characters and is rooted.
        /// </summary>
        private static bool IsValidPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }

            return Path.IsPathRooted(path);
        }
    }
}
