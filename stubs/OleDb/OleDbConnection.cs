// Stand-in for System.Data.OleDb.OleDbConnection of the Jet OLE DB provider
// (Provider=Microsoft.Jet.OLEDB.4.0). An Access file is an SQLite database, read and written
// through Mono.Data.Sqlite; an Excel file (Extended Properties "Excel 8.0;HDR=Yes") is read through
// ExcelDataReader, each sheet a table "name$"; a dBASE folder (Extended Properties "dBASE III/IV")
// holds one table per .dbf file. Rows come with the .NET types Jet gives.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using ExcelDataReader;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : DbConnection
    {
        private string connectionString = "";
        private ConnectionState state = ConnectionState.Closed;
        private SqliteConnection sqlite;
        private DataSet sheets;

        public OleDbConnection(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public override string ConnectionString { get { return connectionString; } set { connectionString = value; } }
        public override string Database { get { return ""; } }
        public override string DataSource { get { return Setting("Data Source"); } }
        public override string ServerVersion { get { return "04.00.0000"; } }
        public override ConnectionState State { get { return state; } }

        private string Setting(string key)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            object value;
            return builder.TryGetValue(key, out value) ? value.ToString().Trim() : "";
        }

        private bool IsExcel { get { return Setting("Extended Properties").IndexOf("Excel", StringComparison.OrdinalIgnoreCase) >= 0; } }
        private bool IsDBase { get { return Setting("Extended Properties").IndexOf("dBASE", StringComparison.OrdinalIgnoreCase) >= 0; } }

        public override void Open()
        {
            if (state == ConnectionState.Open)
                throw new InvalidOperationException("Die Verbindung ist bereits geöffnet.");
            string source = DataSource;
            if (IsDBase ? !Directory.Exists(source) : !File.Exists(source))
                throw new OleDbException(string.Format("\"{0}\" wurde nicht gefunden.", source), null);
            try
            {
                if (IsExcel)
                    sheets = ReadWorkbook(source);
                else if (!IsDBase)
                {
                    // SQLite opens the file natively, past Mono's mapping of backslash paths.
                    sqlite = new SqliteConnection("Data Source=" + source.Replace('\\', Path.DirectorySeparatorChar) + ";FailIfMissing=True");
                    sqlite.Open();
                    // A file that is no database fails here, not at the first statement.
                    using (SqliteCommand check = new SqliteCommand("SELECT count(*) FROM sqlite_master", sqlite))
                        check.ExecuteScalar();
                }
            }
            catch (Exception e)
            {
                if (sqlite != null)
                    sqlite.Dispose();
                sqlite = null;
                throw new OleDbException(string.Format("\"{0}\" kann nicht geöffnet werden: {1}", source, e.Message), e);
            }
            state = ConnectionState.Open;
        }

        public override void Close()
        {
            if (sqlite != null)
                sqlite.Dispose();
            sqlite = null;
            sheets = null;
            state = ConnectionState.Closed;
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This stub always throws here, whereas the real OleDbConnection with the Jet provider
        /// starts a transaction, so code that calls BeginTransaction fails on this stub.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException();
        }

        protected override DbCommand CreateDbCommand()
        {
            return new OleDbCommand(null, this);
        }

        /// <summary>
        /// Tables (TABLE_TYPE "TABLE") and views ("VIEW") of the source, sorted by name, with
        /// TABLE_NAME in column 2; restrictions[3] selects a type.
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            // This stub serves only the Tables schema, while the real method answers many other
            // schema GUIDs. The real method also lists system tables, and its Tables rowset has
            // further columns such as DESCRIPTION and DATE_CREATED. Restrictions 0 to 2, including
            // the TABLE_NAME one, are ignored in this stub.
            if (schema != OleDbSchemaGuid.Tables)
                throw new NotSupportedException();
            if (state != ConnectionState.Open)
                throw new InvalidOperationException("Die Verbindung ist nicht geöffnet.");
            List<string[]> found = new List<string[]>();
            if (sqlite != null)
            {
                using (SqliteCommand command = new SqliteCommand("SELECT name, type FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite%'", sqlite))
                using (SqliteDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        found.Add(new string[] { reader.GetString(0), reader.GetString(1).ToUpperInvariant() });
            }
            else if (sheets != null)
            {
                foreach (DataTable sheet in sheets.Tables)
                    found.Add(new string[] { sheet.TableName, "TABLE" });
            }
            else
            {
                foreach (string file in Directory.GetFiles(DataSource))
                    if (string.Equals(Path.GetExtension(file), ".dbf", StringComparison.OrdinalIgnoreCase))
                        found.Add(new string[] { Path.GetFileNameWithoutExtension(file), "TABLE" });
            }
            found.Sort((a, b) => string.Compare(a[0], b[0], StringComparison.OrdinalIgnoreCase));

            DataTable tables = new DataTable("Tables");
            tables.Columns.Add("TABLE_CATALOG", typeof(string));
            tables.Columns.Add("TABLE_SCHEMA", typeof(string));
            tables.Columns.Add("TABLE_NAME", typeof(string));
            tables.Columns.Add("TABLE_TYPE", typeof(string));
            foreach (string[] table in found)
            {
                if (restrictions == null || restrictions.Length < 4 || restrictions[3] == null ||
                    string.Equals(restrictions[3].ToString(), table[1], StringComparison.OrdinalIgnoreCase))
                    tables.Rows.Add(null, null, table[0], table[1]);
            }
            return tables;
        }

        internal int Execute(string sql, object[] values)
        {
            // Excel and dBASE sources refuse every action query in this stub, while Jet can insert
            // into sheets and dBASE tables.
            if (sqlite == null)
                throw new OleDbException("Die Datenquelle kann nur gelesen werden.", null);
            try
            {
                using (SqliteCommand command = Prepare(sql, values))
                {
                    long before = TotalChanges();
                    int count = command.ExecuteNonQuery();
                    // A view is written by its INSTEAD OF triggers, whose rows SQLite counts only
                    // in total_changes().
                    if (count <= 0)
                        count = (int)(TotalChanges() - before);
                    return count;
                }
            }
            catch (SqliteException e)
            {
                throw new OleDbException(e.Message, e);
            }
        }

        internal DataTable Select(string sql, object[] values)
        {
            try
            {
                if (sqlite != null)
                    return SelectSqlite(sql, values);
                // Without SQLite, only a bare SELECT * of one table works and any parameter values
                // are ignored; Jet runs full SQL, with WHERE, joins and parameters, on Excel and
                // dBASE sources too.
                Match match = Regex.Match(sql, @"^\s*SELECT\s+\*\s+FROM\s+\[?([^\]]+?)\]?\s*$", RegexOptions.IgnoreCase);
                if (!match.Success)
                    throw new OleDbException("Nur \"SELECT * FROM [Tabelle]\" kann hier ausgeführt werden.", null);
                string name = match.Groups[1].Value;
                if (sheets != null)
                {
                    if (!sheets.Tables.Contains(name))
                        throw new OleDbException(string.Format("Die Tabelle \"{0}\" gibt es nicht.", name), null);
                    return sheets.Tables[name].Copy();
                }
                foreach (string file in Directory.GetFiles(DataSource))
                    if (string.Equals(Path.GetFileName(file), name + ".dbf", StringComparison.OrdinalIgnoreCase))
                        return DbfReader.Read(file);
                throw new OleDbException(string.Format("Die Tabelle \"{0}\" gibt es nicht.", name), null);
            }
            catch (OleDbException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new OleDbException(e.Message, e);
            }
        }

        private SqliteCommand Prepare(string sql, object[] values)
        {
            // The SQL goes to SQLite as written, so Jet syntax that SQLite lacks, such as #date#
            // literals, is not translated, whereas the real provider parses it itself.
            SqliteCommand command = new SqliteCommand(sql, sqlite);
            foreach (object value in values)
            {
                SqliteParameter parameter = new SqliteParameter();
                // Dates are stored as text that sorts and compares in date order.
                if (value is DateTime)
                    parameter.Value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                else
                    parameter.Value = value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        private long TotalChanges()
        {
            using (SqliteCommand command = new SqliteCommand("SELECT total_changes()", sqlite))
                return Convert.ToInt64(command.ExecuteScalar());
        }

        private DataTable SelectSqlite(string sql, object[] values)
        {
            DataTable table = new DataTable();
            using (SqliteCommand command = Prepare(sql, values))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                    table.Columns.Add(reader.GetName(i), JetType(reader.GetDataTypeName(i), reader.GetFieldType(i)));
                while (reader.Read())
                {
                    DataRow row = table.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[i] = ToJet(reader.GetValue(i), table.Columns[i].DataType);
                    table.Rows.Add(row);
                }
            }
            table.AcceptChanges();
            return table;
        }

        /// <summary>
        /// The .NET type Jet gives for a declared column type: Long (INTEGER) is Int32, Yes/No
        /// (BIT) Boolean, Currency Decimal, Date/Time DateTime, Text and Memo String.
        /// </summary>
        private static Type JetType(string declared, Type given)
        {
            string d = (declared ?? "").ToUpperInvariant();
            if (d.Length == 0)
                return given == typeof(long) ? typeof(int) : given ?? typeof(string);
            if (Has(d, "CHAR", "TEXT", "MEMO", "CLOB", "NOTE", "STRING"))
                return typeof(string);
            if (Has(d, "BLOB", "BINARY", "IMAGE", "OLE", "GENERAL"))
                return typeof(byte[]);
            if (Has(d, "BIT", "BOOL", "YESNO", "LOGICAL"))
                return typeof(bool);
            if (Has(d, "CURRENCY", "MONEY", "DECIMAL", "NUMERIC"))
                return typeof(decimal);
            if (Has(d, "DATE", "TIME"))
                return typeof(DateTime);
            if (Has(d, "TINYINT", "BYTE"))
                return typeof(byte);
            if (Has(d, "SMALLINT", "SHORT"))
                return typeof(short);
            if (Has(d, "INT", "LONG", "COUNTER", "AUTOINCREMENT"))
                return typeof(int);
            if (Has(d, "SINGLE"))
                return typeof(float);
            if (Has(d, "REAL", "FLOA", "DOUB"))
                return typeof(double);
            return given == typeof(long) ? typeof(int) : given ?? typeof(string);
        }

        private static bool Has(string declared, params string[] parts)
        {
            foreach (string part in parts)
                if (declared.Contains(part))
                    return true;
            return false;
        }

        private static object ToJet(object value, Type type)
        {
            if (value == null || value == DBNull.Value || type.IsInstanceOfType(value))
                return value ?? DBNull.Value;
            if (type == typeof(bool) && value is string)
                return ((string)value).Trim() != "0" && ((string)value).Trim().ToLowerInvariant() != "false";
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each sheet becomes a table "name$"; the first row names the columns (HDR=Yes), empty
        /// names become F1, F2, ...; a column holding one kind of value gets its type, mixed
        /// columns are text (IMEX=1).
        /// </summary>
        private static DataSet ReadWorkbook(string path)
        {
            DataSet set = new DataSet();
            using (FileStream stream = File.OpenRead(path))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateBinaryReader(stream))
            {
                do
                {
                    List<object[]> rows = new List<object[]>();
                    int width = 0;
                    while (reader.Read())
                    {
                        object[] cells = new object[reader.FieldCount];
                        for (int i = 0; i < cells.Length; i++)
                            cells[i] = reader.GetValue(i);
                        rows.Add(cells);
                        width = Math.Max(width, cells.Length);
                    }
                    DataTable sheet = set.Tables.Add(reader.Name + "$");
                    for (int i = 0; i < width; i++)
                    {
                        object head = rows.Count > 0 && i < rows[0].Length ? rows[0][i] : null;
                        string name = head == null ? "" : Convert.ToString(head, CultureInfo.CurrentCulture).Trim();
                        if (name.Length == 0 || sheet.Columns.Contains(name))
                            name = "F" + (i + 1);
                        Type type = null;
                        // Every data row is checked, and any mix of types makes the column text,
                        // whatever the connection string says about IMEX. Jet samples only the
                        // first rows (TypeGuessRows, eight by default) and, without IMEX=1, takes
                        // the most common type and gives the other cells null.
                        for (int r = 1; r < rows.Count; r++)
                        {
                            object cell = i < rows[r].Length ? rows[r][i] : null;
                            if (cell != null && cell != DBNull.Value)
                                type = type == null || type == cell.GetType() ? cell.GetType() : typeof(string);
                        }
                        sheet.Columns.Add(name, type ?? typeof(string));
                    }
                    for (int r = 1; r < rows.Count; r++)
                    {
                        DataRow row = sheet.NewRow();
                        for (int i = 0; i < rows[r].Length; i++)
                        {
                            object cell = rows[r][i];
                            row[i] = cell != null && sheet.Columns[i].DataType == typeof(string) && !(cell is string)
                                ? Convert.ToString(cell, CultureInfo.CurrentCulture) : cell ?? DBNull.Value;
                        }
                        sheet.Rows.Add(row);
                    }
                    sheet.AcceptChanges();
                }
                while (reader.NextResult());
            }
            return set;
        }
    }
}
