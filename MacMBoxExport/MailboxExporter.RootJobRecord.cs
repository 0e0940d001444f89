/*
 * Finds or creates a row in the SQLite root table that matches one job's source file, sender,
 * destination, recipient and uid. It leaves that row's id in the static
 * ConstantsDll.RootTableIndex. One method drives the whole path: check that the database file
 * exists, open a connection, and run a parameterised select. If nothing matches, it inserts a row,
 * reads back the new id, and repeats the select if that read fails. Every exit returns its own
 * integer code. Because the index is shared static state, each call overwrites it.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns 4 when a matching row already existed and 8 when a row was inserted and a
        /// nonzero id obtained. 0 means the database file is missing. Each of the other codes from
        /// 2 to 13 marks one failure point, so callers can tell outcomes apart only by the number.
        /// </summary>
        public int FindOrInsertRootJobRecord(RootTableRecord obj)
        {
            // The reset stops a value from an earlier call leaking into this one; 0 is what the
            // final check treats as no id found.
            ConstantsDll.RootTableIndex = 0;

            // ApplicationData is ~/.config here, so the database lives at
            // ~/.config/PRODUCTROOTDIR/PRODUCTNAMEDIR/DBNAME, joined with forward slashes, where
            // LoadFolderProgress, InsertOrUpdateFolderProgress and UpdateFolderProgressCounts open it too. CreateDb creates it when it is missing.
            string rootDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData); // ~/.config

            string completeName = CreateDb(rootDir + "" + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.DBNAME);
            // The existence check runs before any connection, because opening a SQLite connection
            // on a missing path normally creates an empty database file instead of failing.
            if (!File.Exists(completeName))
            {
                bool r = LogDll.WriteErrorLog("sql file doesnt exist in given path");
                return 0;
            }

            Mono.Data.Sqlite.SqliteConnection connection = null;
            try
            {
                // URI=file: is the Mono.Data.Sqlite connection-string form for a plain file path.
                connection = new Mono.Data.Sqlite.SqliteConnection("URI=file:" + completeName);
                if (connection != null)
                {
                    connection.Open();

                    // If Open returned without throwing but the connection is still not open, the
                    // method stops here with code 2.
                    if (connection.State != ConnectionState.Open)
                    {
                        LogDll.WriteErrorLog("Couldnt open sql connection");
                        return 2;
                    }

                    bool result = false;
                    try
                    {
                        Mono.Data.Sqlite.SqliteCommand cmd = connection.CreateCommand();

                        if (cmd != null)
                        {
                            // The five named parameters bind the identifying fields, so a row
                            // matches only when all five are equal, and quotes in the values need
                            // no escaping.
                            cmd.CommandText = "select ITERATOR from root where SOURCEFILE = @p0 and sourceEmailAddresses = @p1 and destination = @p2 and destinationEmailAddress = @p3 and uid = @p4";
                            cmd.Parameters.Add("@p0", DbType.String).Value = obj.source;
                            cmd.Parameters.Add("@p1", DbType.String).Value = obj.sEmail;
                            cmd.Parameters.Add("@p2", DbType.String).Value = obj.dest;
                            cmd.Parameters.Add("@p3", DbType.String).Value = obj.dEmail;

                            cmd.Parameters.Add("@p4", DbType.String).Value = obj.uid;

                            Mono.Data.Sqlite.SqliteDataReader myReader;
                            myReader = cmd.ExecuteReader();

                            // Only the first row is read, so if duplicates exist, whichever row
                            // SQLite returns first supplies the index. If HasRows reports data but
                            // Read fails, the method gives up with code 3.
                            if (myReader.HasRows)
                            {
                                result = true;
                                bool canRead = myReader.Read();
                                if (!canRead)
                                {
                                    myReader.Close();
                                    try
                                    {
                                        cmd.Dispose();
                                    }
                                    catch
                                    {

                                    }
                                    try
                                    {
                                        connection.Close();
                                    }
                                    catch
                                    {

                                    }
                                    bool rres = LogDll.WriteErrorLog("Couldnt read from db");
                                    return 3;
                                }

                                // GetInt32 reads column 0, ITERATOR, so that column must hold an
                                // integer within 32-bit range.
                                ConstantsDll.RootTableIndex = myReader.GetInt32(0);
                            }
                            myReader.Close();
                            try
                            {
                                cmd.Dispose();
                            }
                            catch
                            {

                            }
                        }

                        // result is true only when the select found a row; that case closes the
                        // connection and returns 4, and the insert below is skipped.
                        if (result)
                        {
                            try
                            {
                                connection.Close();
                            }
                            catch
                            {

                            }
                            return 4;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is passed through the ConstantsDll.ERROR_FORMAT format string
                        // before logging; any failure while building or running the select ends
                        // with code 10.
                        string m_exep = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog("Exeption is: " + m_exep + " Could not read from the database, Error was while running sql command overall, and after...");
                        try
                        {
                            connection.Close();
                        }
                        catch
                        {

                        }
                        return 10;
                    }

                    if (!result)
                    {

                        //Insert record
                        ConstantsDll.RootTableIndex = -1;

                        // RootTableIndex was just set to -1 as a marker. If it is still -1 after
                        // the insert block, no id was obtained and the fallback select runs.
                        Mono.Data.Sqlite.SqliteCommand cmdIns = connection.CreateCommand();
                        if (cmdIns != null)
                        {
                            // The SQL uses positional ? placeholders, so values bind in the order
                            // they are added, not by their @p names. The seven Adds must follow
                            // the column order, which sends obj.ip into sysId and the region name
                            // into location.
                            cmdIns.CommandText = "insert into root (SOURCEFILE, sourceEmailAddresses, destination, destinationEmailAddress, sysId, location, uid) values(?,?,?,?,?,?,?)";
                            cmdIns.Parameters.Add("@p0", DbType.String).Value = obj.source;
                            cmdIns.Parameters.Add("@p1", DbType.String).Value = obj.sEmail;
                            cmdIns.Parameters.Add("@p2", DbType.String).Value = obj.dest;
                            cmdIns.Parameters.Add("@p3", DbType.String).Value = obj.dEmail;
                            cmdIns.Parameters.Add("@p4", DbType.String).Value = obj.ip;

                            // DisplayName comes from the current culture's region, for example
                            // "United States" under en-US, so the stored text depends on machine
                            // settings.
                            string location = System.Globalization.RegionInfo.CurrentRegion.DisplayName;
                            cmdIns.Parameters.Add("@p5", DbType.String).Value = location;
                            cmdIns.Parameters.Add("@p6", DbType.String).Value = obj.uid;


                            try
                            {
                                int g = cmdIns.ExecuteNonQuery();
                                // A single-row insert must report exactly 1 affected row. Any
                                // other count closes everything and returns 5.
                                if (g != 1)
                                {
                                    try
                                    {
                                        cmdIns.Dispose();
                                    }
                                    catch
                                    {

                                    }
                                    try
                                    {
                                        connection.Close();
                                    }
                                    catch
                                    {

                                    }
                                    LogDll.WriteErrorLog("Couldnt insert record into db 45");
                                    return 5;
                                }

                                // last_insert_rowid is tracked per connection, so running it on
                                // this connection right after the insert yields the new row's
                                // rowid. Convert.ToInt32 narrows the 64-bit value and throws
                                // OverflowException above Int32.MaxValue; the catch below then
                                // leaves the index at -1.
                                cmdIns.CommandText = "SELECT last_insert_rowid()";
                                ConstantsDll.RootTableIndex = Convert.ToInt32(cmdIns.ExecuteScalar());
                            }
                            catch (Exception ex)
                            {
                                // An insert or id-read exception is only logged, not returned, so
                                // execution continues and the fallback select can still try to
                                // recover an id.
                                string m_exep = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                LogDll.WriteErrorLog("Exeption is: " + m_exep + " Couldnt insert record into db...");
                            }
                            try
                            {
                                cmdIns.Dispose();
                            }
                            catch
                            {

                            }
                            if (ConstantsDll.RootTableIndex == -1)
                            {
                                //something went wrong
                                //try to get it with the old method

                                Mono.Data.Sqlite.SqliteCommand cmd = connection.CreateCommand();
                                // The fallback select repeats the first lookup with the same five
                                // values. After a successful insert, it finds that row even when
                                // last_insert_rowid failed.
                                cmd.CommandText = "select ITERATOR from root where SOURCEFILE = @p0 and sourceEmailAddresses = @p1 and destination = @p2 and destinationEmailAddress = @p3 and uid = @p4";
                                cmd.Parameters.Add("@p0", DbType.String).Value = obj.source;
                                cmd.Parameters.Add("@p1", DbType.String).Value = obj.sEmail;
                                cmd.Parameters.Add("@p2", DbType.String).Value = obj.dest;
                                cmd.Parameters.Add("@p3", DbType.String).Value = obj.dEmail;

                                cmd.Parameters.Add("@p4", DbType.String).Value = obj.uid;

                                try
                                {
                                    Mono.Data.Sqlite.SqliteDataReader myReader;
                                    myReader = cmd.ExecuteReader();

                                    // When no row matches, the index keeps the value it had before
                                    // this select.
                                    if (myReader.HasRows)
                                    {
                                        bool canread = myReader.Read();
                                        if (!canread)
                                        {
                                            //Could not just read from database!!!
                                            bool rres = LogDll.WriteErrorLog("Could not just read from database!!!");
                                            try
                                            {
                                                cmd.Dispose();
                                            }
                                            catch
                                            {

                                            }
                                            try
                                            {
                                                connection.Close();
                                            }
                                            catch
                                            {

                                            }
                                            // Code 6 mirrors code 3: HasRows reported data but
                                            // Read returned false.
                                            return 6;
                                        }

                                        ConstantsDll.RootTableIndex = myReader.GetInt32(0);
                                    }
                                    try
                                    {
                                        cmd.Dispose();
                                    }
                                    catch
                                    {

                                    }


                                }
                                catch (Exception ex)
                                {
                                    // Any exception in the fallback select closes the command and
                                    // connection and ends with code 7.
                                    string m_exep = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    bool rres = LogDll.WriteErrorLog("Exeption was: " + m_exep + " Could not read from the database, Error was while running sql command by retrieving an int...");
                                    try
                                    {
                                        cmd.Dispose();
                                    }
                                    catch
                                    {

                                    }
                                    try
                                    {
                                        connection.Close();
                                    }
                                    catch
                                    {

                                    }
                                    return 7;
                                }
                            }

                            // Any index other than 0 or -1 returns 8. An index of 0 or -1 falls
                            // through to the close below and on to the final check.
                            if (ConstantsDll.RootTableIndex != 0 && ConstantsDll.RootTableIndex != -1)
                            {
                                try
                                {
                                    connection.Close();
                                }
                                catch
                                {

                                }
                                return 8;
                            }

                        }
                        else
                        {
                            // Code 9 is reached only when CreateCommand returned null for the
                            // insert command.
                            return 9;
                        }

                    }

                    try
                    {
                        // This close runs only on the insert path that ended with an index of 0
                        // or -1; every other insert outcome has already returned.
                        connection.Close();
                    }
                    catch
                    {

                    }
                }
                else
                {
                    bool r = LogDll.WriteErrorLog("Couldnt connect to db file");
                    try
                    {
                        connection.Close();
                    }
                    catch
                    {

                    }
                    return 11;
                }
            }
            catch (Exception ex)
            {

                // Exceptions from building the connection, opening it or preparing the insert land
                // here. They are logged, and the index check below then decides between codes 12
                // and 13.
                string m_exep = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool rres = LogDll.WriteErrorLog("Exeption is: " + m_exep + " Could not read from the database, Error was while running sql command on connection...");
            }

            // An index of 0 here means no id was stored: either an exception came before any
            // assignment, or the insert path produced 0.
            if (ConstantsDll.RootTableIndex == 0)
            {
                bool rres = LogDll.WriteErrorLog("Constants.RootTableIndex=0 found");
                return 12;
            }

            // If the connection constructor threw, connection is still null, and the empty catch
            // absorbs the exception raised by calling Close on it.
            try
            {
                connection.Close();
            }
            catch
            {

            }

            // Code 13 is reached after the outer catch ran with a nonzero index, for example
            // the -1 set just before the insert command could be built, or when the insert path
            // ended with the index still at -1.
            return 13;
        }


    }
}
