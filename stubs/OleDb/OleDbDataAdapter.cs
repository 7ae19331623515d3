// Stand-in for System.Data.OleDb.OleDbDataAdapter of the Jet OLE DB provider: Fill and Update are
// the framework's DbDataAdapter, run with the stand-in's commands.
using System.Data.Common;

namespace System.Data.OleDb
{
    public sealed class OleDbDataAdapter : DbDataAdapter
    {
        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
        }
    }
}
