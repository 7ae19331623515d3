// Stand-in for the Windows Script Host object model (IWshRuntimeLibrary): the shell object the
// installer creates by its CLSID. The interface is late bound: it asks the COM object for
// IDispatch and calls its members by name, so the cast works on any automation object.
using System.Runtime.InteropServices;

namespace IWshRuntimeLibrary
{
    [ComImport]
    [Guid("00020400-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface WshShell
    {
        /// <summary>
        /// Opens the shortcut file at the given path, or prepares a new one if it does not exist.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateShortcut(string pathLink);
    }
}
