using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using AppKit;
using Foundation;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Microsoft.Identity.Client;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Net.NetworkInformation;
using System.Text;
using System.Net.Mail;
using System.Security;
using MailBee.ImapMail;
using MailBee.Mime;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Runs as a BackgroundWorker DoWork handler, so it executes on a worker thread and must
        /// not touch views directly. It ends in one of three ways. The first is an early return
        /// when the destination root folder or the source login fails. The second is a normal pass
        /// over the folders of inputListFin, possibly cut short by StopFlag or by the
        /// converted-message cap. The third is the outer catch. The normal pass and the outer catch
        /// both close the active source client, set bMainThreadComplete and queue
        /// MainThreadCompleteProc and EnableStartBackupButton.
        /// </summary>
        private void bkThreadTab4Next_DoWorkOffice365(object sender, DoWorkEventArgs eArgs)
        {
            // Both source clients are declared here, outside every try block, so the closing code
            // after the folder loop and in the outer catch can reach them. That code closes only
            // the one that matches iLibFlag: objMailBeeClient when it is 1, objClient when it is
            // 2.
            ImapClient objClient = null;
            Imap objMailBeeClient = null;
            // The start banner is written in its own try block. A logging failure is recorded
            // under code VC.2.001, and the export still goes ahead.
            try
            {
                LogDll.WriteLog(ConstantsDll.FIVE);
                LogDll.WriteLog(ConstantsDll.SIX);
                // The timestamp uses DateTime.ToString() with no format argument, so its text
                // follows the current culture.
                LogDll.WriteLog(ConstantsDll.SEVEN + DateTime.Now.ToString());
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.CRLF);
            }
            catch (System.Exception ex)
            {
                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.001");
            }
            // Everything from here to the end of the run sits in one try block. Any exception that
            // no inner catch handles lands in the outer catch, which still closes the source
            // client and restores the start button.
            try
            {
                // The export type is turned into text only for the log. The numeric iExportType
                // itself drives every branch below, for example the choice of parent folder, the
                // token refresh and which export types append in the Aspose path.
                string sExportType = Constants.exporter.GetExportTypeString(iExportType);
                LogDll.WriteLog(ConstantsDll.THREE + sExportType);
                LogDll.WriteLog(ConstantsDll.CRLF);
                ThreadInitializaion();
                // Progress and upload counters live partly in static ConstantsDll fields and
                // partly in this controller. They are zeroed here so that values from an earlier
                // run in the same process do not carry over into this one.
                ConstantsDll.iFileIndexForProgress = 0;
                ConstantsDll.iLastUpload = 0;
                ConstantsDll.lUploadFiles.Clear();
                iUploadCount = 0;
                bIsThreadRunning = false;
                DateTime dtNow = DateTime.Now;
                // GetDateTimeFormats() with no arguments returns the standard formats of dtNow for
                // the current culture. Entry 15 of that array becomes part of the destination root
                // name, so the name depends on both the culture and the time the run starts. The
                // same entry is reused later for RootPathForDropBox.
                string[] strDateFormats = dtNow.GetDateTimeFormats();
                ConstantsDll.strDestRoot = strDestFilePathTab3;
                string strDateStr = strDateFormats[15];
                // DFP, the destination root folder name, is PRODUCTROOTDIR plus UNDERSCORE plus
                // that date text. DFP is the folder made on the destination side when bDF is
                // false. It is also the first level of every IMAPDestPath, which in turn shapes
                // the local EML fallback path.
                DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + strDateStr;
                // imapServer starts as the current Client and is passed by ref to CreateEWSFolder,
                // so that call can replace it. After every token refresh it is read again from
                // Client.
                IEWSClient imapServer = Client;
                string sFolder = string.Empty;
                // sFolder is the parent under which DFP is looked up or created, and later the
                // parent passed to CreateEWSFolder for each source folder. For type 16 it stays
                // empty. For types 22 and 26 it is the mailbox RootUri when bPMailBox is set, and
                // the constant EIGHT otherwise. Every other type uses RootUri. For example,
                // iExportType 22 with bPMailBox false gives EIGHT, while 26 with bPMailBox true
                // gives RootUri.
                if (iExportType == 16 || iExportType == 22 || iExportType == 26)
                {
                    if (iExportType != 16)
                    {
                        if (bPMailBox)
                        {
                            sFolder = mailboxInfo.RootUri;
                        }
                        else
                        {
                            sFolder = ConstantsDll.EIGHT;
                        }
                    }
                }
                else
                {
                    sFolder = mailboxInfo.RootUri;
                }
                try
                {
                    // With bDF set, no dated root folder is made on the destination. Folders are
                    // created later straight from the source paths under sFolder, and DFP is only
                    // used as a prefix of IMAPDestPath.
                    if (bDF == false)
                    {

                        // An existing folder named DFP under sFolder is reused. Its info is read
                        // into RootFolder, so a second run that produces the same date text writes
                        // into the same root folder.
                        if (imapServer.FolderExists(sFolder, DFP))
                        {
                            RootFolder = imapServer.GetFolderInfo(DFP);
                        }
                        else
                        {
                            // Otherwise the folder is created under sFolder, and the returned
                            // folder info becomes RootFolder.
                            RootFolder = imapServer.CreateFolder(sFolder, DFP);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.002");
                    // Only exceptions whose text contains ERR_ACCESS_DENIED raise the folder-creation
                    // alert. Every other failure here still ends the run quietly, with only the
                    // buttons reset.
                    if (strMessage.IndexOf(ConstantsDll.ERR_ACCESS_DENIED) != -1)
                    {
                        this.BeginInvokeOnMainThread(() =>
                        {
                            CreatFolderFailedAlert();
                        });
                    }
                    // After a root-folder failure the run is over. The completion flag is set and
                    // the X and start buttons are restored. The method then returns before any
                    // source login, so no client needs closing at this point.
                    bMainThreadComplete = true;
                    this.BeginInvokeOnMainThread(() =>
                    {
                        ShowXButton();
                    });
                    this.BeginInvokeOnMainThread(() =>
                    {
                        EnableStartBackupButton();
                    });
                    return;
                }
                // Per-run positions are reset once the root folder is ready. iForIndex indexes the
                // parallel per-folder lists of Constants.exporter and must match the position of
                // the current entry of inputListFin. IntermediateProgress and the display counters
                // start again from zero.
                iForIndex = 0;
                IntermediateProgress = 0;
                iCurMsgFilesCount = 0;
                iFileCountForDispaly = 0;
                iCurThreadCount = 0;
                // iLibFlag picks the source library. A value of 1 tries MailBee first and falls
                // back to the Aspose ImapClient. A value of 2 uses the Aspose client only. Any
                // other value skips login entirely, leaving both clients null, and the later
                // iLibFlag branches read no messages.
                if (iLibFlag == 1)
                {
                    try
                    {
                        // A return value of 1 from the MailBee login is treated as a connection
                        // failure. Connection1AlertResponse is cleared, Connection1Alert1 is
                        // queued and the worker returns at once. Any other return value continues,
                        // and then only objMailBeeClient decides whether the fallback runs.
                        if (Constants.exporter.Tab1NextThread_LoginForLib2(ref objMailBeeClient, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource) == 1)
                        {
                            Connection1AlertResponse = 0;
                            this.BeginInvokeOnMainThread(() =>
                            {
                                Connection1Alert1();
                            });
                            return;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.003");
                        // An exception during the MailBee login is logged and the client is forced
                        // to null. That null sends control to the Aspose fallback just below.
                        objMailBeeClient = null;
                    }
                    // The fallback runs whenever no MailBee client exists, whether the login threw
                    // or returned without setting one. Tab1NextThread_Login fills objClient by
                    // ref. A null result ends the worker with no further UI calls.
                    if (objMailBeeClient == null)
                    {
                        try
                        {
                            Tab1NextThread_Login(ref objClient);
                        }
                        catch (System.Exception ex)
                        {
                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.004");
                            objClient = null;
                        }
                        if (objClient == null)
                        {
                            return;
                        }
                        else
                        {
                            // Switching iLibFlag to 2 makes every later branch use objClient
                            // instead of the MailBee client. That covers the folder open, the
                            // message loop, the failed-number log and the final cleanup. Because
                            // iLibFlag is a field, the switch also outlasts this call.
                            iLibFlag = 2;
                        }
                    }
                }
                else if (iLibFlag == 2)
                {
                    // With iLibFlag 2, the Aspose client is the only option. A failed or thrown
                    // login leaves objClient null, and the worker returns.
                    try
                    {
                        Tab1NextThread_Login(ref objClient);
                    }
                    catch (System.Exception ex)
                    {
                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.004");
                        objClient = null;
                    }
                    if (objClient == null)
                    {
                        return;
                    }
                }
                // The start button is disabled only after a source login has succeeded. The
                // login-failure returns above therefore leave the button as it was.
                this.BeginInvokeOnMainThread(() =>
                {
                    DisableStartBackupButton();
                });
                // The dated root name and its date part are stored in static ConstantsDll fields,
                // using the same date entry that built DFP.
                ConstantsDll.PathForDropBox = DFP;
                ConstantsDll.RootPathForDropBox = strDateFormats[15];
                // Each entry of inputListFin is a source folder path. Every path through the loop
                // body that does not break raises iForIndex by exactly one, whether the folder is
                // skipped as empty, marked failed or exported. So iForIndex keeps pointing at the
                // entry being processed and at the matching slot in TotEMailsPerFolderCountList.
                foreach (string sFilePathMbox in Constants.exporter.inputListFin)
                {
                    string sFolderInVar = sFilePathMbox;
                    // When MailBeeDelimeter equals the text of THIRTEEN, every occurrence of TWO
                    // is removed from sFolderInVar. That cleaned name is used for display, the
                    // resume key and the destination path. sFilePathMbox itself is left unchanged
                    // and is still the name used to select the source folder.
                    if (MailBeeDelimeter == ConstantsDll.THIRTEEN.ToString())
                    {
                        sFolderInVar = sFolderInVar.Replace(ConstantsDll.TWO, "");
                    }
                    // Per-folder state is reset at the top of each iteration. This covers the
                    // progress index and FailedList, which gathers the numbers of messages that
                    // failed in the folder now starting.
                    ConstantsDll.iFileIndexForProgress = 0;
                    FailedList.Clear();

                    // sScanInfoStr is the resume key: selectedSource, the source account and the
                    // cleaned folder name, joined by TWOFOUR. It is declared inside the loop, so
                    // each queued lambda that writes or removes a resume entry captures the key of
                    // its own folder, not that of a later one.
                    string sScanInfoStr = selectedSource + ConstantsDll.TWOFOUR + Tab1SourceEmail + ConstantsDll.TWOFOUR + sFolderInVar;
                    bool bIsContinueExport = false;
                    // iStartIndex is the first message number the MailBee loop reads. It defaults
                    // to 1, and only the resume lookup below can change it.
                    int iStartIndex = 1;
                    try
                    {
                        if (bResume)
                        {
                            // FindEntryInInfoFile looks up this key and writes the start index and
                            // the continue flag through ref. If the lookup throws, the start goes
                            // back to 1, so the folder is read from its first message.
                            LogDll.FindEntryInInfoFile(sScanInfoStr, ref iStartIndex, ref bIsContinueExport);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.005");
                        iStartIndex = 1;
                    }
                    // The run stops before a folder starts when StopFlag is set, or when
                    // strProductType equals TWOFIVE and 25 messages have already been converted.
                    // The same test repeats before each message and each page, so the cap can also
                    // end the run in the middle of a folder. Breaking here leaves the remaining
                    // folders with no entries in the per-folder count and status lists.
                    if (StopFlag == true || (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25))
                    {
                        break;
                    }
                    // The display name is inserted into curFolderList at the current index before
                    // the empty-folder test, so skipped folders are listed too.
                    curFolder = sFolderInVar;
                    curFolderList.Insert(iForIndex, sFolderInVar);
                    // A folder is skipped when EmptyFolderFlag is false and its counted total is
                    // 0. It gets zero counts and the FIFTEEN status, is added to
                    // iTotFoldersSkippedCount, and no destination folder is created. With
                    // EmptyFolderFlag set, empty folders take the normal path, so their
                    // destination folders are still made.
                    if ((EmptyFolderFlag == false) && (Constants.exporter.TotEMailsPerFolderCountList[iForIndex] == 0))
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
                    }
                    else
                    {
                        // With bDF false, the Exchange path is DFP + SLASH + the source folder. With
                        // bDF true, the source folder path is used as it is, and optionally
                        // translated below.
                        string sTempFolderInCode = sFolderInVar;
                        if (bDF == false)
                        {
                            sTempFolderInCode = DFP;
                            sTempFolderInCode = sTempFolderInCode + ConstantsDll.SLASH + sFolderInVar;
                        }
                        // exchangeFolderInfo1 receives the created or found destination folder by
                        // ref from CreateEWSFolder or RefreshOfficeToken. In the MailBee path, its
                        // Uri is where every message of this folder is appended.
                        ExchangeFolderInfo exchangeFolderInfo1 = new ExchangeFolderInfo();
                        if (bDF == false)
                        {
                            int iUploadIndex = 0;
                            int iUploadFlag = 0;
                            int iReturnValue = 0;
                            do
                            {
                                // CreateEWSFolder is tried at most twice. A return of 0 ends the
                                // loop. A return of 2 while iExportType is 16 refreshes the token
                                // before the second try, and any other nonzero return simply tries
                                // again. For example, a return of 2 followed by 0 gives one
                                // refresh and then a created folder.
                                iReturnValue = Constants.exporter.CreateEWSFolder(ref imapServer, sTempFolderInCode, sFolder, ref exchangeFolderInfo1);
                                if (iReturnValue == 2 && iExportType == 16)
                                {
                                    try
                                    {
                                        // RefreshOfficeToken receives the target name, this folder
                                        // path and exchangeFolderInfo1 by ref, with empty strings
                                        // and false for the remaining arguments.
                                        RefreshOfficeToken(16, strOffice365URINameTarget, ref exchangeFolderInfo1, sTempFolderInCode, "", "", false, false);
                                    }
                                    catch (System.Exception ex)
                                    {
                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.008");
                                        // If the token refresh throws, the folder is marked with
                                        // status STATUS_FAILED and skipped without reading any
                                        // messages.
                                        iUploadFlag = 1;
                                        break;
                                    }
                                    // Client is read again after the refresh, so the next
                                    // CreateEWSFolder call and the later appends use the client
                                    // held in that field.
                                    imapServer = Client;
                                }
                                iUploadIndex++;

                            } while (iReturnValue != 0 && iUploadIndex < 2);

                            // The failed folder is logged with FOURNINE, EIGHTNINE and NINETY
                            // under its name. It is given zero counts so the per-folder lists stay
                            // aligned with iForIndex, and it still counts toward
                            // iFileCountForDispaly.
                            if (iUploadFlag == 1)
                            {
                                Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                                Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                                Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.STATUS_FAILED);
                                LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[iForIndex]);
                                LogDll.WriteLog(ConstantsDll.FOURNINE);
                                LogDll.WriteLog(ConstantsDll.EIGHTNINE);
                                LogDll.WriteLog(ConstantsDll.NINETY);
                                LogDll.WriteLog(ConstantsDll.CRLF);
                                iFileCountForDispaly++;
                                iForIndex++;
                                continue;
                            }
                            // IMAPDestPath, the DFP-prefixed path, is also the relative path of
                            // the local EML fallback folder for this source folder.
                            IMAPDestPath = sTempFolderInCode;
                        }
                        else
                        {
                            // The path is split on the separator SLASH and each segment is
                            // translated on its own. A segment with no translation keeps its
                            // original text. For example, "A" + SLASH + "B", where only "A"
                            // translates to "X", becomes "X" + SLASH + "B".
                            if (ChangeLangFlag == true && selectedLang != ConstantsDll.NINEONE)
                            {
                                string sTempFolder = sTempFolderInCode;
                                string sTempFolderInDF1 = string.Empty;
                                // iStartIndex1 starts at 1 only so that the loop runs at least
                                // once. Each pass finds the next SLASH, translates the text before
                                // it, appends the result to sTempFolderInDF1, and cuts that text
                                // and the separator off with Remove. When no SLASH remains, the
                                // rest is translated as the last segment and IndexOf has already
                                // set iStartIndex1 to -1, so the loop ends. For example, a path of
                                // three segments takes three passes.
                                int iStartIndex1 = 1;
                                while (iStartIndex1 != -1)
                                {
                                    iStartIndex1 = sTempFolder.IndexOf(ConstantsDll.SLASH);
                                    if (iStartIndex1 != -1)
                                    {
                                        string sTempFolderInTranslate = sTempFolder.Substring(0, iStartIndex1);
                                        string sTempFolderInTranslateRes = string.Empty;
                                        sTempFolderInTranslateRes = Constants.exporter.ReturnLanguageText(ref sTempFolderInTranslate, selectedLang);
                                        if (sTempFolderInTranslateRes.Length > 0)
                                            sTempFolderInTranslate = sTempFolderInTranslateRes;
                                        // The first segment is added without a leading SLASH and
                                        // later ones with it, so the rebuilt path keeps the shape
                                        // of the source path. The test is on the length of
                                        // sTempFolderInDF1, so an empty first segment from a
                                        // leading SLASH leaves it empty and drops that separator.
                                        // For example, SLASH + "A" becomes "A".
                                        if (sTempFolderInDF1.Length == 0)
                                        {
                                            sTempFolderInDF1 += sTempFolderInTranslate;
                                        }
                                        else
                                        {
                                            sTempFolderInDF1 = sTempFolderInDF1 + ConstantsDll.SLASH + sTempFolderInTranslate;
                                        }
                                        sTempFolder = sTempFolder.Remove(0, iStartIndex1 + 1);
                                    }
                                    else
                                    {
                                        string sTempFolderInTranslate = sTempFolder;
                                        string sTempFolderInTranslateRes = string.Empty;
                                        sTempFolderInTranslateRes = Constants.exporter.ReturnLanguageText(ref sTempFolderInTranslate, selectedLang);
                                        if (sTempFolderInTranslateRes.Length > 0)
                                            sTempFolderInTranslate = sTempFolderInTranslateRes;
                                        if (sTempFolderInDF1.Length == 0)
                                        {
                                            sTempFolderInDF1 += sTempFolderInTranslate;
                                        }
                                        else
                                        {
                                            sTempFolderInDF1 = sTempFolderInDF1 + ConstantsDll.SLASH + sTempFolderInTranslate;
                                        }
                                    }
                                }
                                // The rebuilt path replaces the original only when it is
                                // non-empty, so a path that yields no text keeps its untranslated
                                // form.
                                if (sTempFolderInDF1.Length > 0)
                                {
                                    sTempFolderInCode = sTempFolderInDF1;
                                }
                            }
                            // With bDF set, the destination folder is created once from the
                            // possibly translated source path under sFolder, with no retry or
                            // token refresh. DFP is put in front for IMAPDestPath, so the local
                            // fallback layout matches the one used when bDF is false.
                            Constants.exporter.CreateEWSFolder(ref imapServer, sTempFolderInCode, sFolder, ref exchangeFolderInfo1);
                            IMAPDestPath = DFP + ConstantsDll.SLASH + sTempFolderInCode;
                        }
                        // iFileCountForDispaly counts every folder reached, including skipped and
                        // failed ones. iCurConvertedEMailsPerFolder is zeroed for the new folder.
                        iFileCountForDispaly++;
                        iCurConvertedEMailsPerFolder = 0;
                        // Counters for the folder are inserted at iForIndex, and the status starts
                        // as STATUS_IN_PROGRESS until the outcome is known.
                        Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                        Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                        Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.STATUS_IN_PROGRESS);
                        // BeginInvokeOnMainThread only queues the lambda and returns, so this
                        // catch covers errors in queuing. An exception inside UpdateExportStatus
                        // happens later on the main thread and is not caught here. The same holds
                        // for every queued UI update in this method.
                        try
                        {
                            this.BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportStatus();
                            });
                        }
                        catch (System.Exception ex)
                        {
                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.009");
                        }
                        // Thirty messages are listed per page in the Aspose path. The MailBee path
                        // reads messages one at a time by number and does not use pages.
                        int iPageSize = 30;
                        int iTotalMesages = 0;
                        PageSettings pageSettings = null;
                        ImapPageInfo iPages = null;
                        ImapMessageInfoCollection messages = null;
                        try
                        {
                            // The source folder is selected with the original sFilePathMbox, not
                            // the cleaned display name. MailBee reports the message count at
                            // selection time, and that count becomes the upper bound of the
                            // message loop.
                            if (iLibFlag == 1)
                            {
                                objMailBeeClient.SelectFolder(sFilePathMbox);
                                iTotalMesages = objMailBeeClient.MessageCount;
                            }
                            else if (iLibFlag == 2)
                            {
                                objClient.SelectFolder(sFilePathMbox);
                                // Pages are requested with ascending sorting. The items of the
                                // listed page become the messages enumerated below, and later
                                // pages come from iPages.NextPage.
                                pageSettings = new PageSettings { AscendingSorting = true };

                                iPages = objClient.ListMessagesByPage(iPageSize, pageSettings);
                                iPages = objClient.ListMessagesByPage(iPageSize, pageSettings);
                                messages = iPages.Items;
                            }
                        }
                        catch (System.Exception ex)
                        {
                            // A failure to open the folder is logged, Connection1AlertResponse is
                            // cleared and Connection1Alert1 is queued. The worker does not wait
                            // for a reply here. In the MailBee path iTotalMesages then stays 0, so
                            // no message of this folder is read.
                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.010");
                            Connection1AlertResponse = 0;
                            this.BeginInvokeOnMainThread(() =>
                            {
                                Connection1Alert1();
                            });
                        }

                        // iTotalMessages is a field, distinct from the local iTotalMesages. The
                        // field, num and iFlag1 are zeroed for each folder, and iFlag1 later
                        // decides between STATUS_FAILED and STATUS_COMPLETED.
                        iTotalMessages = 0;
                        num = 0;
                        iFlag1 = 0;
                        // retryMessages collects the numbers of messages whose append failed in
                        // the main pass under type 16 with an error text that does not contain
                        // "401". Those messages are tried again once the main pass ends.
                        List<int> retryMessages = new List<int>();
                        if (iLibFlag == 1)
                        {
                            int iLoop2 = iStartIndex;
                            retryMessages.Clear();
                            // The loop runs over message numbers from iStartIndex up to
                            // iTotalMesages inclusive, starting at 1 when there is no resume
                            // entry. iTotalMesages is read again after a reconnect, and the bound
                            // is re-checked on every iteration. A resume start beyond the count
                            // means the loop body never runs.
                            for (iLoop2 = iStartIndex; iLoop2 <= iTotalMesages; iLoop2++)
                            {
                                // Every tenth message, a checkpoint records iLoop2 - 1, the last
                                // index already handled. For example, at message 30 it writes 29.
                                // The value is copied before the lambda is queued, so the index
                                // written is the one for this message.
                                if (iLoop2 % 10 == 0)
                                {
                                    int iCheckpoint = iLoop2 - 1;
                                    this.BeginInvokeOnMainThread(() =>
                                    {
                                        LogDll.AddEntryToInfoFile(sScanInfoStr, iCheckpoint);
                                    });
                                }
                                string strSub1 = string.Empty;
                                string strSub = string.Empty;
                                try
                                {
                                    // Stop requests and the converted cap are checked before each
                                    // download. The break leaves iLoop2 at this message, and the
                                    // resume logic after the loop stores it as the restart point.
                                    if (StopFlag == true)
                                    {
                                        break;
                                    }
                                    if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                    {
                                        break;
                                    }
                                    // iTempForIndex copies iForIndex so that this message's
                                    // counters go to the current folder's slot. iForIndex does not
                                    // change until the folder ends.
                                    int iTempForIndex = iForIndex;
                                    Aspose.Email.MailMessage message = null;
                                    MailBee.Mime.MailMessage objMailMessage = null;
                                    try
                                    {
                                        // The full message is downloaded by its number. A null
                                        // result counts one failure in both the folder counter and
                                        // the run total, adds the number to FailedList and moves
                                        // on to the next message.
                                        objMailMessage = objMailBeeClient.DownloadEntireMessage(iLoop2, false);
                                        if (objMailMessage == null)
                                        {
                                            iTotFailedEmailsCount++;
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                FailedList.Add(iLoop2);
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.011");
                                            }
                                            continue;
                                        }
                                    }
                                    catch (System.Exception ex)
                                    {
                                        // A download exception starts connection recovery. The
                                        // message itself is never downloaded again in this run; it
                                        // ends up either counted as failed or left uncounted if
                                        // the run stops.
                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.012");
                                        try
                                        {
                                            // While CheckForInternetConnection1 reports no
                                            // connection, the alert is queued and the worker waits
                                            // for the reply. A false Connection1AlertFlag after
                                            // the reply sets StopFlag and ends the wait.
                                            while (CheckForInternetConnection1() == false)
                                            {
                                                Connection1AlertResponse = 0;
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    Connection1Alert();
                                                });
                                                // The worker polls Connection1AlertResponse,
                                                // sleeping ONHUDL milliseconds between checks, until
                                                // the alert sets it to 1. Clearing it to 0 just
                                                // before the alert is queued keeps an earlier reply
                                                // from ending this wait.
                                                while (Connection1AlertResponse != 1)
                                                {
                                                    Thread.Sleep(ConstantsDll.ONHUDL);
                                                }
                                                if (Connection1AlertFlag == false)
                                                {
                                                    StopFlag = true;
                                                    break;
                                                }
                                            }
                                        }
                                        catch (System.Exception ex1)
                                        {
                                            string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                            LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.013");
                                        }
                                        // The message loop is left when Connection1AlertFlag is
                                        // false. In that case the message is not counted as failed
                                        // and no reconnect is tried.
                                        if (Connection1AlertFlag == false)
                                        {
                                            break;
                                        }
                                        // Otherwise the message is logged with its number and
                                        // folder under a second code and counted as failed in the
                                        // folder, the run total and FailedList.
                                        strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.014");
                                        LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + iLoop2.ToString() + ConstantsDll.LOG_FAILED_IN_FOLDER + sFilePathMbox);
                                        iTotFailedEmailsCount++;
                                        try
                                        {
                                            Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                            FailedList.Add(iLoop2);
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (System.Exception ex1)
                                        {
                                            string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                            LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.015");
                                        }
                                        // The MailBee session is then rebuilt. The old client is
                                        // disconnected with any error ignored and set to null, and
                                        // a fresh login is made with the stored source
                                        // credentials.
                                        try
                                        {
                                            objMailBeeClient.Disconnect();
                                        }
                                        catch
                                        {
                                        }
                                        objMailBeeClient = null;
                                        try
                                        {
                                            Constants.exporter.Tab1NextThread_LoginForLib2(ref objMailBeeClient, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
                                        }
                                        catch (System.Exception ex1)
                                        {
                                            string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                            LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.016");
                                            objMailBeeClient = null;
                                        }
                                        // After a successful reconnect the folder is selected
                                        // again and iTotalMesages is refreshed. If the login
                                        // fails, the client stays null, the next download throws,
                                        // and control comes back to this recovery path for the
                                        // following message.
                                        if (objMailBeeClient != null)
                                        {
                                            LogDll.WriteErrorLog("Server Connected again");
                                            objMailBeeClient.SelectFolder(sFilePathMbox);
                                            iTotalMesages = objMailBeeClient.MessageCount;
                                        }
                                        // continue skips conversion, append and both progress
                                        // updates for this message.
                                        continue;
                                    }
                                    // The MailBee message is written to a memory stream and loaded
                                    // as an Aspose MailMessage, because the filter, the stripping,
                                    // the MAPI conversion and the append below all take the Aspose
                                    // type. Position is reset to 0 because writing leaves the
                                    // stream at its end, and Load would otherwise start reading
                                    // there.
                                    MemoryStream msgMem = new MemoryStream();
                                    objMailMessage.SaveMessage(msgMem);
                                    msgMem.Position = 0;
                                    message = Aspose.Email.MailMessage.Load(msgMem);
                                    // A null load counts as a failure and is added to FailedList,
                                    // the same as a null download.
                                    if (message == null)
                                    {
                                        iTotFailedEmailsCount++;
                                        try
                                        {
                                            Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                            FailedList.Add(iLoop2);
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (System.Exception ex)
                                        {
                                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.017");
                                        }
                                        continue;
                                    }
                                    // A status refresh is queued for each message that loaded,
                                    // before filtering, so the display moves on even for messages
                                    // the filter later skips.
                                    this.BeginInvokeOnMainThread(() =>
                                    {
                                        UpdateExportStatus();
                                    });
                                    try
                                    {
                                        // strSub1 and strSub hold the message number and a
                                        // subject, sender and date label joined by UNDERSCORE. A
                                        // failure while reading these fields is only logged.
                                        strSub1 = iLoop2.ToString();

                                        strSub = message.Subject + ConstantsDll.UNDERSCORE + message.From + ConstantsDll.UNDERSCORE + message.Date.ToString();
                                    }
                                    catch (System.Exception ex)
                                    {
                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.018");
                                    }
                                    bool bSaveFlag = true;
                                    // When T3C1 is set, CheckMessageSave tests the message against
                                    // the filter settings passed in. A false result skips the
                                    // message without counting it as converted or failed. An
                                    // exception from the check is swallowed and leaves bSaveFlag
                                    // true, so the message is exported.
                                    if (T3C1 == true)
                                    {
                                        try
                                        {
                                            bSaveFlag = Constants.exporter.CheckMessageSave(message, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType);
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    }
                                    // A skipped message goes straight to the second progress
                                    // update after this block, so the bar still advances over it.
                                    if (bSaveFlag == true)
                                    {
                                        try
                                        {
                                            try
                                            {
                                                // The body encoding is set to UTF-8 before
                                                // conversion. If that fails, the error is logged and
                                                // the message goes on with the encoding it was
                                                // loaded with.
                                                message.BodyEncoding = System.Text.Encoding.UTF8;
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.019");
                                            }
                                            // When T3C2 and T3C22 are both set, the plain and HTML
                                            // bodies, the attachments and the linked resources are
                                            // removed before export. Each removal has its own try
                                            // block, so a failure in one does not stop the others
                                            // or the export of the message.
                                            if (T3C2 == true && T3C22 == true)
                                            {
                                                try
                                                {
                                                    message.Body = "";
                                                    message.HtmlBody = "";
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.020");
                                                }
                                                try
                                                {
                                                    if (message.Attachments != null && message.Attachments.Count > 0)
                                                    {
                                                        message.Attachments.Clear();
                                                    }
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.021");
                                                }
                                                try
                                                {
                                                    if (message.LinkedResources != null && message.LinkedResources.Count > 0)
                                                    {
                                                        message.LinkedResources.Clear();
                                                    }

                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.022");
                                                }
                                            }
                                            try
                                            {
                                                // The message is converted to a Unicode MAPI message
                                                // as a check. A null result counts the message as
                                                // failed and skips it, while the append below still
                                                // sends the Aspose message.
                                                var mapiMessage = Aspose.Email.Mapi.MapiMessage.FromMailMessage(message, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
                                                if (mapiMessage == null)
                                                {
                                                    LogDll.WriteErrorLog(" mapiMessage is null in VC.2.023");
                                                    iTotFailedEmailsCount++;
                                                    try
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (System.Exception ex)
                                                    {
                                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.024");
                                                    }
                                                    continue;
                                                }
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.025");

                                                iTotFailedEmailsCount++;
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                    this.BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (System.Exception ex1)
                                                {
                                                    string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                    LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.026");
                                                }
                                            }
                                            try
                                            {
                                                try
                                                {
                                                    bool twoFiveMsgFlag = false;
                                                    try
                                                    {
                                                        // When IsMessageEmptyAsEml returns false, the message is counted
                                                        // as failed and the append loop below only breaks
                                                        // without appending. When IsMessageEmptyAsEml throws, the flag
                                                        // stays false and the result is the same.
                                                        twoFiveMsgFlag = Constants.exporter.IsMessageEmptyAsEml(message);
                                                        if (twoFiveMsgFlag == false)
                                                        {
                                                            Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                            iTotFailedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                    }
                                                    catch (System.Exception ex)
                                                    {
                                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.027");
                                                        try
                                                        {
                                                            Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                            iTotFailedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (System.Exception ex1)
                                                        {
                                                            string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                            LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.028");
                                                        }
                                                    }

                                                    // The append loop retries in place. For example,
                                                    // under a type other than 16, attempts fail with
                                                    // iLoopAppendMsg at 0 and then 1. The third failure
                                                    // sees 2, saves the message as EML and counts it as
                                                    // failed. So a message gets at most three append
                                                    // attempts before the local fallback, unless type 16
                                                    // moves it to the retry list first.
                                                    int iLoopAppendMsg = 0;
                                                    while (true)
                                                    {
                                                        try
                                                        {
                                                            // SkipFile turns into StopFlag here, but the current
                                                            // message is still appended. The StopFlag check
                                                            // after the progress update then ends the folder.
                                                            if (SkipFile == true)
                                                            {
                                                                StopFlag = true;
                                                            }
                                                            if (twoFiveMsgFlag == true)
                                                            {
                                                                // The append reads the Client field on each attempt
                                                                // rather than the local imapServer, and targets the
                                                                // Uri of this folder's exchangeFolderInfo1. Only a
                                                                // call that returns normally reaches the converted
                                                                // counters.
                                                                Client.AppendMessage(exchangeFolderInfo1.Uri, message);
                                                                try
                                                                {
                                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                                    iTotConvertedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (System.Exception ex)
                                                                {
                                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.029");
                                                                }

                                                            }
                                                            break;
                                                        }
                                                        catch (System.Exception ex)
                                                        {
                                                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.030");
                                                            // From the third failure on, the message is saved
                                                            // locally and counted as failed even though a copy
                                                            // now exists on disk, and the append loop ends.
                                                            if (iLoopAppendMsg >= 2)
                                                            {
                                                                // The fallback folder is the desktop, then
                                                                // PRODUCTROOTDIR, PRODUCTNAMEDIR and IMAPDestPath,
                                                                // joined by SLASH. Missing directories are created,
                                                                // so each source folder gets its own local folder.
                                                                string sFullPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                                                sFullPath = sFullPath + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + IMAPDestPath;
                                                                if (!Directory.Exists(sFullPath))
                                                                {
                                                                    Directory.CreateDirectory(sFullPath);
                                                                }
                                                                // The file name comes from the subject through
                                                                // ToEmlFileName, so two messages with the same
                                                                // subject differ only by the collision counter.
                                                                string sEmlName = ToEmlFileName(message.Subject);
                                                                string sfilePathEML = sFullPath + ConstantsDll.SLASH + sEmlName + ConstantsDll.DOT_EML;
                                                                int iFileNumber = 1;
                                                                // Name collisions are resolved by adding a counter
                                                                // between the name and the extension. For example,
                                                                // if "Report" + DOT_EML exists, the code tries
                                                                // "Report" + UNDERSCORE + "1" + DOT_EML, then "2", until
                                                                // a free name is found. Existing files are never
                                                                // overwritten.
                                                                while (File.Exists(sfilePathEML))
                                                                {
                                                                    sfilePathEML = sFullPath + ConstantsDll.SLASH + sEmlName + ConstantsDll.UNDERSCORE + iFileNumber.ToString() + ConstantsDll.DOT_EML;
                                                                    iFileNumber++;
                                                                }
                                                                // Save writes the message with Aspose's default EML
                                                                // options. If the directory creation or Save throws,
                                                                // the exception leaves the append loop, is logged
                                                                // under VC.2.032, and the message counts as neither
                                                                // converted nor failed.
                                                                message.Save(sfilePathEML, Aspose.Email.SaveOptions.DefaultEml);

                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                                    iTotFailedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (System.Exception ex1)
                                                                {
                                                                    string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                                    LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.031");
                                                                }

                                                                break;
                                                            }
                                                            // Under type 16, errors are sorted by their text. An
                                                            // error containing "401" refreshes the token,
                                                            // rereads Client and tries again at once. Any other
                                                            // error waits, adds the number to retryMessages and
                                                            // leaves the loop, so the message is handled again
                                                            // after the main pass. For other export types the
                                                            // loop simply tries again.
                                                            iLoopAppendMsg++;
                                                            if (iExportType == 16)
                                                            {
                                                                if (strMessage.IndexOf("401") != -1)
                                                                {
                                                                    RefreshOfficeToken(16, strOffice365URINameTarget, ref exchangeFolderInfo1, sTempFolderInCode, "", "", false, false);
                                                                    imapServer = Client;
                                                                }
                                                                else
                                                                {
                                                                    // The five-second pause blocks only the worker
                                                                    // thread, so queued UI updates still run during the
                                                                    // wait.
                                                                    Thread.Sleep(5000);
                                                                    retryMessages.Add(iLoop2);
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.032");
                                                }
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.033");
                                            }
                                            try
                                            {
                                                // The intermediate bar is set to the start of this
                                                // folder's share plus this message's part of that
                                                // share, and is not updated for export types 20 and
                                                // 21. For example, with ProgressValue 20, folder
                                                // index 1, a total of 10 and message 4, the value is
                                                // 20 + 4 × (20 / 10) = 28.
                                                if (iExportType != 20 && iExportType != 21)
                                                {
                                                    IntermediateProgress = (iTempForIndex * ProgressValue) + (iLoop2 * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iTempForIndex]));
                                                    this.BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateIntermediateProgressBar();
                                                    });
                                                }
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.034");
                                            }
                                            // A stop set while this message was handled, including
                                            // one set from SkipFile, ends the folder after its
                                            // progress update.
                                            if (StopFlag == true)
                                            {
                                                break;
                                            }
                                        }
                                        catch (System.Exception ex)
                                        {
                                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.035");
                                        }
                                    }
                                }
                                catch (System.Exception ex)
                                {
                                    // Any other exception in the message body is logged. The loop
                                    // then moves on to the progress update and the next message.
                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.036");
                                }
                                try
                                {
                                    // The bar is computed again with iForIndex, which equals
                                    // iTempForIndex during the loop. This block also runs for
                                    // messages the filter skipped, so the bar advances over them
                                    // too.
                                    if (iExportType != 20 && iExportType != 21)
                                    {
                                        IntermediateProgress = (iForIndex * ProgressValue) + (iLoop2 * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]));
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateIntermediateProgressBar();
                                        });
                                    }

                                }
                                catch (System.Exception ex)
                                {
                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.038");
                                }
                            }
                            // iMainLoopEnd keeps the number where the main pass ended, before the
                            // retry pass reuses iLoop2 for other message numbers.
                            int iMainLoopEnd = iLoop2;
                            if (retryMessages.Count > 0)
                            {
                                // Deferred messages are downloaded again by number and go through
                                // the same steps as in the main pass, with two differences. The
                                // T3C1 filter is not applied again. An append error that does not
                                // trigger a token refresh retries in place up to the EML fallback
                                // instead of deferring the message a second time.
                                for (int iRetry = 0; iRetry < retryMessages.Count; iRetry++)
                                {
                                    iLoop2 = retryMessages[iRetry];
                                    string strSub1 = string.Empty;
                                    string strSub = string.Empty;
                                    try
                                    {
                                        // Stop and cap checks end the retry pass the same way they
                                        // end the main pass.
                                        if (StopFlag == true)
                                        {
                                            break;
                                        }
                                        if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                        {
                                            break;
                                        }
                                        int iTempForIndex = iForIndex;
                                        Aspose.Email.MailMessage message = null;
                                        MailBee.Mime.MailMessage objMailMessage = null;
                                        try
                                        {
                                            objMailMessage = objMailBeeClient.DownloadEntireMessage(iLoop2, false);
                                            if (objMailMessage == null)
                                            {
                                                iTotFailedEmailsCount++;
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                    FailedList.Add(iLoop2);
                                                    this.BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.039");
                                                }
                                                continue;
                                            }
                                        }
                                        catch (System.Exception ex)
                                        {
                                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.040");
                                            // Connection recovery works as in the main pass. A
                                            // false Connection1AlertFlag ends the retry pass;
                                            // otherwise the message counts as failed and MailBee
                                            // reconnects.
                                            try
                                            {
                                                while (CheckForInternetConnection1() == false)
                                                {
                                                    Connection1AlertResponse = 0;
                                                    this.BeginInvokeOnMainThread(() =>
                                                    {
                                                        Connection1Alert();
                                                    });
                                                    while (Connection1AlertResponse != 1)
                                                    {
                                                        Thread.Sleep(ConstantsDll.ONHUDL);
                                                    }
                                                    if (Connection1AlertFlag == false)
                                                    {
                                                        StopFlag = true;
                                                        break;
                                                    }
                                                }
                                            }
                                            catch (System.Exception ex1)
                                            {
                                                string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.041");
                                            }
                                            if (Connection1AlertFlag == false)
                                            {
                                                break;
                                            }
                                            LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + iLoop2.ToString() + ConstantsDll.LOG_FAILED_IN_FOLDER + sFilePathMbox);
                                            iTotFailedEmailsCount++;
                                            Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                            FailedList.Add(iLoop2);
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                            try
                                            {
                                                objMailBeeClient.Disconnect();
                                            }
                                            catch
                                            {
                                            }
                                            objMailBeeClient = null;
                                            try
                                            {
                                                Constants.exporter.Tab1NextThread_LoginForLib2(ref objMailBeeClient, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
                                            }
                                            catch (System.Exception ex1)
                                            {
                                                string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.042");
                                                objMailBeeClient = null;
                                            }
                                            if (objMailBeeClient != null)
                                            {
                                                LogDll.WriteErrorLog("Server Connected again");
                                                objMailBeeClient.SelectFolder(sFilePathMbox);
                                                iTotalMesages = objMailBeeClient.MessageCount;
                                            }
                                            continue;
                                        }
                                        // The download is turned into an Aspose message the same
                                        // way as in the main pass, with the stream rewound before
                                        // loading.
                                        MemoryStream msgMem = new MemoryStream();
                                        objMailMessage.SaveMessage(msgMem);
                                        msgMem.Position = 0;
                                        message = Aspose.Email.MailMessage.Load(msgMem);
                                        if (message == null)
                                        {
                                            iTotFailedEmailsCount++;
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                FailedList.Add(iLoop2);
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.044");
                                            }
                                            continue;
                                        }
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                        try
                                        {
                                            strSub1 = iLoop2.ToString();

                                            strSub = message.Subject + ConstantsDll.UNDERSCORE + message.From + ConstantsDll.UNDERSCORE + message.Date.ToString();
                                        }
                                        catch (System.Exception ex)
                                        {
                                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.045");
                                        }
                                        try
                                        {
                                            try
                                            {
                                                message.BodyEncoding = System.Text.Encoding.UTF8;
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.046");
                                            }
                                            // Body, attachment and linked-resource stripping
                                            // follows the same T3C2 and T3C22 settings as the main
                                            // pass.
                                            if (T3C2 == true && T3C22 == true)
                                            {
                                                try
                                                {
                                                    message.Body = "";
                                                    message.HtmlBody = "";
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.047");
                                                }
                                                try
                                                {
                                                    if (message.Attachments != null && message.Attachments.Count > 0)
                                                    {
                                                        message.Attachments.Clear();
                                                    }
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.048");
                                                }
                                                try
                                                {
                                                    if (message.LinkedResources != null && message.LinkedResources.Count > 0)
                                                    {
                                                        message.LinkedResources.Clear();
                                                    }

                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.049");
                                                }
                                            }
                                            try
                                            {
                                                var mapiMessage = Aspose.Email.Mapi.MapiMessage.FromMailMessage(message, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
                                                if (mapiMessage == null)
                                                {
                                                    LogDll.WriteErrorLog(" mapiMessage is null in VC.2.050");
                                                    iTotFailedEmailsCount++;
                                                    try
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (System.Exception ex)
                                                    {
                                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.051");
                                                    }
                                                    continue;
                                                }
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.053");

                                                iTotFailedEmailsCount++;
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                    this.BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (System.Exception ex1)
                                                {
                                                    string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                    LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.054");
                                                }
                                            }
                                            try
                                            {
                                                try
                                                {
                                                    bool twoFiveMsgFlag = false;
                                                    try
                                                    {
                                                        twoFiveMsgFlag = Constants.exporter.IsMessageEmptyAsEml(message);
                                                        if (twoFiveMsgFlag == false)
                                                        {
                                                            Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                            iTotFailedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                    }
                                                    catch (System.Exception ex)
                                                    {
                                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.055");
                                                        try
                                                        {
                                                            Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                            iTotFailedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (System.Exception ex1)
                                                        {
                                                            string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                            LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.056");
                                                        }
                                                    }
                                                    // Append attempts here follow the same three-try
                                                    // rule. Under type 16, only errors containing "401"
                                                    // refresh the token before the next attempt, and
                                                    // every other error retries at once.
                                                    int iLoopAppendMsg = 0;
                                                    while (true)
                                                    {
                                                        try
                                                        {
                                                            if (SkipFile == true)
                                                            {
                                                                StopFlag = true;
                                                            }
                                                            if (twoFiveMsgFlag == true)
                                                            {
                                                                Client.AppendMessage(exchangeFolderInfo1.Uri, message);
                                                                try
                                                                {
                                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                                    iTotConvertedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (System.Exception ex)
                                                                {
                                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.057");
                                                                }

                                                            }
                                                            break;
                                                        }
                                                        catch (System.Exception ex)
                                                        {
                                                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.058");
                                                            // On the third failure the message is saved to the
                                                            // same desktop fallback folder with the same
                                                            // collision naming, counted as failed, and the loop
                                                            // ends.
                                                            if (iLoopAppendMsg >= 2)
                                                            {
                                                                string sFullPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                                                sFullPath = sFullPath + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + IMAPDestPath;
                                                                if (!Directory.Exists(sFullPath))
                                                                {
                                                                    Directory.CreateDirectory(sFullPath);
                                                                }
                                                                string sEmlName = ToEmlFileName(message.Subject);
                                                                string sfilePathEML = sFullPath + ConstantsDll.SLASH + sEmlName + ConstantsDll.DOT_EML;
                                                                int iFileNumber = 1;
                                                                while (File.Exists(sfilePathEML))
                                                                {
                                                                    sfilePathEML = sFullPath + ConstantsDll.SLASH + sEmlName + ConstantsDll.UNDERSCORE + iFileNumber.ToString() + ConstantsDll.DOT_EML;
                                                                    iFileNumber++;
                                                                }
                                                                message.Save(sfilePathEML, Aspose.Email.SaveOptions.DefaultEml);

                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                                    iTotFailedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (System.Exception ex1)
                                                                {
                                                                    string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                                    LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.059");
                                                                }

                                                                break;
                                                            }
                                                            iLoopAppendMsg++;
                                                            if (iExportType == 16 && strMessage.IndexOf("401") != -1)
                                                            {
                                                                // As in the main pass, the refresh also rereads
                                                                // Client into imapServer, while the append itself
                                                                // always reads Client.
                                                                RefreshOfficeToken(16, strOffice365URINameTarget, ref exchangeFolderInfo1, sTempFolderInCode, "", "", false, false);
                                                                imapServer = Client;
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.060");
                                                }

                                            }
                                            catch (System.Exception ex)
                                            {
                                                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.061");
                                            }
                                            try
                                            {
                                                if (iExportType != 20 && iExportType != 21)
                                                {
                                                    // In the retry pass, iLoop2 holds the deferred
                                                    // message number. The bar therefore moves back to
                                                    // that message's position within the folder.
                                                    IntermediateProgress = (iTempForIndex * ProgressValue) + (iLoop2 * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iTempForIndex]));
                                                    this.BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateIntermediateProgressBar();
                                                    });
                                                }
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.063");
                                            }
                                            if (StopFlag == true)
                                            {
                                                break;
                                            }
                                        }
                                        catch (System.Exception ex)
                                        {
                                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.065");
                                        }
                                    }
                                    catch (System.Exception ex)
                                    {
                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.066");
                                    }
                                    try
                                    {
                                        if (iExportType != 20 && iExportType != 21)
                                        {
                                            IntermediateProgress = (iForIndex * ProgressValue) + (iLoop2 * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]));
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateIntermediateProgressBar();
                                            });
                                        }

                                    }
                                    catch (System.Exception ex)
                                    {
                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.068");
                                    }
                                }
                            }
                            NewFailedList.Clear();
                            iFlag1 = 0;
                            // This branch decides whether the resume record is kept or dropped.
                            // iMainLoopEnd is where the main loop stopped: it equals
                            // iTotalMesages + 1 after a full pass, or the index of the message
                            // that hit a break. The retry pass does not change it. A value below
                            // the count stores a restart point. Any other
                            // value removes the record, so the next run starts the folder from
                            // message 1.
                            if (iMainLoopEnd < iTotalMesages)
                            {
                                // For example, with 100 messages, a full pass leaves iMainLoopEnd
                                // at 101 and the record is removed. A stop at message 40 leaves
                                // 40, which is stored. A stop at message 100 also removes the
                                // record, because 100 is not below the count.
                                this.BeginInvokeOnMainThread(() =>
                                {
                                    // This stores iMainLoopEnd itself, not one less. A resumed run
                                    // therefore starts again at the message that stopped this
                                    // pass.
                                    LogDll.AddEntryToInfoFile(sScanInfoStr, iMainLoopEnd);
                                });
                            }
                            else
                            {
                                // Removal is queued on the main thread like the checkpoint writes,
                                // and captures this folder's key.
                                this.BeginInvokeOnMainThread(() =>
                                {
                                    LogDll.RemoveEntryFromInfoFile(sScanInfoStr);
                                });
                            }
                        }
                        else if (iLibFlag == 2)
                        {
                            // The Aspose path does not use any resume entry. iStartIndex is reset
                            // to 1, every listed message is read from the first page on, and no
                            // checkpoints are written.
                            iStartIndex = 1;
                            int iFlag21 = 0;
                            // The outer loop walks pages. The items of the current page are
                            // processed, then the next page is requested, until the last page is
                            // reached or a stop or cap condition breaks out.
                            do
                            {
                                if (StopFlag == true)
                                {
                                    break;
                                }
                                if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                {
                                    break;
                                }
                                // Each message info supplies the UniqueId used to fetch the full
                                // message, and its subject, sender and date for the label.
                                foreach (ImapMessageInfo info in messages)
                                {
                                    string strSub1 = string.Empty;
                                    string strSub = string.Empty;
                                    try
                                    {
                                        if (StopFlag == true)
                                        {
                                            break;
                                        }
                                        if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                        {
                                            break;
                                        }

                                        try
                                        {
                                            // strSub1 uses the iTotalMessages field, which is set
                                            // to 0 when the folder starts.
                                            strSub1 = iTotalMessages.ToString();

                                            strSub = info.Subject + ConstantsDll.UNDERSCORE + info.From + ConstantsDll.UNDERSCORE + info.Date.ToString();
                                        }
                                        catch (System.Exception ex)
                                        {
                                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.069");
                                        }
                                        Aspose.Email.MailMessage message = null;
                                        int iTempForIndex = iForIndex;
                                        try
                                        {
                                            // FetchMessage returns an Aspose MailMessage directly,
                                            // so no stream conversion is needed. A null or thrown
                                            // fetch counts a failure for the folder and the run,
                                            // without adding to FailedList.
                                            message = objClient.FetchMessage(info.UniqueId);
                                            if (message == null)
                                            {
                                                iTotFailedEmailsCount++;
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                    this.BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.070");
                                                }
                                                continue;
                                            }
                                        }
                                        catch (System.Exception ex)
                                        {
                                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.071");
                                            iTotFailedEmailsCount++;
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (System.Exception ex1)
                                            {
                                                string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.073");
                                            }
                                            continue;
                                        }


                                        try
                                        {
                                            // UTF-8 body encoding, the T3C1 filter and the
                                            // T3C2/T3C22 stripping are applied in the same order
                                            // as in the MailBee path.
                                            message.BodyEncoding = System.Text.Encoding.UTF8;
                                        }
                                        catch (System.Exception ex)
                                        {
                                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.074");
                                        }
                                        bool bSaveFlag = true;
                                        if (T3C1 == true)
                                        {
                                            try
                                            {
                                                bSaveFlag = Constants.exporter.CheckMessageSave(message, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType);
                                            }
                                            catch (Exception ex)
                                            {
                                            }
                                        }
                                        if (bSaveFlag == true)
                                        {
                                            try
                                            {
                                                if (T3C2 == true && T3C22 == true)
                                                {
                                                    try
                                                    {
                                                        message.Body = "";
                                                        message.HtmlBody = "";
                                                    }
                                                    catch (System.Exception ex)
                                                    {
                                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.075");
                                                    }
                                                    try
                                                    {
                                                        if (message.Attachments != null && message.Attachments.Count > 0)
                                                        {
                                                            message.Attachments.Clear();
                                                        }
                                                    }
                                                    catch (System.Exception ex)
                                                    {
                                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.076");
                                                    }
                                                    try
                                                    {
                                                        if (message.LinkedResources != null && message.LinkedResources.Count > 0)
                                                        {
                                                            message.LinkedResources.Clear();
                                                        }

                                                    }
                                                    catch (System.Exception ex)
                                                    {
                                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.078");
                                                    }
                                                }
                                                try
                                                {
                                                    var mapiMessage = Aspose.Email.Mapi.MapiMessage.FromMailMessage(message, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
                                                    if (mapiMessage == null)
                                                    {
                                                        LogDll.WriteErrorLog(" mapiMessage is null in VC.2.079");
                                                        iTotFailedEmailsCount++;
                                                        try
                                                        {
                                                            Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (System.Exception ex)
                                                        {
                                                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.080");
                                                        }
                                                    }
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.081");

                                                    iTotFailedEmailsCount++;
                                                    try
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (System.Exception ex1)
                                                    {
                                                        string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                        LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.083");
                                                    }
                                                }
                                                // Only export types 13 to 19 and 23 append anything
                                                // in this path. For every other type the message is
                                                // fetched and checked, and then only the progress
                                                // bar moves.
                                                if (iExportType == 13 || iExportType == 14 || iExportType == 15 || iExportType == 16 || iExportType == 17 || iExportType == 18 || iExportType == 19 || iExportType == 23)
                                                {
                                                    try
                                                    {
                                                        try
                                                        {
                                                            bool twoFiveMsgFlag = false;
                                                            try
                                                            {
                                                                twoFiveMsgFlag = Constants.exporter.IsMessageEmptyAsEml(message);
                                                                if (twoFiveMsgFlag == false)
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                                    iTotFailedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                            }
                                                            catch (System.Exception ex)
                                                            {
                                                                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.084");
                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                                    iTotFailedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (System.Exception ex1)
                                                                {
                                                                    string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                                    LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.085");
                                                                }
                                                            }
                                                            while (true)
                                                            {
                                                                try
                                                                {
                                                                    if (SkipFile == true)
                                                                    {
                                                                        StopFlag = true;
                                                                    }
                                                                    if (twoFiveMsgFlag == true)
                                                                    {
                                                                        // This path appends through imapClientDest to the
                                                                        // IMAPDestPath string, not to the folder Uri used in
                                                                        // the MailBee path.
                                                                        imapClientDest.AppendMessages(IMAPDestPath, message);
                                                                        try
                                                                        {
                                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                                            iTotConvertedEmailsCount++;
                                                                            this.BeginInvokeOnMainThread(() =>
                                                                            {
                                                                                UpdateExportStatus();
                                                                            });
                                                                        }
                                                                        catch (System.Exception ex)
                                                                        {
                                                                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.086");
                                                                        }
                                                                    }
                                                                    break;
                                                                }
                                                                catch (System.Exception ex)
                                                                {
                                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.087");
                                                                    // On an append error, the worker sets
                                                                    // IMAPAppendAlertReturnFlag to 2, queues
                                                                    // IMAPAppendAlert, and waits until the alert changes
                                                                    // the flag. A reply of 1 counts the message as
                                                                    // failed and moves on. Any other reply tries the
                                                                    // append again, with no attempt limit and no EML
                                                                    // fallback in this path.
                                                                    IMAPAppendAlertReturnFlag = 2;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        IMAPAppendAlert();
                                                                    });
                                                                    do
                                                                    {
                                                                    } while (IMAPAppendAlertReturnFlag == 2);

                                                                    if (IMAPAppendAlertReturnFlag == 1)
                                                                    {
                                                                        iTotFailedEmailsCount++;
                                                                        Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iTempForIndex] + 1;
                                                                        break;
                                                                    }

                                                                }
                                                            }
                                                        }
                                                        catch (System.Exception ex)
                                                        {
                                                            string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + strMessage + " in VC.2.090");
                                                        }

                                                    }
                                                    catch (System.Exception ex)
                                                    {
                                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.091");
                                                    }


                                                }
                                                try
                                                {
                                                    // Progress here is driven by the converted count
                                                    // rather than a message number, and it runs for
                                                    // every export type. For example, ProgressValue 20,
                                                    // folder index 1, a total of 10 and 4 converted give
                                                    // 20 + 4 × 2 = 28.
                                                    IntermediateProgress = (iTempForIndex * ProgressValue) + (Constants.exporter.ConvertedEMailsPerFolderCountList[iTempForIndex] * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iTempForIndex]));
                                                    this.BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateIntermediateProgressBar();
                                                    });
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.092");
                                                }
                                                // A stop ends the page early, and the check after
                                                // the foreach then ends the page loop too.
                                                if (StopFlag == true)
                                                {
                                                    break;
                                                }
                                            }
                                            catch (System.Exception ex)
                                            {
                                                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.093");
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                // The stop and cap test is repeated after each page, so no further
                                // page is requested once either one holds.
                                if (StopFlag == true || (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25))
                                {
                                    break;
                                }
                                int iPage21 = 0;
                                iFlag21 = 0;
                                iFlag1 = 0;
                                // Fetching the next page is tried up to five times. Success stores
                                // the page and sets iFlag1 to 1. Reaching the last page sets
                                // iFlag21 to 1, which ends the outer do/while. Each failure sets
                                // iFlag1 to 2, which later gives the folder status STATUS_FAILED
                                // instead of STATUS_COMPLETED.
                                while (iPage21 < 5)
                                {
                                    try
                                    {
                                        if (iPages.LastPage == false)
                                        {
                                            // NextPage from the previous page info requests the
                                            // following page with the same sort settings.
                                            iPages = objClient.ListMessagesByPage(iPages.NextPage, pageSettings);
                                            messages = iPages.Items;
                                            iFlag1 = 1;
                                            break;
                                        }
                                        else
                                        {
                                            iFlag21 = 1;
                                            break;
                                        }
                                    }
                                    catch (System.Exception ex)
                                    {
                                        string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + strMessage + " in VC.2.095");
                                        iFlag1 = 2;
                                        iPage21++;
                                    }
                                }
                            } while (iFlag21 != 1);
                        }
                        // Each folder gets one of three statuses: STATUS_STOPPED when stopped by the
                        // user or by SkipFile, STATUS_FAILED when page listing failed, and STATUS_COMPLETED
                        // otherwise. The status overwrites the STATUS_IN_PROGRESS placeholder set when the
                        // folder started.
                        if (StopFlag)
                        {
                            Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.STATUS_STOPPED;
                        }
                        else
                        {
                            // iFlag1 == 2 can only be set by a page-fetch failure in the Aspose
                            // path. The MailBee path resets iFlag1 to 0, so a folder read with
                            // MailBee is marked STATUS_COMPLETED unless StopFlag is set.
                            if (iFlag1 == 2)
                            {
                                Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.STATUS_FAILED;
                            }
                            else
                            {
                                Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.STATUS_COMPLETED;
                            }
                        }
                        // The main bar is set to the end of this folder's share. For example, with
                        // ProgressValue 20, finishing the folder at index 2 sets Progress to 60.
                        Progress = ProgressValue * ((iForIndex) + 1);
                        this.BeginInvokeOnMainThread(() =>
                        {
                            UpdateProgressBar();
                        });
                        // The folder summary in the log gives the folder name and the converted
                        // and failed counts. Failed message numbers follow when any were gathered,
                        // then the counted total and the SIX separator.
                        LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[iForIndex]);
                        LogDll.WriteLog(ConstantsDll.LOG_CONVERTED_EMAILS + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex].ToString());
                        LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAILS + Constants.exporter.FailedEMailsPerFolderCountList[iForIndex].ToString());
                        // Numbers are joined with a comma and a space. For example, 3, 7 and 9
                        // give the text "3, 7, 9" after LOG_FAILED_EMAIL_NUMBERS.
                        if (NewFailedList.Count > 0)
                        {
                            string tempStr1 = "";
                            foreach (int iNum in NewFailedList)
                            {
                                if (tempStr1.Length < 1)
                                {
                                    tempStr1 = iNum.ToString();
                                }
                                else
                                {
                                    tempStr1 = tempStr1 + ", " + iNum.ToString();
                                }
                            }
                            LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAIL_NUMBERS + tempStr1);
                        }
                        if (iLibFlag == 2)
                        {
                            if (FailedList.Count > 0)
                            {
                                string tempStr = "";
                                foreach (int iNum in FailedList)
                                {
                                    if (tempStr.Length < 1)
                                    {
                                        tempStr = iNum.ToString();
                                    }
                                    else
                                    {
                                        tempStr = tempStr + ", " + iNum.ToString();
                                    }
                                }
                                LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAIL_NUMBERS + tempStr);
                            }
                        }
                        // The logged total comes from TotEMailsPerFolderCountList, not from the
                        // number read in this pass. So for a stopped or resumed folder, converted
                        // plus failed can be below the total.
                        LogDll.WriteLog(ConstantsDll.LOG_TOTAL_EMAILS + Constants.exporter.TotEMailsPerFolderCountList[iForIndex].ToString());
                        LogDll.WriteLog(ConstantsDll.SIX);
                        LogDll.WriteLog(ConstantsDll.CRLF);
                        // iCurMsgFilesCount counts only folders that went through export.
                        // iFileCountForDispaly also counts skipped and failed ones.
                        iCurMsgFilesCount++;
                        iForIndex++;
                    }
                }
                // After the folder loop, only the client that matches iLibFlag is closed: MailBee
                // is disconnected and the Aspose client is disposed. A failure while closing is
                // logged, and the run still completes.
                try
                {
                    if (iLibFlag == 1)
                    {
                        if (objMailBeeClient != null)
                        {
                            objMailBeeClient.Disconnect();
                        }
                    }
                    if (iLibFlag == 2)
                    {
                        if (objClient != null)
                        {
                            objClient.Dispose();
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                    LogDll.WriteErrorLog(" " + strMessage + " in VC.2.097");
                }
                // bMainThreadComplete is set on the worker thread before the completion handler
                // and the start-button update are queued.
                bMainThreadComplete = true;
                this.BeginInvokeOnMainThread(() =>
                {
                    MainThreadCompleteProc();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    EnableStartBackupButton();
                });
            }
            catch (System.Exception ex)
            {
                // The outer catch handles any exception that escaped the inner handlers. It shows
                // the folder-creation alert only when the error text contains ERR_ACCESS_DENIED.
                // It then performs the same close and completion steps as the normal end, so the
                // UI is restored either way.
                string strMessage = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(" " + strMessage + " in VC.2.098");
                if (strMessage.IndexOf(ConstantsDll.ERR_ACCESS_DENIED) != -1)
                {
                    this.BeginInvokeOnMainThread(() =>
                    {
                        CreatFolderFailedAlert();
                    });
                }
                try
                {
                    if (iLibFlag == 1)
                    {
                        if (objMailBeeClient != null)
                        {
                            objMailBeeClient.Disconnect();
                        }

                    }
                    if (iLibFlag == 2)
                    {
                        if (objClient != null)
                        {
                            objClient.Dispose();
                        }
                    }
                }
                catch (System.Exception ex1)
                {
                    string strMessage1 = string.Format(ConstantsDll.ERROR_FORMAT, ex1);
                    LogDll.WriteErrorLog(" " + strMessage1 + " in VC.2.099");
                }
                // Setting bMainThreadComplete here as well means both ends of the worker leave the
                // same completion state.
                bMainThreadComplete = true;
                this.BeginInvokeOnMainThread(() =>
               {
                   MainThreadCompleteProc();
               });
                this.BeginInvokeOnMainThread(() =>
                {
                    EnableStartBackupButton();
                });
            }
        }

        /// <summary>
        /// ToEmlFileName builds a file name from a subject. A null subject becomes an empty name,
        /// so the file is just the DOT_EML extension, and the collision counter keeps repeated
        /// names apart. Characters the platform rejects, plus '/' and '\\', are replaced with '_'.
        /// For example, "Q1/Q2 plan" becomes "Q1_Q2 plan".
        /// </summary>
        private static string ToEmlFileName(string sSubject)
        {
            string sName = sSubject ?? string.Empty;
            // On Unix-like platforms such as macOS, Path.GetInvalidFileNameChars returns only the
            // null character and '/'. Most punctuation, including ':' and '\\', therefore passes
            // through this loop unchanged.
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                sName = sName.Replace(c, '_');
            }
            // The extra replacements make sure neither kind of slash survives, so a subject cannot
            // add a directory level under the fallback folder. '\\' is replaced even where the
            // platform list lacks it.
            return sName.Replace('/', '_').Replace('\\', '_');
        }
    }
}
