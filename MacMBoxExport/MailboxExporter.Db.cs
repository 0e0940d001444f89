/*
 * Own addition: FindOrInsertRootJobRecord, InsertOrUpdateFolderProgress and UpdateFolderProgressCounts pass their database path through CreateDb, which
 * creates a missing file (and its folder) from schema.sql, copied beside the program by the build.
 */
using System;
using System.IO;
using Mono.Data.Sqlite;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        static string CreateDb(string dbFile)
        {
            try
            {
                if (!File.Exists(dbFile))
                {
                    string schema = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql"));
                    Directory.CreateDirectory(Path.GetDirectoryName(dbFile));
                    SqliteConnection conn = new SqliteConnection("Data Source=" + dbFile);
                    conn.Open();
                    SqliteCommand cmd = conn.CreateCommand();
                    cmd.CommandText = schema;
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                LogDll.WriteErrorLog("Error: creating the database " + dbFile + ": " + e.Message);
            }
            return dbFile;
        }
    }
}
