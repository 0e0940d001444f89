/*
 * Saves a mail folder's export progress as a row in a local SQLite database under the common
 * application data directory. It keeps that row's ID in the shared static
 * ConstantsDll.FolderTableIndex. InsertOrUpdateFolderProgress inserts the folder's row and reads the new row ID into
 * that shared index. If the index is still zero afterwards, it runs an update matched on fkey and
 * fname instead. UpdateFolderProgressCounts later updates the counts of the row matched by that shared index
 * together with fkey and status, so InsertOrUpdateFolderProgress must run first for the same folder. Both methods
 * return false when the database file is missing and log caught exceptions.
 */
using Mono.Data.Sqlite;
using System;
using System.Data;
using System.IO;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Adds or refreshes one folder row and leaves its row ID in ConstantsDll.FolderTableIndex
        /// for UpdateFolderProgressCounts. CreateDb creates the database from schema.sql when it is missing.
        /// </summary>
        public bool InsertOrUpdateFolderProgress(FolderTableRecord obj)
        {
            bool res = true;

            string appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            // The path is joined with "/" separators; for example, a data directory of
            // "~/.config" gives "~/.config/" followed by the root, product and file name
            // constants, the file FindOrInsertRootJobRecord and LoadFolderProgress open too.
            var dbFile = CreateDb(appDataDir + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.DBNAME);

            //check to see if db exists

            if (!File.Exists(dbFile))
            {
                // A missing file ends the call before FolderTableIndex is reset, so the shared
                // index keeps the previous folder's value.
                return false;
            }

            SqliteConnection conn = null;

            try
            {
                // Reset before any database work so the fallback check below sees zero unless this
                // insert reports a row ID; a leftover index from an earlier folder would otherwise
                // skip the update path.
                ConstantsDll.FolderTableIndex = 0;

                conn = new SqliteConnection("Data Source=" + dbFile);

                //test connection

                if (conn != null)
                {
                    // Open throws on failure, which lands in the outer catch; the state check
                    // covers a connection that returns without opening.
                    conn.Open();
                    if (conn.State != ConnectionState.Open)
                    {
                        LogDll.WriteErrorLog("Error: Database 'Write Data' Connection is not Open: line 50062.");
                        return false;
                    }

                    //still here. connection open            

                    SqliteCommand sqliteCmd = conn.CreateCommand();
                    if (sqliteCmd != null)
                    {
                        try
                        {
                            // Values are bound through named parameters, so folder names
                            // containing quotes are sent as data rather than spliced into the SQL
                            // text.
                            sqliteCmd.CommandText = "INSERT INTO folders ([fkey], [fname], [totmess] ,[messsaved], [cmesssaved], [messfailed], [uidnext], [status]) VALUES (@fkey, @fname, @totmess ,@messsaved, @cmesssaved, @messfailed, @uidnext, @status)";
                            sqliteCmd.Parameters.Add("@fkey", DbType.UInt32).Value = obj.fKey;
                            sqliteCmd.Parameters.Add("@fname", DbType.String).Value = obj.fName;
                            sqliteCmd.Parameters.Add("@totmess", DbType.UInt32).Value = obj.totMess;
                            sqliteCmd.Parameters.Add("@messsaved", DbType.UInt32).Value = obj.messSaved;
                            sqliteCmd.Parameters.Add("@cmesssaved", DbType.UInt32).Value = obj.cmessSaved;
                            sqliteCmd.Parameters.Add("@messfailed", DbType.UInt32).Value = obj.messFailed;
                            sqliteCmd.Parameters.Add("@uidnext", DbType.UInt32).Value = obj.uidNext;
                            sqliteCmd.Parameters.Add("@status", DbType.String).Value = obj.status;

                            //note:: do not care about status from inserting record

                            if (sqliteCmd.ExecuteNonQuery() != 1)
                            {
                                //flag error
                                res = false;
                            }

                            // The same command is reused; the old parameters stay attached, but
                            // this query has no placeholders. last_insert_rowid returns zero on a
                            // connection with no successful insert, which is what routes a failed
                            // insert to the update below.
                            sqliteCmd.CommandText = "SELECT last_insert_rowid();";

                            // The scalar comes back as a 64-bit integer, and Convert.ToInt32
                            // throws OverflowException above Int32.MaxValue; that exception is
                            // caught just below.
                            ConstantsDll.FolderTableIndex = Convert.ToInt32(sqliteCmd.ExecuteScalar());

                            res = true;
                        }
                        catch (Exception e)
                        {
                            // Any exception from the insert or the row ID query is logged, and the
                            // method goes on with FolderTableIndex at zero, so the fallback update
                            // runs next.
                            string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                            bool result = LogDll.WriteErrorLog("Error: Database 'Write Data' " + msg + ": line 50257.");
                            res = false;
                        }

                        try
                        {
                            // Disposal has its own try so that a failure here cannot stop the
                            // fallback step.
                            sqliteCmd.Dispose();
                        }
                        catch
                        {
                        }
                    }

                    // Zero means no new row ID was obtained; for example, when the insert threw,
                    // the existing row for this fkey and fname is updated instead.
                    if (ConstantsDll.FolderTableIndex == 0)
                    {
                        //use update instead
                        SqliteCommand sqliteCmd2 = conn.CreateCommand();

                        // Only the counts and the next ID change here; messfailed and status keep
                        // their stored values.
                        sqliteCmd2.CommandText = "UPDATE folders SET [totmess] = @totmess ,[messsaved] = @messsaved, [cmesssaved] = @cmesssaved, [uidnext] = @uidnext WHERE [fkey] = @fkey AND [fname] = @fname; SELECT [foldertableindex] FROM folders WHERE [fkey] = @fkey AND [fname] = @fname;";

                        //foldertalbleindex stays the same!

                        sqliteCmd2.Parameters.Add("@fkey", DbType.UInt32).Value = obj.fKey;
                        sqliteCmd2.Parameters.Add("@fname", DbType.String).Value = obj.fName;
                        sqliteCmd2.Parameters.Add("@totmess", DbType.UInt32).Value = obj.totMess;
                        sqliteCmd2.Parameters.Add("@messsaved", DbType.UInt32).Value = obj.messSaved;
                        sqliteCmd2.Parameters.Add("@cmesssaved", DbType.UInt32).Value = obj.cmessSaved;
                        sqliteCmd2.Parameters.Add("@uidnext", DbType.UInt32).Value = obj.uidNext;

                        SqliteDataReader checkDataReader = null;
                        try
                        {
                            // The update runs through ExecuteReader, and the index is copied from
                            // the first column only when the reader returns rows. Otherwise
                            // FolderTableIndex stays zero and res keeps its current value.
                            checkDataReader = sqliteCmd2.ExecuteReader();

                            if (checkDataReader.HasRows)
                            {
                                //found
                                if (!checkDataReader.Read())
                                {
                                    LogDll.WriteErrorLog("Error: AlterFolderStatus() not able to find any records.  line: 56044.");
                                    checkDataReader.Dispose();
                                    sqliteCmd2.Dispose();

                                    try
                                    {
                                        conn.Close();
                                    }
                                    catch
                                    {
                                    }

                                    // The connection is closed before returning, so the caller
                                    // gets false with nothing left open.
                                    return false;
                                }
                                else
                                {
                                    //found
                                    ConstantsDll.FolderTableIndex = checkDataReader.GetInt32(0);

                                    res = true;
                                }
                            }
                            //not found
                        }
                        catch (Exception e)
                        {
                            string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                            LogDll.WriteErrorLog("Error: Database 'Write Data' " + msg + ": line 56044.");
                            if (checkDataReader != null)
                                checkDataReader.Dispose();
                            sqliteCmd2.Dispose();

                            try
                            {
                                conn.Close();
                            }
                            catch
                            {
                            }

                            // A failed fallback closes the connection and reports false even if
                            // the insert had run earlier.
                            return false;
                        }

                        checkDataReader.Dispose();
                        sqliteCmd2.Dispose();
                    }

                    conn.Close();
                }
            }
            catch (Exception e)
            {
                // This catch logs the error and closes the connection, and res is returned as it
                // stood when the exception was thrown.
                string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                bool res2 = LogDll.WriteErrorLog("Error: Database 'Write Data' " + msg + ": line 59060.");

                if (conn != null)
                {
                    conn.Close();
                }
            }

            return res;
        }

        /// <summary>
        /// Updates the counts, failure tally and next ID of the folder row that InsertOrUpdateFolderProgress recorded.
        /// Returns true only when exactly one row changes, so a zero index, another fkey or a
        /// different status gives false.
        /// </summary>
        public bool UpdateFolderProgressCounts(FolderTableRecord obj)
        {
            bool res = false;

            string appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            string dbFile = CreateDb(appDataDir + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.DBNAME);

            //check to see if db exists
            if (!File.Exists(dbFile))
            {
                return false;
            }

            SqliteConnection conn = null;

            try
            {
                conn = new SqliteConnection("Data Source=" + dbFile);

                if (conn != null)
                {
                    conn.Open();
                    if (conn.State != ConnectionState.Open)
                    {
                        LogDll.WriteErrorLog("Error: Database 'Write Data' Connection Not Open: lin 62117.");
                        return false;
                    }

                    //still here. connection open            

                    SqliteCommand sqliteCmd = conn.CreateCommand();
                    if (sqliteCmd != null)
                    {
                        try
                        {
                            sqliteCmd.CommandText = "UPDATE folders SET [totmess] = @totmess, [messsaved] = @messsaved, [cmesssaved] = @cmesssaved, [messfailed] = @messfailed, [uidnext] = @uidnext WHERE [foldertableindex] = @foldertableindex AND [fkey] = @fkey AND [status] = @status;";
                            sqliteCmd.Parameters.Add("@totmess", DbType.UInt32).Value = obj.totMess;
                            sqliteCmd.Parameters.Add("@messsaved", DbType.UInt32).Value = obj.messSaved;
                            sqliteCmd.Parameters.Add("@cmesssaved", DbType.UInt32).Value = obj.cmessSaved;
                            sqliteCmd.Parameters.Add("@messfailed", DbType.UInt32).Value = obj.messFailed;
                            sqliteCmd.Parameters.Add("@uidnext", DbType.UInt32).Value = obj.uidNext;
                            // The row ID comes from the shared static set by InsertOrUpdateFolderProgress, not from
                            // obj. Calling this for a folder other than the last one InsertOrUpdateFolderProgress
                            // handled therefore matches no row.
                            sqliteCmd.Parameters.Add("@foldertableindex", DbType.UInt32).Value = ConstantsDll.FolderTableIndex;
                            sqliteCmd.Parameters.Add("@fkey", DbType.UInt32).Value = obj.fKey;
                            // Status is used only as a filter; a stored status that differs from
                            // obj.status leaves the row unchanged, and the call returns false.
                            sqliteCmd.Parameters.Add("@status", DbType.String).Value = obj.status;

                            // ExecuteNonQuery returns the number of affected rows, so zero means
                            // no row matched and more than one means several rows matched the
                            // filter.
                            if (sqliteCmd.ExecuteNonQuery() != 1)
                            {
                                //error = record exists but did not update
                                res = false;
                            }
                            else
                            {
                                //update successful - returns 1
                                res = true;
                            }

                            sqliteCmd.Dispose();
                        }
                        catch (Exception e)
                        {
                            string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                            LogDll.WriteErrorLog("Error: Database 'Write Data' " + msg + ": line 60336.");

                            try
                            {
                                // Disposal happens only on this error path and is wrapped so that
                                // a second exception cannot escape.
                                sqliteCmd.Dispose();
                            }
                            catch
                            {
                            }

                            res = false;
                        }
                    }

                    // Closing has its own try so that a failure here cannot change res after the
                    // update result is known.
                    try
                    {
                        //update and exit
                        conn.Close();
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception e)
            {
                // Reached when opening the connection or creating the command throws; the error is
                // logged and false is returned.
                string msg = string.Format(ConstantsDll.ERROR_FORMAT, e);
                bool res2 = LogDll.WriteErrorLog("Error: Database 'Write Data' " + msg + ": line 62437.");

                res = false;
            }

            return res;
        }
    }
}
