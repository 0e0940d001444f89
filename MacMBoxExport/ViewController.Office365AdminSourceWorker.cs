using System;
using System.IO;
using System.Text;
using Foundation;
using AppKit;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Clients;
using Aspose.Email;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Mapi;
using Aspose.Email.Mime;
using Aspose.Email.Clients.Exchange.WebService;
using Google;
using Google.Apis.Auth;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Requests;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Services;
using System.Collections.Generic;
using Google.Apis.Util.Store;
using Google.Apis.Download;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using iText.Html2pdf;
using iText.Layout;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Filespec;
using Aspose.Words.Loading;
using CoreGraphics;
using NReco.Csv;
using System.Runtime.ExceptionServices;
using Microsoft.Identity.Client;
using Microsoft.Graph;
using System.Security.Cryptography.Xml;
using System.Net.Http.Headers;
using Microsoft.Graph.Models;
using Dropbox.Api;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
        /// <summary>
        /// Background worker for an Office 365 source. For each selected folder it reads contacts,
        /// events or messages through Graph and writes them to the chosen export type. Work runs
        /// off the UI thread, and every UI update is marshalled with BeginInvokeOnMainThread.
        /// </summary>
        private void bkThreadTab4Next_DoWorkSourceOffice365(object sender, DoWorkEventArgs eArgs)
        {
            // The banner is logged in its own try so that a logging failure cannot stop the
            // export.
            try
            {
                LogDll.WriteLog(ConstantsDll.FIVE);
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.SEVEN + DateTime.Now.ToString());
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.CRLF);
            }
            catch (Exception ex)
            {
                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(" " + excepLog + " in VC.3.001");
            }

            // targetType is fixed at 1, so the MailBee branches are the ones taken for IMAP
            // destinations. The imapClientDest branches run only if this value changes.
            int targetType = 1;
            try
            {
                string exportTypeText = Constants.exporter.GetExportTypeString(iExportType);
                LogDll.WriteLog(ConstantsDll.THREE + exportTypeText);
                LogDll.WriteLog(ConstantsDll.CRLF);

                ThreadInitializaion();

                ConstantsDll.iFileIndexForProgress = ConstantsDll.ZEDL;
                ConstantsDll.iLastUpload = ConstantsDll.ZEDL;
                ConstantsDll.lUploadFiles.Clear();
                iUploadCount = ConstantsDll.ZEDL;
                bIsThreadRunning = false;
                DateTime dt = DateTime.Now;
                // The dated folder names below take fixed entries (15 and 21) from this
                // culture-dependent list. The current culture must supply at least 22 formats.
                string[] sT = dt.GetDateTimeFormats();
                PersonalStorage pstStorage = null;
                folderInfo_Write = null;
                FolderInfo rootFolder = null;
                ConstantsDll.strDestRoot = strDestFilePathTab3;
                string mailMessage1 = sT[15];
                string parentFol = String.Empty;
                MboxrdStorageWriter thunderbirdWriter = null;
                Aspose.Email.Clients.Imap.ImapClient ic1 = null;
                MailBee.ImapMail.Imap nmss = null;
                string strDestFinal;
                // When bDF is false, a fresh dated root folder is made on the destination, and
                // every mailbox folder is created beneath it.
                if (!bDF)
                {
                    // IMAP-style targets 14, 15, 18 and 19 get a dated root folder on the
                    // destination account. Type 18 uses the bare date string as the folder name.
                    if ((iExportType == 14) || (iExportType == 15) || (iExportType == 18) || (iExportType == 19))
                    {
                        DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + mailMessage1;
                        try
                        {
                            if (iExportType == 18)
                            {
                                DFP = mailMessage1;
                            }
                            if (targetType == 1)
                            {
                                Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind);
                            }
                            else
                            {
                                Constants.exporter.CreateIMAPFolder(ref DFP, imapClientDest);
                            }
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.T3004");
                        }
                    }
                    // Type 13 may switch to a second naming form when the destination delimiter
                    // equals THIRTEEN. If creation returns 1, it makes one more attempt with the
                    // TWO prefix.
                    if (iExportType == 13)
                    {
                        DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + mailMessage1;
                        try
                        {
                            if (targetType == 1)
                            {
                                if (Constants.exporter.MailBeeDelimeterDest == ConstantsDll.THIRTEEN.ToString())
                                {
                                    DFP = ConstantsDll.ONE + sT[21];
                                }
                                if (Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind) == 1)
                                {
                                    DFP = ConstantsDll.TWO + DFP;
                                    Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind);
                                }
                            }
                            else
                            {
                                if (imapClientDest.Delimiter == ConstantsDll.THIRTEEN.ToString())
                                {
                                    DFP = ConstantsDll.ONE + sT[21];
                                }
                                if (Constants.exporter.CreateIMAPFolder(ref DFP, imapClientDest) == 1)
                                {
                                    DFP = ConstantsDll.TWO + DFP;
                                    Constants.exporter.CreateIMAPFolder(ref DFP, imapClientDest);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.005");
                        }
                    }
                    // Types 16, 17 and 23 create their dated root through CreateFolderOut. The
                    // returned id becomes the parent for later folders.
                    if ((iExportType == 17) || (iExportType == 23))
                    {
                        DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + mailMessage1;
                        parentFol = Constants.exporter.CreateFolderOut(DFP);
                    }
                    if ((iExportType == 16))
                    {
                        DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + mailMessage1;
                        parentFol = Constants.exporter.CreateFolderOut(DFP);
                    }
                }

                thunderbirdWriter = null;
                // Thunderbird export. When no profile path is found (TWOTHREE), the destination
                // folder is used instead.
                if (iExportType == 8)
                {
                    string strPath = Constants.exporter.FindThunderbirdPath();
                    if (strPath == ConstantsDll.TWOTHREE)
                    {
                        strPath = DFP;
                    }
                    try
                    {
                        if (strPath.Length > ConstantsDll.ZEDL)
                        {
                            TBPP = strPath;
                            if (TBPP.Length <= ConstantsDll.ZEDL)
                            {
                                flag12 = 1;
                            }
                            else
                            {
                                string sT3 = sT[15];
                                string lPath = TBPP;
                                // The directory gets the FOURTEEN suffix, while the mbox file
                                // below is created under the same base name without it. The two
                                // sit side by side.
                                TBPP = TBPP + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + sT3 + ConstantsDll.FOURTEEN;
                                strDestFilePathForDisplay = TBPP;
                                DFP = TBPP;
                                try
                                {
                                    System.IO.Directory.CreateDirectory(TBPP);
                                }
                                catch (Exception ex)
                                {
                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.3.006");
                                }
                                if (System.IO.Directory.Exists(TBPP))
                                {
                                    try
                                    {
                                        string completePath = lPath + (ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + sT3);
                                        try
                                        {
                                            // This stream belongs to thunderbirdWriter, so
                                            // disposing the writer on failure releases the file.
                                            thunderbirdWriter = new MboxrdStorageWriter(new FileStream(completePath, FileMode.Create, FileAccess.Write), false);
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.007");
                                            if (thunderbirdWriter != null)
                                            {
                                                thunderbirdWriter.Dispose();
                                            }
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                MboxErrorAlert();
                                            });
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + excepLog + " in VC.3.008");
                                    }
                                }
                            }
                        }
                        else
                        {
                            flag12 = 1;
                        }
                    }
                    catch (Exception ex)
                    {
                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog(" " + excepLog + " in VC.3.009");
                    }
                }
                // Per-run counters and writers are reset here, because the same controller can run
                // several exports in one session.
                mboxrdStorageWriter = null;
                writeStream = null;
                iForIndex = ConstantsDll.ZEDL;
                IntermediateProgress = ConstantsDll.ZEDL;
                iCurMsgFilesCount = ConstantsDll.ZEDL;
                iFileCountForDispaly = ConstantsDll.ZEDL;
                iCurThreadCount = ConstantsDll.ZEDL;
                ic1 = null;
                nmss = null;
                // The start button stays disabled until MainThreadCompleteProc runs at the end or
                // in the outer catch.
                BeginInvokeOnMainThread(() =>
                {
                    DisableStartBackupButton();
                });
                // strDestFinal keeps the run root. DFP is reset to it for each folder, because
                // several branches append the mailbox address to DFP.
                strDestFinal = DFP;
                ConstantsDll.PathForDropBox = DFP;
                ConstantsDll.RootPathForDropBox = sT[15];
                // The address-dedup lists are shared with type 25. They are cleared per run here,
                // and again per folder inside the loop.
                Constants.exporter.FromListF.Clear();
                Constants.exporter.ToListF.Clear();
                Constants.exporter.CcListF.Clear();
                Constants.exporter.BccListF.Clear();
                Constants.exporter.BodyList.Clear();
                Constants.exporter.BodyListF.Clear();
                strUserEmail = "";

                // iForIndex must advance exactly once for each item that reaches the end of the
                // loop body. Every early continue below increments it itself; otherwise the
                // per-folder lists, which are indexed by iForIndex, fall out of step with
                // inputListFin.
                foreach (string item in Constants.exporter.inputListFin)
                {
                    string path;
                    bool bIsDraftFolder = false;
                    string strTBFolderPath = string.Empty;
                    // A folder counts as drafts when its name ends with DF (5 chars) or DFS (6
                    // chars), compared in lower case. Messages in it are later created with
                    // CreateMessageMSGraphInDraft.
                    if (item.Length >= 5)
                    {
                        if (item.Substring(item.Length - 5).ToLower() == ConstantsDll.DF)
                        {
                            bIsDraftFolder = true;
                        }
                        else if (item.Length >= 6 && item.Substring(item.Length - 6).ToLower() == ConstantsDll.DFS)
                        {
                            bIsDraftFolder = true;
                        }
                    }
                    Constants.exporter.FromListF.Clear();
                    Constants.exporter.ToListF.Clear();
                    Constants.exporter.CcListF.Clear();
                    Constants.exporter.BccListF.Clear();
                    Constants.exporter.BodyList.Clear();
                    Constants.exporter.BodyListF.Clear();
                    Constants.exporter.BodyListSource.Clear();
                    string Fid = string.Empty;
                    string strItemType = string.Empty;
                    try
                    {
                        // The first three characters of the folder id tag its kind: "Con" for
                        // contacts, "Cal" for calendar, anything else for mail. An id shorter than
                        // 3 characters leaves strItemType empty and is treated as mail.
                        strItemType = Constants.inputListFinFID[iForIndex].Substring(0, 3);
                    }
                    catch
                    {
                    }
                    int iFolderAttCount = ConstantsDll.ZEDL;
                    // DFP is restored for every folder, so the address suffix appended for the
                    // previous mailbox does not accumulate.
                    DFP = strDestFinal;
                    ConstantsDll.iFileIndexForProgress = ConstantsDll.ZEDL;
                    FailedList.Clear();
                    if (StopFlag)
                    {
                        break;
                    }
                    // Limited product type: attachment and address modes (24, 25, 27) stop after
                    // 20 items in total. Other modes stop once the current folder has 25 converted
                    // items. The same test is repeated at page, item and message level so the
                    // limit holds mid-folder.
                    if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                    {
                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                        {
                            break;
                        }
                    }
                    else
                    {
                        try
                        {
                            // The index may not exist yet for this folder. The empty catch lets
                            // processing continue in that case.
                            if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                            {
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }
                    curFolder = item;
                    // Inserting at iForIndex keeps curFolderList aligned with inputListFin. File
                    // names built later use curFolderList[i].
                    curFolderList.Insert(iForIndex, item);
                    // Empty folders are skipped unless EmptyFolderFlag is set. They are still
                    // logged and counted, and the index advances.
                    if (!EmptyFolderFlag && Constants.exporter.TotEMailsPerFolderCountList[iForIndex] == ConstantsDll.ZEDL)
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
                        if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                        {
                            LogDll.WriteLog(ConstantsDll.ONEONETHREE);
                        }
                        else
                        {
                            LogDll.WriteLog(ConstantsDll.FOURNINE);
                        }
                        LogDll.WriteLog(ConstantsDll.FIFTY);
                        LogDll.WriteLog(ConstantsDll.FIVEONE);
                        LogDll.WriteLog(ConstantsDll.CRLF);
                        iTotFoldersSkippedCount++;
                        iFileCountForDispaly++;
                        iForIndex++;
                        continue;
                    }

                    path = item;
                    BeginInvokeOnMainThread(() =>
                    {
                        ChangeColumnName(ConstantsDll.COLUMN_CONVERTED, ConstantsDll.COLUMN_FAILED);
                    });
                    try
                    {
                        // The async Graph call is run synchronously on a pool thread, because this
                        // worker method is synchronous. If the folder cannot be resolved, the
                        // folder is skipped.
                        Fid = Task.Run(async () => await Constants.exporter.FolderExistAdmin(item, Constants.exporter.inputListFidAd[iForIndex], Constants.inputListFinFID[iForIndex])).GetAwaiter().GetResult();
                    }
                    catch (Exception ex)
                    {
                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog(" " + excepLog + " in VC.3.017");
                        iTotFoldersSkippedCount++;
                        iFileCountForDispaly++;
                        iForIndex++;
                        continue;
                    }

                    // PST: one PST file per mailbox address. When the address changes, the
                    // previous store is disposed before the next file is created, and
                    // folderInfo_Write restarts at the new root.
                    if (iExportType == ConstantsDll.ZEDL)
                    {
                        try
                        {
                            if (strUserEmail == "")
                            {
                                strUserEmail = Constants.exporter.inputListAEmail[iForIndex];
                                if (pstStorage != null)
                                {
                                    pstStorage.Dispose();
                                }
                                pstStorage = PersonalStorage.Create(DFP + ConstantsDll.SLASH + strUserEmail + ConstantsDll.ELEVEN, FileFormatVersion.Unicode);
                                pstStorage.Store.ChangeDisplayName(Tab1SourceEmail);
                                rootFolder = pstStorage.RootFolder;
                                folderInfo_Write = rootFolder;
                            }
                            if (strUserEmail != Constants.exporter.inputListAEmail[iForIndex])
                            {
                                strUserEmail = Constants.exporter.inputListAEmail[iForIndex];
                                if (pstStorage != null)
                                {
                                    pstStorage.Dispose();
                                }
                                pstStorage = PersonalStorage.Create(DFP + ConstantsDll.SLASH + strUserEmail + ConstantsDll.ELEVEN, FileFormatVersion.Unicode);
                                pstStorage.Store.ChangeDisplayName(Tab1SourceEmail);
                                rootFolder = pstStorage.RootFolder;
                                folderInfo_Write = rootFolder;
                            }
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.0171");
                        }
                        try
                        {
                            string strPstFolder = "";
                            // Archive folders (inputListFinArchFlag == 1) are placed under the
                            // NINEEIGHT prefix. Other folders keep their own path.
                            if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                            {
                                if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                {
                                    strPstFolder = ConstantsDll.NINEEIGHT + item;
                                }
                                else
                                {
                                    strPstFolder = item;
                                }
                            }
                            else if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                            {
                                strPstFolder = ConstantsDll.NINEEIGHT + item;
                            }
                            else
                            {
                                strPstFolder = item;
                            }
                            folderInfo_Write = rootFolder;
                            // Contact and calendar folders are created later through GetOrCreateTypedPstSubFolder with
                            // their own container class, so they are not created here.
                            if (strItemType != "Con" && strItemType != "Cal")
                            {
                                Constants.exporter.GetOrCreatePstFolderPathByDelimiter(strPstFolder, ref folderInfo_Write);
                            }
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.022");
                            iTotFoldersSkippedCount++;
                            iFileCountForDispaly++;
                            iForIndex++;
                            continue;
                        }
                    }
                    else if (iExportType == 4)
                    {
                        string strMboxPath = string.Empty;
                        try
                        {
                            int iSepIndex = -1;
                            // The last path segment names the mbox file inside a directory named
                            // after the full folder path. A name without a separator uses the
                            // whole item name for both.
                            iSepIndex = item.LastIndexOf(ConstantsDll.SLASH);
                            if (iSepIndex != -1)
                            {
                                string strLastName = item.Substring(iSepIndex + 1);
                                if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                                {
                                    strMboxPath = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + item + ConstantsDll.SLASH + strLastName + ConstantsDll.TWOEIGHT;
                                }
                                else
                                {
                                    strMboxPath = DFP + ConstantsDll.SLASH + item + ConstantsDll.SLASH + strLastName + ConstantsDll.TWOEIGHT;
                                }
                            }
                            else if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                            {
                                strMboxPath = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + item + ConstantsDll.SLASH + item + ConstantsDll.TWOEIGHT;
                            }
                            else
                            {
                                strMboxPath = DFP + ConstantsDll.SLASH + item + ConstantsDll.SLASH + item + ConstantsDll.TWOEIGHT;
                            }
                            if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                            {
                                if (!System.IO.Directory.Exists(DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + item))
                                {
                                    System.IO.Directory.CreateDirectory(DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + item);
                                }
                            }
                            else if (!System.IO.Directory.Exists(DFP + ConstantsDll.SLASH + item))
                            {
                                System.IO.Directory.CreateDirectory(DFP + ConstantsDll.SLASH + item);
                            }
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.023");
                            // If building the path fails, a flat file directly under DFP is used
                            // as the fallback.
                            strMboxPath = DFP + ConstantsDll.SLASH + item + ConstantsDll.TWOEIGHT;
                        }
                        try
                        {
                            int iSuffix = ConstantsDll.ZEDL;
                            // Paths over 250 characters are cut to 250 and given the TWOEIGHT
                            // extension. If that name exists, UNDERSCORE plus a counter starting at 0 is
                            // inserted until the name is free.
                            if (strMboxPath.Length > 250)
                            {
                                string strShortPath = "";
                                strShortPath = strMboxPath.Remove(250, strMboxPath.Length - 250);
                                strMboxPath = strShortPath;
                                strMboxPath += ConstantsDll.TWOEIGHT;
                                iSuffix = ConstantsDll.ZEDL;
                                while (System.IO.File.Exists(strMboxPath))
                                {
                                    strMboxPath = strShortPath + ConstantsDll.UNDERSCORE + iSuffix.ToString() + ConstantsDll.TWOEIGHT;
                                    iSuffix++;
                                }
                            }
                            // Creating and deleting the file checks that the path can be written
                            // before the writer is opened on it.
                            System.IO.File.Create(strMboxPath).Close();
                            if (System.IO.File.Exists(strMboxPath))
                            {
                                System.IO.File.Delete(strMboxPath);
                            }
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.024");
                        }
                        try
                        {
                            // A return of 1 from OpenMboxWriter skips this folder before any messages are
                            // read.
                            if (Constants.exporter.OpenMboxWriter(ref writeStream, strMboxPath, ref mboxrdStorageWriter) == 1)
                            {
                                Constants.exporter.InsertFolderSlots(iForIndex, iExportType);
                                iTotFoldersSkippedCount++;
                                iFileCountForDispaly++;
                                iForIndex++;
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.025");
                            Constants.exporter.InsertFolderSlots(iForIndex, iExportType);
                            iTotFoldersSkippedCount++;
                            iFileCountForDispaly++;
                            iForIndex++;
                            continue;
                        }
                    }
                    else if (iExportType == 7)
                    {
                        try
                        {
                            int iSepIndex = -1;
                            iSepIndex = item.LastIndexOf(ConstantsDll.SLASH);
                            if (iSepIndex != -1)
                            {
                                string strLastName = item.Substring(iSepIndex + 1);
                                if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                                {
                                    // Admin exports put each mailbox under its own address
                                    // directory. DFP is extended as well, so later paths for this
                                    // folder resolve under that mailbox.
                                    strCsvFileName = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + item + ConstantsDll.SLASH + strLastName + ConstantsDll.NINENINE;
                                    DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                                }
                                else
                                {
                                    strCsvFileName = DFP + ConstantsDll.SLASH + item + ConstantsDll.SLASH + strLastName + ConstantsDll.NINENINE;
                                }
                            }
                            else if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                            {
                                strCsvFileName = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + item + ConstantsDll.SLASH + item + ConstantsDll.NINENINE;
                                DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                            }
                            else
                            {
                                strCsvFileName = DFP + ConstantsDll.SLASH + item + ConstantsDll.SLASH + item + ConstantsDll.NINENINE;
                            }
                            try
                            {
                                if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                                {
                                    strCsvAttDir = DFP + ConstantsDll.SLASH + item + ConstantsDll.HUNDRED;
                                }
                                else
                                {
                                    strCsvAttDir = DFP + ConstantsDll.SLASH + item + ConstantsDll.HUNDRED;
                                }
                                // Attachments saved for the CSV rows go into this directory. If it
                                // cannot be made, both the CSV and its attachments fall back to
                                // the root.
                                System.IO.Directory.CreateDirectory(strCsvAttDir);
                            }
                            catch (Exception ex)
                            {
                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                LogDll.WriteErrorLog(" " + excepLog + " in VC.3.026");
                                strCsvAttDir = DFP;
                                strCsvFileName = DFP + (ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINENINE);
                            }
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.027");
                        }
                    }
                    else if (iExportType == 8)
                    {
                        string strTBBasePath = "";
                        try
                        {
                            // flag12 == 1 means no Thunderbird profile path was usable. The tree
                            // is then built under DFP instead of TBPP.
                            if (flag12 == 1)
                            {
                                if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                                {
                                    strTBBasePath = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                                    DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                                }
                                else
                                {
                                    strTBBasePath = DFP;
                                }
                            }
                            else if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                            {
                                strTBBasePath = TBPP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                                DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                            }
                            else
                            {
                                strTBBasePath = TBPP;
                            }
                            string strCurPath = strTBBasePath;
                            string strPrevPath = "";
                            string[] subDirs = Constants.exporter.getSubDirInfo(item);
                            if (subDirs != null)
                            {
                                // For each level of the folder path, a FOURTEEN-suffixed directory
                                // is created, plus a file of the same name beside it. Only the
                                // last level gets an open mbox writer. Upper levels get an empty
                                // placeholder file.
                                for (int iSubIndex = ConstantsDll.ZEDL; iSubIndex < subDirs.Length; iSubIndex++)
                                {
                                    string strSubDir = subDirs[iSubIndex];
                                    strPrevPath = strCurPath;
                                    strCurPath = strCurPath + ConstantsDll.SLASH + strSubDir + ConstantsDll.FOURTEEN;
                                    if (!System.IO.Directory.Exists(strCurPath))
                                    {
                                        System.IO.Directory.CreateDirectory(strCurPath);
                                    }
                                    if (System.IO.Directory.Exists(strCurPath))
                                    {
                                        strTBFolderPath = strCurPath;
                                        try
                                        {
                                            string strMboxFile = strPrevPath + ConstantsDll.SLASH + strSubDir;
                                            if (!System.IO.File.Exists(strMboxFile))
                                            {
                                                if (iSubIndex == subDirs.Length - 1)
                                                {
                                                    try
                                                    {
                                                        // This writer is stored per folder in
                                                        // inputListFinTBFileInfo. Each message of the folder
                                                        // is then written through it.
                                                        writeStreamTB = new FileStream(strMboxFile, FileMode.Create, FileAccess.Write);
                                                        mboxrdStorageWriterTB = new MboxrdStorageWriter(writeStreamTB, false);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + excepLog + " in VC.3.028");
                                                        if (mboxrdStorageWriterTB != null)
                                                        {
                                                            mboxrdStorageWriterTB.Dispose();
                                                        }
                                                        iForIndex++;
                                                        iFileCountForDispaly++;
                                                        continue;
                                                    }
                                                }
                                                else
                                                {
                                                    System.IO.File.Create(strMboxFile).Close();
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.029");
                                            iForIndex++;
                                            iFileCountForDispaly++;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.030");
                            iForIndex++;
                            iFileCountForDispaly++;
                            continue;
                        }
                    }
                    else if ((iExportType == 14) || (iExportType == 15) || (iExportType == 18) || (iExportType == 19))
                    {
                        try
                        {
                            // The current mailbox address is tracked so IMAP paths can be prefixed
                            // with it when bDF is set.
                            if (strUserEmail == "")
                            {
                                strUserEmail = Constants.exporter.inputListAEmail[iForIndex];
                            }
                            else if (strUserEmail != Constants.exporter.inputListAEmail[iForIndex])
                            {
                                strUserEmail = Constants.exporter.inputListAEmail[iForIndex];
                            }
                        }
                        catch
                        {
                        }
                        if (bDF)
                        {
                            if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                            {
                                path = ConstantsDll.NINEEIGHT + ConstantsDll.SLASH + strUserEmail + ConstantsDll.SLASH + item;
                            }
                            else
                            {
                                path = strUserEmail + ConstantsDll.SLASH + item;
                            }
                        }
                        else
                        {
                            path = DFP;
                            if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                            {
                                if (targetType == 1)
                                {
                                    if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                    {
                                        path = path + Constants.exporter.MailBeeDelimeterDest + Constants.exporter.inputListAEmail[iForIndex] + Constants.exporter.MailBeeDelimeterDest + ConstantsDll.TENTWOSIX + Constants.exporter.MailBeeDelimeterDest + item;
                                    }
                                    else
                                    {
                                        path = path + Constants.exporter.MailBeeDelimeterDest + Constants.exporter.inputListAEmail[iForIndex] + Constants.exporter.MailBeeDelimeterDest + item;
                                    }
                                    DFP = DFP + Constants.exporter.MailBeeDelimeterDest + Constants.exporter.inputListAEmail[iForIndex];
                                }
                                else
                                {
                                    if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                    {
                                        path = path + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + "/" + ConstantsDll.NINEEIGHT + item;
                                    }
                                    else
                                    {
                                        path = path + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + item;
                                    }
                                    DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                                }
                            }
                            else if (targetType == 1)
                            {
                                if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                {
                                    path = path + Constants.exporter.MailBeeDelimeterDest + ConstantsDll.TENTWOSIX + Constants.exporter.MailBeeDelimeterDest + item;
                                }
                                else
                                {
                                    path = path + Constants.exporter.MailBeeDelimeterDest + item;
                                }
                            }
                            else if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                            {
                                path = path + "/" + ConstantsDll.NINEEIGHT + item;
                            }
                            else
                            {
                                path = path + ConstantsDll.SLASH + item;
                            }
                        }
                        try
                        {
                            // Type 18 replaces separators with UNDERSCORE and caps folder names at 20
                            // characters. If that name is taken, it tries the first 17 characters
                            // plus UNDERSCORE plus a suffix from 1 up to ONHUDL-1. For example, a
                            // 20-character name taken twice becomes the first 17 characters plus
                            // UNDERSCORE plus "2".
                            if (iExportType == 18)
                            {
                                path = path.Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE);
                                if (path.Length > 20)
                                {
                                    path = path.Substring(ConstantsDll.ZEDL, 20);
                                    bool bFolderExists = false;
                                    try
                                    {
                                        if (targetType == 1)
                                        {
                                            bFolderExists = objMailBeeDest.ExamineFolder(path);
                                        }
                                        else
                                        {
                                            bFolderExists = imapClientDest.ExistFolder(path);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + excepLog + " in VC.3.031");
                                    }
                                    if (bFolderExists)
                                    {
                                        for (int iSuffix = 1; iSuffix < ConstantsDll.ONHUDL; iSuffix++)
                                        {
                                            string strNewPath = path.Substring(ConstantsDll.ZEDL, 17);
                                            strNewPath = strNewPath + ConstantsDll.UNDERSCORE + iSuffix.ToString();
                                            if (targetType == 1)
                                            {
                                                bFolderExists = objMailBeeDest.ExamineFolder(strNewPath);
                                            }
                                            else
                                            {
                                                bFolderExists = imapClientDest.ExistFolder(strNewPath);
                                            }
                                            if (!bFolderExists)
                                            {
                                                if (targetType == 1)
                                                {
                                                    Constants.exporter.CreateIMAPFolderMailBee(ref strNewPath, objMailBeeDest, ind);
                                                }
                                                else
                                                {
                                                    Constants.exporter.CreateIMAPFolder(ref strNewPath, imapClientDest);
                                                }
                                                path = strNewPath;
                                                break;
                                            }
                                        }
                                    }
                                    else if (targetType == 1)
                                    {
                                        Constants.exporter.CreateIMAPFolderMailBee(ref path, objMailBeeDest, ind);
                                    }
                                    else
                                    {
                                        Constants.exporter.CreateIMAPFolder(ref path, imapClientDest);
                                    }
                                }
                            }
                            else if (iExportType == 14 || iExportType == 15 || (iExportType != 16 && iExportType != 17 && iExportType != 22 && iExportType != 23 && iExportType != 26))
                            {
                                if (bDF)
                                {
                                    if (targetType == 1)
                                    {
                                        Constants.exporter.CreateIMAPFolderMailBee(ref path, objMailBeeDest, ind);
                                    }
                                    else
                                    {
                                        Constants.exporter.CreateIMAPFolder(ref path, imapClientDest);
                                    }
                                    bool bFolderExists = false;
                                    try
                                    {
                                        if (targetType == 1)
                                        {
                                            bFolderExists = objMailBeeDest.ExamineFolder(path);
                                        }
                                        else
                                        {
                                            bFolderExists = imapClientDest.ExistFolder(path);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        if (iExportType == 14)
                                        {
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.032");
                                        }
                                        else if (iExportType == 15)
                                        {
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.033");
                                        }
                                        else
                                        {
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.037");
                                        }
                                    }
                                    // If the folder still does not exist after creation, the path
                                    // is prefixed once (THIRTY for 14 and 15, TWONINE otherwise)
                                    // and created again.
                                    if (!bFolderExists)
                                    {
                                        if (iExportType == 14 || iExportType == 15)
                                        {
                                            path = ConstantsDll.THIRTY + path;
                                        }
                                        else
                                        {
                                            path = ConstantsDll.TWONINE + path;
                                        }
                                        if (targetType == 1)
                                        {
                                            Constants.exporter.CreateIMAPFolderMailBee(ref path, objMailBeeDest, ind);
                                        }
                                        else
                                        {
                                            Constants.exporter.CreateIMAPFolder(ref path, imapClientDest);
                                        }
                                    }
                                }
                                else if (targetType == 1)
                                {
                                    Constants.exporter.CreateIMAPFolderMailBee(ref path, objMailBeeDest, ind);
                                }
                                else
                                {
                                    Constants.exporter.CreateIMAPFolder(ref path, imapClientDest);
                                }
                            }
                            // IMAPDestPath is the folder every message of this item is uploaded
                            // to. On a later "folder missing" upload error, it is recreated.
                            IMAPDestPath = path;
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.038");
                        }
                    }
                    else if (iExportType == 13)
                    {
                        try
                        {
                            if (strUserEmail == "")
                            {
                                strUserEmail = Constants.exporter.inputListAEmail[iForIndex];
                            }
                            else if (strUserEmail != Constants.exporter.inputListAEmail[iForIndex])
                            {
                                strUserEmail = Constants.exporter.inputListAEmail[iForIndex];
                            }
                        }
                        catch
                        {
                        }
                        // With a "." delimiter, dots in the address would split it into nested
                        // folders, so they are replaced with "-".
                        if (Constants.exporter.MailBeeDelimeterDest == ".")
                        {
                            strUserEmail = strUserEmail.Replace(".", "-");
                        }
                        if (bDF)
                        {
                            if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                            {
                                path = ConstantsDll.NINEEIGHT + ConstantsDll.SLASH + strUserEmail + ConstantsDll.SLASH + item;
                            }
                            else
                            {
                                path = strUserEmail + ConstantsDll.SLASH + item;
                            }
                        }
                        else
                        {
                            path = DFP;
                            if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                            {
                                if (targetType == 1)
                                {
                                    if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                    {
                                        path = path + Constants.exporter.MailBeeDelimeterDest + strUserEmail + Constants.exporter.MailBeeDelimeterDest + ConstantsDll.TENTWOSIX + Constants.exporter.MailBeeDelimeterDest + item;
                                    }
                                    else
                                    {
                                        path = path + Constants.exporter.MailBeeDelimeterDest + strUserEmail + Constants.exporter.MailBeeDelimeterDest + item;
                                    }
                                    DFP = DFP + Constants.exporter.MailBeeDelimeterDest + strUserEmail;
                                }
                                else
                                {
                                    if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                    {
                                        path = path + ConstantsDll.SLASH + strUserEmail + "/" + ConstantsDll.NINEEIGHT + item;
                                    }
                                    else
                                    {
                                        path = path + ConstantsDll.SLASH + strUserEmail + ConstantsDll.SLASH + item;
                                    }
                                    DFP = DFP + ConstantsDll.SLASH + strUserEmail;
                                }
                            }
                            else if (targetType == 1)
                            {
                                if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                {
                                    path = path + Constants.exporter.MailBeeDelimeterDest + ConstantsDll.TENTWOSIX + Constants.exporter.MailBeeDelimeterDest + item;
                                }
                                else
                                {
                                    path = path + Constants.exporter.MailBeeDelimeterDest + item;
                                }
                            }
                            else if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                            {
                                path = path + "/" + ConstantsDll.NINEEIGHT + item;
                            }
                            else
                            {
                                path = path + ConstantsDll.SLASH + item;
                            }
                        }
                        try
                        {
                            if (bDF)
                            {
                                if (targetType == 1)
                                {
                                    // Separators in the assembled path are turned into the
                                    // destination delimiter before the folder is created.
                                    path = path.Replace(ConstantsDll.SLASH, Constants.exporter.MailBeeDelimeterDest);
                                }
                                else
                                {
                                    path = path.Replace(ConstantsDll.SLASH, imapClientDest.Delimiter);
                                }
                                string strOrgPath = path;
                                if (targetType == 1)
                                {
                                    Constants.exporter.CreateIMAPFolderMailBee(ref path, objMailBeeDest, ind);
                                }
                                else
                                {
                                    Constants.exporter.CreateIMAPFolder(ref path, imapClientDest);
                                }
                                bool bFolderExists = false;
                                try
                                {
                                    if (targetType == 1)
                                    {
                                        bFolderExists = objMailBeeDest.ExamineFolder(path);
                                    }
                                    else
                                    {
                                        bFolderExists = imapClientDest.ExistFolder(path);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.3.039");
                                }
                                if (!bFolderExists)
                                {
                                    path = ConstantsDll.TWONINE + path;
                                    if (targetType == 1)
                                    {
                                        // A return of 1 from the prefixed create triggers one more
                                        // attempt. That attempt uses the TWO prefix on the path as
                                        // it was before the TWONINE prefix.
                                        if (Constants.exporter.CreateIMAPFolderMailBee(ref path, objMailBeeDest, ind) == 1)
                                        {
                                            path = ConstantsDll.TWO + strOrgPath;
                                            Constants.exporter.CreateIMAPFolderMailBee(ref path, objMailBeeDest, ind);
                                        }
                                    }
                                    else if (Constants.exporter.CreateIMAPFolder(ref path, imapClientDest) == 1)
                                    {
                                        path = ConstantsDll.TWO + strOrgPath;
                                        Constants.exporter.CreateIMAPFolder(ref path, imapClientDest);
                                    }
                                }
                            }
                            else if (targetType == 1)
                            {
                                if (Constants.exporter.CreateIMAPFolderMailBee(ref path, objMailBeeDest, ind) == 1)
                                {
                                    path = ConstantsDll.TWO + path;
                                    Constants.exporter.CreateIMAPFolderMailBee(ref path, objMailBeeDest, ind);
                                }
                            }
                            else if (Constants.exporter.CreateIMAPFolder(ref path, imapClientDest) == 1)
                            {
                                path = ConstantsDll.TWO + path;
                                Constants.exporter.CreateIMAPFolder(ref path, imapClientDest);
                            }
                            IMAPDestPath = path;
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.040");
                        }
                    }
                    else if (iExportType == 9)
                    {
                        try
                        {
                            if (strUserEmail == "")
                            {
                                strUserEmail = Constants.exporter.inputListAEmail[iForIndex];
                            }
                            else if (strUserEmail != Constants.exporter.inputListAEmail[iForIndex])
                            {
                                // OLM: when the mailbox changes, the previous mailbox's working
                                // tree is packed into one dated .olm file. Its "Local" directory
                                // is then removed. Failures in either step are logged or ignored,
                                // so the next mailbox still proceeds.
                                try
                                {
                                    string strDate = DateTime.Now.ToString("dd-MM-yyyy hh-mm");
                                    string strOlmName = "Outlook for Mac Archive_" + strDate + ".olm";
                                    string strOlmSource = DFP + ConstantsDll.SLASH + strUserEmail;
                                    string strOlmFile = DFP + ConstantsDll.SLASH + strUserEmail + ConstantsDll.SLASH + strOlmName;
                                    Constants.exporter.CreateOLMFile(strOlmSource, strOlmFile);
                                }
                                catch (Exception ex)
                                {
                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.MTCP01");
                                }
                                try
                                {
                                    System.IO.Directory.Delete(DFP + ConstantsDll.SLASH + strUserEmail + ConstantsDll.SLASH + "Local", true);
                                }
                                catch
                                {
                                }
                                strUserEmail = Constants.exporter.inputListAEmail[iForIndex];
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                            {
                                DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                            }
                            string strOLMPath = "";
                            strOLMPath = DFP + (ConstantsDll.THREEONE + item);
                            int iSuffix = 1;
                            string strOLMBase = strOLMPath;
                            // Each folder gets its own OLM working directory. A numeric suffix
                            // (UNDERSCORE plus 1, 2, …) is added when the name already exists.
                            while (System.IO.Directory.Exists(strOLMPath))
                            {
                                strOLMPath = strOLMBase + ConstantsDll.UNDERSCORE + iSuffix.ToString();
                                iSuffix++;
                            }
                            System.IO.Directory.CreateDirectory(strOLMPath);
                            OLMDestPath = strOLMPath;
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.041");
                        }
                    }
                    else if (iExportType == 24)
                    {
                        // Types 24, 25 and 27 relabel a status column so the counts read as
                        // attachments or addresses rather than emails.
                        BeginInvokeOnMainThread(() =>
                        {
                            ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_ATT_REMOVED);
                        });
                    }
                    else if (iExportType == 25)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_ATT_EXTRACTED);
                        });
                        string strAddrDir = DFP;
                        if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                        {
                            strAddrDir = strAddrDir + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + item;
                            DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                        }
                        else
                        {
                            strAddrDir = strAddrDir + ConstantsDll.SLASH + item;
                        }
                        try
                        {
                            System.IO.Directory.CreateDirectory(strAddrDir);
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.042");
                        }
                    }
                    else if (iExportType == 27)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_EMAIL_IDS_EXTRACTED);
                        });
                        string strAttDir = DFP;
                        if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                        {
                            strAttDir = strAttDir + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + item;
                            DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                        }
                        else
                        {
                            strAttDir = strAttDir + ConstantsDll.SLASH + item;
                        }
                        try
                        {
                            System.IO.Directory.CreateDirectory(strAttDir);
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.042");
                        }
                    }
                    else if ((iExportType == 17) || (iExportType == 23) || (iExportType == 16))
                    {
                        try
                        {
                            if (strUserEmail == "")
                            {
                                strUserEmail = Constants.exporter.inputListAEmail[iForIndex];
                            }
                            else if (strUserEmail != Constants.exporter.inputListAEmail[iForIndex])
                            {
                                strUserEmail = Constants.exporter.inputListAEmail[iForIndex];
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // All file-per-message exports get one directory per folder. For admin
                        // exports it sits under the mailbox address, and archive folders under
                        // NINEEIGHT.
                        string strFolderDir = DFP;
                        if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                        {
                            if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                            {
                                strFolderDir = strFolderDir + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + "/" + ConstantsDll.NINEEIGHT + item;
                                DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                            }
                            else
                            {
                                strFolderDir = strFolderDir + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + item;
                                DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                            }
                        }
                        else if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                        {
                            strFolderDir = strFolderDir + "/" + ConstantsDll.NINEEIGHT + item;
                        }
                        else
                        {
                            strFolderDir = strFolderDir + ConstantsDll.SLASH + item;
                        }
                        try
                        {
                            System.IO.Directory.CreateDirectory(strFolderDir);
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.043");
                        }
                    }

                    // iFileCountForDispaly advances once per folder, on this path or on each skip
                    // path above.
                    iFileCountForDispaly++;
                    iCurConvertedEMailsPerFolder = ConstantsDll.ZEDL;
                    // These per-type lists are inserted at iForIndex and read back as [i] in the
                    // message loop. An insert is needed for every folder that reaches this point,
                    // even if its writer is null.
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
                        Constants.exporter.inputListFinCSVFolderInfo.Insert(iForIndex, strCsvFileName);
                        Constants.exporter.inputListFinCSVAttFolderInfo.Insert(iForIndex, strCsvAttDir);
                    }
                    if (iExportType == 8)
                    {
                        Constants.exporter.inputListFinTBFileInfo.Insert(iForIndex, mboxrdStorageWriterTB);
                    }
                    // The counters start at zero for this folder. ExportedStatusList is set to
                    // STATUS_IN_PROGRESS until the folder finishes.
                    Constants.exporter.DeletedAttPerFolderCountList.Insert(iForIndex, ConstantsDll.ZEDL);
                    Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, ConstantsDll.ZEDL);
                    Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, ConstantsDll.ZEDL);
                    Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.STATUS_IN_PROGRESS);
                    try
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            UpdateExportStatus();
                        });
                    }
                    catch (Exception ex)
                    {
                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog(" " + excepLog + " in VC.3.044");
                    }
                    iTotalMessages = ConstantsDll.ZEDL;
                    num = ConstantsDll.ZEDL;
                    int iMessageIndex = ConstantsDll.ZEDL;
                    iFlag1 = ConstantsDll.ZEDL;

                    if (strItemType == "Con" || strItemType == "Cal")
                    {
                        // The three-character kind tag is removed here. From this point the entry
                        // holds the bare Graph folder id, and "0" means the root contacts folder.
                        Constants.inputListFinFID[iForIndex] = Constants.inputListFinFID[iForIndex].Remove(0, 3);
                        if (iExportType == 0)
                        {
                            try
                            {
                                folderInfo_Write = rootFolder;
                                int iRet = 1;
                                if (strItemType == "Con")
                                {
                                    // A non-zero return from GetOrCreateTypedPstSubFolder means the PST folder could not
                                    // be prepared, so the folder is skipped.
                                    iRet = Constants.exporter.GetOrCreateTypedPstSubFolder(item, ref folderInfo_Write, "IPF.Contact");
                                }
                                else if (strItemType == "Cal")
                                {
                                    iRet = Constants.exporter.GetOrCreateTypedPstSubFolder(item, ref folderInfo_Write, "IPF.Appointment");
                                }
                                if (iRet != 0)
                                {
                                    iTotFoldersSkippedCount++;
                                    iFileCountForDispaly++;
                                    iForIndex++;
                                    continue;
                                }
                            }
                            catch (Exception ex)
                            {
                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                LogDll.WriteErrorLog(" " + excepLog + " in VC.3.044");
                            }
                        }
                        if ((iExportType == 17) || (iExportType == 23) || (iExportType == 16))
                        {
                            parentFol = "";
                            if (bDF)
                            {
                                if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                {
                                    path = ConstantsDll.NINEEIGHT + ConstantsDll.SLASH + strUserEmail + ConstantsDll.SLASH + item;
                                }
                                else
                                {
                                    path = strUserEmail + ConstantsDll.SLASH + item;
                                }
                                // When a target language is selected, each separator-delimited
                                // part of the path is translated on its own and then rejoined.
                                // Parts with no translation keep their text. For example,
                                // "user/Inbox" may become "user/" followed by the translated name
                                // of Inbox.
                                if (ChangeLangFlag && selectedLang != ConstantsDll.NINEONE)
                                {
                                    string strRemaining = path;
                                    string strTranslated = string.Empty;
                                    int iSepIndex = 1;
                                    while (iSepIndex != -1)
                                    {
                                        iSepIndex = strRemaining.IndexOf(ConstantsDll.SLASH);
                                        if (iSepIndex != -1)
                                        {
                                            string strPart = strRemaining.Substring(0, iSepIndex);
                                            string strLangText = Constants.exporter.ReturnLanguageText(ref strPart, selectedLang);
                                            if (strLangText.Length > 0)
                                            {
                                                strPart = strLangText;
                                            }
                                            if (strTranslated.Length == 0)
                                            {
                                                strTranslated += strPart;
                                            }
                                            else
                                            {
                                                strTranslated = strTranslated + ConstantsDll.SLASH + strPart;
                                            }
                                            strRemaining = strRemaining.Remove(0, iSepIndex + 1);
                                        }
                                        else
                                        {
                                            string strPart = strRemaining;
                                            string strLangText = Constants.exporter.ReturnLanguageText(ref strPart, selectedLang);
                                            if (strLangText.Length > 0)
                                            {
                                                strPart = strLangText;
                                            }
                                            if (strTranslated.Length == 0)
                                            {
                                                strTranslated += strPart;
                                            }
                                            else
                                            {
                                                strTranslated = strTranslated + ConstantsDll.SLASH + strPart;
                                            }
                                        }
                                    }
                                    if (strTranslated.Length > 0)
                                    {
                                        path = strTranslated;
                                    }
                                }
                            }
                            else
                            {
                                path = DFP;
                                if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                                {
                                    if (targetType == 1)
                                    {
                                        if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                        {
                                            path = path + "/" + Constants.exporter.inputListAEmail[iForIndex] + "/" + ConstantsDll.TENTWOSIX + "/" + item;
                                        }
                                        else
                                        {
                                            path = path + "/" + Constants.exporter.inputListAEmail[iForIndex] + "/" + item;
                                        }
                                        DFP = DFP + "/" + Constants.exporter.inputListAEmail[iForIndex];
                                    }
                                    else
                                    {
                                        if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                        {
                                            path = path + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + "/" + ConstantsDll.NINEEIGHT + item;
                                        }
                                        else
                                        {
                                            path = path + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + item;
                                        }
                                        DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                                    }
                                }
                                else if (targetType == 1)
                                {
                                    if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                    {
                                        path = path + "/" + ConstantsDll.TENTWOSIX + "/" + item;
                                    }
                                    else
                                    {
                                        path = path + "/" + item;
                                    }
                                }
                                else if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                {
                                    path = path + "/" + ConstantsDll.NINEEIGHT + item;
                                }
                                else
                                {
                                    path = path + ConstantsDll.SLASH + item;
                                }
                            }
                            if (strItemType == "Con")
                            {
                                // Graph targets reuse an existing contact or calendar folder with
                                // this path. A new one is created only when the lookup returns an
                                // empty id.
                                parentFol = Task.Run(async () => await Constants.exporter.FindContactFolder(path)).GetAwaiter().GetResult();
                                if (parentFol.Length <= 0)
                                {
                                    parentFol = Task.Run(async () => await Constants.exporter.CreateContactFolder(path)).GetAwaiter().GetResult();
                                }
                            }
                            else if (strItemType == "Cal")
                            {
                                parentFol = Task.Run(async () => await Constants.exporter.FindCalendarFolder(path)).GetAwaiter().GetResult();
                                if (parentFol.Length <= 0)
                                {
                                    parentFol = Task.Run(async () => await Constants.exporter.CreateCandendarFolder(path)).GetAwaiter().GetResult();
                                }
                            }
                        }
                        if (strItemType == "Con")
                        {
                            ContactCollectionResponse result1 = null;
                            // "0" selects the mailbox's root contacts. Any other value is a
                            // contact folder id.
                            if (Constants.inputListFinFID[iForIndex] == "0")
                            {
                                try
                                {
                                    result1 = Task.Run(async () => await Constants.exporter.GetContactsFromRootAdmin(Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult();
                                }
                                catch (Exception ex)
                                {
                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.040090");
                                }
                            }
                            else
                            {
                                try
                                {
                                    result1 = Task.Run(async () => await Constants.exporter.GetContactsFromFoldersAdmin(Constants.inputListFinFID[iForIndex], Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult();
                                }
                                catch (Exception ex)
                                {
                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.040091");
                                }
                            }
                            // If the first page cannot be fetched, the folder is counted as one
                            // failure, skipped and logged. The index advances.
                            if (result1 == null)
                            {
                                iTotFailedEmailsCount++;
                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                iTotFoldersSkippedCount++;
                                iFileCountForDispaly++;
                                iForIndex++;
                                BeginInvokeOnMainThread(() =>
                                {
                                    UpdateExportStatus();
                                });
                                continue;
                            }
                            // Graph results are paged. The loop ends when there is no next link,
                            // when a page fetch fails or returns null, on stop, or when the trial
                            // limit is reached.
                            while (result1.Value != null)
                            {
                                if (StopFlag)
                                {
                                    break;
                                }
                                if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                    {
                                        break;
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
                                    catch
                                    {
                                    }
                                }
                                foreach (Microsoft.Graph.Models.Contact contact in result1.Value)
                                {
                                    if (StopFlag)
                                    {
                                        break;
                                    }
                                    if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                        {
                                            break;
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
                                        catch
                                        {
                                        }
                                    }
                                    MapiContact mapiContact = new MapiContact();
                                    Constants.exporter.CreateMapiContactFromGraph(ref mapiContact, contact);
                                    if (iExportType == 0)
                                    {
                                        try
                                        {
                                            // PST: each item is added and counted, then continue
                                            // moves to the next item without reaching the file
                                            // branches below.
                                            folderInfo_Write.AddMapiMessageItem(mapiContact);
                                            try
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.040001");
                                            }
                                            continue;
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.040002");
                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                            iTotFailedEmailsCount++;
                                            continue;
                                        }
                                    }
                                    if (iExportType == 7)
                                    {
                                        try
                                        {
                                            // The CSV header is written only when the file does
                                            // not exist yet, so the first item of the folder
                                            // creates it. Each row is then preceded by CRLF.
                                            if (!System.IO.File.Exists(strCsvFileName))
                                            {
                                                string strContents = Constants.exporter.strContentsConDll;
                                                System.IO.File.WriteAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], strContents, Encoding.UTF8);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.103");
                                        }
                                        String strLine = String.Empty;
                                        try
                                        {
                                            if (mapiContact != null)
                                            {
                                                strLine = Constants.exporter.GetCSVString(mapiContact);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.104");
                                        }
                                        try
                                        {
                                            System.IO.File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], ConstantsDll.CRLF);
                                            System.IO.File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], strLine);
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.105");
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                                iTotFailedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception exp)
                                            {
                                                string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.3.106");
                                            }
                                        }
                                        try
                                        {
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                            iTotConvertedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.107");
                                        }
                                        continue;
                                    }
                                    if ((iExportType == 17) || (iExportType == 23) || (iExportType == 16))
                                    {
                                        if (Constants.exporter.CreateContact(parentFol, contact) != null)
                                        {
                                            try
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.117");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // When there is no display name, the running total is
                                            // used as the file name. "/" is replaced so the name
                                            // cannot create a subdirectory.
                                            string strContactName = iTotConvertedEmailsCount.ToString();
                                            try
                                            {
                                                if (mapiContact.NameInfo.DisplayName != null && mapiContact.NameInfo.DisplayName.Length > 0)
                                                {
                                                    strContactName = mapiContact.NameInfo.DisplayName.Trim();
                                                }
                                                strContactName = strContactName.Replace("/", "_");
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.3.1070901");
                                                strContactName = iTotConvertedEmailsCount.ToString();
                                            }
                                            string strVcfPath = DFP + "/" + curFolderList[iForIndex] + "/" + strContactName + ".vcf";
                                            if (iExportType == 8)
                                            {
                                                strVcfPath = strTBFolderPath + "/" + strContactName + ".vcf";
                                                // Existing files are never overwritten. "_1", "_2",
                                                // … is appended until a free name is found.
                                                int iSuffix = 1;
                                                while (System.IO.File.Exists(strVcfPath))
                                                {
                                                    strVcfPath = strTBFolderPath + "/" + strContactName + "_" + iSuffix.ToString() + ".vcf";
                                                    iSuffix++;
                                                }
                                            }
                                            else
                                            {
                                                int iSuffix = 1;
                                                while (System.IO.File.Exists(strVcfPath))
                                                {
                                                    strVcfPath = DFP + "/" + curFolderList[iForIndex] + "/" + strContactName + "_" + iSuffix.ToString() + ".vcf";
                                                    iSuffix++;
                                                }
                                            }
                                            try
                                            {
                                                mapiContact.Save(strVcfPath);
                                                try
                                                {
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                                    iTotConvertedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.3.10709");
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.3.107091");
                                                iTotFailedEmailsCount++;
                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                                continue;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.10709102");
                                        }
                                    }
                                }
                                if (StopFlag)
                                {
                                    break;
                                }
                                if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                    {
                                        break;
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
                                    catch
                                    {
                                    }
                                }
                                if (string.IsNullOrEmpty(result1.OdataNextLink))
                                {
                                    break;
                                }
                                try
                                {
                                    if (Constants.inputListFinFID[iForIndex] == "0")
                                    {
                                        result1 = Task.Run(async () => await Constants.exporter.GetContactsFromRootNextPageAdmin(result1, Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult();
                                    }
                                    else
                                    {
                                        result1 = Task.Run(async () => await Constants.exporter.GetContactsFromFoldersNextPageAdmin(result1, Constants.inputListFinFID[iForIndex], Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult();
                                    }
                                    if (result1 == null)
                                    {
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.0400911");
                                    break;
                                }
                            }
                        }
                        else if (strItemType == "Cal")
                        {
                            EventCollectionResponse eventCollectionResponse = null;
                            try
                            {
                                eventCollectionResponse = Task.Run(async () => await Constants.exporter.GetCalendarsFromFoldersAdmin(Constants.inputListFinFID[iForIndex], Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult();
                            }
                            catch (Exception ex)
                            {
                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.040091098");
                            }
                            if (eventCollectionResponse != null)
                            {
                                while (eventCollectionResponse.Value != null)
                                {
                                    if (StopFlag)
                                    {
                                        break;
                                    }
                                    if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                        {
                                            break;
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
                                        catch
                                        {
                                        }
                                    }
                                    foreach (Microsoft.Graph.Models.Event calEvent in eventCollectionResponse.Value)
                                    {
                                        if (StopFlag)
                                        {
                                            break;
                                        }
                                        if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                                        {
                                            if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                            {
                                                break;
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
                                            catch
                                            {
                                            }
                                        }
                                        MapiCalendar mapiCalendar = new MapiCalendar();
                                        Constants.exporter.CreateMapiCalendarFromGraph(ref mapiCalendar, calEvent);
                                        if (iExportType == 0)
                                        {
                                            try
                                            {
                                                folderInfo_Write.AddMapiMessageItem(mapiCalendar);
                                                try
                                                {
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                                    iTotConvertedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.040001");
                                                }
                                                continue;
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.040002");
                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                                iTotFailedEmailsCount++;
                                                continue;
                                            }
                                        }
                                        if (iExportType == 7)
                                        {
                                            try
                                            {
                                                if (!System.IO.File.Exists(strCsvFileName))
                                                {
                                                    string strContents = Constants.exporter.strContentsCalDll;
                                                    System.IO.File.WriteAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], strContents, Encoding.UTF8);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.3.103");
                                            }
                                            String strLine = String.Empty;
                                            try
                                            {
                                                if (mapiCalendar != null)
                                                {
                                                    strLine = Constants.exporter.GetCalendarCSVString(mapiCalendar);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.3.104");
                                            }
                                            try
                                            {
                                                System.IO.File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], ConstantsDll.CRLF);
                                                System.IO.File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], strLine);
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.3.105");
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                                    iTotFailedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception exp)
                                                {
                                                    string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                    LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.3.106");
                                                }
                                            }
                                            try
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.3.107");
                                            }
                                            continue;
                                        }
                                        if ((iExportType == 17) || (iExportType == 23) || (iExportType == 16))
                                        {
                                            try
                                            {
                                                // Attendees are cleared before the event is copied,
                                                // so recreating it in the target does not send
                                                // invitations from the copied list.
                                                calEvent.Attendees = new List<Microsoft.Graph.Models.Attendee>();
                                            }
                                            catch
                                            {
                                            }
                                            if (Constants.exporter.CreateEventInTarget(calEvent, parentFol) != null)
                                            {
                                                try
                                                {
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                                    iTotConvertedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.117");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                string strEventName = iTotConvertedEmailsCount.ToString();
                                                try
                                                {
                                                    if (mapiCalendar.Subject != null && mapiCalendar.Subject.Length > 0)
                                                    {
                                                        strEventName = mapiCalendar.Subject.Trim();
                                                    }
                                                    strEventName = strEventName.Replace("/", "_");
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.3.10708101");
                                                    strEventName = iTotConvertedEmailsCount.ToString();
                                                }
                                                string strIcsPath = DFP + "/" + curFolderList[iForIndex] + "/" + strEventName + ".ics";
                                                if (iExportType == 8)
                                                {
                                                    strIcsPath = strTBFolderPath + "/" + strEventName + ".ics";
                                                    int iSuffix = 1;
                                                    while (System.IO.File.Exists(strIcsPath))
                                                    {
                                                        strIcsPath = strTBFolderPath + "/" + strEventName + "_" + iSuffix.ToString() + ".ics";
                                                        iSuffix++;
                                                    }
                                                }
                                                else
                                                {
                                                    int iSuffix = 1;
                                                    while (System.IO.File.Exists(strIcsPath))
                                                    {
                                                        strIcsPath = DFP + "/" + curFolderList[iForIndex] + "/" + strEventName + "_" + iSuffix.ToString() + ".ics";
                                                        iSuffix++;
                                                    }
                                                }
                                                try
                                                {
                                                    mapiCalendar.Save(strIcsPath);
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                                    iTotConvertedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.3.107081");
                                                    iTotFailedEmailsCount++;
                                                    Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                    continue;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.3.10708102");
                                            }
                                        }
                                    }
                                    if (StopFlag)
                                    {
                                        break;
                                    }
                                    if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                        {
                                            break;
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
                                        catch
                                        {
                                        }
                                    }
                                    if (string.IsNullOrEmpty(eventCollectionResponse.OdataNextLink))
                                    {
                                        break;
                                    }
                                    try
                                    {
                                        eventCollectionResponse = Task.Run(async () => await Constants.exporter.GetCalendarsFromFoldersNextPageAdmin(eventCollectionResponse, Constants.inputListFinFID[iForIndex], Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult();
                                        if (eventCollectionResponse == null)
                                        {
                                            break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + excepLog + " in VC.1.0400911");
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            // Graph targets 17 and 23 build the target mail folder path here and
                            // create it through CreateFolderOut. The returned id is the parent for
                            // the created messages.
                            if ((iExportType == 17) || (iExportType == 23))
                            {
                                if (bDF)
                                {
                                    if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                    {
                                        path = ConstantsDll.NINEEIGHT + ConstantsDll.SLASH + strUserEmail + ConstantsDll.SLASH + item;
                                    }
                                    else
                                    {
                                        path = strUserEmail + ConstantsDll.SLASH + item;
                                    }
                                    if (ChangeLangFlag && selectedLang != ConstantsDll.NINEONE)
                                    {
                                        string strRemaining = path;
                                        string strTranslated = string.Empty;
                                        int iSepIndex = 1;
                                        while (iSepIndex != -1)
                                        {
                                            iSepIndex = strRemaining.IndexOf(ConstantsDll.SLASH);
                                            if (iSepIndex != -1)
                                            {
                                                string strPart = strRemaining.Substring(0, iSepIndex);
                                                string strLangText = Constants.exporter.ReturnLanguageText(ref strPart, selectedLang);
                                                if (strLangText.Length > 0)
                                                {
                                                    strPart = strLangText;
                                                }
                                                if (strTranslated.Length == 0)
                                                {
                                                    strTranslated += strPart;
                                                }
                                                else
                                                {
                                                    strTranslated = strTranslated + ConstantsDll.SLASH + strPart;
                                                }
                                                strRemaining = strRemaining.Remove(0, iSepIndex + 1);
                                            }
                                            else
                                            {
                                                string strPart = strRemaining;
                                                string strLangText = Constants.exporter.ReturnLanguageText(ref strPart, selectedLang);
                                                if (strLangText.Length > 0)
                                                {
                                                    strPart = strLangText;
                                                }
                                                if (strTranslated.Length == 0)
                                                {
                                                    strTranslated += strPart;
                                                }
                                                else
                                                {
                                                    strTranslated = strTranslated + ConstantsDll.SLASH + strPart;
                                                }
                                            }
                                        }
                                        if (strTranslated.Length > 0)
                                        {
                                            path = strTranslated;
                                        }
                                    }
                                }
                                else
                                {
                                    path = DFP;
                                    if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                                    {
                                        if (targetType == 1)
                                        {
                                            if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                            {
                                                path = path + "/" + Constants.exporter.inputListAEmail[iForIndex] + "/" + ConstantsDll.TENTWOSIX + "/" + item;
                                            }
                                            else
                                            {
                                                path = path + "/" + Constants.exporter.inputListAEmail[iForIndex] + "/" + item;
                                            }
                                            DFP = DFP + "/" + Constants.exporter.inputListAEmail[iForIndex];
                                        }
                                        else
                                        {
                                            if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                            {
                                                path = path + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + "/" + ConstantsDll.NINEEIGHT + item;
                                            }
                                            else
                                            {
                                                path = path + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + item;
                                            }
                                            DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                                        }
                                    }
                                    else if (targetType == 1)
                                    {
                                        if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                        {
                                            path = path + "/" + ConstantsDll.TENTWOSIX + "/" + item;
                                        }
                                        else
                                        {
                                            path = path + "/" + item;
                                        }
                                    }
                                    else if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                    {
                                        path = path + "/" + ConstantsDll.NINEEIGHT + item;
                                    }
                                    else
                                    {
                                        path = path + ConstantsDll.SLASH + item;
                                    }
                                }
                                parentFol = Constants.exporter.CreateFolderOut(path);
                                IMAPDestPath = DFP + ConstantsDll.SLASH + path;
                            }
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.044023");
                        }
                        try
                        {
                            if (iExportType == 16)
                            {
                                if (bDF)
                                {
                                    if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                    {
                                        path = ConstantsDll.NINEEIGHT + ConstantsDll.SLASH + strUserEmail + ConstantsDll.SLASH + item;
                                    }
                                    else
                                    {
                                        path = strUserEmail + ConstantsDll.SLASH + item;
                                    }
                                    if (ChangeLangFlag && selectedLang != ConstantsDll.NINEONE)
                                    {
                                        string strRemaining = path;
                                        string strTranslated = string.Empty;
                                        int iSepIndex = 1;
                                        while (iSepIndex != -1)
                                        {
                                            iSepIndex = strRemaining.IndexOf(ConstantsDll.SLASH);
                                            if (iSepIndex != -1)
                                            {
                                                string strPart = strRemaining.Substring(0, iSepIndex);
                                                string strLangText = Constants.exporter.ReturnLanguageText(ref strPart, selectedLang);
                                                if (strLangText.Length > 0)
                                                {
                                                    strPart = strLangText;
                                                }
                                                if (strTranslated.Length == 0)
                                                {
                                                    strTranslated += strPart;
                                                }
                                                else
                                                {
                                                    strTranslated = strTranslated + ConstantsDll.SLASH + strPart;
                                                }
                                                strRemaining = strRemaining.Remove(0, iSepIndex + 1);
                                            }
                                            else
                                            {
                                                string strPart = strRemaining;
                                                string strLangText = Constants.exporter.ReturnLanguageText(ref strPart, selectedLang);
                                                if (strLangText.Length > 0)
                                                {
                                                    strPart = strLangText;
                                                }
                                                if (strTranslated.Length == 0)
                                                {
                                                    strTranslated += strPart;
                                                }
                                                else
                                                {
                                                    strTranslated = strTranslated + ConstantsDll.SLASH + strPart;
                                                }
                                            }
                                        }
                                        if (strTranslated.Length > 0)
                                        {
                                            path = strTranslated;
                                        }
                                    }
                                }
                                else
                                {
                                    path = DFP;
                                    if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                                    {
                                        if (targetType == 1)
                                        {
                                            if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                            {
                                                path = path + "/" + Constants.exporter.inputListAEmail[iForIndex] + "/" + ConstantsDll.TENTWOSIX + "/" + item;
                                            }
                                            else
                                            {
                                                path = path + "/" + Constants.exporter.inputListAEmail[iForIndex] + "/" + item;
                                            }
                                            DFP = DFP + "/" + Constants.exporter.inputListAEmail[iForIndex];
                                        }
                                        else
                                        {
                                            if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                            {
                                                path = path + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + "/" + ConstantsDll.NINEEIGHT + item;
                                            }
                                            else
                                            {
                                                path = path + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + item;
                                            }
                                            DFP = DFP + ConstantsDll.SLASH + Constants.exporter.inputListAEmail[iForIndex];
                                        }
                                    }
                                    else if (targetType == 1)
                                    {
                                        if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                        {
                                            path = path + "/" + ConstantsDll.TENTWOSIX + "/" + item;
                                        }
                                        else
                                        {
                                            path = path + "/" + item;
                                        }
                                    }
                                    else if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                    {
                                        path = path + "/" + ConstantsDll.NINEEIGHT + item;
                                    }
                                    else
                                    {
                                        path = path + ConstantsDll.SLASH + item;
                                    }
                                }
                                parentFol = Constants.exporter.CreateFolderOut(path);
                                IMAPDestPath = DFP + ConstantsDll.SLASH + path;
                            }
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.044023");
                        }

                        int iFailedMsgNumber = 0;
                        MessageCollectionResponse messageCollectionResponse = null;
                        try
                        {
                            // Mail is read in Graph pages. Each message's raw MIME content is then
                            // fetched on its own.
                            messageCollectionResponse = Task.Run(async () => await Constants.exporter.GetMailFromFoldersAdmin(Fid, Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult();
                        }
                        catch (Exception ex)
                        {
                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.044");
                        }
                        if (messageCollectionResponse != null)
                        {
                            while (messageCollectionResponse.Value != null)
                            {
                                for (int iMsg = 0; iMsg < messageCollectionResponse.Value.Count; iMsg++)
                                {
                                    if (StopFlag)
                                    {
                                        break;
                                    }
                                    if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                        {
                                            break;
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
                                        catch
                                        {
                                        }
                                    }
                                    Microsoft.Graph.Models.Message mess = messageCollectionResponse.Value[iMsg];
                                    iFailedMsgNumber++;
                                    Stream contentStream = null;
                                    try
                                    {
                                        contentStream = Task.Run(async () => await Constants.exporter.GetMessageContentAdmin(mess.Id, Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult();
                                    }
                                    catch (Exception ex)
                                    {
                                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + excepLog + " in VC.1.029098");
                                        iTotFailedEmailsCount++;
                                        Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                        FailedList.Add(iFailedMsgNumber);
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                        continue;
                                    }
                                    // A null stream, an unreadable body or an unparsable message
                                    // each count as one failure for this folder and move on to the
                                    // next message.
                                    if (contentStream == null)
                                    {
                                        iTotFailedEmailsCount++;
                                        Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                        FailedList.Add(iFailedMsgNumber);
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                        continue;
                                    }
                                    string content;
                                    using (StreamReader contentReader = new StreamReader(contentStream, Encoding.Latin1, false))
                                    {
                                        content = contentReader.ReadToEnd();
                                    }
                                    if (content == null)
                                    {
                                        iTotFailedEmailsCount++;
                                        Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                        FailedList.Add(iFailedMsgNumber);
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                        continue;
                                    }
                                    // The raw bytes are kept, because the MailBee copy below is
                                    // loaded from the same bytes for IMAP uploads.
                                    byte[] byteArray = Encoding.Latin1.GetBytes(content);
                                    Stream stream = new MemoryStream(byteArray);
                                    Aspose.Email.MailMessage mailMessage = new Aspose.Email.MailMessage();
                                    try
                                    {
                                        mailMessage = Aspose.Email.MailMessage.Load(stream);
                                    }
                                    catch (Exception ex)
                                    {
                                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + excepLog + " in VC.1.02909804");
                                        iTotFailedEmailsCount++;
                                        Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                        FailedList.Add(iFailedMsgNumber);
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                        continue;
                                    }
                                    MapiMessage mapiMessage = new MapiMessage();
                                    try
                                    {
                                        // If direct MAPI loading fails, the MapiMessage is built
                                        // from the parsed MailMessage, so both PST and MSG paths
                                        // still get an item.
                                        mapiMessage = MapiMessage.Load(stream);
                                    }
                                    catch (Exception ex)
                                    {
                                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + excepLog + " in VC.1.02909802");
                                        try
                                        {
                                            MapiConversionOptions options = new MapiConversionOptions();
                                            mapiMessage = MapiMessage.FromMailMessage(mailMessage, options);
                                        }
                                        catch (Exception exp)
                                        {
                                            string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                            LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.02909803");
                                            iTotFailedEmailsCount++;
                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                            FailedList.Add(iFailedMsgNumber);
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                            continue;
                                        }
                                    }
                                    // The read state from Graph is carried into the MAPI flags,
                                    // and into the IMAP Seen flag below.
                                    if (mess.IsRead == true)
                                    {
                                        mapiMessage.SetMessageFlags(MapiMessageFlags.MSGFLAG_READ);
                                    }
                                    MailBee.Mime.MailMessage mailBeeMessage = new MailBee.Mime.MailMessage();
                                    try
                                    {
                                        mailBeeMessage.LoadMessage(byteArray);
                                    }
                                    catch (Exception ex)
                                    {
                                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + excepLog + " in VC.1.042009");
                                    }
                                    bool blMailRead = false;
                                    if (mess.IsRead == true)
                                    {
                                        blMailRead = true;
                                    }
                                    if (StopFlag)
                                    {
                                        break;
                                    }
                                    if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                        {
                                            break;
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
                                        catch
                                        {
                                        }
                                    }
                                    // i holds this folder's index for all per-folder list accesses
                                    // in the message body. aZeroIndex numbers the OLM XML files.
                                    int i = iForIndex;
                                    int aZeroIndex = iMessageIndex;
                                    Boolean bWrite = true;
                                    // The user's date, sender, subject and size filters are
                                    // applied. If the check throws, the message is kept, because
                                    // bWrite stays true.
                                    if (T3C1)
                                    {
                                        try
                                        {
                                            bWrite = Constants.exporter.CheckMessageSave(mailMessage, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType);
                                        }
                                        catch (Exception) { }
                                    }
                                    if (!bWrite)
                                    {
                                        continue;
                                    }
                                    // When this option is chosen, only headers are exported: the
                                    // body, attachments and linked resources are removed before
                                    // writing.
                                    if (T3C2 && T3C22)
                                    {
                                        try
                                        {
                                            mailMessage.Body = "";
                                            mailMessage.HtmlBody = "";
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.056");
                                        }
                                        try
                                        {
                                            if ((mailMessage.Attachments != null) && (mailMessage.Attachments.Count > 0))
                                            {
                                                mailMessage.Attachments.Clear();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.057");
                                        }
                                        try
                                        {
                                            if ((mailMessage.LinkedResources != null) && (mailMessage.LinkedResources.Count > 0))
                                            {
                                                mailMessage.LinkedResources.Clear();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.058");
                                        }
                                    }
                                    if (iExportType == 0)
                                    {
                                        try
                                        {
                                            Constants.exporter.inputListFinPSTFolderInfo[i].AddMessage(mapiMessage);
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.065");
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                iTotFailedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception exp)
                                            {
                                                string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.066");
                                            }
                                            // When converted plus failed reaches the folder total,
                                            // the folder is marked done (STATUS_COMPLETED). The log
                                            // update then runs on its own worker and the progress
                                            // bar moves to the end of this folder.
                                            if ((Constants.exporter.ConvertedEMailsPerFolderCountList[i] + Constants.exporter.FailedEMailsPerFolderCountList[i]) >= Constants.exporter.TotEMailsPerFolderCountList[i])
                                            {
                                                LogDll.WriteErrorLog("1=Constants.exporter.ConvertedEMailsPerFolderCountList[index] :" + Constants.exporter.ConvertedEMailsPerFolderCountList[i] + "Constants.exporter.FailedEMailsPerFolderCountList[index]" + Constants.exporter.FailedEMailsPerFolderCountList[i] + "TotEMailsPerFolderCountList[index]" + Constants.exporter.TotEMailsPerFolderCountList[i]);

                                                Constants.exporter.ExportedStatusList[i] = ConstantsDll.STATUS_COMPLETED;
                                                ThreadParam threadParam = new ThreadParam("", i, 0);
                                                BackgroundWorker bkThreadTab3UpdateLog = new BackgroundWorker();
                                                bkThreadTab3UpdateLog.DoWork += new DoWorkEventHandler(UpdateLog);
                                                bkThreadTab3UpdateLog.RunWorkerAsync(threadParam);
                                                Progress = ProgressValue * (i + 1);
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateProgressBar();
                                                });
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // Progress within a folder is the folder's share
                                                    // multiplied by the fraction done. For example, with
                                                    // ProgressValue 10 and 50 messages in folder 2, the
                                                    // bar starts at 20 and moves in steps of 10/50.
                                                    IntermediateProgress = (i * ProgressValue) + (iFailedMsgNumber * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[i]));
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateIntermediateProgressBar();
                                                    });
                                                }
                                                catch (Exception exp)
                                                {
                                                    string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                    LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.068");
                                                }
                                                if (strProductType == ConstantsDll.TWOFIVE && ((Constants.exporter.ConvertedEMailsPerFolderCountList[i] + Constants.exporter.FailedEMailsPerFolderCountList[i]) >= 25))
                                                {
                                                    Constants.exporter.ExportedStatusList[i] = ConstantsDll.STATUS_COMPLETED;
                                                    ThreadParam threadParam = new ThreadParam("", i, 0);
                                                    BackgroundWorker bkThreadTab3UpdateLog = new BackgroundWorker();
                                                    bkThreadTab3UpdateLog.DoWork += new DoWorkEventHandler(UpdateLog);
                                                    bkThreadTab3UpdateLog.RunWorkerAsync(threadParam);
                                                    Progress = ProgressValue * (i + 1);
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateProgressBar();
                                                    });
                                                }
                                            }
                                            continue;
                                        }
                                        try
                                        {
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                            iTotConvertedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.070");
                                        }
                                    }
                                    else if ((iExportType == 1) || (iExportType == 2) || (iExportType == 20) || (iExportType == 21))
                                    {
                                        String fileName1 = String.Empty;
                                        String sPath = String.Empty;
                                        try
                                        {
                                            fileName1 = Constants.exporter.GetSavingName(mapiMessage, mailMessage, Constants.exporter.ConvertedEMailsPerFolderCountList[i], SelectedNamingCon);
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.071");
                                            fileName1 = iCurConvertedEMailsPerFolder.ToString();
                                        }
                                        string fileName = "";
                                        Constants.exporter.ResolveEmlFilePath(ref sPath, DFP, curFolderList[i], fileName1, i, ref fileName, iExportType);
                                        try
                                        {
                                            Constants.exporter.SaveMessageAsEmlOrEmlx(iExportType, ref mailMessage, sPath, fileName);
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.072");
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                iTotFailedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception exp)
                                            {
                                                string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.073");
                                            }
                                            continue;
                                        }

                                        try
                                        {
                                            // Types 1 and 2 count each file as converted here. For
                                            // cloud types 20 and 21, the files are counted towards
                                            // the upload batch instead.
                                            if ((iExportType == 1) || (iExportType == 2))
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                                iTotConvertedEmailsCount++;
                                            }
                                            else
                                            {
                                                iUploadCount++;
                                            }
                                            // Cloud upload: every 10 files, when no upload thread
                                            // is running, all matching files under DFP are queued
                                            // and one upload thread is started. bIsThreadRunning
                                            // stops a second thread from starting in the meantime.
                                            if ((iUploadCount >= 10) && !bIsThreadRunning)
                                            {
                                                if (iExportType == 20)
                                                {
                                                    ConstantsDll.lUploadFiles.Clear();
                                                    ConstantsDll.iLastUpload = 0;
                                                    foreach (string fileName1List in System.IO.Directory.EnumerateFiles(DFP, ConstantsDll.FOURSEVEN, SearchOption.AllDirectories))
                                                    {
                                                        ConstantsDll.lUploadFiles.Add(fileName1List);
                                                    }
                                                    bIsThreadRunning = true;
                                                    new Thread(new ThreadStart(ThreadDPUpload)).Start();
                                                    iUploadCount = 0;
                                                }
                                                if (iExportType == 21)
                                                {
                                                    ConstantsDll.lUploadFiles.Clear();
                                                    ConstantsDll.iLastUpload = 0;
                                                    foreach (string fileName1List in System.IO.Directory.EnumerateFiles(DFP, ConstantsDll.FOURSEVEN, SearchOption.AllDirectories))
                                                    {
                                                        ConstantsDll.lUploadFiles.Add(fileName1List);
                                                    }
                                                    bIsThreadRunning = true;
                                                    new Thread(new ThreadStart(ThreadGDUpload)).Start();
                                                    iUploadCount = 0;
                                                }
                                            }
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.074");
                                        }
                                    }
                                    else if (iExportType == 3)
                                    {
                                        String fileName1 = String.Empty;
                                        String sPath = String.Empty;
                                        try
                                        {
                                            fileName1 = Constants.exporter.GetSavingName(mapiMessage, mailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.075");
                                            fileName1 = iCurConvertedEMailsPerFolder.ToString();
                                        }
                                        Constants.exporter.ResolveMsgFilePath(ref sPath, DFP, curFolderList[i], fileName1, iCurConvertedEMailsPerFolder);
                                        try
                                        {
                                            Constants.exporter.SaveMessageAsMsg(ref mailMessage, sPath);
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.076");
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                iTotFailedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception exp)
                                            {
                                                string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.077");
                                            }
                                            continue;
                                        }
                                        try
                                        {
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                            iTotConvertedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.078");
                                        }
                                    }
                                    else if (iExportType == 4)
                                    {
                                        try
                                        {
                                            Constants.exporter.inputListFinMBOXFileInfo[i].WriteMessage(mailMessage);
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.080");
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                iTotFailedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception exp)
                                            {
                                                string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.081");
                                            }
                                            continue;
                                        }
                                        try
                                        {
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                            iTotConvertedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.082");
                                        }
                                    }
                                    else if ((iExportType == 5) || (iExportType == 6))
                                    {
                                        if (iExportType == 6)
                                        {
                                            String fileName1 = String.Empty;
                                            String sPath = String.Empty;
                                            try
                                            {
                                                fileName1 = Constants.exporter.GetSavingName(mapiMessage, mailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.083");
                                                fileName1 = iCurConvertedEMailsPerFolder.ToString();
                                            }
                                            Constants.exporter.ResolveUniquePdfFileName(ref sPath, DFP, fileName1, curFolderList[i], iCurConvertedEMailsPerFolder);
                                            try
                                            {
                                                Constants.exporter.SaveMessageAsMhtml(mailMessage, sPath);
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.084");
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                    iTotFailedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception exp)
                                                {
                                                    string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                    LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.085");
                                                }
                                                continue;
                                            }
                                            try
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.086");
                                            }
                                        }
                                        else
                                        {
                                            try
                                            {
                                                String fileName1 = String.Empty;
                                                String CompleteFilePath = String.Empty;
                                                try
                                                {
                                                    fileName1 = Constants.exporter.GetSavingName(mapiMessage, mailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.087");
                                                    fileName1 = iCurConvertedEMailsPerFolder.ToString();
                                                }
                                                String sPath = DFP;
                                                Constants.exporter.ResolveAttachmentPath(ref sPath, ref CompleteFilePath, DFP, fileName1, curFolderList[i], iCurConvertedEMailsPerFolder);
                                                string sTemp = CompleteFilePath;
                                                try
                                                {
                                                    Constants.exporter.SaveMessageAsHtml(mailMessage, CompleteFilePath);
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.088");
                                                    try
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                        iTotFailedEmailsCount++;
                                                        BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception exp)
                                                    {
                                                        string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                        LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.089");
                                                    }
                                                    continue;
                                                }
                                                try
                                                {
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                                    iTotConvertedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.090");
                                                }
                                                // The saved file is handed to WrapMessageFileAsHtmlPage together with
                                                // the message so it can be post-processed in place.
                                                byte[] fileByteData = System.IO.File.ReadAllBytes(sTemp);
                                                Constants.exporter.WrapMessageFileAsHtmlPage(sTemp, mapiMessage, mailMessage, sPath);
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.091");
                                            }
                                        }
                                    }
                                    else if (iExportType == 7)
                                    {
                                        try
                                        {
                                            if (!System.IO.File.Exists(strCsvFileName))
                                            {
                                                string strContents = Constants.exporter.strContentsDll;
                                                System.IO.File.WriteAllText(Constants.exporter.inputListFinCSVFolderInfo[i], strContents, Encoding.UTF8);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.092");
                                        }
                                        String strLine = String.Empty;
                                        try
                                        {
                                            strLine = Constants.exporter.GetCSVStringFromEmail(mapiMessage, mailMessage, Constants.exporter.inputListFinCSVAttFolderInfo[i]);
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.093");
                                        }
                                        try
                                        {
                                            System.IO.File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[i], ConstantsDll.CRLF);
                                            System.IO.File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[i], strLine);
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.094");
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                iTotFailedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception exp)
                                            {
                                                string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.095");
                                            }
                                            continue;
                                        }
                                        try
                                        {
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                            iTotConvertedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.097");
                                        }
                                    }
                                    else if (iExportType == 8)
                                    {
                                        try
                                        {
                                            try
                                            {
                                                Constants.exporter.inputListFinTBFileInfo[i].WriteMessage(mailMessage);
                                                try
                                                {
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                                    iTotConvertedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.109");
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.110");
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                    iTotFailedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception exp)
                                                {
                                                    string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                    LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.111");
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.112");
                                        }
                                    }
                                    else if (iExportType == 9)
                                    {
                                        try
                                        {
                                            string xmlPath = Constants.exporter.inputListFinOLMFolderInfo[i] + ConstantsDll.SLASH + ConstantsDll.FIVENINE + aZeroIndex.ToString() + ConstantsDll.SIXTY;
                                            Constants.exporter.CreateXMLFile(mailMessage, mapiMessage, xmlPath, Constants.exporter.inputListFinOLMFolderInfo[i], DFP);
                                            try
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.150");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.151");
                                        }
                                    }
                                    else if (iExportType == 10)
                                    {
                                        try
                                        {
                                            String fileName1 = String.Empty;
                                            String fileName = String.Empty;
                                            try
                                            {
                                                fileName1 = Constants.exporter.GetSavingName(mapiMessage, mailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.130");
                                                fileName1 = iCurConvertedEMailsPerFolder.ToString();
                                            }
                                            String sPath1 = DFP;
                                            Constants.exporter.ResolveAttachmentPath(ref sPath1, ref fileName, DFP, fileName1, curFolderList[i], iCurConvertedEMailsPerFolder);
                                            string sTemp = fileName;
                                            try
                                            {
                                                Constants.exporter.SaveMessageAsHtml(mailMessage, fileName);
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.131");
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                    iTotFailedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception exp)
                                                {
                                                    string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                    LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.132");
                                                }
                                            }
                                            string str1 = "";
                                            Constants.exporter.BuildDocFileName(ref str1, fileName);
                                            // ExportMessageAsDocx returns 0 on success. Any other value
                                            // counts as a failure. The temporary file from SaveMessageAsHtml
                                            // is deleted either way.
                                            int iReturnValue = Constants.exporter.ExportMessageAsDocx(mapiMessage, sPath1, mailMessage, sTemp, str1);
                                            try
                                            {
                                                if (iReturnValue == 0)
                                                {
                                                    try
                                                    {
                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                                        iTotConvertedEmailsCount++;
                                                        BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + excepLog + " in VC.1.133");
                                                    }
                                                }
                                                else
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                    iTotFailedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.134");
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                    iTotFailedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception exp)
                                                {
                                                    string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                    LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.135");
                                                }
                                            }
                                            if (System.IO.File.Exists(sTemp))
                                            {
                                                System.IO.File.Delete(sTemp);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.137");
                                        }
                                    }
                                    else if (iExportType == 11)
                                    {
                                        try
                                        {
                                            String fileName1 = String.Empty;
                                            String fileName = String.Empty;
                                            try
                                            {
                                                fileName1 = Constants.exporter.GetSavingName(mapiMessage, mailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.140");
                                                fileName1 = iCurConvertedEMailsPerFolder.ToString();
                                            }
                                            String sPath1 = DFP;
                                            Constants.exporter.ResolveAttachmentPath(ref sPath1, ref fileName, DFP, fileName1, curFolderList[i], iCurConvertedEMailsPerFolder);
                                            string sTemp = fileName;
                                            try
                                            {
                                                Constants.exporter.SaveMessageAsHtml(mailMessage, fileName);
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.141");
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                    iTotFailedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception exp)
                                                {
                                                    string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                    LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.142");
                                                }
                                            }
                                            string str1 = "";
                                            Constants.exporter.BuildUniqueHtmlFileName(ref str1, fileName);
                                            int iReturnValue = Constants.exporter.ExportMessageAsHtmlDocument(mapiMessage, sPath1, mailMessage, sTemp, str1);
                                            try
                                            {
                                                if (iReturnValue == 0)
                                                {
                                                    try
                                                    {
                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                                        iTotConvertedEmailsCount++;
                                                        BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + excepLog + " in VC.1.143");
                                                    }
                                                }
                                                else
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                    iTotFailedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.144");
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                    iTotFailedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception exp)
                                                {
                                                    string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                    LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.145");
                                                }
                                            }
                                            if (System.IO.File.Exists(sTemp))
                                            {
                                                System.IO.File.Delete(sTemp);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.146");
                                        }
                                    }
                                    else if (iExportType == 12)
                                    {
                                        string convertedEMailFolderPath = String.Empty;
                                        string strFileNamePdf = String.Empty;
                                        string fileName1 = String.Empty;
                                        string strFileName = String.Empty;
                                        string fileForRemove = "";
                                        try
                                        {
                                            try
                                            {
                                                fileName1 = Constants.exporter.GetSavingName(mapiMessage, mailMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.098");
                                                fileName1 = iCurConvertedEMailsPerFolder.ToString();
                                            }
                                            // PDF: the message is first saved as HTML to
                                            // strFileName. The PDF is then written to
                                            // fileForRemove, and attachments are staged in
                                            // convertedEMailFolderPath.
                                            Constants.exporter.PrepareHtmlAndPdfFileNames(ref convertedEMailFolderPath, ref strFileName, fileName1, DFP, curFolderList[i], ref fileForRemove, i);
                                            string strFilePath = strFileName;
                                            try
                                            {
                                                mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
                                                mailMessage.Save(strFilePath, Aspose.Email.SaveOptions.DefaultHtml);
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.099");
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                    iTotFailedEmailsCount++;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception exp)
                                                {
                                                    string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                    LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.100");
                                                }
                                            }
                                            try
                                            {
                                                mapiMessage.DeliveryTime.ToString();
                                            }
                                            catch (Exception exp)
                                            {
                                                mailMessage.Date.ToString();
                                                string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.101");
                                            }
                                            string attachmentName = string.Empty;
                                            string htmlContent = string.Empty;
                                            Constants.exporter.SaveAttachmentsAndBody(convertedEMailFolderPath, mapiMessage, ref attachmentName, mailMessage, strFilePath, ref htmlContent);
                                            MemoryStream memoryStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(htmlContent));
                                            try
                                            {
                                                StreamWriter streamwriter = new StreamWriter(memoryStream);
                                                streamwriter.Write(htmlContent);
                                                streamwriter.Flush();
                                                ConverterProperties properties = new ConverterProperties();
                                                using (FileStream htmlStream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read))
                                                {
                                                    // CreateNew makes this throw if the PDF already
                                                    // exists. That sends the item to the Aspose.Words
                                                    // fallback, which deletes the partial file first.
                                                    using (FileStream pdfStream = new FileStream(fileForRemove, FileMode.CreateNew, FileAccess.Write))
                                                    {
                                                        HtmlConverter.ConvertToPdf(htmlStream, pdfStream, properties);
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.102");
                                                try
                                                {
                                                    if (System.IO.File.Exists(fileForRemove))
                                                    {
                                                        System.IO.File.Delete(fileForRemove);
                                                    }
                                                    Aspose.Words.Loading.HtmlLoadOptions loadOptions = new Aspose.Words.Loading.HtmlLoadOptions();
                                                    loadOptions.ResourceLoadingCallback = new HTMLCallBack();
                                                    memoryStream.Position = 0;
                                                    Aspose.Words.Document wordDoc = new Aspose.Words.Document(memoryStream, loadOptions);
                                                    wordDoc.ResourceLoadingCallback = new HTMLCallBack();
                                                    wordDoc.Save(fileForRemove, Aspose.Words.SaveFormat.Pdf);
                                                }
                                                catch (Exception exp)
                                                {
                                                    string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                    LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.1.103");
                                                }
                                            }
                                            // The last 4 characters (the extension) are replaced
                                            // with FIVETWO. This gives a temporary name for the
                                            // copy that carries the embedded attachments.
                                            string convertedEMailFolderPathForAtt = fileForRemove.Remove(fileForRemove.Length - 4);
                                            convertedEMailFolderPathForAtt += ConstantsDll.FIVETWO;
                                            if (!bPDFFlag)
                                            {
                                                try
                                                {
                                                    if (attachmentName.Length > 0)
                                                    {
                                                        // The attachments are embedded into a new copy of
                                                        // the PDF. The copy then replaces the original under
                                                        // the original name.
                                                        PdfReader pdfReader = new PdfReader(fileForRemove);
                                                        PdfWriter finalPDF = new PdfWriter(convertedEMailFolderPathForAtt, new WriterProperties().SetPdfVersion(PdfVersion.PDF_2_0));
                                                        PdfDocument pdfdoc = new PdfDocument(pdfReader, finalPDF);
                                                        iText.Layout.Document doc = new iText.Layout.Document(pdfdoc);
                                                        foreach (string file in System.IO.Directory.EnumerateFiles(convertedEMailFolderPath, "*.*", SearchOption.TopDirectoryOnly))
                                                        {
                                                            System.IO.FileInfo f = new System.IO.FileInfo(file);
                                                            byte[] data = System.IO.File.ReadAllBytes(file);
                                                            PdfFileSpec fileSpec = PdfFileSpec.CreateEmbeddedFileSpec(pdfdoc, data, null, f.Name, null, null, null);
                                                            pdfdoc.AddFileAttachment(f.Name, fileSpec);
                                                        }
                                                        pdfdoc.Close();
                                                        System.IO.File.Delete(fileForRemove);
                                                        System.IO.File.Move(convertedEMailFolderPathForAtt, fileForRemove);
                                                        System.IO.File.Delete(convertedEMailFolderPathForAtt);
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.104");
                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    Constants.exporter.MergeAttachmentsIntoPdf(fileForRemove, convertedEMailFolderPath);
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.105");
                                                }
                                            }
                                            // Only the limited product type watermarks the final
                                            // PDF.
                                            if (strProductType == ConstantsDll.TWOFIVE)
                                            {
                                                try
                                                {
                                                    Constants.exporter.WaterMarkPdf(fileForRemove);
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.106");
                                                }
                                            }
                                            try
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.107");
                                            }
                                            // The intermediate HTML and the staged attachment
                                            // files are removed. Only the PDF stays in the output
                                            // folder.
                                            if (System.IO.File.Exists(strFilePath))
                                            {
                                                System.IO.File.Delete(strFilePath);
                                            }
                                            strFileNamePdf = strFilePath;
                                            foreach (string str in System.IO.Directory.EnumerateFiles(convertedEMailFolderPath, "*.*", SearchOption.TopDirectoryOnly))
                                            {
                                                System.IO.File.Delete(str);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.108");
                                            if (System.IO.File.Exists(strFileNamePdf))
                                            {
                                                System.IO.File.Delete(strFileNamePdf);
                                            }
                                        }
                                    }
                                    else if (iExportType == 13)
                                    {
                                        bool bFlagReturn;
                                        bFlagReturn = true;
                                        String strFormedIMAPDestPath = IMAPDestPath;
                                        // When ind is 1, uploads go under INBOX. The prefix is
                                        // added only if the path does not already start with
                                        // "inbox" (case-insensitive).
                                        if (ind == 1)
                                        {
                                            String strInbox = IMAPDestPath;
                                            if (strInbox.Length >= 5)
                                            {
                                                strInbox = IMAPDestPath.Substring(0, 5);
                                            }
                                            if (strInbox.ToLower() != "inbox")
                                            {
                                                strFormedIMAPDestPath = "INBOX." + IMAPDestPath;
                                            }
                                        }
                                        try
                                        {
                                            // The Seen flag is passed only for messages read at
                                            // the source. Unread messages upload with no flags.
                                            string retStatus = MailBee.ImapMail.MessageFlagSet.SystemFlagsToString(MailBee.ImapMail.SystemMessageFlags.Seen);
                                            if (!blMailRead)
                                            {
                                                retStatus = "";
                                            }
                                            try
                                            {
                                                objMailBeeDest.UploadMessage(mailBeeMessage, strFormedIMAPDestPath, retStatus, mailBeeMessage.Date);
                                                bFlagReturn = true;
                                            }
                                            catch (Exception ex)
                                            {
                                                bFlagReturn = false;
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.113");
                                                // Error texts ERR_SOCKET to ERR_TIMED_OUT trigger a
                                                // reconnect and one retry. If Tab2MailBeeLoginRe
                                                // returns 1, the message counts as failed.
                                                if (excepLog.IndexOf(ConstantsDll.ERR_SOCKET) != -1 || excepLog.IndexOf(ConstantsDll.ERR_CONNECTION_CLOSED) != -1 || excepLog.IndexOf(ConstantsDll.ERR_CONNECTION_RESET) != -1 || excepLog.IndexOf(ConstantsDll.ERR_TIMED_OUT) != -1)
                                                {
                                                    try
                                                    {
                                                        objMailBeeDest.Disconnect();
                                                        objMailBeeDest = null;
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    if (Tab2MailBeeLoginRe() == 1)
                                                    {
                                                        bFlagReturn = false;
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            objMailBeeDest.UploadMessage(mailBeeMessage, strFormedIMAPDestPath, retStatus, mailBeeMessage.Date);
                                                            bFlagReturn = true;
                                                        }
                                                        catch (Exception ex1)
                                                        {
                                                            string excepLog1 = String.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                            LogDll.WriteErrorLog(" " + excepLog1 + " in VC.1.114");
                                                        }
                                                    }
                                                }
                                                else if (excepLog.IndexOf(ConstantsDll.FIVEEIGHT) != -1 || excepLog.IndexOf(ConstantsDll.FIVEEIGHTONE) != -1)
                                                {
                                                    Constants.exporter.CreateIMAPFolderMailBee(ref IMAPDestPath, objMailBeeDest, ind);
                                                    try
                                                    {
                                                        objMailBeeDest.UploadMessage(mailBeeMessage, strFormedIMAPDestPath, retStatus, mailBeeMessage.Date);
                                                        bFlagReturn = true;
                                                    }
                                                    catch (Exception ex1)
                                                    {
                                                        string excepLog1 = String.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                        LogDll.WriteErrorLog(" " + excepLog1 + " in VC.1.115");
                                                    }
                                                }
                                                else
                                                {
                                                    // For any other error, every attachment is removed
                                                    // and the message is uploaded once more without
                                                    // them.
                                                    try
                                                    {
                                                        List<string> strTemArray = new List<string>();
                                                        foreach (MailBee.Mime.Attachment attachment in mailBeeMessage.Attachments)
                                                        {
                                                            strTemArray.Add(attachment.Filename);
                                                        }
                                                        foreach (string strFile in strTemArray)
                                                        {
                                                            mailBeeMessage.Attachments.Remove(strFile);
                                                        }
                                                    }
                                                    catch (Exception ex1)
                                                    {
                                                        string excepLog1 = String.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                        LogDll.WriteErrorLog(" " + excepLog1 + " in VC.1.116");
                                                    }
                                                    try
                                                    {
                                                        objMailBeeDest.UploadMessage(mailBeeMessage, strFormedIMAPDestPath, retStatus, mailBeeMessage.Date);
                                                        bFlagReturn = true;
                                                    }
                                                    catch (Exception ex1)
                                                    {
                                                        string excepLog1 = String.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                        LogDll.WriteErrorLog(" " + excepLog1 + " in VC.1.117");
                                                    }
                                                }
                                            }
                                            if (!bFlagReturn)
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                iTotFailedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                                // A message that still fails is saved as EML under
                                                // the Desktop product folder, mirroring
                                                // IMAPDestPath. The name is the sender plus the
                                                // subject, with "/" replaced and a numeric suffix
                                                // added when the name is taken.
                                                try
                                                {
                                                    string destinationFailedMBS;
                                                    destinationFailedMBS = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                                                    destinationFailedMBS = destinationFailedMBS + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + IMAPDestPath;
                                                    if (!System.IO.Directory.Exists(destinationFailedMBS))
                                                    {
                                                        System.IO.Directory.CreateDirectory(destinationFailedMBS);
                                                    }
                                                    string mailMessageSender = "(" + mailBeeMessage.From.DisplayName + ") " + mailBeeMessage.From.Email;
                                                    mailMessageSender = mailMessageSender.Replace("/", "_");
                                                    String mailMessageSubject = mailBeeMessage.Subject;
                                                    mailMessageSubject = mailMessageSubject.Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE).Replace("/", "_");
                                                    string destFileMBS = destinationFailedMBS + ConstantsDll.SLASH + mailMessageSender + ConstantsDll.UNDERSCORE + mailMessageSubject + ConstantsDll.DOT_EML;
                                                    int i1 = 1;
                                                    while (System.IO.File.Exists(destFileMBS))
                                                    {
                                                        destFileMBS = destinationFailedMBS + ConstantsDll.SLASH + mailMessageSender + ConstantsDll.UNDERSCORE + mailMessageSubject + ConstantsDll.UNDERSCORE + i1 + ConstantsDll.DOT_EML;
                                                        i1++;
                                                    }
                                                    mailMessage.Save(destFileMBS, Aspose.Email.SaveOptions.DefaultEml);
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.118");
                                                }
                                            }
                                            else
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.119");
                                        }
                                    }
                                    else if ((iExportType == 14) || (iExportType == 15) || (iExportType == 18) || (iExportType == 19))
                                    {
                                        bool bFlagReturn;
                                        bFlagReturn = true;
                                        try
                                        {
                                            string retStatus = MailBee.ImapMail.MessageFlagSet.SystemFlagsToString(MailBee.ImapMail.SystemMessageFlags.Seen);
                                            if (!blMailRead)
                                            {
                                                retStatus = "";
                                            }
                                            try
                                            {
                                                objMailBeeDest.UploadMessage(mailBeeMessage, IMAPDestPath, retStatus, mailBeeMessage.Date);
                                                bFlagReturn = true;
                                            }
                                            catch (Exception ex)
                                            {
                                                bFlagReturn = false;
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.113");
                                                if (excepLog.IndexOf(ConstantsDll.ERR_SOCKET) != -1 || excepLog.IndexOf(ConstantsDll.ERR_CONNECTION_CLOSED) != -1 || excepLog.IndexOf(ConstantsDll.ERR_CONNECTION_RESET) != -1 || excepLog.IndexOf(ConstantsDll.ERR_TIMED_OUT) != -1)
                                                {
                                                    try
                                                    {
                                                        objMailBeeDest.Disconnect();
                                                        objMailBeeDest = null;
                                                    }
                                                    catch
                                                    {
                                                    }
                                                    if (Tab2MailBeeLoginRe() == 1)
                                                    {
                                                        bFlagReturn = false;
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            objMailBeeDest.UploadMessage(mailBeeMessage, IMAPDestPath, retStatus, mailBeeMessage.Date);
                                                            bFlagReturn = true;
                                                        }
                                                        catch (Exception ex1)
                                                        {
                                                            string excepLog1 = String.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                            LogDll.WriteErrorLog(" " + excepLog1 + " in VC.1.114");
                                                        }
                                                    }
                                                }
                                                else if (excepLog.IndexOf(ConstantsDll.FIVEEIGHT) != -1 || excepLog.IndexOf(ConstantsDll.FIVEEIGHTONE) != -1)
                                                {
                                                    Constants.exporter.CreateIMAPFolderMailBee(ref IMAPDestPath, objMailBeeDest, ind);
                                                    try
                                                    {
                                                        objMailBeeDest.UploadMessage(mailBeeMessage, IMAPDestPath, retStatus, mailBeeMessage.Date);
                                                        bFlagReturn = true;
                                                    }
                                                    catch (Exception ex1)
                                                    {
                                                        string excepLog1 = String.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                        LogDll.WriteErrorLog(" " + excepLog1 + " in VC.1.115");
                                                    }
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        List<string> strTemArray = new List<string>();
                                                        foreach (MailBee.Mime.Attachment attachment in mailBeeMessage.Attachments)
                                                        {
                                                            strTemArray.Add(attachment.Filename);
                                                        }
                                                        foreach (string strFile in strTemArray)
                                                        {
                                                            mailBeeMessage.Attachments.Remove(strFile);
                                                        }
                                                    }
                                                    catch (Exception ex1)
                                                    {
                                                        string excepLog1 = String.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                        LogDll.WriteErrorLog(" " + excepLog1 + " in VC.1.116");
                                                    }
                                                    try
                                                    {
                                                        objMailBeeDest.UploadMessage(mailBeeMessage, IMAPDestPath, retStatus, mailBeeMessage.Date);
                                                        bFlagReturn = true;
                                                    }
                                                    catch (Exception ex1)
                                                    {
                                                        string excepLog1 = String.Format(ConstantsDll.ERROR_FORMAT, ex1);
                                                        LogDll.WriteErrorLog(" " + excepLog1 + " in VC.1.117");
                                                    }
                                                }
                                            }
                                            if (!bFlagReturn)
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                iTotFailedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                                try
                                                {
                                                    string destinationFailedMBS;
                                                    destinationFailedMBS = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                                                    destinationFailedMBS = destinationFailedMBS + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + IMAPDestPath;
                                                    if (!System.IO.Directory.Exists(destinationFailedMBS))
                                                    {
                                                        System.IO.Directory.CreateDirectory(destinationFailedMBS);
                                                    }
                                                    string mailMessageSender = "(" + mailBeeMessage.From.DisplayName + ") " + mailBeeMessage.From.Email;
                                                    mailMessageSender = mailMessageSender.Replace("/", "_");
                                                    String mailMessageSubject = mailBeeMessage.Subject;
                                                    mailMessageSubject = mailMessageSubject.Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE).Replace("/", "_");
                                                    string destFileMBS = destinationFailedMBS + ConstantsDll.SLASH + mailMessageSender + ConstantsDll.UNDERSCORE + mailMessageSubject + ConstantsDll.DOT_EML;
                                                    int i1 = 1;
                                                    while (System.IO.File.Exists(destFileMBS))
                                                    {
                                                        destFileMBS = destinationFailedMBS + ConstantsDll.SLASH + mailMessageSender + ConstantsDll.UNDERSCORE + mailMessageSubject + ConstantsDll.UNDERSCORE + i1 + ConstantsDll.DOT_EML;
                                                        i1++;
                                                    }
                                                    mailMessage.Save(destFileMBS, Aspose.Email.SaveOptions.DefaultEml);
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.118");
                                                }
                                            }
                                            else
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.119");
                                        }
                                    }
                                    else if ((iExportType == 17) || (iExportType == 23) || (iExportType == 16))
                                    {
                                        try
                                        {
                                            try
                                            {
                                                bool flag = false;
                                                try
                                                {
                                                    // IsMessageEmptyAsEml decides whether the message can be created
                                                    // in the target. If it returns false, the message is
                                                    // counted as failed and no creation is attempted.
                                                    flag = Constants.exporter.IsMessageEmptyAsEml(mailMessage);
                                                    if (!flag)
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                        iTotFailedEmailsCount++;
                                                        BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.3.180");
                                                    try
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                        iTotFailedEmailsCount++;
                                                        BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception exp)
                                                    {
                                                        string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                        LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.3.181");
                                                    }
                                                }
                                                // Creation is tried up to three times (tryCount 0,
                                                // 1, 2). After the third exception, the message is
                                                // saved as EML on the Desktop, counted as failed,
                                                // and the loop ends.
                                                int tryCount = ConstantsDll.ZEDL;
                                                while (true)
                                                {
                                                    try
                                                    {
                                                        // SkipFile also stops the whole run, because it sets
                                                        // StopFlag, which is checked before the next
                                                        // message.
                                                        if (SkipFile)
                                                        {
                                                            StopFlag = true;
                                                        }
                                                        if (flag)
                                                        {
                                                            Microsoft.Graph.Models.Message msgResult = null;
                                                            if (bIsDraftFolder)
                                                            {
                                                                msgResult = Task.Run(async () => await Constants.exporter.CreateMessageMSGraphInDraft(mailMessage, blMailRead, parentFol)).GetAwaiter().GetResult();
                                                            }
                                                            else
                                                            {
                                                                msgResult = Task.Run(async () => await Constants.exporter.CreateMessageMSGraph(mailMessage, blMailRead, parentFol)).GetAwaiter().GetResult();
                                                            }
                                                            if (msgResult != null)
                                                            {
                                                                try
                                                                {
                                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                                                    iTotConvertedEmailsCount++;
                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.3.182");
                                                                }
                                                            }
                                                            else
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                                iTotFailedEmailsCount++;
                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                        }
                                                        break;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + excepLog + " in VC.3.183");
                                                        if (tryCount >= 2)
                                                        {
                                                            string destinationFailedMBS;
                                                            destinationFailedMBS = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                                                            destinationFailedMBS = destinationFailedMBS + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + IMAPDestPath;
                                                            if (!System.IO.Directory.Exists(destinationFailedMBS))
                                                            {
                                                                System.IO.Directory.CreateDirectory(destinationFailedMBS);
                                                            }
                                                            string strFailedSubject = (mailMessage.Subject ?? string.Empty).Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE).Replace("/", "_");
                                                            string destFileMBS = destinationFailedMBS + ConstantsDll.SLASH + strFailedSubject + ConstantsDll.DOT_EML;
                                                            int i1 = 1;
                                                            while (System.IO.File.Exists(destFileMBS))
                                                            {
                                                                destFileMBS = destinationFailedMBS + ConstantsDll.SLASH + strFailedSubject + ConstantsDll.UNDERSCORE + i1 + ConstantsDll.DOT_EML;
                                                                i1++;
                                                            }
                                                            mailMessage.Save(destFileMBS, Aspose.Email.SaveOptions.DefaultEml);
                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[i]++;
                                                                iTotFailedEmailsCount++;
                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception exp)
                                                            {
                                                                string exceptoinMsg = String.Format(ConstantsDll.ERROR_FORMAT, exp);
                                                                LogDll.WriteErrorLog(" " + exceptoinMsg + " in VC.3.184");
                                                            }
                                                            break;
                                                        }
                                                        tryCount++;
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.3.185");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.3.186");
                                        }
                                    }
                                    else if (iExportType == 24)
                                    {
                                        bool bAllowFlagType1 = true;
                                        bool bAllowSizeType1 = true;
                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                        {
                                            break;
                                        }
                                        AttachmentCollectionResponse attachmentCollection = null;
                                        List<string> lAttList = new List<string>();
                                        attachmentCollection = Task.Run(async () => await Constants.exporter.GetAttAdmin(mess.Id, Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult();
                                        if (attachmentCollection != null)
                                        {
                                            while (attachmentCollection.Value != null)
                                            {
                                                for (int iAtt = 0; iAtt < attachmentCollection.Value.Count; iAtt++)
                                                {
                                                    Microsoft.Graph.Models.Attachment att = attachmentCollection.Value[iAtt];
                                                    // Inline attachments are always left in place. Only
                                                    // regular attachments are filtered and removed.
                                                    if (!att.IsInline.Value)
                                                    {
                                                        bool bItemAtt = false;
                                                        int I1 = -1;
                                                        I1 = att.Name.LastIndexOf(".");
                                                        string sExt1 = String.Empty;
                                                        if (I1 != -1)
                                                        {
                                                            sExt1 = att.Name.Substring(I1 + 1);
                                                        }
                                                        // Item attachments (content type SIXONE) have no
                                                        // file extension. They are matched against the
                                                        // filter as DOT_MSG.
                                                        if (att.ContentType == ConstantsDll.SIXONE)
                                                        {
                                                            bItemAtt = true;
                                                        }
                                                        if (bItemAtt)
                                                        {
                                                            sExt1 = ConstantsDll.DOT_MSG;
                                                        }
                                                        // With bFilter5, only attachments passing the
                                                        // extension filter (bFilter6) and the size filter
                                                        // (bFilter7) are removed. bFilter8 also saves a copy
                                                        // of each one before removal.
                                                        if (bFilter5)
                                                        {
                                                            if (bFilter6)
                                                            {
                                                                bAllowFlagType1 = false;
                                                                foreach (string strTemp in FilterExt)
                                                                {
                                                                    if (sExt1 == strTemp)
                                                                    {
                                                                        bAllowFlagType1 = true;
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                            if (bFilter7)
                                                            {
                                                                try
                                                                {
                                                                    bAllowSizeType1 = false;
                                                                    bAllowSizeType1 = Constants.exporter.CheckSizeAgainstAttachmentLimit(att.Size.Value, dTab3AttSizeCheckDouble1);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.153");
                                                                }
                                                            }
                                                            if (bFilter8 && bAllowFlagType1 && bAllowSizeType1)
                                                            {
                                                                Microsoft.Graph.Models.FileAttachment fileAtt = Task.Run(async () => await Constants.exporter.GetAttFromID(mess.Id, att.Id)).GetAwaiter().GetResult() as Microsoft.Graph.Models.FileAttachment;
                                                                Constants.exporter.SaveGraphAttachmentToItemFolder(DFP, item, att.Name, fileAtt);
                                                            }
                                                        }
                                                        if (bAllowSizeType1 && bAllowFlagType1)
                                                        {
                                                            lAttList.Add(att.Id);
                                                        }
                                                    }
                                                }
                                                if (string.IsNullOrEmpty(attachmentCollection.OdataNextLink))
                                                {
                                                    break;
                                                }
                                                attachmentCollection = Task.Run(async () => await Constants.exporter.GetAttNextAdmin(attachmentCollection, mess.Id, Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult();
                                                if (attachmentCollection == null)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                        // The ids are collected over all pages first and deleted
                                        // afterwards. Deletion therefore does not alter pages of
                                        // the listing that are still being read.
                                        for (int iTotAtt = 0; iTotAtt < lAttList.Count; iTotAtt++)
                                        {
                                            try
                                            {
                                                if (Task.Run(async () => await Constants.exporter.DeleteAttAdmin(mess.Id, lAttList[iTotAtt], Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult())
                                                {
                                                    iFolderAttCount++;
                                                    iTotAttDeletedCount++;
                                                    Constants.exporter.DeletedAttPerFolderCountList[i] = iFolderAttCount;
                                                }
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                                if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                                {
                                                    break;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + excepLog + " in VC.1.156");
                                            }
                                        }
                                        // A message counts as converted once for any number of
                                        // removed attachments.
                                        if (lAttList.Count != 0)
                                        {
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                            iTotConvertedEmailsCount++;
                                        }
                                    }
                                    else if (iExportType == 25)
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                        {
                                            break;
                                        }
                                        // With iExtractAttFlag set, messages without attachments
                                        // are skipped and not counted.
                                        if (iExtractAttFlag == 1 && (mailMessage.Attachments == null || mailMessage.Attachments.Count <= 0))
                                        {
                                            continue;
                                        }
                                        Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                        iTotConvertedEmailsCount++;
                                        try
                                        {
                                            // In single-CSV mode an address is written once across
                                            // From, To, Cc, Bcc and Body together. Otherwise each
                                            // role has its own CSV per folder and is deduplicated
                                            // only within that role. iTotAttDeletedCount is the
                                            // trial counter, checked against 20.
                                            if (iSingleCsv == 1)
                                            {
                                                if (Constants.exporter.FindFileInFromFList(mailMessage.From.Address) == false && Constants.exporter.FindFileInToFList(mailMessage.From.Address) == false && Constants.exporter.FindFileInCcFList(mailMessage.From.Address) == false && Constants.exporter.FindFileInBccFList(mailMessage.From.Address) == false && Constants.exporter.FindFileInBodyFList(mailMessage.From.Address) == false)
                                                {
                                                    Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, mailMessage.From);
                                                    iFolderAttCount++;
                                                    iTotAttDeletedCount++;
                                                    Constants.exporter.DeletedAttPerFolderCountList[i] = iFolderAttCount;
                                                    Constants.exporter.FromListF.Add(mailMessage.From.Address);
                                                }
                                            }
                                            else if (Constants.exporter.FindFileInFromFList(mailMessage.From.Address) == false)
                                            {
                                                Constants.exporter.writeEmailAddr(strDestFinal + ConstantsDll.SLASH + curFolderList[i], "From.csv", mailMessage.From);
                                                iFolderAttCount++;
                                                iTotAttDeletedCount++;
                                                Constants.exporter.DeletedAttPerFolderCountList[i] = iFolderAttCount;
                                                Constants.exporter.FromListF.Add(mailMessage.From.Address);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.161");
                                        }
                                        try
                                        {
                                            foreach (Aspose.Email.MailAddress mailAddr in mailMessage.To)
                                            {
                                                if (iSingleCsv == 1)
                                                {
                                                    if (Constants.exporter.FindFileInFromFList(mailAddr.ToString()) == false && Constants.exporter.FindFileInToFList(mailAddr.ToString()) == false && Constants.exporter.FindFileInCcFList(mailAddr.ToString()) == false && Constants.exporter.FindFileInBccFList(mailAddr.ToString()) == false && Constants.exporter.FindFileInBodyFList(mailAddr.ToString()) == false)
                                                    {
                                                        Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, mailAddr);
                                                        iFolderAttCount++;
                                                        iTotAttDeletedCount++;
                                                        Constants.exporter.DeletedAttPerFolderCountList[i] = iFolderAttCount;
                                                        Constants.exporter.ToListF.Add(mailAddr.ToString());
                                                    }
                                                }
                                                else if (Constants.exporter.FindFileInToFList(mailAddr.ToString()) == false)
                                                {
                                                    Constants.exporter.writeEmailAddr(strDestFinal + ConstantsDll.SLASH + curFolderList[i], "To.csv", mailAddr);
                                                    iFolderAttCount++;
                                                    iTotAttDeletedCount++;
                                                    Constants.exporter.DeletedAttPerFolderCountList[i] = iFolderAttCount;
                                                    Constants.exporter.ToListF.Add(mailAddr.ToString());
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.162");
                                        }
                                        try
                                        {
                                            foreach (Aspose.Email.MailAddress mailAddr in mailMessage.CC)
                                            {
                                                if (iSingleCsv == 1)
                                                {
                                                    if (Constants.exporter.FindFileInFromFList(mailAddr.ToString()) == false && Constants.exporter.FindFileInToFList(mailAddr.ToString()) == false && Constants.exporter.FindFileInCcFList(mailAddr.ToString()) == false && Constants.exporter.FindFileInBccFList(mailAddr.ToString()) == false && Constants.exporter.FindFileInBodyFList(mailAddr.ToString()) == false)
                                                    {
                                                        Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, mailAddr);
                                                        iFolderAttCount++;
                                                        iTotAttDeletedCount++;
                                                        Constants.exporter.DeletedAttPerFolderCountList[i] = iFolderAttCount;
                                                        Constants.exporter.CcListF.Add(mailAddr.ToString());
                                                    }
                                                }
                                                else if (Constants.exporter.FindFileInCcFList(mailAddr.ToString()) == false)
                                                {
                                                    Constants.exporter.writeEmailAddr(strDestFinal + ConstantsDll.SLASH + curFolderList[i], "Cc.csv", mailAddr);
                                                    iFolderAttCount++;
                                                    iTotAttDeletedCount++;
                                                    Constants.exporter.DeletedAttPerFolderCountList[i] = iFolderAttCount;
                                                    Constants.exporter.CcListF.Add(mailAddr.ToString());
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.164");
                                        }
                                        try
                                        {
                                            foreach (Aspose.Email.MailAddress mailAddr in mailMessage.Bcc)
                                            {
                                                if (iSingleCsv == 1)
                                                {
                                                    if (Constants.exporter.FindFileInFromFList(mailAddr.ToString()) == false && Constants.exporter.FindFileInToFList(mailAddr.ToString()) == false && Constants.exporter.FindFileInCcFList(mailAddr.ToString()) == false && Constants.exporter.FindFileInBccFList(mailAddr.ToString()) == false && Constants.exporter.FindFileInBodyFList(mailAddr.ToString()) == false)
                                                    {
                                                        Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, mailAddr);
                                                        iFolderAttCount++;
                                                        iTotAttDeletedCount++;
                                                        Constants.exporter.DeletedAttPerFolderCountList[i] = iFolderAttCount;
                                                        Constants.exporter.BccListF.Add(mailAddr.ToString());
                                                    }
                                                }
                                                else if (Constants.exporter.FindFileInBccFList(mailAddr.ToString()) == false)
                                                {
                                                    Constants.exporter.writeEmailAddr(strDestFinal + ConstantsDll.SLASH + curFolderList[i], "Bcc.csv", mailAddr);
                                                    iFolderAttCount++;
                                                    iTotAttDeletedCount++;
                                                    Constants.exporter.DeletedAttPerFolderCountList[i] = iFolderAttCount;
                                                    Constants.exporter.BccListF.Add(mailAddr.ToString());
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.165");
                                        }
                                        try
                                        {
                                            // GetEmailFromMessageBody fills BodyList, and that
                                            // list is what this loop reads.
                                            Constants.exporter.GetEmailFromMessageBody(mailMessage.Body);
                                            foreach (string strAddress in Constants.exporter.BodyList)
                                            {
                                                if (iSingleCsv == 1)
                                                {
                                                    if (Constants.exporter.FindFileInFromFList(strAddress) == false && Constants.exporter.FindFileInToFList(strAddress) == false && Constants.exporter.FindFileInCcFList(strAddress) == false && Constants.exporter.FindFileInBccFList(strAddress) == false && Constants.exporter.FindFileInBodyFList(strAddress) == false)
                                                    {
                                                        Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, (Aspose.Email.MailAddress)strAddress);
                                                        iFolderAttCount++;
                                                        iTotAttDeletedCount++;
                                                        Constants.exporter.DeletedAttPerFolderCountList[i] = iFolderAttCount;
                                                        Constants.exporter.BodyListF.Add(strAddress);
                                                    }
                                                }
                                                else if (Constants.exporter.FindFileInBodyFList(strAddress) == false)
                                                {
                                                    Constants.exporter.writeEmailAddrFromBody(strDestFinal + ConstantsDll.SLASH + curFolderList[i], "Body.csv", strAddress);
                                                    iFolderAttCount++;
                                                    iTotAttDeletedCount++;
                                                    Constants.exporter.DeletedAttPerFolderCountList[i] = iFolderAttCount;
                                                    Constants.exporter.BodyListF.Add(strAddress);
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + excepLog + " in VC.1.166");
                                        }
                                    }
                                    else if (iExportType == 27)
                                    {
                                        bool bAllowFlagType1 = true;
                                        bool bAllowSizeType1 = true;
                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                        {
                                            break;
                                        }
                                        AttachmentCollectionResponse attachmentCollection = null;
                                        attachmentCollection = Task.Run(async () => await Constants.exporter.GetAttAdmin(mess.Id, Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult();
                                        if (attachmentCollection != null)
                                        {
                                            while (attachmentCollection.Value != null)
                                            {
                                                for (int iAtt = 0; iAtt < attachmentCollection.Value.Count; iAtt++)
                                                {
                                                    Microsoft.Graph.Models.Attachment att = attachmentCollection.Value[iAtt];
                                                    if (!att.IsInline.Value)
                                                    {
                                                        bool bItemAtt = false;
                                                        int I1 = -1;
                                                        I1 = att.Name.LastIndexOf(".");
                                                        string sExt1 = String.Empty;
                                                        if (I1 != -1)
                                                        {
                                                            sExt1 = att.Name.Substring(I1 + 1);
                                                        }
                                                        if (att.ContentType == ConstantsDll.SIXONE)
                                                        {
                                                            bItemAtt = true;
                                                        }
                                                        if (bItemAtt)
                                                        {
                                                            sExt1 = ConstantsDll.DOT_MSG;
                                                        }
                                                        if (bFilter5)
                                                        {
                                                            if (bFilter6)
                                                            {
                                                                bAllowFlagType1 = false;
                                                                foreach (string strTemp in FilterExt)
                                                                {
                                                                    if (sExt1 == strTemp)
                                                                    {
                                                                        bAllowFlagType1 = true;
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                            if (bFilter7)
                                                            {
                                                                try
                                                                {
                                                                    bAllowSizeType1 = false;
                                                                    bAllowSizeType1 = Constants.exporter.CheckSizeAgainstAttachmentLimit(att.Size.Value, dTab3AttSizeCheckDouble1);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.153");
                                                                }
                                                            }
                                                        }
                                                        if (bAllowFlagType1 && bAllowSizeType1)
                                                        {
                                                            Microsoft.Graph.Models.FileAttachment fileAtt = Task.Run(async () => await Constants.exporter.GetAttFromID(mess.Id, att.Id)).GetAwaiter().GetResult() as Microsoft.Graph.Models.FileAttachment;
                                                            // SaveGraphAttachmentToItemFolder returns true when the attachment was
                                                            // saved. Only then are the counters advanced and the
                                                            // trial limit checked.
                                                            if (Constants.exporter.SaveGraphAttachmentToItemFolder(DFP, item, att.Name, fileAtt))
                                                            {
                                                                iFolderAttCount++;
                                                                iTotAttDeletedCount++;
                                                                Constants.exporter.DeletedAttPerFolderCountList[i] = iFolderAttCount;
                                                                iTotAttDeletedEmailsCount++;
                                                                Constants.exporter.ConvertedEMailsPerFolderCountList[i]++;
                                                                iTotConvertedEmailsCount++;
                                                                if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                                                {
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                if (string.IsNullOrEmpty(attachmentCollection.OdataNextLink))
                                                {
                                                    break;
                                                }
                                                attachmentCollection = Task.Run(async () => await Constants.exporter.GetAttNextAdmin(attachmentCollection, mess.Id, Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult();
                                                if (attachmentCollection == null)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // iMessageIndex counts messages that reached the end of the
                                    // body. Skipped, filtered and failed messages leave it
                                    // unchanged.
                                    iMessageIndex++;
                                }
                                // Paging stops on StopFlag as well as on the last page, so a stop
                                // takes effect without fetching more.
                                if (StopFlag || string.IsNullOrEmpty(messageCollectionResponse.OdataNextLink))
                                {
                                    break;
                                }
                                try
                                {
                                    messageCollectionResponse = Task.Run(async () => await Constants.exporter.GetMailFromFoldersNextPageAdmin(messageCollectionResponse, Fid, Constants.exporter.inputListFidAd[iForIndex])).GetAwaiter().GetResult();
                                    if (messageCollectionResponse == null)
                                    {
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + excepLog + " in VC.1.04010231");
                                    break;
                                }
                            }
                        }
                    }

                    // After the folder is processed, the code waits for any running batch upload.
                    // It sleeps FIHUDL each time and gives up after ONTHDL+1 waits. iLastUpload =
                    // 1 then marks the final pass before the remaining files go up.
                    if (iExportType == 20)
                    {
                        int j = ConstantsDll.ZEDL;
                        while (bIsThreadRunning)
                        {
                            if (j > ConstantsDll.ONTHDL)
                            {
                                break;
                            }
                            Thread.Sleep(ConstantsDll.FIHUDL);
                            j++;
                        }
                        ConstantsDll.iLastUpload = 1;

                        DropBoxImplDll.StartDropBoxSaving();

                        Constants.nSObject = this;
                        IEnumerable<string> fileNames = System.IO.Directory.EnumerateFiles(ConstantsDll.PathForDropBox, ConstantsDll.SEVENSEVEN);
                        int iCount = 0;
                        foreach (string file in fileNames)
                        {
                            if (System.IO.File.Exists(file))
                            {
                                string fileName2 = file;
                                // The last 7 characters, a suffix matching SEVENSEVEN, are
                                // removed. If no such file exists, the local folder is deleted.
                                fileName2 = file.Remove(file.Length - 7);
                                System.IO.File.Move(file, fileName2);
                                iCount++;
                            }
                        }
                        if (iCount == 0)
                        {
                            System.IO.Directory.Delete(ConstantsDll.PathForDropBox, true);
                        }
                    }
                    if (iExportType == 21)
                    {
                        int j = 0;
                        while (bIsThreadRunning)
                        {
                            if (j > ConstantsDll.ONTHDL)
                            {
                                break;
                            }
                            Thread.Sleep(ConstantsDll.FIHUDL);
                            j++;
                        }
                        ConstantsDll.iLastUpload = 1;

                        GoogleDriveAPIV3Dll.upload();
                        Constants.nSObject = this;
                        IEnumerable<string> fileNames = System.IO.Directory.EnumerateFiles(ConstantsDll.PathForDropBox, ConstantsDll.SEVENSEVEN);

                        int iCount = 0;
                        foreach (string file in fileNames)
                        {
                            if (System.IO.File.Exists(file))
                            {
                                string fileName2 = file;
                                fileName2 = file.Remove(file.Length - 7);
                                System.IO.File.Move(file, fileName2);
                                iCount++;
                            }
                        }
                        if (iCount == 0)
                        {
                            System.IO.Directory.Delete(ConstantsDll.PathForDropBox, true);
                        }
                    }
                    // The folder status becomes stopped (STATUS_STOPPED), partial (STATUS_FAILED when
                    // iFlag1 is 2) or done (STATUS_COMPLETED).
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
                    // Progress jumps to the end of this folder's share, whatever the message
                    // count.
                    Progress = ProgressValue * (iForIndex + 1);
                    BeginInvokeOnMainThread(() =>
                    {
                        UpdateProgressBar();
                    });
                    if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                    {
                        LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.SLASH + Constants.exporter.inputListFin[iForIndex]);
                    }
                    else
                    {
                        LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[iForIndex]);
                    }
                    if (iExportType == 24 || iExportType == 25 || iExportType == 27)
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
                        string fList = "";
                        foreach (int fNumber in NewFailedList)
                        {
                            if (fList.Length < 1)
                            {
                                fList = fNumber.ToString();
                            }
                            else
                            {
                                fList += ", " + fNumber;
                            }
                        }
                        LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAIL_NUMBERS + fList);
                    }
                    if (iLibFlag == 2 && FailedList.Count > 0)
                    {
                        string fList = "";
                        foreach (int fNumber in FailedList)
                        {
                            if (fList.Length < 1)
                            {
                                fList = fNumber.ToString();
                            }
                            else
                            {
                                fList += ", " + fNumber;
                            }
                        }
                        LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAIL_NUMBERS + fList);
                    }
                    LogDll.WriteLog(ConstantsDll.LOG_TOTAL_EMAILS + Constants.exporter.TotEMailsPerFolderCountList[iForIndex]);
                    if (iExportType == 24)
                    {
                        LogDll.WriteLog(ConstantsDll.EIGHTSIX + iFolderAttCount);
                    }
                    if (iExportType == 25)
                    {
                        LogDll.WriteLog(ConstantsDll.EIGHTSEVEN + iFolderAttCount);
                    }
                    if (iExportType == 27)
                    {
                        LogDll.WriteLog(ConstantsDll.TENNINTEEN + iFolderAttCount);
                    }
                    LogDll.WriteLog(ConstantsDll.SIX);
                    LogDll.WriteLog(ConstantsDll.CRLF);
                    iCurMsgFilesCount++;
                    iForIndex++;
                }
                // Only the source connection opened by the chosen library (iLibFlag 1 or 2) is
                // closed.
                try
                {
                    if (iLibFlag == 1 && nmss != null)
                    {
                        nmss.Disconnect();
                    }
                    if (iLibFlag == 2 && ic1 != null)
                    {
                        ic1.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    string excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                    LogDll.WriteErrorLog(" " + excepLog + " in VC.3.218");
                }
                // bMainThreadComplete is set before completion is posted to the UI thread, so the
                // UI sees the finished state.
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
            catch (Exception ex)
            {
                String excepLog = String.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(" " + excepLog + " in VC.3.219");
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
	}
}
