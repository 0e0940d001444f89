/*
 * Drives the administrator side of a mailbox backup. A blocking wrapper refreshes the admin
 * sign-in by running the async login and waiting on a shared status flag. A set of task-returning
 * methods page through users, root mail folders and archive folders of a user; each only seeds a
 * state machine struct with this instance, its arguments and state -1, then starts it, so the
 * paging work happens in those state machine types. LoadFolderProgress reads a folder's saved export progress
 * from the local SQLite database into the caller's record and sets the shared
 * ConstantsDll.FolderTableIndex. GetSafariTabUrls1 lists open tab URLs through osascript.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Graph.Models;
using Mono.Data.Sqlite;
using File = System.IO.File;
using Process = System.Diagnostics.Process;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        /// <summary>
        /// Returns true only when the admin login task completes with 0; any exception, including a
        /// login failure surfaced through task.Result, is logged and turned into false.
        /// </summary>
        public Boolean RefreshAdminTok()
        {
            try
            {
                // The flag is reset to the ZEDL sentinel before the login starts, so the wait
                // below reacts only to a change made during this call.
                ConstantsDll.iAsyncThreadRet = ConstantsDll.ZEDL;
                Task<int> task = Task.Run(() => Tab1ELogin1Admin());

                // Polls every 100 ms for at most 30000 ms, that is at most 300 checks, and stops
                // early once the shared flag leaves ZEDL.
                var ms = 0;
                while (ConstantsDll.iAsyncThreadRet == ConstantsDll.ZEDL)
                {
                    if (ms >= 30000)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                    ms += 100;
                }

                // Reading Result blocks until the login task has finished, whether or not the
                // polling loop ran out of time.
                if (task.Result == 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex1)
            {
                string UserString1 = String.Format(ConstantsDll.ERROR_FORMAT, ex1);
                bool bret = LogDll.WriteErrorLog(ConstantsDll.FIVE + UserString1 + ConstantsDll.SIXTEEN);
                return false;
            }
        }
        /// <summary>
        /// State -1 marks the machine as not yet started; Builder.Start runs its first step
        /// synchronously on the calling thread, and the returned task completes when the machine
        /// sets its result.
        /// </summary>
        public Task<int> Tab1ELogin1Admin()
        {
            LoginAdminStateMachine stateMachine = default;
            stateMachine.Builder = AsyncTaskMethodBuilder<int>.Create();
            stateMachine.State = -1;
            stateMachine.Builder.Start(ref stateMachine);
            return stateMachine.Builder.Task;
        }
        public string[] GetSafariTabUrls1()
        {
            try
            {
                // Placed inside the tell clause of the script as the application identifier.
                var safariPath = "com.apple.Safari";
                using var process = new Process
                {
                    StartInfo = new ProcessStartInfo
                    {
                        FileName = "/usr/bin/osascript",
                        Arguments = $"-e 'tell application \"{safariPath}\" to get URL of every tab of every window'",
                        RedirectStandardOutput = true,
                        RedirectStandardError = true,
                        UseShellExecute = false,
                        CreateNoWindow = true
                    }
                };
                // Standard output is read to its end before WaitForExit so the child cannot stall
                // on a full output pipe while this thread waits for it to exit.
                bool bret = process.Start();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                var outputo = process.StandardOutput.ReadToEnd();
                var errors = process.StandardError.ReadToEnd();

                var output2 = output;
                string[] str1 = new String[] { "\r\n", "\n", ", " };
                // Splits on line breaks and on the ", " separator osascript prints between list
                // items, dropping empty entries; empty output gives an empty array.
                string[] lst = output2.Split(str1, StringSplitOptions.RemoveEmptyEntries);

                try
                {
                    foreach (string s in lst)
                    {
                        var str = s;
                    }
                }
                catch (Exception ex1)
                {
                    string UserString1 = String.Format(ConstantsDll.SLASH, ex1);
                    bool bret1 = LogDll.WriteErrorLog(ConstantsDll.FIVE + UserString1 + ConstantsDll.SEVENTEEN);
                }
                return lst;
            }
            catch (Exception ex1)
            {
                // Any failure, such as osascript being unavailable, yields null rather than an
                // empty array, so callers must check for null.
                string UserString1 = String.Format(ConstantsDll.SLASH, ex1);
                bool bret = LogDll.WriteErrorLog(ConstantsDll.FIVE + UserString1 + ConstantsDll.EIGHTEEN);
                return null;
            }
        }
        /// <summary>
        /// The returned task yields the first page of users.
        /// </summary>
        public Task<UserCollectionResponse> GetUsersAdmin()
        {
            GetUsersAdminStateMachine stateMachine = default;
            stateMachine.builder = AsyncTaskMethodBuilder<UserCollectionResponse>.Create();
            stateMachine.owner = this;
            stateMachine.state = -1;
            stateMachine.builder.Start(ref stateMachine);
            return stateMachine.builder.Task;
        }
        /// <summary>
        /// The page passed in becomes CurrentPage, from which the state machine continues to the
        /// following page.
        /// </summary>
        public Task<UserCollectionResponse> GetUsersNextAdmin(UserCollectionResponse userCollectionResponse)
        {
            GetUsersNextAdminStateMachine stateMachine = default;
            stateMachine.Builder = AsyncTaskMethodBuilder<UserCollectionResponse>.Create();
            stateMachine.Owner = this;
            stateMachine.CurrentPage = userCollectionResponse;
            stateMachine.State = -1;
            stateMachine.Builder.Start(ref stateMachine);
            return stateMachine.Builder.Task;
        }
        /// <summary>
        /// Starts the root mail folder listing for user id and yields its first page.
        /// </summary>
        public Task<MailFolderCollectionResponse> GetMailFoldersRootAdmin(string id)
        {
            UserMailFoldersStateMachine stateMachine = default;
            stateMachine.Builder = AsyncTaskMethodBuilder<MailFolderCollectionResponse>.Create();
            stateMachine.Owner = this;
            stateMachine.UserId = id;
            stateMachine.State = -1;
            stateMachine.Builder.Start(ref stateMachine);
            return stateMachine.Builder.Task;
        }
        /// <summary>
        /// folderID is the previous page of the listing, not a folder identifier; the listing
        /// continues from it for user id.
        /// </summary>
        public Task<MailFolderCollectionResponse> GetMailFolsersRootNextPageAdmin(MailFolderCollectionResponse folderID, string id)
        {
            UserMailFoldersPager stateMachine = default;
            stateMachine.Builder = AsyncTaskMethodBuilder<MailFolderCollectionResponse>.Create();
            stateMachine.Owner = this;
            stateMachine.CurrentPage = folderID;
            stateMachine.UserId = id;
            stateMachine.State = -1;
            stateMachine.Builder.Start(ref stateMachine);
            return stateMachine.Builder.Task;
        }
        /// <summary>
        /// Lists the in-place archive folders of user id.
        /// </summary>
        public Task<MailFolderCollectionResponse> GetMailFoldersInPlaceArchiveAdmin(string id)
        {
            UserFolderListStateMachine stateMachine = default;
            stateMachine.Builder = AsyncTaskMethodBuilder<MailFolderCollectionResponse>.Create();
            stateMachine.Owner = this;
            stateMachine.UserId = id;
            stateMachine.State = -1;
            stateMachine.Builder.Start(ref stateMachine);
            return stateMachine.Builder.Task;
        }
        /// <summary>
        /// Looks up the progress row stored for obj.fKey and obj.fName and copies it into obj;
        /// returns true only when a row was found and all its columns were read.
        /// </summary>
        public Boolean LoadFolderProgress(ref FolderTableRecord obj)
        {
            Boolean bret = false;
            var str1 = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The database is never created here, so a missing file means no saved progress and
            // the method returns false.
            var str = str1 + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/"
                + ConstantsDll.DBNAME;
            if (!File.Exists(str) == true)
            {
                return false;
            }
            SqliteConnection conn = null;
            try
            {
                conn = new SqliteConnection("Data Source=" + str);
                if (conn != null)
                {
                    conn.Open();
                    if (conn.State != ConnectionState.Open)
                    {
                        bool b1 = LogDll.WriteErrorLog("$261B7866");
                        return false;
                    }
                    SqliteCommand command = conn.CreateCommand();
                    if (command != null)
                    {
                        command.CommandText = "$6F175CFE";
                        // Key and name are bound as parameters, so only a row matching both is
                        // used.
                        command.Parameters.Add("$D9865C85", DbType.String).Value = obj.fKey;
                        command.Parameters.Add("$7A7D85F6", DbType.String).Value = obj.fName;

                        try
                        {
                            using var uu1 = command.ExecuteReader();
                            if (uu1.HasRows == true)
                            {
                                if (uu1.Read() == false)
                                {
                                    LogDll.WriteErrorLog("$5AD89CA8");
                                    try { command.Dispose(); } catch { }
                                    return false;
                                }
                                // Only the first matching row is read. Column 0 goes to the shared
                                // static FolderTableIndex rather than obj, so each successful
                                // lookup overwrites it; columns 1 to 6 must read as integers in
                                // the order uidNext, totMess, messSaved, cmessSaved, messFailed,
                                // status.
                                ConstantsDll.FolderTableIndex = uu1.GetInt32(0);
                                obj.uidNext = uu1.GetInt32(1);
                                obj.totMess = uu1.GetInt32(2);
                                obj.messSaved = uu1.GetInt32(3);
                                obj.cmessSaved = uu1.GetInt32(4);
                                obj.messFailed = uu1.GetInt32(5);
                                obj.status = uu1.GetInt32(6);

                                bret = true;
                            }
                        }
                        catch (Exception ex1)
                        {
                            // A read or conversion error midway leaves the fields assigned so far
                            // in obj updated, yet the method reports false.
                            string UserString1 = String.Format(ConstantsDll.ERROR_FORMAT, ex1);
                            bool bret1 = LogDll.WriteErrorLog(ConstantsDll.FIVE + UserString1 + "$95E2EB33");
                            bret = false;
                        }
                        try { command.Dispose(); } catch { }
                    }
                }
            }
            catch
            {
            }
            // The close is wrapped so a failure there cannot change the returned value; open or
            // command errors caught above leave bret false.
            try { conn.Close(); } catch { }
            return bret;
        }
    }
}
