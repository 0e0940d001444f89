/*
 * Runs one backup pass over the selected folders of an Exchange Web Services mailbox. It connects
 * in one of three ways and renews the token when a call fails with 401. For each path in
 * Constants.exporter.inputListFin it resolves the folder URI one segment at a time, reads items
 * thirty per page, and sorts the folder into tasks, calendar, contacts or mail from its first
 * page. It then writes every item to the chosen export target. Per-folder counters and statuses in
 * Constants.exporter are indexed by iForIndex and must stay aligned with inputListFin,
 * inputListAEmail, inputListFinArchFlag and TotEMailsPerFolderCountList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;
using System.Net;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using Aspose.Email;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Threading;
using Aspose.Email.Clients.Exchange.WebService;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {

        #region Source Office 365
        /// <summary>
        /// BackgroundWorker DoWork handler, so all of it runs off the main thread and every view
        /// change is queued with BeginInvokeOnMainThread. It expects the connection fields, the
        /// folder lists and TotEMailsPerFolderCountList to be filled before it starts. A failed
        /// connection shows an alert and returns early. Any other uncaught exception still
        /// re-enables the start button and shows the close button through the outer catch.
        /// </summary>
        private void bkThreadTab4Next_DoWorkSourceOffice365TO(object sender, DoWorkEventArgs eArgs)
        {
            // The banner logging has its own try, so a logging failure is recorded and the export
            // still goes ahead.
            try
            {
                // Writes the run banner with the current time between separator lines; the
                // constants are only log text.
                LogDll.WriteLog(ConstantsDll.FIVE);
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.SEVEN + System.DateTime.Now.ToString());
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.CRLF);
            }
            catch (Exception ex)
            {
                // Every error log in this method has the same shape: the exception is formatted
                // with ConstantsDll.ERROR_FORMAT and tagged with a fixed "VC.3.nnn" marker, so one log
                // line can be traced to one catch block.
                string iStr = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(" " + iStr + " in VC.3.001");
            }
            // iThreadFlag is fixed at 1 and is not changed later in this method, so the
            // destination path building always takes the branches that join parts with
            // MailBeeDelimeterDest.
            int iThreadFlag = 1;

            // Destination paths for the mailbox-side folders are joined with this separator, so it
            // has to be set before any path below is built.
            Constants.exporter.MailBeeDelimeterDest = "/";
            try
            {
                // The export type string is only logged; the work below is steered by the numeric
                // iExportType.
                string strExportType = Constants.exporter.GetExportTypeString(iExportType);
                LogDll.WriteLog(ConstantsDll.THREE + strExportType);
                LogDll.WriteLog(ConstantsDll.CRLF);

                // sourceClient serves every folder of the run. RefreshOffice365SourceToken takes
                // it by reference and can replace it, so all later calls use the renewed client.
                Aspose.Email.Clients.Exchange.WebService.IEWSClient sourceClient = null;

                // Resets the shared upload and progress state that the cloud upload steps at the
                // end of a folder read; stale values would mix counts from an earlier run into
                // this one.
                ThreadInitializaion();
                ConstantsDll.iFileIndexForProgress = ConstantsDll.ZEDL;

                ConstantsDll.iLastUpload = ConstantsDll.ZEDL;
                // The upload file list and counters start empty for each run so the Dropbox and
                // Google Drive steps only see files from this pass.
                ConstantsDll.lUploadFiles.Clear();
                iUploadCount = ConstantsDll.ZEDL;
                bIsThreadRunning = false;
                // strDate holds every standard format of the current time; entry 15 is used for
                // both the dated root folder and the cloud root, so the two stay in step.
                var dDate = DateTime.Now;
                var strDate = dDate.GetDateTimeFormats();
                // folderInfo_Write and inputFolder start as null; folderInfo_Write is copied from
                // inputFolder per folder and stored in the PST list for the export type that uses
                // it.
                folderInfo_Write = null;
                Aspose.Email.Storage.Pst.FolderInfo inputFolder = null;
                ConstantsDll.strDestRoot = strDestFilePathTab3;
                string strDateCurr = strDate[15];

                // For export types 17 and 23 DFP becomes PRODUCTROOTDIR + UNDERSCORE + the dated string.
                // It is saved as dFP3 further down and restored at the top of each folder.
                if (iExportType == 17 || iExportType == 23)
                {
                    DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + strDateCurr;
                }

                // parentFol is the destination parent handed to the message-create helpers. When
                // bDF is false and the type is 17 or 23 it is first set to the dated root made by
                // CreateFolderOut, and it is replaced per mail folder later.
                string parentFol = string.Empty;
                if (!bDF)
                {
                    if (iExportType == 17 || iExportType == 23)
                    {
                        DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + strDateCurr;
                        parentFol = Constants.exporter.CreateFolderOut(DFP);
                    }
                }
                // Run-wide counters restart at ConstantsDll.ZEDL. iForIndex is the shared index
                // into every per-folder list and advances once per folder, skipped folders
                // included.
                iForIndex = ConstantsDll.ZEDL;
                IntermediateProgress = ConstantsDll.ZEDL;
                iCurMsgFilesCount = ConstantsDll.ZEDL;
                iFileCountForDispaly = ConstantsDll.ZEDL;
                iCurThreadCount = ConstantsDll.ZEDL;

                Aspose.Email.Clients.Imap.ImapClient imapClient = null;
                MailBee.ImapMail.Imap imap = null;

                try
                {
                    // Three ways to connect. The NINETEEN and TWENTY sources pass URI, user name,
                    // password and domain. The FO source uses credentialsSource as ICredentials
                    // when it is set, and otherwise signs in with the first tab's email and
                    // password.
                    if (selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
                    {
                        sourceClient = EWSClient.GetEWSClient(strExchangeURIName, strMailUserName, Tab1SourcePass, strExchangeDomainName);
                    }
                    else if (selectedSource == ConstantsDll.FO)
                    {
                        if (credentialsSource != null)
                        {
                            try
                            {
                                sourceClient = EWSClient.GetEWSClient(strOffice365URINameSource, ((ICredentials)credentialsSource));
                            }
                            catch (Exception e)
                            {
                                string strex = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                LogDll.WriteErrorLog(" " + strex + " in VC.3.010");
                                // A 401 in the error text, either the full HTTP message or just
                                // the code, is taken as an expired token:
                                // RefreshOffice365SourceToken renews it and the client is built
                                // once more. Any other error is only logged and sourceClient stays
                                // null.
                                if (e.Message.IndexOf("The request failed with HTTP status 401") != -1 || e.Message.IndexOf("401") != -1)
                                {
                                    RefreshOffice365SourceToken(ref sourceClient, "");
                                    sourceClient = EWSClient.GetEWSClient(strOffice365URINameSource, ((ICredentials)credentialsSource));
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                sourceClient = EWSClient.GetEWSClient(strOffice365URIName, Tab1SourceEmail, Tab1SourcePass);
                            }
                            catch (Exception e)
                            {
                                string strex = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                LogDll.WriteErrorLog(" " + strex + " in VC.3.011");
                                if (e.Message.IndexOf("The request failed with HTTP status 401") != -1 || e.Message.IndexOf("401") != -1)
                                {
                                    // Same single retry for the email and password sign-in. A
                                    // second failure inside this catch escapes to the outer catch,
                                    // which ends the whole run with the connection alert.
                                    RefreshOffice365SourceToken(ref sourceClient, "");
                                    sourceClient = EWSClient.GetEWSClient(strOffice365URIName, Tab1SourceEmail, Tab1SourcePass);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Connection failures end the run here. The alert response is reset before the
                    // alert is queued, and the method returns before the start button is disabled
                    // or completion is reported.
                    string e = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                    LogDll.WriteErrorLog(" " + e + " in VC.3.012");
                    Connection1AlertResponse = ConstantsDll.ZEDL;
                    BeginInvokeOnMainThread(() =>
                    {
                        Connection1Alert1();
                    });
                    return;
                }
                // The start button is disabled only after a client exists, so a failed connection
                // leaves it usable.
                BeginInvokeOnMainThread(() =>
                {
                    DisableStartBackupButton();
                });
                // dFP3 keeps the run root so that DFP can be restored for each folder after the
                // admin branch appends a mailbox address to it.
                string dFP3 = DFP;

                // The cloud upload helpers read these two shared values; both come from the same
                // root and date entry set above.
                ConstantsDll.PathForDropBox = DFP;
                ConstantsDll.RootPathForDropBox = strDate[15];
                // The address and body lists on exporter start empty for the run and are cleared
                // again for each folder below.
                Constants.exporter.FromListF.Clear();
                Constants.exporter.ToListF.Clear();
                Constants.exporter.CcListF.Clear();
                Constants.exporter.BccListF.Clear();
                Constants.exporter.BodyList.Clear();
                Constants.exporter.BodyListF.Clear();
                // One pass per selected folder path. Everything about a folder is looked up by
                // iForIndex rather than by the loop variable, so every way out of an iteration has
                // to advance iForIndex or the parallel lists fall out of step.
                foreach (var str1 in Constants.exporter.inputListFin)
                {
                    // isDF marks names whose last five characters, lower-cased, equal
                    // ConstantsDll.DF, or whose last six equal ConstantsDll.DFS. Messages of such
                    // folders go through CreateMessageMSGraphInDraft instead of
                    // CreateMessageMSGraph. Names shorter than five characters are never marked.
                    bool isDF = false;
                    if (str1.Length >= 5)
                    {
                        if (str1.Substring(str1.Length - 5).ToLower() == ConstantsDll.DF)
                        {
                            isDF = true;
                        }
                        else if (str1.Length >= 6 && str1.Substring(str1.Length - 6).ToLower() == ConstantsDll.DFS)
                        {
                            isDF = true;
                        }
                    }

                    // Cleared before each folder so address and body state from the previous
                    // folder does not carry over into this one.
                    Constants.exporter.FromListF.Clear();
                    Constants.exporter.ToListF.Clear();
                    Constants.exporter.CcListF.Clear();
                    Constants.exporter.BccListF.Clear();
                    Constants.exporter.BodyList.Clear();
                    Constants.exporter.BodyListF.Clear();
                    Constants.exporter.BodyListSource.Clear();
                    int iTotMessagesAllfolder = ConstantsDll.ZEDL;
                    // Restores the run root and drops the mailbox address that the admin branch
                    // appended to DFP for the previous folder.
                    DFP = dFP3;
                    ConstantsDll.iFileIndexForProgress = ConstantsDll.ZEDL;
                    // FailedList collects the numbers of items that could not be fetched in this
                    // folder; it starts empty for each folder.
                    FailedList.Clear();

                    // iStatus seeds i, the item number used in the progress formula and in
                    // FailedList; it starts at 1 for each folder and advances per mail item.
                    int iStatus = 1;
                    bool bIsContactFolder = false;
                    bool bIsCalendarFolder = false;
                    bool bIsTaskFolder = false;

                    // A stop request is honoured between folders here, and again before each item
                    // and after each page inside the branches.
                    if (StopFlag)
                    {
                        break;
                    }
                    // Product-type limit, repeated before each item and after each page. For
                    // export types 24 and 25 the run stops once iTotAttDeletedCount reaches 20.
                    // For the other types it stops once this folder's converted count reaches 25,
                    // and only when strProductType equals ConstantsDll.TWOFIVE.
                    if (iExportType == 24 || iExportType == 25)
                    {
                        if (strProductType == ConstantsDll.TWOFIVE)
                        {
                            if (iTotAttDeletedCount >= 20)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        // The try covers the case where ConvertedEMailsPerFolderCountList has no
                        // entry at iForIndex yet, because this folder's entry is inserted further
                        // down. The exception is swallowed and the check passes.
                        try
                        {
                            if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                            {
                                break;
                            }
                        }
                        catch { }
                    }

                    // On admin runs the client impersonates the mailbox listed for this folder in
                    // inputListAEmail and reloads mailboxInfoSource, so RootUri below points into
                    // that user's mailbox rather than the signed-in one.
                    if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                    {
                        sourceClient.ImpersonateUser(ItemChoice.SmtpAddress, Constants.exporter.inputListAEmail[iForIndex]);
                        mailboxInfoSource = sourceClient.GetMailboxInfo(Constants.exporter.inputListAEmail[iForIndex]);
                    }
                    // curFolder holds the name for other code, and curFolderList gets it at
                    // iForIndex, parallel to the other per-folder lists.
                    curFolder = str1;
                    curFolderList.Insert(iForIndex, str1);
                    Aspose.Email.Clients.Exchange.ExchangeMessagePageInfo mbPI = null;
                    Aspose.Email.Clients.Exchange.ExchangeMessageInfoCollection messageInfoCollection = null;
                    // Items per page for ListMessagesByPage: thirty items are read per request,
                    // and each branch below works through one page at a time.
                    int iPageOffset = 30;
                    // jfi is only passed by reference to RefreshOfficeToken in the calendar error
                    // paths.
                    Aspose.Email.Clients.Exchange.ExchangeFolderInfo jfi = new Aspose.Email.Clients.Exchange.ExchangeFolderInfo();

                    // A folder whose precomputed total equals ConstantsDll.ZEDL is not opened.
                    // exporter.InsertFolderSlots gets the index and export type, the skip is logged with the
                    // mailbox address on admin runs, the skipped and displayed counters go up, and
                    // iForIndex advances.
                    if (Constants.exporter.TotEMailsPerFolderCountList[iForIndex] == ConstantsDll.ZEDL)
                    {
                        Constants.exporter.InsertFolderSlots(iForIndex, iExportType);
                        if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                        {
                            LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + Constants.exporter.inputListFin[iForIndex]);
                        }
                        else
                        {
                            LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[iForIndex]);
                        }

                        LogDll.WriteLog(ConstantsDll.FOURNINE);
                        LogDll.WriteLog(ConstantsDll.FIFTY);
                        LogDll.WriteLog(ConstantsDll.FIVEONE);
                        LogDll.WriteLog(ConstantsDll.CRLF);
                        iTotFoldersSkippedCount = iTotFoldersSkippedCount + 1;
                        iFileCountForDispaly = iFileCountForDispaly + 1;
                        iForIndex = iForIndex + 1;
                    }
                    else
                    {

                        // path starts as the source folder path and, for export types 17 and 23,
                        // is rewritten below into this folder's destination path.
                        var path = str1;

                        BeginInvokeOnMainThread(() =>
                        {
                            ChangeColumnName(ConstantsDll.COLUMN_CONVERTED, ConstantsDll.COLUMN_FAILED);
                        });

                        // folderInfo_Write takes inputFolder, which is never assigned in this
                        // method, so the PST list entry inserted later holds that value.
                        folderInfo_Write = inputFolder;
                        string TempFolder = str1;

                        string curRootUri;
                        // Folders flagged as archive in inputListFinArchFlag resolve from
                        // ConstantsDll.EIGHT instead of the mailbox root URI.
                        if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                        {
                            curRootUri = ConstantsDll.EIGHT;
                        }
                        else
                        {
                            curRootUri = mailboxInfoSource.RootUri;
                        }

                        // Walks the source path one '/' segment at a time and moves curRootUri
                        // down to each folder that exists. When a segment is not found, bflg makes
                        // the next search start past that slash, so the next lookup tries the
                        // joined name. This lets a folder whose own name contains '/' still be
                        // found.
                        try
                        {

                            var jfiTemp = new Aspose.Email.Clients.Exchange.ExchangeFolderInfo();
                            int ind = ConstantsDll.ZEDL;
                            bool bflg = false;
                            for (ind = ConstantsDll.ZEDL; ind != -1;)
                            {
                                if (bflg)
                                {
                                    ind = TempFolder.IndexOf('/', ind + 1);
                                }
                                else
                                {
                                    ind = TempFolder.IndexOf('/', ConstantsDll.ZEDL);
                                }
                                bflg = false;
                                bool isFolderExist = false;
                                if (ind != -1)
                                {
                                    // tempd is everything before the slash found; after a miss it
                                    // spans two or more segments.
                                    string tempd = TempFolder.Substring(ConstantsDll.ZEDL, ind);

                                    // Any lookup error is treated as an expired token: the client
                                    // is refreshed and the lookup repeated once. A second error
                                    // leaves the walk, is logged by the outer catch, and keeps
                                    // whatever curRootUri was reached.
                                    try
                                    {
                                        isFolderExist = sourceClient.FolderExists(curRootUri, tempd, out jfiTemp);
                                    }
                                    catch (Exception ee)
                                    {
                                        string strErrorC = string.Format(ConstantsDll.ERROR_FORMAT, ee);
                                        LogDll.WriteErrorLog(" " + strErrorC + " in VC.3.014");
                                        RefreshOffice365SourceToken(ref sourceClient, "");
                                        isFolderExist = sourceClient.FolderExists(curRootUri, tempd, out jfiTemp);
                                    }


                                    if (isFolderExist)
                                    {
                                        curRootUri = jfiTemp.Uri;
                                    }
                                    else
                                    {
                                        bflg = true;
                                    }

                                    // Only a found segment is cut off the front, together with its
                                    // slash; after a miss the text stays so that the next search
                                    // can join it with the following segment.
                                    if (!bflg)
                                    {
                                        TempFolder = TempFolder.Remove(ConstantsDll.ZEDL, ind + 1);
                                    }

                                }
                                else
                                {
                                    try
                                    {
                                        isFolderExist = sourceClient.FolderExists(curRootUri, TempFolder, out jfiTemp);
                                    }
                                    catch (Exception ee)
                                    {
                                        string strErrorC = string.Format(ConstantsDll.ERROR_FORMAT, ee);
                                        LogDll.WriteErrorLog(" " + strErrorC + " in VC.3.015");
                                        RefreshOffice365SourceToken(ref sourceClient, "");
                                        isFolderExist = sourceClient.FolderExists(curRootUri, TempFolder, out jfiTemp);
                                    }

                                    // Only a found last segment moves curRootUri. When the walk
                                    // ends without a match, items are listed from the deepest
                                    // parent that was found.
                                    if (isFolderExist)
                                    {
                                        curRootUri = jfiTemp.Uri;
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            string strErrorC = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + strErrorC + " in VC.3.016");
                        }
                        // Reads the first page of the resolved folder; every branch below
                        // continues through mbPI.NextPage from here.
                        try
                        {
                            mbPI = sourceClient.ListMessagesByPage(curRootUri, iPageOffset);
                            messageInfoCollection = mbPI.Items;
                        }
                        catch (Exception ex)
                        {
                            string strErrorC = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + strErrorC + " in VC.3.017");
                            // On failure with the FO source the token is refreshed when the client
                            // is null or the error text contains 401. The page is then requested
                            // again by the folder path str1.
                            if (selectedSource == ConstantsDll.FO)
                            {
                                if (sourceClient == null)
                                {
                                    RefreshOffice365SourceToken(ref sourceClient, "");
                                }
                                if (ex.Message.IndexOf("401") != -1)
                                {
                                    RefreshOffice365SourceToken(ref sourceClient, "");
                                }

                            }
                            try
                            {
                                if (mbPI != null && mbPI.TotalCount < iPageOffset)
                                {
                                    iPageOffset = mbPI.TotalCount;
                                }
                                else if (mbPI != null)
                                {
                                    iPageOffset = 1;
                                }
                                mbPI = sourceClient.ListMessagesByPage(str1, iPageOffset);
                                messageInfoCollection = mbPI.Items;
                            }
                            catch (Exception excep)
                            {
                                // When the second request also fails, the folder counts as skipped
                                // and displayed, exporter.InsertFolderSlots records it as for an empty folder,
                                // iForIndex advances, and the loop moves to the next folder.
                                string strErrorD = string.Format(ConstantsDll.ERROR_FORMAT, excep);
                                LogDll.WriteErrorLog(" " + strErrorD + " in VC.3.018");
                                Constants.exporter.InsertFolderSlots(iForIndex, iExportType);
                                iTotFoldersSkippedCount = iTotFoldersSkippedCount + 1;
                                iFileCountForDispaly = iFileCountForDispaly + 1;
                                iForIndex = iForIndex + 1;
                                continue;
                            }
                        }



                        // Decides the folder type from its first page. The flags are reset first
                        // because they are reused across folders. An empty page makes the indexer
                        // throw, the empty catches swallow it, and the folder is treated as mail.
                        bIsCalendarFolder = false;
                        bIsContactFolder = false;
                        bIsTaskFolder = false;
                        try
                        {
                            try
                            {
                                // Contacts match when the first item's UniqueUri is in
                                // uriContactsList, or when any item on the first page is a
                                // Contact.
                                if (Array.IndexOf(uriContactsList, messageInfoCollection[ConstantsDll.ZEDL].UniqueUri) > -1)
                                {
                                    bIsContactFolder = true;
                                }
                            }
                            catch { }

                            if (!bIsContactFolder)
                            {
                                foreach (Aspose.Email.Clients.Exchange.ExchangeMessageInfo extInfo in messageInfoCollection)
                                {
                                    if (extInfo.MessageInfoType == Aspose.Email.Clients.Exchange.MessageInfoType.Contact)
                                    {
                                        bIsContactFolder = true;
                                        break;
                                    }
                                }
                            }
                        }
                        catch { }


                        try
                        {
                            try
                            {
                                // Calendar matches when the first item's UniqueUri is in
                                // uriCalendarList or the first item is an Appointment; later items
                                // are not looked at.
                                if (Array.IndexOf(uriCalendarList, messageInfoCollection[ConstantsDll.ZEDL].UniqueUri) > -1)
                                {
                                    bIsCalendarFolder = true;
                                }
                            }
                            catch { }
                            if (!bIsCalendarFolder)
                            {
                                if (messageInfoCollection[ConstantsDll.ZEDL].MessageInfoType == Aspose.Email.Clients.Exchange.MessageInfoType.Appointment)
                                {
                                    bIsCalendarFolder = true;
                                }
                            }
                        }
                        catch { }


                        try
                        {
                            try
                            {
                                // Tasks use the same first-item test against uriTaskList and the
                                // Task info type.
                                if (Array.IndexOf(uriTaskList, messageInfoCollection[ConstantsDll.ZEDL].UniqueUri) > -1)
                                {
                                    bIsTaskFolder = true;
                                }
                            }
                            catch { }
                            if (!bIsTaskFolder)
                            {
                                if (messageInfoCollection[ConstantsDll.ZEDL].MessageInfoType == Aspose.Email.Clients.Exchange.MessageInfoType.Task)
                                {
                                    bIsTaskFolder = true;
                                }
                            }
                        }
                        catch { }



                        // iResult will hold the destination contact or calendar folder returned by
                        // the find and create helpers. isSubFolderExists tells CreateSingleContact
                        // whether the destination is the top-level Contacts folder itself.
                        string iResult = "";
                        bool isSubFolderExists = false;


                        // Destination setup runs only for export types 17 and 23. Other types keep
                        // path as the source folder path and write files under DFP + SLASH + path
                        // later.
                        if (iExportType == 17 || iExportType == 23)
                        {
                            if (bIsContactFolder || bIsCalendarFolder || bIsTaskFolder)
                            {
                                // Calendar and contact folders keep their source path without a
                                // leading 'Calendar/' or 'Contacts/', both nine characters long,
                                // so 'Calendar/Work' becomes 'Work'.
                                if (bIsCalendarFolder)
                                {
                                    path = str1;
                                    if (path.IndexOf("Calendar/", 0) != -1)
                                    {
                                        path = path.Remove(0, 9);
                                    }
                                }
                                if (bIsContactFolder)
                                {
                                    path = str1;
                                    if (path.IndexOf("Contacts/", 0) != -1)
                                    {
                                        path = path.Remove(0, 9);
                                    }
                                }
                                if (bIsTaskFolder)
                                {
                                    path = str1;
                                    if (path.IndexOf("Tasks/", 0) != -1)
                                    {
                                        path = path.Remove(0, 6);
                                    }
                                }

                            }
                            else
                            {
                                // With bDF set the destination keeps the source path, prefixed
                                // with ConstantsDll.NINEEIGHT for archive folders. Otherwise it
                                // goes under the dated root: DFP, then the impersonated address on
                                // admin runs, then ConstantsDll.TENTWOSIX for archive folders,
                                // then the source path.
                                if (bDF)
                                {
                                    if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                    {
                                        path = ConstantsDll.NINEEIGHT + str1;
                                    }
                                    else
                                    {
                                        path = str1;
                                    }
                                }
                                else
                                {
                                    // Example for an admin run with normal folder 'Inbox/Sub' and
                                    // mailbox address A: path becomes DFP + '/' + A + '/' +
                                    // 'Inbox/Sub', and DFP itself becomes DFP + '/' + A. This is
                                    // why DFP is restored from dFP3 at the next folder.
                                    path = DFP;
                                    if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                                    {
                                        if (iThreadFlag == 1)
                                        {
                                            if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                            {
                                                path = path + Constants.exporter.MailBeeDelimeterDest + Constants.exporter.inputListAEmail[iForIndex] + Constants.exporter.MailBeeDelimeterDest + ConstantsDll.TENTWOSIX + Constants.exporter.MailBeeDelimeterDest + str1;
                                            }
                                            else
                                            {
                                                path = path + Constants.exporter.MailBeeDelimeterDest + Constants.exporter.inputListAEmail[iForIndex] + Constants.exporter.MailBeeDelimeterDest + str1;
                                            }
                                            DFP = DFP + Constants.exporter.MailBeeDelimeterDest + Constants.exporter.inputListAEmail[iForIndex];
                                        }
                                        else
                                        {
                                            // These branches join with ConstantsDll.SLASH and run
                                            // only when iThreadFlag is not 1.
                                            if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                            {
                                                path = path + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + "/" + ConstantsDll.NINEEIGHT + str1;
                                            }
                                            else
                                            {
                                                path = path + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + str1;
                                            }

                                            DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                                        }
                                    }
                                    else
                                    {
                                        if (iThreadFlag == 1)
                                        {
                                            if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                            {
                                                path = path + Constants.exporter.MailBeeDelimeterDest + ConstantsDll.TENTWOSIX + Constants.exporter.MailBeeDelimeterDest + str1;
                                            }
                                            else
                                            {
                                                path = path + Constants.exporter.MailBeeDelimeterDest + str1;
                                            }
                                        }
                                        else
                                        {
                                            if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                            {
                                                path = path + "/" + ConstantsDll.NINEEIGHT + str1;
                                            }
                                            else
                                            {
                                                path = path + ConstantsDll.SLASH + str1;
                                            }
                                        }
                                    }
                                }
                            }

                            try
                            {
                                if (iExportType == 17 || iExportType == 23)
                                {
                                    try
                                    {
                                        // Contact destination: the plain 'Contacts' path maps to
                                        // the top-level folder and sets isSubFolderExists. Any
                                        // other path is looked up with FindContactFolder and
                                        // created with CreateContactFolder when the returned id is
                                        // empty.
                                        if (bIsContactFolder)
                                        {
                                            isSubFolderExists = false;
                                            if (path == "Contacts")
                                            {
                                                isSubFolderExists = true;
                                            }
                                            else
                                            {
                                                iResult = "";
                                                // Task.Run followed by GetResult blocks this worker
                                                // until the async helper returns, so the folder id
                                                // is known before any contact is written.
                                                var task_x = System.Threading.Tasks.Task.Run(async () => await Constants.exporter.FindContactFolder(path));
                                                iResult = task_x.GetAwaiter().GetResult();
                                                if (iResult.Length <= 0)
                                                {
                                                    task_x = System.Threading.Tasks.Task.Run(async () => await Constants.exporter.CreateContactFolder(path));
                                                    iResult = task_x.GetAwaiter().GetResult();
                                                }
                                            }

                                        }
                                        else if (bIsCalendarFolder)
                                        {
                                            // Calendar destination: FindCalendarFolderAspose is
                                            // tried first and CreateCandendarFolderAspose is
                                            // called when it returns nothing. The id lands in
                                            // iResult for CreateCalendarItem.
                                            iResult = "";
                                            iResult = Constants.exporter.FindCalendarFolderAspose(path);
                                            if (iResult.Length <= 0)
                                            {
                                                var task_x = System.Threading.Tasks.Task.Run(async () => await Constants.exporter.CreateCandendarFolderAspose(path));
                                                iResult = task_x.GetAwaiter().GetResult();
                                            }
                                        }
                                        else
                                        {
                                            // Mail folders get their destination made through
                                            // CreateFolderOut, and its result replaces parentFol
                                            // as the parent for every message of this folder. Task
                                            // folders create nothing here.
                                            if (!bIsTaskFolder)
                                            {
                                                parentFol = Constants.exporter.CreateFolderOut(path);
                                                IMAPDestPath = DFP + ConstantsDll.SLASH + path;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + strError1 + " in VC.3.036");
                                    }
                                }
                                // IMAPDestPath ends as path on every route, overriding the value
                                // set just above. It names the subfolder used for fallback EML
                                // files.
                                IMAPDestPath = path;
                            }
                            catch (Exception ex)
                            {
                                string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                LogDll.WriteErrorLog(" " + strError1 + " in VC.3.038");
                            }
                        }



                        // Counted once per opened folder, whether or not any item is later
                        // converted.
                        iFileCountForDispaly = iFileCountForDispaly + 1;

                        iCurConvertedEMailsPerFolder = ConstantsDll.ZEDL;
                        // For the export types that keep one writer or file per folder, the
                        // current writer object or file name is inserted at iForIndex. Later steps
                        // that read these lists by index then find this folder's target.
                        if (iExportType == ConstantsDll.ZEDL)
                        {
                            Constants.exporter.inputListFinPSTFolderInfo.Insert(iForIndex, folderInfo_Write);
                        }

                        if (iExportType == 9)
                        {
                            Constants.exporter.inputListFinOLMFolderInfo.Insert(iForIndex, OLMDestPath);
                        }

                        if (iExportType == 4)
                        {
                            Constants.exporter.inputListFinMBOXFileInfo.Insert(iForIndex, mboxrdStorageWriter);
                        }
                        if (iExportType == 7)
                        {
                            // The CSV type keeps two entries per folder: the file name and the
                            // attachment directory, inserted at the same index.
                            Constants.exporter.inputListFinCSVFolderInfo.Insert(iForIndex, strCsvFileName);
                            Constants.exporter.inputListFinCSVAttFolderInfo.Insert(iForIndex, strCsvAttDir);
                        }
                        if (iExportType == 8)
                        {
                            Constants.exporter.inputListFinTBFileInfo.Insert(iForIndex, mboxrdStorageWriterTB);
                        }
                        // Every opened folder gets fresh counter entries and the starting
                        // ConstantsDll.STATUS_IN_PROGRESS status at iForIndex. All later increments and the
                        // final status write use this same index.
                        Constants.exporter.DeletedAttPerFolderCountList.Insert(iForIndex, ConstantsDll.ZEDL);
                        Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, ConstantsDll.ZEDL);
                        Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, ConstantsDll.ZEDL);
                        Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.STATUS_IN_PROGRESS);

                        try
                        {
                            // The status table is refreshed as soon as the new row exists, before
                            // any item is processed.
                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportStatus();
                            });
                        }
                        catch (Exception ex)
                        {
                            string sError = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + sError + " in VC.3.044");
                        }
                        // Per-folder loop state: num goes into the temporary item file names, and
                        // iFlag1 is read after the folder to choose its final status.
                        iTotalMessages = ConstantsDll.ZEDL;
                        num = ConstantsDll.ZEDL;
                        int i1 = ConstantsDll.ZEDL;
                        int i2 = ConstantsDll.ZEDL;
                        int calFileIndex = ConstantsDll.ZEDL;
                        iFlag1 = ConstantsDll.ZEDL;

                        // Page loop: each pass handles the current page with the branch for the
                        // folder type, then loads NextPage or breaks. Tasks are tested first, then
                        // calendar, then contacts, then mail, so a folder with several flags set
                        // takes the first match.
                        for (; ; )
                        {
                            if (bIsTaskFolder)
                            {
                                foreach (Aspose.Email.Clients.Exchange.ExchangeMessageInfo extInfo in messageInfoCollection)
                                {
                                    try
                                    {
                                        // Each task is fetched by its own URI; a null result or a
                                        // fetch error skips just that item without counting it as
                                        // failed.
                                        Aspose.Email.Mapi.MapiTask task = null;
                                        try
                                        {
                                            var uri = new[] { extInfo.UniqueUri };
                                            task = sourceClient.FetchMapiTasks(uri)[ConstantsDll.ZEDL];

                                            if (task == null)
                                            {
                                                continue;
                                            }
                                        }
                                        catch (Exception excepTask)
                                        {
                                            string cregTaskAB = string.Format(ConstantsDll.ERROR_FORMAT, excepTask);
                                            LogDll.WriteErrorLog(" " + cregTaskAB + " in VC.3.045");
                                            continue;
                                        }

                                        // The stop and limit checks come after the fetch, so an
                                        // item may already have been fetched when the loop ends.
                                        if (StopFlag)
                                        {
                                            break;
                                        }
                                        if (iExportType == 24 || iExportType == 25)
                                        {
                                            if (strProductType == ConstantsDll.TWOFIVE)
                                            {
                                                if (iTotAttDeletedCount >= 20)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                                {
                                                    break;
                                                }
                                            }
                                            catch { }
                                        }


                                        // icurIndex copies iForIndex so the counter updates below
                                        // target this folder's entry.
                                        int icurIndex = iForIndex;
                                        if (task != null)
                                        {
                                            // For types 17 and 23 a fetched task is counted as
                                            // converted. For other types it is saved as a MSG file
                                            // under DFP + SLASH + path, and the directory is created
                                            // when missing.
                                            if (iExportType == 17 || iExportType == 23)
                                            {
                                                try
                                                {
                                                    try
                                                    {
                                                        // The counter pattern used throughout: read the
                                                        // entry, write the entry plus one, raise the run
                                                        // total, then queue a status refresh on the main
                                                        // thread.
                                                        System.Collections.Generic.List<int> gcA = Constants.exporter.ConvertedEMailsPerFolderCountList;
                                                        i1 = icurIndex;
                                                        i2 = gcA[i1];
                                                        gcA[i1] = i2 + 1;
                                                        iTotConvertedEmailsCount = iTotConvertedEmailsCount + 1;

                                                        BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception excepTask)
                                                    {
                                                        string cregTask = string.Format(ConstantsDll.ERROR_FORMAT, excepTask);
                                                        LogDll.WriteErrorLog(" " + cregTask + " in VC.3.050");
                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    string strErrorC = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                    LogDll.WriteErrorLog(" " + strErrorC + " in VC.3.051");
                                                }
                                            }
                                            else
                                            {
                                                string strMsgPath = string.Empty;
                                                string path_to_create = DFP + ConstantsDll.SLASH + path;
                                                try
                                                {
                                                    if (!Directory.Exists(path_to_create))
                                                        Directory.CreateDirectory(path_to_create);
                                                }
                                                catch { }

                                                // The MSG file is named 'Tasks_' + num + DOT_MSG
                                                // inside the folder's directory.
                                                strMsgPath = path_to_create + ConstantsDll.SLASH + "Tasks_" + num + ConstantsDll.DOT_MSG;
                                                task.Save(strMsgPath, Aspose.Email.Mapi.TaskSaveFormat.Msg);
                                                num = num + 1;

                                                try
                                                {
                                                    System.Collections.Generic.List<int> gcA = Constants.exporter.ConvertedEMailsPerFolderCountList;
                                                    i2 = icurIndex;
                                                    i1 = gcA[i2];
                                                    gcA[i2] = i1 + 1;
                                                    iTotConvertedEmailsCount = iTotConvertedEmailsCount + 1;

                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });

                                                }
                                                catch (Exception excepTaskX)
                                                {
                                                    string cregTaskABCD = string.Format(ConstantsDll.ERROR_FORMAT, excepTaskX);
                                                    LogDll.WriteErrorLog(" " + cregTaskABCD + " in VC.3.052");
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception excepTaskS)
                                    {
                                        string cregTaskS = string.Format(ConstantsDll.ERROR_FORMAT, excepTaskS);
                                        LogDll.WriteErrorLog(" " + cregTaskS + " in VC.3.046");
                                        try
                                        {
                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotFailedEmailsCount = iTotFailedEmailsCount + 1;
                                        }
                                        catch { }
                                    }
                                }

                                // After each page the stop and limit checks run again before the
                                // next page is requested.
                                if (StopFlag)
                                {
                                    break;
                                }
                                if (iExportType == 24 || iExportType == 25)
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE)
                                    {
                                        if (iTotAttDeletedCount >= 20)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                        {
                                            break;
                                        }
                                    }
                                    catch { }
                                }


                                // Next page: on failure with the FO source, the token is refreshed
                                // and the saved offset retried when the page or client is null or
                                // the error has 401. Any other error moves NextPage.PageOffset
                                // forward by one before asking again; for example, a failure at
                                // offset 3 is retried at offset 4.
                                if (mbPI.NextPage != null)
                                {
                                    int pageOffset = mbPI.NextPage.PageOffset;
                                    try
                                    {
                                        mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                        messageInfoCollection = mbPI.Items;
                                    }
                                    catch (Exception e)
                                    {
                                        string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                        LogDll.WriteErrorLog(" " + strError1 + " in VC.3.053");
                                        if (selectedSource == ConstantsDll.FO)
                                        {
                                            if (mbPI == null)
                                            {
                                                RefreshOffice365SourceToken(ref sourceClient, "");
                                                mbPI.NextPage.PageOffset = pageOffset;
                                                mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                messageInfoCollection = mbPI.Items;
                                            }
                                            if (sourceClient == null)
                                            {
                                                RefreshOffice365SourceToken(ref sourceClient, "");
                                                mbPI.NextPage.PageOffset = pageOffset;
                                                mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                messageInfoCollection = mbPI.Items;
                                            }

                                            if (e.Message.IndexOf("401") != -1)
                                            {
                                                RefreshOffice365SourceToken(ref sourceClient, "");
                                                mbPI.NextPage.PageOffset = pageOffset;
                                                mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                messageInfoCollection = mbPI.Items;

                                            }
                                            else
                                            {
                                                mbPI.NextPage.PageOffset = mbPI.NextPage.PageOffset + 1;
                                                mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                messageInfoCollection = mbPI.Items;
                                            }

                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // No NextPage means the folder is finished and the page loop
                                    // ends.
                                    break;
                                }


                                // continue returns to the page loop with the newly loaded page.
                                continue;
                            }
                            else if (bIsCalendarFolder)
                            {
                                // Calendar pages run inside one try; a failure while handling the
                                // page is logged and the page loop continues.
                                try
                                {
                                    // flgflag numbers the merged ICS files of the local export.
                                    // dataList gathers every merged file written during this page
                                    // so the closing ConstantsDll.TENTHIRTEEN text can be appended
                                    // to each.
                                    int flgflag = calFileIndex;
                                    var dataList = new List<string>();
                                    foreach (Aspose.Email.Clients.Exchange.ExchangeMessageInfo extInfo in messageInfoCollection)
                                    {
                                        try
                                        {
                                            Aspose.Email.Calendar.Appointment appointment = null;
                                            try
                                            {
                                                // Appointments are fetched one at a time; a null
                                                // result or error skips that item without counting
                                                // it as failed.
                                                appointment = sourceClient.FetchAppointment(extInfo.UniqueUri);

                                                if (appointment == null)
                                                {
                                                    continue;
                                                }
                                            }
                                            catch (Exception excep1)
                                            {
                                                string cregCal = string.Format(ConstantsDll.ERROR_FORMAT, excep1);
                                                LogDll.WriteErrorLog(" " + cregCal + " in VC.3.054");
                                                continue;
                                            }

                                            if (StopFlag)
                                            {
                                                break;
                                            }

                                            if (iExportType == 24 || iExportType == 25)
                                            {
                                                if (strProductType == ConstantsDll.TWOFIVE)
                                                {
                                                    if (iTotAttDeletedCount >= 20)
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                                    {
                                                        break;
                                                    }
                                                }
                                                catch { }
                                            }

                                            int icurIndex = iForIndex;
                                            // The appointment goes through a MailMessage alternate
                                            // view into a unicode MapiMessage and then into
                                            // MapiCalendar. cmi is the form used by
                                            // CreateCalendarItem, the CSV writer and the ICS save.
                                            Aspose.Email.MailMessage msg = new Aspose.Email.MailMessage();
                                            msg.AddAlternateView(appointment.RequestApointment());

                                            Aspose.Email.Mapi.MapiMessage mm;
                                            Aspose.Email.Mapi.MapiCalendar cmi;
                                            try
                                            {
                                                // UTF-8 body and subject encoding is set before the
                                                // conversion so non-ASCII text carries over; a
                                                // failure here is only logged.
                                                msg.BodyEncoding = System.Text.Encoding.UTF8;
                                                msg.SubjectEncoding = System.Text.Encoding.UTF8;
                                            }
                                            catch (Exception e)
                                            {
                                                string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                LogDll.WriteErrorLog(" " + strError1 + " in VC.3.055");

                                            }

                                            mm = Aspose.Email.Mapi.MapiMessage.FromMailMessage(msg, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
                                            cmi = (Aspose.Email.Mapi.MapiCalendar)mm.ToMapiMessageItem();
                                            try
                                            {
                                                // cmi is also saved as MSG into memory and reloaded
                                                // into mm. A failure there is only logged and the
                                                // earlier mm is kept.
                                                System.IO.MemoryStream msStream = new System.IO.MemoryStream();
                                                cmi.Save(msStream, Aspose.Email.Calendar.AppointmentSaveFormat.Msg);
                                                msStream.Position = 0;
                                                mm = Aspose.Email.Mapi.MapiMessage.Load(msStream);
                                            }
                                            catch (Exception e)
                                            {
                                                string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                LogDll.WriteErrorLog(" " + strError1 + " in VC.3.056");

                                            }

                                            if (cmi != null)
                                            {
                                                // Types 16, 17, 22, 23 and 26 write the item into
                                                // the destination mailbox with
                                                // clientTar.CreateCalendarItem in the iResult
                                                // folder, then continue to the next item.
                                                if (iExportType == 16 || iExportType == 17 || iExportType == 22 || iExportType == 23 || iExportType == 26)
                                                {
                                                    Aspose.Email.MailMessage oMessage = null;
                                                    try
                                                    {
                                                        // The TNEF conversion to oMessage is the step whose
                                                        // exception sends the item to the fallback path
                                                        // below.
                                                        oMessage = mm.ToMailMessage(new Aspose.Email.Mapi.MailConversionOptions { ConvertAsTnef = true });
                                                        string itemId;
                                                        try
                                                        {
                                                            oMessage.BodyEncoding = System.Text.Encoding.UTF8;
                                                            oMessage.SubjectEncoding = System.Text.Encoding.UTF8;
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                            LogDll.WriteErrorLog(" " + strError1 + " in VC.3.061");

                                                        }
                                                        itemId = string.Empty;
                                                        try
                                                        {
                                                            // SkipFile turns into StopFlag here, so the current
                                                            // item still goes through and the loops stop at
                                                            // their next check.
                                                            if (SkipFile)
                                                            {
                                                                StopFlag = true;
                                                            }

                                                            // An error from CreateCalendarItem is caught and
                                                            // logged here and does not reach the fallback catch.
                                                            ConstantsDll.clientTar.CreateCalendarItem(iResult, cmi);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                            LogDll.WriteErrorLog(" " + strError1 + " in VC.3.062");
                                                            Constants.exporter.FailedEMailsPerFolderCountList[icurIndex] = Constants.exporter.FailedEMailsPerFolderCountList[icurIndex] + 1;
                                                            iTotFailedEmailsCount = iTotFailedEmailsCount + 1;
                                                            continue;
                                                        }
                                                        try
                                                        {
                                                            System.Collections.Generic.List<int> gcA = Constants.exporter.ConvertedEMailsPerFolderCountList;
                                                            i1 = icurIndex;
                                                            i2 = gcA[i1];
                                                            gcA[i1] = i2 + 1;
                                                            iTotConvertedEmailsCount = iTotConvertedEmailsCount + 1;
                                                            BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                            LogDll.WriteErrorLog(" " + strError1 + " in VC.3.063");

                                                        }
                                                        try
                                                        {
                                                            Client.SetReadFlag(itemId, true);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                            LogDll.WriteErrorLog(" " + strError1 + " in VC.3.064");

                                                        }

                                                        continue;
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                        LogDll.WriteErrorLog(" " + strError1 + " in VC.3.065");
                                                        if (iExportType == 16)
                                                        {
                                                            if (strError1.IndexOf("401") != -1)
                                                            {
                                                                RefreshOfficeToken(16, strOffice365URINameTarget, ref jfi, path, "", "", false, false);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            System.Threading.Thread.Sleep(5000);
                                                        }
                                                        // strToaddr is the placeholder address used wherever
                                                        // an organizer or attendee is required and the
                                                        // source item has none.
                                                        string strToaddr = "ne@ne.com";
                                                        try
                                                        {
                                                            Aspose.Email.Calendar.Appointment appCopy = appointment;
                                                            if (appCopy.Organizer == null)
                                                            {
                                                                if (appCopy.Attendees.Count > ConstantsDll.ZEDL)
                                                                {
                                                                    appCopy.Organizer = (MailAddress)appCopy.Attendees;
                                                                }
                                                                else
                                                                {
                                                                    appCopy.Organizer = new MailAddress(strToaddr);

                                                                }
                                                            }

                                                            // An appointment with no attendees gets a new
                                                            // collection holding only the placeholder address
                                                            // before it is created.
                                                            if (appCopy.Attendees.Count == ConstantsDll.ZEDL)
                                                            {
                                                                appCopy.Attendees = new MailAddressCollection();
                                                                appCopy.Attendees.Add(strToaddr);
                                                            }
                                                            Client.CreateAppointment(appCopy);
                                                            try
                                                            {
                                                                System.Collections.Generic.List<int> gcA = Constants.exporter.ConvertedEMailsPerFolderCountList;
                                                                i2 = icurIndex;
                                                                i1 = gcA[i2];
                                                                gcA[i2] = i1 + 1;
                                                                iTotConvertedEmailsCount = iTotConvertedEmailsCount + 1;
                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception exc)
                                                            {
                                                                string str2 = string.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                                LogDll.WriteErrorLog(" " + strError1 + " in VC.3.066");

                                                            }
                                                        }
                                                        catch
                                                        {
                                                            try
                                                            {
                                                                // Recipients and attendees are copied one by one; an
                                                                // address that cannot be parsed is skipped, and if
                                                                // none remain the placeholder is added.
                                                                MailAddressCollection listAdd = new MailAddressCollection();
                                                                Aspose.Email.Mapi.MapiRecipientCollection recip = cmi.Recipients;
                                                                try
                                                                {
                                                                    foreach (Aspose.Email.Mapi.MapiRecipient x in recip)
                                                                    {
                                                                        try
                                                                        {
                                                                            listAdd.Add(new MailAddress(x.EmailAddress));
                                                                        }
                                                                        catch { }
                                                                    }
                                                                }
                                                                catch { }


                                                                MailAddressCollection listAttendees = new MailAddressCollection();

                                                                var listAttendees1 = cmi.Attendees.AppointmentRecipients;
                                                                try
                                                                {
                                                                    foreach (Aspose.Email.Mapi.MapiRecipient x in listAttendees1)
                                                                    {
                                                                        try
                                                                        {
                                                                            listAttendees.Add(new MailAddress(x.EmailAddress));
                                                                        }
                                                                        catch { }
                                                                    }
                                                                }
                                                                catch { }
                                                                if (listAdd.Count == ConstantsDll.ZEDL)
                                                                {
                                                                    listAdd.Add(strToaddr);
                                                                }
                                                                if (listAttendees.Count == ConstantsDll.ZEDL)
                                                                {
                                                                    listAttendees.Add(strToaddr);
                                                                }



                                                                string loc = string.Empty;
                                                                if (cmi.Location == null)
                                                                {
                                                                    loc = " ";
                                                                }
                                                                else
                                                                {
                                                                    loc = cmi.Location;
                                                                }
                                                                Aspose.Email.Calendar.Appointment newApp = new Aspose.Email.Calendar.Appointment(loc, cmi.StartDate, cmi.EndDate, (MailAddress)listAttendees, listAttendees);
                                                                // Subject and body come from cmi; an empty plain
                                                                // body, once trimmed, falls back to the HTML body.
                                                                newApp.Summary = cmi.Subject;
                                                                newApp.Description = cmi.Body;
                                                                if (newApp.Description.Trim() == String.Empty)
                                                                {
                                                                    newApp.Description = cmi.BodyHtml;
                                                                }
                                                                try
                                                                {
                                                                    // Recurrence is copied by saving cmi as ICS to a
                                                                    // temporary file, loading it back as an Appointment
                                                                    // and taking its Recurrence. Any failure leaves
                                                                    // newApp without recurrence. The temporary file is
                                                                    // removed before the save and after the load.
                                                                    if (cmi.Recurrence.RecurrencePattern != null)
                                                                    {
                                                                        try
                                                                        {
                                                                            string path1 = Path.GetTempPath();
                                                                            path1 = path1 + ConstantsDll.TEN0ONE + ConstantsDll.TEN0TWO;
                                                                            if (File.Exists(path1))
                                                                                File.Delete(path1);
                                                                            cmi.Save(path1, Aspose.Email.Calendar.AppointmentSaveFormat.Ics);

                                                                            if (File.Exists(path1))
                                                                            {
                                                                                Aspose.Email.Calendar.Appointment appx = Aspose.Email.Calendar.Appointment.Load(path1);
                                                                                if (appx != null)
                                                                                {
                                                                                    newApp.Recurrence = appx.Recurrence;
                                                                                }
                                                                                File.Delete(path1);
                                                                            }
                                                                        }
                                                                        catch { }
                                                                    }
                                                                }
                                                                catch { }


                                                                // The rebuilt item counts as converted only after
                                                                // Client.CreateAppointment returns; an exception
                                                                // goes to the catch below and the item is not
                                                                // counted.
                                                                Client.CreateAppointment(newApp);
                                                                try
                                                                {
                                                                    System.Collections.Generic.List<int> gcA = Constants.exporter.ConvertedEMailsPerFolderCountList;
                                                                    i1 = icurIndex;
                                                                    i2 = gcA[i1];
                                                                    gcA[i1] = i2 + 1;
                                                                    iTotConvertedEmailsCount = iTotConvertedEmailsCount + 1;
                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception exc)
                                                                {
                                                                    string str2 = string.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                                    LogDll.WriteErrorLog(" " + strError1 + " in VC.3.067");

                                                                }
                                                            }
                                                            catch (Exception exc)
                                                            {
                                                                string str2 = string.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                                LogDll.WriteErrorLog(" " + str2 + " in VC.3.068");
                                                            }
                                                        }
                                                    }
                                                    continue;
                                                }

                                                else if (iExportType == 7)
                                                {
                                                    try
                                                    {
                                                        if (!File.Exists(strCsvFileName))
                                                        {

                                                            string dataA = Constants.exporter.strContentsCalDll;
                                                            File.WriteAllText(strCsvFileName, dataA);
                                                        }


                                                        if (cmi != null)
                                                        {
                                                            string strTemp = string.Empty;

                                                            strTemp = Constants.exporter.GetCalendarCSVString(cmi);
                                                            try
                                                            {
                                                                // Each row is preceded by ConstantsDll.CRLF and
                                                                // written to this folder's file from
                                                                // inputListFinCSVFolderInfo. A write failure counts
                                                                // the item as failed instead of converted.
                                                                File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[icurIndex], ConstantsDll.CRLF);
                                                                File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[icurIndex], strTemp);
                                                                try
                                                                {
                                                                    System.Collections.Generic.List<int> gcA = Constants.exporter.ConvertedEMailsPerFolderCountList;
                                                                    i2 = icurIndex;
                                                                    i1 = gcA[i2];
                                                                    gcA[i2] = i1 + 1;
                                                                    iTotConvertedEmailsCount = iTotConvertedEmailsCount + 1;
                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception excep)
                                                                {
                                                                    string errro = string.Format(ConstantsDll.ERROR_FORMAT, excep);
                                                                    LogDll.WriteErrorLog(" " + errro + " in VC.3.069");
                                                                }
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                                LogDll.WriteErrorLog(" " + strError1 + " in VC.3.070");
                                                                try
                                                                {
                                                                    System.Collections.Generic.List<int> gcA = Constants.exporter.FailedEMailsPerFolderCountList;
                                                                    i1 = icurIndex;
                                                                    i2 = gcA[i1];
                                                                    gcA[i1] = i2 + 1;
                                                                    iTotFailedEmailsCount = iTotFailedEmailsCount + 1;
                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception excep)
                                                                {
                                                                    string errro = string.Format(ConstantsDll.ERROR_FORMAT, excep);
                                                                    LogDll.WriteErrorLog(" " + errro + " in VC.3.071");
                                                                }
                                                            }
                                                        }
                                                        continue;
                                                    }
                                                    catch
                                                    {
                                                        continue;
                                                    }
                                                }
                                                else
                                                {
                                                    // Other types save each item as a temporary ICS file
                                                    // and append its text to a merged ICS file in DFP +
                                                    // SLASH + path.
                                                    string strMsgContent = string.Empty;
                                                    {
                                                        string strMsgPath = string.Empty;
                                                        {
                                                            string path_to_create = DFP + ConstantsDll.SLASH + path;

                                                            try
                                                            {
                                                                // The folder directory is created on first use; an
                                                                // error here is ignored and shows up later as a
                                                                // failed save.
                                                                if (!Directory.Exists(path_to_create))
                                                                    Directory.CreateDirectory(path_to_create);
                                                            }
                                                            catch { }
                                                            try
                                                            {
                                                                strMsgPath = path_to_create + ConstantsDll.SLASH + ConstantsDll.TEN0THREE + num + ConstantsDll.TEN0TWO;
                                                                String sFileName = "";
                                                                // Choosing the merged file: when flgflag equals
                                                                // ConstantsDll.ZEDL the base name TEN0FOUR + TEN0TWO
                                                                // is used. A higher flgflag adds UNDERSCORE + flgflag when
                                                                // the base file exists, and falls back to the base
                                                                // name, resetting flgflag, when it does not.
                                                                if (flgflag == ConstantsDll.ZEDL)
                                                                {
                                                                    sFileName = path_to_create + ConstantsDll.SLASH + ConstantsDll.TEN0FOUR + ConstantsDll.TEN0TWO;
                                                                }
                                                                else
                                                                {
                                                                    sFileName = path_to_create + ConstantsDll.SLASH + ConstantsDll.TEN0FOUR + ConstantsDll.TEN0TWO;
                                                                    if (File.Exists(sFileName))
                                                                    {
                                                                        sFileName = path_to_create + ConstantsDll.SLASH + ConstantsDll.TEN0FOUR + ConstantsDll.UNDERSCORE + flgflag + ConstantsDll.TEN0TWO;
                                                                    }
                                                                    else
                                                                    {
                                                                        flgflag = ConstantsDll.ZEDL;
                                                                    }

                                                                }

                                                                // Roll-over: once the chosen file reaches
                                                                // ConstantsDll.TEN0SEVEN bytes, flgflag goes up so
                                                                // the next item starts a new numbered file. For
                                                                // example, a base file at the limit makes flgflag 1,
                                                                // this item still goes into the base file, and the
                                                                // next item writes to the name ending UNDERSCORE + 1.
                                                                if (File.Exists(sFileName))
                                                                {
                                                                    try
                                                                    {
                                                                        long jk = new FileInfo(sFileName).Length;
                                                                        int jk1 = ConstantsDll.TEN0SEVEN;
                                                                        if (jk >= jk1)
                                                                        {
                                                                            flgflag++;
                                                                        }
                                                                    }
                                                                    catch { }
                                                                }
                                                                // Each merged file is listed once in dataList,
                                                                // however many items it receives in this page.
                                                                if (!dataList.Contains(sFileName))
                                                                {
                                                                    dataList.Add(sFileName);
                                                                }

                                                                if (cmi != null)
                                                                {
                                                                    cmi.Save(strMsgPath, Aspose.Email.Calendar.AppointmentSaveFormat.Ics);
                                                                    try
                                                                    {
                                                                        // The item's ICS text is read back as UTF-8 so it
                                                                        // can be trimmed before it is merged.
                                                                        byte[] readBytasync = File.ReadAllBytes(strMsgPath);


                                                                        strMsgContent = System.Text.Encoding.UTF8.GetString(readBytasync);

                                                                        // A new merged file gets the item's text without
                                                                        // ConstantsDll.TEN0SIX. Appending to an existing
                                                                        // file also strips six more ConstantsDll strings
                                                                        // first, so later items are added with those parts
                                                                        // removed.
                                                                        if (!File.Exists(sFileName))
                                                                        {
                                                                            strMsgContent = strMsgContent.Replace(ConstantsDll.TEN0SIX, "");
                                                                            File.AppendAllText(sFileName, strMsgContent);
                                                                        }
                                                                        else
                                                                        {
                                                                            strMsgContent = strMsgContent.Replace(ConstantsDll.TEN0FIVE, "");
                                                                            strMsgContent = strMsgContent.Replace(ConstantsDll.HUNDREDTEN, "");
                                                                            strMsgContent = strMsgContent.Replace(ConstantsDll.TENELEVEN, "");
                                                                            strMsgContent = strMsgContent.Replace(ConstantsDll.TENTWELVE, "");
                                                                            strMsgContent = strMsgContent.Replace(ConstantsDll.TEN0EIGHT, "");
                                                                            strMsgContent = strMsgContent.Replace(ConstantsDll.TEN0NINE, "");

                                                                            strMsgContent = strMsgContent.Replace(ConstantsDll.TEN0SIX, "");
                                                                            File.AppendAllText(sFileName, strMsgContent);

                                                                        }


                                                                        try
                                                                        {
                                                                            System.Collections.Generic.List<int> gcA = Constants.exporter.ConvertedEMailsPerFolderCountList;
                                                                            i2 = icurIndex;
                                                                            i1 = gcA[i2];
                                                                            gcA[i2] = i1 + 1;
                                                                            iTotConvertedEmailsCount = iTotConvertedEmailsCount + 1;
                                                                            BeginInvokeOnMainThread(() =>
                                                                            {
                                                                                UpdateExportStatus();
                                                                            });
                                                                        }
                                                                        catch (Exception excep)
                                                                        {
                                                                            string errro = string.Format(ConstantsDll.ERROR_FORMAT, excep);
                                                                            LogDll.WriteErrorLog(" " + errro + " in VC.3.072");
                                                                        }
                                                                        // The temporary ICS file is deleted only after its
                                                                        // text has been merged and counted.
                                                                        File.Delete(strMsgPath);
                                                                    }
                                                                    catch (Exception e)
                                                                    {
                                                                        string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                                        LogDll.WriteErrorLog(" " + strError1 + " in VC.3.073");

                                                                    }


                                                                }
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                                LogDll.WriteErrorLog(" " + strError1 + " in VC.3.074");

                                                            }
                                                        }

                                                    }
                                                }
                                            }


                                        }
                                        catch (Exception ex)
                                        {
                                            // An item error on type 16 whose text has 401
                                            // refreshes the target token; the item itself is not
                                            // counted as converted or failed.
                                            if (iExportType == 16)
                                            {
                                                try
                                                {
                                                    if (ex.Message.IndexOf("The request failed with HTTP status 401") != -1 || ex.Message.IndexOf("401") != -1)
                                                    {
                                                        RefreshOfficeToken(16, strOffice365URINameTarget, ref jfi, path, "", "", false, false);
                                                    }
                                                }
                                                catch { }


                                            }
                                        }

                                    }

                                    if (StopFlag)
                                    {
                                        break;
                                    }
                                    if (iExportType == 24 || iExportType == 25)
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE)
                                        {
                                            if (iTotAttDeletedCount >= 20)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                            {
                                                break;
                                            }
                                        }
                                        catch { }
                                    }


                                    // Same next-page retry rule as the task branch.
                                    if (mbPI.NextPage != null)
                                    {
                                        int pageOffset = mbPI.NextPage.PageOffset;
                                        try
                                        {
                                            mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                            messageInfoCollection = mbPI.Items;
                                        }
                                        catch (Exception e)
                                        {
                                            string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                            LogDll.WriteErrorLog(" " + strError1 + " in VC.3.075");
                                            if (selectedSource == ConstantsDll.FO)
                                            {
                                                if (mbPI == null)
                                                {
                                                    RefreshOffice365SourceToken(ref sourceClient, "");
                                                    mbPI.NextPage.PageOffset = pageOffset;
                                                    mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                    messageInfoCollection = mbPI.Items;
                                                }
                                                if (sourceClient == null)
                                                {
                                                    RefreshOffice365SourceToken(ref sourceClient, "");
                                                    mbPI.NextPage.PageOffset = pageOffset;
                                                    mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                    messageInfoCollection = mbPI.Items;
                                                }

                                                if (e.Message.IndexOf("401") != -1)
                                                {
                                                    RefreshOffice365SourceToken(ref sourceClient, "");
                                                    mbPI.NextPage.PageOffset = pageOffset;
                                                    mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                    messageInfoCollection = mbPI.Items;

                                                }
                                                else
                                                {
                                                    mbPI.NextPage.PageOffset = mbPI.NextPage.PageOffset + 1;
                                                    mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                    messageInfoCollection = mbPI.Items;
                                                }

                                            }
                                        }
                                    }
                                    else
                                    {
                                        // On the last page the closing ConstantsDll.TENTHIRTEEN
                                        // text is appended to every merged file used in this page
                                        // before the page loop ends.
                                        if (dataList.Count > ConstantsDll.ZEDL)
                                        {
                                            for (int iche = ConstantsDll.ZEDL; iche < dataList.Count; iche++)
                                            {
                                                try
                                                {
                                                    File.AppendAllText(dataList[iche], ConstantsDll.TENTHIRTEEN);
                                                }
                                                catch { }
                                            }
                                        }
                                        break;
                                    }

                                    // The closing text is also appended after every page that has
                                    // a successor, because dataList is rebuilt for each page.
                                    if (dataList.Count > 0)
                                    {
                                        calFileIndex = flgflag + 1;
                                        for (int iche = ConstantsDll.ZEDL; iche < dataList.Count; iche++)
                                        {
                                            try
                                            {
                                                File.AppendAllText(dataList[iche], ConstantsDll.TENTHIRTEEN);
                                            }
                                            catch { }
                                        }
                                    }

                                    continue;
                                }
                                catch (Exception e)
                                {

                                    string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                    LogDll.WriteErrorLog(" " + strError1 + " in VC.3.076");
                                    continue;

                                }
                            }
                            else if (bIsContactFolder)
                            {

                                foreach (Aspose.Email.Clients.Exchange.ExchangeMessageInfo extInfo in messageInfoCollection)
                                {


                                    // Contacts are fetched one by one as MapiContact; a null
                                    // result or error skips the item without counting it.
                                    Aspose.Email.Mapi.MapiContact contactinfo = null;
                                    try
                                    {
                                        contactinfo = (Aspose.Email.Mapi.MapiContact)sourceClient.GetContact(extInfo.UniqueUri);
                                        if (contactinfo == null)
                                        {
                                            continue;
                                        }
                                    }
                                    catch (Exception excep)
                                    {
                                        string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, excep);
                                        LogDll.WriteErrorLog(" " + strError1 + " in VC.3.077");
                                        continue;
                                    }



                                    if (StopFlag)
                                    {
                                        break;
                                    }

                                    // This limit check has no try around it; the entry at
                                    // iForIndex exists by now because it was inserted when the
                                    // folder opened.
                                    if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                    {
                                        break;
                                    }


                                    // CreateSingleContact writes to the iResult folder, or to the
                                    // top folder when isSubFolderExists is set. A non-null result
                                    // counts as converted, and a null one is not counted at all.
                                    if (Constants.exporter.CreateSingleContact(contactinfo, iResult, isSubFolderExists) != null)
                                    {
                                        try
                                        {
                                            System.Collections.Generic.List<int> gcA = Constants.exporter.ConvertedEMailsPerFolderCountList;
                                            int gcAns = iForIndex;
                                            int gcA_append = gcA[gcAns];
                                            gcA[gcAns] = gcA_append + 1;
                                            iTotConvertedEmailsCount = iTotConvertedEmailsCount + 1;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception excep)
                                        {
                                            string cregCont = string.Format(ConstantsDll.ERROR_FORMAT, excep);
                                            LogDll.WriteErrorLog(" " + cregCont + " in VC.3.109");
                                        }
                                    }
                                }



                                if (StopFlag)
                                {
                                    break;
                                }

                                if (iExportType == 24 || iExportType == 25)
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE)
                                    {
                                        if (iTotAttDeletedCount >= 20)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                        {
                                            break;
                                        }
                                    }
                                    catch { }
                                }


                                // Same next-page retry rule as the other branches, used for the
                                // contact pages.
                                if (mbPI.NextPage != null)
                                {
                                    int pageOffset = mbPI.NextPage.PageOffset;
                                    try
                                    {
                                        mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                        messageInfoCollection = mbPI.Items;
                                    }
                                    catch (Exception e)
                                    {
                                        string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                        LogDll.WriteErrorLog(" " + strError1 + " in VC.3.114");
                                        if (selectedSource == ConstantsDll.FO)
                                        {
                                            if (mbPI == null)
                                            {
                                                RefreshOffice365SourceToken(ref sourceClient, "");
                                                mbPI.NextPage.PageOffset = pageOffset;
                                                mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                messageInfoCollection = mbPI.Items;
                                            }
                                            if (sourceClient == null)
                                            {
                                                RefreshOffice365SourceToken(ref sourceClient, "");
                                                mbPI.NextPage.PageOffset = pageOffset;
                                                mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                messageInfoCollection = mbPI.Items;
                                            }

                                            if (e.Message.IndexOf("401") != -1)
                                            {
                                                RefreshOffice365SourceToken(ref sourceClient, "");
                                                mbPI.NextPage.PageOffset = pageOffset;
                                                mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                messageInfoCollection = mbPI.Items;

                                            }
                                            else
                                            {
                                                mbPI.NextPage.PageOffset = mbPI.NextPage.PageOffset + 1;
                                                mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                messageInfoCollection = mbPI.Items;
                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    break;
                                }


                                continue;
                            }
                            else
                            {
                                // i is the item number for the progress formula and FailedList; it
                                // is taken from iStatus, which advances once per item of the folder.
                                int i = iStatus;

                                foreach (Aspose.Email.Clients.Exchange.ExchangeMessageInfo extInfo in messageInfoCollection)
                                {
                                    i = iStatus;
                                    iStatus = iStatus + 1;

                                    string strTemp = string.Empty;
                                    string strnIC = string.Empty;

                                    try
                                    {
                                        // Stop and limit checks run before the fetch here, so no
                                        // message is fetched once the limit is reached.
                                        if (StopFlag)
                                        {
                                            break;
                                        }
                                        if (iExportType == 24 || iExportType == 25)
                                        {
                                            if (strProductType == ConstantsDll.TWOFIVE)
                                            {
                                                if (iTotAttDeletedCount >= 20)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                                {
                                                    break;
                                                }
                                            }
                                            catch { }
                                        }

                                        int icurIndex = iForIndex;
                                        Aspose.Email.MailMessage message = null;
                                        try
                                        {
                                            // A fetch error is logged with the folder name. When
                                            // the error text has 401, the source token is
                                            // refreshed and the fetch tried once more.
                                            message = sourceClient.FetchMessage(extInfo.UniqueUri);
                                        }
                                        catch (Exception e)
                                        {
                                            string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                            LogDll.WriteErrorLog(" " + strError1 + " in VC.3.115");
                                            LogDll.WriteErrorLog("Folder : " + str1);
                                            if (e.Message.IndexOf("The request failed with HTTP status 401") != -1 || e.Message.IndexOf("401") != -1)
                                            {
                                                RefreshOffice365SourceToken(ref sourceClient, "");
                                                try
                                                {
                                                    message = sourceClient.FetchMessage(extInfo.UniqueUri);
                                                }
                                                catch (Exception er)
                                                {
                                                    string strError1Z = string.Format(ConstantsDll.ERROR_FORMAT, er);
                                                    LogDll.WriteErrorLog(" " + strError1Z + " in VC.3.116");
                                                }
                                            }
                                        }

                                        // A message that still could not be fetched counts as
                                        // failed, its number goes into FailedList, and the loop
                                        // moves on.
                                        if (message == null)
                                        {
                                            iTotFailedEmailsCount = iTotFailedEmailsCount + 1;

                                            try
                                            {
                                                System.Collections.Generic.List<int> gcA = Constants.exporter.FailedEMailsPerFolderCountList;
                                                i1 = icurIndex;
                                                i2 = gcA[i1];
                                                gcA[i1] = i2 + 1;
                                                FailedList.Add(i);


                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception excep)
                                            {
                                                string aegh = string.Format(ConstantsDll.ERROR_FORMAT, excep);
                                                LogDll.WriteErrorLog(" " + aegh + " in VC.3.117");

                                            }
                                            continue;
                                        }
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                        // strnIC and strTemp keep the item number and a subject,
                                        // sender and date line for the error handler further down.
                                        try
                                        {
                                            strnIC = i.ToString();
                                            strTemp = message.Subject + ConstantsDll.UNDERSCORE + message.From + ConstantsDll.UNDERSCORE + message.Date.ToString();

                                        }
                                        catch (Exception ex)
                                        {
                                            string aegh = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + aegh + " in VC.3.118");

                                        }
                                        // Filtering applies only when T3C1 is set.
                                        // CheckMessageSave receives the date range, sender,
                                        // subject and size settings. If it throws, the message is
                                        // kept.
                                        bool bIsMailDateInRange = true;
                                        if (T3C1)
                                        {
                                            try
                                            {
                                                bIsMailDateInRange = Constants.exporter.CheckMessageSave(message, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType);
                                            }
                                            catch (Exception)
                                            {

                                            }
                                        }

                                        if (bIsMailDateInRange)
                                        {

                                            try
                                            {
                                                // The read state is taken from the listing, not from
                                                // the fetched message, and is passed on to the
                                                // create call.
                                                bool blMailRead = extInfo.IsRead;

                                                try
                                                {
                                                    message.BodyEncoding = System.Text.Encoding.UTF8;
                                                }
                                                catch (Exception e)
                                                {
                                                    string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                    LogDll.WriteErrorLog(" " + strError1 + " in VC.3.119");

                                                }
                                                // With T3C2 and T3C22 both set, the body, HTML body,
                                                // attachments and linked resources are removed
                                                // before conversion, so the copy carries no content
                                                // or attachments.
                                                if (T3C2 && T3C22)
                                                {
                                                    try
                                                    {
                                                        message.Body = "";
                                                        message.HtmlBody = "";
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                        LogDll.WriteErrorLog(" " + strError1 + " in VC.3.120");

                                                    }
                                                    try
                                                    {
                                                        if (message.Attachments != null)
                                                        {
                                                            if (message.Attachments.Count > ConstantsDll.ZEDL)
                                                            {
                                                                message.Attachments.Clear();
                                                            }
                                                        }

                                                    }
                                                    catch (Exception e)
                                                    {
                                                        string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                        LogDll.WriteErrorLog(" " + strError1 + " in VC.3.121");
                                                    }
                                                    try
                                                    {

                                                        if (message.LinkedResources != null)
                                                        {
                                                            if (message.LinkedResources.Count > ConstantsDll.ZEDL)
                                                            {
                                                                message.LinkedResources.Clear();
                                                            }
                                                        }


                                                    }
                                                    catch (Exception e)
                                                    {
                                                        string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                                        LogDll.WriteErrorLog(" " + strError1 + " in VC.3.122");
                                                    }


                                                }

                                                Aspose.Email.Mapi.MapiMessage mapiMessage = null;
                                                try
                                                {
                                                    // Conversion to a unicode MapiMessage; a null result
                                                    // or an exception counts the message as failed.
                                                    mapiMessage = Aspose.Email.Mapi.MapiMessage.FromMailMessage(message, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
                                                    if (mapiMessage == null)
                                                    {
                                                        LogDll.WriteErrorLog(" mapiMessage is null in VC.3.123");
                                                        iTotFailedEmailsCount = iTotFailedEmailsCount + 1;
                                                        try
                                                        {
                                                            System.Collections.Generic.List<int> gcA = Constants.exporter.FailedEMailsPerFolderCountList;
                                                            i1 = icurIndex;
                                                            i2 = gcA[i1];
                                                            gcA[i1] = i2 + 1;
                                                            BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception excep)
                                                        {
                                                            string aeghx = string.Format(ConstantsDll.ERROR_FORMAT, excep);
                                                            LogDll.WriteErrorLog(" " + aeghx + " in VC.3.124");
                                                        }
                                                        continue;
                                                    }

                                                    try
                                                    {
                                                        // An unread source message has the read flag cleared
                                                        // on the MapiMessage so the copy also shows as
                                                        // unread.
                                                        if (!blMailRead)
                                                        {
                                                            mapiMessage.SetMessageFlags(mapiMessage.Flags & ~Aspose.Email.Mapi.MapiMessageFlags.msgflagRead);
                                                        }
                                                    }
                                                    catch { }
                                                }
                                                catch (Exception ex)
                                                {
                                                    string aeghx = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + aeghx + " in VC.3.125");
                                                    iTotFailedEmailsCount++;
                                                    try
                                                    {
                                                        System.Collections.Generic.List<int> gcA = Constants.exporter.FailedEMailsPerFolderCountList;
                                                        i2 = icurIndex;
                                                        i1 = gcA[i2];
                                                        gcA[i2] = i1 + 1;
                                                        BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception excep)
                                                    {
                                                        string errop = string.Format(ConstantsDll.ERROR_FORMAT, excep);
                                                        LogDll.WriteErrorLog(" " + errop + " in VC.3.126");
                                                    }
                                                    continue;
                                                }

                                                // Types 17 and 23 create the message through Graph.
                                                // IsMessageEmptyAsEml has to accept the message first; a
                                                // rejection or exception counts it as failed, and
                                                // nothing is created afterwards.
                                                if (iExportType == 17 || iExportType == 23)
                                                {
                                                    try
                                                    {
                                                        try
                                                        {
                                                            bool bTwoFive = false;
                                                            try
                                                            {
                                                                bTwoFive = Constants.exporter.IsMessageEmptyAsEml(message);
                                                                if (!bTwoFive)
                                                                {
                                                                    System.Collections.Generic.List<int> gcA = Constants.exporter.FailedEMailsPerFolderCountList;
                                                                    i1 = icurIndex;
                                                                    i2 = gcA[i1];
                                                                    gcA[i1] = i2 + 1;
                                                                    iTotFailedEmailsCount = iTotFailedEmailsCount + 1;
                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                            }
                                                            catch (Exception exT)
                                                            {
                                                                string str2 = string.Format(ConstantsDll.ERROR_FORMAT, exT);
                                                                LogDll.WriteErrorLog(" " + str2 + " in VC.3.180");
                                                                try
                                                                {
                                                                    System.Collections.Generic.List<int> gcA = Constants.exporter.FailedEMailsPerFolderCountList;
                                                                    i2 = icurIndex;
                                                                    i1 = gcA[i2];
                                                                    gcA[i2] = i1 + 1;
                                                                    iTotFailedEmailsCount = iTotFailedEmailsCount + 1;
                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception excep)
                                                                {
                                                                    string aegh = string.Format(ConstantsDll.ERROR_FORMAT, excep);
                                                                    LogDll.WriteErrorLog(" " + aegh + " in VC.3.181");
                                                                }
                                                            }

                                                            int flC1 = ConstantsDll.ZEDL;

                                                            // Up to three attempts. flC1 goes from
                                                            // ConstantsDll.ZEDL to 1 and then 2 on the first two
                                                            // exceptions. The third exception saves the message
                                                            // as EML into a Desktop folder under PRODUCTROOTDIR,
                                                            // PRODUCTNAMEDIR and IMAPDestPath, and counts it as
                                                            // failed.
                                                            for (; ; )
                                                            {
                                                                try
                                                                {
                                                                    if (SkipFile)
                                                                    {
                                                                        StopFlag = true;
                                                                    }

                                                                    if (bTwoFive)
                                                                    {
                                                                        Microsoft.Graph.Models.Message mresGx = null;
                                                                        // isDF folders go through
                                                                        // CreateMessageMSGraphInDraft and other folders
                                                                        // through CreateMessageMSGraph, both into parentFol
                                                                        // with the read state. A null result counts as
                                                                        // failed.
                                                                        if (isDF)
                                                                        {
                                                                            var task_x = System.Threading.Tasks.Task.Run(() => Constants.exporter.CreateMessageMSGraphInDraft(message, blMailRead, parentFol));
                                                                            mresGx = task_x.GetAwaiter().GetResult();
                                                                        }
                                                                        else
                                                                        {
                                                                            var task_x = System.Threading.Tasks.Task.Run(() => Constants.exporter.CreateMessageMSGraph(message, blMailRead, parentFol));
                                                                            mresGx = task_x.GetAwaiter().GetResult();
                                                                        }

                                                                        if (mresGx != null)
                                                                        {
                                                                            try
                                                                            {
                                                                                System.Collections.Generic.List<int> gcA = Constants.exporter.ConvertedEMailsPerFolderCountList;
                                                                                i1 = icurIndex;
                                                                                i2 = gcA[i1];
                                                                                gcA[i1] = i2 + 1;
                                                                                iTotConvertedEmailsCount = iTotConvertedEmailsCount + 1;
                                                                                BeginInvokeOnMainThread(() =>
                                                                                {
                                                                                    UpdateExportStatus();
                                                                                });
                                                                            }
                                                                            catch (Exception exc)
                                                                            {
                                                                                string str2 = string.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                                                LogDll.WriteErrorLog(" " + str2 + " in VC.3.182");
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            System.Collections.Generic.List<int> gcA = Constants.exporter.FailedEMailsPerFolderCountList;
                                                                            i2 = icurIndex;
                                                                            i1 = gcA[i2];
                                                                            gcA[i2] = i1 + 1;
                                                                            iTotFailedEmailsCount = iTotFailedEmailsCount + 1;
                                                                            BeginInvokeOnMainThread(() =>
                                                                            {
                                                                                UpdateExportStatus();
                                                                            });
                                                                        }
                                                                    }
                                                                    // A finished create, or a message that IsMessageEmptyAsEml
                                                                    // rejected, leaves the retry loop after one pass.
                                                                    break;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string str2 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + str2 + " in VC.3.183");

                                                                    if (flC1 >= 2)
                                                                    {
                                                                        string stt = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                                                        stt = stt + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + IMAPDestPath;
                                                                        if (!Directory.Exists(stt))
                                                                        {
                                                                            Directory.CreateDirectory(stt);
                                                                        }
                                                                        string subjectPart = GetFileNamePart(message.Subject);
                                                                        // The fallback name is the cleaned subject plus
                                                                        // DOT_EML. On a clash UNDERSCORE and a counter are
                                                                        // inserted, so a second 'Report' gets the name
                                                                        // ending UNDERSCORE + 1 and a third UNDERSCORE + 2.
                                                                        string strP2 = stt + ConstantsDll.SLASH + subjectPart + ConstantsDll.DOT_EML;
                                                                        int outCount = 1;
                                                                        while (File.Exists(strP2))
                                                                        {
                                                                            strP2 = stt + ConstantsDll.SLASH + subjectPart + ConstantsDll.UNDERSCORE + outCount + ConstantsDll.DOT_EML;
                                                                            outCount++;
                                                                        }
                                                                        message.Save(strP2, SaveOptions.DefaultEml);
                                                                        try
                                                                        {
                                                                            System.Collections.Generic.List<int> gcA = Constants.exporter.FailedEMailsPerFolderCountList;
                                                                            i1 = icurIndex;
                                                                            i2 = gcA[i1];
                                                                            gcA[i1] = i2 + 1;
                                                                            iTotFailedEmailsCount = iTotFailedEmailsCount + 1;
                                                                            BeginInvokeOnMainThread(() =>
                                                                            {
                                                                                UpdateExportStatus();
                                                                            });
                                                                        }
                                                                        catch (Exception excep)
                                                                        {
                                                                            string aeghx = string.Format(ConstantsDll.ERROR_FORMAT, excep);
                                                                            LogDll.WriteErrorLog(" " + aeghx + " in VC.3.184");
                                                                        }
                                                                        break;
                                                                    }
                                                                    else
                                                                        flC1++;
                                                                }
                                                            }
                                                        }
                                                        catch (Exception exC)
                                                        {
                                                            string str1CC = string.Format(ConstantsDll.ERROR_FORMAT, exC);
                                                            LogDll.WriteErrorLog(" " + str1CC + " in VC.3.185");
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string str2 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + str2 + " in VC.3.186");
                                                    }
                                                }

                                                try
                                                {
                                                    // Types 20 and 21 skip the intermediate bar. Example
                                                    // with folder index 2, ProgressValue 10 and a folder
                                                    // total of 5: 2 * 10 + 1 * (10 / 5) = 22.
                                                    if (iExportType != 20 && iExportType != 21)
                                                    {
                                                        IntermediateProgress = icurIndex * ProgressValue + i * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[icurIndex]);
                                                        BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateIntermediateProgressBar();
                                                        });
                                                    }
                                                }
                                                catch (Exception excep)
                                                {
                                                    string cregContt = string.Format(ConstantsDll.ERROR_FORMAT, excep);
                                                    LogDll.WriteErrorLog(" " + cregContt + " in VC.3.211");

                                                }

                                                if (StopFlag)
                                                {
                                                    break;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string ergh = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + ergh + " in VC.3.212");
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + strError1 + " in VC.3.213");
                                        try
                                        {
                                            string strFailedInfo = ConstantsDll.SEVENTHREE + iTotalMessages.ToString();
                                            if (strTemp.Length > ConstantsDll.ZEDL)
                                            {
                                                strFailedInfo = ConstantsDll.SEVENFOUR + strnIC + "(" + strTemp + ConstantsDll.CLOSE_PAREN;
                                            }
                                        }
                                        catch (Exception exI)
                                        {
                                            string aegh = string.Format(ConstantsDll.ERROR_FORMAT, exI);
                                            LogDll.WriteErrorLog(" " + aegh + " in VC.3.214");

                                        }
                                    }

                                    // The intermediate bar is updated again after every item,
                                    // failed ones included, using iForIndex.
                                    try
                                    {
                                        if (iExportType != 20 && iExportType != 21)
                                        {
                                            IntermediateProgress = iForIndex * ProgressValue + i * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]);
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateIntermediateProgressBar();
                                            });
                                        }
                                    }
                                    catch (Exception excep)
                                    {
                                        string cregC = string.Format(ConstantsDll.ERROR_FORMAT, excep);
                                        LogDll.WriteErrorLog(" " + cregC + " in VC.3.215");

                                    }
                                }

                                // NewFailedList and iFlag1 are reset after every page of mail.
                                NewFailedList.Clear();
                                iFlag1 = ConstantsDll.ZEDL;
                                if (StopFlag)
                                {
                                    break;
                                }
                                if (iExportType == 24 || iExportType == 25)
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE)
                                    {
                                        if (iTotAttDeletedCount >= 20)
                                        {
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                        {
                                            break;
                                        }
                                    }
                                    catch { }
                                }

                                if (mbPI == null)
                                {
                                    RefreshOffice365SourceToken(ref sourceClient, "");
                                }
                                // Mail pages follow the same next-page retry rule as the other
                                // branches, and stop when NextPage is null.
                                if (mbPI.NextPage != null)
                                {
                                    int pageOffset = mbPI.NextPage.PageOffset;
                                    try
                                    {
                                        mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                        messageInfoCollection = mbPI.Items;
                                    }
                                    catch (Exception e)
                                    {
                                        string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                                        LogDll.WriteErrorLog(" " + strError1 + " in VC.3.216");
                                        if (selectedSource == ConstantsDll.FO)
                                        {
                                            if (mbPI == null)
                                            {
                                                RefreshOffice365SourceToken(ref sourceClient, "");
                                                mbPI.NextPage.PageOffset = pageOffset;
                                                mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                messageInfoCollection = mbPI.Items;
                                            }
                                            if (sourceClient == null)
                                            {
                                                RefreshOffice365SourceToken(ref sourceClient, "");
                                                mbPI.NextPage.PageOffset = pageOffset;
                                                mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                messageInfoCollection = mbPI.Items;
                                            }

                                            if (e.Message.IndexOf("401") != -1)
                                            {
                                                RefreshOffice365SourceToken(ref sourceClient, "");
                                                mbPI.NextPage.PageOffset = pageOffset;
                                                mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                messageInfoCollection = mbPI.Items;

                                            }
                                            else
                                            {
                                                mbPI.NextPage.PageOffset = mbPI.NextPage.PageOffset + 1;
                                                mbPI = sourceClient.ListMessagesByPage(curRootUri, mbPI.NextPage);
                                                messageInfoCollection = mbPI.Items;
                                            }

                                        }
                                    }
                                }
                                else
                                    break;
                            }
                        }
                        // Type 20 waits for bIsThreadRunning to drop, sleeping FIHUDL milliseconds
                        // per poll for at most ONTHDL + 1 polls. It then marks the last upload and
                        // starts the Dropbox save.
                        if (iExportType == 20)
                        {

                            int inNt = ConstantsDll.ZEDL;
                            while (bIsThreadRunning)
                            {
                                if (inNt > ConstantsDll.ONTHDL)
                                {
                                    break;
                                }
                                Thread.Sleep(ConstantsDll.FIHUDL);
                                inNt = inNt + 1;
                            }

                            ConstantsDll.iLastUpload = 1;
                            DropBoxImplDll.StartDropBoxSaving();

                            Constants.nSObject = this;
                            {
                                // Files in PathForDropBox that match SEVENSEVEN lose their last
                                // seven characters, so a name X followed by a seven-character
                                // suffix becomes X. If nothing matched, the folder is deleted with
                                // its contents.
                                var files = Directory.EnumerateFiles(ConstantsDll.PathForDropBox, ConstantsDll.SEVENSEVEN);
                                int fileC = 0;
                                foreach (string currentFile in files)
                                {
                                    if (File.Exists(currentFile))
                                    {
                                        string fileName = currentFile;
                                        fileName = currentFile.Remove(currentFile.Length - 7);
                                        File.Move(currentFile, fileName);
                                        fileC = fileC + 1;
                                    }

                                }
                                if (fileC == 0)
                                {
                                    Directory.Delete(ConstantsDll.PathForDropBox, true);
                                }
                            }

                        }

                        // Type 21 uses the same wait, upload flag and rename steps, with
                        // GoogleDriveAPIV3Dll.upload as the upload call.
                        if (iExportType == 21)
                        {
                            int iL21 = 0;
                            while (bIsThreadRunning)
                            {
                                if (iL21 > ConstantsDll.ONTHDL)
                                {
                                    break;
                                }
                                Thread.Sleep(ConstantsDll.FIHUDL);
                                iL21 = iL21 + 1;
                            }

                            ConstantsDll.iLastUpload = 1;
                            GoogleDriveAPIV3Dll.upload();
                            Constants.nSObject = this;
                            {
                                var files = Directory.EnumerateFiles(ConstantsDll.PathForDropBox, ConstantsDll.SEVENSEVEN);
                                int fileC = 0;
                                foreach (string currentFile in files)
                                {
                                    if (File.Exists(currentFile))
                                    {
                                        string fileName = currentFile;
                                        fileName = currentFile.Remove(currentFile.Length - 7);
                                        File.Move(currentFile, fileName);
                                        fileC = fileC + 1;
                                    }
                                }
                                if (fileC == 0)
                                {
                                    Directory.Delete(ConstantsDll.PathForDropBox, true);
                                }
                            }
                        }

                        // Final status for the folder replaces the starting STATUS_IN_PROGRESS entry:
                        // STATUS_STOPPED when stopped, STATUS_FAILED when iFlag1 is 2, and STATUS_COMPLETED
                        // otherwise.
                        if (StopFlag)
                        {
                            Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.STATUS_STOPPED;
                        }
                        else if (iFlag1 == 2)
                        {
                            Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.STATUS_FAILED;
                        }
                        else
                        {
                            Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.STATUS_COMPLETED;
                        }
                        // The overall bar moves to the end of this folder's share; ProgressValue
                        // 10 after folder index 2 gives 30.
                        Progress = ProgressValue * (iForIndex + 1);
                        BeginInvokeOnMainThread(() =>
                        {
                            UpdateProgressBar();
                        });

                        // Per-folder summary log: the folder, with the mailbox address on admin
                        // runs, then the converted and failed counts, the failed item numbers and
                        // the folder total.
                        if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                        {
                            LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + Constants.exporter.inputListFin[iForIndex]);
                        }
                        else
                        {
                            LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[iForIndex]);
                        }
                        // Types 24 and 25 log the converted count under LOG_PROCESSED_EMAILS, and the other
                        // types under LOG_CONVERTED_EMAILS.
                        if (iExportType == 24 || iExportType == 25)
                        {
                            LogDll.WriteLog(ConstantsDll.LOG_PROCESSED_EMAILS + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]);
                        }
                        else
                        {
                            LogDll.WriteLog(ConstantsDll.LOG_CONVERTED_EMAILS + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]);
                        }
                        LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAILS + Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]);
                        if (NewFailedList.Count > 0)
                        {
                            string lstStrFailed = "";
                            foreach (int lstTemp in NewFailedList)
                            {
                                if (lstStrFailed.Length < 1)
                                {
                                    lstStrFailed = lstTemp.ToString();
                                }
                                else
                                {
                                    lstStrFailed = lstStrFailed + ", " + lstTemp.ToString();
                                }
                            }
                            LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAIL_NUMBERS + lstStrFailed);
                        }
                        if (iLibFlag == 2)
                        {
                            if (FailedList.Count > 0)
                            {
                                string lstStrFailed = "";
                                foreach (int lstTemp in FailedList)
                                {
                                    if (lstStrFailed.Length < 1)
                                    {
                                        lstStrFailed = lstTemp.ToString();
                                    }
                                    else
                                    {
                                        lstStrFailed = lstStrFailed + ", " + lstTemp.ToString();
                                    }
                                }
                                LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAIL_NUMBERS + lstStrFailed);

                            }
                        }
                        LogDll.WriteLog(ConstantsDll.LOG_TOTAL_EMAILS + Constants.exporter.TotEMailsPerFolderCountList[iForIndex]);


                        if (iExportType == 24)
                        {
                            LogDll.WriteLog(ConstantsDll.EIGHTSIX + iTotMessagesAllfolder);
                        }
                        if (iExportType == 25)
                        {
                            LogDll.WriteLog(ConstantsDll.EIGHTSEVEN + iTotMessagesAllfolder);
                        }
                        LogDll.WriteLog(ConstantsDll.SIX);
                        LogDll.WriteLog(ConstantsDll.CRLF);

                        // Both counters advance only after the summary, so the index used above
                        // still points at this folder.
                        iCurMsgFilesCount++;
                        iForIndex = iForIndex + 1;
                    }
                }

                // Client cleanup runs once after the folder loop, whether it finished or stopped
                // early.
                try
                {
                    if (iLibFlag == 1)
                    {
                        if (imap != null)
                        {
                            imap.Disconnect();
                        }
                    }
                    if (iLibFlag == 2)
                    {
                        if (imapClient != null)
                        {
                            imapClient.Dispose();
                        }
                    }
                }
                catch (Exception e)
                {
                    string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                    LogDll.WriteErrorLog(" " + strError1 + " in VC.3.218");

                }


                // Completion is reported to the UI only from here or from the outer catch; the
                // return after a connection failure reports nothing.
                bMainThreadComplete = true;
                BeginInvokeOnMainThread(() =>
                {
                    MainThreadCompleteProc();
                });
                BeginInvokeOnMainThread(() =>
                {
                    EnableStartBackupButton();
                });

            }
            catch (Exception e)
            {
                // Any unhandled error ends the run. The completion routine and the start button
                // run as on success, ShowXButton is added, and bMainThreadComplete is left
                // unchanged.
                string strError1 = string.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + strError1 + " in VC.3.219");
                BeginInvokeOnMainThread(() =>
                {
                    MainThreadCompleteProc();
                });
                BeginInvokeOnMainThread(() =>
                {
                    EnableStartBackupButton();
                });
                BeginInvokeOnMainThread(() =>
                {
                    ShowXButton();
                });

            }
        }

        /// <summary>
        /// Turns a subject into a file name part. Null or empty input gives an empty string, and
        /// every invalid file-name character and both slashes become '_'. A result of '.' or '..'
        /// turns into '_' or '__'. Example: 'a/b\c' gives 'a_b_c'.
        /// </summary>
        private static string GetFileNamePart(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            // The invalid set from Path.GetInvalidFileNameChars depends on the platform, so '/'
            // and '\' are replaced explicitly as well.
            char[] invalid = Path.GetInvalidFileNameChars();
            var sb = new System.Text.StringBuilder(text.Length);
            foreach (char c in text)
            {
                sb.Append(Array.IndexOf(invalid, c) >= 0 || c == '/' || c == '\\' ? '_' : c);
            }
            string part = sb.ToString();
            // A name made only of one or two dots would refer to the current or parent directory,
            // so those dots are replaced.
            if (part == "." || part == "..")
            {
                part = part.Replace('.', '_');
            }
            return part;
        }
        #endregion

    }
}
