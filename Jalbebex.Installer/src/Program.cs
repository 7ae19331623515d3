/*
 * Enforces a single running installer through a named global event. A later launch waits up to
 * three seconds for the running instance to signal; if no signal comes, it brings the running
 * installer's window to the front and exits. Otherwise it runs the WPF application and signals the
 * event on exit.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace Jalbebex.Installer
{
    /// <summary>
    /// Provides the entry point of the application.
    /// </summary>
    public static class Program
    {
        [DllImport("user32.dll")]
        private static extern bool SystemParametersInfo(uint action, uint firstParam, uint secondParam, uint updateFlag);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr windowHandle);

        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr windowHandle, int showCommand);
        
        /// <summary>
        /// Runs the application.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            bool createdNew;

            using (EventWaitHandle eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, @"Global\Jalbebex.Installer", out createdNew))
            {
                if (!createdNew && !eventWaitHandle.WaitOne(3000, false))
                {
                    // Only a process named Installer whose window title matches is activated; if
                    // none matches, the launch just exits.
                    Process process = Process.GetProcessesByName("Installer").FirstOrDefault(p => p.MainWindowTitle == "Jalbebex Installer");

                    if (process != null)
                    {
                        const uint SetForegroundLockTimeout = 0x00002001;
                        const uint DefaultForegroundLockTimeout = 200000;
                        const uint UpdateIniFileAndSendChange = 0x00000003;

                        // The foreground lock timeout is set to zero so SetForegroundWindow can
                        // take focus, then restored to 200000 afterwards.
                        SystemParametersInfo(SetForegroundLockTimeout, 0, 0, UpdateIniFileAndSendChange);
                        ShowWindowAsync(process.MainWindowHandle, 1); // Specifies that the window is being restored
                        SetForegroundWindow(process.MainWindowHandle);
                        SystemParametersInfo(SetForegroundLockTimeout, DefaultForegroundLockTimeout, DefaultForegroundLockTimeout, UpdateIniFileAndSendChange);
                    }

                    return;
                }

                try
                {
                    App application = new App();

                    application.InitializeComponent();

                    application.Run();
                }
                finally
                {
                    // The auto-reset event is set even if the application throws, releasing
                    // exactly one waiting launch.
                    eventWaitHandle.Set();
                }
            }
        }
    }
}
