// Stand-in for JRO (Microsoft Jet and Replication Objects): JetEngine.CompactDatabase for the
// Access files that the OLE DB stand-in keeps as SQLite databases.
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace JRO {
    public class JetEngine {
        /// <summary>
        /// Writes a compacted copy of the database named by the source connection string to the
        /// file of the target connection string. The source must exist and the target must not.
        /// </summary>
        public void CompactDatabase(string SourceConnection, string Destconnection) {
            string source = DataSource(SourceConnection);
            string target = DataSource(Destconnection);
            if (!File.Exists(source)) {
                throw new FileNotFoundException("Die Datenbank wurde nicht gefunden.", source);
            }
            if (File.Exists(target)) {
                throw new IOException("Die Zieldatei ist bereits vorhanden: " + target);
            }
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + source)) {
                connection.Open();
                using (SqliteCommand command = connection.CreateCommand()) {
                    command.CommandText = "VACUUM INTO @target";
                    command.Parameters.Add(new SqliteParameter("@target", target));
                    command.ExecuteNonQuery();
                }
            }
        }

        private static string DataSource(string connectionString) {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            // Paths are written with backslashes; SQLite opens the file itself, outside Mono's IOMAP.
            return ((string)builder["Data Source"]).Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
