/*
 * Handles the start, stop and filter controls of the backup screen. Tab2StartBackupClick works in
 * one of three modes. In batch mode it hands off at once. When the button reads "Next", it
 * relabels the start buttons, locks the inputs and analyses the selected tree in a background
 * worker. Otherwise it clears the shared Constants lists, copies checkbox states into fields,
 * collects the selected folders and checks the chosen destination, then starts one
 * BackgroundWorker whose DoWork handler depends on the combo title, selectedSource and
 * iExportType. The Tab3 handlers enable or disable dependent filter controls. Undefining DEBUG
 * drops DEBUG-conditional code from this file.
 */
#undef DEBUG

using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Resources;
using System.Security.AccessControl;
using System.Security.Principal;
using Aspose.Words;
using AppKit;
using Foundation;
using MailBee.Mime;
using MailBee.ImapMail;
using MacMBoxExport;
using System.Net.Mime;
using Aspose.Email.Mapi;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Graph.Models;
using Microsoft.Graph.Models.ODataErrors;
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.Kiota.Authentication.Azure;
using Azure;
using Microsoft.Identity.Client;
using Microsoft.Graph;
using System.Net.Mail;
using Microsoft.Graph.Users.Item.SendMail;
using Microsoft.Graph.Models.Security;
using ObjCRuntime;
using HtmlAgilityPack;
using System.Web;
using StreamWriter = System.IO.StreamWriter;
using System.Timers;
namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Every alert path returns before any worker is created, so a failed check never leaves a
        /// background job running.
        /// </summary>
        [Action("Tab2StartBackupClick:")]
        void Tab2StartBackupClick(Foundation.NSObject sender)
        {
            // Batch mode skips every check below and leaves all interface state to
            // Tab2StartBackupClickBatchMode.
            if (ConstantsDll.bBatchModeFlag)
            {
                Tab2StartBackupClickBatchMode();
                return;
            }
            // The admin status text is cleared and AdminCsv hidden on every non-batch click, in
            // both stages.
            AdminLabel.StringValue = "";
            AdminCsv.Hidden = true;
            // The "Next" title marks the first stage. The button is relabelled to the action the
            // next click will run, and the method returns after starting the analysis, so none of
            // the checks further down run on this pass.
            if (Tab2StartBackup.Title == "Next")
            {
                AdminLabel.StringValue = "";
                iOfficeAdminCount = ConstantsDll.ZEDL;
                // The label depends on the destination title: TENTWOFOUR gives "Delete",
                // TENTWOFIVE gives "Start Extraction" and any other title gives "Start Backup".
                // Both tabs get the same title so their buttons stay in step.
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFOUR)
                {
                    Tab2StartBackup.Title = "Delete";
                    Tab3StartBackup.Title = "Delete";
                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFIVE)
                {
                    Tab2StartBackup.Title = "Start Extraction";
                    Tab3StartBackup.Title = "Start Extraction";
                }
                else
                {
                    Tab2StartBackup.Title = "Start Backup";
                    Tab3StartBackup.Title = "Start Backup";
                }
                // Both start buttons are disabled while the analysis runs; nothing in this method
                // enables them again.
                Tab2WaitCursor.StartAnimation(this);
                Tab2StartBackup.Enabled = false;
                Tab3StartBackup.Enabled = false;
                // Users are analysed only for source FO when bIAmAdminFlagS is set and
                // iOfficeAdminCount equals 1. That branch also locks the path browse button and
                // path text, while the folder branch leaves them enabled.
                if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS && iOfficeAdminCount == 1)
                {
                    Tab2WaitMessage2.StringValue = "Analysing users. Please wait...";
                    Tab2Combo.Enabled = false;
                    DestPathField.Enabled = false;
                    Tab2Box1DestPathBrowseBT.Enabled = false;
                    Tab2Box1DestPathText.Enabled = false;
                }
                else
                {
                    Tab2WaitMessage2.StringValue = "Analysing folders. Please wait...";
                    Tab2Combo.Enabled = false;
                    DestPathField.Enabled = false;
                    Tab2Box1DestPathBrowseBT.Enabled = true;
                    Tab2Box1DestPathText.Enabled = true;
                }
                // During analysis the Stop button is shown and enabled, so Tab2StopButtonClick can
                // be used while the tree is being filled.
                Tab2WaitMessage.StringValue = "";
                Tab2StopButton.Hidden = false;
                Tab2StopButton.Enabled = true;
                // The admin user list is emptied before GetSelectedItemsAdmin refills it from
                // nodeTree, so users from an earlier click do not carry into this analysis.
                Constants.exporter.OfficeAdminUserList.Clear();
                GetSelectedItemsAdmin(nodeTree);
                // The tree analysis runs off the UI thread. Only DoWork is wired, so no completion
                // handler is attached here.
                BackgroundWorker bw1 = new BackgroundWorker();
                bw1.DoWork += new DoWorkEventHandler(Tab1NextThread_FillTreeData);
                bw1.RunWorkerAsync();
                return;
            }
            // Second stage: every shared selection list is cleared so that GetSelectedItems below
            // rebuilds them from the current tree alone. Without this, entries from an earlier run
            // would remain in the lists alongside the new ones.
            Constants.exporter.inputListFin.Clear();
            Constants.inputListFinFID.Clear();
            Constants.exporter.inputListAEmail.Clear();
            Constants.exporter.inputListFidAd.Clear();
            Constants.exporter.inputListFinRoot.Clear();
            Constants.exporter.TotEMailsPerFolderCountList.Clear();
            Constants.exporter.inputListFinArchFlag.Clear();
            Constants.exporter.inputListFinUserEmail.Clear();
            // The combo and path field locked during the "Next" stage are opened again here.
            Tab2Combo.Enabled = true;
            DestPathField.Enabled = true;
            // Each checkbox is read into its field on every click, so the flags describe the boxes
            // as they were when this run was started.
            if (Tab2DefaultFolder.State == NSCellStateValue.Off)
            {
                bDF = false;
            }
            else
            {
                bDF = true;
            }
            if (Tab2AdminRadio.State == NSCellStateValue.Off)
            {
                bAdminFlag = false;
            }
            else
            {
                bAdminFlag = true;
            }
            // With the language box off, selectedLang falls back to ConstantsDll.NINEONE instead
            // of the popup's title.
            if (ChangeLangCheck.State == NSCellStateValue.On)
            {
                ChangeLangFlag = true;
                selectedLang = ChangeLangPopup.SelectedItem.Title;
            }
            else
            {
                ChangeLangFlag = false;
                selectedLang = ConstantsDll.NINEONE;
            }
            if (Tab2Box4PCheck.State == NSCellStateValue.Off)
            {
                bPMailBox = false;
            }
            else
            {
                bPMailBox = true;
            }
            if (Tab2Box4ACheck.State == NSCellStateValue.Off)
            {
                bAMailBox = false;
            }
            else
            {
                bAMailBox = true;
            }
            // The PDF flags are refreshed only for the TENTWOTWO and TENTWOTHREE titles. For any
            // other title, bPDFFlag and bPDFFlag1 keep whatever values an earlier run left.
            // bPDFFlag1 is mirrored into ConstantsDll so the static copy always matches the field.
            if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOTWO)
            {
                if (Tab2PdfCheck1.State == NSCellStateValue.On)
                {
                    bPDFFlag = true;
                }
                else
                {
                    bPDFFlag = false;
                }
                if (Tab2PdfCheck2.State == NSCellStateValue.On)
                {
                    bPDFFlag1 = true;
                    ConstantsDll.bPDFFlag1 = true;
                }
                else
                {
                    bPDFFlag1 = false;
                    ConstantsDll.bPDFFlag1 = false;
                }
            }
            if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOTHREE)
            {
                if (Tab2PdfCheck1.State == NSCellStateValue.On)
                {
                    bPDFFlag = true;
                }
                else
                {
                    bPDFFlag = false;
                }
                if (Tab2PdfCheck2.State == NSCellStateValue.On)
                {
                    bPDFFlag1 = true;
                    ConstantsDll.bPDFFlag1 = true;
                }
                else
                {
                    bPDFFlag1 = false;
                    ConstantsDll.bPDFFlag1 = false;
                }
            }
            // GetSelectedItems fills Constants.exporter.inputListFin from nodeTree. When that
            // list's count is not above ConstantsDll.ZEDL, the run stops with a warning.
            GetSelectedItems(nodeTree);
            if (Constants.exporter.inputListFin.Count <= ConstantsDll.ZEDL)
            {
                NSAlert alert6 = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "You have not selected any files or folders.",
                    MessageText = "Missing User Input"
                };
                alert6.RunModal();
                return;
            }
            // The numeric export type derived from the combo title drives the host defaults and
            // the choice of worker further down.
            iExportType = Constants.exporter.GetSelectedExportType(Tab2Combo.SelectedItem.Title);
            // Attachment settings are gathered only for TENTWOFOUR and ONEONEONE. A false return
            // from GetAttSettings ends the click with no alert shown here.
            if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFOUR || Tab2Combo.SelectedItem.Title == ConstantsDll.ONEONEONE)
            {
                if (!GetAttSettings())
                {
                    return;
                }
            }
            // These titles need login details instead of a local path, and they end in a login
            // worker. Every other title goes to the path branch in the outer else below.
            if (Tab2Combo.SelectedItem.Title == ConstantsDll.MI || Tab2Combo.SelectedItem.Title == ConstantsDll.MG || Tab2Combo.SelectedItem.Title == ConstantsDll.SG || Tab2Combo.SelectedItem.Title == ConstantsDll.UO || Tab2Combo.SelectedItem.Title == ConstantsDll.ER || Tab2Combo.SelectedItem.Title == ConstantsDll.AY || Tab2Combo.SelectedItem.Title == ConstantsDll.FOS || Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN || Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY || Tab2Combo.SelectedItem.Title == ConstantsDll.MH)
            {
                // Titles other than FOS, NINETEEN and TWENTY take their credentials from the
                // Tab2Box3 fields. The password may be empty only for UO and MH, and only MI also
                // requires host and port.
                if (Tab2Combo.SelectedItem.Title != ConstantsDll.FOS && Tab2Combo.SelectedItem.Title != ConstantsDll.NINETEEN && Tab2Combo.SelectedItem.Title != ConstantsDll.TWENTY)
                {
                    if (Tab2Box3EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
                    {
                        NSAlert alert6 = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " email address.",
                            MessageText = "Missing Email"
                        };
                        alert6.RunModal();
                        return;
                    }
                    if (Tab2Combo.SelectedItem.Title != ConstantsDll.UO && Tab2Combo.SelectedItem.Title != ConstantsDll.MH && Tab2Box3PassEdit.StringValue.Length == ConstantsDll.ZEDL)
                    {
                        NSAlert alert6 = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " password.",
                            MessageText = "Missing Password"
                        };
                        alert6.RunModal();
                        return;
                    }
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.MI)
                    {
                        if (Tab2Box3HostEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            NSAlert alert6 = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " host.",
                                MessageText = "Missing Host"
                            };
                            alert6.RunModal();
                            return;
                        }
                        if (Tab2Box3PortEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            NSAlert alert6 = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " port.",
                                MessageText = "Missing Port"
                            };
                            alert6.RunModal();
                            return;
                        }
                    }
                    // Email and password are stored trimmed, so spaces around the typed values are
                    // not passed on.
                    IMAPEmailDest = Tab2Box3EmailEdit.StringValue.Trim();
                    IMAPPassDest = Tab2Box3PassEdit.StringValue.Trim();
                }
                else
                {
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.UO || Tab2Combo.SelectedItem.Title == ConstantsDll.MH)
                    {
                        if (Tab2Box4EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            NSAlert alert6 = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " email address",
                                MessageText = "Missing Server"
                            };
                            alert6.RunModal();
                            return;
                        }
                        EWSServer = "";
                        EWSEmail = Tab2Box4EmailEdit.StringValue.Trim();
                        EWSPass = "";
                    }
                    // FOS needs only an address from Tab2Box4; the server and password fields are
                    // stored as empty strings.
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.FOS)
                    {
                        if (Tab2Box4EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            NSAlert alert6 = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " email address",
                                MessageText = "Missing Server"
                            };
                            alert6.RunModal();
                            return;
                        }
                        EWSServer = "";
                        EWSEmail = Tab2Box4EmailEdit.StringValue.Trim();
                        EWSPass = "";
                    }
                    // NINETEEN and TWENTY require address, password and server from Tab2Box4. They
                    // are checked in that order, so the first missing one is the field reported.
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN || Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY)
                    {
                        if (Tab2Box4EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            NSAlert alert6 = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " login details",
                                MessageText = "Missing Server"
                            };
                            alert6.RunModal();
                            return;
                        }
                        if (Tab2Box4PassEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            NSAlert alert6 = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " password",
                                MessageText = "Missing Server"
                            };
                            alert6.RunModal();
                            return;
                        }
                        if (Tab2Box4ServerEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            NSAlert alert6 = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " server name.",
                                MessageText = "Missing Server"
                            };
                            alert6.RunModal();
                            return;
                        }
                        EWSServer = Tab2Box4ServerEdit.StringValue.Trim();
                        EWSEmail = Tab2Box4EmailEdit.StringValue.Trim();
                        EWSPass = Tab2Box4PassEdit.StringValue.Trim();
                    }
                }
                // Types 14, 15, 18 and 19 use a fixed host and ConstantsDll.IMAP_PORT, and an
                // address without "@" gets the matching suffix appended. For example, type 14 with
                // "user" entered stores "user" + ConstantsDll.GMAIL_ID. Types not listed leave
                // IMAPHostDest and IMAPPortDest unchanged.
                if (iExportType == 14)
                {
                    IMAPHostDest = ConstantsDll.GMAIL_HOST;
                    IMAPPortDest = ConstantsDll.IMAP_PORT;
                    if (IMAPEmailDest.LastIndexOf("@") == -1)
                    {
                        IMAPEmailDest = IMAPEmailDest + ConstantsDll.GMAIL_ID;
                    }
                }
                else if (iExportType == 15)
                {
                    IMAPHostDest = ConstantsDll.GMAIL_HOST;
                    IMAPPortDest = ConstantsDll.IMAP_PORT;
                    if (IMAPEmailDest.LastIndexOf("@") == -1)
                    {
                        IMAPEmailDest = IMAPEmailDest + ConstantsDll.GMAIL_ID;
                    }
                }
                else if (iExportType == 16)
                {
                    // Type 16 reads the address from Tab2Box4 into EWSEmail again; no host or port
                    // is set for it.
                    EWSEmail = Tab2Box4EmailEdit.StringValue.Trim();
                }
                else if (iExportType == 17)
                {
                    // Types 17 and 23 get no suffix. An address without "@" is rejected, and a
                    // valid one is copied with the Tab2Box3 password into the EWS fields, which
                    // feed the EWS login worker chosen below for these types.
                    IMAPHostDest = ConstantsDll.OUTLOOK_HOST;
                    IMAPPortDest = ConstantsDll.IMAP_PORT;
                    if (IMAPEmailDest.LastIndexOf("@") == -1)
                    {
                        NSAlert alert6 = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            InformativeText = "Please enter a valid email id",
                            MessageText = "Wrong Email Id"
                        };
                        alert6.RunModal();
                        return;
                    }
                    EWSEmail = IMAPEmailDest;
                    EWSPass = Tab2Box3PassEdit.StringValue.Trim();
                }
                else if (iExportType == 18)
                {
                    IMAPHostDest = ConstantsDll.REDIFF_HOST;
                    IMAPPortDest = ConstantsDll.IMAP_PORT;
                    if (IMAPEmailDest.LastIndexOf("@") == -1)
                    {
                        IMAPEmailDest = IMAPEmailDest + ConstantsDll.REDIFF_ID;
                    }
                }
                else if (iExportType == 19)
                {
                    IMAPHostDest = ConstantsDll.YAHOO_HOST;
                    IMAPPortDest = ConstantsDll.IMAP_PORT;
                    if (IMAPEmailDest.LastIndexOf("@") == -1)
                    {
                        IMAPEmailDest = IMAPEmailDest + ConstantsDll.YAHOO_ID;
                    }
                }
                else if (iExportType == 13)
                {
                    // Type 13 takes the host and port from the Tab2Box3 fields as typed, trimmed.
                    IMAPHostDest = Tab2Box3HostEdit.StringValue.Trim();
                    IMAPPortDest = Tab2Box3PortEdit.StringValue.Trim();
                }
                else if (iExportType == 23)
                {
                    IMAPHostDest = ConstantsDll.OUTLOOK_HOST;
                    IMAPPortDest = ConstantsDll.IMAP_PORT;
                    if (IMAPEmailDest.LastIndexOf("@") == -1)
                    {
                        NSAlert alert6 = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            InformativeText = "Please enter a valid email id",
                            MessageText = "Wrong Email Id"
                        };
                        alert6.RunModal();
                        return;
                    }
                    EWSEmail = IMAPEmailDest;
                    EWSPass = Tab2Box3PassEdit.StringValue.Trim();
                }
                // A false result from GetTab3Filters stops the run. An exception thrown inside it
                // is only logged with the VC.T2SBC02.001 tag, and the run then continues.
                try
                {
                    if (!GetTab3Filters())
                    {
                        return;
                    }
                }
                catch (Exception ex41)
                {
                    string message412 = String.Format(ConstantsDll.ERROR_FORMAT, ex41);
                    LogDll.WriteErrorLog(" " + message412 + " in VC.T2SBC02.001");
                }
                Tab2WaitCursor.Hidden = false;
                Tab2WaitCursor.StartAnimation(this);
                // Types 22 and 26 leave the word "server" out of the wait message.
                if (iExportType == 22 || iExportType == 26)
                {
                    Tab2WaitMessage2.StringValue = "Connecting to " + Tab2Combo.SelectedItem.Title + ". Please wait...";
                }
                else
                {
                    Tab2WaitMessage2.StringValue = "Connecting to " + Tab2Combo.SelectedItem.Title + " server. Please wait...";
                }
                // During login the Stop button and the secondary message are hidden, unlike during
                // the "Next" analysis.
                Tab2WaitMessage.StringValue = "";
                Tab2WaitMessage.Hidden = true;
                Tab2StopButton.Hidden = true;
                // The naming convention is stored as the index of the selected item, not its
                // title, so item order in Tab2Combo2 matters.
                SelectedNamingCon = (int)Tab2Combo2.IndexOfSelectedItem;
                // StopFlag is cleared before the worker starts, whatever an earlier run left in
                // it.
                StopFlag = false;
                HideXButton();
                Tab4ProgressBar.DoubleValue = ConstantsDll.ZEDL;
                // The progress step per selected entry is ConstantsDll.ONHUDL divided by the
                // inputListFin count, so more selected folders give a smaller step each.
                ProgressValue = ConstantsDll.ONHUDL / Constants.exporter.inputListFin.Count;
                BackgroundWorker bw1 = new BackgroundWorker();
                // Types 16, 22, 26, 17 and 23 log in through Tab2_EWSLoginThread; every other
                // account type uses Tab2_IMAPLoginThread.
                if (iExportType == 16 || iExportType == 22 || iExportType == 26 || iExportType == 17 || iExportType == 23)
                {
                    bw1.DoWork += new DoWorkEventHandler(Tab2_EWSLoginThread);
                }
                else
                {
                    bw1.DoWork += new DoWorkEventHandler(Tab2_IMAPLoginThread);
                }
                bw1.RunWorkerAsync();
            }
            else
            {
                // In the path branch, only the emptiness of the path field is checked here; the
                // dated output folder is created further down.
                if (DestPathField.StringValue.Length == ConstantsDll.ZEDL)
                {
                    NSAlert alert6 = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "You have not selected destination path.",
                        MessageText = "Missing Path"
                    };
                    alert6.RunModal();
                    return;
                }
                // The results table is emptied and bound again to Tab4DataSourceObj and a new
                // delegate, so rows from a previous run are not shown next to new ones.
                Tab4DataSourceObj.Tab4TableList.Clear();
                this.Tab4Table.DataSource = (INSTableViewDataSource)Tab4DataSourceObj;
                this.Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);
                this.Tab4Table.ReloadData();
                Tab4ProgressBar.DoubleValue = ConstantsDll.ZEDL;
                ProgressValue = ConstantsDll.ONHUDL / Constants.exporter.inputListFin.Count;
                iExportType = Constants.exporter.GetSelectedExportType(Tab2Combo.SelectedItem.Title);
                SelectedNamingCon = (int)Tab2Combo2.IndexOfSelectedItem;
                StopButton.Title = "Stop";
                EmailBackupReportsClick(this);
                StopFlag = false;
                DateTime tempNow = DateTime.Now;
                // tempDate is entry 15 of the current culture's DateTime format list for this
                // moment, so the suffix follows the user's locale. DFP joins strDestFilePathTab3,
                // ConstantsDll.SLASH and that stamp, giving each run its own folder name.
                string tempDate = tempNow.GetDateTimeFormats()[15];
                DFP = strDestFilePathTab3 + ConstantsDll.SLASH + tempDate;
                // No local folder is made for the titles listed here. For TENTWOFOUR the folder is
                // made only when bFilter8 is set. Every other title also records DFP in
                // filePathExportEmail.
                if (Tab2Combo.SelectedItem.Title != ConstantsDll.MI && Tab2Combo.SelectedItem.Title != ConstantsDll.BT && Tab2Combo.SelectedItem.Title != ConstantsDll.MG && Tab2Combo.SelectedItem.Title != ConstantsDll.SG && Tab2Combo.SelectedItem.Title != ConstantsDll.FOS && Tab2Combo.SelectedItem.Title != "Outlook" && Tab2Combo.SelectedItem.Title != "Rediffmail" && Tab2Combo.SelectedItem.Title != "Yahoo" && Tab2Combo.SelectedItem.Title != ConstantsDll.NINETEEN && Tab2Combo.SelectedItem.Title != ConstantsDll.TWENTY && Tab2Combo.SelectedItem.Title != ConstantsDll.MH)
                {
                    try
                    {
                        if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFOUR)
                        {
                            if (bFilter8)
                            {
                                System.IO.Directory.CreateDirectory(DFP);
                            }
                        }
                        else
                        {
                            System.IO.Directory.CreateDirectory(DFP);
                            filePathExportEmail = DFP;
                        }
                    }
                    catch (Exception ex03)
                    {
                        // If the dated folder cannot be created, the error is logged and DFP falls
                        // back to strDestFilePathTab3 itself, so the run still goes ahead in the
                        // chosen root.
                        string message03 = String.Format(ConstantsDll.ERROR_FORMAT, ex03);
                        LogDll.WriteErrorLog(" " + message03 + " in VC.NextButtonClick03 func");
                        DFP = strDestFilePathTab3;
                    }
                }
                HideXButton();
                try
                {
                    // Unlike the account branch, a false filter result here also opens the filter
                    // options through FilterOptionsClick before returning.
                    if (!GetTab3Filters())
                    {
                        FilterOptionsClick(this);
                        return;
                    }
                }
                catch (Exception ex41)
                {
                    string message411 = String.Format(ConstantsDll.ERROR_FORMAT, ex41);
                    LogDll.WriteErrorLog(" " + message411 + " in VC.T2SBC02");
                }
                BackgroundWorker bw1 = new BackgroundWorker();
                // selectedSource is checked before iExportType. Sources FO, NINETEEN and TWENTY
                // use bkThreadTab4Next_DoWorkSourceOffice365 only when bIAmAdminFlagS is set, and
                // UO and MH always use bkThreadTab4Next_DoWorkSO. Only after that do types 16, 22,
                // 26 or 17, 23 pick their handlers, and anything else uses
                // bkThreadTab4Next_DoWork.
                if (selectedSource == ConstantsDll.FO || selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
                {
                    if (bIAmAdminFlagS)
                    {
                        bw1.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSourceOffice365);
                    }
                    else
                    {
                        bw1.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSO);
                    }
                }
                else if (selectedSource == ConstantsDll.UO || selectedSource == ConstantsDll.MH) 
                {
                    bw1.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSO);
                }
                else if (iExportType == 16 || iExportType == 22 || iExportType == 26)
                {
                    bw1.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkOffice365);
                }
                else if (iExportType == 17 || iExportType == 23)
                {
                    bw1.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkTO);
                }
                else
                {
                    bw1.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
                }
                bw1.RunWorkerAsync();
            }
        }
        /// <summary>
        /// Asks for confirmation before setting Tab2StopFlag to 1. The dialog itself stops nothing.
        /// </summary>
        [Action("Tab2StopButtonClick:")]
        void Tab2StopButtonClick(Foundation.NSObject sender)
        {
            NSAlert alert3 = new NSAlert();
            alert3.AlertStyle = NSAlertStyle.Informational;
            alert3.InformativeText = "Are you sure, you want to stop ?";
            alert3.Icon = NSImage.ImageNamed(NSImageName.Caution);
            alert3.MessageText = "Abort";
            alert3.AddButton("Ok");
            alert3.AddButton("Cancel");
            // Only a return equal to ConstantsDll.ONTHDL sets the flag; any other return leaves it
            // as it was.
            if (alert3.RunModal() == ConstantsDll.ONTHDL)
            {
                Tab2StopFlag = 1;
            }
        }
        /// <summary>
        /// Master switch for the attachment filters. Turning it off disables every child control
        /// whatever its own box says. Turning it on first enables all children, then lets the
        /// extension and size handlers disable those whose own box is off.
        /// </summary>
        [Action("Tab3AttCheckClick:")]
        void Tab3AttCheckClick(Foundation.NSObject sender)
        {
            if (Tab3AttCheck.State == NSCellStateValue.On)
            {
                Tab3AttExtCheck.Enabled = true;
                Tab3AttDocCheck.Enabled = true;
                Tab3AttXlsCheck.Enabled = true;
                Tab3AttPdfCheck.Enabled = true;
                Tab3AttUserDefinedExtCheck.Enabled = true;
                Tab3AttUserDefinedExtCheckEdit.Enabled = true;
                Tab3AttSaveCheck.Enabled = true;
                Tab3AttSizeCheck.Enabled = true;
                Tab3AttSizeEdit.Enabled = true;
                Tab3AttSizeLabel.Enabled = true;
                // These calls must follow the blanket enable above. For example, with the size box
                // off, Tab3AttSizeEdit is first enabled by the block above and then disabled again
                // by Tab3AttSizeCheckClick. Tab3AttSaveCheck has no dependent control, so it needs
                // no such call.
                Tab3AttExtCheckClick(this);
                Tab3AttSizeCheckClick(this);
            }
            else
            {
                Tab3AttExtCheck.Enabled = false;
                Tab3AttDocCheck.Enabled = false;
                Tab3AttXlsCheck.Enabled = false;
                Tab3AttPdfCheck.Enabled = false;
                Tab3AttUserDefinedExtCheck.Enabled = false;
                Tab3AttUserDefinedExtCheckEdit.Enabled = false;
                Tab3AttSaveCheck.Enabled = false;
                Tab3AttSizeCheck.Enabled = false;
                Tab3AttSizeEdit.Enabled = false;
                Tab3AttSizeLabel.Enabled = false;
            }
        }
        /// <summary>
        /// Enables the type boxes and the custom extension field only while the extension box is
        /// on. Calling Tab3AttUserDefinedExtCheckClick afterwards disables the custom field again
        /// when its own box is off.
        /// </summary>
        [Action("Tab3AttExtCheckClick:")]
        void Tab3AttExtCheckClick(Foundation.NSObject sender)
        {
            if (Tab3AttExtCheck.State == NSCellStateValue.On)
            {
                Tab3AttDocCheck.Enabled = true;
                Tab3AttXlsCheck.Enabled = true;
                Tab3AttPdfCheck.Enabled = true;
                Tab3AttUserDefinedExtCheck.Enabled = true;
                Tab3AttUserDefinedExtCheckEdit.Enabled = true;
                Tab3AttUserDefinedExtCheckClick(this);
            }
            else
            {
                Tab3AttDocCheck.Enabled = false;
                Tab3AttXlsCheck.Enabled = false;
                Tab3AttPdfCheck.Enabled = false;
                Tab3AttUserDefinedExtCheck.Enabled = false;
                Tab3AttUserDefinedExtCheckEdit.Enabled = false;
            }
        }
        /// <summary>
        /// Shows ConstantsDll.Att_HELP in a modal alert. Any exception is logged with the
        /// VC.T3AEHC01 tag instead of leaving the click handler.
        /// </summary>
        [Action("Tab3AttExtHelpClick:")]
        void Tab3AttExtHelpClick(Foundation.NSObject sender)
        {
            try
            {
                NSAlert alert6 = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.ApplicationIcon),
                    MessageText = "Help",
                    InformativeText = ConstantsDll.Att_HELP
                };
                alert6.RunModal();
            }
            catch (Exception ex02)
            {
                string message02 = String.Format(ConstantsDll.ERROR_FORMAT, ex02);
                LogDll.WriteErrorLog(" " + message02 + " in VC.T3AEHC01");
            }
        }
        [Action("Tab3AttSaveCheckClick:")]
        void Tab3AttSaveCheckClick(Foundation.NSObject sender)
        {
        }
        /// <summary>
        /// The size edit and its label follow the size checkbox. Tab3AttCheckClick also calls this
        /// after its blanket enable.
        /// </summary>
        [Action("Tab3AttSizeCheckClick:")]
        void Tab3AttSizeCheckClick(Foundation.NSObject sender)
        {
            if (Tab3AttSizeCheck.State == NSCellStateValue.On)
            {
                Tab3AttSizeEdit.Enabled = true;
                Tab3AttSizeLabel.Enabled = true;
            }
            else
            {
                Tab3AttSizeEdit.Enabled = false;
                Tab3AttSizeLabel.Enabled = false;
            }
        }
        /// <summary>
        /// Called directly and from Tab3AttExtCheckClick, so the custom extension field always
        /// follows its own box once the parent boxes are on.
        /// </summary>
        [Action("Tab3AttUserDefinedExtCheckClick:")]
        void Tab3AttUserDefinedExtCheckClick(Foundation.NSObject sender)
        {
            if (Tab3AttUserDefinedExtCheck.State == NSCellStateValue.On)
            {
                Tab3AttUserDefinedExtCheckEdit.Enabled = true;
            }
            else
            {
                Tab3AttUserDefinedExtCheckEdit.Enabled = false;
            }
        }
        /// <summary>
        /// The Bcc text field is editable only while its checkbox is on; the Body and Cc handlers
        /// below follow the same rule for their fields.
        /// </summary>
        [Action("Tab3BccClick:")]
        void Tab3BccClick(Foundation.NSObject sender)
        {
            if (Tab3Check1BccCheck.State == NSCellStateValue.On)
            {
                Tab3Check1BccText.Enabled = true;
            }
            else
            {
                Tab3Check1BccText.Enabled = false;
            }
        }
        [Action("Tab3BodyClick:")]
        void Tab3BodyClick(Foundation.NSObject sender)
        {
            if (Tab3Check1BodyCheck.State == NSCellStateValue.On)
            {
                Tab3Check1BodyText.Enabled = true;
            }
            else
            {
                Tab3Check1BodyText.Enabled = false;
            }
        }
        [Action("Tab3CcClick:")]
        void Tab3CcClick(Foundation.NSObject sender)
        {
            if (Tab3Check1CcCheck.State == NSCellStateValue.On)
            {
                Tab3Check1CcText.Enabled = true;
            }
            else
            {
                Tab3Check1CcText.Enabled = false;
            }
        }
        /// <summary>
        /// Shows ConstantsDll.Bcc_HELP in a modal alert. Any exception is logged with the T3C1BHC01
        /// tag instead of leaving the handler.
        /// </summary>
        [Action("Tab3Check1BccHelpClick:")]
        void Tab3Check1BccHelpClick(Foundation.NSObject sender)
        {
            try
            {
                NSAlert alert6 = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.ApplicationIcon),
                    MessageText = "Bcc Help",
                    InformativeText = ConstantsDll.Bcc_HELP
                };
                alert6.RunModal();
            }
            catch (Exception ex06)
            {
                string message06 = String.Format(ConstantsDll.ERROR_FORMAT, ex06);
                LogDll.WriteErrorLog(" " + message06 + " in T3C1BHC01");
            }
        }
        /// <summary>
        /// Shows ConstantsDll.Body_HELP in a modal alert.
        /// </summary>
        [Action("Tab3Check1BodyHelpClick:")]
        void Tab3Check1BodyHelpClick(Foundation.NSObject sender)
        {
            try
            {
                NSAlert alert6 = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.ApplicationIcon),
                    MessageText = "Body Help",
                    InformativeText = ConstantsDll.Body_HELP
                };
                alert6.RunModal();
            }
            catch (Exception ex06)
            {
                string message06 = String.Format(ConstantsDll.ERROR_FORMAT, ex06);
                // This uses the same T3C1BHC01 tag as the Bcc help handler, so a log entry with
                // that tag can come from either handler.
                LogDll.WriteErrorLog(" " + message06 + " in T3C1BHC01");
            }
        }
        /// <summary>
        /// Shows ConstantsDll.Cc_HELP in a modal alert. Exceptions are logged with the T3C1CHC01
        /// tag.
        /// </summary>
        [Action("Tab3Check1CcHelpClick:")]
        void Tab3Check1CcHelpClick(Foundation.NSObject sender)
        {
            try
            {
                NSAlert alert6 = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.ApplicationIcon),
                    MessageText = "Cc Help",
                    InformativeText = ConstantsDll.Cc_HELP
                };
                alert6.RunModal();
            }
            catch (Exception ex06)
            {
                string message06 = String.Format(ConstantsDll.ERROR_FORMAT, ex06);
                LogDll.WriteErrorLog(" " + message06 + " in T3C1CHC01");
            }
        }
    }
}
