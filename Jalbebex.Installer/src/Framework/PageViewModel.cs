using System;
using System.Diagnostics.Contracts;
using System.Windows.Input;
using Jalbebex.Installer.ViewModels;

namespace Jalbebex.Installer.Framework
{
    /// <summary>
    /// Provides functionality to be used by all page types.
    /// </summary>
    public abstract class PageViewModel : ViewModel
    {
        /// <summary>
        /// The previous and next links form the page chain. A null link at either end disables the
        /// matching navigation command.
        /// </summary>
        private PageViewModel previousPage;
        private PageViewModel nextPage;
        private ICommand gotoPreviousPageCommand;
        private ICommand gotoNextPageCommand;
        private ICommand closeApplicationCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageViewModel"/> class.
        /// </summary>
        /// <param name="mainWindowViewModel">
        /// The main window view model which hosts the instance of the current view model.
        /// </param>
        protected PageViewModel(
            MainWindowViewModel mainWindowViewModel)
        {
            // Every page needs its host for navigation, closing and shared configuration.
            if (mainWindowViewModel == null)
            {
                throw new ArgumentNullException("mainWindowViewModel");
            }

            // Set once here; the private setter keeps the host fixed for the page's lifetime.
            this.MainWindowViewModel = mainWindowViewModel;
        }
        
        /// <summary>
        /// Gets or sets the predecessor for the current page.
        /// </summary>
        /// <value>
        /// The <see cref="PageViewModel"/> that should be shown before the current page.
        /// </value>
        public PageViewModel PreviousPage
        {
            get
            {
                return this.previousPage;
            }

            set
            {
                // Notifies only on an actual change, so assigning the same page again does not
                // refresh bindings.
                if (this.previousPage != value)
                {
                    this.previousPage = value;

                    this.RaisePropertyChanged("PreviousPage");
                }
            }
        }

        /// <summary>
        /// Gets or sets the successor for the current page.
        /// </summary>
        /// <value>
        /// The <see cref="PageViewModel"/> that should be shown after the current page.
        /// </value>
        public PageViewModel NextPage
        {
            get
            {
                return this.nextPage;
            }

            set
            {
                // Notifies only on an actual change, so command state bound to it is not
                // re-queried needlessly.
                if (this.nextPage != value)
                {
                    this.nextPage = value;

                    this.RaisePropertyChanged("NextPage");
                }
            }
        }
        /// <summary>
        /// Gets the command which can be used to navigate to the previous page.
        /// </summary>
        /// <value>
        /// The command which can be used to navigate to the previous page.
        /// </value>
        public ICommand GotoPreviousPageCommand
        {
            get
            {
                // Created on first access and then cached, so every binding gets the same command
                // instance.
                return this.gotoPreviousPageCommand ?? (this.gotoPreviousPageCommand = new RelayCommand(
                    this.GotoPreviousPage,
                    this.CanGotoPreviousPage));
            }
        }

        /// <summary>
        /// Gets the command which can be used to navigate to the next page.
        /// </summary>
        /// <value>
        /// The command which can be used to navigate to the next page.
        /// </value>
        public ICommand GotoNextPageCommand
        {
            get
            {
                return this.gotoNextPageCommand ?? (this.gotoNextPageCommand = new RelayCommand(
                    this.GotoNextPage,
                    this.CanGotoNextPage));
            }
        }

        /// <summary>
        /// Gets the command which can be used to terminate the application.
        /// </summary>
        /// <value>
        /// The command which can be used to terminate the application.
        /// </value>
        public ICommand CloseApplicationCommand
        {
            get
            {
                // Whether this command is enabled follows MainWindowViewModel.CanClose, so it is
                // disabled while the progress page is shown.
                return this.closeApplicationCommand ?? (this.closeApplicationCommand = new RelayCommand(
                    this.CloseApplication,
                    this.CanCloseApplication));
            }
        }

        /// <summary>
        /// Gets the title of the main application.
        /// </summary>
        /// <value>The title of the main application.</value>
        public string ApplicationTitle
        {
            get
            {
                // Forwarded from the host, which reads it from the configuration file.
                return this.MainWindowViewModel.ApplicationTitle;
            }
        }

        /// <summary>
        /// Gets the main window view model object which hosts the instance of the current view model.
        /// </summary>
        /// <value>
        /// The main window view model object which hosts the instance of the current view model.
        /// </value>
        protected MainWindowViewModel MainWindowViewModel
        {
            get;
            private set;
        }

        /// <summary>
        /// Determines whether to navigation to the next page can be executed.
        /// </summary>
        /// <param name="parameter">
        /// The data that is used by the command. If the command does not require data to be passed,
        /// this object can be set to <c>null</c>.
        /// </param>
        /// <returns>
        /// <c>true</c> if this command can be executed; otherwise, <c>false</c>.
        /// </returns>
        protected virtual bool CanGotoNextPage(object parameter)
        {
            // Derived pages may add conditions but should keep the null check, since GotoNextPage
            // would otherwise set CurrentPage to null.
            return this.NextPage != null;
        }

        /// <summary>
        /// Navigates to the previous page.
        /// </summary>
        /// <param name="parameter">
        /// The data that is used by the command. If the command does not require data to be passed,
        /// this object can be set to <c>null</c>.
        /// </param>
        private void GotoPreviousPage(object parameter)
        {
            // Navigation only replaces the host's CurrentPage; bound views follow through its
            // change notification.
            this.MainWindowViewModel.CurrentPage = this.PreviousPage;
        }

        /// <summary>
        /// Determines whether to navigation to the previous page can be executed.
        /// </summary>
        /// <param name="parameter">
        /// The data that is used by the command. If the command does not require data to be passed,
        /// this object can be set to <c>null</c>.
        /// </param>
        /// <returns>
        /// <c>true</c> if this command can be executed; otherwise, <c>false</c>.
        /// </returns>
        private bool CanGotoPreviousPage(object parameter)
        {
            return this.PreviousPage != null;
        }

        /// <summary>
        /// Navigates to the next page.
        /// </summary>
        /// <param name="parameter">
        /// The data that is used by the command. If the command does not require data to be passed,
        /// this object can be set to <c>null</c>.
        /// </param>
        private void GotoNextPage(object parameter)
        {
            this.MainWindowViewModel.CurrentPage = this.NextPage;
        }

        /// <summary>
        /// Closes the application.
        /// </summary>
        /// <param name="parameter">
        /// The data that is used by the command. If the command does not require data to be passed,
        /// this object can be set to <c>null</c>.
        /// </param>
        private void CloseApplication(object parameter)
        {
            // Only asks the host to raise its close request; the actual closing happens wherever
            // that request is handled.
            this.MainWindowViewModel.RaiseRequestClose();
        }

        /// <summary>
        /// Determines whether closing the application can be executed.
        /// </summary>
        /// <param name="parameter">
        /// The data that is used by the command. If the command does not require data to be passed,
        /// this object can be set to <c>null</c>.
        /// </param>
        /// <returns>
        /// <c>true</c> if this command can be executed; otherwise, <c>false</c>.
        /// </returns>
        private bool CanCloseApplication(object parameter)
        {
            return this.MainWindowViewModel.CanClose;
        }
    }
}
