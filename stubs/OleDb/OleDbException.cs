// Stand-in for System.Data.OleDb.OleDbException of the Jet OLE DB provider: the error raised when
// a data source can't be opened or a statement fails.
using System;
using System.Runtime.InteropServices;

namespace System.Data.OleDb
{
    public sealed class OleDbException : ExternalException
    {
        internal OleDbException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
