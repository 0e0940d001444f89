using System;
using System.IO;
using AppKit;
using Foundation;
using System.Threading;
using System.ComponentModel;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using System.Collections.Generic;
using Task = System.Threading.Tasks.Task;
using System.Linq;
using Aspose.Email.Storage.Mbox;
using Aspose.Email;
using MailBee.ImapMail;
using MailBee.Mime;
using iText.Html2pdf;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Filespec;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Background worker for the whole export. It prepares the chosen destination, then walks
        /// every selected folder through Graph, writing each item in the format given by
        /// iExportType, and finally closes the clients and signals the UI.
        /// </summary>
        void bkThreadTab4Next_DoWorkSO(object sender, DoWorkEventArgs eArgs)
        {
            string strCache = ConstantsDll.SLASH;
            int iMergeFlg = 1;
            string strLclTemp = Path.GetTempPath();

            try
            {
                // The log banner is written in its own try, so a logging failure cannot stop the
                // export.
                LogDll.WriteLog(ConstantsDll.FIVE);
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.SEVEN + DateTime.Now.ToString());
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.CRLF);
            }
            catch (Exception ex)
            {
                string str1 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(" " + str1 + " in VC.1.001");
            }

            try
            {
                string strSelType = Constants.exporter.GetExportTypeString(iExportType);
                LogDll.WriteLog(ConstantsDll.THREE + strSelType);
                LogDll.WriteLog(ConstantsDll.CRLF);

                ThreadInitializaion();

                // The counters and upload state are reset, since they are fields that keep their
                // values from a previous run.
                ConstantsDll.iFileIndexForProgress = 0;
                ConstantsDll.iLastUpload = 0;
                ConstantsDll.lUploadFiles.Clear();
                iUploadCount = 0;
                bIsThreadRunning = false;

                DateTime dtNow = DateTime.Now;
                string[] dateTimeFormats = dtNow.GetDateTimeFormats();

                PersonalStorage personalStorage = null;
                folderInfo_Write = null;

                FolderInfo newFolderInfo = null;

                ConstantsDll.strDestRoot = strDestFilePathTab3;

                MboxrdStorageWriter mboxrdStorageWriterTop;

                Microsoft.Graph.Models.MessageCollectionResponse messages;

                ImapClient imapClient;
                Imap imap;
                string str;


                if (iExportType == 0)
                {
                    // Entry 15 of the current date formats is used as a timestamp in generated
                    // names and paths. The index depends on the culture's list of formats.
                    string strDate = dateTimeFormats[15];
                    string strPstFilePath = NewPstFilePath();

                    try
                    {
                        int result = Constants.exporter.CreatePstStore(ref personalStorage, strPstFilePath, ref folderInfo_Write, strDate);

                        // A result of 1 from the PST setup returns without re-enabling the start
                        // button or signalling completion.
                        if (result == 1)
                        {
                            return;
                        }
                        newFolderInfo = folderInfo_Write;
                    }
                    catch (Exception ex)
                    {
                        string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog(" " + str3 + " in VC.1.002");
                        BeginInvokeOnMainThread(() =>
                        {
                            OnExportCompleteInCaseOfError();
                        });
                        return;
                    }
                }

                // When bDF is false, everything goes under a new timestamped root folder on the
                // destination account.
                if (bDF == false)
                {
                    if (iExportType == 14 || iExportType == 15 || iExportType == 16 || iExportType == 18 || iExportType == 19)
                    {
                        string strDate = dateTimeFormats[15];
                        DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + strDate;

                        try
                        {
                            if (iExportType == 18)
                            {
                                // Type 18 uses the bare timestamp as the root, since its folder
                                // names are later cut to 20 characters.
                                DFP = strDate;
                            }
                            else if (iMergeFlg == 1)
                            {
                                // A result of 1 means the folder could not be created. One retry
                                // is made with a prefixed name.
                                if (Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind) == 1)
                                {
                                    DFP = ConstantsDll.TWO + DFP;
                                    Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind);
                                }
                            }
                            else
                            {
                                if (Constants.exporter.CreateIMAPFolder(ref DFP, imapClientDest) == 1)
                                {
                                    DFP = ConstantsDll.TWO + DFP;
                                    Constants.exporter.CreateIMAPFolder(ref DFP, imapClientDest);

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.003");
                        }
                    }

                    if (iExportType == 13)
                    {
                        string strDate = dateTimeFormats[15];
                        DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + strDate;


                        try
                        {
                            if (iMergeFlg == 1)
                            {
                                // With this delimiter on the destination, a different timestamp
                                // format is used for the root name.
                                if (Constants.exporter.MailBeeDelimeterDest == ConstantsDll.THIRTEEN.ToString())
                                {
                                    DFP = ConstantsDll.ONE + dateTimeFormats[21];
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
                                    DFP = ConstantsDll.ONE + dateTimeFormats[21];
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
                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.004");
                        }
                    }
                }

                mboxrdStorageWriterTop = null;

                if (iExportType == 8)
                {
                    string strThundPath = Constants.exporter.FindThunderbirdPath();

                    // When no Thunderbird profile is found (this value is returned), the chosen
                    // destination path is used instead.
                    if (strThundPath == ConstantsDll.TWOTHREE)
                    {
                        strThundPath = DFP;
                    }

                    try
                    {
                        if (strThundPath.Length > 0)
                        {
                            TBPP = strThundPath;
                            if (TBPP.Length <= 0)
                            {
                                flag12 = 1;
                            }
                            else
                            {
                                string strDate = dateTimeFormats[15];
                                string strFNTop = TBPP;
                                // Thunderbird layout: an mbox file next to a directory of the same
                                // name plus a suffix, which holds the subfolders.
                                TBPP = TBPP + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + strDate + ConstantsDll.FOURTEEN;

                                strDestFilePathForDisplay = TBPP;
                                DFP = TBPP;

                                try
                                {
                                    Directory.CreateDirectory(TBPP);
                                }
                                catch (Exception ex)
                                {
                                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + str3 + " in VC.1.005");
                                }

                                if (Directory.Exists(TBPP))
                                {
                                    try
                                    {
                                        string strFNameTB = strFNTop + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.UNDERSCORE + strDate;

                                        try
                                        {
                                            // The top-level mbox file is opened read-write without
                                            // truncating. It is released only if creation throws.
                                            mboxrdStorageWriterTop = new MboxrdStorageWriter(new FileStream(strFNameTB, FileMode.OpenOrCreate, FileAccess.ReadWrite), false);
                                        }
                                        catch (Exception ex)
                                        {
                                            string str4 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + str4 + " in VC.1.006");
                                            if (mboxrdStorageWriterTop != null)
                                            {
                                                mboxrdStorageWriterTop.Dispose();
                                            }
                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + str3 + " in VC.1.007");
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
                        string str4 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog(" " + str4 + " in VC.1.008");
                    }
                }

                // These are per-run writer and progress fields, cleared before the folder loop
                // fills them.
                mboxrdStorageWriter = null;
                writeStream = null;

                iForIndex = 0;

                IntermediateProgress = 0;
                iCurMsgFilesCount = 0;
                iFileCountForDispaly = 0;
                iCurThreadCount = 0;

                imapClient = null;
                imap = null;

                BeginInvokeOnMainThread(() =>
                {
                    DisableStartBackupButton();
                });

                str = DFP;

                // The cloud uploads stage from and clean up this path, and use the timestamp as
                // their remote root.
                ConstantsDll.PathForDropBox = DFP;


                ConstantsDll.RootPathForDropBox = dateTimeFormats[15];

                Constants.exporter.FromListF.Clear();
                Constants.exporter.ToListF.Clear();
                Constants.exporter.CcListF.Clear();
                Constants.exporter.BccListF.Clear();
                Constants.exporter.BodyList.Clear();
                Constants.exporter.BodyListF.Clear();


                foreach (string text in Constants.exporter.inputListFin)
                {
                    // Per-folder failure lists and address-dedup lists are cleared, so each folder
                    // starts fresh. In single-CSV mode, this means duplicates are avoided within a
                    // folder only.
                    FailedDate.Clear();
                    FailedSub.Clear();

                    Constants.exporter.FromListF.Clear();
                    Constants.exporter.ToListF.Clear();
                    Constants.exporter.CcListF.Clear();
                    Constants.exporter.BccListF.Clear();
                    Constants.exporter.BodyList.Clear();
                    Constants.exporter.BodyListF.Clear();
                    Constants.exporter.BodyListSource.Clear();

                    string text2 = text;
                    int iFolderAttCount = 0;

                    ConstantsDll.iFileIndexForProgress = 0;

                    FailedList.Clear();

                    // This value is built but not read in the lines shown here.
                    string sConditons = selectedSource + ConstantsDll.TWOFOUR + Tab1SourceEmail + ConstantsDll.TWOFOUR + text2;

                    int iMsgNumber = 1;
                    if (StopFlag)
                    {
                        break;
                    }

                    if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                    {
                        // The attachment and address-extraction types (24, 25, 27) use a shared
                        // running total capped at 20, not the per-folder limit of 25.
                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                        {
                            break;
                        }
                    }
                    else
                    {
                        try
                        {
                            // In the restricted product type, conversion stops once a folder
                            // reaches 25 converted items. The catch swallows the out-of-range
                            // index raised when this folder has no counter entry yet; that entry
                            // is inserted further down at line 1507.
                            if ((strProductType == ConstantsDll.TWOFIVE) && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                            {
                                break;
                            }
                        }
                        catch
                        {

                        }
                    }


                    // This is a field, so other methods see which folder is being processed.
                    curFolder = text2;

                    // curFolderList, the per-folder info lists and the counter lists are all
                    // indexed by iForIndex. Every path that skips a folder must still advance
                    // iForIndex, or later folders read the wrong slots.
                    curFolderList.Insert(iForIndex, text2);

                    // An empty folder is skipped before any output is created, unless
                    // EmptyFolderFlag asks for empty folders to be exported too. It is still
                    // counted for display and its index is still advanced, so the per-folder lists
                    // stay aligned.
                    if (EmptyFolderFlag == false && Constants.exporter.TotEMailsPerFolderCountList[iForIndex] == 0)
                    {

                        Constants.exporter.InsertFolderSlots(iForIndex, iExportType);


                        LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[iForIndex]);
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

                    BeginInvokeOnMainThread(() =>
                    {
                        ChangeColumnName(ConstantsDll.COLUMN_CONVERTED, ConstantsDll.COLUMN_FAILED);
                    });



                    // Each PST folder is created under the root folder info captured at PST
                    // creation, not under the previous folder.
                    folderInfo_Write = newFolderInfo;

                    // The first three characters of the folder ID tag its kind: "Con" for
                    // contacts, "Cal" for calendars, and anything else for mail. The tag is
                    // stripped at line 1537 before the ID is sent to Graph.
                    string sFolderType = Constants.inputListFinFID[iForIndex].Substring(0, 3);

                    if (iExportType == 0)
                    {
                        int result;
                        try
                        {
                            result = 1;

                            // Contacts and calendars need PST folders of the matching container
                            // class, or items of that kind would not show as contacts or
                            // appointments.
                            if (sFolderType == "Con")
                            {
                                result = Constants.exporter.GetOrCreateTypedPstSubFolder(text2, ref folderInfo_Write, "IPF.Contact");
                            }
                            else if (sFolderType == "Cal")
                            {
                                result = Constants.exporter.GetOrCreateTypedPstSubFolder(text2, ref folderInfo_Write, "IPF.Appointment");
                            }
                            else
                            {
                                result = Constants.exporter.GetOrCreatePstFolderPathByDelimiter(text2, ref folderInfo_Write);
                            }

                            if (result != 0)
                            {
                                // Skipping here still advances iForIndex and
                                // iFileCountForDispaly, so the per-folder lists stay aligned.
                                Constants.exporter.InsertFolderSlots(iForIndex, iExportType);
                                iFileCountForDispaly++;
                                iForIndex++;
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.012");
                            continue;
                        }
                    }
                    if (iExportType == 4)
                    {
                        string strFNameMBOX = string.Empty;
                        Constants.exporter.ResolveMboxFilePath(ref strFNameMBOX, text2, DFP);

                        try
                        {
                            int iRes = Constants.exporter.OpenMboxWriter(ref writeStream, strFNameMBOX, ref mboxrdStorageWriter);

                            if (iRes == 1)
                            {
                                // A failed MBOX writer setup skips the folder but still advances
                                // iForIndex, so the next folder keeps its own slot.
                                Constants.exporter.InsertFolderSlots(iForIndex, iExportType);
                                iFileCountForDispaly++;
                                iForIndex++;
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.013");
                            continue;
                        }
                    }
                    if (iExportType == 7)
                    {
                        try
                        {
                            Constants.exporter.ResolveCsvFileAndAttachmentDir(ref strCsvFileName, ref strCsvAttDir, text2, DFP);
                        }
                        catch (Exception ex)
                        {
                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.014");
                        }
                    }
                    if (iExportType == 8)
                    {

                        string strThundPath = "";
                        try
                        {

                            if (flag12 == 1)
                            {
                                strThundPath = DFP;
                            }
                            else
                            {
                                strThundPath = TBPP;
                            }

                            string strFNameTB = strThundPath;

                            string strFNameSingle = "";

                            // Thunderbird nests each level of the source path as an mbox file plus
                            // a subfolder directory. Only the deepest level gets a writer; the
                            // parent levels get empty mbox files.
                            string[] arrayFNSub = Constants.exporter.getSubDirInfo(text2);

                            if (arrayFNSub != null)
                            {
                                for (int iSubIndex = 0; iSubIndex < arrayFNSub.Length; iSubIndex++)
                                {
                                    string strSubType = arrayFNSub[iSubIndex];
                                    strFNameSingle = strFNameTB;
                                    // The path builds one level deeper each pass. strFNameSingle
                                    // keeps the parent path, so the mbox file sits beside its
                                    // directory.
                                    strFNameTB = strFNameTB + ConstantsDll.SLASH + strSubType + ConstantsDll.FOURTEEN;

                                    if (!Directory.Exists(strFNameTB))
                                    {
                                        Directory.CreateDirectory(strFNameTB);
                                    }
                                    if (Directory.Exists(strFNameTB))
                                    {

                                        try
                                        {
                                            string strFNameTBSingle = strFNameSingle + ConstantsDll.SLASH + strSubType;

                                            if (!File.Exists(strFNameTBSingle))
                                            {
                                                if (iSubIndex == (arrayFNSub.Length - 1))
                                                {
                                                    try
                                                    {
                                                        int iRes = Constants.exporter.OpenThunderbirdMboxWriter(ref writeStreamTB, strFNameTBSingle, ref mboxrdStorageWriterTB);

                                                        if (iRes == 1)
                                                        {
                                                            if (mboxrdStorageWriterTB != null)
                                                            {
                                                                mboxrdStorageWriterTB.Dispose();
                                                            }
                                                            iForIndex++;
                                                            iFileCountForDispaly++;
                                                            // This continue leaves only the inner subdirectory
                                                            // loop, not the folder loop. iForIndex is still
                                                            // advanced here.
                                                            continue;
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + str3 + " in VC.1.017");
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
                                                    var fs = File.Create(strFNameTBSingle);
                                                    fs.Close();
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.018");
                                            iForIndex++;
                                            iFileCountForDispaly++;
                                        }
                                    }
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.019");
                            iForIndex++;
                            iFileCountForDispaly++;
                            continue;
                        }
                    }
                    if (iExportType == 14 || iExportType == 15 || iExportType == 16 || iExportType == 18 || iExportType == 19)
                    {
                        string strIMAPDest = text2;

                        if (bDF)
                        {
                            strIMAPDest = text2;
                            // When the language option is set, each path segment is replaced by
                            // its translated name if one exists. Segments without a translation
                            // are kept.
                            if (ChangeLangFlag && selectedLang != ConstantsDll.NINEONE)
                            {
                                string strTempForLang = strIMAPDest;
                                string strTempSub = string.Empty;
                                int iFlagLang = 1;

                                while (iFlagLang != -1)
                                {
                                    iFlagLang = strTempForLang.IndexOf(ConstantsDll.SLASH);
                                    if (iFlagLang != -1)
                                    {
                                        string tempSub = strTempForLang.Substring(0, iFlagLang);
                                        string tempLang = string.Empty;
                                        tempLang = Constants.exporter.ReturnLanguageText(ref tempSub, selectedLang);
                                        if (tempLang.Length > 0)
                                        {
                                            tempSub = tempLang;
                                        }
                                        if (strTempSub.Length == 0)
                                        {
                                            strTempSub = strTempSub + tempSub;
                                        }
                                        else
                                        {
                                            strTempSub = strTempSub + ConstantsDll.SLASH + tempSub;
                                        }
                                        // The segment and its separator are removed, so the next
                                        // IndexOf finds the next level.
                                        strTempForLang = strTempForLang.Remove(0, iFlagLang + 1);
                                    }
                                    else
                                    {

                                        string tempSub = strTempForLang;
                                        string tempLang = string.Empty;
                                        tempLang = Constants.exporter.ReturnLanguageText(ref tempSub, selectedLang);
                                        if (tempLang.Length > 0)
                                        {
                                            tempSub = tempLang;
                                        }
                                        if (strTempSub.Length == 0)
                                        {
                                            strTempSub = strTempSub + tempSub;
                                        }
                                        else
                                        {
                                            strTempSub = strTempSub + ConstantsDll.SLASH + tempSub;
                                        }
                                    }
                                }

                                if (strTempSub.Length > 0)
                                {
                                    strIMAPDest = strTempSub;
                                }
                            }
                        }
                        else
                        {
                            strIMAPDest = DFP;
                            string strTD = text2;
                            int iTemp = -1;

                            // A leading prefix (the one added on a failed create) is removed by a
                            // fixed 6 characters before the folder name is nested under the root.
                            iTemp = text2.IndexOf(ConstantsDll.TWO);
                            if ((iTemp != -1) && (iTemp == 0))
                            {
                                strTD = text2.Remove(0, 6);
                            }

                            if (iMergeFlg == 1)
                            {
                                strIMAPDest = strIMAPDest + Constants.exporter.MailBeeDelimeterDest + strTD;
                            }
                            else
                            {
                                strIMAPDest = strIMAPDest + imapClientDest.Delimiter + strTD;
                            }
                        }


                        try
                        {
                            if (iExportType == 18)
                            {
                                // Type 18 flattens the path into one name and caps it at 20
                                // characters.
                                strIMAPDest = strIMAPDest.Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE);
                                if (strIMAPDest.Length > 20)
                                {
                                    strIMAPDest = strIMAPDest.Substring(0, 20);
                                    bool bExists = false;
                                    try
                                    {
                                        if (iMergeFlg == 1)
                                        {
                                            bExists = objMailBeeDest.ExamineFolder(strIMAPDest);
                                        }
                                        else
                                        {
                                            bExists = imapClientDest.ExistFolder(strIMAPDest);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + str3 + " in VC.1.020");
                                    }

                                    if (bExists == true)
                                    {
                                        // When the truncated name already exists, up to a fixed
                                        // number of variants are tried. Each is the first 17
                                        // characters plus a separator and a counter, and the first
                                        // free one is created and used.
                                        for (int iChk = 1; iChk < ConstantsDll.ONHUDL; iChk++)
                                        {
                                            string strIMAPHold = strIMAPDest.Substring(0, 17);
                                            strIMAPHold = strIMAPHold + ConstantsDll.UNDERSCORE + iChk.ToString();

                                            if (iMergeFlg == 1)
                                            {
                                                bExists = objMailBeeDest.ExamineFolder(strIMAPHold);
                                            }
                                            else
                                            {
                                                bExists = imapClientDest.ExistFolder(strIMAPHold);
                                            }

                                            if (bExists == false)
                                            {
                                                if (iMergeFlg == 1)
                                                {
                                                    Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPHold, objMailBeeDest, ind);
                                                }
                                                else
                                                {
                                                    Constants.exporter.CreateIMAPFolder(ref strIMAPHold, imapClientDest);
                                                }

                                                strIMAPDest = strIMAPHold;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (iMergeFlg == 1)
                                        {
                                            Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest, objMailBeeDest, ind);
                                        }
                                        else
                                        {
                                            Constants.exporter.CreateIMAPFolder(ref strIMAPDest, imapClientDest);
                                        }
                                    }
                                }
                            }
                            else if (iExportType == 13)
                            {

                                if (bDF == true)
                                {
                                    string Fdr = string.Empty;
                                    // With bDF set, the source path is mirrored on the destination
                                    // by swapping the separator for the destination's delimiter.
                                    strIMAPDest = text2;
                                    if (iMergeFlg == 1)
                                    {
                                        strIMAPDest = strIMAPDest.Replace(ConstantsDll.SLASH, Constants.exporter.MailBeeDelimeterDest);
                                    }
                                    else
                                    {
                                        strIMAPDest = strIMAPDest.Replace(ConstantsDll.SLASH, imapClientDest.Delimiter);
                                    }

                                    string strIMAPDupCheck = strIMAPDest;

                                    if (iMergeFlg == 1)
                                    {
                                        Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest, objMailBeeDest, ind);
                                    }
                                    else
                                    {
                                        Constants.exporter.CreateIMAPFolder(ref strIMAPDest, imapClientDest);
                                    }

                                    bool bExists = false;
                                    try
                                    {
                                        if (iMergeFlg == 1)
                                        {
                                            bExists = objMailBeeDest.ExamineFolder(strIMAPDest);
                                        }
                                        else
                                        {
                                            bExists = imapClientDest.ExistFolder(strIMAPDest);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + str3 + " in VC.1.021");
                                    }

                                    // When the mirrored folder cannot be confirmed, a prefixed
                                    // name is tried. If that also fails, the plain prefix is used.
                                    if (bExists == false)
                                    {
                                        strIMAPDest = ConstantsDll.TWONINE + strIMAPDest;

                                        if (iMergeFlg == 1)
                                        {
                                            if (Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest, objMailBeeDest, ind) == 1)
                                            {
                                                strIMAPDest = ConstantsDll.TWO + strIMAPDupCheck;
                                                Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest, objMailBeeDest, ind);
                                            }
                                        }
                                        else
                                        {
                                            if (Constants.exporter.CreateIMAPFolder(ref strIMAPDest, imapClientDest) == 1)
                                            {
                                                strIMAPDest = ConstantsDll.TWO + strIMAPDupCheck;
                                                Constants.exporter.CreateIMAPFolder(ref strIMAPDest, imapClientDest);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (iMergeFlg == 1)
                                    {
                                        strIMAPDest = strIMAPDest.Replace(ConstantsDll.SLASH, Constants.exporter.MailBeeDelimeterDest);

                                        if (Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest, objMailBeeDest, ind) == 1)
                                        {
                                            strIMAPDest = ConstantsDll.TWO + strIMAPDest;
                                            Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest, objMailBeeDest, ind);
                                        }
                                    }
                                    else
                                    {
                                        if (Constants.exporter.CreateIMAPFolder(ref strIMAPDest, imapClientDest) == 1)
                                        {
                                            strIMAPDest = ConstantsDll.TWO + strIMAPDest;
                                            Constants.exporter.CreateIMAPFolder(ref strIMAPDest, imapClientDest);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (iExportType == 14 || iExportType == 15)
                                {
                                    if (bDF == true)
                                    {
                                        int iFlw = 0;
                                        // Only top-level names are mapped to the well-known Gmail
                                        // system folders, so the mail lands in the provider's own
                                        // Inbox, Sent, Drafts, Trash, Spam or Important.
                                        if (strIMAPDest.IndexOf("/") == -1)
                                        {
                                            if (strIMAPDest == "Inbox")
                                            {
                                                strIMAPDest = "[Gmail]/Inbox";
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 4 && strIMAPDest.ToLower().IndexOf("sent") != -1)
                                            {
                                                strIMAPDest = "[Gmail]/Sent";
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 5 && strIMAPDest.ToLower().IndexOf(ConstantsDll.DF) != -1)
                                            {
                                                strIMAPDest = "[Gmail]/Drafts";
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 5 && strIMAPDest.ToLower().IndexOf("trash") != -1)
                                            {
                                                strIMAPDest = "[Gmail]/Trash";
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 4 && strIMAPDest.ToLower().IndexOf("spam") != -1)
                                            {
                                                strIMAPDest = "[Gmail]/Spam";
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 7 && strIMAPDest.ToLower().IndexOf("deleted") != -1)
                                            {
                                                strIMAPDest = "[Gmail]/Trash";
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 4 && strIMAPDest.ToLower().IndexOf("junk") != -1)
                                            {
                                                strIMAPDest = "[Gmail]/Spam";
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 4 && strIMAPDest.ToLower().IndexOf("bulk") != -1)
                                            {
                                                strIMAPDest = "[Gmail]/Spam";
                                                iFlw = 1;
                                            }

                                            // This test is outside the else-if chain. A literal
                                            // "Important" is mapped even though the earlier checks
                                            // did not match it.
                                            if (strIMAPDest == "Important")
                                            {
                                                strIMAPDest = "[Gmail]/Important";
                                                iFlw = 1;
                                            }
                                        }

                                        // System folders already exist, so only other names are
                                        // created and then confirmed.
                                        if (iFlw == 0)
                                        {
                                            if (iMergeFlg == 1)
                                            {
                                                Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest, objMailBeeDest, ind);
                                            }
                                            else
                                            {
                                                Constants.exporter.CreateIMAPFolder(ref strIMAPDest, imapClientDest);
                                            }

                                            bool bExists = false;
                                            try
                                            {
                                                if (iMergeFlg == 1)
                                                {
                                                    bExists = objMailBeeDest.ExamineFolder(strIMAPDest);
                                                }
                                                else
                                                {
                                                    bExists = imapClientDest.ExistFolder(strIMAPDest);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + (iExportType == 14 ? " in VC.1.022" : " in VC.1.023"));
                                            }


                                            // When the folder still cannot be found, a prefixed
                                            // variant is created instead.
                                            if (bExists == false)
                                            {
                                                strIMAPDest = ConstantsDll.THIRTY + strIMAPDest;
                                                if (iMergeFlg == 1)
                                                {
                                                    Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest, objMailBeeDest, ind);
                                                }
                                                else
                                                {
                                                    Constants.exporter.CreateIMAPFolder(ref strIMAPDest, imapClientDest);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (iMergeFlg == 1)
                                        {
                                            Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest, objMailBeeDest, ind);
                                        }
                                        else
                                        {
                                            Constants.exporter.CreateIMAPFolder(ref strIMAPDest, imapClientDest);
                                        }
                                    }
                                }
                                else if (iExportType == 19)
                                {
                                    if (bDF == true)
                                    {
                                        int iFlw = 0;
                                        if (strIMAPDest.IndexOf("/") == -1)
                                        {
                                            if (strIMAPDest == "Inbox")
                                            {
                                                // For type 19, the helper resolves special folders
                                                // by numeric role on the destination. A missing
                                                // inbox falls back to the literal name "Inbox".
                                                strIMAPDest = Constants.exporter.GetFolder(objMailBeeDest, 1);
                                                if (strIMAPDest == "NotFound")
                                                {
                                                    strIMAPDest = "Inbox";
                                                }
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 4 && strIMAPDest.ToLower().IndexOf("sent") != -1)
                                            {
                                                strIMAPDest = Constants.exporter.GetFolder(objMailBeeDest, 3);
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 5 && strIMAPDest.ToLower().IndexOf(ConstantsDll.DF) != -1)
                                            {
                                                strIMAPDest = Constants.exporter.GetFolder(objMailBeeDest, 2);
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 7 && strIMAPDest.ToLower().IndexOf("archive") != -1)
                                            {
                                                strIMAPDest = Constants.exporter.GetFolder(objMailBeeDest, 6);
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 4 && strIMAPDest.ToLower().IndexOf("spam") != -1)
                                            {
                                                strIMAPDest = Constants.exporter.GetFolder(objMailBeeDest, 5);
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 7 && strIMAPDest.ToLower().IndexOf("deleted") != -1)
                                            {
                                                strIMAPDest = Constants.exporter.GetFolder(objMailBeeDest, 4);
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 5 && strIMAPDest.ToLower().IndexOf("trash") != -1)
                                            {
                                                strIMAPDest = Constants.exporter.GetFolder(objMailBeeDest, 4);
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 4 && strIMAPDest.ToLower().IndexOf("junk") != -1)
                                            {
                                                strIMAPDest = Constants.exporter.GetFolder(objMailBeeDest, 5);
                                                iFlw = 1;
                                            }
                                            else if (strIMAPDest.Length >= 4 && strIMAPDest.ToLower().IndexOf("bulk") != -1)
                                            {
                                                strIMAPDest = Constants.exporter.GetFolder(objMailBeeDest, 5);
                                                iFlw = 1;
                                            }
                                        }

                                        if (iFlw == 0)
                                        {
                                            if (iMergeFlg == 1)
                                            {
                                                Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest, objMailBeeDest, ind);
                                            }
                                            else
                                            {
                                                Constants.exporter.CreateIMAPFolder(ref strIMAPDest, imapClientDest);
                                            }

                                            bool bExists = false;
                                            try
                                            {
                                                if (iMergeFlg == 1)
                                                {
                                                    bExists = objMailBeeDest.ExamineFolder(strIMAPDest);
                                                }
                                                else
                                                {
                                                    bExists = imapClientDest.ExistFolder(strIMAPDest);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.1.025");
                                            }


                                            if (bExists == false)
                                            {
                                                strIMAPDest = ConstantsDll.TWONINE + strIMAPDest;
                                                if (iMergeFlg == 1)
                                                {
                                                    Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest, objMailBeeDest, ind);
                                                }
                                                else
                                                {
                                                    Constants.exporter.CreateIMAPFolder(ref strIMAPDest, imapClientDest);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (iMergeFlg == 1)
                                        {
                                            Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest, objMailBeeDest, ind);
                                        }
                                        else
                                        {
                                            Constants.exporter.CreateIMAPFolder(ref strIMAPDest, imapClientDest);
                                        }
                                    }
                                }
                            }

                            // The resolved destination is stored for the upload step of every
                            // message in this folder.
                            IMAPDestPath = strIMAPDest;

                        }
                        catch (Exception ex)
                        {
                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.026");
                        }
                    }
                    string strIMAPDest1;
                    if (iExportType == 13)
                    {
                        strIMAPDest1 = text2;
                        string strDelimDest = string.Empty;

                        if (bDF == true)
                        {
                            strIMAPDest1 = text2;
                            if (ChangeLangFlag && selectedLang != ConstantsDll.NINEONE)
                            {
                                string strTempForLang = strIMAPDest1;
                                string strTempSub = string.Empty;
                                int iFlagLang = 1;

                                while (iFlagLang != -1)
                                {
                                    iFlagLang = strTempForLang.IndexOf(ConstantsDll.SLASH);
                                    if (iFlagLang != -1)
                                    {
                                        string tempSub = strTempForLang.Substring(0, iFlagLang);
                                        string tempLang = string.Empty;
                                        tempLang = Constants.exporter.ReturnLanguageText(ref tempSub, selectedLang);
                                        if (tempLang.Length > 0)
                                        {
                                            tempSub = tempLang;
                                        }
                                        if (strTempSub.Length == 0)
                                        {
                                            strTempSub = strTempSub + tempSub;
                                        }
                                        else
                                        {
                                            strTempSub = strTempSub + ConstantsDll.SLASH + tempSub;
                                        }
                                        strTempForLang = strTempForLang.Remove(0, iFlagLang + 1);
                                    }
                                    else
                                    {

                                        string tempSub = strTempForLang;
                                        string tempLang = string.Empty;
                                        tempLang = Constants.exporter.ReturnLanguageText(ref tempSub, selectedLang);
                                        if (tempLang.Length > 0)
                                        {
                                            tempSub = tempLang;
                                        }
                                        if (strTempSub.Length == 0)
                                        {
                                            strTempSub = strTempSub + tempSub;
                                        }
                                        else
                                        {
                                            strTempSub = strTempSub + ConstantsDll.SLASH + tempSub;
                                        }
                                    }
                                }

                                if (strTempSub.Length > 0)
                                {
                                    strIMAPDest1 = strTempSub;
                                }
                            }

                            if (iMergeFlg == 1)
                            {
                                strIMAPDest1 = strIMAPDest1.Replace(ConstantsDll.SLASH, Constants.exporter.MailBeeDelimeterDest);
                                strDelimDest = Constants.exporter.MailBeeDelimeterDest;
                            }
                            else
                            {
                                strIMAPDest1 = strIMAPDest1.Replace(ConstantsDll.SLASH, imapClientDest.Delimiter);
                                strDelimDest = imapClientDest.Delimiter;
                            }
                        }
                        else
                        {
                            strIMAPDest1 = DFP;
                            string strTD = text2;
                            int iTemp = -1;

                            iTemp = text2.IndexOf(ConstantsDll.TWO);
                            if ((iTemp != -1) && (iTemp == 0))
                            {
                                strTD = text2.Remove(0, 6);
                            }

                            if (iMergeFlg == 1)
                            {
                                strIMAPDest1 = strIMAPDest1 + Constants.exporter.MailBeeDelimeterDest + strTD;
                                strIMAPDest1 = strIMAPDest1.Replace(ConstantsDll.SLASH, Constants.exporter.MailBeeDelimeterDest);
                            }
                            else
                            {
                                strIMAPDest1 = strIMAPDest1 + imapClientDest.Delimiter + strTD;
                            }
                        }


                        try
                        {
                            // This recomputes the destination from text2 for type 13, replacing
                            // what was built just above it.
                            if (iExportType == 13)
                            {
                                if (bDF == true)
                                {
                                    string Fdr = string.Empty;
                                    strIMAPDest1 = text2;
                                    if (ChangeLangFlag && selectedLang != ConstantsDll.NINEONE)
                                    {
                                        string strTempForLang = strIMAPDest1;
                                        string strTempSub = string.Empty;
                                        int iFlagLang = 1;

                                        while (iFlagLang != -1)
                                        {
                                            iFlagLang = strTempForLang.IndexOf(ConstantsDll.SLASH);
                                            if (iFlagLang != -1)
                                            {
                                                string tempSub = strTempForLang.Substring(0, iFlagLang);
                                                string tempLang = string.Empty;
                                                tempLang = Constants.exporter.ReturnLanguageText(ref tempSub, selectedLang);
                                                if (tempLang.Length > 0)
                                                {
                                                    tempSub = tempLang;
                                                }
                                                if (strTempSub.Length == 0)
                                                {
                                                    strTempSub = strTempSub + tempSub;
                                                }
                                                else
                                                {
                                                    strTempSub = strTempSub + ConstantsDll.SLASH + tempSub;
                                                }
                                                strTempForLang = strTempForLang.Remove(0, iFlagLang + 1);
                                            }
                                            else
                                            {

                                                string tempSub = strTempForLang;
                                                string tempLang = string.Empty;
                                                tempLang = Constants.exporter.ReturnLanguageText(ref tempSub, selectedLang);
                                                if (tempLang.Length > 0)
                                                {
                                                    tempSub = tempLang;
                                                }
                                                if (strTempSub.Length == 0)
                                                {
                                                    strTempSub = strTempSub + tempSub;
                                                }
                                                else
                                                {
                                                    strTempSub = strTempSub + ConstantsDll.SLASH + tempSub;
                                                }
                                            }
                                        }

                                        if (strTempSub.Length > 0)
                                        {
                                            strIMAPDest1 = strTempSub;
                                        }
                                    }

                                    int iFlw = 0;

                                    // The system-folder mapping applies only when the name has no
                                    // delimiter, that is, a top-level folder.
                                    if (strIMAPDest1.IndexOf(strDelimDest) == -1)
                                    {
                                        if (strIMAPDest1 == "Inbox")
                                        {
                                            strIMAPDest1 = Constants.exporter.GetFolder(objMailBeeDest, 1);
                                            if (strIMAPDest1 == "NotFound")
                                            {
                                                strIMAPDest1 = "Inbox";
                                            }
                                            iFlw = 1;
                                        }
                                        else if (strIMAPDest1.Length >= 4 && strIMAPDest1.ToLower().IndexOf("sent") != -1)
                                        {
                                            strIMAPDest1 = Constants.exporter.GetFolder(objMailBeeDest, 3);
                                            iFlw = 1;
                                        }
                                        else if (strIMAPDest1.Length >= 5 && strIMAPDest1.ToLower().IndexOf(ConstantsDll.DF) != -1)
                                        {
                                            strIMAPDest1 = Constants.exporter.GetFolder(objMailBeeDest, 2);
                                            iFlw = 1;
                                        }
                                        else if (strIMAPDest1.Length >= 7 && strIMAPDest1.ToLower().IndexOf("archive") != -1)
                                        {
                                            strIMAPDest1 = Constants.exporter.GetFolder(objMailBeeDest, 6);
                                            iFlw = 1;
                                        }
                                        else if (strIMAPDest1.Length >= 4 && strIMAPDest1.ToLower().IndexOf("spam") != -1)
                                        {
                                            strIMAPDest1 = Constants.exporter.GetFolder(objMailBeeDest, 5);
                                            iFlw = 1;
                                        }
                                        else if (strIMAPDest1.Length >= 4 && strIMAPDest1.ToLower().IndexOf("junk") != -1)
                                        {
                                            strIMAPDest1 = Constants.exporter.GetFolder(objMailBeeDest, 5);
                                            iFlw = 1;
                                        }
                                        else if (strIMAPDest1.Length >= 7 && strIMAPDest1.ToLower().IndexOf("deleted") != -1)
                                        {
                                            strIMAPDest1 = Constants.exporter.GetFolder(objMailBeeDest, 4);
                                            iFlw = 1;
                                        }
                                        else if (strIMAPDest1.Length >= 5 && strIMAPDest1.ToLower().IndexOf("trash") != -1)
                                        {
                                            strIMAPDest1 = Constants.exporter.GetFolder(objMailBeeDest, 4);
                                            iFlw = 1;
                                        }
                                        else if (strIMAPDest1.Length >= 4 && strIMAPDest1.ToLower().IndexOf("junk") != -1)
                                        {
                                            strIMAPDest1 = Constants.exporter.GetFolder(objMailBeeDest, 5);
                                            iFlw = 1;
                                        }
                                        else if (strIMAPDest1.Length >= 4 && strIMAPDest1.ToLower().IndexOf("bulk") != -1)
                                        {
                                            strIMAPDest1 = Constants.exporter.GetFolder(objMailBeeDest, 5);
                                            iFlw = 1;
                                        }
                                    }


                                    if (iFlw == 0)
                                    {
                                        if (iMergeFlg == 1)
                                        {
                                            strIMAPDest1 = strIMAPDest1.Replace(ConstantsDll.SLASH, Constants.exporter.MailBeeDelimeterDest);
                                        }
                                        else
                                        {
                                            strIMAPDest1 = strIMAPDest1.Replace(ConstantsDll.SLASH, imapClientDest.Delimiter);
                                        }

                                        string strIMAPDupCheck = strIMAPDest1;

                                        if (iMergeFlg == 1)
                                        {
                                            Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest1, objMailBeeDest, ind);
                                        }
                                        else
                                        {
                                            Constants.exporter.CreateIMAPFolder(ref strIMAPDest1, imapClientDest);
                                        }

                                        bool bExists = false;
                                        try
                                        {
                                            if (iMergeFlg == 1)
                                            {
                                                if (ind == 1)
                                                {
                                                    string strCheckFoldrInbox = strIMAPDest1;
                                                    if (strCheckFoldrInbox.Length >= 5)
                                                    {
                                                        strCheckFoldrInbox = strIMAPDest1.Substring(0, 5);
                                                    }

                                                    if (strCheckFoldrInbox.ToLower() == "inbox")
                                                    {
                                                        bExists = objMailBeeDest.ExamineFolder(strIMAPDest1);
                                                    }
                                                    else
                                                    {
                                                        bExists = objMailBeeDest.ExamineFolder("INBOX." + strIMAPDest1);
                                                    }
                                                }
                                                else
                                                {
                                                    bExists = objMailBeeDest.ExamineFolder(strIMAPDest1);
                                                }

                                            }
                                            else
                                            {
                                                bExists = imapClientDest.ExistFolder(strIMAPDest1);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.027");
                                        }

                                        if (bExists == false)
                                        {
                                            strIMAPDest1 = ConstantsDll.TWONINE + strIMAPDest1;

                                            if (iMergeFlg == 1)
                                            {
                                                if (Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest1, objMailBeeDest, ind) == 1)
                                                {
                                                    strIMAPDest1 = ConstantsDll.TWO + strIMAPDupCheck;
                                                    Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest1, objMailBeeDest, ind);
                                                }
                                            }
                                            else
                                            {
                                                if (Constants.exporter.CreateIMAPFolder(ref strIMAPDest1, imapClientDest) == 1)
                                                {
                                                    strIMAPDest1 = ConstantsDll.TWO + strIMAPDupCheck;
                                                    Constants.exporter.CreateIMAPFolder(ref strIMAPDest1, imapClientDest);

                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (iMergeFlg == 1)
                                    {
                                        strIMAPDest1 = strIMAPDest1.Replace(ConstantsDll.SLASH, Constants.exporter.MailBeeDelimeterDest);

                                        if (Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest1, objMailBeeDest, ind) == 1)
                                        {
                                            strIMAPDest1 = ConstantsDll.TWO + strIMAPDest1;
                                            Constants.exporter.CreateIMAPFolderMailBee(ref strIMAPDest1, objMailBeeDest, ind);
                                        }
                                    }
                                    else
                                    {
                                        if (Constants.exporter.CreateIMAPFolder(ref strIMAPDest1, imapClientDest) == 1)
                                        {
                                            strIMAPDest1 = ConstantsDll.TWO + strIMAPDest1;
                                            Constants.exporter.CreateIMAPFolder(ref strIMAPDest1, imapClientDest);
                                        }
                                    }
                                }
                            }

                            // The resolved destination is kept for the message uploads in the type
                            // 13 branch.
                            IMAPDestPath = strIMAPDest1;

                        }
                        catch (Exception ex)
                        {
                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.028");
                        }
                    }
                    if (iExportType == 9)
                    {
                        try
                        {
                            string strDestPath = "";
                            strDestPath = DFP + ConstantsDll.THREEONE + text2;

                            int iFolderPathCount = 1;
                            string strPathHolder = strDestPath;
                            // OLM output needs its own directory per folder. An existing one gets
                            // a numeric suffix: name, name-1, name-2, and so on.
                            while (Directory.Exists(strDestPath))
                            {
                                strDestPath = strPathHolder + ConstantsDll.UNDERSCORE + iFolderPathCount;
                                iFolderPathCount++;
                            }

                            Directory.CreateDirectory(strDestPath);

                            OLMDestPath = strDestPath;

                        }
                        catch (Exception ex)
                        {
                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.029");
                        }
                    }
                    if (iExportType == 24)
                    {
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

                        string strDestPath = str;

                        strDestPath = strDestPath + ConstantsDll.SLASH + text2;

                        try
                        {
                            Directory.CreateDirectory(strDestPath);
                        }
                        catch (Exception ex)
                        {
                            string str4 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + str4 + " in VC.1.037");
                        }
                    }
                    else if (iExportType == 27)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_EMAIL_IDS_EXTRACTED);
                        });

                        string strDestPath = str;

                        strDestPath = strDestPath + ConstantsDll.SLASH + text2;

                        try
                        {
                            Directory.CreateDirectory(strDestPath);
                        }
                        catch (Exception ex)
                        {
                            string str4 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + str4 + " in VC.1.037001");
                        }
                    }
                    else if (iExportType != 0 && iExportType != 4 && iExportType != 7 && iExportType != 8 && iExportType != 9 && iExportType != 13
                        && iExportType != 14 && iExportType != 15 && iExportType != 16 && iExportType != 18 && iExportType != 19)
                    {
                        string strDestPath = str;
                        strDestPath = strDestPath + ConstantsDll.SLASH + text2;

                        try
                        {
                            Directory.CreateDirectory(strDestPath);
                        }
                        catch (Exception ex)
                        {
                            string str4 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + str4 + " in VC.1.038");
                        }
                    }

                    // This counter drives the display. It is increased once per processed folder
                    // and also for each skipped one.
                    iFileCountForDispaly++;

                    iCurConvertedEMailsPerFolder = 0;

                    // The per-folder writer or path is stored at this folder's index, so later
                    // per-message code can find it by iOPTFolderCounter.
                    if (iExportType == 0)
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

                    // Fresh counters and status entries are inserted at this folder's index. The
                    // trial-limit checks earlier in the loop index these lists.
                    Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                    Constants.exporter.DeletedAttPerFolderCountList.Insert(iForIndex, 0);
                    Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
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
                        string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                        LogDll.WriteErrorLog(" " + str3 + " in VC.1.040");
                    }


                    messages = null;

                    iTotalMessages = 0;

                    num = 0;

                    int num2 = 0;
                    iFlag1 = 0;

                    if (sFolderType == "Con" || sFolderType == "Cal")
                    {
                        // The tag must be removed before the Graph calls below use the ID. The
                        // stored ID is changed in place, so this folder's entry no longer carries
                        // the tag afterwards.
                        Constants.inputListFinFID[iForIndex] = Constants.inputListFinFID[iForIndex].Remove(0, 3);


                        if (sFolderType == "Con")
                        {
                            Microsoft.Graph.Models.ContactCollectionResponse Contacts = null;
                            // A bare "0" as the folder ID (after the tag is removed) stands for
                            // the root contacts collection, which needs the root-specific Graph
                            // calls for the first and later pages.
                            if (Constants.inputListFinFID[iForIndex] == "0")
                            {
                                try
                                {
                                    // The Graph SDK calls are async. They run on the pool and are
                                    // waited on here, because this worker is synchronous.
                                    Contacts = Task.Run(() => Constants.exporter.GetContactsFromRoot()).GetAwaiter().GetResult();
                                }
                                catch (Exception ex)
                                {
                                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + str3 + " in VC.1.040090");
                                }
                            }
                            else
                            {
                                try
                                {
                                    Contacts = Task.Run(() => Constants.exporter.GetContactsFromFolders(Constants.inputListFinFID[iForIndex])).GetAwaiter().GetResult();
                                }
                                catch (Exception ex)
                                {
                                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + str3 + " in VC.1.040091");
                                }
                            }

                            if (Contacts != null)
                            {
                                // The loop runs once per Graph page. Each page re-checks the stop
                                // flag and the trial limits before and after its items, so a cap
                                // stops both the item loop and the paging.
                                while (Contacts.Value != null)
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
                                            if ((strProductType == ConstantsDll.TWOFIVE) && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                            {
                                                break;
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }

                                    foreach (Microsoft.Graph.Models.Contact item in Contacts.Value)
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
                                                if ((strProductType == ConstantsDll.TWOFIVE) && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                                {
                                                    break;
                                                }
                                            }
                                            catch
                                            {

                                            }
                                        }

                                        MapiContact mContact = new MapiContact();

                                        Constants.exporter.CreateMapiContactFromGraph(ref mContact, item);

                                        if (iExportType == 0)
                                        {
                                            try
                                            {
                                                // The contact is added to the PST folder created for
                                                // this index. Adding to a contact-class folder keeps
                                                // it as a contact.
                                                Constants.exporter.inputListFinPSTFolderInfo[iForIndex].AddMapiMessageItem(mContact);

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
                                                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + str3 + " in VC.1.040001");
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.1.040002");

                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                                iTotFailedEmailsCount++;
                                                continue;
                                            }
                                        }
                                        else if (iExportType == 7)
                                        {
                                            try
                                            {

                                                // The header text is written only when the CSV file
                                                // does not yet exist. Each item is then appended as
                                                // a newline followed by its row.
                                                if (!File.Exists(strCsvFileName))
                                                {
                                                    string sCsvHeader = Constants.exporter.strContentsConDll;
                                                    System.IO.File.WriteAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], sCsvHeader, System.Text.Encoding.UTF8);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.3.103");
                                            }

                                            string sCSVTextLine = string.Empty;
                                            try
                                            {
                                                if (mContact != null)
                                                {
                                                    sCSVTextLine = Constants.exporter.GetCSVString(mContact);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.3.104");
                                            }


                                            try
                                            {
                                                // The separator is written before each row, not
                                                // after it, so the file never ends with a trailing
                                                // separator.
                                                System.IO.File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], ConstantsDll.CRLF);
                                                System.IO.File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], sCSVTextLine);

                                            }
                                            catch (Exception ex)
                                            {
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.3.105");

                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                                    iTotFailedEmailsCount++;

                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception ex33)
                                                {
                                                    string str33 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                    LogDll.WriteErrorLog(" " + str33 + " in VC.3.106");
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
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.3.107");
                                            }

                                            // In CSV mode the converted count is increased even
                                            // when the append above failed, so one item can be
                                            // counted as both failed and converted.
                                            continue;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // The running converted total is the fallback file
                                                // name when the contact has no display name, or when
                                                // reading the name throws.
                                                string strItemName = iTotConvertedEmailsCount.ToString();


                                                try
                                                {
                                                    if (mContact.NameInfo.DisplayName != null && mContact.NameInfo.DisplayName.Length > 0)
                                                    {
                                                        strItemName = mContact.NameInfo.DisplayName.Trim();

                                                    }

                                                    // A slash in a name would be taken as a directory
                                                    // separator in the path below, so it is replaced
                                                    // with an underscore.
                                                    strItemName = strItemName.Replace("/", "_");
                                                }
                                                catch (Exception ex)
                                                {
                                                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + str3 + " in VC.3.1070901");
                                                    strItemName = iTotConvertedEmailsCount.ToString();
                                                }



                                                // Non-PST, non-CSV contacts are saved one file per
                                                // contact, inside the folder made for this index.
                                                string strFileNameFinal = DFP + "/" + curFolderList[iForIndex] + "/" + strItemName + ".vcf";
                                                int iFileCountDuplicateFind = 1;

                                                // Name clashes get a numeric suffix: "Name.vcf",
                                                // then "Name_1.vcf", "Name_2.vcf", and so on, until
                                                // an unused path is found.
                                                while (File.Exists(strFileNameFinal))
                                                {
                                                    strFileNameFinal = DFP + "/" + curFolderList[iForIndex] + "/" + strItemName + "_" + iFileCountDuplicateFind.ToString() + ".vcf";
                                                    iFileCountDuplicateFind++;

                                                }


                                                try
                                                {
                                                    mContact.Save(strFileNameFinal);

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
                                                        string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + str3 + " in VC.3.10709");
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + str3 + " in VC.3.107091");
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
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.3.10709102");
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
                                            if ((strProductType == ConstantsDll.TWOFIVE) && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                            {
                                                break;
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }

                                    // Graph paging works by following OdataNextLink from the
                                    // current page. A null next page ends the loop; otherwise the
                                    // loop re-checks Value and processes the new page.
                                    if (!string.IsNullOrEmpty(Contacts.OdataNextLink))
                                    {
                                        try
                                        {
                                            if (Constants.inputListFinFID[iForIndex] == "0")
                                            {
                                                Contacts = Task.Run(() => Constants.exporter.GetContactsFromRootNextPage(Contacts)).GetAwaiter().GetResult();
                                                if (Contacts != null)
                                                {
                                                    continue;
                                                }
                                                break;
                                            }
                                            else
                                            {
                                                Contacts = Task.Run(() => Constants.exporter.GetContactsFromFoldersNextPage(Contacts, Constants.inputListFinFID[iForIndex])).GetAwaiter().GetResult();
                                                if (Contacts != null)
                                                {
                                                    continue;
                                                }
                                                break;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.0400911");
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else if (sFolderType == "Cal")
                        {
                            Microsoft.Graph.Models.EventCollectionResponse Cals = null;

                            try
                            {
                                Cals = Task.Run(() => Constants.exporter.GetCalendarsFromFolders(Constants.inputListFinFID[iForIndex])).GetAwaiter().GetResult();
                            }
                            catch (Exception ex)
                            {
                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                LogDll.WriteErrorLog(" " + str3 + " in VC.1.040091098");
                            }


                            if (Cals != null)
                            {
                                while (Cals.Value != null)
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
                                            if ((strProductType == ConstantsDll.TWOFIVE) && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                            {
                                                break;
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }

                                    foreach (Microsoft.Graph.Models.Event item in Cals.Value)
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
                                                if ((strProductType == ConstantsDll.TWOFIVE) && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                                {
                                                    break;
                                                }
                                            }
                                            catch
                                            {

                                            }
                                        }

                                        Aspose.Email.Mapi.MapiCalendar mCal = new Aspose.Email.Mapi.MapiCalendar();
                                        Constants.exporter.CreateMapiCalendarFromGraph(ref mCal, item);

                                        if (iExportType == 0)
                                        {
                                            try
                                            {
                                                Constants.exporter.inputListFinPSTFolderInfo[iForIndex].AddMapiMessageItem(mCal);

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
                                                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + str3 + " in VC.1.040001");
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.1.040002");

                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                                iTotFailedEmailsCount++;
                                                continue;
                                            }
                                        }
                                        else if (iExportType == 7)
                                        {
                                            try
                                            {

                                                if (!File.Exists(strCsvFileName))
                                                {
                                                    string sCsvHeader = Constants.exporter.strContentsCalDll;
                                                    System.IO.File.WriteAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], sCsvHeader, System.Text.Encoding.UTF8);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.3.103");
                                            }

                                            string sCSVTextLine = string.Empty;
                                            try
                                            {
                                                if (mCal != null)
                                                {
                                                    sCSVTextLine = Constants.exporter.GetCalendarCSVString(mCal);
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.3.104");
                                            }


                                            try
                                            {
                                                System.IO.File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], ConstantsDll.CRLF);
                                                System.IO.File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], sCSVTextLine);

                                            }
                                            catch (Exception ex)
                                            {
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.3.105");

                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                                    iTotFailedEmailsCount++;

                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception ex33)
                                                {
                                                    string str33 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                    LogDll.WriteErrorLog(" " + str33 + " in VC.3.106");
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
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.3.107");
                                            }

                                            continue;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                string strItemName = iTotConvertedEmailsCount.ToString();


                                                try
                                                {
                                                    if (mCal.Subject != null && mCal.Subject.Length > 0)
                                                    {
                                                        strItemName = mCal.Subject.Trim();

                                                    }

                                                    strItemName = strItemName.Replace("/", "_");
                                                }
                                                catch (Exception ex)
                                                {
                                                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + str3 + " in VC.3.10708101");
                                                    strItemName = iTotConvertedEmailsCount.ToString();
                                                }



                                                string strFileNameFinal = DFP + "/" + curFolderList[iForIndex] + "/" + strItemName + ".ics";
                                                int iFileCountDuplicateFind = 1;

                                                // Calendar files use the same clash rule as
                                                // contacts, with ".ics": "Subject.ics", then
                                                // "Subject_1.ics".
                                                while (File.Exists(strFileNameFinal))
                                                {
                                                    strFileNameFinal = DFP + "/" + curFolderList[iForIndex] + "/" + strItemName + "_" + iFileCountDuplicateFind.ToString() + ".ics";
                                                    iFileCountDuplicateFind++;

                                                }


                                                try
                                                {
                                                    mCal.Save(strFileNameFinal);

                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                                    iTotConvertedEmailsCount++;

                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception ex)
                                                {
                                                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + str3 + " in VC.3.107081");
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
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.3.10708102");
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
                                            if ((strProductType == ConstantsDll.TWOFIVE) && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                            {
                                                break;
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }


                                    // Calendars page the same way as contacts. A failed or empty
                                    // next-page fetch ends this folder's calendar export.
                                    if (!string.IsNullOrEmpty(Cals.OdataNextLink))
                                    {
                                        try
                                        {
                                            Cals = Task.Run(() => Constants.exporter.GetCalendarsFromFoldersNextPage(Cals, Constants.inputListFinFID[iForIndex])).GetAwaiter().GetResult();
                                            if (Cals != null)
                                            {
                                                continue;
                                            }
                                            break;
                                        }
                                        catch (Exception ex)
                                        {
                                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.0400911");
                                            break;
                                        }
                                    }
                                    else
                                    {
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
                            messages = Task.Run(() => Constants.exporter.GetMailFromFolders(Constants.inputListFinFID[iForIndex])).GetAwaiter().GetResult();
                        }
                        catch (Exception ex)
                        {
                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.040100");
                        }



                        // iTotMess holds the 1-based number of the current message in this
                        // folder, taken from iMsgNumber for each message.
                        int iTotMess = iMsgNumber;

                        if (messages != null)
                        {
                            while (messages.Value != null)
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
                                        if ((strProductType == ConstantsDll.TWOFIVE) && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                        {
                                            break;
                                        }
                                    }
                                    catch
                                    {

                                    }
                                }

                                List<string> listMessageId = new List<string>();
                                List<int> listMessageAttCount = new List<int>();

                                for (int messagecount = 0; messagecount < messages.Value.Count; messagecount++)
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
                                            if ((strProductType == ConstantsDll.TWOFIVE) && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                            {
                                                break;
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }



                                    Microsoft.Graph.Models.Message mess = messages.Value[messagecount];
                                    iTotMess = iMsgNumber++;

                                    System.IO.Stream repChain = null;

                                    try
                                    {
                                        // The raw MIME content is fetched per message. A fetch
                                        // that throws, or a null result below, counts the
                                        // message as failed.
                                        repChain = Task.Run<System.IO.Stream>(() => Constants.exporter.GetMessageContent(mess.Id)).GetAwaiter().GetResult();
                                    }
                                    catch (Exception ex)
                                    {
                                        string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                        LogDll.WriteErrorLog(" " + str3 + " in VC.1.040101");
                                        iTotFailedEmailsCount++;
                                        Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                        FailedList.Add(iTotMess);
                                        continue;
                                    }

                                    // A null body is logged with its subject and date, so failed
                                    // messages can be identified in the log.
                                    if (repChain == null)
                                    {
                                        try
                                        {

                                            LogDll.WriteErrorLog("Mess.sub:" + mess.Subject);
                                            FailedSub.Add(mess.Subject);
                                        }
                                        catch
                                        {

                                        }

                                        try
                                        {
                                            LogDll.WriteErrorLog("Mess.date:" + mess.SentDateTime.ToString());
                                            FailedDate.Add(mess.SentDateTime.ToString());
                                        }
                                        catch
                                        {

                                        }

                                        iTotFailedEmailsCount++;

                                        try
                                        {
                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                            FailedList.Add(iTotMess);

                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });

                                            continue;
                                        }
                                        catch (Exception ex)
                                        {
                                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.045");
                                            continue;
                                        }
                                    }


                                    // The MIME text is re-encoded as UTF-8 and loaded three ways:
                                    // an Aspose MailMessage for most outputs, a MapiMessage for
                                    // PST and naming, and a MailBee message for IMAP upload.
                                    String sMimeBody;
                                    using (StreamReader mimeReader = new StreamReader(repChain, System.Text.Encoding.Latin1, false))
                                    {
                                        sMimeBody = mimeReader.ReadToEnd();
                                    }



                                    if (sMimeBody != null)
                                    {
                                        byte[] messageBytes = System.Text.Encoding.Latin1.GetBytes(sMimeBody);
                                        System.IO.Stream stream = new MemoryStream(messageBytes);

                                        Aspose.Email.MailMessage asposeMessage = new Aspose.Email.MailMessage();
                                        try
                                        {
                                            asposeMessage = Aspose.Email.MailMessage.Load(stream);
                                        }
                                        catch (Exception ex)
                                        {
                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.045045087");

                                            iTotFailedEmailsCount++;

                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                                FailedList.Add(iTotMess);

                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception ex33)
                                            {
                                                string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                LogDll.WriteErrorLog(" " + str333 + " in VC.1.045087");
                                            }

                                            continue;
                                        }

                                        Aspose.Email.Mapi.MapiMessage mapiMessage = new Aspose.Email.Mapi.MapiMessage();

                                        try
                                        {
                                            // This second load reads from the same stream the
                                            // first load has already consumed. If it fails, the
                                            // MAPI message is rebuilt from the already parsed
                                            // MailMessage, and the item fails only if that also
                                            // throws.
                                            mapiMessage = Aspose.Email.Mapi.MapiMessage.Load(stream);
                                        }
                                        catch (Exception ex)
                                        {
                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.0450087");

                                            try
                                            {
                                                Aspose.Email.Mapi.MapiConversionOptions cOptions = new Aspose.Email.Mapi.MapiConversionOptions();

                                                mapiMessage = Aspose.Email.Mapi.MapiMessage.FromMailMessage(asposeMessage, cOptions);
                                            }
                                            catch (Exception ex33)
                                            {
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.1.0290087");

                                                iTotFailedEmailsCount++;
                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                                FailedList.Add(iTotMess);

                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });

                                                continue;
                                            }
                                        }


                                        MailBee.Mime.MailMessage mbMailObj = new MailBee.Mime.MailMessage();
                                        try
                                        {
                                            // A MailBee parse failure is only logged. The IMAP
                                            // upload paths then send whatever the empty or partial
                                            // message holds.
                                            mbMailObj.LoadMessage(messageBytes);
                                        }
                                        catch (Exception ex)
                                        {
                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.042009");
                                        }

                                        bool bFlagSeen = false;
                                        // Only the read flag is carried over. An unread source
                                        // message is uploaded with an empty flag string, so it
                                        // arrives unread.
                                        if (mess.IsRead == true)
                                        {
                                            bFlagSeen = true;
                                        }

                                        String local_subj = string.Empty;
                                        string iToTI = string.Empty;



                                        // The loops' break statements here leave the per-message
                                        // for loop, stopping the rest of the page.
                                        try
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
                                                    if ((strProductType == ConstantsDll.TWOFIVE) && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                                    {
                                                        break;
                                                    }
                                                }
                                                catch
                                                {

                                                }
                                            }

                                            int iOPTFolderCounter = iForIndex;
                                            // The folder and item counters are copied before
                                            // per-type processing. OLM file names use the item
                                            // counter, and the counter lists use the folder
                                            // counter.
                                            int iOPTItemsCounter = num2;

                                            try
                                            {
                                                if (mapiMessage == null)
                                                {
                                                    iTotFailedEmailsCount++;

                                                    try
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                                                        FailedList.Add(iTotMess);

                                                        BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + str3 + " in VC.1.045");
                                                    }

                                                    continue;
                                                }


                                            }
                                            catch (Exception ex)
                                            {
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.1.047");

                                                LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + iTotMess.ToString() + ConstantsDll.LOG_FAILED_IN_FOLDER + text);
                                                iTotFailedEmailsCount++;
                                                continue;
                                            }

                                            // This stream is not used in the lines shown here.
                                            System.IO.MemoryStream memMsgBody = new System.IO.MemoryStream();



                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });

                                            try
                                            {
                                                // A label for the error log, made from the subject,
                                                // sender and date, in case processing throws below.
                                                local_subj = iTotMess.ToString();
                                                iToTI = asposeMessage.Subject + ConstantsDll.UNDERSCORE +
                                                    asposeMessage.From + ConstantsDll.UNDERSCORE +
                                                    asposeMessage.Date;

                                            }
                                            catch (Exception ex)
                                            {
                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                LogDll.WriteErrorLog(" " + str3 + " in VC.1.051");
                                            }

                                            bool bIsOK = true;

                                            // When the filter option is on, a message that fails
                                            // the date, sender, subject or size filters is not
                                            // exported. A filter that throws leaves the message
                                            // included.
                                            if (T3C1)
                                            {
                                                try
                                                {
                                                    bIsOK = Constants.exporter.CheckMessageSave(asposeMessage, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType);
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }

                                            if (bIsOK)
                                            {
                                                try
                                                {
                                                    try
                                                    {
                                                        asposeMessage.BodyEncoding = System.Text.Encoding.UTF8;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + str5 + " in VC.1.055");
                                                    }

                                                    // With both body options set, the body, attachments
                                                    // and linked resources are stripped before saving,
                                                    // so only the headers are kept.
                                                    if (T3C2 && T3C22)
                                                    {
                                                        try
                                                        {
                                                            asposeMessage.Body = string.Empty;
                                                            asposeMessage.HtmlBody = string.Empty;
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.056");
                                                        }


                                                        try
                                                        {
                                                            if (asposeMessage.Attachments != null)
                                                            {
                                                                if (asposeMessage.Attachments.Count > 0)
                                                                {
                                                                    asposeMessage.Attachments.Clear();
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.057");
                                                        }

                                                        try
                                                        {
                                                            if (asposeMessage.LinkedResources != null)
                                                            {
                                                                if (asposeMessage.LinkedResources.Count > 0)
                                                                {
                                                                    asposeMessage.LinkedResources.Clear();
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.058");
                                                        }

                                                    }

                                                    if (iExportType == 0)
                                                    {
                                                        try
                                                        {
                                                            // The message is written to the PST folder stored
                                                            // for this folder's index.
                                                            Constants.exporter.inputListFinPSTFolderInfo[iOPTFolderCounter].AddMessage(mapiMessage);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.065");

                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                iTotFailedEmailsCount++;

                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception ex33)
                                                            {
                                                                string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                LogDll.WriteErrorLog(" " + str333 + " in VC.1.066");
                                                            }

                                                            // When converted plus failed reaches the folder's
                                                            // expected total, the folder is marked finished
                                                            // early. Its log is written on a separate worker,
                                                            // and the overall bar jumps to the end of this
                                                            // folder's slot.
                                                            if ((Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter] + Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]) >= Constants.exporter.TotEMailsPerFolderCountList[iOPTFolderCounter])
                                                            {
                                                                LogDll.WriteErrorLog("1=Constants.exporter.ConvertedEMailsPerFolderCountList[index] :"
                                                                    + Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]
                                                                    + "Constants.exporter.FailedEMailsPerFolderCountList[index]"
                                                                    + Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]
                                                                    + "TotEMailsPerFolderCountList[index]"
                                                                    + Constants.exporter.TotEMailsPerFolderCountList[iOPTFolderCounter]);
                                                                Constants.exporter.ExportedStatusList[iOPTFolderCounter] = ConstantsDll.STATUS_COMPLETED;
                                                                ThreadParam p5 = new ThreadParam("", iOPTFolderCounter, 0);
                                                                BackgroundWorker backWorker = new BackgroundWorker();
                                                                backWorker.DoWork += new DoWorkEventHandler(UpdateLog);
                                                                backWorker.RunWorkerAsync(p5);
                                                                Progress = ProgressValue * (iOPTFolderCounter + 1);

                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateProgressBar();
                                                                });
                                                            }
                                                            else
                                                            {
                                                                try
                                                                {
                                                                    // Progress inside a folder is the folder's base slot
                                                                    // plus a share per message. With ProgressValue 10,
                                                                    // folder index 2, message 5 of 50, this gives 2*10 +
                                                                    // 5*(10/50) = 21. If ProgressValue and the total are
                                                                    // integers, the division truncates first, so a
                                                                    // folder with more messages than ProgressValue adds
                                                                    // nothing until the folder completes.
                                                                    IntermediateProgress = iOPTFolderCounter * ProgressValue + iTotMess * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iOPTFolderCounter]);
                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateIntermediateProgressBar();
                                                                    });
                                                                }
                                                                catch
                                                                {
                                                                    String.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + str5 + " in VC.1.068");
                                                                }

                                                                // In the restricted product type, a folder that has
                                                                // handled 25 items is closed out the same way as a
                                                                // complete folder. This matches the limit of 25
                                                                // checked in the loops.
                                                                if ((strProductType == ConstantsDll.TWOFIVE) && (Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter] + Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]) >= 25)
                                                                {
                                                                    Constants.exporter.ExportedStatusList[iOPTFolderCounter] = ConstantsDll.STATUS_COMPLETED;
                                                                    ThreadParam p5 = new ThreadParam("", iOPTFolderCounter, 0);
                                                                    BackgroundWorker backWorker = new BackgroundWorker();
                                                                    backWorker.DoWork += new DoWorkEventHandler(UpdateLog);
                                                                    backWorker.RunWorkerAsync(p5);
                                                                    Progress = ProgressValue * (iOPTFolderCounter + 1);

                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateProgressBar();
                                                                    });
                                                                }
                                                            }
                                                        }

                                                        try
                                                        {
                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                            iTotConvertedEmailsCount++;

                                                            BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.070");
                                                        }
                                                    }
                                                    else if (iExportType == 1 || iExportType == 2 || iExportType == 20 || iExportType == 21)
                                                    {
                                                        string strItemName = string.Empty;
                                                        string strFileNameFinal = string.Empty;

                                                        try
                                                        {
                                                            // Types 1, 2, 20 and 21 name each file from the
                                                            // message using the user's naming option. The
                                                            // converted count is passed for numbering.
                                                            strItemName = Constants.exporter.GetSavingName(mapiMessage, asposeMessage, Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter], SelectedNamingCon);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.071");
                                                            strItemName = iCurConvertedEMailsPerFolder.ToString();
                                                        }

                                                        string strExt = "";

                                                        // The helper builds the final path and extension
                                                        // from the export type; the write below uses them.
                                                        Constants.exporter.ResolveEmlFilePath(ref strFileNameFinal, DFP, curFolderList[iOPTFolderCounter], strItemName, iOPTFolderCounter, ref strExt, iExportType);
                                                        try
                                                        {
                                                            Constants.exporter.SaveMessageAsEmlOrEmlx(iExportType, ref asposeMessage, strFileNameFinal, strExt);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.072");

                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                iTotFailedEmailsCount++;

                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception ex33)
                                                            {
                                                                string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                LogDll.WriteErrorLog(" " + str333 + " in VC.1.073");
                                                            }

                                                            continue;
                                                        }


                                                        try
                                                        {
                                                            // The cloud-upload types 20 and 21 do not count
                                                            // messages as converted here. Instead they batch
                                                            // files, and an upload starts after every 10 saved
                                                            // files unless an upload thread is already running.
                                                            if (iExportType == 1 || iExportType == 2)
                                                            {
                                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                iTotConvertedEmailsCount++;
                                                            }
                                                            else
                                                            {
                                                                iUploadCount++;
                                                            }


                                                            if (iUploadCount >= 10 && bIsThreadRunning == false)
                                                            {
                                                                if (iExportType == 20)
                                                                {
                                                                    ConstantsDll.lUploadFiles.Clear();
                                                                    ConstantsDll.iLastUpload = 0;

                                                                    // The whole destination tree is listed again on
                                                                    // every batch, and iLastUpload is reset, so the
                                                                    // upload thread sees every file saved so far.
                                                                    foreach (String file in System.IO.Directory.EnumerateFiles(DFP, ConstantsDll.FOURSEVEN, SearchOption.AllDirectories))
                                                                    {
                                                                        ConstantsDll.lUploadFiles.Add(file);
                                                                    }
                                                                    // bIsThreadRunning must be set before the thread
                                                                    // starts. Otherwise the next message could start a
                                                                    // second upload of the same files.
                                                                    bIsThreadRunning = true;
                                                                    new Thread(new ThreadStart(ThreadDPUpload)).Start();
                                                                    iUploadCount = 0;
                                                                }

                                                                if (iExportType == 21)
                                                                {
                                                                    ConstantsDll.lUploadFiles.Clear();
                                                                    ConstantsDll.iLastUpload = 0;

                                                                    foreach (String file in System.IO.Directory.EnumerateFiles(DFP, ConstantsDll.FOURSEVEN, SearchOption.AllDirectories))
                                                                    {
                                                                        ConstantsDll.lUploadFiles.Add(file);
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
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.074");
                                                        }
                                                    }
                                                    else if (iExportType == 3)
                                                    {
                                                        string strItemName = string.Empty;
                                                        string strFileNameFinal = string.Empty;

                                                        try
                                                        {
                                                            strItemName = Constants.exporter.GetSavingName(mapiMessage, asposeMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.075");
                                                            strItemName = iCurConvertedEMailsPerFolder.ToString();
                                                        }

                                                        // The helper builds the type 3 output path.
                                                        Constants.exporter.ResolveMsgFilePath(ref strFileNameFinal, DFP, curFolderList[iOPTFolderCounter], strItemName, iCurConvertedEMailsPerFolder);

                                                        try
                                                        {
                                                            Constants.exporter.SaveMessageAsMsg(ref asposeMessage, strFileNameFinal);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.076");

                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                iTotFailedEmailsCount++;

                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception ex33)
                                                            {
                                                                string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                LogDll.WriteErrorLog(" " + str333 + " in VC.1.077");
                                                            }
                                                            continue;
                                                        }


                                                        try
                                                        {
                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                            iTotConvertedEmailsCount++;

                                                            BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.078");
                                                        }
                                                    }
                                                    else if (iExportType == 4)
                                                    {
                                                        try
                                                        {
                                                            // Each message is appended to the mbox writer opened
                                                            // for this folder.
                                                            Constants.exporter.inputListFinMBOXFileInfo[iOPTFolderCounter].WriteMessage(asposeMessage);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.080");

                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                iTotFailedEmailsCount++;


                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception ex33)
                                                            {
                                                                string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                LogDll.WriteErrorLog(" " + str333 + " in VC.1.081");
                                                            }
                                                            continue;
                                                        }

                                                        try
                                                        {
                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                            iTotConvertedEmailsCount++;

                                                            BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.082");
                                                        }
                                                    }
                                                    else if (iExportType == 5 || iExportType == 6)
                                                    {
                                                        if (iExportType == 6)
                                                        {
                                                            string itemName = string.Empty;
                                                            string strFileNameFinal = string.Empty;
                                                            try
                                                            {
                                                                itemName = Constants.exporter.GetSavingName(mapiMessage, asposeMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.083");
                                                                itemName = iCurConvertedEMailsPerFolder.ToString();
                                                            }

                                                            // Type 6 builds its path through one helper and
                                                            // writes through another.
                                                            Constants.exporter.ResolveUniquePdfFileName(ref strFileNameFinal, DFP, itemName, curFolderList[iOPTFolderCounter], iCurConvertedEMailsPerFolder);

                                                            try
                                                            {
                                                                Constants.exporter.SaveMessageAsMhtml(asposeMessage, strFileNameFinal);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.084");

                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                    iTotFailedEmailsCount++;

                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex33)
                                                                {
                                                                    string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                    LogDll.WriteErrorLog(" " + str333 + " in VC.1.085");
                                                                }
                                                                continue;
                                                            }

                                                            try
                                                            {
                                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                iTotConvertedEmailsCount++;

                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.086");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                string text6 = string.Empty;
                                                                string text7 = string.Empty;
                                                                try
                                                                {
                                                                    text6 = Constants.exporter.GetSavingName(mapiMessage, asposeMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + str5 + " in VC.1.087");
                                                                    text6 = iCurConvertedEMailsPerFolder.ToString();
                                                                }

                                                                string text8 = DFP;

                                                                // ResolveAttachmentPath sets text8 and text7 through ref. text7 is the
                                                                // file written by SaveMessageAsHtml, which the next helper then
                                                                // reads.
                                                                Constants.exporter.ResolveAttachmentPath(ref text8, ref text7, DFP, text6, curFolderList[iOPTFolderCounter], iCurConvertedEMailsPerFolder);
                                                                string text9 = text7;
                                                                try
                                                                {
                                                                    Constants.exporter.SaveMessageAsHtml(asposeMessage, text7);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + str5 + " in VC.1.088");
                                                                    try
                                                                    {
                                                                        Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                        iTotFailedEmailsCount++;

                                                                        BeginInvokeOnMainThread(() =>
                                                                        {
                                                                            UpdateExportStatus();
                                                                        });
                                                                    }
                                                                    catch (Exception ex33)
                                                                    {
                                                                        string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                        LogDll.WriteErrorLog(" " + str333 + " in VC.1.089");
                                                                    }
                                                                    continue;
                                                                }

                                                                try
                                                                {
                                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                    iTotConvertedEmailsCount++;

                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + str5 + " in VC.1.090");
                                                                }

                                                                // The bytes are read and discarded, so this fails
                                                                // here if SaveMessageAsHtml did not create the file.
                                                                System.IO.File.ReadAllBytes(text9);
                                                                Constants.exporter.WrapMessageFileAsHtmlPage(text9, mapiMessage, asposeMessage, text8);
                                                            }
                                                            catch (Exception ex33)
                                                            {
                                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                LogDll.WriteErrorLog(" " + str3 + " in VC.1.091");
                                                            }
                                                        }
                                                    }
                                                    else if (iExportType == 7)
                                                    {
                                                        try
                                                        {
                                                            if (!File.Exists(strCsvFileName))
                                                            {
                                                                String sCsvHeader = Constants.exporter.strContentsDll;
                                                                // The mail CSV header is written once, when the file
                                                                // is new.
                                                                System.IO.File.WriteAllText(Constants.exporter.inputListFinCSVFolderInfo[iOPTFolderCounter], sCsvHeader, System.Text.Encoding.UTF8);
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.092");
                                                        }

                                                        string strCSVLine = string.Empty;
                                                        try
                                                        {
                                                            strCSVLine = Constants.exporter.GetCSVStringFromEmail(mapiMessage, asposeMessage, Constants.exporter.inputListFinCSVAttFolderInfo[iOPTFolderCounter]);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.093");
                                                        }


                                                        try
                                                        {
                                                            System.IO.File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iOPTFolderCounter], ConstantsDll.CRLF);
                                                            System.IO.File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iOPTFolderCounter], strCSVLine);

                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.094");

                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                iTotFailedEmailsCount++;

                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception ex33)
                                                            {
                                                                string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                LogDll.WriteErrorLog(" " + str333 + " in VC.1.095");
                                                            }
                                                            continue;
                                                        }


                                                        try
                                                        {
                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                            iTotConvertedEmailsCount++;

                                                            BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });

                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.097");
                                                        }
                                                    }
                                                    else if (iExportType == 12)
                                                    {
                                                        string strFileNameFinal = string.Empty;
                                                        string text16 = string.Empty;
                                                        string strItemName = string.Empty;
                                                        string text12 = string.Empty;
                                                        string strFileNamePDFFinal = "";

                                                        try
                                                        {
                                                            try
                                                            {
                                                                strItemName = Constants.exporter.GetSavingName(mapiMessage, asposeMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.098");
                                                                strItemName = iCurConvertedEMailsPerFolder.ToString();
                                                            }

                                                            // PrepareHtmlAndPdfFileNames fills in the attachment directory, the
                                                            // intermediate HTML path and the final PDF path for
                                                            // this message.
                                                            Constants.exporter.PrepareHtmlAndPdfFileNames(ref strFileNameFinal, ref text12, strItemName, DFP, curFolderList[iOPTFolderCounter], ref strFileNamePDFFinal, iOPTFolderCounter);

                                                            string text15 = text12;

                                                            try
                                                            {
                                                                asposeMessage.BodyEncoding = System.Text.Encoding.UTF8;
                                                                asposeMessage.Save(text15, Aspose.Email.SaveOptions.DefaultHtml);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.099");
                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                    iTotFailedEmailsCount++;

                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex33)
                                                                {
                                                                    string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                    LogDll.WriteErrorLog(" " + str333 + " in VC.1.100");
                                                                }
                                                            }

                                                            try
                                                            {
                                                                mapiMessage.DeliveryTime.ToString();
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                asposeMessage.Date.ToString();
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.101");
                                                            }
                                                            string text17 = string.Empty;
                                                            string text18 = string.Empty;
                                                            // SaveAttachmentsAndBody produces the HTML used by the Aspose.Words
                                                            // fallback, and reports attachment data through
                                                            // text17.
                                                            Constants.exporter.SaveAttachmentsAndBody(strFileNameFinal, mapiMessage, ref text17, asposeMessage, text15, ref text18);

                                                            System.IO.MemoryStream memoryStream2 = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(text18));
                                                            try
                                                            {
                                                                System.IO.StreamWriter streamWriter2 = new System.IO.StreamWriter(memoryStream2);
                                                                streamWriter2.Write(text18);
                                                                streamWriter2.Flush();

                                                                ConverterProperties convertProp = new ConverterProperties();
                                                                // The HTML saved just above is converted to PDF with
                                                                // iText first. CreateNew makes the conversion fail
                                                                // if a PDF already exists at that path.
                                                                using (System.IO.FileStream htmlIn = new System.IO.FileStream(text15, FileMode.Open, FileAccess.Read))
                                                                using (System.IO.FileStream pdfOut = new System.IO.FileStream(strFileNamePDFFinal, FileMode.CreateNew, FileAccess.Write))
                                                                {
                                                                    HtmlConverter.ConvertToPdf(htmlIn, pdfOut, convertProp);
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {

                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.102");

                                                                try
                                                                {
                                                                    // On iText failure, a partial PDF is deleted. The
                                                                    // HTML string is then rendered again through
                                                                    // Aspose.Words into the same path.
                                                                    if (File.Exists(strFileNamePDFFinal))
                                                                    {
                                                                        File.Delete(strFileNamePDFFinal);
                                                                    }


                                                                    Aspose.Words.Loading.HtmlLoadOptions loadOptions = new Aspose.Words.Loading.HtmlLoadOptions();

                                                                    loadOptions.ResourceLoadingCallback = new HTMLCallBack();


                                                                    memoryStream2.Position = 0;
                                                                    Aspose.Words.Document doc = new Aspose.Words.Document(memoryStream2, loadOptions);
                                                                    doc.ResourceLoadingCallback = new HTMLCallBack();

                                                                    doc.Save(strFileNamePDFFinal, Aspose.Words.SaveFormat.Pdf);


                                                                }
                                                                catch (Exception ex33)
                                                                {
                                                                    string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                    LogDll.WriteErrorLog(" " + str333 + " in VC.1.103");
                                                                }
                                                            }
                                                            // A sibling path is built by replacing the last 4
                                                            // characters (".pdf") with another suffix. The
                                                            // attachments are embedded into that copy, and the
                                                            // copy then replaces the original.
                                                            string text19 = strFileNamePDFFinal.Remove(strFileNamePDFFinal.Length - 4);
                                                            text19 += ConstantsDll.FIVETWO;

                                                            if (bPDFFlag == false)
                                                            {
                                                                try
                                                                {
                                                                    // Attachments are embedded only when the helper
                                                                    // reported any (text17 is not empty). Every file in
                                                                    // the item's attachment folder becomes an embedded
                                                                    // file in the PDF.
                                                                    if (text17.Length > 0)
                                                                    {
                                                                        PdfReader pdfReader = new PdfReader(strFileNamePDFFinal);

                                                                        PdfWriter pdfWriter = new PdfWriter(text19, new WriterProperties().SetPdfVersion(PdfVersion.PDF_2_0));
                                                                        PdfDocument pdfDocument = new PdfDocument(pdfReader, pdfWriter);
                                                                        iText.Layout.Document document = new iText.Layout.Document(pdfDocument);
                                                                        foreach (string text21 in System.IO.Directory.EnumerateFiles(strFileNameFinal, "*.*", SearchOption.TopDirectoryOnly))
                                                                        {
                                                                            System.IO.FileInfo fileInfo2 = new System.IO.FileInfo(text21);

                                                                            byte[] data = System.IO.File.ReadAllBytes(text21);

                                                                            PdfFileSpec fileSpec = PdfFileSpec.CreateEmbeddedFileSpec(pdfDocument, data, null, fileInfo2.Name, null, null, null);

                                                                            pdfDocument.AddFileAttachment(fileInfo2.Name, fileSpec);
                                                                        }

                                                                        // The document must be closed before the file swap,
                                                                        // so the new PDF is fully written and the original
                                                                        // is no longer open.
                                                                        pdfDocument.Close();
                                                                        System.IO.File.Delete(strFileNamePDFFinal);
                                                                        System.IO.File.Move(text19, strFileNamePDFFinal);
                                                                        System.IO.File.Delete(text19);

                                                                    }

                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + str5 + " in VC.1.104");
                                                                }
                                                            }
                                                            else
                                                            {
                                                                try
                                                                {
                                                                    Constants.exporter.MergeAttachmentsIntoPdf(strFileNamePDFFinal, strFileNameFinal);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + str5 + " in VC.1.105");
                                                                }
                                                            }


                                                            // The restricted product type stamps a watermark on
                                                            // each produced PDF.
                                                            if (strProductType == ConstantsDll.TWOFIVE)
                                                            {
                                                                try
                                                                {
                                                                    Constants.exporter.WaterMarkPdf(strFileNamePDFFinal);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + str5 + " in VC.1.106");
                                                                }

                                                            }

                                                            try
                                                            {
                                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                iTotConvertedEmailsCount++;

                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.107");
                                                            }

                                                            // The intermediate HTML file and the extracted
                                                            // attachment files are removed after conversion, so
                                                            // only the PDF is left.
                                                            if (File.Exists(text15))
                                                            {
                                                                File.Delete(text15);
                                                            }
                                                            text16 = text15;
                                                            string[] files2 = System.IO.Directory.EnumerateFiles(strFileNameFinal, "*.*", SearchOption.TopDirectoryOnly).ToArray();
                                                            foreach (String fName in files2)
                                                            {
                                                                System.IO.File.Delete(fName);
                                                            }

                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.108");

                                                            if (File.Exists(text16))
                                                            {
                                                                File.Delete(text16);
                                                            }
                                                        }
                                                    }
                                                    else if (iExportType == 8)
                                                    {
                                                        try
                                                        {
                                                            try
                                                            {
                                                                // Each message is appended to the Thunderbird mbox
                                                                // writer stored for this folder's index.
                                                                Constants.exporter.inputListFinTBFileInfo[iOPTFolderCounter].WriteMessage(asposeMessage);

                                                                try
                                                                {
                                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                    iTotConvertedEmailsCount++;

                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + str5 + " in VC.1.109");
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.110");

                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                    iTotFailedEmailsCount++;

                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex33)
                                                                {
                                                                    string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                    LogDll.WriteErrorLog(" " + str333 + " in VC.1.111");
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.112");
                                                        }
                                                    }
                                                    else if (iExportType == 14 || iExportType == 15 || iExportType == 16 || iExportType == 18 || iExportType == 19)
                                                    {
                                                        bool bResIMAP = true;
                                                        try
                                                        {

                                                            // The Seen flag string is sent only when the source
                                                            // message was read.
                                                            string sStatus = MessageFlagSet.SystemFlagsToString(SystemMessageFlags.Seen);
                                                            if (!bFlagSeen)
                                                            {
                                                                sStatus = "";
                                                            }

                                                            try
                                                            {
                                                                objMailBeeDest.UploadMessage(mbMailObj, IMAPDestPath, sStatus, mbMailObj.Date);
                                                                bResIMAP = true;
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                bResIMAP = false;
                                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str3 + " in VC.1.113");
                                                                // These error texts trigger a reconnect to the
                                                                // destination account and one retry. The client is
                                                                // set to null first, so the login call can recreate
                                                                // it.
                                                                if (str3.IndexOf(ConstantsDll.ERR_SOCKET) != -1 ||
                                                                    str3.IndexOf(ConstantsDll.ERR_CONNECTION_CLOSED) != -1 ||
                                                                    str3.IndexOf(ConstantsDll.ERR_CONNECTION_RESET) != -1 ||
                                                                    str3.IndexOf(ConstantsDll.ERR_TIMED_OUT) != -1)
                                                                {
                                                                    try
                                                                    {
                                                                        objMailBeeDest.Disconnect();
                                                                        objMailBeeDest = null;
                                                                    }
                                                                    catch
                                                                    {

                                                                    }

                                                                    int conTest = Tab2MailBeeLoginRe();
                                                                    if (conTest == 1)
                                                                    {
                                                                        bResIMAP = false;
                                                                    }
                                                                    else
                                                                    {
                                                                        try
                                                                        {
                                                                            objMailBeeDest.UploadMessage(mbMailObj, IMAPDestPath, sStatus, mbMailObj.Date);
                                                                            bResIMAP = true;
                                                                        }
                                                                        catch (Exception ex33)
                                                                        {
                                                                            string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                            LogDll.WriteErrorLog(" " + str333 + " in VC.1.114");
                                                                        }

                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // These error texts trigger re-creating the
                                                                    // destination folder and retrying the upload once.
                                                                    if (str3.IndexOf(ConstantsDll.FIVEEIGHT) != -1 ||
                                                                        str3.IndexOf(ConstantsDll.FIVEEIGHTONE) != -1)
                                                                    {
                                                                        Constants.exporter.CreateIMAPFolderMailBee(ref IMAPDestPath, objMailBeeDest, ind);
                                                                        try
                                                                        {
                                                                            objMailBeeDest.UploadMessage(mbMailObj, IMAPDestPath, sStatus, mbMailObj.Date);
                                                                            bResIMAP = true;
                                                                        }
                                                                        catch (Exception ex33)
                                                                        {
                                                                            string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                            LogDll.WriteErrorLog(" " + str333 + " in VC.1.115");
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        // For any other upload error, the attachments are
                                                                        // removed by file name and the upload is retried, so
                                                                        // that at least the message body reaches the
                                                                        // destination.
                                                                        try
                                                                        {
                                                                            List<string> listAtt = new List<string>();
                                                                            foreach (MailBee.Mime.Attachment item in mbMailObj.Attachments)
                                                                            {
                                                                                listAtt.Add(item.Filename);
                                                                            }
                                                                            foreach (string item in listAtt)
                                                                            {
                                                                                mbMailObj.Attachments.Remove(item);
                                                                            }
                                                                        }
                                                                        catch (Exception ex33)
                                                                        {
                                                                            string str33 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                            LogDll.WriteErrorLog(" " + str33 + " in VC.1.116");
                                                                        }


                                                                        try
                                                                        {
                                                                            objMailBeeDest.UploadMessage(mbMailObj, IMAPDestPath, sStatus, mbMailObj.Date);
                                                                            bResIMAP = true;
                                                                        }
                                                                        catch (Exception ex33)
                                                                        {
                                                                            string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                            LogDll.WriteErrorLog(" " + str333 + " in VC.1.117");
                                                                        }
                                                                    }

                                                                }
                                                            }

                                                            // A message that still fails to upload is counted as
                                                            // failed and saved as a local EML under the desktop
                                                            // product folder. The file is named from the sender
                                                            // and subject.
                                                            if (!bResIMAP)
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                iTotFailedEmailsCount++;

                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });

                                                                try
                                                                {
                                                                    string st1 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                                                                    st1 = st1 + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR
                                                                        + ConstantsDll.SLASH + IMAPDestPath;

                                                                    if (!Directory.Exists(st1))
                                                                    {
                                                                        Directory.CreateDirectory(st1);
                                                                    }

                                                                    // The path separator characters in the sender and
                                                                    // subject are replaced, so they cannot create extra
                                                                    // directory levels in the file name.
                                                                    string st2 = "(" + mbMailObj.From.DisplayName + ") " + mbMailObj.From.Email;
                                                                    st2 = st2.Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE).Replace(Path.DirectorySeparatorChar.ToString(), ConstantsDll.UNDERSCORE);
                                                                    string st3 = mbMailObj.Subject;
                                                                    st3 = st3.Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE).Replace(Path.DirectorySeparatorChar.ToString(), ConstantsDll.UNDERSCORE);

                                                                    string strFNameTB = st1 + ConstantsDll.SLASH + st2 + ConstantsDll.UNDERSCORE + st3 + ConstantsDll.DOT_EML;
                                                                    int ixt = 1;

                                                                    // EML file name clashes are resolved with an
                                                                    // increasing numeric suffix placed before the
                                                                    // extension.
                                                                    while (File.Exists(strFNameTB))
                                                                    {
                                                                        strFNameTB = st1 + ConstantsDll.SLASH + st2 + ConstantsDll.UNDERSCORE + st3 + ConstantsDll.UNDERSCORE + ixt.ToString() + ConstantsDll.DOT_EML;
                                                                        ixt++;
                                                                    }

                                                                    asposeMessage.Save(strFNameTB, Aspose.Email.SaveOptions.DefaultEml);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + str3 + " in VC.1.118");
                                                                }
                                                            }
                                                            else
                                                            {
                                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                iTotConvertedEmailsCount++;

                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }

                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.119");
                                                        }
                                                    }
                                                    else if (iExportType == 13)
                                                    {
                                                        bool bResIMAP = true;
                                                        string sDestHolder = IMAPDestPath;

                                                        // With ind == 1, folders that do not start with
                                                        // "inbox" are uploaded under an "INBOX." prefix. The
                                                        // existence check at line 1299 applies the same
                                                        // rule.
                                                        if (ind == 1)
                                                        {
                                                            string sHolderInbox = IMAPDestPath;
                                                            if (sHolderInbox.Length >= 5)
                                                            {
                                                                sHolderInbox = IMAPDestPath.Substring(0, 5);
                                                            }
                                                            if (sHolderInbox.ToLower() != "inbox")
                                                            {
                                                                sDestHolder = "INBOX." + IMAPDestPath;
                                                            }
                                                        }

                                                        try
                                                        {

                                                            string sStatus = MessageFlagSet.SystemFlagsToString(SystemMessageFlags.Seen);
                                                            if (!bFlagSeen)
                                                            {
                                                                sStatus = "";
                                                            }

                                                            try
                                                            {
                                                                objMailBeeDest.UploadMessage(mbMailObj, sDestHolder, sStatus, mbMailObj.Date);
                                                                bResIMAP = true;
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                bResIMAP = false;
                                                                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str3 + " in VC.1.121");
                                                                if (str3.IndexOf(ConstantsDll.ERR_SOCKET) != -1 ||
                                                                    str3.IndexOf(ConstantsDll.ERR_CONNECTION_CLOSED) != -1 ||
                                                                    str3.IndexOf(ConstantsDll.ERR_CONNECTION_RESET) != -1 ||
                                                                    str3.IndexOf(ConstantsDll.ERR_TIMED_OUT) != -1)
                                                                {
                                                                    try
                                                                    {
                                                                        objMailBeeDest.Disconnect();
                                                                        objMailBeeDest = null;
                                                                    }
                                                                    catch
                                                                    {

                                                                    }

                                                                    int conTest = Tab2MailBeeLoginRe();
                                                                    if (conTest == 1)
                                                                    {
                                                                        bResIMAP = false;
                                                                    }
                                                                    else
                                                                    {
                                                                        try
                                                                        {
                                                                            objMailBeeDest.UploadMessage(mbMailObj, sDestHolder, sStatus, mbMailObj.Date);
                                                                            bResIMAP = true;
                                                                        }
                                                                        catch (Exception ex33)
                                                                        {
                                                                            string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                            LogDll.WriteErrorLog(" " + str333 + " in VC.1.122");
                                                                        }

                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (str3.IndexOf(ConstantsDll.FIVEEIGHT) != -1 ||
                                                                        str3.IndexOf(ConstantsDll.FIVEEIGHTONE) != -1)
                                                                    {
                                                                        // The folder is re-created under IMAPDestPath, but
                                                                        // the retry uploads to sDestHolder. For ind == 1
                                                                        // these can differ by the "INBOX." prefix.
                                                                        Constants.exporter.CreateIMAPFolderMailBee(ref IMAPDestPath, objMailBeeDest, ind);
                                                                        try
                                                                        {
                                                                            objMailBeeDest.UploadMessage(mbMailObj, sDestHolder, sStatus, mbMailObj.Date);
                                                                            bResIMAP = true;
                                                                        }
                                                                        catch (Exception ex33)
                                                                        {
                                                                            string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                            LogDll.WriteErrorLog(" " + str333 + " in VC.1.123");
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        try
                                                                        {
                                                                            List<string> listAtt = new List<string>();
                                                                            foreach (MailBee.Mime.Attachment item in mbMailObj.Attachments)
                                                                            {
                                                                                listAtt.Add(item.Filename);
                                                                            }
                                                                            foreach (string item in listAtt)
                                                                            {
                                                                                mbMailObj.Attachments.Remove(item);
                                                                            }
                                                                        }
                                                                        catch (Exception ex33)
                                                                        {
                                                                            string str33 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                            LogDll.WriteErrorLog(" " + str33 + " in VC.1.124");
                                                                        }


                                                                        try
                                                                        {
                                                                            objMailBeeDest.UploadMessage(mbMailObj, sDestHolder, sStatus, mbMailObj.Date);
                                                                            bResIMAP = true;
                                                                        }
                                                                        catch (Exception ex33)
                                                                        {
                                                                            string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                            LogDll.WriteErrorLog(" " + str333 + " in VC.1.125");
                                                                        }
                                                                    }

                                                                }
                                                            }

                                                            if (!bResIMAP)
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                iTotFailedEmailsCount++;

                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });

                                                                try
                                                                {
                                                                    string st1 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                                                                    st1 = st1 + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR
                                                                        + ConstantsDll.SLASH + IMAPDestPath;

                                                                    if (!Directory.Exists(st1))
                                                                    {
                                                                        Directory.CreateDirectory(st1);
                                                                    }

                                                                    string st2 = "(" + mbMailObj.From.DisplayName + ") " + mbMailObj.From.Email;
                                                                    st2 = st2.Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE).Replace(Path.DirectorySeparatorChar.ToString(), ConstantsDll.UNDERSCORE);
                                                                    string st3 = mbMailObj.Subject;
                                                                    st3 = st3.Replace(ConstantsDll.SLASH, ConstantsDll.UNDERSCORE).Replace(Path.DirectorySeparatorChar.ToString(), ConstantsDll.UNDERSCORE);

                                                                    string strFNameTB = st1 + ConstantsDll.SLASH + st2 + ConstantsDll.UNDERSCORE + st3 + ConstantsDll.DOT_EML;
                                                                    int ixt = 1;

                                                                    while (File.Exists(strFNameTB))
                                                                    {
                                                                        strFNameTB = st1 + ConstantsDll.SLASH + st2 + ConstantsDll.UNDERSCORE + st3 + ConstantsDll.UNDERSCORE + ixt.ToString() + ConstantsDll.DOT_EML;
                                                                        ixt++;
                                                                    }

                                                                    asposeMessage.Save(strFNameTB, Aspose.Email.SaveOptions.DefaultEml);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                    LogDll.WriteErrorLog(" " + str3 + " in VC.1.126");
                                                                }
                                                            }
                                                            else
                                                            {
                                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                iTotConvertedEmailsCount++;

                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }

                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.127");
                                                        }
                                                    }
                                                    else if (iExportType == 10)
                                                    {
                                                        try
                                                        {
                                                            string text6 = string.Empty;
                                                            string text7 = string.Empty;
                                                            try
                                                            {
                                                                text6 = Constants.exporter.GetSavingName(mapiMessage, asposeMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.130");
                                                                text6 = iCurConvertedEMailsPerFolder.ToString();
                                                            }

                                                            string text8 = DFP;

                                                            Constants.exporter.ResolveAttachmentPath(ref text8, ref text7, DFP, text6, curFolderList[iOPTFolderCounter], iCurConvertedEMailsPerFolder);
                                                            string text9 = text7;
                                                            try
                                                            {
                                                                Constants.exporter.SaveMessageAsHtml(asposeMessage, text7);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.131");
                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                    iTotFailedEmailsCount++;

                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex33)
                                                                {
                                                                    string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                    LogDll.WriteErrorLog(" " + str333 + " in VC.1.132");
                                                                }
                                                            }

                                                            string pstSaveFolder = "";
                                                            Constants.exporter.BuildDocFileName(ref pstSaveFolder, text7);
                                                            // The helper returns 0 on success. Any other value
                                                            // counts as a failure.
                                                            int saveHtmlStatus = Constants.exporter.ExportMessageAsDocx(mapiMessage, text8, asposeMessage, text9, pstSaveFolder);
                                                            try
                                                            {
                                                                if (saveHtmlStatus == 0)
                                                                {
                                                                    try
                                                                    {
                                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                        iTotConvertedEmailsCount++;

                                                                        BeginInvokeOnMainThread(() =>
                                                                        {
                                                                            UpdateExportStatus();
                                                                        });
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                        LogDll.WriteErrorLog(" " + str5 + " in VC.1.133");
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                    iTotFailedEmailsCount++;

                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.134");


                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                    iTotFailedEmailsCount++;

                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex33)
                                                                {
                                                                    string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                    LogDll.WriteErrorLog(" " + str333 + " in VC.1.135");
                                                                }
                                                            }

                                                            // The intermediate file is removed after conversion,
                                                            // whether or not it succeeded.
                                                            if (File.Exists(text9))
                                                            {
                                                                File.Delete(text9);
                                                            }
                                                        }

                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.137");
                                                        }
                                                    }
                                                    else if (iExportType == 11)
                                                    {
                                                        try
                                                        {
                                                            string strItemName = string.Empty;
                                                            string text7 = string.Empty;
                                                            try
                                                            {
                                                                strItemName = Constants.exporter.GetSavingName(mapiMessage, asposeMessage, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.140");
                                                                strItemName = iCurConvertedEMailsPerFolder.ToString();
                                                            }

                                                            string text8 = DFP;

                                                            Constants.exporter.ResolveAttachmentPath(ref text8, ref text7, DFP, strItemName, curFolderList[iOPTFolderCounter], iCurConvertedEMailsPerFolder);
                                                            string text9 = text7;
                                                            try
                                                            {
                                                                Constants.exporter.SaveMessageAsHtml(asposeMessage, text7);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.141");
                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                    iTotFailedEmailsCount++;

                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex33)
                                                                {
                                                                    string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                    LogDll.WriteErrorLog(" " + str333 + " in VC.1.142");
                                                                }
                                                            }

                                                            int i2 = text9.Length;
                                                            string text34 = "";
                                                            Constants.exporter.BuildUniqueHtmlFileName(ref text34, text7);
                                                            // As with HTML, a status of 0 means saved and any
                                                            // other value counts as failed.
                                                            int saveTxtStatus = Constants.exporter.ExportMessageAsHtmlDocument(mapiMessage, text8, asposeMessage, text9, text34);
                                                            try
                                                            {
                                                                if (saveTxtStatus == 0)
                                                                {
                                                                    try
                                                                    {
                                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                        iTotConvertedEmailsCount++;

                                                                        BeginInvokeOnMainThread(() =>
                                                                        {
                                                                            UpdateExportStatus();
                                                                        });
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                        LogDll.WriteErrorLog(" " + str5 + " in VC.1.143");
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                    iTotFailedEmailsCount++;

                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.144");

                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                    iTotFailedEmailsCount++;

                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex33)
                                                                {
                                                                    string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                                    LogDll.WriteErrorLog(" " + str333 + " in VC.1.145");
                                                                }
                                                            }

                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.146");
                                                        }
                                                    }
                                                    else if (iExportType == 9)
                                                    {
                                                        try
                                                        {
                                                            // OLM item files are numbered by the running item
                                                            // counter inside the folder's directory.
                                                            string str2 = Constants.exporter.inputListFinOLMFolderInfo[iOPTFolderCounter] + ConstantsDll.SLASH + ConstantsDll.FIVENINE
                                                                + iOPTItemsCounter + ConstantsDll.SIXTY;

                                                            Constants.exporter.CreateXMLFile(asposeMessage, mapiMessage, str2, Constants.exporter.inputListFinOLMFolderInfo[iOPTFolderCounter], DFP);

                                                            try
                                                            {
                                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                iTotConvertedEmailsCount++;

                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.150");
                                                            }


                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.151");
                                                        }
                                                    }
                                                    else if (iExportType == 24)
                                                    {
                                                        bool bToSkipMail1 = true;
                                                        bool bToSkipMail2 = true;

                                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                                        {
                                                            break;
                                                        }

                                                        Microsoft.Graph.Models.AttachmentCollectionResponse attachmentCollection = null;

                                                        List<string> lAttList = new List<string>();

                                                        // The first attachment page is fetched. GetAttNext
                                                        // follows the next link for more pages.
                                                        attachmentCollection = Task.Run(() => Constants.exporter.GetAtt(mess.Id)).GetAwaiter().GetResult();

                                                        if (attachmentCollection != null)
                                                        {
                                                            while (attachmentCollection.Value != null)
                                                            {
                                                                for (int attIndex = 0; attIndex < attachmentCollection.Value.Count; attIndex++)
                                                                {
                                                                    Microsoft.Graph.Models.Attachment att = attachmentCollection.Value[attIndex];

                                                                    // Inline attachments are never considered; only real
                                                                    // attachments are filtered, saved or deleted.
                                                                    if (att.IsInline.Value == false)
                                                                    {
                                                                        bool bToCheckContType = false;

                                                                        int iFlgAtt = -1;

                                                                        iFlgAtt = att.Name.LastIndexOf(".");

                                                                        String strFileExt = string.Empty;
                                                                        if (iFlgAtt != -1)
                                                                        {
                                                                            strFileExt = att.Name.Substring(iFlgAtt + 1);
                                                                        }

                                                                        // When the content type equals this constant, the
                                                                        // extension taken from the name is replaced by a
                                                                        // fixed one. This makes the extension filter treat
                                                                        // such items alike whatever they are named.
                                                                        if (att.ContentType == ConstantsDll.SIXONE)
                                                                        {
                                                                            bToCheckContType = true;
                                                                        }


                                                                        if (bToCheckContType)
                                                                        {
                                                                            strFileExt = ConstantsDll.DOT_MSG;
                                                                        }


                                                                        // With filtering on, an attachment is selected only
                                                                        // if its extension is listed (when that filter is
                                                                        // on) and it passes the size check (when that filter
                                                                        // is on). If a filter is off, its condition counts
                                                                        // as passed.
                                                                        if (bFilter5)
                                                                        {
                                                                            if (bFilter6)
                                                                            {
                                                                                bToSkipMail1 = false;

                                                                                for (int i3 = 0; i3 < FilterExt.Count; i3++)
                                                                                {
                                                                                    string strs = FilterExt[i3];

                                                                                    if (strFileExt == strs)
                                                                                    {
                                                                                        bToSkipMail1 = true;
                                                                                        break;
                                                                                    }
                                                                                }
                                                                            }
                                                                            if (bFilter7)
                                                                            {
                                                                                try
                                                                                {
                                                                                    bToSkipMail2 = false;
                                                                                    bToSkipMail2 = Constants.exporter.CheckSizeAgainstAttachmentLimit(att.Size.Value, dTab3AttSizeCheckDouble1);
                                                                                }
                                                                                catch (Exception ex)
                                                                                {
                                                                                    string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                                    LogDll.WriteErrorLog(" " + str5 + " in VC.1.153");
                                                                                }
                                                                            }

                                                                            // Selected attachments are saved to disk before
                                                                            // deletion only when that option is on.
                                                                            if (bFilter8 && bToSkipMail1 && bToSkipMail2)
                                                                            {
                                                                                Microsoft.Graph.Models.FileAttachment myFileAtt = Task.Run(() => Constants.exporter.GetAttFromID(mess.Id, att.Id)).GetAwaiter().GetResult() as Microsoft.Graph.Models.FileAttachment;

                                                                                Constants.exporter.SaveGraphAttachmentToItemFolder(DFP, text2, att.Name, myFileAtt);
                                                                            }
                                                                        }

                                                                        // The selected attachment IDs are collected across
                                                                        // all pages first and deleted afterwards, so
                                                                        // deletion does not change the pages being walked.
                                                                        if (bToSkipMail2 && bToSkipMail1)
                                                                        {
                                                                            lAttList.Add(att.Id);
                                                                        }
                                                                    }
                                                                }
                                                                if (string.IsNullOrEmpty(attachmentCollection.OdataNextLink))
                                                                {
                                                                    break;
                                                                }
                                                                attachmentCollection = Task.Run(() => Constants.exporter.GetAttNext(attachmentCollection, mess.Id)).GetAwaiter().GetResult();
                                                                if (attachmentCollection == null)
                                                                {
                                                                    break;
                                                                }

                                                            }
                                                        }

                                                        int iTotAtt = 0;

                                                        // Each deleted attachment counts toward the shared
                                                        // cap of 20. Deletion stops once the restricted
                                                        // product type reaches it.
                                                        while (iTotAtt < lAttList.Count)
                                                        {
                                                            try
                                                            {
                                                                bool bResAtt = Task.Run(() => Constants.exporter.DeleteAtt(mess.Id, lAttList[iTotAtt])).GetAwaiter().GetResult();

                                                                if (bResAtt)
                                                                {
                                                                    iFolderAttCount++;
                                                                    iTotAttDeletedCount++;
                                                                    Constants.exporter.DeletedAttPerFolderCountList[iOPTFolderCounter] = iFolderAttCount;
                                                                }

                                                                BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });

                                                                if ((strProductType == ConstantsDll.TWOFIVE) && iTotAttDeletedCount >= 20)
                                                                {
                                                                    break;
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                LogDll.WriteErrorLog(" " + str5 + " in VC.1.156");
                                                            }

                                                            iTotAtt++;
                                                        }

                                                        // A message counts as converted once, if it had any
                                                        // attachment selected for deletion, whether or not
                                                        // each deletion succeeded.
                                                        if (lAttList.Count > 0)
                                                        {
                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                            iTotConvertedEmailsCount++;
                                                        }
                                                    }
                                                    else if (iExportType == 25)
                                                    {
                                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                                        {
                                                            break;
                                                        }

                                                        // With this option on, messages without attachments
                                                        // are skipped before any address extraction.
                                                        if (iExtractAttFlag == 1)
                                                        {
                                                            if (asposeMessage.Attachments != null)
                                                            {
                                                                if (asposeMessage.Attachments.Count <= 0)
                                                                {
                                                                    continue;
                                                                }

                                                            }
                                                            else
                                                            {
                                                                continue;
                                                            }

                                                        }

                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                        iTotConvertedEmailsCount++;

                                                        try
                                                        {
                                                            // In single-file mode, each address is written once
                                                            // across all of From, To, Cc, Bcc and body. In
                                                            // per-folder mode, each list file checks only its
                                                            // own list.
                                                            if (iSingleCsv == 1)
                                                            {
                                                                if (!Constants.exporter.FindFileInFromFList(asposeMessage.From.Address)
                                                                    && !Constants.exporter.FindFileInToFList(asposeMessage.From.Address)
                                                                    && !Constants.exporter.FindFileInCcFList(asposeMessage.From.Address)
                                                                    && !Constants.exporter.FindFileInBccFList(asposeMessage.From.Address)
                                                                    && !Constants.exporter.FindFileInBodyFList(asposeMessage.From.Address))
                                                                {
                                                                    Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, asposeMessage.From);

                                                                    // For address extraction, iFolderAttCount and
                                                                    // iTotAttDeletedCount count written addresses, so
                                                                    // the cap of 20 limits addresses here.
                                                                    iFolderAttCount++;
                                                                    iTotAttDeletedCount++;
                                                                    Constants.exporter.DeletedAttPerFolderCountList[iOPTFolderCounter] = iFolderAttCount;

                                                                    Constants.exporter.FromListF.Add(asposeMessage.From.Address);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (!Constants.exporter.FindFileInFromFList(asposeMessage.From.Address))
                                                                {

                                                                    Constants.exporter.writeEmailAddr(str + ConstantsDll.SLASH + curFolderList[iOPTFolderCounter], "From.csv", asposeMessage.From);


                                                                    iFolderAttCount++;
                                                                    iTotAttDeletedCount++;
                                                                    Constants.exporter.DeletedAttPerFolderCountList[iOPTFolderCounter] = iFolderAttCount;

                                                                    Constants.exporter.FromListF.Add(asposeMessage.From.Address);


                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.161");
                                                        }


                                                        try
                                                        {
                                                            MailAddressCollection mailAddressCollection = new MailAddressCollection();
                                                            foreach (MailAddress mailAddress in asposeMessage.To)
                                                            {
                                                                if (iSingleCsv == 1)
                                                                {
                                                                    if (!Constants.exporter.FindFileInFromFList(mailAddress.ToString())
                                                                        && !Constants.exporter.FindFileInToFList(mailAddress.ToString())
                                                                        && !Constants.exporter.FindFileInCcFList(mailAddress.ToString())
                                                                        && !Constants.exporter.FindFileInBccFList(mailAddress.ToString())
                                                                        && !Constants.exporter.FindFileInBodyFList(mailAddress.ToString()))
                                                                    {
                                                                        Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, mailAddress);

                                                                        iFolderAttCount++;
                                                                        iTotAttDeletedCount++;
                                                                        Constants.exporter.DeletedAttPerFolderCountList[iOPTFolderCounter] = iFolderAttCount;

                                                                        Constants.exporter.ToListF.Add(mailAddress.ToString());
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (!Constants.exporter.FindFileInToFList(mailAddress.ToString()))
                                                                    {
                                                                        Constants.exporter.writeEmailAddr(str + ConstantsDll.SLASH + curFolderList[iOPTFolderCounter], "To.csv", mailAddress);

                                                                        iFolderAttCount++;
                                                                        iTotAttDeletedCount++;
                                                                        Constants.exporter.DeletedAttPerFolderCountList[iOPTFolderCounter] = iFolderAttCount;

                                                                        Constants.exporter.ToListF.Add(mailAddress.ToString());
                                                                    }
                                                                }

                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.162");
                                                        }

                                                        try
                                                        {
                                                            MailAddressCollection mailAddressCollection = new MailAddressCollection();
                                                            foreach (MailAddress mailAddress in asposeMessage.CC)
                                                            {
                                                                if (iSingleCsv == 1)
                                                                {
                                                                    if (!Constants.exporter.FindFileInFromFList(mailAddress.ToString())
                                                                        && !Constants.exporter.FindFileInToFList(mailAddress.ToString())
                                                                        && !Constants.exporter.FindFileInCcFList(mailAddress.ToString())
                                                                        && !Constants.exporter.FindFileInBccFList(mailAddress.ToString())
                                                                        && !Constants.exporter.FindFileInBodyFList(mailAddress.ToString()))
                                                                    {
                                                                        Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, mailAddress);

                                                                        iFolderAttCount++;
                                                                        iTotAttDeletedCount++;
                                                                        Constants.exporter.DeletedAttPerFolderCountList[iOPTFolderCounter] = iFolderAttCount;

                                                                        Constants.exporter.CcListF.Add(mailAddress.ToString());
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (!Constants.exporter.FindFileInCcFList(mailAddress.ToString()))
                                                                    {
                                                                        Constants.exporter.writeEmailAddr(str + ConstantsDll.SLASH + curFolderList[iOPTFolderCounter], "Cc.csv", mailAddress);

                                                                        iFolderAttCount++;
                                                                        iTotAttDeletedCount++;
                                                                        Constants.exporter.DeletedAttPerFolderCountList[iOPTFolderCounter] = iFolderAttCount;

                                                                        Constants.exporter.CcListF.Add(mailAddress.ToString());
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.164");
                                                        }

                                                        try
                                                        {
                                                            MailAddressCollection mailAddressCollection = new MailAddressCollection();
                                                            foreach (MailAddress mailAddress in asposeMessage.Bcc)
                                                            {
                                                                if (iSingleCsv == 1)
                                                                {
                                                                    if (!Constants.exporter.FindFileInFromFList(mailAddress.ToString())
                                                                        && !Constants.exporter.FindFileInToFList(mailAddress.ToString())
                                                                        && !Constants.exporter.FindFileInCcFList(mailAddress.ToString())
                                                                        && !Constants.exporter.FindFileInBccFList(mailAddress.ToString())
                                                                        && !Constants.exporter.FindFileInBodyFList(mailAddress.ToString()))
                                                                    {
                                                                        Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, mailAddress);

                                                                        iFolderAttCount++;
                                                                        iTotAttDeletedCount++;
                                                                        Constants.exporter.DeletedAttPerFolderCountList[iOPTFolderCounter] = iFolderAttCount;

                                                                        Constants.exporter.BccListF.Add(mailAddress.ToString());
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (!Constants.exporter.FindFileInBccFList(mailAddress.ToString()))
                                                                    {
                                                                        Constants.exporter.writeEmailAddr(str + ConstantsDll.SLASH + curFolderList[iOPTFolderCounter], "Bcc.csv", mailAddress);

                                                                        iFolderAttCount++;
                                                                        iTotAttDeletedCount++;
                                                                        Constants.exporter.DeletedAttPerFolderCountList[iOPTFolderCounter] = iFolderAttCount;

                                                                        Constants.exporter.BccListF.Add(mailAddress.ToString());
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.165");
                                                        }


                                                        try
                                                        {
                                                            // The body is scanned into BodyList, which the loop
                                                            // reads next. The list is cleared for each folder,
                                                            // and BodyListF keeps what was already written.
                                                            Constants.exporter.GetEmailFromMessageBody(asposeMessage.Body);

                                                            foreach (string mailAddress in Constants.exporter.BodyList)
                                                            {
                                                                if (iSingleCsv == 1)
                                                                {
                                                                    if (!Constants.exporter.FindFileInFromFList(mailAddress)
                                                                        && !Constants.exporter.FindFileInToFList(mailAddress)
                                                                        && !Constants.exporter.FindFileInCcFList(mailAddress)
                                                                        && !Constants.exporter.FindFileInBccFList(mailAddress)
                                                                        && !Constants.exporter.FindFileInBodyFList(mailAddress))
                                                                    {
                                                                        Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, (MailAddress)mailAddress);

                                                                        iFolderAttCount++;
                                                                        iTotAttDeletedCount++;
                                                                        Constants.exporter.DeletedAttPerFolderCountList[iOPTFolderCounter] = iFolderAttCount;

                                                                        Constants.exporter.BodyListF.Add(mailAddress);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    if (!Constants.exporter.FindFileInBodyFList(mailAddress))
                                                                    {

                                                                        Constants.exporter.writeEmailAddrFromBody(str + ConstantsDll.SLASH + curFolderList[iOPTFolderCounter], "Body.csv", mailAddress);
                                                                        iFolderAttCount++;
                                                                        iTotAttDeletedCount++;
                                                                        Constants.exporter.DeletedAttPerFolderCountList[iOPTFolderCounter] = iFolderAttCount;

                                                                        Constants.exporter.BodyListF.Add(mailAddress);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                            LogDll.WriteErrorLog(" " + str5 + " in VC.1.166");
                                                        }
                                                    }
                                                    else if (iExportType == 27)
                                                    {
                                                        bool bToSkipMail1 = true;
                                                        bool bToSkipMail2 = true;

                                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                                        {
                                                            break;
                                                        }

                                                        Microsoft.Graph.Models.AttachmentCollectionResponse attachmentCollection = null;

                                                        attachmentCollection = Task.Run(() => Constants.exporter.GetAtt(mess.Id)).GetAwaiter().GetResult();

                                                        if (attachmentCollection != null)
                                                        {
                                                            while (attachmentCollection.Value != null)
                                                            {
                                                                for (int attIndex = 0; attIndex < attachmentCollection.Value.Count; attIndex++)
                                                                {
                                                                    Microsoft.Graph.Models.Attachment att = attachmentCollection.Value[attIndex];

                                                                    if (att.IsInline.Value == false)
                                                                    {
                                                                        bool bToCheckContType = false;

                                                                        int iFlgAtt = -1;

                                                                        iFlgAtt = att.Name.LastIndexOf(".");

                                                                        String strFileExt = string.Empty;
                                                                        if (iFlgAtt != -1)
                                                                        {
                                                                            strFileExt = att.Name.Substring(iFlgAtt + 1);
                                                                        }

                                                                        if (att.ContentType == ConstantsDll.SIXONE)
                                                                        {
                                                                            bToCheckContType = true;
                                                                        }


                                                                        if (bToCheckContType)
                                                                        {
                                                                            strFileExt = ConstantsDll.DOT_MSG;
                                                                        }


                                                                        if (bFilter5)
                                                                        {
                                                                            if (bFilter6)
                                                                            {
                                                                                bToSkipMail1 = false;

                                                                                for (int i3 = 0; i3 < FilterExt.Count; i3++)
                                                                                {
                                                                                    string strs = FilterExt[i3];

                                                                                    if (strFileExt == strs)
                                                                                    {
                                                                                        bToSkipMail1 = true;
                                                                                        break;
                                                                                    }
                                                                                }
                                                                            }
                                                                            if (bFilter7)
                                                                            {
                                                                                try
                                                                                {
                                                                                    bToSkipMail2 = false;
                                                                                    bToSkipMail2 = Constants.exporter.CheckSizeAgainstAttachmentLimit(att.Size.Value, dTab3AttSizeCheckDouble1);
                                                                                }
                                                                                catch (Exception ex)
                                                                                {
                                                                                    string str5 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                                                    LogDll.WriteErrorLog(" " + str5 + " in VC.1.153");
                                                                                }
                                                                            }

                                                                            // With filtering on, an attachment failing the
                                                                            // filters is skipped. A passing one is saved, and
                                                                            // each save counts one toward both the converted
                                                                            // count and the cap.
                                                                            if (!(bToSkipMail1 && bToSkipMail2))
                                                                            {
                                                                                continue;
                                                                            }

                                                                            Microsoft.Graph.Models.FileAttachment myFileAttFiltered = Task.Run(() => Constants.exporter.GetAttFromID(mess.Id, att.Id)).GetAwaiter().GetResult() as Microsoft.Graph.Models.FileAttachment;

                                                                            if (!Constants.exporter.SaveGraphAttachmentToItemFolder(DFP, text2, att.Name, myFileAttFiltered))
                                                                            {
                                                                                continue;
                                                                            }

                                                                            iFolderAttCount++;
                                                                            iTotAttDeletedCount++;
                                                                            Constants.exporter.DeletedAttPerFolderCountList[iOPTFolderCounter] = iFolderAttCount;

                                                                            iTotAttDeletedEmailsCount++;

                                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                            iTotConvertedEmailsCount++;

                                                                            if ((strProductType == ConstantsDll.TWOFIVE) && iTotAttDeletedCount >= 20)
                                                                            {
                                                                                break;
                                                                            }

                                                                            continue;
                                                                        }

                                                                        Microsoft.Graph.Models.FileAttachment myFileAtt = Task.Run(() => Constants.exporter.GetAttFromID(mess.Id, att.Id)).GetAwaiter().GetResult() as Microsoft.Graph.Models.FileAttachment;

                                                                        // With filtering off, every non-inline attachment is
                                                                        // saved, and each successful save is counted.
                                                                        if (Constants.exporter.SaveGraphAttachmentToItemFolder(DFP, text2, att.Name, myFileAtt))
                                                                        {
                                                                            iFolderAttCount++;
                                                                            iTotAttDeletedCount++;
                                                                            Constants.exporter.DeletedAttPerFolderCountList[iOPTFolderCounter] = iFolderAttCount;

                                                                            iTotAttDeletedEmailsCount++;

                                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iOPTFolderCounter]++;
                                                                            iTotConvertedEmailsCount++;

                                                                            if ((strProductType == ConstantsDll.TWOFIVE) && iTotAttDeletedCount >= 20)
                                                                            {
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                if (string.IsNullOrEmpty(attachmentCollection.OdataNextLink))
                                                                {
                                                                    break;
                                                                }
                                                                attachmentCollection = Task.Run(() => Constants.exporter.GetAttNext(attachmentCollection, mess.Id)).GetAwaiter().GetResult();
                                                                if (attachmentCollection == null)
                                                                {
                                                                    break;
                                                                }

                                                            }
                                                        }
                                                    }

                                                    try
                                                    {
                                                        if (iExportType != 20 && iExportType != 21)
                                                        {
                                                            // The same per-message progress formula is used
                                                            // after every item, except for the cloud-upload
                                                            // types 20 and 21. A folder total of zero throws
                                                            // here, and the surrounding catch only logs it.
                                                            IntermediateProgress = iOPTFolderCounter * ProgressValue + iTotMess * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iOPTFolderCounter]);
                                                            BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateIntermediateProgressBar();
                                                            });
                                                        }

                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                        LogDll.WriteErrorLog(" " + str3 + " in VC.1.169");
                                                    }

                                                    if (StopFlag)
                                                    {
                                                        break;
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                                    LogDll.WriteErrorLog(" " + str3 + " in VC.1.170");
                                                }

                                                // num2 counts every message that reaches this point
                                                // in the folder, including filtered ones, so OLM
                                                // numbering stays unique.
                                                num2++;
                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.171");
                                            try
                                            {

                                                // A message label is built for diagnostics, but it
                                                // is not logged in the lines shown here.
                                                string str42 = ConstantsDll.SEVENTHREE + iTotalMessages.ToString();

                                                if (iToTI.Length > 0)
                                                {
                                                    str42 = ConstantsDll.SEVENFOUR + local_subj + "(" + iToTI + ConstantsDll.CLOSE_PAREN;
                                                }


                                            }
                                            catch (Exception ex33)
                                            {
                                                string str333 = string.Format(ConstantsDll.ERROR_FORMAT, ex33);
                                                LogDll.WriteErrorLog(" " + str333 + " in VC.1.172");
                                            }
                                        }


                                        try
                                        {
                                            if (iExportType != 20 && iExportType != 21)
                                            {
                                                // The same formula is used when processing stops on
                                                // an exception, but it is keyed on iForIndex, not on
                                                // the captured iOPTFolderCounter. The two are equal
                                                // while a folder is processed.
                                                IntermediateProgress = iForIndex * ProgressValue + iTotMess * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]);
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateIntermediateProgressBar();
                                                });
                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                            string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                            LogDll.WriteErrorLog(" " + str3 + " in VC.1.173");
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
                                        if ((strProductType == ConstantsDll.TWOFIVE) && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                        {
                                            break;
                                        }
                                    }
                                    catch
                                    {

                                    }
                                }

                                // Messages page the same way. A missing next link is the normal
                                // end of the folder.
                                if (string.IsNullOrEmpty(messages.OdataNextLink))
                                {
                                    break;
                                }

                                try
                                {
                                    messages = Task.Run(() => Constants.exporter.GetMailFromFoldersNextPage(messages, Constants.inputListFinFID[iForIndex])).GetAwaiter().GetResult();
                                    if (messages == null)
                                    {
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                                    LogDll.WriteErrorLog(" " + str3 + " in VC.1.04010231");
                                    break;
                                }

                                iFlag1 = 0;
                            }
                        }
                    }

                    if (iExportType == 20)
                    {
                        int iStop = 0;
                        // Before the final upload, the code waits for a batch upload still
                        // running. It polls at a fixed interval and gives up after a bounded
                        // number of polls, so a stuck upload cannot hold the export forever.
                        while (bIsThreadRunning)
                        {
                            if (iStop > ConstantsDll.ONTHDL)
                            {
                                break;
                            }
                            Thread.Sleep(ConstantsDll.FIHUDL);
                            iStop++;
                        }

                        // iLastUpload is set to 1 to mark the final pass before the last upload
                        // call.
                        ConstantsDll.iLastUpload = 1;
                        DropBoxImplDll.StartDropBoxSaving();

                        Constants.nSObject = this;


                        System.Collections.Generic.IEnumerable<string> myDirectoryPath3;
                        myDirectoryPath3 = System.IO.Directory.EnumerateFiles(ConstantsDll.PathForDropBox, ConstantsDll.SEVENSEVEN);

                        int iPathExistCount = 0;
                        foreach (string item in myDirectoryPath3)
                        {
                            if (File.Exists(item))
                            {
                                string tempStringName = item;
                                // The last 7 characters are cut from each matching file name to
                                // give its final name. With the pattern's suffix matching those 7
                                // characters, "mail.eml.xxxxx" becomes "mail.eml".
                                tempStringName = item.Remove(item.Length - 7);
                                File.Move(item, tempStringName);
                                iPathExistCount++;
                            }
                        }

                        // The local staging folder is deleted only when no file was left to
                        // rename, meaning everything was handled.
                        if (iPathExistCount == 0)
                        {
                            Directory.Delete(ConstantsDll.PathForDropBox, true);
                        }

                    }

                    if (iExportType == 21)
                    {
                        int iStop = 0;
                        while (bIsThreadRunning)
                        {
                            if (iStop > ConstantsDll.ONTHDL)
                            {
                                break;
                            }
                            Thread.Sleep(ConstantsDll.FIHUDL);
                            iStop++;
                        }

                        ConstantsDll.iLastUpload = 1;
                        GoogleDriveAPIV3Dll.upload();

                        Constants.nSObject = this;


                        System.Collections.Generic.IEnumerable<string> myDirectoryPath3;
                        myDirectoryPath3 = System.IO.Directory.EnumerateFiles(ConstantsDll.PathForDropBox, ConstantsDll.SEVENSEVEN);

                        int iPathExistCount = 0;
                        foreach (string item in myDirectoryPath3)
                        {
                            if (File.Exists(item))
                            {
                                string tempStringName = item;
                                tempStringName = item.Remove(item.Length - 7);
                                File.Move(item, tempStringName);
                                iPathExistCount++;
                            }
                        }

                        if (iPathExistCount == 0)
                        {
                            Directory.Delete(ConstantsDll.PathForDropBox, true);
                        }
                    }

                    // Folder status: stopped by the user, marked by iFlag1 == 2, or finished.
                    // iFlag1 is reset to 0 for every folder and page.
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

                    Progress = ProgressValue * (iForIndex + 1);
                    BeginInvokeOnMainThread(() =>
                    {
                        UpdateProgressBar();
                    });

                    LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[iForIndex]);
                    if (iExportType == 24 || iExportType == 25 || iExportType == 27)
                    {
                        LogDll.WriteLog(ConstantsDll.LOG_PROCESSED_EMAILS + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]);
                    }
                    else
                    {
                        LogDll.WriteLog(ConstantsDll.LOG_CONVERTED_EMAILS + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]);
                    }

                    LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAILS + Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]);

                    try
                    {
                        // The failed subjects and dates are listed only when more than one message
                        // failed. Entries are matched by position, so a missing date is skipped on
                        // its own.
                        if (FailedSub.Count > 1)
                        {
                            LogDll.WriteLog("Messages failed: ");

                            int iindx = 0;
                            foreach (string item in FailedSub)
                            {
                                try
                                {
                                    LogDll.WriteLog("Message Sub: " + FailedSub[iindx]);
                                }
                                catch
                                {

                                }

                                try
                                {
                                    LogDll.WriteLog("Message Date: " + FailedDate[iindx]);
                                }
                                catch
                                {

                                }

                                LogDll.WriteLog("\n\n");
                                iindx++;
                            }
                        }
                    }
                    catch
                    {

                    }

                    if (NewFailedList.Count > 0)
                    {
                        string strNewList = "";
                        foreach (int item in NewFailedList)
                        {
                            if (strNewList.Length < 1)
                            {
                                strNewList = item.ToString();
                            }
                            else
                            {
                                strNewList = strNewList + ", " + item.ToString();
                            }
                        }
                        LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAIL_NUMBERS + strNewList);
                    }

                    // For this library flag, the list printed is FailedList, the same list the
                    // guard tests.
                    if (iLibFlag == 2 && FailedList.Count > 0)
                    {
                        string strNewList = "";
                        foreach (int item in FailedList)
                        {
                            if (strNewList.Length < 1)
                            {
                                strNewList = item.ToString();
                            }
                            else
                            {
                                strNewList = strNewList + ", " + item.ToString();
                            }
                        }
                        LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAIL_NUMBERS + strNewList);
                    }

                    LogDll.WriteLog(ConstantsDll.LOG_TOTAL_EMAILS + Constants.exporter.TotEMailsPerFolderCountList[iForIndex]);
                    if (iExportType == 24)
                    {
                        LogDll.WriteLog(ConstantsDll.EIGHTSIX + iFolderAttCount.ToString());
                    }
                    if (iExportType == 25)
                    {
                        LogDll.WriteLog(ConstantsDll.EIGHTSEVEN + iFolderAttCount.ToString());
                    }

                    if (iExportType == 27)
                    {
                        LogDll.WriteLog(ConstantsDll.TENNINTEEN + iFolderAttCount.ToString());
                    }
                    LogDll.WriteLog(ConstantsDll.SIX);
                    LogDll.WriteLog(ConstantsDll.CRLF);

                    iCurMsgFilesCount++;
                    iForIndex++;
                }

                try
                {
                    // The source clients are closed only for the library flag that created them.
                    // The destination client is disposed in every case.
                    if (iLibFlag == 1 && imap != null)
                    {
                        imap.Disconnect();
                    }

                    if (iLibFlag == 2 && imapClient != null)
                    {
                        imapClient.Dispose();
                    }

                    if (objMailBeeDest != null)
                    {
                        objMailBeeDest.Dispose();
                    }

                }
                catch (Exception ex)
                {
                    string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                    LogDll.WriteErrorLog(" " + str3 + " in VC.1.271");
                }

                // The flag is set before the UI callbacks are queued, so the completion handler
                // sees the finished state.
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
                string str3 = string.Format(ConstantsDll.ERROR_FORMAT, ex);
                LogDll.WriteErrorLog(" " + str3 + " in VC.1.272");

                // A failure outside the per-folder handlers still re-enables the start button, but
                // it skips the normal completion handling.
                BeginInvokeOnMainThread(() =>
                {
                    EnableStartBackupButton();
                });
            }
        }

    }
}
