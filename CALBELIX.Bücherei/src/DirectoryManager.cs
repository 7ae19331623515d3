/*
 * Exposes two Windows application-data folder paths.
 */
using System;
using System.Windows.Forms;

namespace CALBELIX.Bücherei {
    public static class DirectoryManager {
        public static String GlobalAppPath {
            get {
                // Resolves to the current user's roaming application data folder.
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }
        }
        public static String LocalAppPath {
            get {
                // Resolves to the application data folder shared by all users of the machine.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }
        }
    }
}
