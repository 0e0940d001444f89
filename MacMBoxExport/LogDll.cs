/*
 * Keeps the program's plain-text log files and an info file of encrypted key-and-count entries,
 * all under LocalApplicationData/PRODUCTROOTDIR/PRODUCTNAMEDIR, a directory that CreateInfoFile
 * creates. The info file begins with one unencrypted header line; each entry line this code adds
 * is the Security.Encrypt form of text shaped key<<>>count, and every reader skips the header by
 * counting lines. Updates and removals copy the file line by line into a temporary file, then
 * delete the original and move the temporary file into its place. The int methods return NOERROR
 * or a per-method code from ConstantsDll after logging the exception, while the bool log writers
 * swallow exceptions and return false.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace MacMBoxExport
{
    /// <summary>
    /// Holds no state; every member is static and rebuilds its file path on each call, so the
    /// methods can be called in any order once the directory exists.
    /// </summary>
    public class LogDll
    {
        public LogDll()
        {
        }

        /// <summary>
        /// Appends the message unchanged, with no timestamp, to Log.txt. FileMode.Append creates
        /// the file if it is missing, but not the directory, so until CreateInfoFile has run the
        /// open throws and the method returns false.
        /// </summary>
        public static bool WriteLog(string strMessage)
        {
            try
            {
                string sLogFormat = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + "Log.txt";

                FileStream objFilestream = new FileStream(sLogFormat, FileMode.Append, FileAccess.Write);
                StreamWriter objStreamWriter = new StreamWriter((Stream)objFilestream);
                objStreamWriter.WriteLine(strMessage);
                objStreamWriter.Close();
                objFilestream.Close();

                return true;
            }
            catch (Exception)
            {
                // Any failure to open or write is swallowed; callers learn of it only through the
                // false result.
                return false;
            }
        }

        /// <summary>
        /// Appends one line shaped time---message to the PRODUCTNAMEDIR_ERROR_Log.txt file.
        /// DateTime.Now.ToString() uses the current culture, so the timestamp format follows the
        /// machine's settings.
        /// </summary>
        public static bool WriteErrorLog(string strMessage)
        {
            try
            {
                string sLogFormat = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "_ERROR_Log.txt";

                FileStream objFilestream = new FileStream(sLogFormat, FileMode.Append, FileAccess.Write);
                StreamWriter objStreamWriter = new StreamWriter((Stream)objFilestream);
                objStreamWriter.WriteLine(DateTime.Now.ToString() + "---" + strMessage);
                objStreamWriter.Close();
                objFilestream.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes to the same error log file, in the same time---message format, as WriteErrorLog.
        /// </summary>
        public static bool WriteMessageInfo(string strMessage)
        {
            try
            {
                string sLogFormat = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "_ERROR_Log.txt";

                FileStream objFilestream = new FileStream(sLogFormat, FileMode.Append, FileAccess.Write);
                StreamWriter objStreamWriter = new StreamWriter((Stream)objFilestream);
                objStreamWriter.WriteLine(DateTime.Now.ToString() + "---" + strMessage);
                objStreamWriter.Close();
                objFilestream.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Makes sure the product directory and the info file exist, returning TYPETWELVE if either
        /// step throws. Directory.CreateDirectory also creates any missing parent folders.
        /// </summary>
        public static int CreateInfoFile()
        {
            try
            {
                string sLogFormat = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR;

                if (!Directory.Exists(sLogFormat))
                {
                    DirectoryInfo DirInfo = Directory.CreateDirectory(sLogFormat);
                }

                string sLogFile = sLogFormat + "/" + ConstantsDll.Info_File;

                // An existing info file is left untouched, so calling this again keeps every
                // stored entry.
                if (!File.Exists(sLogFile))
                {
                    FileStream objFilestream = new FileStream(sLogFile, FileMode.Create, FileAccess.Write);
                    StreamWriter objStreamWriter = new StreamWriter((Stream)objFilestream);
                    // The header line is written without encryption, which is why all readers
                    // start processing at the second line.
                    string strMessage = ConstantsDll.PRODUCTNAMEDIR + "000PRODUCT000";
                    objStreamWriter.WriteLine(strMessage);
                    objStreamWriter.Close();
                    objFilestream.Close();
                }

            }
            catch (Exception ex)
            {
                string strMessage = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                // The result of WriteErrorLog is ignored; the error code below is returned whether
                // or not the log write worked.
                bool flag = WriteErrorLog("---" + strMessage + " TYPE 12 ------------------");
                return ConstantsDll.TYPETWELVE;
            }
            return ConstantsDll.NOERROR;
        }

        /// <summary>
        /// Sets the count stored for sScanInfoData, replacing its first matching entry or appending
        /// a new one at the end. For example, key Inbox with iLastCount 42 stores the encrypted
        /// text Inbox&lt;&lt;&gt;&gt;42. The info file must already exist: FileMode.Open throws
        /// otherwise, and the catch returns TYPETHIRTEEN.
        /// </summary>
        public static int AddEntryToInfoFile(string sScanInfoData, int iLastCount)
        {
            // Declared outside the try so the catch block can close whichever streams were opened
            // before the failure.
            FileStream objDestFilestream = null;
            StreamWriter objDestStreamWriter = null;
            FileStream objFilestream = null;
            StreamReader objStreamReader = null;
            try
            {
                bool flag = false;
                string sLogFormat = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                sLogFormat = sLogFormat + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR;

                string sTempFile = sLogFormat + "/Info_File.txt";
                // Any leftover temporary file is deleted so that Append starts from an empty file.
                if (File.Exists(sTempFile))
                {
                    File.Delete(sTempFile);
                }
                objDestFilestream = new FileStream(sTempFile, FileMode.Append, FileAccess.Write);
                objDestStreamWriter = new StreamWriter((Stream)objDestFilestream);

                string sLogFile = sLogFormat + "/" + ConstantsDll.Info_File;
                objFilestream = new FileStream(sLogFile, FileMode.Open, FileAccess.Read);
                objStreamReader = new StreamReader((Stream)objFilestream);
                string strLine;

                int count = 0;
                while ((strLine = objStreamReader.ReadLine()) != null)
                {
                    if(count > 0)
                    {
                        string strTempLine = Security.Decrypt(strLine, ConstantsDll.ENC_DEC_KEY);
                        // Matching on the key plus the <<>> delimiter, with an ordinal comparison,
                        // keeps key Inbox from matching an entry for Inbox2.
                        if (strTempLine.StartsWith(sScanInfoData + "<<>>", StringComparison.Ordinal))
                        {
                            flag = true;
                            strLine = Security.Encrypt(sScanInfoData + "<<>>" + iLastCount.ToString(), ConstantsDll.ENC_DEC_KEY);
                        }
                    }
                    objDestStreamWriter.WriteLine(strLine);
                    // After the replacement is written, the remaining lines are copied still
                    // encrypted, without decrypting them, and the outer loop ends, so only the
                    // first matching entry is changed.
                    if (flag == true)
                    {
                        while ((strLine = objStreamReader.ReadLine()) != null)
                        {
                            objDestStreamWriter.WriteLine(strLine);
                        }
                        break;
                    }
                    count = count + 1;
                }

                // No entry had this key, so the new entry goes at the end of the file.
                if (flag == false)
                {
                    strLine = Security.Encrypt(sScanInfoData + "<<>>" + iLastCount.ToString(), ConstantsDll.ENC_DEC_KEY);
                    objDestStreamWriter.WriteLine(strLine);
                }

                // All four streams are closed before the original is deleted and the temporary
                // file is renamed, so neither file is still held open by this method.
                objDestStreamWriter.Close();
                objDestFilestream.Close();
                objStreamReader.Close();
                objFilestream.Close();

                File.Delete(sLogFile);
                File.Move(sTempFile, sLogFile);
            }
            catch (Exception ex)
            {
                string strMessage = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                if (objDestStreamWriter != null) objDestStreamWriter.Close();
                if (objDestFilestream != null) objDestFilestream.Close();
                if (objStreamReader != null) objStreamReader.Close();
                if (objFilestream != null) objFilestream.Close();
                bool flag = WriteErrorLog("---" + strMessage + " TYPE 13 ------------------");
                return ConstantsDll.TYPETHIRTEEN;
            }
            return ConstantsDll.NOERROR;
        }

        /// <summary>
        /// Appends the decrypted text of every entry after the header to data, in file order, as
        /// key&lt;&lt;&gt;&gt;count strings. Entries are added to whatever the list already holds;
        /// a missing file or a line that fails to decrypt throws and returns TYPEFOURTEEN.
        /// </summary>
        public static int ReadEntryFromInfoFile(ref List<string> data)
        {
            try
            {
                string sLogFormat = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                sLogFormat = sLogFormat + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR;

                string sLogFile = sLogFormat + "/" + ConstantsDll.Info_File;
                FileStream objFilestream = new FileStream(sLogFile, FileMode.Open, FileAccess.Read);
                StreamReader objStreamReader = new StreamReader((Stream)objFilestream);
                string strLine;

                int count = 0;
                while ((strLine = objStreamReader.ReadLine()) != null)
                {
                    // Every line is decrypted, but the count check below keeps the header out of
                    // the list.
                    string strTempLine = Security.Decrypt(strLine, ConstantsDll.ENC_DEC_KEY);
                    if (count > 0)
                    {
                        data.Add(strTempLine);
                    }
                    count = count + 1;
                }
                objStreamReader.Close();
                objFilestream.Close();
            }
            catch (Exception ex)
            {
                string strMessage = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool flag = WriteErrorLog("---" + strMessage + " TYPE 14 ------------------");
                return ConstantsDll.TYPEFOURTEEN;
            }
            return ConstantsDll.NOERROR;
        }

        /// <summary>
        /// Looks up the entry whose key equals folder exactly (ordinal ==) and, on a match, sets
        /// flag to true and lastCount to its stored number. A missing info file sets flag to false
        /// and returns NOERROR. If no entry matches, neither flag nor lastCount is changed, so the
        /// caller's starting values stand.
        /// </summary>
        public static int FindEntryInInfoFile(string folder, ref int lastCount, ref bool flag)
        {
            try
            {
                string sLogFormat = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                sLogFormat = sLogFormat + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR;

                string sLogFile = sLogFormat + "/" + ConstantsDll.Info_File;
                if (!File.Exists(sLogFile))
                {
                    flag = false;
                    return ConstantsDll.NOERROR;
                }

                FileStream objFilestream = new FileStream(sLogFile, FileMode.Open, FileAccess.Read);
                StreamReader objStreamReader = new StreamReader((Stream)objFilestream);
                string strLine;

                int count = 0;
                while ((strLine = objStreamReader.ReadLine()) != null)
                {
                    if (count > 0)
                    {
                        string strTempLine = Security.Decrypt(strLine, ConstantsDll.ENC_DEC_KEY);

                        // LastIndexOf splits at the last delimiter, so a key that itself contains
                        // <<>> stays whole. For example, Inbox<<>>42 gives a position of 5, a
                        // folder part of Inbox and, after skipping the four delimiter characters,
                        // a value of 42.
                        int strPos = strTempLine.LastIndexOf("<<>>");

                        // Decrypted lines with no delimiter are skipped rather than treated as
                        // errors.
                        if (strPos != -1)
                        {
                            string strValue = strTempLine.Substring(strPos + 4);
                            string folderTemp = strTempLine.Substring(0, strPos);

                            if (folderTemp == folder)
                            {
                                flag = true;
                                // A value that is not an integer makes int.Parse throw, and the
                                // catch then sets lastCount to 0 and returns TYPEFIFTEEN.
                                lastCount = int.Parse(strValue);
                                objStreamReader.Close();
                                objFilestream.Close();
                                return ConstantsDll.NOERROR;
                            }
                        }
                    }
                    count = count + 1;
                }

                objStreamReader.Close();
                objFilestream.Close();
            }
            catch (Exception ex)
            {
                string strMessage = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool logged = WriteErrorLog("---" + strMessage + " TYPE 15 ------------------");
                // On failure lastCount is reset to 0, but flag keeps whatever value it had when
                // the exception was thrown.
                lastCount = 0;
                return ConstantsDll.TYPEFIFTEEN;
            }
            return ConstantsDll.NOERROR;
        }

        /// <summary>
        /// Rewrites the info file without any entry whose decrypted text is exactly sScanInfoData
        /// or starts with sScanInfoData&lt;&lt;&gt;&gt;. Unlike AddEntryToInfoFile it keeps
        /// scanning, so every matching entry is dropped. The header is always kept.
        /// </summary>
        public static int RemoveEntryFromInfoFile(string sScanInfoData)
        {
            FileStream objDestFilestream = null;
            StreamWriter objDestStreamWriter = null;
            FileStream objFilestream = null;
            StreamReader objStreamReader = null;
            try
            {
        
                string sLogFormat = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                sLogFormat = sLogFormat + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR;

                string sTempFile = sLogFormat + "/Info_File.txt";
                if (File.Exists(sTempFile))
                {
                    File.Delete(sTempFile);
                }
                objDestFilestream = new FileStream(sTempFile, FileMode.Append, FileAccess.Write);
                objDestStreamWriter = new StreamWriter((Stream)objDestFilestream);

                string sLogFile = sLogFormat + "/" + ConstantsDll.Info_File;

                objFilestream = new FileStream(sLogFile, FileMode.Open, FileAccess.Read);
                objStreamReader = new StreamReader((Stream)objFilestream);
                string strLine;

                int count = 0;
                while ((strLine = objStreamReader.ReadLine()) != null)
                {
                    if (count > 0)
                    {
                        string strTempLine = Security.Decrypt(strLine, ConstantsDll.ENC_DEC_KEY);
                        // The exact-equality test also removes entries stored with no <<>> suffix;
                        // the StartsWith test uses the delimiter so keys that only share a prefix
                        // are kept.
                        if (strTempLine == sScanInfoData || strTempLine.StartsWith(sScanInfoData + "<<>>", StringComparison.Ordinal))
                        {
                            // The line counter still advances for a skipped line so the header
                            // check stays correct.
                            count = count + 1;
                            continue;
                        }
                    }
                    objDestStreamWriter.WriteLine(strLine);
                    count = count + 1;
                }

                objDestStreamWriter.Close();
                objDestFilestream.Close();
                objStreamReader.Close();
                objFilestream.Close();

                File.Delete(sLogFile);
                File.Move(sTempFile, sLogFile);
            }
            catch (Exception ex)
            {
                string strMessage = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                if (objDestStreamWriter != null) objDestStreamWriter.Close();
                if (objDestFilestream != null) objDestFilestream.Close();
                if (objStreamReader != null) objStreamReader.Close();
                if (objFilestream != null) objFilestream.Close();
                // The log tag here is TYPE 14, while the code returned to the caller is
                // TYPESIXTEEN.
                bool flag = WriteErrorLog("---" + strMessage + " TYPE 14 ------------------");
                return ConstantsDll.TYPESIXTEEN;
            }
            return ConstantsDll.NOERROR;
        }

        /// <summary>
        /// Sets flag to true when any entry contains folder&lt;&lt;&gt;&gt;item for some item in
        /// lList, and stops at the first hit. IndexOf searches anywhere in the decrypted line, so
        /// it is a substring match: folder Inbox with item 3 matches both Inbox&lt;&lt;&gt;&gt;3
        /// and Inbox&lt;&lt;&gt;&gt;35. An empty lList never matches. With no match, flag keeps the
        /// caller's value, while a missing file sets it to false.
        /// </summary>
        public static int CheckForPrevScan(string folder, List<string> lList, ref bool flag)
        {
            try
            {
                string sLogFormat = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                sLogFormat = sLogFormat + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR;

                string sLogFile = sLogFormat + "/" + ConstantsDll.Info_File;
                if (!File.Exists(sLogFile))
                {
                    flag = false;
                    return ConstantsDll.NOERROR;
                }

                FileStream objFilestream = new FileStream(sLogFile, FileMode.Open, FileAccess.Read);
                StreamReader objStreamReader = new StreamReader((Stream)objFilestream);
                string strLine;

                int count = 0;
                while ((strLine = objStreamReader.ReadLine()) != null)
                {
                    if (count > 0)
                    {
                        string strTempLine = Security.Decrypt(strLine, ConstantsDll.ENC_DEC_KEY);
                        foreach(string lString in lList)
                        {
                            string left = folder + "<<>>" + lString;
                            if(strTempLine.IndexOf(left) != -1)
                            {
                                flag = true;
                                objStreamReader.Close();
                                objFilestream.Close();
                                return ConstantsDll.NOERROR;
                            }
                        }
                    }
                    count = count + 1;
                }

                objStreamReader.Close();
                objFilestream.Close();
            }
            catch (Exception ex)
            {
                string strMessage = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                bool logged = WriteErrorLog("---" + strMessage + " TYPE 17 ------------------");
                // On failure flag is forced to false, so callers see no previous scan.
                flag = false;
                return ConstantsDll.TYPESEVENTEEN;
            }
            return ConstantsDll.NOERROR;
        }

        /// <summary>
        /// Builds an error string from a code and a message: code 12 and message disk full give
        /// E12---disk full.
        /// </summary>
        public static string setErrorLogE_F_M(string strMessage, string strCode)
        {
            return "E" + strCode + "---" + strMessage;
        }

        /// <summary>
        /// The result has two separators: WriteErrorLog puts the timestamp first, giving
        /// time---WARNING---message in the error log.
        /// </summary>
        public static bool WriteWarningLog(string strMessage)
        {
            return WriteErrorLog("WARNING---" + strMessage);
        }

    }
}
