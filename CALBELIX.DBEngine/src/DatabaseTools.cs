using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;

using DevExpress.XtraGrid;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace CALBELIX.DBEngine
{
    /// <summary>
    /// Keeps one OLE DB connection, one DataSet shared by every table, and a list of DBTable
    /// wrappers. Each constructor builds a connection string and opens the connection. It then
    /// reads the table names from the schema and creates one DBTable per name, and each DBTable
    /// fills its own DataTable right away. The connection is closed afterwards, and Ready is set
    /// only if opening succeeded.
    /// </summary>
    public class DBCore
    {
        /// <summary>
        /// Holds DBTable objects in schema order. Names taken from the schema are stored in lower
        /// case.
        /// </summary>
        private ArrayList list;
        /// <summary>
        /// Shared by all tables: each DBTable fills a DataTable named after itself into this set,
        /// and reads it back through DBTable.Data.
        /// </summary>
        private DataSet data;
        private OleDbConnection connection;
        /// <summary>
        /// Set by Connect and cleared by Disconnect, so a repeated call to either does nothing.
        /// Callers test Connected after Connect, because a failed open leaves it false instead of
        /// throwing.
        /// </summary>
        private bool connected;
        private bool ready;

        /// <summary>
        /// Matches names case-insensitively and returns the first match, or null when no table has
        /// that name.
        /// </summary>
        public DBTable this[string name]
        {
            get 
            {                
                DBTable table = null;
                foreach (DBTable db in list)
                {
                    if (db.Name.ToLower() == name.ToLower())
                    {
                        table = db;
                        break;
                    }
                }
                return table;
            }
        }

        /// <summary>
        /// Returns null for an out-of-range index instead of throwing.
        /// </summary>
        public DBTable this[int index]
        {
            get
            {
                DBTable table = null;
                if (index >= 0 && index < list.Count)
                    table = (DBTable)list[index];                
                return table;
            }
        }

        public int Count { get { return list.Count; } }
        /// <summary>
        /// Replacing the set changes what every DBTable sees, since DBTable.Data and DBTable.Table
        /// read through this property.
        /// </summary>
        public DataSet Data { get { return data; } set { data = value; } }
        public OleDbConnection Connection { get { return connection; } }
        public bool Connected { get { return connected; } }
        public bool Ready { get { return ready; } }
        private string name = "";
        /// <summary>
        /// Set only by the path-and-type constructor; the password constructors leave it empty, so
        /// ToString returns "" for them.
        /// </summary>
        public string Name { get { return name; } }

        /// <summary>
        /// Chooses the Jet provider settings from databaseType. For dBASE it also reads the file's
        /// first byte to pick the driver version. The connection is built only if the file could be
        /// read.
        /// </summary>
        public DBCore(string path, DatabaseType databaseType)
        {
            list = new ArrayList();
            data = new DataSet();
            name = Path.GetFileNameWithoutExtension(path);
            string connectionString = "";
            bool invalidFile = false;
            
            switch (databaseType)
            {
                case DatabaseType.Access:
                    // For Access, the data source is the database file itself.
                    connectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + path;
                    break;
                case DatabaseType.Excel:
                    // HDR=Yes makes Jet read the first sheet row as column names, and IMEX=1 makes
                    // it read mixed-type columns as text.
                    connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Extended Properties=\"Excel 8.0;HDR=Yes;IMEX=1\";Data Source=" + path;
                    break;
                case DatabaseType.dBASE:
                    // Only the first byte of the file is read. Its value decides between the two
                    // dBASE driver versions further down.
                    FileStream fileStream = File.OpenRead(path);
                    BinaryReader reader = null;
                    byte flag = 0;
                    try
                    {
                        reader = new BinaryReader(fileStream);
                        flag = reader.ReadByte();
                    }
                    catch (EndOfStreamException)
                    {
                        // An empty file makes ReadByte throw. The user is told, and the connection
                        // is skipped, which leaves Connection null and Ready false.
                        MessageBox.Show(string.Format("Die Datei \"{0}\" hat ein ungültiges Format oder enthält keine Daten.", Path.GetFileName(path)), "teacher's little helper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        invalidFile = true;
                    }
                    finally
                    {
                        reader.Close();
                        fileStream.Close();
                    }

                    // A first byte of 0x8B selects dBASE IV. Any other byte selects dBASE III,
                    // including the 0 that flag keeps when the read failed.
                    if (flag == 0x8B)
                    {
                        // The Jet dBASE driver takes a folder as its data source, so the directory
                        // is passed and each file in it appears as a table.
                        connectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + Path.GetDirectoryName(path) + "; Extended Properties=dBASE IV";
                    }
                    else
                    {
                        connectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + Path.GetDirectoryName(path) + "; Extended Properties=dBASE III";
                    }                        
                    break;
            }

            if (!invalidFile)
            CreateDBConnection(connectionString);
        }

        /// <summary>
        /// Opens a Jet database protected by a database password. No sort order is given for any
        /// table.
        /// </summary>
        public DBCore(string path, string password)
        {
            list = new ArrayList();
            data = new DataSet();

            string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0; " +
                "Data Source=" + path + 
                "; Jet OLEDB:Database Password=" + password;
            CreateDBConnection(connectionString);
        }

        /// <summary>
        /// The orderBy entries are handed out to the tables in the order the schema lists them. See
        /// the matching CreateDBConnection overload.
        /// </summary>
        public DBCore(string path, string password, params string[] orderBy)
        {
            list = new ArrayList();
            data = new DataSet();
            
            string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0; " +
                "Data Source=" + path +
                "; Jet OLEDB:Database Password=" + password;
            CreateDBConnection(connectionString, orderBy);
        }

        /// <summary>
        /// Creates an unsorted DBTable for every table. Each DBTable fills itself while the
        /// connection is still open, and the connection is closed only after the last one. If
        /// Connect fails, the list stays empty and Ready stays false.
        /// </summary>
        private void CreateDBConnection(string connectionString)
        {
            connection = new OleDbConnection(connectionString);
            Connect();
            if (connected)
            {
                // The restriction array is catalog, schema, table name, table type. Asking for
                // "TABLE" leaves out views and system tables.
                DataTable tables = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                for (int i = 0; i < tables.Rows.Count; i++)
                {
                    // Column 2 of the schema rows is the table name. Names are compared
                    // case-insensitively through the indexer, so a name already in the list is not
                    // added twice.
                    if (this[tables.Rows[i].ItemArray[2].ToString()] == null)
                        list.Add(new DBTable(tables.Rows[i].ItemArray[2].ToString().ToLower(), this, null, ""));
                }
                Disconnect();
                ready = true;
            }
        }

        /// <summary>
        /// Swaps in a new connection object built from the same kind of string, closing the old one
        /// first if it is open. The new connection is not opened, and the table list is not
        /// rebuilt. Because connected is now false, the next Connect opens the new connection.
        /// </summary>
        public void ResetConnection(string path, string password, params string[] orderBy)
        {
            if (connected)
                Disconnect();

            string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0; " +
                "Data Source=" + path +
                "; Jet OLEDB:Database Password=" + password;
            connection = new OleDbConnection(connectionString);            
        }

        /// <summary>
        /// Same as the other overload, but the j-th table added gets orderBy[j] as its sort column.
        /// j moves on only when a table is actually added, so skipped names use up no entry. For
        /// example, orderBy {"ID", "Name"} with three tables sorts the first by ID, the second by
        /// Name, and leaves the third unsorted. A null or short array leaves the remaining tables
        /// unsorted.
        /// </summary>
        private void CreateDBConnection(string connectionString, params string[] orderBy)
        {
            connection = new OleDbConnection(connectionString);
            Connect();
            if (connected)
            {
                int j = 0;
                DataTable tables = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                for (int i = 0; i < tables.Rows.Count; i++)
                {
                    if (this[tables.Rows[i].ItemArray[2].ToString()] == null)
                    {
                        string order = "";
                        if (orderBy != null && j < orderBy.Length)
                        {
                            order = orderBy[j];
                            j++;
                        }
                        list.Add(new DBTable(tables.Rows[i].ItemArray[2].ToString().ToLower(), this, null, order));
                    }
                }
                Disconnect();
                ready = true;
            }
        }

        /// <summary>
        /// Only an OleDbException is caught. It shows a message and leaves connected false; any
        /// other exception reaches the caller.
        /// </summary>
        public void Connect()
        {
            if (!connected)
            {
                try
                {
                    connection.Open();
                    connected = true;
                }
                catch (OleDbException)
                {
                    MessageBox.Show("Die Verbindung zur Datenbank konnte nicht hergestellt werden, möglicherweise ist die Datenbank noch in einer anderen Anwendung geöffnet.", "teacher's little helper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        public void Disconnect()
        {
            if (connected)
            {
                connection.Close();
                connected = false;
            }
        }

        /// <summary>
        /// Null is ignored. Nothing checks whether a table with the same name is already in the
        /// list.
        /// </summary>
        public void AddTable(DBTable table)
        {
            if (table != null)
                list.Add(table);
        }

        /// <summary>
        /// Returns null unless both tables exist and both field names are declared DBFields of
        /// those tables. Field names are matched case-sensitively against the fields added through
        /// DBTable.Add, not against the loaded columns. Relations.Add also creates the matching
        /// constraints by default, so existing rows that break them raise an exception. The
        /// relation is then handed to the parent table's reader.
        /// </summary>
        public DataRelation AddRelation(string name, string parent, string child, string parentFieldname, string childFieldname)
        {
            DataRelation relation = null;
            DBTable parentTable = this[parent];
            DBTable childTable = this[child];
            if (parentTable != null && childTable != null && parentTable[parentFieldname] != null && childTable[childFieldname] != null)
            {
                relation = data.Relations.Add(name, parentTable.Table.Columns[parentFieldname], childTable.Table.Columns[childFieldname]);
                parentTable.SetRelation(relation);
            }                
            return relation;
        }

        public override string ToString()
        {
            return name;
        }
        
    }

    /// <summary>
    /// Wraps one DataTable of the shared DataSet. The table is loaded in the constructor and can be
    /// loaded again by Reload. The declared fields drive the SQL built by InitCommands. Update then
    /// runs those commands row by row for every pending change.
    /// </summary>
    public class DBTable
    {
        private DBCore core;
        /// <summary>
        /// Filled only through Add, not from the schema. The order of the fields fixes the column
        /// order and parameter order of the generated SQL.
        /// </summary>
        private ArrayList fields = new ArrayList();
        private DBReader reader;
        private OleDbDataAdapter adapter;
        private OleDbCommand insertCommand;
        private OleDbCommand updateCommand;
        private OleDbCommand deleteCommand;
        private string name = "";
        private bool ready;
        /// <summary>
        /// Holds the SELECT used for the first fill, including ORDER BY when a sort column was
        /// given.
        /// </summary>
        private string select;
        private string orderBy = "";

        /// <summary>
        /// Matches names case-sensitively, unlike FieldExists and the DBCore name indexer.
        /// </summary>
        public DBField this[string name]
        {
            get
            {
                DBField field = null;
                foreach (DBField f in fields)
                {
                    if (f.Name == name)
                    {
                        field = f;
                        break;
                    }
                }
                return field;
            }
        }
        public DBField this[int index]
        {
            get
            {
                DBField field = null;
                if (index >= 0 && index < fields.Count)
                    field = (DBField)fields[index];
                return field;
            }
        }
        public int Count { get { return fields.Count; } }
        public DBReader Reader { get { return reader; } }
        public bool Ready { get { return ready; } }
        public string Name { get { return name; } }
        public DataSet Data { get { return core.Data; } set { core.Data = value; } }
        /// <summary>
        /// Null if the first fill failed, because a failed Fill never added the table to the
        /// DataSet.
        /// </summary>
        public DataTable Table { get { return Data.Tables[name]; } }

        /// <summary>
        /// Fills the table at once through the core's connection. On an OleDbException it shows a
        /// message but still creates the reader and sets Ready.
        /// </summary>
        public DBTable(string name, DBCore core, DataRelation relation, string orderBy)
        {
            this.core = core;
            this.name = name;
            this.orderBy = orderBy;
            // The brackets let table names contain spaces. orderBy is appended as given, so it
            // must be valid SQL column text.
            select = string.Format("SELECT * FROM [{0}]", name);
            if (orderBy.Length > 0)
                select += " ORDER BY " + orderBy + " ASC";
            
            adapter = new OleDbDataAdapter(select, core.Connection);
            try
            {
                adapter.Fill(Data, name);
            }
            catch (OleDbException)
            {
                MessageBox.Show(string.Format("Aus der Tabelle \"{0}\" kann nicht gelesen werden, wahrscheinlich enthält die Tabelle keine Daten.", name), "teacher's little helper", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // Created even when the fill failed, so Reader is never null after construction.
            reader = new DBReader(this, relation);            

            ready = true;
        }

        /// <summary>
        /// Matches names case-insensitively. It returns true on the first match and false when the
        /// list is empty.
        /// </summary>
        private bool FieldExists(string name)
        {
            bool exists = false;
            foreach (DBField field in fields)
            {
                if (string.Compare(field.Name, name, true) == 0)
                {
                    exists = true;
                    break;
                }
            }
            return exists;
        }

        /// <summary>
        /// Must run after all fields are added and before Update. Jet takes positional "?"
        /// placeholders, so the order in which parameters are added must match the order of the
        /// placeholders; their names play no part. With fields ID (key), Name and Age this builds
        /// INSERT INTO [t] ([ID], [Name], [Age]) VALUES (?, ?, ?), then UPDATE [t] SET [Name] = ?,
        /// [Age] = ? WHERE [ID] = ?, then DELETE FROM [t] WHERE [ID] = ?. Without a key field, the
        /// update and delete commands are left as they were, which is null if no earlier call built
        /// them.
        /// </summary>
        public void InitCommands()
        {
            //insertCommand            
            string sql = string.Format("INSERT INTO [{0}] (", Name);
            string values = "";
            for (int i = 0; i < Count; i++)
            {
                sql += "[" + this[i].Name + "]";
                values += "?";
                if (i + 1 < Count)
                {
                    sql += ", ";
                    values += ", ";
                }
            }
            sql += ") VALUES (" + values + ")";

            // A repeated call disposes the previous command before replacing it.
            if (insertCommand != null)
                insertCommand.Dispose();
            insertCommand = new OleDbCommand(sql, core.Connection);

            for (int i = 0; i < Count; i++)
            {
                // The last argument is the source column, which Update uses to read each
                // parameter's value from the changed row.
                insertCommand.Parameters.Add("@p" + i, this[i].Type, this[i].Size, this[i].Name);
            }
            adapter.InsertCommand = insertCommand;

            //updateCommand
            string updateSql = string.Format("UPDATE [{0}] SET ", Name);
            string setClause = "";
            // Add allows only one key field, so this ends up as the index of that field, or -1
            // when there is none.
            int index = -1;
            for (int i = 0; i < Count; i++)
            {
                if (this[i].PrimaryKey)
                {
                    index = i;
                    continue;
                }
                else
                {
                    if (setClause.Length > 0)
                        setClause += ", ";
                    setClause += "[" + this[i].Name + "] = ?";
                }
            }
            updateSql += setClause;

            if (index >= 0)
            {
                updateSql += " WHERE [" + this[index].Name + "] = ?";
                if (updateCommand != null)
                    updateCommand.Dispose();
                updateCommand = new OleDbCommand(updateSql, core.Connection);
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].PrimaryKey==false)
                        updateCommand.Parameters.Add("@p" + (i + 1), this[i].Type, this[i].Size, this[i].Name);
                }
                // The key parameter goes last to match the WHERE placeholder. It reads the
                // original value, so a row whose key was edited from 5 to 7 is still found by
                // WHERE key = 5.
                OleDbParameter param = updateCommand.Parameters.Add("@p0", this[index].Type);
                param.SourceColumn = this[index].Name;
                param.SourceVersion = DataRowVersion.Original;
                adapter.UpdateCommand = updateCommand;

                //deleteCommand
                string deleteSql = string.Format("DELETE FROM [{0}] WHERE [{1}] = ?", Name, this[index].Name);
                if (deleteCommand != null)
                    deleteCommand.Dispose();
                deleteCommand = new OleDbCommand(deleteSql, core.Connection);
                OleDbParameter deleteParam = deleteCommand.Parameters.Add("@p0", this[index].Type, this[index].Size, this[index].Name);
                // Deleted rows have no current version, so the key must come from the original
                // version.
                deleteParam.SourceVersion = DataRowVersion.Original;
                adapter.DeleteCommand = deleteCommand;
            }
        }

        /// <summary>
        /// A second field marked as primary key is dropped without notice. Other fields are added
        /// even if their name is already taken.
        /// </summary>
        public void Add(DBField field)
        {
            bool exists = false;
            if (field.PrimaryKey)
            {
                foreach (DBField f in fields)
                {
                    if (f.PrimaryKey)
                    {
                        exists = true;
                        break;
                    }
                }
            }
            if (!exists)
                fields.Add(field);
        }
        
        /// <summary>
        /// Sends the table's pending changes itself instead of calling the adapter's Update. It
        /// picks a command by each row's state, fills the parameters from the row, and runs the
        /// command. If any changed row has errors, every pending edit in the table is rejected.
        /// After the loop, all changes are accepted, including rows whose command matched nothing.
        /// If an OleDbException occurs, AcceptChanges is never reached and the changes stay
        /// pending. The connection is closed in every case.
        /// </summary>
        public void Update()
        {
            // GetChanges returns a copy that holds only added, modified and deleted rows, or null
            // when there are none.
            DataTable changes = Table.GetChanges();
            
            if (changes != null && changes.Rows.Count > 0)
            {
                try
                {
                    if (changes.HasErrors)
                    {
                        MessageBox.Show("Die geänderten Daten waren fehlerhaft und konnten daher nicht übernommen werden.", "teacher's little helper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        Table.RejectChanges();
                    }
                    else
                    {
                        DataTable dummyTable = new DataTable();
                        
                        core.Connection.Open();
                        adapter.Fill(dummyTable);
                        
                        int errorCount = 0;
                        foreach (DataRow changedRow in changes.Rows)
                        {
                            OleDbCommand command = null;
                            // A row in any other state, or one whose command was never built by
                            // InitCommands, leaves command null and is skipped.
                            if (changedRow.RowState == DataRowState.Modified)
                            {
                                command = updateCommand;
                            }

                            if (changedRow.RowState == DataRowState.Added)
                            {
                                command = insertCommand;
                            }

                            if (changedRow.RowState == DataRowState.Deleted)
                            {
                                command = deleteCommand;
                            }

                            if (command != null)
                            {
                                foreach (OleDbParameter param in command.Parameters)
                                {
                                    object value;
                                    // The original version is used for deleted rows, which have no
                                    // current version, and for the key parameter of an update.
                                    // Every other parameter takes the current value.
                                    if (changedRow.RowState == DataRowState.Deleted || param.SourceVersion == DataRowVersion.Original)
                                        value = changedRow[param.SourceColumn, DataRowVersion.Original];
                                    else
                                        value = changedRow[param.SourceColumn];
                                                          
                                    param.Value = value;
                                    // For binary columns, the parameter size is set to the actual
                                    // array length, or 0 for null, so the whole value is sent.
                                    if (Table.Columns[param.SourceColumn].DataType == typeof(byte[])) {
                                        param.Size = (value != null && value != DBNull.Value)? ((byte[])value).Length : 0;
                                    }
                                }

                                // ExecuteNonQuery returns the number of affected rows. Zero means
                                // no stored row matched, for example because the key no longer
                                // exists.
                                int res = command.ExecuteNonQuery();
                                if (res == 0)
                                    errorCount++; 
                            }
                        }

                        Table.AcceptChanges();

                        if (errorCount > 0)
                            MessageBox.Show("Nicht alle Daten konnten in die Datenbank übertragen werden.", "teacher's little helper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch (OleDbException e)
                {
                    MessageBox.Show("Die geänderten Daten konnten nicht in die Datenbank übertragen werden.\n\nMeldung:\n" + e.Message, "teacher's little helper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                finally
                {
                    if (core.Connection.State == ConnectionState.Open)
                    {
                        core.Connection.Close();
                    }
                }
            }
        }
        
        /// <summary>
        /// Writes changes through an OleDbDataAdapter, building its own commands on every call.
        /// Unlike InitCommands, it puts no brackets around field names. With ContinueUpdateOnError,
        /// rows that fail are marked with an error and the rest are still sent. All changes of the
        /// table are accepted afterwards. The connection is closed at the end even when nothing was
        /// changed.
        /// </summary>
        public void OldUpdate()
        {
            string sql = string.Format("SELECT * FROM [{0}]", name);
            OleDbDataAdapter oldAdapter = new OleDbDataAdapter(sql, core.Connection);
            oldAdapter.ContinueUpdateOnError = true;
            core.Connect();
            // HasChanges checks the whole DataSet. GetChanges then narrows the check to this
            // table.
            if (core.Connected && Data.HasChanges())
            {   
                DataTable changes = Data.Tables[name].GetChanges();
                if (changes != null && changes.Rows.Count>0)
                {
                    if (orderBy.Length > 0)
                        sql += " ORDER BY " + orderBy + " ASC";

                    string insertSql = "INSERT INTO [" + name + "] (";
                    string values = "";
                    for (int i = 0; i < Count; i++)
                    {
                        insertSql += this[i].Name;
                        values += "?";
                        if (i + 1 < Count)
                        {
                            insertSql+= ", ";
                            values += ", ";
                        }
                    }
                    insertSql += ") VALUES (" + values + ")";

                    OleDbCommand oldInsertCommand = new OleDbCommand(insertSql, core.Connection);
                    for (int i = 0; i < Count; i++)
                    {
                        oldInsertCommand.Parameters.Add("@p" + i.ToString(), this[i].Type, this[i].Size, this[i].Name);
                    }
                    oldAdapter.InsertCommand = oldInsertCommand;

                    string updateSql = "UPDATE [" + name + "] SET ";
                    int index = -1;
                    for (int i = 0; i < Count; i++)
                    {
                        if (this[i].PrimaryKey)
                        {
                            index = i;
                            continue;
                        }

                        // The clause still ending in "SET " marks the first column, so no comma is
                        // put before it.
                        if (!updateSql.EndsWith("SET "))
                            updateSql += ", ";
                        updateSql += this[i].Name + " = ?";
                    }

                    if (index >= 0)
                    {
                        updateSql += " WHERE " + this[index].Name + " = ?";
                        OleDbCommand oldUpdateCommand = new OleDbCommand(updateSql, core.Connection);
                        for (int i = 0; i < Count; i++)
                        {
                            if (this[i].PrimaryKey == false)
                                oldUpdateCommand.Parameters.Add("@p" + (i + 1).ToString(), this[i].Type, this[i].Size, this[i].Name);
                        }
                        // Unlike in InitCommands, the key parameter here also gets the field's
                        // size.
                        OleDbParameter p = oldUpdateCommand.Parameters.Add("@p0", this[index].Type, this[index].Size);
                        p.SourceColumn = this[index].Name;
                        p.SourceVersion = DataRowVersion.Original;
                        oldAdapter.UpdateCommand = oldUpdateCommand;

                        //DELETE
                        string deleteSql = "DELETE FROM [" + name + "] WHERE " + this[index].Name + " = ?";
                        OleDbCommand oldDeleteCommand = new OleDbCommand(deleteSql, core.Connection);
                        OleDbParameter deleteParam = oldDeleteCommand.Parameters.Add("@p0", this[index].Type, this[index].Size, this[index].Name);
                        deleteParam.SourceVersion = DataRowVersion.Original;
                        oldAdapter.DeleteCommand = oldDeleteCommand;
                    }

                    if (core.Connected)
                        oldAdapter.Update(Data, name);
                    Data.Tables[name].AcceptChanges();
                }
            }
            core.Disconnect();
        }

        /// <summary>
        /// Replaces the adapter with one whose SELECT has no ORDER BY. Update is unaffected, since
        /// it runs the command fields directly.
        /// </summary>
        public void Reload()
        {            
            adapter = new OleDbDataAdapter("SELECT * FROM [" + name + "]", core.Connection);
            core.Connect();
            if (core.Connected)
            {
                try
                {
                    // Existing rows are cleared first so that Fill does not append duplicates of
                    // rows already loaded. A table whose first fill failed is not in the data set yet.
                    if (Table != null)
                        Table.Clear();
                    adapter.Fill(Data, name);
                }
                catch (OleDbException)
                {
                    MessageBox.Show(string.Format("Aus der Tabelle \"{0}\" kann nicht gelesen werden, wahrscheinlich enthält die Tabelle keine Daten.", name), "teacher's little helper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                // Reached only when Connect succeeded, so a failed open leaves nothing to close.
                core.Disconnect();
            } 
        }

        /// <summary>
        /// Returns one more than the largest value of an integer column among rows not marked
        /// deleted. Null values are skipped, and an empty table gives 0. For values 3, 7 and 5 it
        /// returns 8. The cast unboxes to int, so a column of any other type throws
        /// InvalidCastException.
        /// </summary>
        public int GenerateHighestValue(string fieldname)
        {
            int highest = -1;
            foreach (DataRow row in Data.Tables[name].Rows)
            {
                if (row.RowState != DataRowState.Deleted)
                {                    
                    if (row[fieldname] != null && row[fieldname] != DBNull.Value && (int)row[fieldname] > highest)
                        highest = (int)row[fieldname];                        
                }
            }

            return highest + 1;
        }

        /// <summary>
        /// Scans only when the field is declared Unique; otherwise it returns 0. Rows marked
        /// deleted are skipped.
        /// </summary>
        private int GenerateHighestNumber(string fieldname)
        {
            int highest = -1;                        
            if (this[fieldname].Unique)
            {
                foreach (DataRow row in Data.Tables[name].Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {            
                        string number = row[fieldname].ToString();
                        int current = -1;
                        // Only values whose second character is 'N' and that are longer than two
                        // characters count, so an empty value (DBNull) is passed over. For
                        // "AN00000012" the text after the first two characters parses to 12, so
                        // the next number is 13.
                        if (number.Length > 2 && number[1] == 'N')
                            current = int.Parse(number.Substring(2, number.Length - 2));

                        if (current > highest)
                            highest = current;
                    }
                }
            }
            return highest + 1;
        }

        /// <summary>
        /// Builds the prefix from the field's DefaultValue, followed by the number padded to eight
        /// digits. Passing a negative value makes it scan for the next free number. Because value
        /// is passed by reference, the caller gets that number back and can increment it for
        /// further rows without scanning again. With prefix "AN", value -1 and a highest stored
        /// number of 12, value becomes 13 and the result is "AN00000013". A number longer than
        /// eight digits is kept whole, not cut.
        /// </summary>
        public string GenerateNumber(string fieldname, ref int value)
        {
            string prefix = this[fieldname].DefaultValue;
            if (value < 0)
                value = GenerateHighestNumber(fieldname);
            string number = value.ToString().PadLeft(8, '0');
            
            return prefix + number;
        }

        /// <summary>
        /// Gives the first key field of the row the next integer from GenerateHighestValue. A table
        /// without a key field leaves the row unchanged.
        /// </summary>
        public void FillPrimaryKey(ref DataRow row)
        {
            int primary = -1;
            for (int j = 0; j < fields.Count; j++)
            {
                DBField field = this[j];
                if (field.PrimaryKey)
                {
                    primary = j;
                    break;
                }
            }
            if (primary >= 0)
                row[this[primary].Name] = GenerateHighestValue(this[primary].Name);
        }

        public void ImportDatabase(GridControl grid, string assignmentPath)
        {
            // The dialog is shown modally with this table and the grid, and disposed when it
            // closes.
            using (FormImportAssistent form = new FormImportAssistent(assignmentPath))
            {
                form.ShowDialog(this, grid);
            }
        }

        /// <summary>
        /// Forwards the relation to this table's reader.
        /// </summary>
        public void SetRelation(DataRelation relation)
        {
            reader.SetRelation(relation);
        }
        
        public override string ToString()
        {
            return name;
        }        

    }

    /// <summary>
    /// Describes one column for SQL generation. Each constructor sets a different subset of the
    /// flags; the others keep false or an empty string.
    /// </summary>
    public class DBField
    {
        string name = "";
        OleDbType dbType;
        int size;
        bool primaryKey;
        bool unique;
        string defaultValue = "";
        bool checkValue;

        public string Name { get { return name; } }
        public OleDbType Type { get { return dbType; } }
        public int Size { get { return size; } }
        public string DefaultValue { get { return defaultValue; } }
        public bool CheckValue { get { return checkValue; } }
        public bool PrimaryKey { get { return primaryKey; } }
        public bool Unique { get { return unique; } }

        /// <summary>
        /// For ordinary columns, with a check flag and a default value.
        /// </summary>
        public DBField(string name, OleDbType dbType, int size, bool checkValue, string defaultValue)
        {
            this.name = name;
            this.dbType = dbType;
            this.size = size;
            this.defaultValue = defaultValue;
            this.checkValue = checkValue;
        }

        /// <summary>
        /// For the key column. DBTable.Add keeps at most one field built this way with primaryKey
        /// true.
        /// </summary>
        public DBField(string name, OleDbType dbType, int size, bool primaryKey)
        {
            this.name = name;
            this.dbType = dbType;
            this.size = size;
            this.primaryKey = primaryKey;
        }

        /// <summary>
        /// For numbered columns. defaultValue is the prefix GenerateNumber puts before the digits,
        /// and unique enables the scan in GenerateHighestNumber.
        /// </summary>
        public DBField(string name, OleDbType dbType, int size, string defaultValue, bool unique)
        {
            this.name = name;
            this.dbType = dbType;
            this.size = size;
            this.defaultValue = defaultValue;
            this.unique = unique;
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// Keeps source-to-destination field pairs in the order they were added.
    /// </summary>
    public class DBAssignmentTable
    {
        private ArrayList list;

        /// <summary>
        /// Returns null for an out-of-range index instead of throwing.
        /// </summary>
        public DBAssignment this[int index]
        {
            get
            {
                DBAssignment assignment = null;
                if (index >= 0 && index < list.Count)
                    assignment = (DBAssignment)list[index];                
                return assignment;
            }
        }

        public int Count { get { return list.Count; } }

        public DBAssignmentTable()
        {
            list = new ArrayList();
        }

        /// <summary>
        /// Null is ignored. Duplicate pairs are kept.
        /// </summary>
        public void Add(DBAssignment assignment)
        {
            if (assignment != null)
                list.Add(assignment);
        }

        /// <summary>
        /// An out-of-range index is ignored instead of throwing.
        /// </summary>
        public void Remove(int index)
        {
            if (index >= 0 && index < list.Count)
            {
                list.RemoveAt(index);
            }
        }

        public void Clear()
        {
            list.Clear();
        }

        /// <summary>
        /// Lists the pairs in order inside braces, for example "{A -&gt; B, C -&gt; D}". An empty
        /// list gives "{}".
        /// </summary>
        public override string ToString()
        {
            string str = "{";
            for (int i = 0; i < list.Count; i++)
            {
                DBAssignment assignment = (DBAssignment)list[i];
                str += assignment.ToString();
                if (i + 1 < list.Count)
                    str += ", ";
            }
            str += "}";
            return str;
        }
    }

    /// <summary>
    /// Pairs a source field name with a destination field name. Either one can be changed after
    /// construction.
    /// </summary>
    public class DBAssignment
    {
        private string source = "";
        private string dest = "";

        public string SourceField { get { return source; } set { source = value; } }
        public string DestField { get { return dest; } set { dest = value; } }

        public DBAssignment(string sourceField, string destField)
        {
            source = sourceField;
            dest = destField;
        }

        public override string ToString()
        {
            return source + " -> " + dest;
        }
    }
}
