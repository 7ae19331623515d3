/*
 * Runs at window construction and decides between normal setup and uninstall mode. An XML
 * definition file must sit next to the executable under the same base name. A first argument of
 * "/u" runs the view model's Uninstall and exits. Otherwise a matching ZIP archive must also
 * exist, and the window binds a new view model. Closing is let through without asking on the
 * exists and finish pages or after the view model requests it. Otherwise the close is cancelled
 * and handed to the view model.
 */
namespace Jalbebex.Installer.Views
{
    using System.IO;
    using System.Reflection;
    using System.Windows;

    using Jalbebex.Installer.ViewModels;

    public partial class MainWindow
    {
        private bool isClosing;

        public MainWindow()
        {
            // Im default-Verzeichnis müssen die folgenden Dateien liegen (unter Umständen auch mit einem neuen Namen):
            //    <name>.exe                  - dieses Programm
            //    <name>.xml                  - Manifestdatei
            //    <name>.zip                  - Archiv mit Programmbibliotheken
            var executableFile = Assembly.GetExecutingAssembly().Location;
            var definitionFile = Path.ChangeExtension(executableFile, ".xml");

            if (!File.Exists(definitionFile))
            {
                MessageBox.Show("Die Installationsdatei 'Installer.xml' fehlt.", "Jalbebex Installer", MessageBoxButton.OK, MessageBoxImage.Error);
                // Exit codes used here: -2 for a missing XML, -1 for a missing ZIP, and 0 after
                // uninstall.
                System.Environment.Exit(-2);
            }

            var args = System.Environment.GetCommandLineArgs();
            // args[0] is the executable path. Only an exact, case-sensitive "/u" as the first
            // argument selects uninstall.
            var uninstall = args.Length > 1 && args[1] == "/u";

            MainWindowViewModel mainWindowViewModel;
            if (uninstall)
            {
                mainWindowViewModel = new MainWindowViewModel();
                mainWindowViewModel.Uninstall();
                System.Environment.Exit(0);
            }

            // The ZIP is checked only after the uninstall branch, which matters because an
            // installed copy of the installer has no archive beside it.
            var zipFilePath = Path.ChangeExtension(executableFile, ".zip");

            if (!File.Exists(zipFilePath))
            {
                MessageBox.Show("Die Installationsdatei 'Installer.zip' fehlt.", "Jalbebex Installer", MessageBoxButton.OK, MessageBoxImage.Error);
                System.Environment.Exit(-1);
            }
            mainWindowViewModel = new MainWindowViewModel();
            this.InitializeComponent();
            this.isClosing = false;
            // isClosing is set before Close, so WindowClosing lets this close through instead of
            // cancelling it.
            mainWindowViewModel.RequestClose += (s, a) =>
            {
                this.isClosing = true;
                this.Close();
            };
            this.DataContext = mainWindowViewModel;
        }

        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var mwvm = (MainWindowViewModel)this.DataContext;

            if (mwvm.CurrentPage is ExistsViewModel)
            {
                //Installation ausgeführt --> Schließen ohne weitere Rückfrage
                e.Cancel = false;
                return;
            }

            if (mwvm.CurrentPage is FinishViewModel)
            {
                //Setup beendet --> Schließen ohne weitere Rückfrage
                e.Cancel = false;
                return;
            }

            if (this.isClosing)
            {
                e.Cancel = false;
                return;
            }

            // From here the window itself always stays open. If CanClose is true, the view model's
            // Close decides what happens next.
            if (mwvm.CanClose)
            {
                mwvm.Close();
            }
            e.Cancel = true;
        }
    }
}
