using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.IO;
using System.Windows.Input;
using Jalbebex.Installer.Framework;

namespace Jalbebex.Installer.ViewModels
{
    /// <summary>
    /// Provides functionality and data used by the finish view.
    /// </summary>
    public sealed class FinishViewModel : PageViewModel
    {
        private ICommand runApplicationCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="FinishViewModel"/> class.
        /// </summary>
        /// <param name="mainWindowViewModel">
        /// The main window view model instance.
        /// </param>
        public FinishViewModel(
            MainWindowViewModel mainWindowViewModel)
            : base(mainWindowViewModel)
        {
            // Repeats the base class precondition; this page is the last in the chain and has no
            // NextPage.
            if (mainWindowViewModel == null)
            {
                throw new ArgumentNullException("mainWindowViewModel");
            }
        }

        /// <summary>
        /// Gets the command which can be used to run the application.
        /// </summary>
        /// <value>
        /// The command which can be used to run the application.
        /// </value>
        public ICommand RunApplicationCommand
        {
            get
            {
                return this.runApplicationCommand ?? (this.runApplicationCommand = new RelayCommand(
                    this.RunApplication,
                    this.CanRunApplication));
            }
        }

        /// <summary>
        /// Runs the application.
        /// </summary>
        /// <param name="parameter">
        /// The data that is used by the command. If the command does not require data to be passed,
        /// this object can be set to <c>null</c>.
        /// </param>
        private void RunApplication(object parameter)
        {
            string targetFolder = this.MainWindowViewModel.GetTargetFolder();
            // Combines the folder currently held by the target folder page with the configured
            // executable name.
            string applicationFile = Path.Combine(targetFolder, this.MainWindowViewModel.ApplicationExecutable);

            // If the start fails, the exception propagates before the close request, so the window
            // stays open.
            Process.Start(applicationFile);

            this.MainWindowViewModel.RaiseRequestClose();
        }

        /// <summary>
        /// Determines whether running the application can be executed.
        /// </summary>
        /// <param name="parameter">
        /// The data that is used by the command. If the command does not require data to be passed,
        /// this object can be set to <c>null</c>.
        /// </param>
        /// <returns>
        /// <c>true</c> if this command can be executed; otherwise, <c>false</c>.
        /// </returns>
        private bool CanRunApplication(object parameter)
        {
            // Always enabled; the command is only reachable from the finish page.
            return true;
        }
    }
}
