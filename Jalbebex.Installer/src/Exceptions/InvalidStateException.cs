/*
 * Defines a sealed, serializable exception for when the application reaches a state it cannot
 * continue from. Each constructor passes its message to the base Exception. The parameterless one
 * uses a fixed default text. The two that take a message reject null with ArgumentNullException.
 */
using System.Diagnostics.CodeAnalysis;

namespace Jalbebex.Installer.Exceptions
{
    using System;
    using System.Diagnostics.Contracts;    

    /// <summary>
    /// The application has entered an invalid state.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors", Justification = "This class explicitely provides the needed constructors.")]
    public sealed class InvalidStateException : Exception
    {
        /// <summary>
        /// Used by the parameterless constructor, so the message is never null.
        /// </summary>
        private const string DefaultMessage = "The application has entered an invalid state.";

        public InvalidStateException()
            : base(DefaultMessage)
        {
        }

        public InvalidStateException(string message)
            : base(message)
        {
            // The null check runs only after base(message) has already been called. An empty
            // string passes.
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
        }

        public InvalidStateException(string message, Exception innerException)
            : base(message, innerException)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
        }
    }
}
