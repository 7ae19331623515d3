/*
 * Provides the welcome page model. It relies entirely on the PageViewModel base for navigation and
 * state, and only checks its constructor argument.
 */
namespace Jalbebex.Installer.ViewModels
{
    using System;
    using System.Diagnostics.Contracts;
    using System.Diagnostics.CodeAnalysis;

    using Jalbebex.Installer.Framework;

    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "This class is instantiated through a DataTemplate.")]
    public sealed class WelcomeViewModel : PageViewModel
    {
        /// <summary>
        /// Adds nothing to the base page; the view supplies the content.
        /// </summary>
        public WelcomeViewModel(MainWindowViewModel mainWindowViewModel)
            : base(mainWindowViewModel)
        {
            // A null main window model is rejected here, but only after the base constructor has
            // already received it.
            if (mainWindowViewModel == null)
            {
                throw new ArgumentNullException("mainWindowViewModel");
            }
        }
    }
}
