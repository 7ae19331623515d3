/*
 * Tests the installer's view models without their windows: reading the XML manifest, the order of
 * the wizard pages, checking the target folder, the exit page, reporting a failed install on the
 * dispatcher, and reading archive entry names. Each test first copies the shipped Installer.xml
 * over the manifest beside the installer assembly; WriteManifest overwrites that copy with
 * generated variants, and Dispose puts the shipped text back. Every MainWindowViewModel built here
 * loads the manifest in its constructor, so whatever WriteManifest last wrote decides the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using Jalbebex.Installer.ViewModels;
using Xunit;
using InstallerArchive = Jalbebex.Installer.Compression.ZipArchive;

namespace Tests
{
    // The installer's view models run under Mono; its windows (WPF) do not and are not tested.
    public class InstallerTests : IDisposable
    {
        /// <summary>
        /// Manifest element names. WriteManifest pairs them by index with its values, so the two
        /// arrays must keep the same order and length.
        /// </summary>
        private static readonly string[] Elements = { "Title", "Version", "VersionMajor", "VersionMinor", "VersionBuild", "VersionRevision", "Key", "Executable", "Icon" };

        // LoadConfiguration reads the manifest beside the installer assembly, which the test
        // runner may have shadow-copied away from the build's output and its Installer.xml.
        private readonly string manifest = Path.ChangeExtension(typeof(MainWindowViewModel).Assembly.Location, ".xml");
        private readonly string shipped = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Installer.xml"));

        /// <summary>
        /// Runs before every test, because xUnit builds a new instance for each one.
        /// </summary>
        public InstallerTests()
        {
            // The default target folder comes from Windows' Program Files variables.
            foreach (var name in new[] { "ProgramFiles(x86)", "ProgramFiles" })
            {
                // Only missing variables are set, so values that already exist still decide the
                // default folder.
                if (Environment.GetEnvironmentVariable(name) == null)
                {
                    Environment.SetEnvironmentVariable(name, Path.GetTempPath());
                }
            }

            // Restores the shipped manifest before every test, in case an earlier run left a
            // variant behind.
            File.WriteAllText(this.manifest, this.shipped);
        }

        public void Dispose()
        {
            File.WriteAllText(this.manifest, this.shipped);
        }

        [Fact]
        public void LoadConfigurationReadsEveryElement()
        {
            // Passing null leaves no element out, which gives the complete manifest.
            this.WriteManifest(null);

            var main = new MainWindowViewModel();

            Assert.Equal(new[] { "Titel", "2.3.4.5", "Schlüssel", @"Bin\App.exe", @"Bin\App.ico" },
                new[] { main.ApplicationTitle, main.ApplicationVersion, main.ApplicationKey, main.ApplicationExecutable, main.ApplicationIcon });
            Assert.Equal(new[] { 2, 3, 4, 5 },
                new[] { main.ApplicationVersionMajor, main.ApplicationVersionMinor, main.ApplicationVersionBuild, main.ApplicationVersionRevision });
        }

        [Fact]
        public void LoadConfigurationTellsEachMissingElement()
        {
            var messages = new HashSet<string>();

            foreach (var element in Elements)
            {
                this.WriteManifest(element);
                var exception = Assert.Throws<FileFormatException>(() => new MainWindowViewModel());
                // HashSet.Add returns false for a message it already holds, so every missing
                // element must produce its own text, and the element's name labels any failure.
                Assert.True(messages.Add(exception.Message), element);
            }

            // With no Application element at all, the message must name that element.
            File.WriteAllText(this.manifest, "<Installer />");
            Assert.Contains("'Application'", Assert.Throws<FileFormatException>(() => new MainWindowViewModel()).Message);
        }

        [Fact]
        public void PagesFollowInOrderAndClosingIsRefusedWhileInstalling()
        {
            var main = new MainWindowViewModel();
            var welcome = Assert.IsType<WelcomeViewModel>(main.CurrentPage);

            Assert.False(welcome.GotoPreviousPageCommand.CanExecute(null));
            welcome.GotoNextPageCommand.Execute(null);
            var target = Assert.IsType<TargetFolderViewModel>(main.CurrentPage);
            // In a 64-bit process, where IntPtr.Size is 8, the default sits under the
            // ProgramFiles(x86) variable; in a 32-bit process it sits under ProgramFiles.
            Assert.Equal(Path.Combine(Environment.GetEnvironmentVariable(IntPtr.Size == 8 ? "ProgramFiles(x86)" : "ProgramFiles"), "Jalbebex", "CALBELIX-Bücherei"), target.TargetFolder);
            Assert.True(target.CloseApplicationCommand.CanExecute(null));

            target.GotoNextPageCommand.Execute(null);
            var progress = Assert.IsType<ProgressViewModel>(main.CurrentPage);
            // While the progress page is shown, the window refuses to close, and so does the
            // page's close command.
            Assert.False(main.CanClose);
            Assert.False(progress.CloseApplicationCommand.CanExecute(null));

            progress.GotoNextPageCommand.Execute(null);
            var finish = Assert.IsType<FinishViewModel>(main.CurrentPage);
            Assert.True(finish.CloseApplicationCommand.CanExecute(null));
            Assert.False(finish.GotoNextPageCommand.CanExecute(null));
        }

        [Fact]
        public void FailedInstallIsThrownAgainOnTheDispatcherThatStartedIt()
        {
            var main = new MainWindowViewModel();
            main.CurrentPage.GotoNextPageCommand.Execute(null);
            var target = (TargetFolderViewModel)main.CurrentPage;
            var file = Path.GetTempFileName();
            // A folder cannot be created inside a regular file, so installing into this path has
            // to fail.
            target.TargetFolder = Path.Combine(file, "Bücherei");
            var frame = new DispatcherFrame();
            var dispatcher = Dispatcher.CurrentDispatcher;
            Exception failure;

            // Mono's dispatcher lets an exception of a dispatched call leave PushFrame, where WPF
            // hands it to App's handler; without one, the frame ends after 20 seconds. Under Mono
            // the task fails before the folder is made: its Dispatcher.Invoke(Action) is missing.
            using (new Timer(_ => dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => frame.Continue = false)), null, 20000, Timeout.Infinite))
            {
                // The page changes to Progress at once, while the failure only comes out once the
                // dispatcher runs.
                target.InstallCommand.Execute(null);
                Assert.IsType<ProgressViewModel>(main.CurrentPage);
                failure = Record.Exception(() => Dispatcher.PushFrame(frame));
            }

            File.Delete(file);
            // If the timer ends the frame and nothing has failed, failure is null and this type
            // check fails the test.
            Assert.NotNull(Assert.IsType<TargetInvocationException>(failure).InnerException);
        }

        [Fact]
        public void TargetFolderMustBeARootedPathWithoutInvalidCharacters()
        {
            var main = new MainWindowViewModel();
            main.CurrentPage.GotoNextPageCommand.Execute(null);
            var target = (TargetFolderViewModel)main.CurrentPage;

            Assert.True(target.GotoNextPageCommand.CanExecute(null));

            // Each case must disable Next: an empty path, spaces only, a relative path and a path
            // containing a NUL character.
            foreach (var path in new[] { "", "  ", Path.Combine("Jalbebex", "Bücherei"), Path.GetTempPath() + "a\0b" })
            {
                target.TargetFolder = path;
                Assert.False(target.GotoNextPageCommand.CanExecute(null), path);
            }
        }

        [Fact]
        public void ExitPageGoesBackToThePageLeftOrClosesTheWindow()
        {
            var main = new MainWindowViewModel();
            var closeRequests = 0;
            main.RequestClose += (s, e) => closeRequests++;
            main.CurrentPage.GotoNextPageCommand.Execute(null);
            var target = main.CurrentPage;

            // Closing asks first: it shows the exit page and does not raise RequestClose.
            main.Close();
            var exit = Assert.IsType<ExitViewModel>(main.CurrentPage);
            // Going back returns the same page object that was left, and no close request has been
            // raised.
            exit.GotoPreviousPageCommand.Execute(null);
            Assert.Same(target, main.CurrentPage);
            Assert.Equal(0, closeRequests);

            main.Close();
            main.CurrentPage.CloseApplicationCommand.Execute(null);
            // Only the close command of the page shown after the second Close raises RequestClose,
            // and it raises it exactly once.
            Assert.Equal(1, closeRequests);
        }

        [Fact]
        public void ArchiveReadsEntryNamesInCodePage858()
        {
            var zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");

            try
            {
                // Entry names are encoded in code page 858, the encoding the installer's own
                // archive reader has to decode; passing false means disposing the archive also
                // closes the file stream.
                using (var archive = new ZipArchive(File.Create(zip), ZipArchiveMode.Create, false, Encoding.GetEncoding(858)))
                using (var writer = new StreamWriter(archive.CreateEntry("Bin/data/bücherei.mdb").Open()))
                {
                    writer.Write("Daten");
                }

                // Opens the same file with the installer's own ZipArchive class rather than
                // System.IO.Compression.
                using (var archive = InstallerArchive.OpenOnFile(zip, FileMode.Open, FileAccess.Read, FileShare.Read, false))
                {
                    var file = Assert.Single(archive.Files);
                    // The name must read back with its ü intact and its forward slashes kept.
                    Assert.Equal("Bin/data/bücherei.mdb", file.Name);

                    using (var reader = new StreamReader(file.GetStream(FileMode.Open, FileAccess.Read)))
                    {
                        Assert.Equal("Daten", reader.ReadToEnd());
                    }
                }
            }
            finally
            {
                File.Delete(zip);
            }
        }

        /// <summary>
        /// Builds an Application element holding every entry of Elements except leftOut; for
        /// example, "Key" gives a manifest without &lt;Key&gt;Schlüssel&lt;/Key&gt;, while null
        /// keeps all nine.
        /// </summary>
        private void WriteManifest(string leftOut)
        {
            var values = new[] { "Titel", "2.3.4.5", "2", "3", "4", "5", "Schlüssel", @"Bin\App.exe", @"Bin\App.ico" };
            var application = new StringBuilder();

            for (var i = 0; i < Elements.Length; i++)
            {
                if (Elements[i] != leftOut)
                {
                    application.AppendFormat("<{0}>{1}</{0}>", Elements[i], values[i]);
                }
            }

            File.WriteAllText(this.manifest, "<Installer><Application>" + application + "</Application></Installer>");
        }
    }
}
