/*
 * Connects and logs in to the destination IMAP server and records the folder hierarchy delimiter
 * that later path-splitting needs. If an exception interrupts the first login, it retries once
 * with a name cut from the address. A separate set of parallel lists holds per-folder counters and
 * output targets, kept aligned by folder index. Tab2MailBeeLoginReDLL must succeed before GetOrCreatePstFolderPathByDelimiter
 * runs, because GetOrCreatePstFolderPathByDelimiter splits folder paths on the stored delimiter.
 */
using System;
using System.Collections.Generic;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using Lookups;
using MailBee;
using MailBee.ImapMail;
using MSIO = System.IO;

namespace MacMBoxExport
{
    public partial class MailboxExporter
    {
        #region "IMAP Services"

        /// <summary>
        /// Returns one lookup value once a login succeeds and another on every failure path. The
        /// ref parameter ind is reset on entry and changed only when the two folder counts match.
        /// objMailBeeDest is replaced with a new Imap instance, so the caller receives the live
        /// connection.
        /// </summary>
        public int Tab2MailBeeLoginReDLL(ref Imap objMailBeeDest, string IMAPEmailDest, string IMAPPassDest, string IMAPHostDest,
           string IMAPPortDest, ref int ind)
        {
            ind = IntLookup.Get(8377);

            int _portMailBeeLoginReDLLDest = IntLookup.Get(8381);

            // A non-numeric or empty port throws here, before the try, so the exception goes to
            // the caller instead of the retry path.
            _portMailBeeLoginReDLLDest = Int32.Parse(IMAPPortDest);

            int iFolderMailBeeLoginReDLLDest;
            int iSubFolderMailBeeLoginReDLLDest;
            try
            {
                objMailBeeDest = new Imap();


                if (objMailBeeDest.Connect(IMAPHostDest, _portMailBeeLoginReDLLDest))
                {
                    if (objMailBeeDest.Login(IMAPEmailDest, IMAPPassDest) == true)
                    {
                        // The timeout is set only after login, so it governs the folder download
                        // and later calls, not Connect or Login.
                        objMailBeeDest.Timeout = IntLookup.Get(8385);
                        FolderCollection foldersMailBeeLoginReDLLDest = objMailBeeDest.DownloadFolders();

                        iFolderMailBeeLoginReDLLDest = IntLookup.Get(8389);
                        iSubFolderMailBeeLoginReDLLDest = IntLookup.Get(8393);

                        foreach (MailBee.ImapMail.Folder fldrMailBeeLoginReDLLDest in foldersMailBeeLoginReDLLDest)
                        {
                            // Counts folders whose name contains a lookup string. The total is
                            // compared with the count of all folders, so ind changes only when
                            // every folder matches.
                            if (fldrMailBeeLoginReDLLDest.Name.IndexOf(StringLookup.Get(16183), IntLookup.Get(8397)) != IntLookup.Get(8401))
                            {
                                iFolderMailBeeLoginReDLLDest = iFolderMailBeeLoginReDLLDest + IntLookup.Get(8405);
                            }
                            // Overwritten on each pass, so the last folder listed decides the
                            // delimiter.
                            MailBeeDelimeterDest = fldrMailBeeLoginReDLLDest.Delimiter;
                            iSubFolderMailBeeLoginReDLLDest = iSubFolderMailBeeLoginReDLLDest + IntLookup.Get(8409);
                        }

                        if (iFolderMailBeeLoginReDLLDest == iSubFolderMailBeeLoginReDLLDest)
                        {
                            ind = IntLookup.Get(8413);
                        }
                        return IntLookup.Get(8417);
                    }
                    else
                    {
                        // A rejected login with no exception ends here and falls through to the
                        // failure return. The shortened-name retry runs only from the catch block.
                        objMailBeeDest.Disconnect();
                    }
                }
            }
            catch (Exception ex)
            {

                string sErrorMsg = string.Format(StringLookup.Get(2688), ex);

                Boolean eLogDll = LogDll.WriteErrorLog(StringLookup.Get(2729) + sErrorMsg + StringLookup.Get(16194));

                string strMailBeeLoginReDLLDest;
                strMailBeeLoginReDLLDest = "";
                try
                {
                    int i;
                    // A null address throws here, and the inner catch logs it.
                    i = IMAPEmailDest.IndexOf(StringLookup.Get(9099));
                    if (i != IntLookup.Get(8421))
                    {
                        // The retry user name is a substring of length i taken from the address,
                        // where i is the position of the lookup string.
                        strMailBeeLoginReDLLDest = IMAPEmailDest.Substring(IntLookup.Get(8425), i);
                        try
                        {
                            // Errors are ignored because the connection may already be broken. A
                            // failed disconnect must not skip the reconnect below.
                            objMailBeeDest.Disconnect();
                        }
                        catch
                        {
                        }
                        if (objMailBeeDest.Connect(IMAPHostDest, _portMailBeeLoginReDLLDest))
                        {
                            if (objMailBeeDest.Login(strMailBeeLoginReDLLDest, IMAPPassDest) == true)
                            {
                                // The counters are reset because the first attempt may have
                                // counted part of the folders before it threw.
                                iFolderMailBeeLoginReDLLDest = IntLookup.Get(8429);
                                iSubFolderMailBeeLoginReDLLDest = IntLookup.Get(8433);

                                FolderCollection foldersMailBeeLoginReDLLDest = objMailBeeDest.DownloadFolders();
                                foreach (MailBee.ImapMail.Folder fldrMailBeeLoginReDLLDest in foldersMailBeeLoginReDLLDest)
                                {
                                    if (fldrMailBeeLoginReDLLDest.Name.IndexOf(StringLookup.Get(16183), IntLookup.Get(8437)) != IntLookup.Get(8441))
                                    {
                                        iFolderMailBeeLoginReDLLDest = iFolderMailBeeLoginReDLLDest + IntLookup.Get(8445);
                                    }
                                    MailBeeDelimeterDest = fldrMailBeeLoginReDLLDest.Delimiter;
                                    iSubFolderMailBeeLoginReDLLDest = iSubFolderMailBeeLoginReDLLDest + IntLookup.Get(8449);
                                }

                                if (iFolderMailBeeLoginReDLLDest == iSubFolderMailBeeLoginReDLLDest)
                                {
                                    ind = IntLookup.Get(8453);
                                }
                                return IntLookup.Get(8457);
                            }
                            else
                            {
                                objMailBeeDest.Disconnect();
                            }
                        }
                    }
                }
                catch (Exception exInner)
                {

                    string sErrorMsg1 = string.Format(StringLookup.Get(2688), exInner);

                    Boolean eLogDll1 = LogDll.WriteErrorLog(StringLookup.Get(2729) + sErrorMsg1 + StringLookup.Get(16227));
                }
            }

            return IntLookup.Get(8461);
        }
        #endregion

