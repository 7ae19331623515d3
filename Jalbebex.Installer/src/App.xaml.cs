/*
 * Installs process-wide crash handlers unless a machine-level environment variable marks a
 * development machine. Exceptions from the AppDomain, the WPF dispatcher and the WinForms
 * thread-exception event all take the same path. An error code is derived from the exception, and
 * the exception text goes to the Windows Application event log. A German error dialog then shows
 * the code, and the process exits with that code as its exit code.
 */
namespace Jalbebex.Installer
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;

    using WinForms = System.Windows.Forms;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
        public App()
        {
            // On a development machine no handler is attached, so unhandled exceptions keep the
            // runtime's default behavior.
            if (!IsDevelopmentMachine)
            {
                // Handle unhandled exceptions.  
                AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;

                // Handle unhandled exceptions in WPF-Threads.
                DispatcherUnhandledException += OnDispatcherUnhandledException;

                // Handle errors in WinForms.
                WinForms.Application.ThreadException += OnUnhandledExceptionThreadException;
            }
        }

        public static bool IsDevelopmentMachine
        {
            get
            {
                var value = Environment.GetEnvironmentVariable("IsDevelopmentMachine", EnvironmentVariableTarget.Machine);
                // Only the exact text "True" enables this, because Equals here is ordinal and
                // case-sensitive; "true", "1" or an unset variable (null) all give false.
                return value != null && value.Equals(bool.TrueString); 
            }
        }

        private static void OnUnhandledExceptionThreadException(object sender, ThreadExceptionEventArgs e)
        {
            var exception = e.Exception;

            if (exception == null) 
            {
                return;
            }

            var errorCode = GetErrorCode(exception);
            LogException(exception);
            ShowErrorDialog(errorCode);
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = (Exception)e.ExceptionObject;

            if (exception == null)
            {
                return;
            }

            var errorCode = GetErrorCode(exception);
            LogException(exception);
            ShowErrorDialog(errorCode);
        }

        private static void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            if (e.Exception == null)
            {
                return;
            }

            var errorCode = GetErrorCode(e.Exception);
            LogException(e.Exception);
            ShowErrorDialog(errorCode);

            e.Handled = true;
        }

        private static int GetErrorCode(Exception exception)
        {
            int errorCode;
            // Win32Exception derives from ExternalException, so it is tested first to report the
            // native Win32 code rather than the HRESULT-style ErrorCode. Any other exception is
            // mapped to an HRESULT by Marshal.GetHRForException.
            if (exception is Win32Exception)
            {
                errorCode = ((Win32Exception)exception).NativeErrorCode;
            }
            else if (exception is ExternalException)
            {
                errorCode = ((ExternalException)exception).ErrorCode;
            }
            else
            {
                errorCode = Marshal.GetHRForException(exception);
            }
            return errorCode;
        }

        private static void LogException(Exception exception)
        {
            try
            {
                // Creating an event source usually needs administrative rights. Any failure here,
                // including in WriteEntry, is swallowed so that the dialog and the exit still
                // follow.
                if (!EventLog.SourceExists("Jalbebex Installer"))
                {
                    EventLog.CreateEventSource("Jalbebex Installer", "Application");
                }

                var log = new EventLog
                {
                    Source = "Jalbebex Installer",
                };
                
                log.WriteEntry(exception.ToString(), EventLogEntryType.Error);
            }
            catch (Exception) 
            {
                // Ignorieren; die Protokollierung ist kritisch.
            }
        }

        private static void ShowErrorDialog(int errorCode)
        {
            try
            {
                // X8 prints the code as eight uppercase hex digits, so a code of 5 shows as
                // 0x00000005 and a negative value shows its full 32-bit pattern.
                var message = String.Format("Entschuldigung! Das hätte nicht passieren sollen.\nDie vorgesehene Aktion kann leider nicht ausgeführt werden.\n\nFehlercode: 0x{0:X8}\n\nDie Anwendung wird beendet.", errorCode);
                MessageBox.Show(message, "Ein unbekannter Fehler ist aufgetreten", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Because this runs in finally, the process ends with the error code as its exit
                // code even if showing the message box throws.
                Environment.Exit(errorCode);
            }
        }
    }
}
