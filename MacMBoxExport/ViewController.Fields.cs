/*
 * The window's state that the other ViewController files use but no first-commit file declares:
 * counters and flags of the export workers, the source and destination sign-in values, the
 * filter values that GetTab3Filters collects, and the clients the workers share. Types follow the
 * uses and the MailboxExporter parameters the fields are passed to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AppKit;
using Foundation;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using MailBee.ImapMail;
using Microsoft.Identity.Client;

namespace MacMBoxExport
{
    public partial class ViewController
    {
        int iExportType, iForIndex, iTotFailedEmailsCount, iTotConvertedEmailsCount, iTotAttDeletedCount, iCurConvertedEMailsPerFolder,
            ProgressValue, Progress, ind, iFileCountForDispaly, iLibFlag, SelectedNamingCon, iFlag1, iUploadCount, Connection1AlertResponse,
            iTotFoldersSkippedCount, iCurMsgFilesCount, iTotalMessages, iSingleCsv, num, iTab3Check1SizeCheckType, iAdminCSVButtonClickFlag,
            iCurThreadCount, flag12, IMAPAppendAlertReturnFlag, iTotAttDeletedEmailsCount, iExtractAttFlag, iAlertFlag, iAlert1Flag, iErrorFlag,
            MainThreadCompleteFlag, iTotMsgFilesCount, iBKMode, strTempFolderLen;
        double IntermediateProgress, dTab3Check1SizeCheckDouble, dTab3AttSizeCheckDouble1;
        string DFP, strProductType, IMAPDestPath, Tab1SourceEmail, strUserEmail, selectedLang, IMAPEmailDest, TBPP, strDestFilePathTab3,
            strCsvFileName, EWSEmail, IMAPPortDest, IMAPHostDest, MailBeeDelimeter, filePathExportEmail, Tab1SourceHost, strOffice365URINameTarget,
            Tab1SourcePort, fileNameExportEmail, EWSPass, strCsvAttDir, EWSServer, strFromCtrl, strSubCtrl, curFolder, OLMDestPath,
            strOffice365URINameSource, IMAPPassDest, strOffice365URIName, strDestFilePathForDisplay, Tab1PortG, Tab1HostG, Tab2StatusText,
            strExpString, strTempFolder, NextBatchModeEmail;
        bool StopFlag, bDF, bIsThreadRunning, Connection1AlertFlag, ChangeLangFlag, bMainThreadComplete, SkipFile, T3C1, T3C2, T3C22, T3C11,
            T3C12, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, bPDFFlag, bPDFFlag1, bFilter5, bFilter6, bFilter7, bFilter8, bFilter61, bFilter62,
            bFilter63, bFilter64, bFilter71, bPMailBox, bAMailBox, EmptyFolderFlag, HostHideFlag, bAdminFlag, bResume, bDropBoxAuth,
            bGoogleDriveAuth, bEnableHost, sourceLoginFlag, downButton, bIncBackup, iTab1SourceConnectionStatus;
        DateTime nsDate1, nsDate2;
        List<int> FailedList = new List<int>(), FailedListR = new List<int>(), NewFailedList = new List<int>();
        List<string> curFolderList = new List<string>(), FailedSub = new List<string>(), FailedDate = new List<string>(),
            FilterExt = new List<string>(), UserExtList = new List<string>(), inputList = new List<string>(), TotOtherCountList = new List<string>();
        Imap objMailBeeDest, objMailBee;
        ImapClient imapClientDest, imapClient;
        IEWSClient Client;
        ExchangeMailboxInfo mailboxInfo;
        ExchangeFolderInfo RootFolder;
        OAuthNetworkCredential credentialsSource, credentialsTarget;
        string[] uriContactsList, uriCalendarList, uriTaskList, MailboxesAdminS;
        FolderInfo folderInfo_Write;
        MboxrdStorageWriter mboxrdStorageWriter, mboxrdStorageWriterTB;
        FileStream writeStream, writeStreamTB;
        IPublicClientApplication publicClientAppBkpSource, publicClientAppBkpTarget;
        Tab1TableDataSource Tab1DataSourceObj;
        Tab4TableDataSource Tab4DataSourceObj;
        Node nodeTreeRoot;

        // The report page's status line, then its table.
        void UpdateExportStatus(string strStatus)
        {
            Tab4StatusText.StringValue = strStatus;
            UpdateExportStatus();
        }

        // Collects the options page into the values the workers pass to CheckMessageSave and the
        // address lists it reads; false (an invalid size) keeps the export from starting.
        public bool GetTab3Filters()
        {
            bool On(NSButton b) => T3C1 && b.State == NSCellStateValue.On;
            T3C1 = Tab3Check1.State == NSCellStateValue.On;
            T3C11 = On(Tab3Check1DateRangeCheck); T3C12 = On(Tab3Check1FromCheck); T3C13 = On(Tab3Check1ToCheck); T3C14 = On(Tab3Check1SubCheck);
            T3C15 = On(Tab3Check1CcCheck); T3C16 = On(Tab3Check1BccCheck); T3C17 = On(Tab3Check1BodyCheck); T3C18 = On(Tab3Check1SizeCheck);
            strFromCtrl = Tab3Check1FromText.StringValue.Trim();
            strSubCtrl = Tab3Check1SubText.StringValue.Trim();
            Constants.exporter.ToEmailAddress(Tab3Check1ToText.StringValue.Trim());
            Constants.exporter.CcEmailAddress(Tab3Check1CcText.StringValue.Trim());
            Constants.exporter.BccEmailAddress(Tab3Check1BccText.StringValue.Trim());
            Constants.exporter.BodyEmailAddress(Tab3Check1BodyText.StringValue.Trim());
            if (T3C11)
            {
                nsDate1 = new DateTime(int.Parse(SYear.SelectedItem.Title), (int)SMonth.IndexOfSelectedItem + 1, int.Parse(SDate.SelectedItem.Title));
                nsDate2 = new DateTime(int.Parse(EYear.SelectedItem.Title), (int)EMonth.IndexOfSelectedItem + 1, int.Parse(EDate.SelectedItem.Title));
            }
            if (T3C18)
            {
                if (!double.TryParse(Tab3Check1SizeText.StringValue, out dTab3Check1SizeCheckDouble))
                {
                    new NSAlert { AlertStyle = NSAlertStyle.Warning, MessageText = ConstantsDll.SEVENONE, Icon = NSImage.ImageNamed(NSImageName.Caution) }.RunModal();
                    return false;
                }
                iTab3Check1SizeCheckType = (int)Tab3Check1SizePopup.IndexOfSelectedItem + 1; // KB 1, MB 2 (CheckMessageSave)
            }
            T3C2 = Tab3Check2.State == NSCellStateValue.On;
            T3C22 = T3C2 && Tab3Check22.State == NSCellStateValue.On;
            return GetAttSettings();
        }

        // The help links' colour when the window is not in the light appearance (iBKMode 1).
        void darkmode()
        {
            foreach (var b in new[] { Tab1Box1PassHelp, Tab1Help1, SourceAdminFlagHelp })
            {
                var text = new NSMutableAttributedString(b.Cell.Title);
                text.AddAttribute(NSStringAttributeKey.ForegroundColor, NSColor.FromCalibratedRgb(5, 122, 236), new NSRange(0, b.Cell.Title.Length));
                b.Cell.AttributedTitle = text;
            }
        }
    }
}
