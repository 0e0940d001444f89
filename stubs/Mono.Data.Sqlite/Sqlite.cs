// Stand-in for Mono.Data.Sqlite (Mono's SQLite provider, not served here): the connection, command,
// reader and Parameters.Add(name, DbType) that MailboxExporter.AdminUsersFoldersPaging, MailboxExporter.FolderProgressWrite and MailboxExporter.RootJobRecord call, handing on to
// Microsoft.Data.Sqlite.
using System.Data;
using System.Text.RegularExpressions;
using M = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection : M.SqliteConnection
    {
        // Mono also takes the form "URI=file:path".
        public SqliteConnection(string connectionString) : base(connectionString.Replace("URI=file:", "Data Source=")) { }

        public new SqliteCommand CreateCommand() => new SqliteCommand { Connection = this };
    }

    public class SqliteCommand : M.SqliteCommand
    {
        public new int ExecuteNonQuery() { Positional(); return base.ExecuteNonQuery(); }

        public new SqliteDataReader ExecuteReader() { Positional(); return new SqliteDataReader(base.ExecuteReader()); }

        // Mono binds each "?" to the parameter added in the same place; Microsoft's binds by name only.
        void Positional()
        {
            int i = 0;
            CommandText = Regex.Replace(CommandText, @"\?", m => Parameters[i++].ParameterName);
        }
    }

    public class SqliteDataReader : System.IDisposable
    {
        readonly M.SqliteDataReader reader;

        internal SqliteDataReader(M.SqliteDataReader reader) { this.reader = reader; }

        public bool HasRows => reader.HasRows;

        public bool Read() => reader.Read();

        public int GetInt32(int i) => reader.GetInt32(i);

        public void Close() => reader.Close();

        public void Dispose() => reader.Dispose();
    }

    public static class SqliteParameters
    {
        // Mono's Parameters.Add(name, DbType); Microsoft's own Add takes a SqliteType.
        public static M.SqliteParameter Add(this M.SqliteParameterCollection parameters, string name, DbType type) =>
            parameters.Add(new M.SqliteParameter { ParameterName = name, DbType = type });
    }
}
