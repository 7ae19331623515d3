using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Microsoft.Win32;
using Jalbebex.Installer.Framework;
using System.Diagnostics;
using System.Text;
using System.Xml.Linq;

namespace Jalbebex.Installer.ViewModels
{
    /// <summary>
    /// Provides functionality and data used by the main window view.
    /// </summary>
    public sealed class MainWindowViewModel : ViewModel
    {
        private readonly PageViewModel exitViewModel;
        private readonly TargetFolderViewModel targetFolderViewModel;
        private PageViewModel currentPage;

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindowViewModel"/> class.
        /// </summary>
        public MainWindowViewModel()
        {
            // Must run first: the registry path below uses ApplicationKey, and the pages may read
            // ApplicationTitle.
            this.LoadConfiguration();

            WelcomeViewModel welcomeViewModel = new WelcomeViewModel(this);
            this.targetFolderViewModel = new TargetFolderViewModel(this);
            ProgressViewModel progressViewModel = new ProgressViewModel(this);
            FinishViewModel finishViewModel = new FinishViewModel(this);

            // Fixed order: welcome, target folder, progress, finish. No PreviousPage links are
            // set, so back navigation stays disabled on these pages.
            welcomeViewModel.NextPage = this.targetFolderViewModel;
            this.targetFolderViewModel.NextPage = progressViewModel;
            progressViewModel.NextPage = finishViewModel;

            // The exit page stays outside the chain and is entered only through Close.
            this.exitViewModel = new ExitViewModel(this);

            // Uses the 32-bit registry view. Uninstall opens the same view, so both must change
            // together.
            RegistryKey localMachineKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            string registryKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + this.ApplicationKey;
            RegistryKey registaryKey = localMachineKey.OpenSubKey(registryKeyPath);
            localMachineKey.Close();

            // An existing uninstall entry means the application is installed, and the exists page
            // replaces the wizard. The key is only probed, so it is closed at once.
            if (registaryKey != null)
            {
                registaryKey.Close();

                // This page has no links, so both navigation commands stay disabled on it.
                this.CurrentPage = new ExistsViewModel(this);
            }
            else
            {
                this.CurrentPage = welcomeViewModel;
            }
        }