        /// <summary>
        /// Clearing first means repeated calls leave exactly six entries rather than piling up
        /// duplicates.
        /// </summary>
        public int makeL()
        {
            strMailbox.Clear();
            strMailbox.Add(StringLookup.Get(16260));
            strMailbox.Add(StringLookup.Get(16355));
            strMailbox.Add(StringLookup.Get(16442));
            strMailbox.Add(StringLookup.Get(16531));
            strMailbox.Add(StringLookup.Get(16632));
            strMailbox.Add(StringLookup.Get(16725));

            return IntLookup.Get(8465);
        }

        #region "One_Statement"

        /// <summary>
        /// List.Insert throws if iForIndex exceeds the current count. Callers must therefore add
        /// folders in order with indexes from zero up, or the lists drift out of alignment. The CSV
        /// type adds a slot to two lists, and each other type adds a slot to one.
        /// </summary>
        public int InsertFolderSlots(int iForIndex, int iExportType)
        {
            ConvertedEMailsPerFolderCountList.Insert(iForIndex, IntLookup.Get(8469));
            FailedEMailsPerFolderCountList.Insert(iForIndex, IntLookup.Get(8473));
            ExportedStatusList.Insert(iForIndex, ConstantsDll.FIFTEEN);
            DeletedAttPerFolderCountList.Insert(iForIndex, IntLookup.Get(8477));
            if (iExportType == 0)
            {
                inputListFinPSTFolderInfo.Insert(iForIndex, null);
            }

            if (iExportType == IntLookup.Get(8481))
            {
                inputListFinOLMFolderInfo.Insert(iForIndex, "");
            }

            if (iExportType == IntLookup.Get(8485))
            {
                inputListFinMBOXFileInfo.Insert(iForIndex, null);
            }

            if (iExportType == IntLookup.Get(8489))
            {
                inputListFinCSVFolderInfo.Insert(iForIndex, "");
                inputListFinCSVAttFolderInfo.Insert(iForIndex, "");
            }

            if (iExportType == IntLookup.Get(8493))
            {
                inputListFinTBFileInfo.Insert(iForIndex, null);
            }

            return IntLookup.Get(8497);
        }
        #endregion

