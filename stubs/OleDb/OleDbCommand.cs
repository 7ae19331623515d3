// Stand-in for System.Data.OleDb.OleDbCommand of the Jet OLE DB provider: runs its SQL text with
// positional "?" parameters on the data source of its OleDbConnection.
using System;
using System.Data.Common;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand : DbCommand
    {
        private OleDbConnection connection;
        private readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            this.connection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        // Action queries return no records, so the adapter only counts the rows they touched.
        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.None;

        public new OleDbParameterCollection Parameters { get { return parameters; } }

        protected override DbConnection DbConnection { get { return connection; } set { connection = (OleDbConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
        protected override DbTransaction DbTransaction { get; set; }

        /// <summary>
        /// Cancel and Prepare do nothing here; the real OleDbCommand has the provider stop a
        /// running command or compile the statement.
        /// </summary>
        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new OleDbParameter();
        }

        private object[] Values()
        {
            if (connection == null || connection.State != ConnectionState.Open)
                throw new InvalidOperationException("Die Verbindung ist nicht geöffnet.");
            object[] values = new object[parameters.Count];
            for (int i = 0; i < values.Length; i++)
                values[i] = parameters[i].Value;
            return values;
        }

        public override int ExecuteNonQuery()
        {
            return connection.Execute(CommandText, Values());
        }

        /// <summary>
        /// The behavior is ignored, so CloseConnection does not close the connection along with the
        /// reader, unlike the real command.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return connection.Select(CommandText, Values()).CreateDataReader();
        }

        public override object ExecuteScalar()
        {
            DataTable table = connection.Select(CommandText, Values());
            return table.Rows.Count > 0 && table.Columns.Count > 0 ? table.Rows[0][0] : null;
        }
    }
}
