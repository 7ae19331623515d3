// Stand-in for the Windows Script Host object model (IWshRuntimeLibrary): the shortcut object that
// WshShell.CreateShortcut returns. Late bound through IDispatch like WshShell.
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    [ComImport]
    [Guid("00020400-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWshShortcut
    {
        /// <summary>
        /// The file the shortcut starts.
        /// </summary>
        string TargetPath { get; set; }

        /// <summary>
        /// The file (and optionally ",index") the shortcut takes its icon from.
        /// </summary>
        string IconLocation { get; set; }

        /// <summary>
        /// Writes the shortcut file.
        /// </summary>
        void Save();
    }
}
