using System;
using System.Diagnostics.Contracts;
using Jalbebex.Installer.Framework;

namespace Jalbebex.Installer.ViewModels
{
    /// <summary>
    /// Provides functionality and data used by the exists view.
    /// </summary>
    public sealed class ExistsViewModel : PageViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExistsViewModel"/> class.
        /// </summary>
        /// <param name="mainWindowViewModel">
        /// The main window view model instance.
        /// </param>
        public ExistsViewModel(
            MainWindowViewModel mainWindowViewModel)
            : base(mainWindowViewModel)
        {
            // Repeats the base class precondition for this constructor.
            if (mainWindowViewModel == null)
            {
                throw new ArgumentNullException("mainWindowViewModel");
            }
        }
    }
}
