using System;
using System.Diagnostics.Contracts;
using Jalbebex.Installer.Framework;

namespace Jalbebex.Installer.ViewModels
{
    /// <summary>
    /// Provides functionality and data used by the progress view.
    /// </summary>
    public sealed class ProgressViewModel : PageViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressViewModel"/> class.
        /// </summary>
        /// <param name="mainWindowViewModel">
        /// The main window view model instance.
        /// </param>
        public ProgressViewModel(
            MainWindowViewModel mainWindowViewModel)
            : base(mainWindowViewModel)
        {
            // Repeats the base class precondition; while this page is current, CanClose is false.
            if (mainWindowViewModel == null)
            {
                throw new ArgumentNullException("mainWindowViewModel");
            }
        }
    }
}
