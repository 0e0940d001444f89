/*
 * Runs on a background worker and copies the chosen source folders into a target Exchange mailbox
 * through the shared Client, which is an Aspose EWS client. Folder items are read from Microsoft
 * Graph through helpers on Constants.exporter. The method first creates or opens a dated root
 * folder named by DFP. For each entry of inputListFin it then makes the target folder and pages
 * through contacts, calendar events or mail messages. It converts each item to a MAPI or MIME
 * message and appends it to that folder. Per-folder counters and statuses live in the
 * Constants.exporter lists at position iForIndex, and every UI change is queued with
 * BeginInvokeOnMainThread. StopFlag, or a 25-item cap for one product type, ends the work early.
 * FileNameFromSubject names the desktop copies of messages that could not be appended.
 */
using System;
using System.Collections.Generic;
using SystemIO = System.IO;
using AppKit;
using Foundation;
using System.ComponentModel;
using System.Threading;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;
using Aspose.Email.Clients.Exchange.WebService;
using System.Threading.Tasks;
using Aspose.Email;
using Mime = MailBee.Mime;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Imap = MailBee.ImapMail;
using Aspose.Email.Calendar;
using System.Net.Http;
using System.Security.Principal;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// DoWork handler for a BackgroundWorker, so it runs off the main thread. Every UI touch
        /// below is queued with BeginInvokeOnMainThread and never made directly. The body has two
        /// stages. The first try only writes the log header, so a logging failure cannot stop the
        /// export. The second try does the whole export and has its own outer catch that ends the
        /// run cleanly.
        /// </summary>
        void bkThreadTab4Next_DoWorkOffice365SO(object sender, DoWorkEventArgs eArgs)
        {    
            // Both clients start as null and are only disposed or disconnected in the cleanup
            // blocks after the folder loop, depending on iLibFlag.
            Aspose.Email.Clients.Imap.ImapClient imapClient = null;
            MailBee.ImapMail.Imap imap = null;
            try
            {
                {
                    // Header lines for this run; a failure while writing them is logged under its
                    // own code and the export still goes ahead.
                    LogDll.WriteLog(ConstantsDll.FIVE);
                    LogDll.WriteLog(ConstantsDll.SIX);
                    LogDll.WriteLog(ConstantsDll.SEVEN + System.DateTime.Now.ToString());
                    LogDll.WriteLog(ConstantsDll.SIX);
                    LogDll.WriteLog(ConstantsDll.CRLF);
                }
            }
            catch (Exception ex)
            {
                string sTemp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(" " + sTemp + " in VC.2.001");
            }
            try
            {
                // The export type number is turned into text only for the log; the numeric
                // iExportType is what the branches below test.
                string sExportType = Constants.exporter.GetExportTypeString(iExportType);
                LogDll.WriteLog(ConstantsDll.THREE + sExportType);
                LogDll.WriteLog(ConstantsDll.CRLF);
                // Shared progress and upload state is reset before any folder is touched.
                // ConstantsDll holds these as shared values, so a run started after an earlier one
                // would otherwise continue from the old counts.
                ThreadInitializaion();
                ConstantsDll.iFileIndexForProgress = 0;
                ConstantsDll.iLastUpload = 0;
                ConstantsDll.lUploadFiles.Clear();
                iUploadCount = 0;
                bIsThreadRunning = false;
                ConstantsDll.strDestRoot = strDestFilePathTab3;
                DateTime dateTime = DateTime.Now;
                // GetDateTimeFormats returns every standard pattern of the current culture for
                // now, and entry 15 is taken as is. Its text therefore depends on the culture and
                // the clock, so each run normally gets a new folder name.
                String[] st = dateTime.GetDateTimeFormats();
                String strDFpart2 = st[15];
                // DFP is the dated root folder name. It is reused as the parent part of every
                // destination path when bDF is false, and as part of the desktop fallback path
                // through IMAPDestPath.
                DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + strDFpart2;
                // exportSO starts as the shared Client but is reassigned after each token refresh,
                // because RefreshOfficeToken can leave a new object in Client.
                var exportSO = Client;//IEWSClient
                var rootPath = string.Empty;
                // For export types 16, 22 and 26 the parent of the dated folder depends on
                // bPMailBox: the mailbox root URI when it is true, the constant EIGHT otherwise.
                // Every other type always uses the mailbox root URI.
                if (iExportType == 16 || iExportType == 22 || iExportType == 26)
                {
                    if (bPMailBox == true)
                    {
                        rootPath = mailboxInfo.RootUri;
                    }
                    else
                    {
                        rootPath = ConstantsDll.EIGHT;
                    }
                }
                else
                {
                    rootPath = mailboxInfo.RootUri;
                }
                try
                {
                    // The dated root folder is only made when bDF is false. With bDF true, items
                    // go straight into folders named after the source folders, and RootFolder is
                    // left as it was.
                    if (!bDF)
                    {
                        // Checking first lets a second run within the same minute-level name reuse
                        // the folder instead of failing on a duplicate create.
                        if (!exportSO.FolderExists(rootPath, DFP))
                        {
                            RootFolder = exportSO.CreateFolder(rootPath, DFP);
                        }
                        else
                        {
                            RootFolder = exportSO.GetFolderInfo(DFP);
                        }
                    }
                }
                catch (Exception exc1)
                {
                    // A failure here ends the run before any folder is processed. Only an
                    // access-denied text in the error raises the folder alert. The completion
                    // flag, the close button and the start button are still restored so the UI is
                    // not left locked. MainThreadCompleteProc is not queued on this path.
                    string sTemp = string.Format(ConstantsDll.ERROR_FORMAT, exc1);
                    LogDll.WriteErrorLog(" " + sTemp + " in VC.2.002");
                    if (sTemp.IndexOf(ConstantsDll.ERR_ACCESS_DENIED) != -1)
                    {
                        this.BeginInvokeOnMainThread(delegate { CreatFolderFailedAlert(); });
                    }
                    bMainThreadComplete = true;
                    this.BeginInvokeOnMainThread(delegate { ShowXButton(); });
                    this.BeginInvokeOnMainThread(delegate { EnableStartBackupButton(); });
                    return;
                }
                // Per-run progress counters start at zero; iForIndex is the shared position into
                // every per-folder list used below.
                iForIndex = 0;
                IntermediateProgress = 0d;
                iCurMsgFilesCount = 0; iFileCountForDispaly = 0; iCurThreadCount = 0;
                this.BeginInvokeOnMainThread(delegate { DisableStartBackupButton(); });
                String strDF = DFP;
                // The dated folder name and its date part are stored in shared ConstantsDll fields
                // named for another destination; this method only writes them.
                ConstantsDll.PathForDropBox = strDF;
                ConstantsDll.RootPathForDropBox = strDFpart2;

                // One pass per selected source folder. iForIndex must stay in step with
                // inputListFin, inputListFinFID and TotEMailsPerFolderCountList, so every continue
                // path and the normal end of the body add one to it.
                foreach (string inputFolder in Constants.exporter.inputListFin)
                {
                    string folderName = inputFolder;
                    // Per-folder failure records are cleared so the summary written at the end of
                    // this pass lists only this folder's items.
                    ConstantsDll.iFileIndexForProgress = 0;
                    FailedList.Clear();
                    FailedSub.Clear();
                    FailedDate.Clear();
                    // Key for the resume info file: source, TWOFOUR, source email, TWOFOUR, folder
                    // name. The same key is later passed to AddEntryToInfoFile or
                    // RemoveEntryFromInfoFile.
                    string sScanInfoStr = selectedSource + ConstantsDll.TWOFOUR + Tab1SourceEmail + ConstantsDll.TWOFOUR + folderName;
                    Boolean need_reset_startIndex = false;
                    int start_index = 1;
                    // On resume, FindEntryInInfoFile may move start_index forward. A failing
                    // lookup falls back to 1, which processes the folder from its first item.
                    // start_index only affects the mail branch; contacts and calendars are always
                    // copied in full.
                    if(bResume)
                    {
                        try
                        {
                            LogDll.FindEntryInInfoFile(sScanInfoStr, ref start_index, ref need_reset_startIndex);
                        }
                        catch (Exception exc)
                        {
                            string sTemp = string.Format(ConstantsDll.ERROR_FORMAT, exc);
                            LogDll.WriteErrorLog(" " + sTemp + " in VC.2.005");
                            start_index = 1;
                        }
                    }
                    // Checked before any list entry is inserted for this folder, so on a stop or
                    // when the cap is reached the remaining folders get no status entries at all.
                    if (StopFlag || ((strProductType == ConstantsDll.TWOFIVE) && (iTotConvertedEmailsCount >= 25)))
                    {
                        break;
                    }
                    curFolder = folderName;
                    curFolderList.Insert(iForIndex, folderName);
                    // The first three characters of the folder ID pick the item kind: "Con" for
                    // contacts, "Cal" for calendars, anything else for mail. Every ID needs at
                    // least three characters; a shorter one throws and ends the run through the
                    // outer catch.
                    string strParentFolder = Constants.inputListFinFID[iForIndex].Substring(0,3);

                    // An empty source folder is skipped unless EmptyFolderFlag is set. It still
                    // gets zero counts and status FIFTEEN at its index so the lists stay aligned,
                    // and it is counted as skipped.
                    if (!EmptyFolderFlag && (Constants.exporter.TotEMailsPerFolderCountList[iForIndex] == 0))
                    {
                        Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                        Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                        Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.FIFTEEN);
                        LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[iForIndex]);
                        LogDll.WriteLog(ConstantsDll.FOURNINE);
                        LogDll.WriteLog(ConstantsDll.FIFTY);
                        LogDll.WriteLog(ConstantsDll.FIVEONE);
                        LogDll.WriteLog(ConstantsDll.CRLF);
                        iTotFoldersSkippedCount++;
                        iFileCountForDispaly++;
                        iForIndex++;
                        continue;
                    }
                    // With bDF false the destination nests under the dated folder. For example,
                    // folder "Inbox" becomes DFP, SLASH, "Inbox". With bDF true the source name is
                    // used as it stands.
                    string strDestPath = folderName;
                    if (!bDF)
                    {
                        strDestPath = DFP;
                        strDestPath = strDestPath + ConstantsDll.SLASH + folderName;
                    }

                    // folderInfo is filled by whichever lookup or create runs below, and its Uri
                    // is the target of every append for this folder.
                    ExchangeFolderInfo folderInfo = new ExchangeFolderInfo();
                    if (!bDF)
                    {
                        // Contacts and calendars are not nested under rootPath. They are created
                        // under the mailbox's contacts or calendar root with the matching folder
                        // type, and rootPath is overwritten with the new folder's URI.
                        if (strParentFolder == "Con" || strParentFolder == "Cal")
                        {
                            rootPath = string.Empty;
                            if (strParentFolder == "Con")
                            {
                                rootPath = mailboxInfo.ContactsUri;
                                // Slash separation is off while the nested path is looked up and
                                // created, and it is set back on straight after. Later calls in
                                // this method expect it on, and the append code switches it off
                                // again only around each call.
                                exportSO.UseSlashAsFolderSeparator = false;
                                // An existing folder is reused and its URI taken; otherwise a
                                // typed folder is created. A create that throws is not caught here
                                // and ends the run through the outer catch.
                                if (exportSO.FolderExists(mailboxInfo.ContactsUri, strDestPath, out folderInfo))
                                {
                                    rootPath = folderInfo.Uri;
                                }
                                else
                                {
                                    folderInfo = exportSO.CreateFolder(mailboxInfo.ContactsUri, strDestPath, ExchangeFolderType.Contacts);
                                    rootPath = folderInfo.Uri;
                                }
                                exportSO.UseSlashAsFolderSeparator = true;
                            }
                            else if (strParentFolder == "Cal")
                            {
                                rootPath = mailboxInfo.CalendarUri;
                                exportSO.UseSlashAsFolderSeparator = false;
                                if (exportSO.FolderExists(rootPath, strDestPath, out folderInfo))
                                {
                                    rootPath = folderInfo.Uri;
                                }
                                else
                                {
                                    folderInfo = exportSO.CreateFolder(rootPath, strDestPath, ExchangeFolderType.Calendar);
                                    rootPath = folderInfo.Uri;
                                }
                                exportSO.UseSlashAsFolderSeparator = true;
                            }
                        }
                        else
                        {
                            // At most two attempts. Return code 2 on type 16 is treated as an
                            // expired session: the token is refreshed and the possibly new Client
                            // is taken up. If the refresh throws, the folder is marked STATUS_FAILED,
                            // logged and skipped.
                            int tryCnt = 0, bForbidden = 0, iRet1;
                            do
                            {
                                // exportSO is passed by ref, so CreateEWSFolder may hand back a
                                // different client object; folderInfo is filled on success.
                                iRet1 = Constants.exporter.CreateEWSFolder(ref exportSO, strDestPath, rootPath, ref folderInfo);
                                if (iRet1 == 2 && iExportType == 16)
                                {
                                    try
                                    {
                                        RefreshOfficeToken(16, strOffice365URINameTarget, ref folderInfo, strDestPath, "", "", false, false);
                                    }
                                    catch (Exception ex)
                                    {
                                        string sTemp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + sTemp + " in VC.2.008");
                                        bForbidden = 1;
                                        break;
                                    }
                                    // The refresh may replace Client, so the local handle is taken
                                    // up again before the second attempt.
                                    exportSO = Client;
                                }
                                tryCnt++;
                            } while (iRet1 != 0 && tryCnt < 2);
                            // A forbidden folder skips the Insert calls further down, so its
                            // entries are inserted here.
                            if (bForbidden == 1)
                            {
                                Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                                Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                                Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.STATUS_FAILED);
                                LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[iForIndex]);
                                if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                                {
                                    LogDll.WriteLog(ConstantsDll.ONEONETHREE); 
                                }
                                else
                                {
                                    LogDll.WriteLog(ConstantsDll.FOURNINE);
                                }
                                LogDll.WriteLog(ConstantsDll.EIGHTNINE);
                                LogDll.WriteLog(ConstantsDll.NINETY);
                                LogDll.WriteLog(ConstantsDll.CRLF);
                                iFileCountForDispaly++;
                                iForIndex++;
                                continue;
                            }
                            // The desktop fallback path for failed appends uses this value. Here
                            // strDestPath already begins with DFP.
                            IMAPDestPath = strDestPath;
                        }
                    }
                    else
                    {
                        // Do the folder name translation
                        if (ChangeLangFlag && (selectedLang != ConstantsDll.NINEONE))
                        {
                            // Translation splits the path on the SLASH separator and translates each
                            // segment on its own. A segment with no translation keeps its original
                            // text. For example, "Inbox" SLASH "Work" becomes the translated "Inbox"
                            // joined by SLASH to "Work" when only "Inbox" has a translation.
                            string strSource = strDestPath;
                            // index1 starts at 1 only so the loop body runs at least once. It ends
                            // after the pass in which no further SLASH is found, which handles the
                            // last segment in the else branch.
                            String strResult1 = string.Empty;
                            int index1 = 1;
                            while (index1 != -1)
                            {
                                index1 = strSource.IndexOf(ConstantsDll.SLASH);
                                if (index1 != -1)
                                {
                                    string strRes = strSource.Substring(0, index1);
                                    String strResult = string.Empty;
                                    // ReturnLanguageText returns an empty string when it has no
                                    // translation, and the segment then keeps its source text.
                                    strResult = Constants.exporter.ReturnLanguageText(ref strRes, selectedLang);
                                    if (strResult.Length > 0)
                                    {
                                        strRes = strResult;
                                    }
                                    if (strResult1.Length == 0)
                                        strResult1 += strRes;
                                    else
                                        strResult1 = strResult1 + ConstantsDll.SLASH + strRes;
                                    // The handled segment and its separator are cut from the
                                    // front, so the next IndexOf finds the following separator.
                                    strSource = strSource.Remove(0, index1 + 1);
                                }
                                else
                                {
                                    String strRes = strSource;
                                    String strResult = string.Empty;
                                    strResult = Constants.exporter.ReturnLanguageText(ref strRes, selectedLang);
                                    if (strResult.Length > 0)
                                    {
                                        strRes = strResult;
                                    }
                                    if (strResult1.Length == 0)
                                        strResult1 += strRes;
                                    else
                                        strResult1 = strResult1 + ConstantsDll.SLASH + strRes;
                                }
                            }
                            // An empty result, which only comes from an empty path, leaves
                            // strDestPath as it was.
                            if (strResult1.Length > 0)
                            {
                                strDestPath = strResult1;
                            }
                        }
                        if (strParentFolder == "Con" || strParentFolder == "Cal")
                        {
                            rootPath = string.Empty;
                            if (strParentFolder == "Con")
                            {
                                rootPath = mailboxInfo.ContactsUri;
                                // In this branch the flag is set on and left on, unlike the
                                // bDF-false branch, which turns it off around the lookup.
                                exportSO.UseSlashAsFolderSeparator = true;
                                if (exportSO.FolderExists(rootPath, strDestPath, out folderInfo))
                                {
                                    rootPath = folderInfo.Uri;
                                }
                                else
                                {
                                    folderInfo = exportSO.CreateFolder(rootPath, strDestPath, ExchangeFolderType.Contacts);
                                    rootPath = folderInfo.Uri;
                                }
                            }
                            else if (strParentFolder == "Cal")
                            {
                                rootPath = mailboxInfo.CalendarUri;
                                exportSO.UseSlashAsFolderSeparator = true;
                                if (exportSO.FolderExists(rootPath, strDestPath, out folderInfo))
                                {
                                    rootPath = folderInfo.Uri;
                                }
                                else
                                {
                                    folderInfo = exportSO.CreateFolder(rootPath, strDestPath, ExchangeFolderType.Calendar);
                                    rootPath = folderInfo.Uri;
                                }
                            }
                        }
                        else
                        {
                            // Only ADD_NEW_FOLDER_FAIL skips the folder; any other return value
                            // carries on with folderInfo as the helper left it. There is no token
                            // refresh or second attempt in this branch.
                            if (Constants.exporter.CreateEWSFolder(ref exportSO, strDestPath, rootPath, ref folderInfo) == RetValue.ADD_NEW_FOLDER_FAIL)
                            {
                                Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                                Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                                Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.STATUS_FAILED);
                                LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[iForIndex]);
                                LogDll.WriteLog(ConstantsDll.EIGHTNINE);
                                LogDll.WriteLog(ConstantsDll.NINETY);
                                LogDll.WriteLog(ConstantsDll.CRLF);
                                iFileCountForDispaly++;
                                iForIndex++;
                                continue;
                            }
                            // Unlike the other branch, strDestPath here does not hold DFP, so it
                            // is added for the desktop fallback path.
                            IMAPDestPath = DFP + ConstantsDll.SLASH + strDestPath;
                        }
                    }
                    // Counters for this folder are inserted, not overwritten, at iForIndex.
                    // STATUS_IN_PROGRESS stays until the status is chosen after the item loops.
                    iFileCountForDispaly++;
                    iCurConvertedEMailsPerFolder = 0;

                    Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                    Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                    Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.STATUS_IN_PROGRESS);
                    try
                    {
                        this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                    }
                    catch (Exception ex1)
                    {
                        string sTemp = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                        LogDll.WriteErrorLog(" " + sTemp + " in VC.2.009");
                    }
                    // This value stays 0 unless the retry pass reconnects and sets it to
                    // imap.MessageCount. For example, with no reconnect, ii ends at 0 or more, ii
                    // < 0 is false, and the resume entry for this folder is removed.
                    int iConvertedEMailsPerFolder = 0;
                    // retryList holds the ii numbers of type-16 messages whose append failed
                    // without a 401. It is replayed after all pages of the folder are done.
                    var retryList = new List<int>();
                    retryList.Clear();
                    Microsoft.Graph.Models.MessageCollectionResponse messageCollectionResponse = null;
                    iTotalMessages = 0;
                    // Per-folder state is cleared here. iFlag1 is read after the loops to choose
                    // between STATUS_FAILED and STATUS_COMPLETED.
                    num = 0; int i = 0; iFlag1 = 0;
                    if (strParentFolder == "Con" || strParentFolder == "Cal")
                    {
                        // The type prefix is cut from the stored ID in place, so the Graph calls
                        // get the bare folder ID. Any later pass over the same list sees the
                        // stripped value.
                        Constants.inputListFinFID[iForIndex] = Constants.inputListFinFID[iForIndex].Remove(0, 3);
                        if (strParentFolder == "Con")
                        {
                            Microsoft.Graph.Models.ContactCollectionResponse contactsResponse = null;
                            // After stripping, the ID "0" stands for the contacts root, which is
                            // read with GetContactsFromRoot; any other value is a contact folder
                            // ID.
                            if (Constants.inputListFinFID[iForIndex] == "0")
                            {
                                try
                                {
                                    // Task.Run plus GetAwaiter().GetResult() blocks this worker
                                    // thread until the async Graph call finishes, and rethrows its
                                    // exception directly instead of wrapping it in an
                                    // AggregateException.
                                    var task = Task.Run(() => Constants.exporter.GetContactsFromRoot()).GetAwaiter();
                                    contactsResponse = task.GetResult();
                                }
                                catch (Exception ex)
                                {
                                    string sTemp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    // On failure contactsResponse stays null. The folder then
                                    // copies nothing but still receives a final status and a
                                    // summary.
                                    LogDll.WriteErrorLog(" " + sTemp + " in VC.1.040090");
                                }
                            }
                            else
                            {
                                try
                                {
                                    var task = Task.Run(() => Constants.exporter.GetContactsFromFolders(Constants.inputListFinFID[iForIndex])).GetAwaiter();
                                    contactsResponse = task.GetResult();
                                }
                                catch (Exception ex)
                                {
                                    string sTemp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + sTemp + " in VC.1.040091");
                                }
                            }
                            if (contactsResponse != null)
                            {
                                // Paging loop: each pass copies one page, then follows
                                // OdataNextLink through the next-page helper until there is no
                                // link, a null page, a stop, or the cap.
                                while (contactsResponse.Value != null)
                                {
                                    if (StopFlag || ((strProductType == ConstantsDll.TWOFIVE) && (iTotConvertedEmailsCount >= 25)))
                                    {
                                        break;
                                    }
                                    foreach (var contactItem in contactsResponse.Value)
                                    {
                                        // Checked again per item, so a stop or the cap takes
                                        // effect in the middle of a page.
                                        if (StopFlag || ((strProductType == ConstantsDll.TWOFIVE) && (iTotConvertedEmailsCount >= 25)))
                                        {
                                            break;
                                        }
                                        // The Graph contact is mapped into a MapiContact, saved in
                                        // VCard form to a fixed file in the temp folder, and
                                        // loaded back as a message. Deleting the old file first
                                        // keeps a stale earlier contact from being read.
                                        MapiContact mapiContact = new MapiContact();
                                        Constants.exporter.CreateMapiContactFromGraph(ref mapiContact, contactItem);
                                        String strTempPath1 = SystemIO.Path.GetTempPath();
                                        strTempPath1 += ("tempMsg" + ConstantsDll.DOT_MSG);
                                        if (SystemIO.File.Exists(strTempPath1))
                                        {
                                            SystemIO.File.Delete(strTempPath1);
                                        }
                                        mapiContact.Save(strTempPath1, ContactSaveFormat.VCard);
                                        // msgCrt only serves as the non-null gate below; the item
                                        // appended is a separate conversion of the same temp file.
                                        MailMessage msgCrt = MailMessage.Load(strTempPath1);
                                        try
                                        {
                                            msgCrt.BodyEncoding = Encoding.UTF8;
                                        }
                                        catch { }
                                        String StrUID = string.Empty;
                                        if (msgCrt != null)
                                        {
                                            try
                                            {
                                            // The temp file is read again as a MapiMessage and
                                            // converted with ConvertAsTnef. If conversion throws,
                                            // mailMessage stays null and the append below runs
                                            // with it, whose error is then caught and logged.
                                            MapiMessage mapiMsg = MapiMessage.Load(strTempPath1);
                                            MailMessage mailMessage = null;
                                            try
                                            {
                                                mailMessage = mapiMsg.ToMailMessage(new MailConversionOptions { ConvertAsTnef = true });
                                                try
                                                {
                                                    mailMessage.BodyEncoding = Encoding.UTF8;
                                                    mailMessage.SubjectEncoding = Encoding.UTF8;
                                                }
                                                catch { }
                                            }
                                            catch (Exception exc)
                                            {
                                                String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                LogDll.WriteErrorLog(" " + sTemp + " in VC.3.108");
                                            }
                                            // Slash separation is off only for the append and is
                                            // set back on in both the success and the catch path.
                                            Client.UseSlashAsFolderSeparator = false;
                                            StrUID = Client.AppendMessage(folderInfo.Uri,  mailMessage);
                                            Client.UseSlashAsFolderSeparator = true;
                                            }
                                            catch (Exception exc)
                                            {
                                                String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                LogDll.WriteErrorLog(" " + sTemp + " in VC.3.108");
                                                Client.UseSlashAsFolderSeparator = true;
                                            }
                                        }
                                        // Only a non-empty UID counts as converted. A contact
                                        // whose append fails or returns no UID is neither counted
                                        // as converted nor as failed.
                                        if (StrUID.Length > 0)
                                        {
                                            try
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                                iTotConvertedEmailsCount++;
                                                this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                            }
                                            catch (Exception exc)
                                            {
                                                String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                LogDll.WriteErrorLog(" " + sTemp + " in VC.2.029");
                                            }
                                        }
                                    }
                                    // The next page is fetched only when the current one carries
                                    // an OdataNextLink and no stop or cap applies.
                                    if (StopFlag || ((strProductType == ConstantsDll.TWOFIVE) && (iTotConvertedEmailsCount >= 25)) || string.IsNullOrEmpty(contactsResponse.OdataNextLink))
                                    {
                                        break;
                                    }
                                    try
                                    {
                                        // The root and folder cases use different next-page
                                        // helpers, chosen by the same "0" test as the first fetch.
                                        // A null page or an exception ends paging for this folder.
                                        if (Constants.inputListFinFID[iForIndex] == "0")
                                        {
                                            var task = Task.Run(() => Constants.exporter.GetContactsFromRootNextPage(contactsResponse)).GetAwaiter();
                                            contactsResponse = task.GetResult();
                                            if (contactsResponse != null)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            var task = Task.Run(() => Constants.exporter.GetContactsFromFoldersNextPage(contactsResponse, Constants.inputListFinFID[iForIndex])).GetAwaiter();
                                            contactsResponse = task.GetResult();
                                            if (contactsResponse != null)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string sTemp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + sTemp + " in VC.1.04009112");
                                        break;
                                    }
                                }
                            }
                        }
                        else if (strParentFolder == "Cal")
                        {
                            // Calendar events are always fetched by folder ID; there is no root
                            // case as there is for contacts.
                            Microsoft.Graph.Models.EventCollectionResponse eventCollectionResponse = null;
                            try
                            {
                                var task = Task.Run(() => Constants.exporter.GetCalendarsFromFolders(Constants.inputListFinFID[iForIndex])).GetAwaiter();
                                eventCollectionResponse = task.GetResult();
                            }
                            catch (Exception ex)
                            {
                                string sTemp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                LogDll.WriteErrorLog(" " + sTemp + " in VC.1.040091098");
                            }
                            if (eventCollectionResponse != null)
                            {
                                while (eventCollectionResponse.Value != null)
                                {
                                    if (StopFlag || ((strProductType == ConstantsDll.TWOFIVE) && (iTotConvertedEmailsCount >= 25)))
                                    {
                                        break;
                                    }
                                    foreach (var calItem in eventCollectionResponse.Value)
                                    {
                                        if (StopFlag || ((strProductType == ConstantsDll.TWOFIVE) && (iTotConvertedEmailsCount >= 25)))
                                        {
                                            break;
                                        }
                                        // A mapping error skips the event without counting it as
                                        // failed.
                                        MapiCalendar mapiCalendar = new MapiCalendar();
                                        try
                                        {
                                            Constants.exporter.CreateMapiCalendarFromGraph(ref mapiCalendar, calItem);
                                        }
                                        catch (Exception exc)
                                        {
                                            string sTemp = string.Format(ConstantsDll.ERROR_FORMAT, exc);
                                            LogDll.WriteErrorLog(" " + sTemp + " in VC.3.056012");
                                            continue;
                                        }
                                        if (mapiCalendar != null)
                                        {
                                            MapiMessage msgmail = new MapiMessage();
                                            try
                                            {
                                                // The calendar item is written as MSG into memory
                                                // and the stream is rewound, because
                                                // MapiMessage.Load reads from the current position.
                                                System.IO.Stream iCalStream = new System.IO.MemoryStream();
                                                mapiCalendar.Save(iCalStream, AppointmentSaveFormat.Msg);
                                                iCalStream.Position = 0;
                                                msgmail = MapiMessage.Load(iCalStream);
                                            }
                                            catch (Exception exc)
                                            {
                                                String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                LogDll.WriteErrorLog(" " + sTemp + " in VC.3.056");
                                                continue;
                                            }
                                            String StrUID = string.Empty;
                                            try
                                            {
                                                MailMessage messageMail = null;
                                                // The MSG form is converted to a MailMessage and
                                                // appended through exportSO. Any failure while
                                                // converting or appending skips the item uncounted.
                                                messageMail = msgmail.ToMailMessage(new MailConversionOptions { ConvertAsTnef = true });
                                                try
                                                {
                                                    messageMail.BodyEncoding = Encoding.UTF8;
                                                    messageMail.SubjectEncoding = Encoding.UTF8;
                                                }
                                                catch (Exception exc)
                                                {
                                                    String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                    LogDll.WriteErrorLog(" " + sTemp + " in VC.3.061");
                                                }
                                                Client.UseSlashAsFolderSeparator = false;
                                                StrUID = exportSO.AppendMessage(folderInfo.Uri, messageMail);
                                                Client.UseSlashAsFolderSeparator = true;
                                            }
                                            catch (Exception exc)
                                            {
                                                String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                LogDll.WriteErrorLog(" " + sTemp + " in VC.3.061023");
                                                continue;
                                            }
                                            // Only a returned UID counts the event as converted.
                                            if (StrUID.Length > 0)
                                            {
                                                try
                                                {
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                                    iTotConvertedEmailsCount++;
                                                    this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                                }
                                                catch (Exception exc)
                                                {
                                                    String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                    LogDll.WriteErrorLog(" " + sTemp + " in VC.2.029");
                                                }
                                            }
                                        }
                                    }
                                    if (StopFlag || ((strProductType == ConstantsDll.TWOFIVE) && (iTotConvertedEmailsCount >= 25)) || string.IsNullOrEmpty(eventCollectionResponse.OdataNextLink))
                                    {
                                        break;
                                    }
                                    try
                                    {
                                        var task = Task.Run(() => Constants.exporter.GetCalendarsFromFoldersNextPage(eventCollectionResponse, Constants.inputListFinFID[iForIndex])).GetAwaiter();
                                        eventCollectionResponse = task.GetResult();
                                        if (eventCollectionResponse != null)
                                        {
                                            continue;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string sTemp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + sTemp + " in VC.1.04009112");
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Mail folder. Unlike the contact and calendar fetches, this first page
                        // request has no local catch, so its exception goes to the outer catch and
                        // ends the whole run.
                        var task = Task.Run(() => Constants.exporter.GetMailFromFolders(Constants.inputListFinFID[iForIndex])).GetAwaiter();
                        messageCollectionResponse = task.GetResult();
                        // ii is the running item number across all pages of this folder, starting
                        // at 1 for the first item. It serves as the resume position, the failure
                        // number in FailedList and the progress numerator.
                        int ii = 0;

                        if (messageCollectionResponse != null)
                        {
                            while (messageCollectionResponse.Value != null)
                            {
                                if (StopFlag || ((strProductType == ConstantsDll.TWOFIVE) && (iTotConvertedEmailsCount >= 25)))
                                {
                                    break;
                                }
                                for (int index = 0; index < messageCollectionResponse.Value.Count; index++)
                                {
                                    if (StopFlag || ((strProductType == ConstantsDll.TWOFIVE) && (iTotConvertedEmailsCount >= 25)))
                                    {
                                        break;
                                    }
                                    ii++;
                                    // Resume skip. For example, with start_index 3, items 1 and 2
                                    // are passed over and the third item on the pages is the first
                                    // one copied.
                                    if (ii < start_index)
                                    {
                                        continue;
                                    }
                                    var mess = messageCollectionResponse.Value[index];
                                    System.IO.Stream MsgCntStream = null;
                                    try
                                    {
                                        // The raw message content is fetched by Graph ID. An
                                        // exception skips the item without counting it as failed.
                                        var task1 = Task.Run(() => Constants.exporter.GetMessageContent(mess.Id)).GetAwaiter();
                                        MsgCntStream = task1.GetResult();
                                    }
                                    catch (Exception ex)
                                    {
                                        string sTemp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + sTemp + " in VC.1.029098");
                                        continue;
                                    }
                                    // A null content stream counts as a failure. Subject and sent
                                    // date go into FailedSub and FailedDate for the folder
                                    // summary, each in its own try so a missing value still lets
                                    // the count go ahead.
                                    if (MsgCntStream == null)
                                    {
                                        try
                                        {
                                            LogDll.WriteErrorLog("Mess.sub:" + mess.Subject);
                                            FailedSub.Add(mess.Subject);
                                        }
                                        catch { }
                                        try
                                        {
                                            LogDll.WriteErrorLog("Mess.date:" + mess.SentDateTime.ToString());
                                            FailedDate.Add(mess.SentDateTime.ToString());
                                        }
                                        catch { }
                                        iTotFailedEmailsCount++;
                                        try
                                        {
                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                            FailedList.Add(ii);
                                            this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                        }
                                        catch (Exception ex)
                                        {
                                            string sTemp = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + sTemp + " in VC.1.0290998");
                                        }
                                        continue;
                                    }

                                    // The raw content is read as Latin-1 text and turned back into
                                    // the same bytes before MAPI loading, so every byte survives.
                                    string mailCont;
                                    using (System.IO.StreamReader cntReader = new System.IO.StreamReader(MsgCntStream, Encoding.Latin1, false))
                                    {
                                        mailCont = cntReader.ReadToEnd();
                                    }
                                    // The bytes rebuilt from the Latin-1 text feed
                                    // MapiMessage.Load, which reads the same content the server
                                    // returned.
                                    System.IO.Stream MsgCntStream1 = new System.IO.MemoryStream(Encoding.Latin1.GetBytes(mailCont));
                                    Aspose.Email.MailMessage msg = new Aspose.Email.MailMessage();
                                    MapiMessage mapiMsg = new MapiMessage();
                                    try
                                    {
                                        // A load failure is counted in the folder's failed count
                                        // and FailedList, and the item is skipped.
                                        mapiMsg = Aspose.Email.Mapi.MapiMessage.Load(MsgCntStream1);
                                    }
                                    catch (Exception ex)
                                    {
                                        string sTemp = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + sTemp + " in VC.1.0290998098");
                                        Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                        FailedList.Add(ii);
                                        this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                        continue;
                                    }
                                    // Only the read state is carried over from the Graph item;
                                    // without this line every copied message would arrive without
                                    // the read flag.
                                    if (mess.IsRead == true)
                                    {
                                        mapiMsg.SetMessageFlags(MapiMessageFlags.Read);
                                    }
                                    try
                                    {
                                        // If conversion throws, msg keeps the empty MailMessage
                                        // made above. It is not null at the check below, and the
                                        // later steps work on that empty object.
                                        msg = mapiMsg.ToMailMessage(new MailConversionOptions { ConvertAsTnef = true });
                                    }
                                    catch (Exception exc)
                                    {
                                        String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                        LogDll.WriteErrorLog(" " + sTemp + " in VC.1.042009");
                                    }

                                    var strMailSubject = string.Empty;
                                    var mailSubject = string.Empty;
                                    try
                                    {
                                        // These break statements sit inside the item for loop, so
                                        // they leave the current page. The page-end check then
                                        // stops paging.
                                        if (StopFlag)
                                        {
                                            break;
                                        }
                                        if ((strProductType == ConstantsDll.TWOFIVE) && (iTotConvertedEmailsCount >= 25))
                                        {
                                            break;
                                        }
                                        // The folder index is copied once, and every counter for
                                        // this item is written through the copy.
                                        int iFolderIndex = iForIndex;
                                        var secureData = new System.IO.MemoryStream();
                                        if (msg == null)
                                        {
                                            iTotFailedEmailsCount++;
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[iFolderIndex]++;
                                                FailedList.Add(ii);
                                                this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                            }
                                            catch (Exception exc)
                                            {
                                                string sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                LogDll.WriteErrorLog(" " + sTemp + " in VC.2.017");
                                            }
                                            continue;
                                        }
                                        else
                                        {
                                            this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                            try
                                            {
                                                // mailSubject and strMailSubject are only read by
                                                // the catch block that follows, for its progress
                                                // text.
                                                mailSubject = ii.ToString();
                                                strMailSubject = msg.Subject + ConstantsDll.UNDERSCORE + msg.From + ConstantsDll.UNDERSCORE + msg.Date;
                                            }
                                            catch (Exception exc)
                                            {
                                                String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                LogDll.WriteErrorLog(" " + sTemp + " in VC.2.018");
                                            }
                                            Boolean bOperationExport1 = true;

                                            // With T3C1 set, CheckMessageSave applies the user's
                                            // date, sender, subject and size filters. If it
                                            // throws, bOperationExport1 stays true and the message
                                            // is copied anyway. A message filtered out is counted
                                            // neither as converted nor as failed.
                                            if (T3C1 == true)
                                            {
                                                try
                                                {
                                                    bOperationExport1 = Constants.exporter.CheckMessageSave(msg, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType);
                                                }
                                                catch (Exception) { }
                                            }
                                            if (bOperationExport1)
                                            {
                                                try
                                                {
                                                    try
                                                    {
                                                        msg.BodyEncoding = Encoding.UTF8;
                                                    }
                                                    catch (Exception exc)
                                                    {
                                                        String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                        LogDll.WriteErrorLog(" " + sTemp + " in VC.2.019");
                                                    }
                                                    // Both msg and mapiMsg are emptied because the
                                                    // append below sends mapiMsg, while msg is used for
                                                    // the desktop fallback. Linked resources are cleared
                                                    // only on msg.
                                                    if (T3C2 == true&&T3C22==true)//remove attachments
                                                    {
                                                        try
                                                        {
                                                            msg.Body = "";
                                                            msg.HtmlBody = "";
                                                            mapiMsg.Body = "";
                                                            mapiMsg.SetBodyContent("", BodyContentType.PlainText);
                                                        }
                                                        catch (Exception exc)
                                                        {
                                                            String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                            LogDll.WriteErrorLog(" " + sTemp + " in VC.2.020");
                                                        }
                                                        try
                                                        {
                                                            if ((msg.Attachments != null) && (msg.Attachments.Count > 0))
                                                            {
                                                                msg.Attachments.Clear();
                                                                mapiMsg.Attachments.Clear();
                                                            }
                                                        }
                                                        catch (Exception exc)
                                                        {
                                                            String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                            LogDll.WriteErrorLog(" " + sTemp + " in VC.2.021");
                                                        }
                                                        try
                                                        {
                                                            if ((msg.LinkedResources != null) && (msg.LinkedResources.Count > 0))
                                                            {
                                                                msg.LinkedResources.Clear();
                                                            }
                                                        }
                                                        catch (Exception exc)
                                                        {
                                                            String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                            LogDll.WriteErrorLog(" " + sTemp + " in VC.2.022");
                                                        }
                                                    }
                                                    try
                                                    {
                                                        try
                                                        {
                                                            bool bSuccess = false;
                                                            try
                                                            {
                                                                // IsMessageEmptyAsEml decides whether the item may be appended.
                                                                // Both a false result and an exception count one
                                                                // failure, and the append loop below then stores
                                                                // nothing.
                                                                bSuccess = Constants.exporter.IsMessageEmptyAsEml(msg);
                                                                if (!bSuccess)
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iFolderIndex]++;
                                                                    iTotFailedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                                                }
                                                            }
                                                            catch (Exception exc)
                                                            {
                                                                String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                                LogDll.WriteErrorLog(" " + sTemp + " in VC.2.027");
                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iFolderIndex]++;
                                                                    iTotFailedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                                                }
                                                                catch (Exception exc1)
                                                                {
                                                                    String sTemp1 = String.Format(ConstantsDll.ERROR_FORMAT, exc1);
                                                                    LogDll.WriteErrorLog(" " + sTemp1 + " in VC.2.028");
                                                                }
                                                            }
                                                            // Append loop for one item. A success, or a IsMessageEmptyAsEml
                                                            // refusal, leaves on the first pass. For type 16, a
                                                            // 401 in the error text refreshes the token and
                                                            // tries again, while any other error waits 5 s,
                                                            // queues ii in retryList and leaves. For other types
                                                            // every failure retries. The failure seen once
                                                            // tryCount has reached 2, which is the third, writes
                                                            // the message to the desktop and counts it as
                                                            // failed.
                                                            int tryCount = 0;
                                                            do
                                                            {
                                                                try
                                                                {
                                                                    // SkipFile turns into StopFlag, but the current item
                                                                    // is still appended. The stop takes effect at the
                                                                    // checks after this item.
                                                                    if (SkipFile)
                                                                    {
                                                                        StopFlag = true;
                                                                    }
                                                                    if (bSuccess)
                                                                    {
                                                                        string StrUID = string.Empty;
                                                                        // The MAPI form is appended, not msg, so the read
                                                                        // flag and any stripping done on mapiMsg reach the
                                                                        // server. The returned value is not kept.
                                                                        Client.AppendMessage(folderInfo.Uri, mapiMsg, false);
                                                                        try
                                                                        {
                                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iFolderIndex]++;
                                                                            iTotConvertedEmailsCount++;
                                                                            this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                                                        }
                                                                        catch (Exception exc)
                                                                        {
                                                                            String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                                            LogDll.WriteErrorLog(" " + sTemp + " in VC.2.029");
                                                                        }
                                                                    }
                                                                    break;
                                                                }
                                                                catch (Exception exc)
                                                                {
                                                                    String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                                    LogDll.WriteErrorLog(" " + sTemp + " in VC.2.030");
                                                                    if (tryCount >= 2)
                                                                    {
                                                                        // The fallback copy goes under the user's desktop,
                                                                        // in PRODUCTROOTDIR, PRODUCTNAMEDIR and the
                                                                        // destination path. CreateDirectory builds any
                                                                        // missing parent folders.
                                                                        string targetPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                                                        targetPath += (ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + IMAPDestPath); //No I18N
                                                                        if (!SystemIO.Directory.Exists(targetPath))
                                                                        {
                                                                            SystemIO.Directory.CreateDirectory(targetPath);
                                                                        }
                                                                        string subjectFileName = FileNameFromSubject(msg.Subject);
                                                                        string strFileName = targetPath + ConstantsDll.SLASH + subjectFileName + ConstantsDll.DOT_EML;
                                                                        // A name clash adds UNDERSCORE and a counter before
                                                                        // DOT_EML, for example Subject DOT_EML, then
                                                                        // Subject UNDERSCORE 1 DOT_EML, and so on. An empty
                                                                        // subject gives a file named only by the extension
                                                                        // and its counter variants.
                                                                        int idx1 = 1;
                                                                        while (SystemIO.File.Exists(strFileName))
                                                                        {
                                                                            strFileName = targetPath + ConstantsDll.SLASH + subjectFileName + ConstantsDll.UNDERSCORE + idx1.ToString() + ConstantsDll.DOT_EML;
                                                                            idx1++;
                                                                        }
                                                                        // If saving the EML throws, the exception leaves the
                                                                        // append loop to the catch below and the item is not
                                                                        // counted.
                                                                        msg.Save(strFileName, SaveOptions.DefaultEml);
                                                                        try
                                                                        {
                                                                            Constants.exporter.FailedEMailsPerFolderCountList[iFolderIndex]++;
                                                                            iTotFailedEmailsCount++;
                                                                            this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                                                        }
                                                                        catch (Exception exc1)
                                                                        {
                                                                            String sTemp1 = String.Format(ConstantsDll.ERROR_FORMAT, exc1);
                                                                            LogDll.WriteErrorLog(" " + sTemp1 + " in VC.2.031");
                                                                        }
                                                                        break;
                                                                    }
                                                                    tryCount++;
                                                                    if (iExportType == 16)
                                                                    {
                                                                        // The refresh is chosen by searching for 401 in the
                                                                        // formatted error text. A refresh that throws leaves
                                                                        // the loop through the surrounding catch, and the
                                                                        // item is not counted.
                                                                        if (sTemp.IndexOf("401") != -1)//No I18N
                                                                        {
                                                                            RefreshOfficeToken(16, strOffice365URINameTarget, ref folderInfo, strDestPath, "", "", false, false);//No I18N
                                                                            exportSO = Client;
                                                                        }
                                                                        else
                                                                        {
                                                                            // The five-second pause comes before the item number
                                                                            // is queued. The item is tried again later by the
                                                                            // retry pass after all pages are read.
                                                                            Thread.Sleep(5000);
                                                                            retryList.Add(ii);
                                                                            break;
                                                                        }
                                                                    }
                                                                }
                                                            } while (true);
                                                        }
                                                        catch (Exception exc)
                                                        {
                                                            String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                            LogDll.WriteErrorLog(" " + sTemp + " in VC.2.032");
                                                        }
                                                    }
                                                    catch (Exception exc)
                                                    {
                                                        String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                        LogDll.WriteErrorLog(" " + sTemp + " in VC.2.033");
                                                    }
                                                    try
                                                    {
                                                        if ((iExportType != 20) && (iExportType != 21))
                                                        {
                                                            // Progress is folder index times ProgressValue plus
                                                            // this folder's share for ii items. For example,
                                                            // ProgressValue 20, folder index 2, ii 5 and a total
                                                            // of 10 give 40 + 5 × 2 = 50. Types 20 and 21 never
                                                            // update this bar.
                                                            IntermediateProgress = (iFolderIndex * ProgressValue) + (ii * (ProgressValue / (Constants.exporter.TotEMailsPerFolderCountList[iFolderIndex])));
                                                            this.BeginInvokeOnMainThread(delegate { UpdateIntermediateProgressBar(); });
                                                        }
                                                    }
                                                    catch (Exception exc)
                                                    {
                                                        String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                        LogDll.WriteErrorLog(" " + sTemp + " in VC.2.034");
                                                    }
                                                    // Ends the page's item loop after the current item
                                                    // has been appended, saved or counted.
                                                    if (StopFlag)
                                                    {
                                                        break;
                                                    }
                                                }
                                                catch (Exception exc)
                                                {
                                                    String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                    LogDll.WriteErrorLog(" " + sTemp + " in VC.2.035");
                                                }
                                                i++;
                                            }
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                        LogDll.WriteErrorLog(" " + sTemp + " in VC.2.036");
                                        try
                                        {
                                            String strProgress = ConstantsDll.SEVENTHREE + iTotalMessages.ToString();
                                            if (strMailSubject.Length > 0)
                                            {
                                                strProgress = ConstantsDll.SEVENFOUR + mailSubject + "(" + strMailSubject + ConstantsDll.CLOSE_PAREN;
                                            }
                                        }
                                        catch (Exception exc1)
                                        {
                                            String sTemp1 = String.Format(ConstantsDll.ERROR_FORMAT, exc1);
                                            LogDll.WriteErrorLog(" " + sTemp1 + " in VC.2.037");
                                        }
                                    }

                                    // Progress is updated again for every item that reaches this
                                    // point, including filtered and failed ones, so the bar moves
                                    // even when nothing is appended.
                                    try
                                    {
                                        if ((iExportType != 20) && (iExportType != 21))
                                        {
                                            IntermediateProgress = (iForIndex * ProgressValue) + (ii * (ProgressValue / (Constants.exporter.TotEMailsPerFolderCountList[iForIndex])));
                                            this.BeginInvokeOnMainThread(delegate { UpdateIntermediateProgressBar(); });
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                        LogDll.WriteErrorLog(" " + sTemp + " in VC.2.038");
                                    }
                                }
                                // The next page is requested only when Graph gave an OdataNextLink
                                // and no stop or cap applies.
                                if (StopFlag || ((strProductType == ConstantsDll.TWOFIVE) && (iTotConvertedEmailsCount >= 25)) || string.IsNullOrEmpty(messageCollectionResponse.OdataNextLink))
                                {
                                    break;
                                }
                                // As with the first page, this request has no local catch; an
                                // exception ends the whole run through the outer catch.
                                task = Task.Run(() => Constants.exporter.GetMailFromFoldersNextPage(messageCollectionResponse, Constants.inputListFinFID[iForIndex])).GetAwaiter();
                                messageCollectionResponse = task.GetResult();
                                if (messageCollectionResponse != null)
                                {
                                    // iFlag1 is reset on every new page. The folder status after
                                    // the loop reads it, and STATUS_FAILED is chosen only when it
                                    // equals 2.
                                    iFlag1 = 0;
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        // Replay of the queued item numbers. Each ii is used as the message number
                        // for imap.DownloadEntireMessage, and the message goes through the same
                        // strip, check and append steps as above.
                        if (retryList.Count > 0)
                        {
                            for (int iii = 0; iii < retryList.Count; iii++)
                            {
                                ii = retryList[iii];
                                string strMailSubject = string.Empty;
                                string mailSubject = string.Empty;
                                try
                                {
                                    if (StopFlag)
                                    {
                                        break;
                                    }
                                    if ((strProductType == ConstantsDll.TWOFIVE) && (iTotConvertedEmailsCount >= 25))
                                    {
                                        break;
                                    }
                                    int iFolderIndex = iForIndex;
                                    MailMessage msg = null;
                                    Mime.MailMessage downloadedMessage = null;
                                    try
                                    {
                                        // A null download counts as a failure and the next queued
                                        // number is tried.
                                        downloadedMessage = imap.DownloadEntireMessage(ii, false);
                                        if (downloadedMessage == null)
                                        {
                                            iTotFailedEmailsCount++;
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[iFolderIndex]++;
                                                FailedList.Add(ii);
                                                this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                            }
                                            catch (Exception exc)
                                            {
                                                String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                LogDll.WriteErrorLog(" " + sTemp + " in VC.2.039");
                                            }
                                            continue;
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                        LogDll.WriteErrorLog(" " + sTemp + " in VC.2.040");
                                        try
                                        {
                                            // While there is no connection, an alert is queued on
                                            // the main thread and this thread polls every
                                            // ConstantsDll.ONHUDL milliseconds until
                                            // Connection1AlertResponse becomes 1. If the user's
                                            // answer leaves Connection1AlertFlag false, StopFlag
                                            // is set.
                                            while (!CheckForInternetConnection1())
                                            {
                                                Connection1AlertResponse = 0;
                                                this.BeginInvokeOnMainThread(delegate { Connection1Alert(); });
                                                while (Connection1AlertResponse != 1)
                                                {
                                                    Thread.Sleep(ConstantsDll.ONHUDL);
                                                }
                                                if (!Connection1AlertFlag)
                                                {
                                                    StopFlag = true;
                                                    break;
                                                }
                                            }
                                        }
                                        catch (Exception exc1)
                                        {
                                            String sTemp1 = String.Format(ConstantsDll.ERROR_FORMAT, exc1);
                                            LogDll.WriteErrorLog(" " + sTemp1 + " in VC.2.041");
                                        }
                                        // Ends the retry pass when the user chose not to go on
                                        // after the connection alert.
                                        if (!Connection1AlertFlag)
                                        {
                                            break;
                                        }
                                        // The item whose download threw is logged and counted as
                                        // failed before a new connection is tried.
                                        LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + ii.ToString() + ConstantsDll.LOG_FAILED_IN_FOLDER + inputFolder);
                                        iTotFailedEmailsCount++;
                                        Constants.exporter.FailedEMailsPerFolderCountList[iFolderIndex]++;
                                        FailedList.Add(ii);
                                        this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                        try
                                        {
                                            // The old connection is dropped and a new login is
                                            // tried. On success the same source folder is selected
                                            // again and its MessageCount becomes
                                            // iConvertedEMailsPerFolder, which the resume decision
                                            // below compares with ii.
                                            imap.Disconnect();
                                        }
                                        catch { }
                                        imap = null;
                                        try
                                        {
                                            Constants.exporter.Tab1NextThread_LoginForLib2(ref imap, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
                                        }
                                        catch (Exception exc1)
                                        {
                                            String sTemp1 = String.Format(ConstantsDll.ERROR_FORMAT, exc1);
                                            LogDll.WriteErrorLog(" " + sTemp1 + " in VC.2.042");
                                            imap = null;
                                        }
                                        if (imap != null)
                                        {
                                            LogDll.WriteErrorLog("Server Connected again");
                                            imap.SelectFolder(inputFolder);
                                            iConvertedEMailsPerFolder = imap.MessageCount;
                                        }
                                        continue;
                                    }

                                    var secureData = new System.IO.MemoryStream();
                                    // The MIME message is written to memory and rewound, so
                                    // MailMessage.Load reads it from the start.
                                    downloadedMessage.SaveMessage(secureData);
                                    secureData.Position = 0;
                                    msg = MailMessage.Load(secureData);
                                    if (msg == null)
                                    {
                                        iTotFailedEmailsCount++;
                                        try
                                        {
                                            Constants.exporter.FailedEMailsPerFolderCountList[iFolderIndex]++;
                                            FailedList.Add(ii);
                                            this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                        }
                                        catch (Exception exc)
                                        {
                                            String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                            LogDll.WriteErrorLog(" " + sTemp + " in VC.2.044");
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                        try
                                        {
                                            mailSubject = ii.ToString();
                                            strMailSubject = msg.Subject + ConstantsDll.UNDERSCORE + msg.From + ConstantsDll.UNDERSCORE + msg.Date;
                                        }
                                        catch (Exception exc)
                                        {
                                            String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                            LogDll.WriteErrorLog(" " + sTemp + " in VC.2.045");
                                        }
                                        try
                                        {
                                            try
                                            {
                                                msg.BodyEncoding = Encoding.UTF8;
                                            }
                                            catch (Exception exc)
                                            {
                                                String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                LogDll.WriteErrorLog(" " + sTemp + " in VC.2.046");
                                            }
                                            // Here only msg is emptied, because this path appends
                                            // msg itself rather than a MAPI form.
                                            if (T3C2 == true&&T3C22==true)//remove attachments
                                            {
                                                try
                                                {
                                                    msg.Body = "";
                                                    msg.HtmlBody = "";
                                                }
                                                catch (Exception exc)
                                                {
                                                    String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                    LogDll.WriteErrorLog(" " + sTemp + " in VC.2.047");
                                                }
                                                try
                                                {
                                                    if ((msg.Attachments != null) && (msg.Attachments.Count > 0))
                                                    {
                                                        msg.Attachments.Clear();
                                                    }
                                                }
                                                catch (Exception exc)
                                                {
                                                    String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                    LogDll.WriteErrorLog(" " + sTemp + " in VC.2.048");
                                                }
                                                try
                                                {
                                                    if ((msg.LinkedResources != null) && (msg.LinkedResources.Count > 0))
                                                    {
                                                        msg.LinkedResources.Clear();
                                                    }
                                                }
                                                catch (Exception exc)
                                                {
                                                    String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                    LogDll.WriteErrorLog(" " + sTemp + " in VC.2.049");
                                                }
                                            }
                                            try
                                            {
                                                try
                                                {
                                                    bool bSuccess = false;
                                                    try
                                                    {
                                                        bSuccess = Constants.exporter.IsMessageEmptyAsEml(msg);
                                                        if (!bSuccess)
                                                        {
                                                            Constants.exporter.FailedEMailsPerFolderCountList[iFolderIndex]++;
                                                            iTotFailedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                                        }
                                                    }
                                                    catch (Exception exc)
                                                    {
                                                        String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                        LogDll.WriteErrorLog(" " + sTemp + " in VC.2.055");
                                                        try
                                                        {
                                                            Constants.exporter.FailedEMailsPerFolderCountList[iFolderIndex]++;
                                                            iTotFailedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                                        }
                                                        catch (Exception exc1)
                                                        {
                                                            String sTemp1 = String.Format(ConstantsDll.ERROR_FORMAT, exc1);
                                                            LogDll.WriteErrorLog(" " + sTemp1 + " in VC.2.056");
                                                        }
                                                    }
                                                    // Unlike the first append loop, any error that is
                                                    // not a type-16 401 retries at once, with no pause
                                                    // and no queueing. The error seen once tryCount has
                                                    // reached 2 saves the message to the desktop and
                                                    // counts it as failed.
                                                    int tryCount = 0;
                                                    do
                                                    {
                                                        try
                                                        {
                                                            if (SkipFile)
                                                            {
                                                                StopFlag = true;
                                                            }
                                                            if (bSuccess)
                                                            {
                                                                string StrUID = string.Empty;
                                                                Client.AppendMessage(folderInfo.Uri,  msg);
                                                                try
                                                                {
                                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iFolderIndex]++;
                                                                    iTotConvertedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                                                }
                                                                catch (Exception exc)
                                                                {
                                                                    String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                                    LogDll.WriteErrorLog(" " + sTemp + " in VC.2.057");
                                                                }
                                                            }
                                                            break;
                                                        }
                                                        catch (Exception exc)
                                                        {
                                                            String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                            LogDll.WriteErrorLog(" " + sTemp + " in VC.2.058");
                                                            if (tryCount >= 2)
                                                            {
                                                                string targetPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                                                targetPath += (ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + IMAPDestPath); //No I18N
                                                                if (!SystemIO.Directory.Exists(targetPath))
                                                                {
                                                                    SystemIO.Directory.CreateDirectory(targetPath);
                                                                }
                                                                string subjectFileName = FileNameFromSubject(msg.Subject);
                                                                string strFileName = targetPath + ConstantsDll.SLASH + subjectFileName + ConstantsDll.DOT_EML;
                                                                int idx1 = 1;
                                                                while (SystemIO.File.Exists(strFileName))
                                                                {
                                                                    strFileName = targetPath + ConstantsDll.SLASH + subjectFileName + ConstantsDll.UNDERSCORE + idx1.ToString() + ConstantsDll.DOT_EML;
                                                                    idx1++;
                                                                }
                                                                msg.Save(strFileName, SaveOptions.DefaultEml);
                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iFolderIndex]++;
                                                                    iTotFailedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(delegate { UpdateExportStatus(); });
                                                                }
                                                                catch (Exception exc1)
                                                                {
                                                                    String sTemp1 = String.Format(ConstantsDll.ERROR_FORMAT, exc1);
                                                                    LogDll.WriteErrorLog(" " + sTemp1 + " in VC.2.059");
                                                                }
                                                                break;
                                                            }
                                                            tryCount++;
                                                            // A 401 on type 16 refreshes the token before the
                                                            // next attempt. The refreshed client is taken into
                                                            // exportSO, while the append itself goes through
                                                            // Client.
                                                            if (iExportType == 16 && sTemp.IndexOf("401") != -1)//No I18N
                                                            {
                                                                RefreshOfficeToken(16, strOffice365URINameTarget, ref folderInfo, strDestPath, "", "", false, false);//No I18N
                                                                exportSO = Client;
                                                            }
                                                        }
                                                    } while (true);
                                                }
                                                catch (Exception exc)
                                                {
                                                    String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                    LogDll.WriteErrorLog(" " + sTemp + " in VC.2.060");
                                                }
                                            }
                                            catch (Exception exc)
                                            {
                                                String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                LogDll.WriteErrorLog(" " + sTemp + " in VC.2.061");
                                            }
                                            try
                                            {
                                                if ((iExportType != 20) && (iExportType != 21))
                                                {
                                                    IntermediateProgress = (iFolderIndex * ProgressValue) + (ii * (ProgressValue / (Constants.exporter.TotEMailsPerFolderCountList[iFolderIndex])));
                                                    this.BeginInvokeOnMainThread(delegate { UpdateIntermediateProgressBar(); });
                                                }
                                            }
                                            catch (Exception exc)
                                            {
                                                String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                                LogDll.WriteErrorLog(" " + sTemp + " in VC.2.063");
                                            }
                                            if (StopFlag)
                                            {
                                                break;
                                            }
                                        }
                                        catch (Exception exc)
                                        {
                                            String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                            LogDll.WriteErrorLog(" " + sTemp + " in VC.2.065");
                                        }
                                        i++;
                                    }
                                }
                                catch (Exception exc)
                                {
                                    String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                    LogDll.WriteErrorLog(" " + sTemp + " in VC.2.066");
                                    try
                                    {
                                        String strProgress = ConstantsDll.SEVENTHREE + iTotalMessages.ToString();
                                        if (strMailSubject.Length > 0)
                                        {
                                            strProgress = ConstantsDll.SEVENFOUR + mailSubject + "(" + strMailSubject + ConstantsDll.CLOSE_PAREN;
                                        }
                                    }
                                    catch (Exception exc1)
                                    {
                                        String sTemp1 = String.Format(ConstantsDll.ERROR_FORMAT, exc1);
                                        LogDll.WriteErrorLog(" " + sTemp1 + " in VC.2.067");
                                    }
                                }
                                try
                                {
                                    if ((iExportType != 20) && (iExportType != 21))
                                    {
                                        // Same progress formula as in the first pass, using the
                                        // retried item number as the numerator.
                                        IntermediateProgress = (iForIndex * ProgressValue) + (ii * (ProgressValue / (Constants.exporter.TotEMailsPerFolderCountList[iForIndex])));
                                        this.BeginInvokeOnMainThread(delegate { UpdateIntermediateProgressBar(); });
                                    }
                                }
                                catch (Exception exc)
                                {
                                    String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                                    LogDll.WriteErrorLog(" " + sTemp + " in VC.2.068");
                                }
                            }
                        }
                        NewFailedList.Clear();
                        // ii holds either the last item number reached or the last retried index. The
                        // folder keeps its resume entry when ii is below
                        // iConvertedEMailsPerFolder, and the entry is removed otherwise. Both
                        // info-file writes run on the main thread.
                        if (ii < iConvertedEMailsPerFolder)
                        {
                            // For example, after a reconnect with MessageCount 50 and a last ii of
                            // 12, 12 is below 50 and the entry is kept with 12. The queued write
                            // may run after the next folder has started.
                            this.BeginInvokeOnMainThread(delegate { LogDll.AddEntryToInfoFile(sScanInfoStr, ii); });
                        }
                        else
                        {
                            this.BeginInvokeOnMainThread(delegate { LogDll.RemoveEntryFromInfoFile(sScanInfoStr); });
                        }
                    }
                    // A stop marks the folder STATUS_STOPPED before any other outcome is checked, even
                    // if all of its items were copied.
                    if (StopFlag)
                    {
                        // Overwrites the STATUS_IN_PROGRESS entry inserted for this folder.
                        Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.STATUS_STOPPED;
                    }
                    else
                    {
                        if (iFlag1 == 2)
                        {
                            Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.STATUS_FAILED;
                        }
                        else
                        {
                            Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.STATUS_COMPLETED;
                        }
                    }

                    // Overall progress is set to the end of this folder. For example,
                    // ProgressValue 20 at folder index 2 gives 60.
                    Progress = ProgressValue * (iForIndex + 1);
                    this.BeginInvokeOnMainThread(delegate { UpdateProgressBar(); });

                    // Per-folder summary in the log: folder name, converted count, failed count,
                    // then failure details and the total item count.
                    LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[iForIndex]);
                    LogDll.WriteLog(ConstantsDll.LOG_CONVERTED_EMAILS + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]);
                    LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAILS + Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]);
                    try
                    {
                        if (FailedSub.Count > 0)
                        {
                            LogDll.WriteLog("Messages failed: ");
                            int i12 = 0;
                            // FailedSub and FailedDate are read in parallel by position. They are
                            // filled in separate try blocks and can differ in length, so each read
                            // has its own empty catch and a missing date only drops that line.
                            foreach (string s in FailedSub)
                            {
                                try
                                {
                                    LogDll.WriteLog("Message Sub: " + FailedSub[i12]);
                                }
                                catch { }
                                try
                                {
                                    LogDll.WriteLog("Message Date: " + FailedDate[i12]);
                                }
                                catch { }
                                LogDll.WriteLog("\n\n");
                                i12++;
                            }
                        }
                    }
                    catch { }
                    if (NewFailedList.Count > 0)
                    {
                        string strTemp2 = "";
                        foreach (int i1 in NewFailedList)
                        {
                            if (strTemp2.Length < 1)
                            {
                                strTemp2 = i1.ToString();
                            }
                            else
                            {
                                strTemp2 = strTemp2 + ", " + i1.ToString();
                            }
                        }
                        LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAIL_NUMBERS + strTemp2);
                    }
                    // Failed item numbers from FailedList are listed only when iLibFlag is 2, as a
                    // comma-separated list. For example, items 4 and 9 give "4, 9".
                    if (iLibFlag == 2 && FailedList.Count > 0)
                    {
                        string strTemp2 = "";
                        foreach (int i1 in FailedList)
                        {
                            if (strTemp2.Length < 1)
                            {
                                strTemp2 = i1.ToString();
                            }
                            else
                            {
                                strTemp2 = strTemp2 + ", " + i1.ToString();
                            }
                        }
                        LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAIL_NUMBERS + strTemp2);
                    }
                    LogDll.WriteLog(ConstantsDll.LOG_TOTAL_EMAILS + Constants.exporter.TotEMailsPerFolderCountList[iForIndex]);
                    LogDll.WriteLog(ConstantsDll.SIX);
                    LogDll.WriteLog(ConstantsDll.CRLF);
                    // Both counters move forward only after the summary, keeping iForIndex aligned
                    // with the next folder's entries.
                    iCurMsgFilesCount++;
                    iForIndex++;
                }

                // Closes whichever client the iLibFlag value calls for. An error here is logged
                // and does not stop the completion steps.
                try
                {
                    if ((iLibFlag == 1) && imap != null)
                    {
                        imap.Disconnect();
                    }
                    if ((iLibFlag == 2) && imapClient != null)
                    {
                        imapClient.Dispose();
                    }
                }
                catch (Exception exc)
                {
                    String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                    LogDll.WriteErrorLog(" " + sTemp + " in VC.2.097");
                }
                // Normal end: the completion flag is set and the completion handler and start
                // button are queued on the main thread.
                bMainThreadComplete = true;
                this.BeginInvokeOnMainThread(delegate { MainThreadCompleteProc(); });
                this.BeginInvokeOnMainThread(delegate { EnableStartBackupButton(); });
            }
            catch (Exception exc2)
            {
                // Any exception not caught inside the loop ends the whole run here. The same
                // cleanup and completion steps as the normal end run, so the UI is unlocked, and
                // an access-denied error also shows the folder alert.
                String sTemp = String.Format(ConstantsDll.ERROR_FORMAT, exc2);
                LogDll.WriteErrorLog(" " + sTemp + " in VC.2.098");
                if (sTemp.IndexOf(ConstantsDll.ERR_ACCESS_DENIED) != -1)
                {
                    this.BeginInvokeOnMainThread(delegate { CreatFolderFailedAlert(); });
                }
                try
                {
                    if ((iLibFlag == 1) && imap != null)
                    {
                        imap.Disconnect();
                    }
                    if ((iLibFlag == 2) && imapClient != null)
                    {
                        imapClient.Dispose();
                    }
                }
                catch (Exception exc)
                {
                    String sTemp1 = String.Format(ConstantsDll.ERROR_FORMAT, exc);
                    LogDll.WriteErrorLog(" " + sTemp1 + " in VC.2.099");
                }
                bMainThreadComplete = true;
                this.BeginInvokeOnMainThread(delegate { MainThreadCompleteProc(); });
                this.BeginInvokeOnMainThread(delegate { EnableStartBackupButton(); });
            }

        }

        /// <summary>
        /// Turns a subject into a file name for the desktop fallback copies. Each character that
        /// the platform reports as invalid in file names, and every forward or back slash, becomes
        /// an underscore. For example, "Q1/Q2\notes" becomes "Q1_Q2_notes". A null or empty subject
        /// gives an empty name, so the caller's file is named only by its extension and counter.
        /// </summary>
        private static string FileNameFromSubject(string subject)
        {
            if (string.IsNullOrEmpty(subject))
            {
                return string.Empty;
            }
            // The platform list is checked first; the explicit slash tests also replace both slash
            // forms where the list leaves one of them out.
            char[] invalidChars = SystemIO.Path.GetInvalidFileNameChars();
            StringBuilder sb = new StringBuilder(subject.Length);
            foreach (char c in subject)
            {
                // Each character maps to exactly one output character, so the result has the same
                // length as the subject.
                sb.Append((Array.IndexOf(invalidChars, c) >= 0 || c == '/' || c == '\\') ? '_' : c);
            }
            return sb.ToString();
        }
    }
}
