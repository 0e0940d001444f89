/*
 * Turns the shared exporter counters into the export status table, progress bar and end-of-run
 * alerts of a macOS view controller, and shows the connection and login alerts. Worker threads
 * call the UpdateProgressBarFrom… methods, which bump the per-folder counts held in
 * Constants.exporter and hand the UI refresh to the main thread with BeginInvokeOnMainThread.
 * ThreadInitializaion must run before a run so that those lists and totals start empty. At the
 * end, OnExportComplete or OnExportCompleteInCaseOfError restores the window's close button, shows
 * the result alerts and may open the log or destination folder. Tab2MailBeeLoginRe opens the
 * destination IMAP session and records the folder delimiter the exporter uses later.
 */
using System;
using System.Data;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Linq;
using System.Timers;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;
using AppKit;
using Foundation;

using System.Net.Mail;
using System.Net.Http;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using Dropbox.Api;
using Dropbox.Api.Files;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using MailBee;
using MailBee.Mime;
using Microsoft;
using Microsoft.Kiota.Abstractions;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		/// <summary>
		/// Rebuilds the report table from scratch on each call, then rebinds it, so the table
		/// always mirrors the exporter lists at call time; it touches AppKit views and is only
		/// reached through BeginInvokeOnMainThread from worker threads.
		/// </summary>
		public void UpdateExportStatus() {
			try {
				Tab4DataSourceObj.Tab4TableList.Clear();
				
				// When ConvertedEMailsPerFolderCountList has ConstantsDll.ZEDL entries, a single
				// row is built from index ZEDL of the other lists, with "0" placed in both count
				// columns.
				if (Constants.exporter.ConvertedEMailsPerFolderCountList.Count == ConstantsDll.ZEDL) {
                // The first column joins an account address and a folder name with a slash; for
                // the FO source in admin mode the address comes from inputListAEmail, otherwise
                // from inputListFinUserEmail.
                if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS) {
                    Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Constants.exporter.inputListAEmail[ConstantsDll.ZEDL] + ConstantsDll.SLASH + Constants.exporter.inputListFin[ConstantsDll.ZEDL], Constants.exporter.TotEMailsPerFolderCountList[ConstantsDll.ZEDL].ToString(), "0", "0", Constants.exporter.ExportedStatusList[ConstantsDll.ZEDL]));
                } else {
                    Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Constants.exporter.inputListFinUserEmail[ConstantsDll.ZEDL] + ConstantsDll.SLASH + Constants.exporter.inputListFin[ConstantsDll.ZEDL], Constants.exporter.TotEMailsPerFolderCountList[ConstantsDll.ZEDL].ToString(), "0", "0", Constants.exporter.ExportedStatusList[ConstantsDll.ZEDL]));
                }
			} else {
				// Walks the first iFileCountForDispaly folders; rows whose lists are shorter than
				// the counter are skipped rather than indexed, so a folder appears only once every
				// list it reads has grown to include it.
				for (int iCounter = ConstantsDll.ZEDL; iCounter < iFileCountForDispaly; iCounter++) {
                    // For export types 24, 25 and 27 the fourth column shows
                    // DeletedAttPerFolderCountList; every other type shows
                    // FailedEMailsPerFolderCountList there.
                    if (iExportType == 24 || iExportType == 25 || iExportType == 27) {
                        // Each list is checked for at least iCounter + 1 entries because the
                        // worker appends to them at different moments; for example, with iCounter
                        // 3 every list needs four entries before row 3 is added.
                        if (Constants.exporter.inputListFin.Count >= iCounter + 1 && Constants.exporter.TotEMailsPerFolderCountList.Count >= iCounter + 1 && Constants.exporter.ConvertedEMailsPerFolderCountList.Count >= iCounter + 1 && Constants.exporter.DeletedAttPerFolderCountList.Count >= iCounter + 1 && Constants.exporter.ExportedStatusList.Count >= iCounter + 1) {
							if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS) {
                            Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Constants.exporter.inputListAEmail[iCounter] + ConstantsDll.SLASH + Constants.exporter.inputListFin[iCounter], Constants.exporter.TotEMailsPerFolderCountList[iCounter].ToString(), Constants.exporter.ConvertedEMailsPerFolderCountList[iCounter].ToString(), Constants.exporter.DeletedAttPerFolderCountList[iCounter].ToString(), Constants.exporter.ExportedStatusList[iCounter]));
							} else {
								Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Constants.exporter.inputListFinUserEmail[iCounter] + ConstantsDll.SLASH + Constants.exporter.inputListFin[iCounter], Constants.exporter.TotEMailsPerFolderCountList[iCounter].ToString(), Constants.exporter.ConvertedEMailsPerFolderCountList[iCounter].ToString(), Constants.exporter.DeletedAttPerFolderCountList[iCounter].ToString(), Constants.exporter.ExportedStatusList[iCounter]));
							}
						}
					}
					else {
                        // Same length guard as the other branch, but checking the failed-count
                        // list in place of the deleted-attachment list.
                        if (Constants.exporter.inputListFin.Count >= iCounter + 1 && Constants.exporter.TotEMailsPerFolderCountList.Count >= iCounter + 1 && Constants.exporter.ConvertedEMailsPerFolderCountList.Count >= iCounter + 1 && Constants.exporter.FailedEMailsPerFolderCountList.Count >= iCounter + 1 && Constants.exporter.ExportedStatusList.Count >= iCounter + 1) {
							if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS) {
                            Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Constants.exporter.inputListAEmail[iCounter] + ConstantsDll.SLASH + Constants.exporter.inputListFin[iCounter], Constants.exporter.TotEMailsPerFolderCountList[iCounter].ToString(), Constants.exporter.ConvertedEMailsPerFolderCountList[iCounter].ToString(), Constants.exporter.FailedEMailsPerFolderCountList[iCounter].ToString(), Constants.exporter.ExportedStatusList[iCounter]));
							} else {
								Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Constants.exporter.inputListFinUserEmail[iCounter] + ConstantsDll.SLASH + Constants.exporter.inputListFin[iCounter], Constants.exporter.TotEMailsPerFolderCountList[iCounter].ToString(), Constants.exporter.ConvertedEMailsPerFolderCountList[iCounter].ToString(), Constants.exporter.FailedEMailsPerFolderCountList[iCounter].ToString(), Constants.exporter.ExportedStatusList[iCounter]));
							}
						}
					}
 				}
			}
			// A fresh delegate wraps the same data source object each time, so the delegate always
			// reads the list just rebuilt.
			Tab4Table.DataSource = Tab4DataSourceObj;
			Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);
			Tab4Table.ReloadData();
			// Scrolls to the last displayed row, index iFileCountForDispaly - 1, so the folder
			// being worked on stays in view.
			Tab4Table.ScrollRowToVisible(iFileCountForDispaly-1);
			// The counter shown beside the table comes from iCurMsgFilesCount, not from the number
			// of rows.
			Tab4FileCount.DoubleValue = (double)iCurMsgFilesCount;
 		}
		catch(Exception exp) {
			string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exp);
			LogDll.WriteErrorLog(" " + strExp + " in UpdateExportStatus func");
		}
		}
  /// <summary>
  /// Copies the Progress field onto the bar; errors from the view are logged and not rethrown.
  /// </summary>
  public void UpdateProgressBar() {

    try {
        Tab4ProgressBar.DoubleValue = Progress;

    } catch (Exception e) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, e);
      LogDll.WriteErrorLog(" " + strExp + " in UpdateProgressBar func");
    }
  }

  /// <summary>
  /// Called from a worker thread for each converted message; the counters are changed on that
  /// thread and only the view updates are moved to the main thread.
  /// </summary>
  public void UpdateProgressBarFromThread1(string Message) {
    try {
      // iForIndex picks the folder being converted, so it must already be a valid index into the
      // per-folder count lists.
      Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
      iTotConvertedEmailsCount++;
      ConstantsDll.iTotCountG++;
      BeginInvokeOnMainThread(() => {
          UpdateExportStatus();
      });
      // Progress is the full slots of finished folders plus the fraction of the current one: with
      // ProgressValue 20, folder index 3, file index 4 and 10 mails in that folder, this gives 3 ×
      // 20 + 4 × (20 / 10) = 68.
      IntermediateProgress = (iForIndex * ProgressValue) + (ConstantsDll.iFileIndexForProgress * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]));
      BeginInvokeOnMainThread (() => {
          UpdateIntermediateProgressBar();
    });
    
    } catch (Exception exp) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exp);
      LogDll.WriteErrorLog(" " + strExp + " in UPBFT1.01");
    }
  }
  /// <summary>
  /// Same counting and progress steps as UpdateProgressBarFromThread1, kept as a separate entry
  /// point with its own log tag.
  /// </summary>
  public void UpdateProgressBarFromGDThread1(string Message) {
    try {
        Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
        iTotConvertedEmailsCount++;
        ConstantsDll.iTotCountG++;
        BeginInvokeOnMainThread(() => {
            UpdateExportStatus();
        });
        IntermediateProgress = (iForIndex * ProgressValue) + (ConstantsDll.iFileIndexForProgress * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]));
        BeginInvokeOnMainThread (() => {
            UpdateIntermediateProgressBar();
        });
    } catch (Exception exp) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exp);
      LogDll.WriteErrorLog(" " + strExp + " in UPBFGDT.01");
    }
  }
   /// <summary>
   /// Counts a failed message for the current folder. Unlike the success paths it leaves
   /// ConstantsDll.iTotCountG alone. Its NSNotification parameter is not read.
   /// </summary>
   public void UpdateFailedProgressBarFromGDThread1(NSNotification nSNotification) {
    try {
        Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
        iTotFailedEmailsCount++;
        BeginInvokeOnMainThread(() => {
            UpdateExportStatus();
        });
        // Failed messages advance the bar with the same formula as converted ones, so the bar
        // moves by file index whatever each message's outcome.
        IntermediateProgress = (iForIndex * ProgressValue) + (ConstantsDll.iFileIndexForProgress * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]));
        BeginInvokeOnMainThread (() => {
            UpdateIntermediateProgressBar();
        });
    } catch (Exception exp) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exp);
      LogDll.WriteErrorLog(" " + strExp + " in UPBFGDT.01");
    }
  }
  /// <summary>
  /// Shows the global ConstantsDll.dProgress value instead of this controller's own progress
  /// fields.
  /// </summary>
  public void UpdateProgressBarFromThread2() {
    try {
      Tab4ProgressBar.DoubleValue = ConstantsDll.dProgress;
    } catch (Exception e) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, e);
      LogDll.WriteErrorLog(" " + strExp + " in UPBFT2.01");
    }
  }

  /// <summary>
  /// Reads IntermediateProgress when the main thread runs it, so the bar shows the newest value
  /// stored by the time the queued block executes.
  /// </summary>
  public void UpdateIntermediateProgressBar() {
    try {
        Tab4ProgressBar.DoubleValue = IntermediateProgress;
    } catch (Exception e) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, e);
      LogDll.WriteErrorLog(" " + strExp + " in UpdateIntermediateProgressBar func");
    }
  }
		
  /// <summary>
  /// Shows strExpString in a blocking critical alert; it must be called on the main thread because
  /// it builds and runs an NSAlert.
  /// </summary>
  public void OnExceptionRaisedInThread() {
	  var alert = new NSAlert () {
			AlertStyle = NSAlertStyle.Critical,
			Icon = NSImage.ImageNamed(NSImageName.Caution),
			MessageText = strExpString
	};
	alert.RunModal ();
  }

  /// <summary>
  /// Runs once an export ends normally or is stopped, and StopFlag decides which alert is shown;
  /// each step is wrapped so a failure is logged and the rest is skipped.
  /// </summary>
  public void OnExportComplete() {
    try {
      // Restores the window close button that HideXButton removes while an export runs.
      ShowXButton();
      try {
        sourceLoginFlag = false;
      }catch (Exception exp) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exp);
        LogDll.WriteErrorLog(" " + strExp + " in OEC0101");
      }
      // The stop button is retitled for reuse after the run ends.
      StopButton.Title = "Show Report";
      Tab4ProgressBar.DoubleValue = ConstantsDll.ONHUDL;
      string strStopMessage="";
      string strCompleteMessage="";
      string strLiceneceMessage="";
		
      // Export types 24, 25 and 27 get their own wording; every other type falls back to the IMAP
      // backup texts.
      if (iExportType == 24) {
        strStopMessage = "Email attachments deletion is aborted. Please check destination folder " + DFP;
        strCompleteMessage = "Email attachments deletion is completed successfully. Please check destination folder " + DFP;
        strLiceneceMessage = "This will remove first 20 attachments from emails in trial edition. Purchase licensed edition for removing all attachments.";
      }
      else if (iExportType == 25) {
        strStopMessage = "Email ID extraction process is aborted. Please check destination folder " + DFP;
        strCompleteMessage = "Email ID extraction process is completed successfully. Please check destination folder " + DFP;
        strLiceneceMessage = "This will extract first 20 email IDs from emails in trial edition. Purchase licensed edition for extracting all email IDs.";
      }
      else if (iExportType == 27) {
        strStopMessage = "Email attachments extraction process is aborted. Please check destination folder " + DFP;
        strCompleteMessage = "Email attachments extraction process is completed successfully. Please check destination folder " + DFP;
        strLiceneceMessage = "This will extract first 20 attachments from emails in trial edition. Purchase licensed edition for extracting all email attachments.";
      }
      else {
        strStopMessage = "IMAP backup conversion aborted. Please check destination folder " + DFP;
        strCompleteMessage = "IMAP backup is completed successfully. Please check destination folder " + DFP;
        strLiceneceMessage = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.";
      }

      // StopFlag set means the run was stopped by the user, so the aborted text and caution icon
      // are used instead of the completed text.
      NSAlert alert1;
		if (StopFlag) {
      alert1 = new NSAlert () {
				AlertStyle = NSAlertStyle.Informational,
				InformativeText = strStopMessage,
				Icon = NSImage.ImageNamed(NSImageName.Caution),
				MessageText = "Conversion Aborted"
      };
		}
		else {
      alert1 = new NSAlert () {
		AlertStyle = NSAlertStyle.Informational,
		InformativeText = strCompleteMessage,
		Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
		MessageText = "Conversion Complete"
	};
		}
      // The first added button returns AppKit's first-button code and the second returns 1001;
      // respond is compared with ConstantsDll.ONTHDL below.
      alert1.AddButton("Ok");
      alert1.AddButton("Cancel");
	     nint respond = alert1.RunModal();
     // When strProductType equals ConstantsDll.TWOFIVE, a second modal alert with the trial limit
     // text follows the result alert, whichever button was pressed.
     if (strProductType == ConstantsDll.TWOFIVE) {
		 var alert = new NSAlert () {
			AlertStyle = NSAlertStyle.Informational,
			Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
			InformativeText = strLiceneceMessage,
			MessageText = "Trial version"
      };
	  alert.RunModal();
      }
      // The log path is built under the user's local application data folder from the product
      // directory constants, and opened with the macOS open command.
      if (respond == ConstantsDll.ONTHDL) {
        string sMsg = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        sMsg = sMsg + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + "Log.txt";
        try {
          Process.Start("open", sMsg);
        } catch (Exception exp) {
        string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exp);
          LogDll.WriteErrorLog(" " + strExp + " in OEC01");
        }
      }
      // Destination folder DFP is opened only for export types below 13 and for 24, 25 and 27;
      // other types end without opening a folder.
      if (iExportType < 13 || iExportType == 24 || iExportType == 25 || iExportType == 27) {
        Process.Start("open", DFP);
      }
    } catch (Exception exc) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exc);
      LogDll.WriteErrorLog(" " + strExp + " in OEC02");
    }
  }
		
  /// <summary>
  /// Error-path counterpart of OnExportComplete: it first disposes the source and destination IMAP
  /// clients, then always shows the stopped alert, as StopFlag is not consulted here.
  /// </summary>
  public void OnExportCompleteInCaseOfError() {
    try {
      ShowXButton();
      try {
        // Each client is disposed in its own try so a failure on the source does not stop disposal
        // of the destination.
        if (imapClient != null) {
          imapClient.Dispose();
        }
      } catch (Exception exp) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exp);
        LogDll.WriteErrorLog(" " + strExp + " in OECICOE0101");
      }
      try {
        if (imapClientDest != null) {
          imapClientDest.Dispose();
        }
      } catch (Exception exp) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exp);
        LogDll.WriteErrorLog(" " + strExp + " in OECICOE0102");
      }
      StopButton.Title = "Show Report";
      Tab4ProgressBar.DoubleValue = ConstantsDll.ONHUDL;
      string strStopMessage="";
      string strCompleteMessage="";
      string strLiceneceMessage="";
      // strCompleteMessage is set in each branch to mirror OnExportComplete, but only
      // strStopMessage and the trial text are shown by this method.
      if (iExportType == 24) {
        strStopMessage = "Email attachments deletion is not complete due to some error. Please check destination folder " + DFP;
        strCompleteMessage = "Email attachments deletion is completed successfully. Please check destination folder " + DFP;
        strLiceneceMessage = "This will remove first 20 attachments from emails in trial edition. Purchase licensed edition for removing all attachments.";
      }
      else if (iExportType == 25) {
        strStopMessage = "Email ID extraction process is not complete due to some error. Please check destination folder " + DFP;
        strCompleteMessage = "Email ID extraction process is completed successfully. Please check destination folder " + DFP;
        strLiceneceMessage = "This will extract first 20 email IDs from email messages in trial edition. Purchase licensed edition for extracting all email IDs.";
      }
      else if (iExportType == 27) {
        strStopMessage = "Email attachments extraction process is not complete due to some error. Please check destination folder " + DFP;
        strCompleteMessage = "Email attachments extraction process is completed successfully. Please check destination folder " + DFP;
        strLiceneceMessage = "This will extract first 20 email attachments from email messages in trial edition. Purchase licensed edition for extracting all email attachments.";
      }
      else {
        strStopMessage = "IMAP backup is not complete due to some error. Please check destination folder " + DFP;
        strCompleteMessage = "IMAP backup is completed successfully. Please check destination folder " + DFP;
        strLiceneceMessage = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.";
      }
            // MessageText comes from ConstantsDll.STATUS_STOPPED rather than a literal, and the
            // caution icon marks the run as unfinished.
            var alert = new NSAlert () {
                AlertStyle = NSAlertStyle.Informational,
                InformativeText = strStopMessage,
                Icon = NSImage.ImageNamed(NSImageName.Caution),
                MessageText = ConstantsDll.STATUS_STOPPED
            };
            alert.AddButton("Ok");
            alert.AddButton("Cancel");
	     nint respond = alert.RunModal();
     if (strProductType == ConstantsDll.TWOFIVE) {
		 var alert2 = new NSAlert () {
			AlertStyle = NSAlertStyle.Informational,
			Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
			InformativeText = strLiceneceMessage,
			MessageText = "Trial version"
      };
		 alert2.RunModal();
      }
            // Same log-opening step as OnExportComplete, with its own log tag when open fails.
            if (respond == ConstantsDll.ONTHDL) {
                string sMsg = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                sMsg = sMsg + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + "Log.txt";
        try {
          Process.Start("open", sMsg);
        } catch (Exception exp) {
        string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exp);
          LogDll.WriteErrorLog(" " + strExp + " in OECICOE01");
        }
      }
      // On this path both DFP and strDestFilePathTab3 are opened for the listed export types.
      if (iExportType < 13 || iExportType == 24 || iExportType == 25 || iExportType == 27) {
        Process.Start("open", DFP);
			Process.Start("open", strDestFilePathTab3);
      }
    } catch (Exception exc) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exc);
      LogDll.WriteErrorLog(" " + strExp + " in OECICOE02");
    }
  }
	/// <summary>
	/// Unhides the Tab 2 spinner before animating it; Tab2StopBusyCursor only stops the animation
	/// and leaves it visible.
	/// </summary>
	public void Tab2ShowBusyCursor() {
		Tab2WaitCursor.Hidden = false;
		Tab2WaitCursor.StartAnimation(this);
	}
	public void Tab2StopBusyCursor() {
		Tab2WaitCursor.StopAnimation(this);
	}
	/// <summary>
	/// The first progress bar is hidden when idle, so it is unhidden before animation and hidden
	/// again after it stops.
	/// </summary>
	public void ShowFirstProgressBar() {
		FirstProgressBar.Hidden = false;
		FirstProgressBar.StartAnimation(this);
	}
	public void HideFirstProgressBar() {
		FirstProgressBar.StopAnimation(this);
		FirstProgressBar.Hidden = true;
	}
	/// <summary>
	/// Matches the BackgroundWorker DoWork signature; it does no work itself and only queues the
	/// Tab 1 spinner and status text onto the main thread.
	/// </summary>
	private void ShowTab1ProgressBar(object sender, DoWorkEventArgs e) {
		BeginInvokeOnMainThread (() => {
			ShowTab1ProgressBar1();
		});
	}
	public void ShowTab1ProgressBar1 () {
		Tab1ProgressBar.Hidden = false;
		Tab1ProgressBar.StartAnimation(this);
		Tab1ConnectionStatusText.StringValue = "Connecting. Please wait...";
    }
	public void HideTab1ProgressBar() {
		Tab1ProgressBar.StopAnimation(this);
		Tab1ProgressBar.Hidden = true;
	}

  /// <summary>
  /// Hides the window close button so the window cannot be closed while a run is active;
  /// ShowXButton reverses it.
  /// </summary>
  public void HideXButton() {
    
    View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = true;
  }
  public void ShowXButton() {
    
    View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = false;
  }
  /// <summary>
  /// Resets the shared per-folder lists, counters and flags before a new run, so the index-based
  /// lookups in UpdateExportStatus and the progress methods start from empty lists.
  /// </summary>
  public void ThreadInitializaion()
  {
    try {
      iFileCountForDispaly =  ConstantsDll.ZEDL;
      MainThreadCompleteFlag = ConstantsDll.ZEDL;
      TotOtherCountList.Clear();
      Constants.exporter.ExportedStatusList.Clear();
      Constants.exporter.ConvertedEMailsPerFolderCountList.Clear();
      Constants.exporter.DeletedAttPerFolderCountList.Clear();
      Constants.exporter.FailedEMailsPerFolderCountList.Clear();
      Constants.exporter.inputListFinPSTFolderInfo.Clear();
      Constants.exporter.inputListFinOLMFolderInfo.Clear();
      Constants.exporter.inputListFinMBOXFileInfo.Clear();
      Constants.exporter.inputListFinCSVFolderInfo.Clear();
      Constants.exporter.inputListFinCSVAttFolderInfo.Clear();
      Constants.exporter.inputListFinTBFileInfo.Clear();
      iCurConvertedEMailsPerFolder= ConstantsDll.ZEDL;
      bMainThreadComplete = false;
      iTotConvertedEmailsCount = ConstantsDll.ZEDL;
      iTotAttDeletedEmailsCount = ConstantsDll.ZEDL;
      iTotAttDeletedCount = ConstantsDll.ZEDL;
      iTotFailedEmailsCount = ConstantsDll.ZEDL;
      iTotFoldersSkippedCount = ConstantsDll.ZEDL;
      curFolderList.Clear();
    } catch (Exception exp) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exp);
      LogDll.WriteErrorLog(" " + strExp + " in VC.TI01");
    }
  }
  /// <summary>
  /// Shows the retry prompt at most once: Connection1AlertResponse blocks every later call until
  /// other code resets it, and iAlertFlag blocks a second prompt while one is open.
  /// </summary>
  public void Connection1Alert() {
    try {
      // Connection1AlertResponse is shared with Connection1Alert1, so whichever alert shows first
      // suppresses both.
      if (Connection1AlertResponse == 1) {
        return;
      }
      // iAlertFlag is set before RunModal and cleared after it, so a call arriving while the modal
      // is up returns at once.
      if (iAlertFlag == 1) {
        return;
      }
      iAlertFlag = 1;
      var alert = new NSAlert () {
				AlertStyle = NSAlertStyle.Warning,
				Icon = NSImage.ImageNamed(NSImageName.Caution),
				InformativeText = "Connection lost. Please make sure your system is connected to internet. Try Again?",
				MessageText = "Connection lost"
      };
      alert.AddButton("Ok");
      alert.AddButton("Cancel");
      nint respond = alert.RunModal();
     // The response flag is set before reading the button, so even a dismissed prompt counts as
     // answered.
     Connection1AlertResponse = 1;
      if (respond == ConstantsDll.ONTHDL) {
        Connection1AlertFlag = true;
      }

      // 1001 is AppKit's return code for the second added button, here Cancel, which turns the
      // retry flag off.
      if (respond == 1001) {
        Connection1AlertFlag = false;
      }
      iAlertFlag = ConstantsDll.ZEDL;
    } catch (Exception exc) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exc);
      LogDll.WriteErrorLog(" " + strExp + " in VC.C1A01");
      // If showing the alert throws, Connection1AlertFlag is set to true, taking the same path as
      // pressing the button matched against ONTHDL.
      Connection1AlertFlag = true;
    }
  }
  /// <summary>
  /// Single-button variant of Connection1Alert with its own in-progress flag iAlert1Flag; it sets
  /// the shared response flag but never changes Connection1AlertFlag.
  /// </summary>
  public void Connection1Alert1() {
    try {
      if (Connection1AlertResponse == 1) {
        return;
      }
      if (iAlert1Flag == 1) {
        return;
      }
      iAlert1Flag = 1;
      var alert = new NSAlert () {
				AlertStyle = NSAlertStyle.Warning,
				Icon = NSImage.ImageNamed(NSImageName.Caution),
				InformativeText = "Server connection failure. Couldn't not connect to server.",
				MessageText = "Connection lost"
      };
	  alert.RunModal();
      Connection1AlertResponse = 1;
      iAlert1Flag = ConstantsDll.ZEDL;
    } catch (Exception exc) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exc);
      LogDll.WriteErrorLog(" " + strExp + " in VC.C1A01");
    }
  }
  
  /// <summary>
  /// Shows the bad-credentials alert, then opens a help page chosen by selectedSource; sources
  /// other than the listed Gmail, G Suite and Yahoo names get no page.
  /// </summary>
  public void IMAPLoginAlert() {
    try {
			var alert = new NSAlert () {
				AlertStyle = NSAlertStyle.Warning,
				Icon = NSImage.ImageNamed(NSImageName.Caution),
				InformativeText = "Email or password is wrong. Please enter valid Email Address or Password.",
				MessageText = "Authentication failed"
            };
			alert.RunModal();
    } catch (Exception exc) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exc);
      LogDll.WriteErrorLog(" " + strExp + " in VC.ILA01");
    }
    try {
			// G Suite falls through to the Gmail case, and both Yahoo names open the same Yahoo
			// help constant.
			switch (selectedSource) {
				case "G Suite":
				case "Gmail":
					System.Diagnostics.Process.Start("open", ConstantsDll.GMAIL_HELP_LINK);
					break;
				case "Yahoo Mail":
					System.Diagnostics.Process.Start("open", ConstantsDll.YAHOO_HELP_LINK);
					break;
				case "Yahoo Small Business Mail":
					System.Diagnostics.Process.Start("open", ConstantsDll.YAHOO_HELP_LINK);
					break;
			}
    } catch (Exception exc) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exc);
      LogDll.WriteErrorLog(" " + strExp + " in VC.ITOA02");
    }
  }
	/// <summary>
	/// Same help-page routing as IMAPLoginAlert, shown after a host address alert; each part has
	/// its own try so a failed alert still opens the help page.
	/// </summary>
	public void IMAPTimeOutAlert() {
		try {
			var alert = new NSAlert () {
				AlertStyle = NSAlertStyle.Warning,
				Icon = NSImage.ImageNamed(NSImageName.Caution),
				InformativeText = "Please enter valid host address.",
				MessageText = "Authentication failed"
            };
			alert.RunModal();
		} catch (Exception exc) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exc);
			LogDll.WriteErrorLog(" " + strExp + " in VC.ITOA01");
		}
    try {
				switch (selectedSource) {
				case "G Suite":
				case "Gmail":
						System.Diagnostics.Process.Start("open", ConstantsDll.GMAIL_HELP_LINK);
						break;
				case "Yahoo Mail":
						System.Diagnostics.Process.Start("open", ConstantsDll.YAHOO_HELP_LINK);
						break;
				case "Yahoo Small Business Mail":
						System.Diagnostics.Process.Start("open", ConstantsDll.YAHOO_HELP_LINK);
						break;
				}
    } catch (Exception exc) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exc);
			LogDll.WriteErrorLog(" " + strExp + " in VC.ITOA02");
		}
	}
	/// <summary>
	/// Alert only, with no help page.
	/// </summary>
	public void IMAPAlert() {
		try {
			var alert = new NSAlert () {
				AlertStyle = NSAlertStyle.Warning,
				Icon = NSImage.ImageNamed(NSImageName.Caution),
				InformativeText = "Please check your internet connection or host address.",
				MessageText = "Authentication failed"
            };
			alert.RunModal();
		} catch (Exception exc) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exc);
			LogDll.WriteErrorLog(" " + strExp + " in VC.IA01");
		}
	}
	/// <summary>
	/// Alert only; it asks for the full address with domain and for IMAP access to be enabled.
	/// </summary>
	public void IMAPLoginError() {
		try {
			var alert = new NSAlert () {
				AlertStyle = NSAlertStyle.Warning,
				Icon = NSImage.ImageNamed(NSImageName.Caution),
				InformativeText = "Error in authenticating. Please enter full email address along with domain name (@yourdomain.com) and its password. Make sure its IMAP setting should be turn on.",
	            MessageText = "Authentication failed"
			};
			alert.RunModal();
		} catch (Exception exc) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exc);
			LogDll.WriteErrorLog(" " + strExp + " in VC.ILE01");
		}
	}
  public void EnableTab4BackButton() {
  }
		/// <summary>
		/// Alert only, with no informative text; it runs modally so it must be called on the main
		/// thread.
		/// </summary>
		public void MboxErrorAlert() {
			try {
				var alert = new NSAlert () {
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = "Error in creating mbox file."
                };
				alert.RunModal();
			} catch (Exception exc) {
      string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exc);
				LogDll.WriteErrorLog(" " + strExp + " in VC.MEA01");
			}
		}

		/// <summary>
		/// Switches the left panes, runs the reports handler and selects the tab at zero-based
		/// index 3 of TabView.
		/// </summary>
		public void CallTab4() {
			Tab2LeftPane.Hidden = true;
			Tab1LeftPane.Hidden = false;
			EmailBackupReportsClick(this);
			NSTabViewItem item1 = TabView.Item(3);
			TabView.Select(item1);

		}

		public void StopTab2ProgressBar() {
			Tab2WaitCursor.StopAnimation(this);
		}

		public void ChangeTab2StatusTextFailure() {
			Tab2WaitMessage2.StringValue = "Unable to connect.";
		}

		public void ChangeTab2StatusTextSuccess() {
			Tab2WaitMessage2.StringValue = "Connected";
		}


		/// <summary>
		/// Returns ConstantsDll.ZEDL after a successful connect and login, and 1 on a bad port, a
		/// failed connect or login, or an exception in both tries. It also sets ind and the
		/// destination delimiter as side effects.
		/// </summary>
		public int Tab2MailBeeLoginRe() {
			ind = 0;
			int port = 993;
			// A port that is not a number ends the attempt at once, before any connection is made.
			if (!Int32.TryParse(IMAPPortDest, out port)) return 1;
			try {
				objMailBeeDest = new MailBee.ImapMail.Imap();
				if (objMailBeeDest.Connect(IMAPHostDest, port)) {

					if (objMailBeeDest.Login(IMAPEmailDest, IMAPPassDest)) {
						// The MailBee timeout is set to ConstantsDll.ZEDL only after login, so
						// connect and login run with the library's default timeout.
						objMailBeeDest.Timeout = ConstantsDll.ZEDL;
						int forIndex1 = 0;
                    int foldersSkippedCountLocal = 0;
						foreach (MailBee.ImapMail.Folder folder in objMailBeeDest.DownloadFolders()) {
							// Only the increment depends on this test; the delimiter line and
							// forIndex1++ run for every folder, so ind counts folders whose names
							// contain "INBOX" and the last folder's delimiter is the one kept.
							if (folder.Name.IndexOf("INBOX", 0)!= -1)
							ind = ind+1;
                    		Constants.exporter.MailBeeDelimeterDest = folder.Delimiter;
							forIndex1++;
						}
						// foldersSkippedCountLocal is never increased, so this sets ind to 1 only
						// when DownloadFolders returned no folders.
						if( foldersSkippedCountLocal == forIndex1 )
							ind = 1;
						return ConstantsDll.ZEDL; //Success
					}
					else {
						objMailBeeDest.Disconnect();
					}
				}

			} catch (Exception exp) {
			string strExp = string.Format(ConstantsDll.ERROR_FORMAT, exp);
				LogDll.WriteErrorLog(" " + strExp + " in VC.T2MBLR.01");
				// The retry with the local part of the address runs only when the first attempt
				// threw; a plain false from Connect or Login falls through to return 1 without
				// retrying.
				string emailLogin = "";
				try {
					int selectedIndex = IMAPEmailDest.IndexOf("@");
					if (selectedIndex != -1) {
						emailLogin = IMAPEmailDest.Substring(ConstantsDll.ZEDL, selectedIndex);
						try {
							objMailBeeDest.Disconnect();
						} catch { }
						// Reconnects after a forced disconnect whose own errors are ignored, then
						// repeats the same folder scan as the first attempt.
						if (objMailBeeDest.Connect(IMAPHostDest, port)) {
							if (objMailBeeDest.Login(emailLogin, IMAPPassDest)) {
								int forIndex1 = 0;
                            int foldersSkippedCountLocal = 0;
								foreach (MailBee.ImapMail.Folder folder in objMailBeeDest.DownloadFolders()) {
									if (folder.Name.IndexOf("INBOX", 0)!= -1)
									ind = ind+1;
                            		Constants.exporter.MailBeeDelimeterDest = folder.Delimiter;
									forIndex1++;
								}
								if( foldersSkippedCountLocal == forIndex1 )
									ind = 1;
								return ConstantsDll.ZEDL; //Success
							}
							else {
								objMailBeeDest.Disconnect();
							}
						}
					}
				} catch (Exception exp1) {
				string strExp1 = string.Format(ConstantsDll.ERROR_FORMAT, exp1);
					LogDll.WriteErrorLog(" " + strExp1 + " in VC.T2MBLR.02");

				}
            }
			// Reached on any path that did not return success, including both failed tries.
			return 1;
		}
		/// <summary>
		/// Passes the client and ind by ref so the exporter's login sets them on this controller,
		/// and returns that method's result.
		/// </summary>
		public int Tab2MailBeeLogin() {
			return Constants.exporter.Tab2MailBeeLoginReDLL(ref objMailBeeDest, IMAPEmailDest, IMAPPassDest, IMAPHostDest, IMAPPortDest, ref ind);
		}
    }
}
