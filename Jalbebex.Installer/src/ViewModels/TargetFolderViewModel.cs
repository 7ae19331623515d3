/*
 * Backs the installer page where the user picks the installation folder, which defaults to a
 * Jalbebex subfolder of the 32-bit Program Files folder. Install first advances the wizard and
 * then runs a background task. The task copies the installer and its XML definition into the
 * target, extracts the ZIP archive that sits next to the running executable, and registers an
 * uninstall entry in the 32-bit view of HKLM. It also creates a desktop shortcut and copies data
 * and a database from an earlier installation found through a current-user registry key. When
 * every step succeeds, the task advances the wizard again. Any exception faults the task and is
 * thrown again on the UI dispatcher, so App's global handler reports it and ends the process.
 */
namespace Jalbebex.Installer.ViewModels
{
    using System;
    using System.Diagnostics.Contracts;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Microsoft.Win32;

    using Jalbebex.Installer.Compression;
    using Jalbebex.Installer.Exceptions;
    using Jalbebex.Installer.Framework;

    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "This class is instantiated through a DataTemplate.")]
    public sealed partial class TargetFolderViewModel : PageViewModel
    {
        /// <summary>
        /// Bound to the page; it is set once in the constructor and replaced only by a successful
        /// folder choice or by the binding.
        /// </summary>
        private string targetFolder;
        /// <summary>
        /// Both command fields stay null until their property is first read, and after that the
        /// same RelayCommand instance is returned on every read.
        /// </summary>
        private ICommand chooseTargetFolderCommand;
        private ICommand installCommand;

        public TargetFolderViewModel(MainWindowViewModel mainWindowViewModel)
            : base(mainWindowViewModel)
        {
            if (mainWindowViewModel == null)
            {
                throw new ArgumentNullException("mainWindowViewModel");
            }

            // The default is computed during construction, so TargetFolder has a value before the
            // page is shown. It throws InvalidStateException if the Program Files environment
            // variable is missing.
            this.SetDefaultTargetFolder();
        }

        public string TargetFolder
        {
            get
            {
                return this.targetFolder;
            }

            set
            {
                // PropertyChanged is raised only on a real change, so setting the same path again
                // does not refresh bindings or the next-page check.
                if (this.targetFolder != value)
                {
                    this.targetFolder = value;
                    this.RaisePropertyChanged("TargetFolder");
                }
            }
        }

        public ICommand ChooseTargetFolderCommand
        {
            get
            {
                return this.chooseTargetFolderCommand ?? (this.chooseTargetFolderCommand = new RelayCommand(this.ChooseTargetFolder, this.CanChooseTargetFolder));
            }
        }

        public ICommand InstallCommand
        {
            get
            {
                return this.installCommand ?? (this.installCommand = new RelayCommand(this.Install, this.CanInstall));
            }
        }

        protected override bool CanGotoNextPage(object parameter)
        {
            // Moving on requires both the base condition and that the current folder passes
            // IsValidPath.
            return base.CanGotoNextPage(parameter) && IsValidPath(this.TargetFolder);
        }

        private static void CreateShortcut(string shortcutPath, string targetPath, string iconPath)
        {
            // The COM class is created from its CLSID through late binding, and the instance is
            // then used through the WshShell interop interface.
            var shellType = Type.GetTypeFromCLSID(new Guid("72C24DD5-D70A-438B-8A42-98424B88AFB8"));

            var shell = (IWshRuntimeLibrary.WshShell)Activator.CreateInstance(shellType);
            var shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutPath);
            shortcut.TargetPath = targetPath;

            // A null icon path leaves the icon location unset. Save writes the .lnk file at
            // shortcutPath and overwrites any file already there.
            if (iconPath != null)
            {
                shortcut.IconLocation = iconPath;
            }

            shortcut.Save();
        }

        private static string GetProgramFiles()
        {
            string programFiles;

            // IntPtr.Size of 8 means a 64-bit process. PROCESSOR_ARCHITEW6432 is set only for a
            // 32-bit process running under WOW64. In both cases the x86 Program Files folder is
            // used, which matches the 32-bit registry view used in Install. Only a 32-bit process
            // on 32-bit Windows reads ProgramFiles.
            if (IntPtr.Size == 8 || !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432")))
            {
                programFiles = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }
            else
            {
                programFiles = Environment.GetEnvironmentVariable("ProgramFiles");
            }

            if (programFiles == null) 
            {
                throw new InvalidStateException("Could not determine default folder for program files.");
            }

            return programFiles;     
        }

        /// <summary>
        /// Builds a default such as "C:\Program Files (x86)\Jalbebex\&lt;title&gt;".
        /// </summary>
        private void SetDefaultTargetFolder()
        {
            var programFiles = GetProgramFiles();
            // With programFiles "C:\Program Files (x86)" and title "T", this gives "Jalbebex\T"
            // and the target becomes "C:\Program Files (x86)\Jalbebex\T".
            var programName = Path.Combine("Jalbebex", ApplicationTitle);

            this.TargetFolder = Path.Combine(programFiles, programName);
        }

        private void ChooseTargetFolder(object parameter)
        {
            var dialog = new FolderBrowserDialog
                             {
                                 Description = "Zielordner auswählen",
                                 ShowNewFolderButton = true
                             };

            // Cancelling the dialog leaves TargetFolder unchanged.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // The title is always appended to the chosen folder, so picking "D:\Apps" with
                // title "T" gives "D:\Apps\T".
                var selectedFolder = Path.Combine(dialog.SelectedPath, ApplicationTitle);

                // Prüfung, ob in dem gewählten Zielordner bereits die Programmdateien vorhanden sind
                if (Directory.Exists(selectedFolder) && Directory.GetFileSystemEntries(selectedFolder).Length > 0)
                {
                    var message =
                        string.Format(
                            "In dem gewählten Ordner existiert bereits eine Installation von {0}, bitte wählen Sie einen anderen Ordner aus.",
                            ApplicationTitle);
                    System.Windows.MessageBox.Show(
                        message, "Jalbebex Installer", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                    return;
                }

                // A missing or empty subfolder is accepted. A subfolder with any file or directory
                // in it is rejected and the previous value stays.
                this.TargetFolder = selectedFolder;
            }
        }

        private bool CanChooseTargetFolder(object parameter)
        {
            // Always true, so the command is never disabled.
            return true;
        }

        private void Install(object parameter)
        {
            var installTask = new Task(() =>
                                           {
                                               // CreateDirectory also creates missing parent
                                               // folders, so a fresh path such as the default
                                               // works.
                                               if (!Directory.Exists(this.TargetFolder))
                                               {
                                                   Directory.CreateDirectory(this.TargetFolder);
                                               }

                                               var executableFile = Assembly.GetExecutingAssembly().Location;
                                               var definitionFile = Path.ChangeExtension(executableFile, ".xml");
                                               // The fixed names Installer.exe and Installer.xml
                                               // are what the uninstall string below starts. The
                                               // ZIP is not copied, so in uninstall mode MainWindow
                                               // checks for the XML only. Existing copies are
                                               // overwritten.
                                               File.Copy(executableFile, Path.Combine(this.TargetFolder, "Installer.exe"), true);
                                               File.Copy(definitionFile, Path.Combine(this.TargetFolder, "Installer.xml"), true);

                                               // The archive is read from the folder of the running
                                               // executable, not from the target.
                                               var zipFilePath = Path.ChangeExtension(executableFile, ".zip");

                                               using (var archive = ZipArchive.OpenOnFile(zipFilePath, FileMode.Open, FileAccess.Read, FileShare.Read, false))
                                               {
                                                   // One 4096-byte buffer is reused for every entry in
                                                   // the archive.
                                                   var buffer = new byte[4096];

                                                   var targetRoot = Path.GetFullPath(this.TargetFolder);

                                                   // The trailing separator keeps the prefix test
                                                   // exact. With target "C:\P\App", the root becomes
                                                   // "C:\P\App\", so "C:\P\App2\x" does not match.
                                                   if (!targetRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                                                   {
                                                       targetRoot += Path.DirectorySeparatorChar;
                                                   }

                                                   foreach (var file in archive.Files)
                                                   {
                                                       var relativeFilePath = file.Name;

                                                       // When the name starts with "/", IndexOf returns 0,
                                                       // so exactly one leading slash is removed. For
                                                       // example, "/Bin/a.dll" becomes "Bin/a.dll", and the
                                                       // next line turns it into "Bin\a.dll".
                                                       if (relativeFilePath.StartsWith("/"))
                                                       {
                                                           var index = relativeFilePath.IndexOf("/");
                                                           relativeFilePath = relativeFilePath.Substring(index + 1);
                                                       }

                                                       relativeFilePath = relativeFilePath.Replace("/", "\\");

                                                       // GetFullPath resolves ".." segments, and
                                                       // Path.Combine returns a rooted entry name
                                                       // unchanged. For example, "..\x.dll" under
                                                       // "C:\P\App" becomes "C:\P\x.dll", which fails the
                                                       // check and faults the whole install.
                                                       var targetFilePath = Path.Combine(this.TargetFolder, relativeFilePath);
                                                       var fullTargetPath = Path.GetFullPath(targetFilePath);

                                                       // The second condition accepts an entry that
                                                       // resolves to the target folder itself, such as a
                                                       // "." entry, because that path lacks the trailing
                                                       // separator.
                                                       if (!fullTargetPath.StartsWith(targetRoot, StringComparison.OrdinalIgnoreCase) &&
                                                           !string.Equals(fullTargetPath + Path.DirectorySeparatorChar, targetRoot, StringComparison.OrdinalIgnoreCase))
                                                       {
                                                           throw new InvalidStateException("Archive entry lies outside of the target folder.");
                                                       }

                                                       // A directory entry ending in a separator gives an
                                                       // empty file name. For such an entry only its folder
                                                       // is created and no file is written.
                                                       var directory = Path.GetDirectoryName(targetFilePath);
                                                       var fileName = Path.GetFileName(targetFilePath);

                                                       if (directory == null)
                                                       {
                                                           throw new InvalidStateException("Directory must not be null.");
                                                       }

                                                       if (!Directory.Exists(directory))
                                                       {
                                                           Directory.CreateDirectory(directory);
                                                       }

                                                       if (!string.IsNullOrWhiteSpace(fileName))
                                                       {
                                                           using (var sourceStream = file.GetStream(FileMode.Open, FileAccess.Read))
                                                           using (var targetStream = File.Create(targetFilePath, 4096))
                                                           {
                                                               int read;

                                                               // The loop copies until Read returns 0. Each Write
                                                               // uses the count actually read, so the last partial
                                                               // block is not padded.
                                                               while ((read = sourceStream.Read(buffer, 0, 4096)) > 0)
                                                               {
                                                                   targetStream.Write(buffer, 0, read);
                                                               }
                                                           }
                                                       }
                                                   }
                                               }

                                               // The flag is set to true here, so the registration
                                               // and the shortcut block below run on every install.
                                               var uninstallfunktion = true;

                                               // Registry32 makes the writes go to the 32-bit view
                                               // of HKLM, which is WOW6432Node on 64-bit Windows.
                                               // Writing to HKLM needs administrative rights, and a
                                               // failure faults the task.
                                               var localMachineKey = RegistryKey.OpenBaseKey(
                                                   RegistryHive.LocalMachine, RegistryView.Registry32);

                                               if (uninstallfunktion)
                                               {
                                                   var keyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" +
                                                                 this.MainWindowViewModel
                                                                     .ApplicationKey;
                                                   // CreateSubKey opens the key if it already exists,
                                                   // so a reinstall under the same ApplicationKey
                                                   // overwrites the same entry.
                                                   var key = localMachineKey.CreateSubKey(keyName);

                                                   var alreadyRegistered = false;

                                                   if (!alreadyRegistered)
                                                   {
                                                       // For target "C:\P\App" the value is
                                                       // "\"C:\P\App\Installer.exe\" /u". The quotes keep
                                                       // paths with spaces intact, and "/u" is the exact
                                                       // argument MainWindow checks to enter uninstall
                                                       // mode.
                                                       var uninstallString =
                                                           string.Format(
                                                               "\"{0}\" /u",
                                                               Path.Combine(
                                                                   this.TargetFolder,
                                                                   "Installer.exe"));

                                                       key.SetValue("Publisher", "Beispielverlag Lernprogramme");
                                                       key.SetValue("DisplayName", this.MainWindowViewModel.ApplicationTitle);
                                                       key.SetValue("DisplayIcon",
                                                                    Path.Combine(
                                                                        this.TargetFolder,
                                                                        this.MainWindowViewModel.ApplicationIcon));
                                                       key.SetValue("InstallLocation", this.TargetFolder);
                                                       key.SetValue("UninstallString", uninstallString);
                                                       // A DWORD value of 1 for NoModify and NoRepair makes
                                                       // Windows offer only removal for this entry.
                                                       key.SetValue("NoModify", 1, RegistryValueKind.DWord);
                                                       key.SetValue("NoRepair", 1, RegistryValueKind.DWord);
                                                       key.SetValue("HelpLink", @"http://www.jalbebex.example");
                                                       key.SetValue("HelpTelephone", @"01234-56789 (nicht in den Ferien)");
                                                   }

                                                   // The version values are outside the conditional
                                                   // block and are written on every install, so a
                                                   // reinstall updates the listed version.
                                                   key.SetValue("DisplayVersion", this.MainWindowViewModel.ApplicationVersion);
                                                   key.SetValue("VersionMajor", this.MainWindowViewModel.ApplicationVersionMajor, RegistryValueKind.DWord);
                                                   key.SetValue("VersionMinor", this.MainWindowViewModel.ApplicationVersionMinor, RegistryValueKind.DWord);
                                                   key.SetValue("VersionBuild", this.MainWindowViewModel.ApplicationVersionBuild, RegistryValueKind.DWord);
                                                   key.SetValue("VersionRevision", this.MainWindowViewModel.ApplicationVersionRevision, RegistryValueKind.DWord);
                                                   // The date is written as four-digit year, month and
                                                   // day; for example, 2 March 2024 is stored as
                                                   // "20240302".
                                                   key.SetValue("InstallDate", DateTime.Today.ToString("yyyyMMdd"));
                                                   key.Close();

                                                   //Desktopverknüpfung anlegen, wenn noch nicht angelegt.
                                                   var verknuepfungsdatei = Path.Combine(
                                                       Environment.GetFolderPath(
                                                           Environment.SpecialFolder.Desktop),
                                                       this.MainWindowViewModel.ApplicationTitle + ".lnk");

                                                   // The shortcut goes to the current user's desktop.
                                                   // An existing file with that name is left alone,
                                                   // even if it points to another folder.
                                                   if (!File.Exists(verknuepfungsdatei))
                                                   {
                                                       CreateShortcut(
                                                               verknuepfungsdatei,
                                                               Path.Combine(
                                                                            this.TargetFolder,
                                                                            this.MainWindowViewModel
                                                                                .ApplicationExecutable),
                                                               Path.Combine(
                                                                            this.TargetFolder,
                                                                            this.MainWindowViewModel
                                                                                .ApplicationIcon));
                                                   }
                                               }
                                               localMachineKey.Close();

                                               var freshinstall = true;

                                               if (freshinstall)
                                               {
                                                   // CreateSubKey creates the key if it is missing, so
                                                   // oldKey is normally non-null. The GetValue calls
                                                   // then return null when the older installation never
                                                   // wrote its values.
                                                   var oldKey = Registry.CurrentUser.CreateSubKey(@"Software\Software für die Schule\CALBELIX-Bücherei\");

                                                   if (oldKey != null)
                                                   {
                                                       // Both values are cast to string, so a value of
                                                       // another registry type would throw here and fault
                                                       // the task.
                                                       var oldExecutionPath = (string)oldKey.GetValue("Installationspfad");
                                                       var oldDatabasePath = (string)oldKey.GetValue("Datenbankpfad");

                                                       if (oldExecutionPath != null)
                                                       {
                                                           //data Files kopieren
                                                           var data = Path.Combine(oldExecutionPath, "data");

                                                           if (Directory.Exists(data))
                                                           {
                                                               // Only files directly inside the old data folder are
                                                               // copied; subfolders are skipped.
                                                               var datafiles = Directory.GetFiles(data, "*.*",
                                                                   SearchOption.TopDirectoryOnly);

                                                               foreach (var datei in datafiles)
                                                               {
                                                                   var name = Path.GetFileName(datei);
                                                                   // The string concatenation gives
                                                                   // TargetFolder\Bin\data\name for each file.
                                                                   var dst = Path.Combine(
                                                                                       this.TargetFolder,
                                                                            "Bin\\data\\"+ 
                                                                                       name);

                                                                   try
                                                                   {
                                                                       // Each file is copied over any file of the same
                                                                       // name. IOException, which also covers a missing
                                                                       // Bin\data folder, and access errors are swallowed
                                                                       // per file, so one failed file does not stop the
                                                                       // others.
                                                                       File.Copy(datei, dst, true);
                                                                   }
                                                                   catch (IOException) { }
                                                                   catch (UnauthorizedAccessException) { }
                                                               }
                                                           }

                                                           //Datenbank kopieren
                                                           if (Directory.Exists(oldDatabasePath))
                                                           {
                                                               var olddatabase = Path.Combine(
                                                                   oldDatabasePath,
                                                                   "bücherei.mdb");

                                                               if (File.Exists(olddatabase))
                                                               {
                                                                   var datenbankdatei =
                                                                       Path.Combine(
                                                                           this.TargetFolder,
                                                                           "Bin\\data\\bücherei.mdb");

                                                                   // Unlike the data files, a failure here is not
                                                                   // caught, so it ends up in the unhandled-exception
                                                                   // handler (see the continuation below).
                                                                   File.Copy(
                                                                       olddatabase,
                                                                       datenbankdatei, true);
                                                               }
                                                           }
                                                       }

                                                       oldKey.Close();
                                                   }
                                               }

                                               localMachineKey.Close();

                                               Dispatcher.CurrentDispatcher.Invoke(
                                                   new Action(() => this.MainWindowViewModel.CurrentPage.GotoNextPageCommand.Execute(parameter)));
                                           });

            // A failure of the task is thrown again on this (the UI) thread's dispatcher, where
            // App's unhandled-exception handler shows it and ends the installer.
            var dispatcher = Dispatcher.CurrentDispatcher;
            // InnerException unwraps the task's AggregateException. App's handler therefore
            // derives its error code from the original exception.
            installTask.ContinueWith(
                task => dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { throw task.Exception.InnerException; })),
                TaskContinuationOptions.OnlyOnFaulted);

            // The wizard advances before the task starts, so the page changes while the copying
            // runs. On success the task advances once more from whichever page is then current.
            this.GotoNextPageCommand.Execute(parameter);
            installTask.Start();
        }

        private bool CanInstall(object parameter)
        {
            // Always true, so the install command is never disabled.
            return true;
        }
    }
}