        #region "Two_Statement"

        /// <summary>
        /// Walks strTempItem one segment at a time, split on the first character of the stored
        /// delimiter. Each segment selects an existing subfolder or adds a new one, and
        /// folderInfo_Write descends one level per segment. After the call, folderInfo_Write points
        /// at the deepest folder. With a slash delimiter, a path with two segments descends to the
        /// first level, then the second.
        /// </summary>
        public int GetOrCreatePstFolderPathByDelimiter(string strTempItem, ref FolderInfo folderInfo_Write)
        {
            try
            {
                string strConvert = strTempItem;
                int constorange = IntLookup.Get(8501);
                while (constorange != IntLookup.Get(8525))
                {
                    // An empty delimiter throws here and a null one fails on indexing. Both are
                    // caught and logged.
                    constorange = strConvert.IndexOf(MailBeeDelimeterDest[0]);
                    if (constorange != IntLookup.Get(8509))
                    {
                        string strSubFolderName = strConvert.Substring(IntLookup.Get(8513), constorange);
                        FolderInfo folderInfoSub = folderInfo_Write.GetSubFolder(strSubFolderName);
                        if (folderInfoSub == null)
                        {
                            folderInfo_Write = folderInfo_Write.AddSubFolder(strSubFolderName);
                        }
                        else
                        {
                            folderInfo_Write = folderInfoSub;
                        }
                        // Drops the segment just handled and its delimiter, so the next pass sees
                        // the rest of the path.
                        strConvert = strConvert.Remove(IntLookup.Get(8517), constorange + IntLookup.Get(8521));
                    }
                    else
                    {
                        // No delimiter is left, so the remainder is the final level, and the loop
                        // exits through the break.
                        FolderInfo folderInfoSub = folderInfo_Write.GetSubFolder(strConvert);
                        if (folderInfoSub == null)
                        {
                            folderInfo_Write = folderInfo_Write.AddSubFolder(strConvert);
                        }
                        else
                        {
                            folderInfo_Write = folderInfoSub;
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                string sErrorMsgOne = string.Format(ConstantsDll.ERROR_FORMAT, ex);


                Boolean eLogDllOne = LogDll.WriteErrorLog(StringLookup.Get(2729) + sErrorMsgOne + StringLookup.Get(16810));

                // Because folderInfo_Write is passed by ref, a failure partway leaves it at the
                // last level reached, not at the starting folder.
                return IntLookup.Get(8529);
            }
            return IntLookup.Get(8533);
        }
        #endregion

        #region "GetOrCreateTypedPstSubFolder"

        /// <summary>
        /// Adds or selects one level only, with no delimiter splitting. If a subfolder of that name
        /// already exists, it is reused without comparing its type to the type argument.
        /// </summary>
        public int GetOrCreateTypedPstSubFolder(string strTempItem, ref FolderInfo folderInfo_Write, string type)
        {
            try
            {
                FolderInfo folderInfoSub = folderInfo_Write.GetSubFolder(strTempItem);
                if (folderInfoSub == null)
                {
                    folderInfo_Write = folderInfo_Write.AddSubFolder(strTempItem, type);
                }
                else
                {
                    folderInfo_Write = folderInfoSub;
                }
            }
            catch (Exception ex)
            {
                string sErrorMsgOne = string.Format(ConstantsDll.ERROR_FORMAT, ex);


                Boolean eLogDllOne = LogDll.WriteErrorLog(StringLookup.Get(2729) + sErrorMsgOne + StringLookup.Get(16810));

                return IntLookup.Get(8537);
            }
            return IntLookup.Get(8541);
        }
        #endregion
    }
}
