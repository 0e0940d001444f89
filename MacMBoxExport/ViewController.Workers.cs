/*
 * The export workers that Tab2StartBackupClick (ViewController.StartBackupActions.cs), its batch twin
 * (ViewController.BatchModeStartBackup.cs) and the destination login threads (ViewController.DestinationLogin.cs) start and that no
 * first-commit file holds. The IMAP worker prepares each selected folder the way the sibling
 * workers do (ViewController.ImapToEwsWorker.cs, ViewController.Office365SourceWorker.cs) and hands the folder's message numbers to
 * bkThreadTab4Next_DoWork_retry (ViewController.ImapRetryWorker.cs), which does the per-message work. The
 * batch workers are the same run, which signs in each account as its folders come; the worker for
 * an Exchange or Office 365 target is the IMAP-to-EWS worker of ViewController.ImapToEwsWorker.cs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Aspose.Email.Storage.Pst;

namespace MacMBoxExport
{
    public static partial class ConstantsDll
    {
        // The destination accounts of a destination batch run, at the index of their source
        // account in BatchModeEmailList.
        public static List<string> BatchModeEmailListDest = new List<string>();
        public static List<string> BatchModePassListDest = new List<string>();
    }

    public partial class ViewController
    {
        // The PST name gets an increasing suffix until no file with that name exists,
        // so an earlier backup is never overwritten.
        string NewPstFilePath()
        {
            string strPstFilePath = DFP + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.ELEVEN;
            for (int iIndx = 1; System.IO.File.Exists(strPstFilePath) == true; iIndx++)
            {
                strPstFilePath = DFP + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + iIndx.ToString() + ConstantsDll.ELEVEN;
            }
            return strPstFilePath;
        }

        /// <summary>
        /// IMAP source to a folder destination or an IMAP account. e.Argument is null for one
        /// account, false for a source batch and true for a source and destination batch; a batch
        /// signs in each account of BatchModeEmailList (and its destination) before its folders,
        /// which GetSelectedItemsBatchMode lists one account after the other.
        /// </summary>
        void bkThreadTab4Next_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                LogDll.WriteLog(ConstantsDll.FIVE);
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.SEVEN + DateTime.Now.ToString());
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.CRLF);
                LogDll.WriteLog(ConstantsDll.THREE + Constants.exporter.GetExportTypeString(iExportType));
                LogDll.WriteLog(ConstantsDll.CRLF);
                ThreadInitializaion();
                ConstantsDll.iFileIndexForProgress = 0;
                ConstantsDll.iLastUpload = 0;
                ConstantsDll.lUploadFiles.Clear();
                iUploadCount = 0;
                bIsThreadRunning = false;
                string strDate = DateTime.Now.GetDateTimeFormats()[15];
                ConstantsDll.strDestRoot = strDestFilePathTab3;
                PersonalStorage personalStorage = null;
                FolderInfo pstRoot = null;
                if (iExportType == 0 && Constants.exporter.CreatePstStore(ref personalStorage, NewPstFilePath(), ref pstRoot, strDate) == 1)
                {
                    BeginInvokeOnMainThread(OnExportCompleteInCaseOfError);
                    return;
                }
                iForIndex = 0;
                IntermediateProgress = 0;
                iCurMsgFilesCount = 0;
                BeginInvokeOnMainThread(DisableStartBackupButton);
                ConstantsDll.PathForDropBox = DFP;
                ConstantsDll.RootPathForDropBox = strDate;
                string sUser = null;
                bool bLogin = false;
                foreach (string sFolder in Constants.exporter.inputListFin)
                {
                    if (StopFlag)
                    {
                        break;
                    }
                    // A new account: the source (and in a destination batch the destination) is
                    // signed in as the batch callers do.
                    if (sUser != Constants.exporter.inputListFinUserEmail[iForIndex])
                    {
                        sUser = Constants.exporter.inputListFinUserEmail[iForIndex];
                        int k = ConstantsDll.BatchModeEmailList.IndexOf(sUser);
                        if (e.Argument != null && k >= 0)
                        {
                            Tab1SourceEmail = sUser;
                            Tab1SourcePass = ConstantsDll.BatchModePassList[k];
                            if (e.Argument is true)
                            {
                                IMAPEmailDest = ConstantsDll.BatchModeEmailListDest[k];
                                IMAPPassDest = ConstantsDll.BatchModePassListDest[k];
                            }
                        }
                        try
                        {
                            objMailBee.Disconnect();
                        }
                        catch
                        {
                        }
                        bLogin = IMAPLogin() == 0 && (e.Argument is not true || Tab2MailBeeLoginRe() == 0);
                        if (!bLogin)
                        {
                            LogDll.WriteLog("Login failed for email id: " + sUser);
                        }
                        else if (iExportType >= 13 && iExportType <= 19 && !bDF)
                        {
                            DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + strDate;
                            Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind);
                        }
                    }
                    // In a batch each account's folders go under the account's name.
                    string sPath = e.Argument == null ? sFolder : sUser + ConstantsDll.SLASH + sFolder;
                    curFolderList.Insert(iForIndex, sPath);
                    bool bSkip = !bLogin || (!EmptyFolderFlag && Constants.exporter.TotEMailsPerFolderCountList[iForIndex] == 0);
                    string sStatus = !bLogin ? ConstantsDll.STATUS_FAILED : bSkip ? ConstantsDll.FIFTEEN : ConstantsDll.STATUS_IN_PROGRESS;
                    // The folder's place in the destination, which the retry worker finds by
                    // folder index.
                    folderInfo_Write = pstRoot;
                    try
                    {
                        if (bSkip)
                        {
                        }
                        else if (iExportType == 0)
                        {
                            Constants.exporter.GetOrCreatePstFolderPath(sPath, ref folderInfo_Write, false);
                        }
                        else if (iExportType == 4 || iExportType == 8)
                        {
                            string strMbox = string.Empty;
                            Constants.exporter.ResolveMboxFilePath(ref strMbox, sPath, DFP);
                            if (iExportType == 4)
                            {
                                Constants.exporter.OpenMboxWriter(ref writeStream, strMbox, ref mboxrdStorageWriter);
                            }
                            else
                            {
                                Constants.exporter.OpenThunderbirdMboxWriter(ref writeStreamTB, strMbox, ref mboxrdStorageWriterTB);
                            }
                        }
                        else if (iExportType == 7)
                        {
                            Constants.exporter.ResolveCsvFileAndAttachmentDir(ref strCsvFileName, ref strCsvAttDir, sPath, DFP);
                        }
                        else if (iExportType == 9)
                        {
                            OLMDestPath = DFP + ConstantsDll.THREEONE + sPath;
                            Directory.CreateDirectory(OLMDestPath);
                        }
                        else if (iExportType >= 13 && iExportType <= 19)
                        {
                            IMAPDestPath = bDF ? sPath : DFP + Constants.exporter.MailBeeDelimeterDest + sPath;
                            Constants.exporter.CreateIMAPFolderMailBee(ref IMAPDestPath, objMailBeeDest, ind);
                        }
                        else
                        {
                            Directory.CreateDirectory(DFP + ConstantsDll.SLASH + sPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.ERROR_FORMAT, ex) + " in VC.W.001");
                        bSkip = true;
                        sStatus = ConstantsDll.STATUS_FAILED;
                    }
                    if (iExportType == 0)
                    {
                        Constants.exporter.inputListFinPSTFolderInfo.Insert(iForIndex, folderInfo_Write);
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
                    if (iExportType == 9)
                    {
                        Constants.exporter.inputListFinOLMFolderInfo.Insert(iForIndex, OLMDestPath);
                    }
                    Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                    Constants.exporter.DeletedAttPerFolderCountList.Insert(iForIndex, 0);
                    Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                    Constants.exporter.ExportedStatusList.Insert(iForIndex, sStatus);
                    iFileCountForDispaly++;
                    BeginInvokeOnMainThread(UpdateExportStatus);
                    if (bSkip)
                    {
                        iTotFoldersSkippedCount++;
                    }
                    else
                    {
                        // Every message of the folder goes through the retry worker, which keeps
                        // the counters, the trial cap of 25 a folder, the filters and Stop.
                        try
                        {
                            int iCount = 0;
                            Constants.exporter.SelectMailBeeFolderAndCount(ref objMailBee, ref iCount, sFolder);
                            FailedList = iCount == 0 ? new List<int>() : objMailBee.DownloadEnvelopes("1:" + iCount, false).Select(env => (int)env.Uid).ToList();
                            bkThreadTab4Next_DoWork_retry(objMailBee, sFolder, 1);
                        }
                        catch (Exception ex)
                        {
                            LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.ERROR_FORMAT, ex) + " in VC.W.002");
                        }
                        Constants.exporter.ExportedStatusList[iForIndex] = StopFlag ? ConstantsDll.STATUS_STOPPED : ConstantsDll.STATUS_COMPLETED;
                        iCurMsgFilesCount++;
                    }
                    Progress = ProgressValue * (iForIndex + 1);
                    BeginInvokeOnMainThread(UpdateProgressBar);
                    BeginInvokeOnMainThread(UpdateExportStatus);
                    UpdateLog(null, new DoWorkEventArgs(new ThreadParam("", iForIndex, 0)));
                    iForIndex++;
                }
                // The files left over since the last upload of ten go up at the end.
                if (iExportType == 20 || iExportType == 21)
                {
                    for (int iWait = 0; bIsThreadRunning && iWait <= ConstantsDll.ONTHDL; iWait++)
                    {
                        Thread.Sleep(ConstantsDll.FIHUDL);
                    }
                    ConstantsDll.lUploadFiles.Clear();
                    ConstantsDll.lUploadFiles.AddRange(Directory.EnumerateFiles(DFP, ConstantsDll.FOURSEVEN, SearchOption.AllDirectories));
                    ConstantsDll.iLastUpload = 1;
                    if (iExportType == 20)
                    {
                        ThreadDPUpload();
                    }
                    else
                    {
                        ThreadGDUpload();
                    }
                }
                if (personalStorage != null)
                {
                    personalStorage.Dispose();
                }
                try
                {
                    objMailBee.Disconnect();
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.ERROR_FORMAT, ex) + " in VC.W.003");
            }
            bMainThreadComplete = true;
            BeginInvokeOnMainThread(MainThreadCompleteProc);
            BeginInvokeOnMainThread(EnableStartBackupButton);
        }

        // Source batch (ConstantsDll.BatchModeEmailList, BatchModePassList).
        void bkThreadTab4Next_DoWork_BatchMode(object sender, DoWorkEventArgs e) => bkThreadTab4Next_DoWork(sender, new DoWorkEventArgs(false));

        // Source and destination batch: each source account with its destination account.
        void bkThreadTab4Next_DoWork_BatchModeDest(object sender, DoWorkEventArgs e) => bkThreadTab4Next_DoWork(sender, new DoWorkEventArgs(true));

        // A source that is not Office 365 to an Exchange or Office 365 target: the IMAP-to-EWS
        // worker of ViewController.ImapToEwsWorker.cs.
        void bkThreadTab4Next_DoWorkTO(object sender, DoWorkEventArgs e) => bkThreadTab4Next_DoWorkOffice365(sender, e);
    }
}