        /// <summary>
        /// Gets the title of the main application.
        /// </summary>
        /// <value>The title of the main application.</value>
        public string ApplicationTitle
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the version of the main application.
        /// </summary>
        /// <value>The version of the main application.</value>
        public string ApplicationVersion
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the major version of the main application.
        /// </summary>
        /// <value>The major version of the main application.</value>
        public int ApplicationVersionMajor
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the minor version of the main application.
        /// </summary>
        /// <value>The minor version of the main application.</value>
        public int ApplicationVersionMinor
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the build number of the main application.
        /// </summary>
        /// <value>The build number of the main application.</value>
        public int ApplicationVersionBuild
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the revision number of the main application.
        /// </summary>
        /// <value>The revision number of the main application.</value>
        public int ApplicationVersionRevision
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the key of the main application.
        /// </summary>
        /// <value>The key of the main application.</value>
        public string ApplicationKey
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the executable name of the main application.
        /// </summary>
        /// <value>The executable name of the main application.</value>
        public string ApplicationExecutable
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the icon path of the main application.
        /// </summary>
        /// <value>The icon path of the main application.</value>
        public string ApplicationIcon
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the current page which should be displayed.
        /// </summary>
        /// <value>
        /// The current page which should be displayed.
        /// </value>
        public PageViewModel CurrentPage
        {
            get
            {
                return this.currentPage;
            }

            set
            {
                if (this.currentPage != value)
                {
                    this.currentPage = value;

                    this.RaisePropertyChanged("CurrentPage");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can be closed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can be closed; otherwise, <c>false</c>.
        /// </value>
        public bool CanClose
        {
            get
            {
                // Closing is refused only while the progress page is shown; on every other page
                // this is true.
                return this.HasFinished || this.CurrentPage is ExistsViewModel || !this.IsProgressing;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current page is in progress.
        /// </summary>
        /// <value>
        /// <c>true</c> if the current page is in progress; otherwise, <c>false</c>.
        /// </value>
        public bool IsProgressing
        {
            get
            {
                return this.CurrentPage is ProgressViewModel;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the installation has finished.
        /// </summary>
        /// <value>
        /// <c>true</c> if the installation has finished; otherwise, <c>false</c>.
        /// </value>
        public bool HasFinished
        {
            get
            {
                return this.CurrentPage is FinishViewModel;
            }
        }

        /// <summary>
        /// Occurs when the window is asked to close without further confirmation.
        /// </summary>
        public event EventHandler RequestClose;

        /// <summary>
        /// Asks the window to close.
        /// </summary>
        public void RaiseRequestClose()
        {
            EventHandler handler = this.RequestClose;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            // Remembers the active page so the exit page's back command returns there.
            this.exitViewModel.PreviousPage = this.CurrentPage;

            this.CurrentPage = this.exitViewModel;
        }

        /// <summary>
        /// Provides the target folder selected by the user.
        /// </summary>
        /// <returns>
        /// The target folder selected by the user.
        /// </returns>
        public string GetTargetFolder()
        {
            // Reads the target folder page's current value, so it reflects the latest user input.
            return this.targetFolderViewModel.TargetFolder;
        }

        /// <summary>
        /// Loads the configuration.
        /// </summary>
        private void LoadConfiguration()
        {
            // The configuration file sits next to the executable with the same base name, for
            // example Installer.exe gives Installer.xml. A missing file makes XDocument.Load
            // throw.
            string assemblyLocation = Assembly.GetExecutingAssembly().Location;
            string xmlFile = Path.ChangeExtension(assemblyLocation, ".xml");
            XDocument document = XDocument.Load(xmlFile);
            XElement root = document.Root;

            if (root == null)
            {
                throw new FileFormatException("Root element is missing in 'Installer.xml'.");
            }

            // Every element below is required; each missing one throws FileFormatException, and
            // the first missing element in this order is the one reported.
            XElement application = root.Element("Application");

            if (application == null)
            {
                throw new FileFormatException(@"Element 'Application' is missing in the root element of 'Installer.xml'.");
            }

            XElement title = application.Element("Title");

            if (title == null)
            {
                throw new FileFormatException(@"No application title specified in 'Installer.xml'.");
            }

            this.ApplicationTitle = title.Value;

            XElement version = application.Element("Version");

            if (version == null)
            {
                throw new FileFormatException(@"No application version specified in 'Installer.xml'.");
            }

            this.ApplicationVersion = version.Value;

            XElement versionMajor = application.Element("VersionMajor");

            if (versionMajor == null)
            {
                throw new FileFormatException(@"No application major version specified in 'Installer.xml'.");
            }

            // int.Parse uses the current culture. It throws FormatException for non-numeric text
            // and OverflowException beyond the Int32 range.
            this.ApplicationVersionMajor = int.Parse(versionMajor.Value);

            XElement versionMinor = application.Element("VersionMinor");

            if (versionMinor == null)
            {
                throw new FileFormatException(@"No application minor version specified in 'Installer.xml'.");
            }

            this.ApplicationVersionMinor = int.Parse(versionMinor.Value);

            XElement versionBuild = application.Element("VersionBuild");

            if (versionBuild == null)
            {
                throw new FileFormatException(@"No application build version specified in 'Installer.xml'.");
            }

            this.ApplicationVersionBuild = int.Parse(versionBuild.Value);

            XElement versionRevision = application.Element("VersionRevision");

            if (versionRevision == null)
            {
                throw new FileFormatException(@"No application revision version specified in 'Installer.xml'.");
            }

            this.ApplicationVersionRevision = int.Parse(versionRevision.Value);

            XElement key = application.Element("Key");

            if (key == null)
            {
                throw new FileFormatException(@"No application key specified in 'Installer.xml'.");
            }

            this.ApplicationKey = key.Value;

            XElement executable = application.Element("Executable");

            if (executable == null)
            {
                throw new FileFormatException(@"No application executable specified in 'Installer.xml'.");
            }

            this.ApplicationExecutable = executable.Value;

            XElement icon = application.Element("Icon");

            if (icon == null)
            {
                throw new FileFormatException(@"No application icon specified in 'Installer.xml'.");
            }

            this.ApplicationIcon = icon.Value;
        }

        /// <summary>
        /// Uninstalls the application.
        /// </summary>
        public void Uninstall()
        {
            MessageBoxResult result = MessageBox.Show("Möchten Sie die Anwendung deinstallieren?", "Jalbebex Installer", MessageBoxButton.YesNo, MessageBoxImage.Question);

            // Any answer but Yes, including closing the box, leaves everything untouched.
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            string registryKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + this.ApplicationKey;
            RegistryKey localMachineKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
            RegistryKey registryKey = localMachineKey.OpenSubKey(registryKeyPath);
            // The install location must be read before the registry entry is deleted below; the
            // removal script is also placed there.
            string folder = (string)registryKey.GetValue("InstallLocation");
            registryKey.Close();

            // Remove the desktop link
            string shortcutPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), this.ApplicationTitle + ".lnk");

            // The shortcut name comes from the title, for example title "Jalbebex" gives
            // "Jalbebex.lnk" on the desktop.
            if (File.Exists(shortcutPath))
            {
                File.Delete(shortcutPath);
            }

            // Remove all subfolders only if the install folder seems to be correct.
            if (Directory.Exists(folder) && folder.EndsWith(this.ApplicationTitle))
            {
                // Only subfolders are removed here; files directly in the folder, including this
                // installer and its xml, are left for the script.
                string[] subFolders = Directory.GetDirectories(folder);

                foreach (string subFolder in subFolders)
                {
                    Directory.Delete(subFolder, true);
                }
            }

            // Remove the uninstallation from the registry.
            localMachineKey.DeleteSubKeyTree(registryKeyPath);
            localMachineKey.Close();

            // Remove the uninstaller. In order to do this, a separated batch script will perform the operation. Finally remove the script itself.
            string batFile = Path.Combine(folder, "RemoveInstaller.bat");
            string lineDelimiter = Environment.NewLine;
            // The script repeats del until the installer file is gone, because it cannot be
            // deleted while this process runs. It then deletes the xml and itself, and rd removes
            // the folder only if it is empty.
            string cmdContent =
                @":Repeat"                          + lineDelimiter +
                @"del ""{0}"""                      + lineDelimiter +
                @"if exist ""{0}"" goto Repeat"     + lineDelimiter +
                @"del ""{1}"""                      + lineDelimiter +
                @"del ""{2}"""                      + lineDelimiter +
                @"rd ""{3}""";
            string cmd = string.Format(
                cmdContent,
                Assembly.GetExecutingAssembly().Location, // Installer.exe
                Path.ChangeExtension(Assembly.GetExecutingAssembly().Location, ".xml"), // Installer.xml
                batFile, // Jalbebex_win32_1.2.0.0/RemoveInstaller.bat
                folder); // Jalbebex_win32_1.2.0.0
            // Written with code page 858, the same one FakeAsciiEncoding uses.
            File.WriteAllText(batFile, cmd, Encoding.GetEncoding(858));

            using (Process process = new Process())
            {
                process.StartInfo.FileName = batFile;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // Started hidden and not awaited. Disposing the Process object does not stop the
                // script, which keeps looping until this installer exits.
                process.Start();
            }

            // Shown before the final files are gone; their removal completes only after this
            // process ends.
            MessageBox.Show("Die Deinstallation der Anwendung ist abgeschlossen.", "Jalbebex Installer", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
    }
}
