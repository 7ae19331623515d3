using System;
using System.Diagnostics.Contracts;
using Jalbebex.Installer.Framework;

namespace Jalbebex.Installer.ViewModels
{
    /// <summary>
    /// Provides functionality and data used by the exit view.
    /// </summary>
    public sealed class ExitViewModel : PageViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExitViewModel"/> class.
        /// </summary>
        /// <param name="mainWindowViewModel">
        /// The main window view model instance.
        /// </param>
        public ExitViewModel(
            MainWindowViewModel mainWindowViewModel)
            : base(mainWindowViewModel)
        {
            // Repeats the base class precondition; Close sets this page's PreviousPage so back
            // returns to the page left.
            if (mainWindowViewModel == null)
            {
                throw new ArgumentNullException("mainWindowViewModel");
            }
        }
    }
}
