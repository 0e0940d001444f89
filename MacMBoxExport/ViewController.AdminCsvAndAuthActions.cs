/*
 * Drives the setup, filter and report screens of the backup window. Each [Action] method runs on
 * the main thread when its control is used, and it reads or writes the outlets and shared fields
 * such as the destination path and the sign-in flags. Choosing an administrator CSV loads users
 * through Constants.exporter, then hands the enumeration to a BackgroundWorker; a click flag
 * blocks a second load while the first is being set up. Cloud sign-in goes through DropBoxImplDll
 * or GoogleDriveAPIV3Dll, and Google Drive profiles are kept apart by renaming token files in a
 * per-user folder. The date handlers keep the end-day popup within the chosen month, and the
 * sidebar handlers switch TabView pages.
 */
using System;

using AppKit;
using Foundation;
using System.Collections.Generic;
using MailBee.ImapMail;
using Dropbox.Api;
using System.ComponentModel;
using System.IO;
using NReco.Csv;
using Microsoft.Identity.Client;
using Microsoft.Graph;
using System.Diagnostics;
using System.Runtime;
using MacMBoxExport;
using System.Linq;
using Aspose.Email.Mapi;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Outlets bound by Interface Builder; they are set only after the view is loaded, so the
        /// action methods below can use them, but a constructor cannot.
        /// </summary>
        [Outlet] private NSButton Tab3Check1CcCheck { get; set; }
        [Outlet] private NSButton Tab3Check1CcHelp { get; set; }
        [Outlet] private NSTextField Tab3Check1CcText { get; set; }
        [Outlet] private NSDatePicker Tab3Check1Date1 { get; set; }
        [Outlet] private NSDatePicker Tab3Check1Date2 { get; set; }
        [Outlet] private NSButton Tab3Check1DateRangeCheck { get; set; }
        [Outlet] private NSButton Tab3Check1FromCheck { get; set; }
        [Outlet] private NSButton Tab3Check1FromHelp { get; set; }
        [Outlet] private NSTextField Tab3Check1FromText { get; set; }
        [Outlet] private NSButton Tab3Check1SizeCheck { get; set; }
        [Outlet] private NSButton Tab3Check1SizeHelp { get; set; }
        [Outlet] private NSTextField Tab3Check1SizeLabel { get; set; }
        [Outlet] private NSPopUpButton Tab3Check1SizePopup { get; set; }
        [Outlet] private NSTextField Tab3Check1SizeText { get; set; }
        [Outlet] private NSButton Tab3Check1SubCheck { get; set; }
        [Outlet] private NSButton Tab3Check1SubHelp { get; set; }
        [Outlet] private NSTextField Tab3Check1SubText { get; set; }
        [Outlet] private NSButton Tab3Check1ToCheck { get; set; }
        [Outlet] private NSButton Tab3Check1ToHelp { get; set; }
        [Outlet] private NSTextField Tab3Check1ToText { get; set; }
        [Outlet] private NSButton Tab3Check2 { get; set; }
        [Outlet] private NSButton Tab3Check21 { get; set; }
        [Outlet] private NSButton Tab3Check22 { get; set; }
        [Outlet] private NSButton Tab3ExtractEmailCheck { get; set; }
        [Outlet] private NSButton Tab3ExtractEmailCheck1 { get; set; }
        [Outlet] private NSButton Tab3IncBackup { get; set; }
        [Outlet] private NSButton Tab3SingleVCF { get; set; }
        [Outlet] private NSButton Tab3StartBackup { get; set; }
        /// <summary>
        /// Tab4 controls form the progress and report page: counters, status texts, a progress bar
        /// and a four-column result table.
        /// </summary>
        [Outlet] private NSTabViewItem Tab4 { get; set; }
        [Outlet] private NSTextField Tab4FileCount { get; set; }
        [Outlet] private NSTextField Tab4FileCountStatusText { get; set; }
        [Outlet] private NSTextField Tab4FolderCountStatusText { get; set; }
        [Outlet] private NSTextField Tab4ItemCountStatusText { get; set; }
        [Outlet] private NSProgressIndicator Tab4ProgressBar { get; set; }
        [Outlet] private NSTextField Tab4StatusText { get; set; }
        [Outlet] private NSTextField Tab4StatusText2 { get; set; }
        [Outlet] private NSTextField Tab4StatusText3 { get; set; }
        [Outlet] private NSTableView Tab4Table { get; set; }
        [Outlet] private NSTableColumn Tab4TableColumn1 { get; set; }
        [Outlet] private NSTableColumn Tab4TableColumn2 { get; set; }
        [Outlet] private NSTableColumn Tab4TableColumn3 { get; set; }
        [Outlet] private NSTableColumn Tab4TableColumn4 { get; set; }
        [Outlet] private NSObject TabNew { get; set; }
        /// <summary>
        /// TabObj and TabView are separate tab views; the sidebar handlers below switch pages only
        /// on TabView.
        /// </summary>
        [Outlet] private NSTabView TabObj { get; set; }
        [Outlet] private NSTabView TabView { get; set; }

        /// <summary>
        /// Lets an administrator pick one CSV of accounts, loads it and, when it yields users,
        /// starts the enumeration worker.
        /// </summary>
        [Action("AdminCsvClick:")]
        private void AdminCsvClick(NSObject sender)
        {
            // Only NullReferenceException is caught here; any other exception leaves this method
            // uncaught.
            try
            {
                // The flag is 1 while a CSV is being chosen and loaded, so a second click shows an
                // info alert instead of opening a second panel.
                if (iAdminCSVButtonClickFlag == 1)
                {
                    NSAlert ErrorMessage = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "User enumeration from csv is already in progress...",
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        MessageText = "Info"
                    };
                    ErrorMessage.RunModal();
                    return;
                }
                else
                {
                    // Set before the modal panel opens, so clicks that arrive while the panel is
                    // up hit the guard above.
                    iAdminCSVButtonClickFlag = 1;
                    string strCsvFile = "";
                    var dlg = NSOpenPanel.OpenPanel;
                    dlg.CanChooseFiles = true;
                    dlg.AllowsMultipleSelection = false;
                    dlg.CanChooseDirectories = false;
                    // Restricts the panel to a single .csv file; directories cannot be chosen.
                    dlg.AllowedFileTypes = new string[] { "csv" };
                    // RunModal returns 1 when the user confirms, so Cancel falls through to the
                    // else branch, which only clears the flag.
                    if (dlg.RunModal() == 1)
                    {
                        // The spinner runs and the destination controls are locked while users are
                        // analysed; the stop button is shown so the run can be interrupted.
                        Tab2WaitCursor.StartAnimation(this);
                        Tab2WaitMessage2.StringValue = "Analysing users. Please wait...";
                        Tab2Combo.Enabled = false;
                        DestPathField.Enabled = false;
                        Tab2Box1DestPathBrowseBT.Enabled = false;
                        Tab2Box1DestPathText.Enabled = false;
                        Tab2StopButton.Enabled = true;
                        Tab2StopButton.Hidden = false;
                        // Multiple selection is off, so this loop runs at most once and strCsvFile
                        // ends up as the path of the chosen file.
                        foreach (NSUrl url in dlg.Urls)
                        { strCsvFile = url.Path; }
                        // readCSV returns false when the file cannot be loaded; that path shows an
                        // error, clears both click flags and restores the tab via
                        // Tab2UIStatusUpdatePostOLMScan.
                        if (Constants.exporter.readCSV(strCsvFile) == false)
                        {
                            NSAlert ErrorMessage = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Informational,
                                InformativeText = "Error in loading csv file.",
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = "Error"
                            };
                            ErrorMessage.RunModal();
                            // Both the local flag and iAdminCSVButtonClickFlagG are reset, so a
                            // new CSV can be chosen after the failure.
                            iAdminCSVButtonClickFlag = ConstantsDll.ZEDL;
                            iAdminCSVButtonClickFlagG = ConstantsDll.ZEDL;
                            // Queued on the main loop, so the UI restore runs after this handler
                            // returns, not inside it.
                            BeginInvokeOnMainThread(() =>
                            {
                                Tab2UIStatusUpdatePostOLMScan();
                            });
                            return;
                        }
                        else
                        {
                            // The worker starts only when the load produced more than
                            // ConstantsDll.ZEDL users in OfficeAdminUserList; otherwise the same
                            // error-and-restore path runs as for a failed read.
                            if (Constants.exporter.OfficeAdminUserList.Count > ConstantsDll.ZEDL)
                            {
                                // AdminCSVThread runs on a thread-pool thread through DoWork; no
                                // RunWorkerCompleted handler is attached here.
                                BackgroundWorker worker = new BackgroundWorker();
                                worker.DoWork += new DoWorkEventHandler(AdminCSVThread);
                                worker.RunWorkerAsync();
                            }
                            else
                            {
                                NSAlert ErrorMessage = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Informational,
                                    InformativeText = "Error in fetching users from csv file.",
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    MessageText = "Error"
                                };
                                ErrorMessage.RunModal();
                                iAdminCSVButtonClickFlag = ConstantsDll.ZEDL;
                                iAdminCSVButtonClickFlagG = ConstantsDll.ZEDL;
                                BeginInvokeOnMainThread(() =>
                                {
                                    Tab2UIStatusUpdatePostOLMScan();
                                });
                                return;
                            }
                        }
                        // Cleared right after RunWorkerAsync returns, so the guard covers choosing
                        // and loading the file but not the worker run that follows.
                        iAdminCSVButtonClickFlag = ConstantsDll.ZEDL;
                    }
                    else
                    {
                        iAdminCSVButtonClickFlag = ConstantsDll.ZEDL;
                    }
                }
            }
            catch (NullReferenceException exp)
            {
                // The exception is formatted with ConstantsDll.ERROR_FORMAT and logged with the tag
                // VC.ACC.01; the flag is reset so the button works again.
                string strErr = string.Format(ConstantsDll.ERROR_FORMAT, exp);
                LogDll.WriteErrorLog(" " + strErr + " in VC.ACC.01");
                iAdminCSVButtonClickFlag = ConstantsDll.ZEDL;
            }

        }

        /// <summary>
        /// Opens the CSV help target in ConstantsDll.ADMIN_CSV_HELP through Process.Start; any
        /// failure is only logged.
        /// </summary>
        [Action("AdminCSVHelpClick:")]
        private void AdminCSVHelpClick(NSObject sender)
        {
            try
            {
                Process.Start("open", ConstantsDll.ADMIN_CSV_HELP);
            }
            catch (Exception exp)
            {
                string strErr = string.Format(ConstantsDll.ERROR_FORMAT, exp);
                LogDll.WriteErrorLog(" " + strErr + " in VC.ACHC.001");
            }

        }

        [Action("AuthComboClick:")]
        private void AuthComboClick(NSObject sender)
        {

        }

        /// <summary>
        /// Shows the sign-in help text in a modal alert; the caution icon is used even though the
        /// style is informational.
        /// </summary>
        [Action("AuthHelpClick:")]
        private void AuthHelpClick(NSObject sender)
        {
            NSAlert ErrorMessage = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Informational,
                InformativeText = ConstantsDll.TAB2_AUTH_HELP_TEXT,
                MessageText = "Help",
                Icon = NSImage.ImageNamed(NSImageName.Caution)
            };
            ErrorMessage.RunModal();
        }

        /// <summary>
        /// Re-enables the sign-in button, which a successful sign-in in DestPopupAuthClick
        /// disables, and the profile combo, so another account can be signed in.
        /// </summary>
        [Action("AuthResetClick:")]
        private void AuthResetClick(NSObject sender)
        {
            DestPopupAuth.Enabled = true;
            AuthCombo.Enabled = true;
        }

        /// <summary>
        /// Lets the user pick one folder as the backup destination; the path is kept both in
        /// DestPathField and in strDestFilePathTab3, and the two must stay in step.
        /// </summary>
        [Action("BrowseButtonClick:")]
        private void BrowseButtonClick(NSObject sender)
        {
            try
            {
                var dlg = NSOpenPanel.OpenPanel;
                // Only directories can be chosen, so dlg.Url is a folder path.
                dlg.CanChooseFiles = false;
                dlg.AllowsMultipleSelection = false;
                dlg.CanChooseDirectories = true;

                if (dlg.RunModal() == 1)
                {
                    string path = dlg.Url.Path;
                    DestPathField.StringValue = path;
                    strDestFilePathTab3 = path;
                }
            }
            catch (Exception exp)
            {
                string strErr = string.Format(ConstantsDll.ERROR_FORMAT, exp);
                LogDll.WriteErrorLog(" " + strErr + " in BrowseButtonClick func");
                // On any failure the user is told, and both the field and strDestFilePathTab3 fall
                // back to the Desktop folder, so a usable destination is always set.
                NSAlert ErrorMessage = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = "Error003: Error occured during destination folder selection. " + strErr + " Desktop has been set as a destination folder.",
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                ErrorMessage.RunModal();
                DestPathField.StringValue = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
        }

        [Action("ChangeLangCheckClick:")]
        private void ChangeLangCheckClick(NSObject sender)
        {
            // A State of 0 means the checkbox is off, so the language popup is usable only while
            // the box is checked.
            if (ChangeLangCheck.State == 0)
            {
                ChangeLangPopup.Enabled = false;
            }
            else
            {
                ChangeLangPopup.Enabled = true;
            }
        }

        /// <summary>
        /// Signs in to the cloud destination chosen in Tab2Combo. The Dropbox title leads to
        /// DropBoxImplDll, and the Google Drive title runs the profile and token-file flow. Any
        /// other title only brings the window to the front.
        /// </summary>
        [Action("DestPopupAuthClick:")]
        private void DestPopupAuthClick(NSObject sender)
        {
            if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENEIGHTEEN)
            {
                // Success is judged only by DAccessCode no longer being the text "none"; then
                // bDropBoxAuth is set and the button is locked.
                DropBoxImplDll.GetDropBoxAuth();
                if (ConstantsDll.DAccessCode != "none")
                {
                    bDropBoxAuth = true;
                    DestPopupAuth.Enabled = false;
                }
            }
            else if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENSEVENTEEN)
            {
                try
                {
                    // bIsAlreadyMade marks a profile already listed in the combo, bNewProfile
                    // marks the first profile typed into an empty combo, and strEnteredGDriveID is
                    // the profile text that names the token file.
                    bool bIsAlreadyMade = false;
                    string strEnteredGDriveID = "";
                    bool bNewProfile = false;
                    if (AuthCombo.Count > 0)
                    {
                        // Typed text takes precedence; it is compared with every listed item, and
                        // bIsAlreadyMade is set only on an exact match.
                        if (AuthCombo.StringValue != null && AuthCombo.StringValue.Length > 0)
                        {
                            strEnteredGDriveID = AuthCombo.StringValue;
                            for (int k = 0; k < AuthCombo.Count; k++)
                            {
                                try
                                {
                                    if (AuthCombo.GetItemObject(k).ToString() == AuthCombo.StringValue)
                                    {
                                        bIsAlreadyMade = true;
                                        break;
                                    }
                                }
                                catch (Exception exp)
                                {
                                    string strErr1 = string.Format(ConstantsDll.ERROR_FORMAT, exp);
                                    LogDll.WriteErrorLog(" " + strErr1 + " in VC.DPAC01");
                                }

                            }
                        }
                        else
                        {
                            // With listed items but no typed text, a selection is required. Index
                            // -1 shows a warning, selects item 0 and returns without signing in,
                            // so the user must click again.
                            if (AuthCombo.SelectedIndex == -1)
                            {
                                NSAlert ErrorMessage = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Warning,
                                    InformativeText = ConstantsDll.TENFIFTEEN,
                                    MessageText = ConstantsDll.TENSIXTEEN,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                                };
                                ErrorMessage.RunModal();
                                try
                                {
                                    AuthCombo.SelectItem(0);
                                }
                                catch (Exception exp)
                                {
                                    string strErr1 = string.Format(ConstantsDll.ERROR_FORMAT, exp);
                                    LogDll.WriteErrorLog(" " + strErr1 + " in VC.DPAC03");
                                }
                                return;
                            }
                            // Uses the selected item's text as the profile; bIsAlreadyMade stays
                            // false on this path because only the typed-text loop sets it.
                            strEnteredGDriveID = AuthCombo.GetItemObject(AuthCombo.SelectedIndex).ToString();
                        }
                    }
                    else
                    {
                        // With an empty combo the profile must be typed. Empty text puts a prompt
                        // string into the field and returns; anything else counts as a new
                        // profile.
                        strEnteredGDriveID = AuthCombo.StringValue;
                        if (strEnteredGDriveID.Length <= 0)
                        {
                            NSAlert ErrorMessage = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                InformativeText = "Please enter google drive profile email id.",
                                MessageText = "Enter profile",
                                Icon = NSImage.ImageNamed(NSImageName.Caution)
                            };
                            ErrorMessage.RunModal();
                            AuthCombo.PlaceholderString = "Enter google drive profile email id";
                            return;
                        }
                        else
                        {
                            bNewProfile = true;
                        }
                    }
                    string strAppPath1 = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    // Token folder under the user's home, built from the product folder constants
                    // joined with ConstantsDll.SLASH.
                    string strActiveDir1 = strAppPath1 + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + ConstantsDll.TokFile;
                    if (Directory.Exists(strActiveDir1))
                    {
                        var EnumeratedFiles1 = Directory.EnumerateFiles(strActiveDir1, "*.*", SearchOption.TopDirectoryOnly);
                        // Saved tokens are named "<profile>___<name>". For a listed profile, the
                        // matching file gets its bare name back before sign-in. For example, for
                        // profile "p1" and file "p1___abc", col is 2, the prefix "p1" matches, and
                        // Remove(0, 5) leaves "abc".
                        if (bIsAlreadyMade == true)
                        {
                            foreach (string currentFile in EnumeratedFiles1)
                            {
                                try
                                {
                                    string strFileName = new FileInfo(currentFile).Name;
                                    if (strFileName.IndexOf("___") != -1)
                                    {
                                        int col = strFileName.IndexOf("___");
                                        string strName = strFileName.Substring(0, col);
                                        if (strName == strEnteredGDriveID)
                                        {
                                            strName = strFileName.Remove(0, col + 3);
                                            File.Move(currentFile, strActiveDir1 + ConstantsDll.SLASH + strName);
                                            // Records which Google Drive profile is active once
                                            // its token file has been renamed; the loop stops at
                                            // the first match.
                                            ConstantsDll.strSelectedGDProfile = strEnteredGDriveID;
                                            break;
                                        }
                                    }
                                }
                                catch (Exception exp)
                                {
                                    string strErr1 = string.Format(ConstantsDll.ERROR_FORMAT, exp);
                                    LogDll.WriteErrorLog(" " + strErr1 + " in VC.DPAC04");
                                }
                            }
                        }
                    }
                    // Queued on the main loop, so the button is disabled after this handler
                    // returns, while the sign-in below runs synchronously.
                    BeginInvokeOnMainThread(() =>
                    {
                        DisableAuthButton();
                    });
                    try
                    {
                        // After a true result the button stays locked, and bGoogleDriveAuth is
                        // what marks Google Drive as signed in.
                        if (GoogleDriveAPIV3Dll.GetAuth() == true)
                        {
                            bGoogleDriveAuth = true;
                            DestPopupAuth.Enabled = false;
                            // New or unlisted profiles are added to the combo and the typed text
                            // is cleared, so later clicks find them through the exact-match check.
                            if (bNewProfile == true)
                            {
                                // Add new profile
                                NSString strNew = new NSString(strEnteredGDriveID);
                                AuthCombo.Add(strNew);
                                AuthCombo.StringValue = "";
                            }
                            else if (bIsAlreadyMade == false)
                            {
                                try
                                {
                                    NSString strNew = new NSString(strEnteredGDriveID);
                                    AuthCombo.Add(strNew);
                                    AuthCombo.StringValue = "";
                                }
                                catch (Exception exp)
                                {
                                    string strErr1 = string.Format(ConstantsDll.ERROR_FORMAT, exp);
                                    LogDll.WriteErrorLog(" " + strErr1 + " in VC.DPAC02");
                                }
                            }
                            // Tags the first file without "___" with the entered profile, e.g.
                            // "abc" becomes "p1___abc". This happens only after a successful
                            // sign-in, so a failed attempt leaves the file names as they are.
                            var EnumeratedFiles = Directory.EnumerateFiles(strActiveDir1, "*.*", SearchOption.TopDirectoryOnly);
                            foreach (string currentFile in EnumeratedFiles)
                            {
                                if (currentFile.IndexOf("___") == -1)
                                {
                                    FileInfo fi = new FileInfo(currentFile);
                                    string strNewFile = strActiveDir1 + ConstantsDll.SLASH + strEnteredGDriveID + "___" + fi.Name;
                                    File.Move(currentFile, strNewFile);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A false result shows a warning and re-enables the sign-in button so
                            // the user can try again.
                            NSAlert ErrorMessage = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                InformativeText = ConstantsDll.TENFOURTEEN,
                                MessageText = ConstantsDll.STATUS_FAILED,
                                Icon = NSImage.ImageNamed(NSImageName.Caution)
                            };
                            ErrorMessage.RunModal();
                            BeginInvokeOnMainThread(() =>
                            {
                                EnableAuthButton();
                            });
                        }
                    }
                    catch (Exception exp)
                    {
                        // Exceptions from the sign-in or the renames are logged with VC.DPAC05 and
                        // the button is re-enabled; the outer catch (VC.DPAC06) covers the profile
                        // lookup.
                        string strErr1 = string.Format(ConstantsDll.ERROR_FORMAT, exp);
                        LogDll.WriteErrorLog(" " + strErr1 + " in VC.DPAC05");
                        BeginInvokeOnMainThread(() =>
                        {
                            EnableAuthButton();
                        });
                    }
                }
                catch (Exception exp)
                {
                    string strErr2 = string.Format(ConstantsDll.ERROR_FORMAT, exp);
                    LogDll.WriteErrorLog(" " + strErr2 + " in VC.DPAC06");
                }
            }
            // Runs for every destination, so the window is brought back in front after any
            // browser-based sign-in.
            BringWindowFront();
        }

        [Action("DestThrdPartyButtonClick:")]
        private void DestThrdPartyButtonClick(NSObject sender)
        {
            // Opens ConstantsDll.GMAIL_HELP_LINK; there is no try block here, so a failing
            // Process.Start leaves this handler uncaught.
            System.Diagnostics.Process.Start("open", ConstantsDll.GMAIL_HELP_LINK);
        }

        /// <summary>
        /// Keeps the chosen end day valid after the day popup changes, by selecting a lower item
        /// whenever the day is past the end of the month.
        /// </summary>
        [Action("EDateClick:")]
        private void EDateClick(NSObject sender)
        {
            // For the month titled ConstantsDll.TENNINETEEN the limit depends on the year: a year
            // divisible by 4 and not by ONHUDL, or by 400, uses the TWNIDL/TWEIDL pair; others
            // compare with TWEIDL and select index 27. For example, 2000 % 400 is 0, so it always
            // takes the first branch.
            if (EMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN)
            {
                // int.Parse throws if a popup title is not a number; there is no try block in this
                // handler.
                int iYear = int.Parse(EYear.SelectedItem.Title);
                if ((iYear % 4 == 0 && iYear % ConstantsDll.ONHUDL != 0) || iYear % 400 == 0)
                {
                    if (int.Parse(EDate.SelectedItem.Title) > ConstantsDll.TWNIDL)
                    {
                        EDate.SelectItem(ConstantsDll.TWEIDL);
                    }
                }
                else
                {
                    if (int.Parse(EDate.SelectedItem.Title) > ConstantsDll.TWEIDL)
                    {
                        EDate.SelectItem(27);
                    }
                }
            }
            // Thirty-day months: any day above 30 selects the item at index TWNIDL; the four
            // checks are independent, and at most one matches.
            if (EMonth.SelectedItem.Title == "Apr")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            if (EMonth.SelectedItem.Title == "Jun")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            if (EMonth.SelectedItem.Title == "Sep")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            if (EMonth.SelectedItem.Title == "Nov")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
        }

        /// <summary>
        /// Switches the sidebar to the reports page: the active button loses its border and gets
        /// the highlight colour, the others get borders, and TabView page index 3 is selected.
        /// </summary>
        [Action("EmailBackupReportsClick:")]
        private void EmailBackupReportsClick(NSObject sender)
        {
            this.SelectEmailBkSource.Bordered = true;
            this.StartEmailBk.Bordered = true;
            this.FilterOptions.Bordered = true;
            this.EmailBkReports.Bordered = false;
            this.EmailBkReports.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
            this.Tab2LeftPane.Hidden = true;
            this.Tab1LeftPane.Hidden = false;
            var Temp = TabView.Item(3);
            TabView.Select(Temp);
        }

        /// <summary>
        /// Same clamping as EDateClick, run when the month changes, so a day that was valid for the
        /// old month is pulled back inside the new one.
        /// </summary>
        [Action("EMonthClick:")]
        private void EMonthClick(NSObject sender)
        {
            if (EMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN)
            {
                // int.Parse throws if a title is not a number; unlike EYearClick, this handler has
                // no try block.
                int iYear = int.Parse(EYear.SelectedItem.Title);
                if ((iYear % 4 == 0 && iYear % ConstantsDll.ONHUDL != 0) || iYear % 400 == 0)
                {
                    if (int.Parse(EDate.SelectedItem.Title) > ConstantsDll.TWNIDL)
                    {
                        EDate.SelectItem(ConstantsDll.TWEIDL);
                    }
                }
                else
                {
                    if (int.Parse(EDate.SelectedItem.Title) > ConstantsDll.TWEIDL)
                    {
                        EDate.SelectItem(27);
                    }
                }
            }
            if (EMonth.SelectedItem.Title == "Apr")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            if (EMonth.SelectedItem.Title == "Jun")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            if (EMonth.SelectedItem.Title == "Sep")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            if (EMonth.SelectedItem.Title == "Nov")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
        }

        /// <summary>
        /// Runs the same leap-year rule when the year changes; only the TENNINETEEN month can need
        /// a change here, because other month lengths do not depend on the year.
        /// </summary>
        [Action("EYearClick:")]
        private void EYearClick(NSObject sender)
        {
            try
            {
                int iYear = int.Parse(EYear.SelectedItem.Title);

                // Uses ConstantsDll.FODL where the other two handlers write 4; e.g. 2000 % 400 is
                // 0, so that year takes this branch regardless of FODL and ONHUDL.
                if ((iYear % ConstantsDll.FODL == 0 && iYear % ConstantsDll.ONHUDL != 0) || iYear % 400 == 0)
                {
                    if (EMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN && int.Parse(EDate.SelectedItem.Title) > ConstantsDll.TWNIDL)
                    {
                        // A failed selection is logged as EC01 and the outer catch is not reached;
                        // parse errors are logged as EC13.
                        try
                        {
                            EDate.SelectItem(ConstantsDll.TWEIDL);
                        }
                        catch (Exception exp)
                        {
                            string strErr1 = string.Format(ConstantsDll.ERROR_FORMAT, exp);
                            LogDll.WriteErrorLog(" " + strErr1 + " in EC01");
                        }
                    }
                }
                else
                {
                    if (EMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN && int.Parse(EDate.SelectedItem.Title) > ConstantsDll.TWEIDL)
                    {
                        EDate.SelectItem(27);
                    }
                }
            }
            catch (Exception exp)
            {
                string strErr1 = string.Format(ConstantsDll.ERROR_FORMAT, exp);
                LogDll.WriteErrorLog(" " + strErr1 + " in EC13");
            }
        }

        /// <summary>
        /// Switches the sidebar to the filter page: FilterOptions is highlighted, the other buttons
        /// get borders, Tab1LeftPane is shown, and TabView page index 2 is selected.
        /// </summary>
        [Action("FilterOptionsClick:")]
        private void FilterOptionsClick(NSObject sender)
        {
            this.SelectEmailBkSource.Bordered = true;
            this.StartEmailBk.Bordered = true;
            this.FilterOptions.Bordered = false;
            this.EmailBkReports.Bordered = true;
            this.FilterOptions.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
            this.Tab2LeftPane.Hidden = true;
            this.Tab1LeftPane.Hidden = false;
            var Temp = TabView.Item(2);
            TabView.Select(Temp);
        }
    }
}
