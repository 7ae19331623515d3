using System;
using System.Diagnostics.Contracts;
using System.Text;

namespace Jalbebex.Installer.Compression
{
    /// <summary>
    /// Provides a fake ASCII encoding that actually supports extended ASCII.
    /// </summary>
    public sealed class FakeAsciiEncoding : ASCIIEncoding
    {
        /// <summary>
        /// The same code page 858 is used by MainWindowViewModel to write the removal script.
        /// </summary>
        private readonly Encoding encoding = Encoding.GetEncoding(858);

        /// <summary>
        /// When overridden in a derived class, encodes a set of characters into
        /// a sequence of bytes.
        /// </summary>
        /// <returns>
        /// A byte array containing the encoded bytes.
        /// </returns>
        /// <param name="text">
        /// The string containing the set of characters to encode.
        /// </param>
        public override byte[] GetBytes(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }

            // Only this overload and GetString(byte[]) use the code page; every other overload
            // keeps the 7-bit behavior inherited from ASCIIEncoding.
            return this.encoding.GetBytes(text);
        }

        /// <summary>
        /// When overridden in a derived class, decodes a sequence of bytes into a string.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> instance representing the decoded bytes.
        /// </returns>
        /// <param name="data">
        /// The byte array containing a sequence of bytes to decode.
        /// </param>
        public override string GetString(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            return this.encoding.GetString(data);
        }
    }
}
