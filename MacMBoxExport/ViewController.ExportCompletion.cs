/*
 * Finishes an export run and wires up parts of the main window, as one part of the ViewController
 * class. MainThreadCompleteProc builds an archive file for export type 9 and removes its staging
 * folder, writes the destination, counters and final status to the log, then queues the status
 * update and completion handler on the main thread. PostActivation reads the product type from the
 * config file and sets the window title, and for type "2" trims the Tab2Combo choices.
 * PrepareForSegue hooks the batch-mode dialogs' events to start work, and the remaining members
 * are small helpers, upload thread bodies and storyboard outlets.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		#region Main Thread

		/// <summary>
		/// Runs once an export ends. Each stage has its own try/catch, so an archive, log or
		/// counter failure is written to the error log under its own tag and the later stages still
		/// run. The UI callbacks at the end are reached even if everything before them failed.
		/// </summary>
		public void MainThreadCompleteProc()
		{
			// Set before any other work, so it already reads 1 even when a later stage throws.
			MainThreadCompleteFlag = 1;
			ShowXButton();
			int nFolders;
			bool bOlmCreated = false;

			// Export type 9 packs the exported folder into a single archive file. The admin flag
			// chooses whether the source folder and the archive sit under a per-user subfolder
			// named by strUserEmail or directly in DFP.
			if (iExportType == 9)
			{
				if (bIAmAdminFlagS == true)
				{
					try
					{
						// The format uses hyphens for both the date and the time separators, so
						// the file name contains no colons or slashes. Two runs within the same
						// minute produce the same name.
						var localDate_tmpr = DateTime.Now.ToString("dd-MM-yyyy HH-mm");
						string strOlmName = "Outlook for Mac Archive_" + localDate_tmpr + ".olm";

						string sDirPath = DFP + ConstantsDll.SLASH + strUserEmail;
						string strOlmPath = DFP + ConstantsDll.SLASH + strUserEmail + ConstantsDll.SLASH + strOlmName;
						Constants.exporter.CreateOLMFile(sDirPath, strOlmPath);
						bOlmCreated = true;
					}
					catch (Exception TempEx)
					{
						string stringException = string.Format(ConstantsDll.ERROR_FORMAT, TempEx);
						LogDll.WriteErrorLog(" " + stringException + " in VC.MTCP01");

					}
					try
					{
						// The staging "Local" folder is deleted recursively only after
						// CreateOLMFile returned normally. If creating the archive threw,
						// bOlmCreated stays false and the exported data is kept on disk.
						if (bOlmCreated)
							Directory.Delete(DFP + ConstantsDll.SLASH + strUserEmail + ConstantsDll.SLASH + "Local", true);
					}
					catch (Exception TempEx)
					{
						string stringException = string.Format(ConstantsDll.ERROR_FORMAT, TempEx);
						LogDll.WriteErrorLog(" " + stringException + " in VC.MTCP02");
					}
				}
				else
				{
					try
					{
						// Same steps as the admin branch, but paths are built straight under DFP.
						// The error tags match the admin branch, so the log does not tell the two
						// branches apart.
						var localDate_tmpr = DateTime.Now.ToString("dd-MM-yyyy HH-mm");
						string strOlmName = "Outlook for Mac Archive_" + localDate_tmpr + ".olm";

						string sDirPath = DFP;
						string strOlmPath = DFP + ConstantsDll.SLASH + strOlmName;
						Constants.exporter.CreateOLMFile(sDirPath, strOlmPath);
						bOlmCreated = true;
					}
					catch (Exception TempEx)
					{
						string stringException = string.Format(ConstantsDll.ERROR_FORMAT, TempEx);
						LogDll.WriteErrorLog(" " + stringException + " in VC.MTCP01");

					}
					try
					{
						if (bOlmCreated)
							Directory.Delete(DFP + ConstantsDll.SLASH + "Local", true);
					}
					catch (Exception TempEx)
					{
						string stringException = string.Format(ConstantsDll.ERROR_FORMAT, TempEx);
						LogDll.WriteErrorLog(" " + stringException + " in VC.MTCP02");
					}
				}
			}

			try
			{
				// For export types 13–19 and 23, the logged destination is IMAPEmailDest joined
				// with DFP; every other type logs DFP alone.
				if (iExportType == 13 || iExportType == 14 || iExportType == 15 || iExportType == 16 || iExportType == 17 || iExportType == 18 || iExportType == 19 || iExportType == 23)
				{
					LogDll.WriteLog("Destination Path : " + IMAPEmailDest + ConstantsDll.SLASH + DFP);
				}
				else
				{
					LogDll.WriteLog("Destination Path : " + DFP);
				}


				LogDll.WriteLog("==============================================");
				LogDll.WriteLog(ConstantsDll.CRLF);
			}
			catch (Exception TempEx)
			{
				string stringException = string.Format(ConstantsDll.ERROR_FORMAT, TempEx);
				LogDll.WriteErrorLog(" " + stringException + " in VC.MTCP03");
			}

			// Reset to zero so the summary below still has a value if the subtraction throws, for
			// example when inputListFin is null.
			nFolders = 0;
			try
			{
				// Folders processed is the final input list size minus skipped folders. With 10
				// folders in inputListFin and 3 skipped, nFolders is 7, and the next log line
				// shows 7, then ConstantsDll.SLASH, then 10.
				nFolders = Constants.exporter.inputListFin.Count - iTotFoldersSkippedCount;
			}
			catch (Exception TempEx)
			{
				string stringException = string.Format(ConstantsDll.ERROR_FORMAT, TempEx);
				LogDll.WriteErrorLog(" " + stringException + " in VC.MTCP04");
			}
			try
			{
				LogDll.WriteLog("Total Folders Processed :" + nFolders.ToString() + ConstantsDll.SLASH + Constants.exporter.inputListFin.Count.ToString());
				LogDll.WriteLog("Total Folders Skipped :" + iTotFoldersSkippedCount.ToString());
				// Types 24, 25 and 27 log the message count as "Processed" rather than
				// "Converted". The three blocks below reuse iTotAttDeletedCount under a different
				// label for each of those types.
				if (iExportType == 24 || iExportType == 25 || iExportType == 27)
				{
					LogDll.WriteLog("Total Messages Processed : " + iTotConvertedEmailsCount.ToString());
				}
				else
				{
					LogDll.WriteLog("Total Messages Converted : " + iTotConvertedEmailsCount.ToString());
				}
				LogDll.WriteLog("Total Messages Failed : " + iTotFailedEmailsCount.ToString());
				if (iExportType == 24)
				{
					LogDll.WriteLog("Total Attachments Removed: " + iTotAttDeletedCount.ToString());
				}
				if (iExportType == 25)
				{
					LogDll.WriteLog("Total Email ID Extracted: " + iTotAttDeletedCount.ToString());
				}
				if (iExportType == 27)
				{
					LogDll.WriteLog("Total Attachments Extracted: " + iTotAttDeletedCount.ToString());
				}
				LogDll.WriteLog(ConstantsDll.CRLF);
				// StopFlag alone picks the final status line. A run with failed messages but no
				// stop request is still logged as completed successfully.
				if (StopFlag)
				{
					LogDll.WriteLog("Conversion aborted.");
				}
				else
				{
					LogDll.WriteLog("Conversion completed successfully");
				}
				LogDll.WriteLog(ConstantsDll.SIX);
			}
			catch (Exception TempEx)
			{
				string stringException = string.Format(ConstantsDll.ERROR_FORMAT, TempEx);
				LogDll.WriteErrorLog(" " + stringException + " in VC.MTCP05");
			}

			try
			{
				// Two separate delegates are queued to the main thread in this order, so
				// UpdateExportStatus is queued ahead of OnExportComplete. The method returns
				// without waiting for either one to run.
				BeginInvokeOnMainThread(delegate
				{
					UpdateExportStatus();
				});
				BeginInvokeOnMainThread(delegate
				{
					OnExportComplete();
				});
			}
			catch (Exception TempEx)
			{
				string stringException = string.Format(ConstantsDll.ERROR_FORMAT, TempEx);
				LogDll.WriteErrorLog(" " + stringException + " in VC.MTCP06");
			}
			return;
		}

		#endregion

		/// <summary>
		/// strProductType keeps the value read from the config file for use elsewhere in the class.
		/// Only "2" and "3" are matched; any other value, null included, gets the demo title.
		/// </summary>
		public void PostActivation()
		{
			strProductType = Constants.exporter.ReadEntryFromConfigFile();
			if (strProductType == "2")
			{
				//Standard Version
				try
				{
					// Removes eight destination entries by title and then selects index 0 of what
					// remains. If one RemoveItem throws, the later removals and the selection are
					// skipped and the error is logged as PA01.
					SetWindowTitle(ConstantsDll.STANDARD_PRODUCTNAME);
					Tab2Combo.RemoveItem(ConstantsDll.MI);
					Tab2Combo.RemoveItem(ConstantsDll.SG);
					Tab2Combo.RemoveItem(ConstantsDll.FOS);
					Tab2Combo.RemoveItem(ConstantsDll.MH);
					Tab2Combo.RemoveItem(ConstantsDll.NINETEEN);
					Tab2Combo.RemoveItem(ConstantsDll.TENEIGHTEEN);
					Tab2Combo.RemoveItem(ConstantsDll.TENSEVENTEEN);
					Tab2Combo.RemoveItem(ConstantsDll.TWENTY);
					Tab2Combo.SelectItem(0);
				}
				catch (Exception TempEx)
				{
					string stringException = string.Format(ConstantsDll.ERROR_FORMAT, TempEx);
					LogDll.WriteErrorLog(" " + stringException + " in VC.PA01");
				}
			}
			else
			{
				try
				{
					if (strProductType == "3")
					{
						//Pro Version
						SetWindowTitle(ConstantsDll.PRO_PRODUCTNAME);
					}
					else
					{
						SetWindowTitle(ConstantsDll.PRODUCTNAMEDEMO);
					}

				}
				catch (Exception TempEx)
				{
					string stringException = string.Format(ConstantsDll.ERROR_FORMAT, TempEx);
					LogDll.WriteErrorLog(" " + stringException + " in VC.PA02");
				}

			}
		}

		/// <summary>
		/// Each segue creates a new dialog instance, and handlers are attached to that instance
		/// alone. An identifier that matches neither case, null included, leaves the dialog
		/// unconfigured.
		/// </summary>
		public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
		{
			base.PrepareForSegue(segue, sender);
			string tmp = segue.Identifier;
			switch (tmp)
			{
				case "BatchModeDlg":
					BatchModeDlg dialog = (BatchModeDlg)segue.DestinationController;
					// Unchecks the tab 1 batch-mode box when the dialog reports it should be
					// turned off.
					dialog.OffTab1CheckBox += (s, e) =>
					{
						Tab1BatchModeCheck.State = NSCellStateValue.Off;
					};
					dialog.StartProcessing += (s, e) =>
					{
						// Host and port are trimmed and copied into fields before the worker
						// starts. This lets BatchMode_Thread use the values without reading the
						// text fields from its background thread.
						Tab1PortG = Tab1Port.StringValue.Trim();
						Tab1HostG = Tab1Host.StringValue.Trim();
						BackgroundWorker Worker1 = new BackgroundWorker();
						Worker1.DoWork += new DoWorkEventHandler(BatchMode_Thread);
						Worker1.RunWorkerAsync();
					};
					// Presentor is set for the source dialog at segue time, whereas the
					// destination dialog below only gets it inside its event handlers.
					dialog.Presentor = this;
					break;

				case "DestBatchModeDlg":
					DestBatchModeDlg dialogDest = (DestBatchModeDlg)segue.DestinationController;
					dialogDest.OffTab1CheckBox += (s, e) =>
					{
						Tab2BatchModeCheck.State = NSCellStateValue.Off;
						dialogDest.Presentor = this;
					};

					// Unlike the source dialog, this handler starts the destination batch run by
					// calling Tab2StartBackupClickBatchMode directly on the thread that raises the
					// event, with no BackgroundWorker.
					dialogDest.StartProcessing += (s, e) =>
					{
						dialogDest.Presentor = this;
						Tab2StartBackupClickBatchMode();
					};
					break;
			}
		}

		/// <summary>
		/// Reports its outcome through IMAPAppendAlertReturnFlag: 1 when the retried login returns
		/// normally, 0 when the outer catch runs. A login failure is caught by the inner handler,
		/// logged as IAA01, and leaves the flag unchanged.
		/// </summary>
		public void IMAPAppendAlert()
		{
			try
			{
				int iResult = 1001;

				if (iResult == ConstantsDll.ONETHOUSANDONE) /* Retry - Now we need to Retry Mailbee Login */
				{
					// int.Parse throws if IMAPPortDest is null or not a whole number. That skips
					// the login and lands in the outer catch, which sets the flag to 0. The parsed
					// value itself is not used.
					var x = int.Parse(IMAPPortDest);
					try
					{
						Tab2MailBeeLogin();
						IMAPAppendAlertReturnFlag = 1;
					}
					catch (Exception TempEx)
					{
						string stringException = string.Format(ConstantsDll.ERROR_FORMAT, TempEx);
						LogDll.WriteErrorLog(" " + stringException + " in VC.IAA01");
					}
				}
			}
			catch (Exception TempEx)
			{
				string stringException = string.Format(ConstantsDll.ERROR_FORMAT, TempEx);
				LogDll.WriteErrorLog(" " + stringException + " in VC.IAA02");
				IMAPAppendAlertReturnFlag = 0;
			}
		}

		/// <summary>
		/// Meant as a thread body. bIsThreadRunning is cleared only when StartDropBoxSaving returns
		/// normally; if it throws, the flag keeps its previous value.
		/// </summary>
		public void ThreadDPUpload()
		{
			DropBoxImplDll.StartDropBoxSaving();
			bIsThreadRunning = false;
		}

		/// <summary>
		/// Same pattern as ThreadDPUpload, for the Google Drive upload call.
		/// </summary>
		public void ThreadGDUpload()
		{
			GoogleDriveAPIV3Dll.upload();
			bIsThreadRunning = false;
		}

		/// <summary>
		/// Disables the auth button and the auth combo together; EnableAuthButton reverses both.
		/// </summary>
		public void DisableAuthButton()
		{
			DestPopupAuth.Enabled = false;
			AuthCombo.Enabled = false;
		}

		public void EnableAuthButton()
		{
			DestPopupAuth.Enabled = true;
			AuthCombo.Enabled = true;
		}

		/// <summary>
		/// Focus is moved only while the start button is enabled, so a disabled button is never
		/// made first responder.
		/// </summary>
		public void SetFocusOnStartButton()
		{
			if (Tab2StartBackup.Enabled)
				Tab2StartBackup.BecomeFirstResponder();
		}

		/// <summary>
		/// Fetches a plain-text page from a public IP-echo service and returns the text between
		/// "Address: " and the last "&lt;/body&gt;". Network errors from the request are not caught
		/// here and reach the caller.
		/// </summary>
		public string GetIP()
		{
			string externalIP = "";
			using (WebResponse response = WebRequest.Create("http://checkip.dyndns.org/").GetResponse())
			using (StreamReader stream = new StreamReader(response.GetResponseStream()))
				externalIP = stream.ReadToEnd();

			// IndexOf returns -1 when the marker is missing, which gives first = 8. The check
			// below therefore treats any first under 9 as not found. If "Address: " starts at 40,
			// first is 49; with "</body>" at 56, Substring takes 7 characters.
			int first = externalIP.IndexOf("Address: ") + 9;
			int last = externalIP.LastIndexOf("</body>");
			// Returns an empty string when either marker is missing or "</body>" occurs before the
			// address text.
			if (first < 9 || last < first)
				return "";
			externalIP = externalIP.Substring(first, last - first);

			return externalIP;
		}

		/// <summary>
		/// Each [Outlet] property is filled from the storyboard when the view loads and is matched
		/// by its name. Renaming one without updating the storyboard connection leaves it null at
		/// run time.
		/// </summary>
		[Outlet]
		AppKit.NSButton ActLic { get; set; }

		[Outlet]
		AppKit.NSButton AdminCsv { get; set; }

		[Outlet]
		AppKit.NSButton AdminCSVHelp { get; set; }

		[Outlet]
		AppKit.NSTextField AdminCsvL1 { get; set; }

		[Outlet]
		AppKit.NSTextField AdminCsvL2 { get; set; }

		[Outlet]
		AppKit.NSTextField AdminLabel { get; set; }

		[Outlet]
		AppKit.NSComboBox AuthCombo { get; set; }

		[Outlet]
		AppKit.NSButton AuthHelp { get; set; }

		[Outlet]
		AppKit.NSButton AuthReset { get; set; }

		[Outlet]
		AppKit.NSTextField AuthText { get; set; }

		[Outlet]
		AppKit.NSButton BackButton { get; set; }

		[Outlet]
		AppKit.NSBox Box1 { get; set; }

		[Outlet]
		AppKit.NSBox Box2 { get; set; }

		[Outlet]
		AppKit.NSBox Box3 { get; set; }

		[Outlet]
		AppKit.NSButton ChangeLangCheck { get; set; }

		[Outlet]
		AppKit.NSPopUpButton ChangeLangPopup { get; set; }

		[Outlet]
		AppKit.NSButton CheckPST1 { get; set; }

		[Outlet]
		AppKit.NSButton CheckPst2 { get; set; }

		[Outlet]
		AppKit.NSPopUpButton CheckPST3 { get; set; }

		[Outlet]
		AppKit.NSComboBox ComboExportType { get; set; }

		[Outlet]
		AppKit.NSComboBox ComboNameCon { get; set; }

		[Outlet]
		AppKit.NSTextField DestPathField { get; set; }

		[Outlet]
		AppKit.NSPopUpButton DestPopup { get; set; }

		[Outlet]
		AppKit.NSButton DestPopupAuth { get; set; }

		[Outlet]
		AppKit.NSTextField DestPopupText { get; set; }

		[Outlet]
		AppKit.NSButton DestThrdPartyButton { get; set; }

		[Outlet]
		AppKit.NSPopUpButton EDate { get; set; }

		[Outlet]
		AppKit.NSTextField EDLabel { get; set; }

		[Outlet]
		AppKit.NSButton EmailBkReports { get; set; }

		[Outlet]
		AppKit.NSPopUpButton EMonth { get; set; }

		[Outlet]
		AppKit.NSButton EmptyFolder { get; set; }

		[Outlet]
		AppKit.NSPopUpButton EYear { get; set; }

		[Outlet]
		AppKit.NSButton FilterOptions { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator FirstProgressBar { get; set; }

		[Outlet]
		AppKit.NSTextField Help1 { get; set; }

		[Outlet]
		AppKit.NSTextField HostExServer { get; set; }

		[Outlet]
		AppKit.NSTextField HostTextExSer { get; set; }

		[Outlet]
		AppKit.NSButton NextButton { get; set; }

		[Outlet]
		AppKit.NSPopUpButtonCell PopupCellExportType { get; set; }

		[Outlet]
		AppKit.NSPopUpButton PopupExportType { get; set; }

		[Outlet]
		AppKit.NSPopUpButton PopupNameCon { get; set; }

		[Outlet]
		AppKit.NSTextField ProdNameLabelText1 { get; set; }

		[Outlet]
		AppKit.NSTextField ProdNameLabelText2 { get; set; }

		[Outlet]
		AppKit.NSPopUpButton SDate { get; set; }

		[Outlet]
		AppKit.NSTextField SDLabel { get; set; }

		[Outlet]
		AppKit.NSButton SelectEmailBkSource { get; set; }

		[Outlet]
		AppKit.NSPopUpButton SMonth { get; set; }

		[Outlet]
		AppKit.NSButton SourceAdminFlag { get; set; }

		[Outlet]
		AppKit.NSButton SourceAdminFlagHelp { get; set; }

		[Outlet]
		AppKit.NSTextField SourceAdminFlagText { get; set; }

		/// <summary>
		/// The only outlet here typed with a class from this project rather than an AppKit control.
		/// </summary>
		[Outlet]
		MacMBoxExport.SourceListView SourceList { get; set; }

		[Outlet]
		AppKit.NSButton StartEmailBk { get; set; }

		[Outlet]
		AppKit.NSButton StopButton { get; set; }

		[Outlet]
		AppKit.NSPopUpButton SYear { get; set; }

		[Outlet]
		AppKit.NSTabViewItem Tab1 { get; set; }

		[Outlet]
		AppKit.NSButton Tab1AddFiles { get; set; }

		[Outlet]
		AppKit.NSButton Tab1AddFolder { get; set; }

		[Outlet]
		AppKit.NSButton Tab1BatchModeCheck { get; set; }

		[Outlet]
		AppKit.NSTextField Tab1BatchModeCheckLabel { get; set; }

		[Outlet]
		AppKit.NSBox Tab1Box1 { get; set; }

		[Outlet]
		AppKit.NSButton Tab1Box1PassHelp { get; set; }

		[Outlet]
		AppKit.NSTextField Tab1Box2HostText { get; set; }

		[Outlet]
		AppKit.NSTextField Tab1Box2PortText { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator Tab1BusyCursor { get; set; }

		[Outlet]
		AppKit.NSTextField Tab1ConnectionStatusText { get; set; }

		[Outlet]
		AppKit.NSTextField Tab1Email { get; set; }

		[Outlet]
		AppKit.NSTextField Tab1EmailText { get; set; }

		[Outlet]
		AppKit.NSButton Tab1Help1 { get; set; }

		[Outlet]
		AppKit.NSTextField Tab1Host { get; set; }

		[Outlet]
		AppKit.NSBox Tab1HostBox { get; set; }

		[Outlet]
		AppKit.NSButton Tab1HostHelp { get; set; }

		[Outlet]
		AppKit.NSScrollView Tab1LeftPane { get; set; }

		[Outlet]
		AppKit.NSButton Tab1LoginButton { get; set; }

		[Outlet]
		AppKit.NSTextField Tab1Pass { get; set; }

		[Outlet]
		AppKit.NSTextField Tab1PassText { get; set; }

		[Outlet]
		AppKit.NSTextField Tab1Port { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator Tab1ProgressBar { get; set; }

		[Outlet]
		AppKit.NSButton Tab1Remove { get; set; }

		[Outlet]
		AppKit.NSButton Tab1RemoveAll { get; set; }

		[Outlet]
		AppKit.NSButton Tab1ResetButton { get; set; }

		[Outlet]
		AppKit.NSView Tab1RightPAne { get; set; }

		[Outlet]
		AppKit.NSSplitView Tab1SplitView { get; set; }

		[Outlet]
		AppKit.NSTableView Tab1Table { get; set; }

		[Outlet]
		AppKit.NSTableColumn Tab1TableColumn1 { get; set; }

		[Outlet]
		AppKit.NSTabViewItem Tab2 { get; set; }

		[Outlet]
		AppKit.NSButton Tab2AdminRadio { get; set; }

		[Outlet]
		AppKit.NSButton Tab2AMailBox { get; set; }

		[Outlet]
		AppKit.NSButton Tab2BatchModeCheck { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2BatchModeCheckLabel { get; set; }

		[Outlet]
		AppKit.NSButton Tab2Box1DestPathBrowseBT { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box1DestPathEdit { get; set; }

		[Outlet]
		AppKit.NSButton Tab2Box1DestPathHelp { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box1DestPathText { get; set; }

		[Outlet]
		AppKit.NSBox Tab2Box2 { get; set; }

		[Outlet]
		AppKit.NSBox Tab2Box3 { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box3EmailEdit { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box3EmailText { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box3HostEdit { get; set; }

		[Outlet]
		AppKit.NSButton Tab2Box3HostHelp { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box3HostText { get; set; }

		/// <summary>
		/// The password inputs use NSSecureTextField, so their entered text is masked on screen.
		/// The matching host, port and email inputs are ordinary text fields.
		/// </summary>
		[Outlet]
		AppKit.NSSecureTextField Tab2Box3PassEdit { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box3PassText { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box3PortEdit { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box3PortText { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box3Server { get; set; }

		[Outlet]
		AppKit.NSBox Tab2Box4 { get; set; }

		[Outlet]
		AppKit.NSButton Tab2Box4ACheck { get; set; }

		[Outlet]
		AppKit.NSButton Tab2Box4AdminCheck { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box4EmailEdit { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box4EmailText { get; set; }

		[Outlet]
		AppKit.NSSecureTextField Tab2Box4PassEdit { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box4PassText { get; set; }

		[Outlet]
		AppKit.NSButton Tab2Box4PCheck { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box4ServerEdit { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2Box4ServerText { get; set; }

		[Outlet]
		AppKit.NSPopUpButton Tab2Combo { get; set; }

		[Outlet]
		AppKit.NSPopUpButton Tab2Combo2 { get; set; }

		[Outlet]
		AppKit.NSBox Tab2Combo2Label { get; set; }

		[Outlet]
		AppKit.NSButton Tab2DefaultFolder { get; set; }

		[Outlet]
		AppKit.NSButton Tab2FilterOptionButton { get; set; }

		[Outlet]
		AppKit.NSScrollView Tab2LeftPane { get; set; }

		[Outlet]
		AppKit.NSOutlineView Tab2OutlineView { get; set; }

		[Outlet]
		AppKit.NSButton Tab2PdfCheck1 { get; set; }

		[Outlet]
		AppKit.NSButton Tab2PdfCheck2 { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2PdfCheck2Label { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2PdfCheck3Label { get; set; }

		[Outlet]
		AppKit.NSButton Tab2PMailBox { get; set; }

		[Outlet]
		AppKit.NSSplitView Tab2SplitView { get; set; }

		[Outlet]
		AppKit.NSButton Tab2StartBackup { get; set; }

		[Outlet]
		AppKit.NSButton Tab2StopButton { get; set; }

		[Outlet]
		AppKit.NSOutlineView Tab2Table { get; set; }

		[Outlet]
		AppKit.NSTableColumn Tab2TableColumn1 { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator Tab2WaitCursor { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2WaitMessage { get; set; }

		[Outlet]
		AppKit.NSTextField Tab2WaitMessage2 { get; set; }

		[Outlet]
		AppKit.NSTabViewItem Tab3 { get; set; }

		[Outlet]
		AppKit.NSButton Tab3AttCheck { get; set; }

		[Outlet]
		AppKit.NSButton Tab3AttDocCheck { get; set; }

		[Outlet]
		AppKit.NSButton Tab3AttExtCheck { get; set; }

		[Outlet]
		AppKit.NSButton Tab3AttExtHelp { get; set; }

		[Outlet]
		AppKit.NSButton Tab3AttPdfCheck { get; set; }

		[Outlet]
		AppKit.NSButton Tab3AttSaveCheck { get; set; }

		[Outlet]
		AppKit.NSButton Tab3AttSizeCheck { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3AttSizeEdit { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3AttSizeLabel { get; set; }

		[Outlet]
		AppKit.NSButton Tab3AttUserDefinedExtCheck { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3AttUserDefinedExtCheckEdit { get; set; }

		[Outlet]
		AppKit.NSButton Tab3AttXlsCheck { get; set; }

		[Outlet]
		AppKit.NSBox Tab3Box1 { get; set; }

		[Outlet]
		AppKit.NSBox Tab3Box2 { get; set; }

		[Outlet]
		AppKit.NSButton Tab3Box2DestBrowseButton { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3Box2DestEdit { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3Box2DestText { get; set; }

		[Outlet]
		AppKit.NSButton Tab3Box2THelp { get; set; }

		[Outlet]
		AppKit.NSBox Tab3Box3 { get; set; }

		[Outlet]
		AppKit.NSPopUpButton Tab3Box3C2 { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3Box3Text { get; set; }

		[Outlet]
		AppKit.NSBox Tab3Box4 { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3Box4EditEmail { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3Box4EditHost { get; set; }

		[Outlet]
		AppKit.NSSecureTextField Tab3Box4EditPassword { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3Box4EditPort { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3Box4TeaxPass { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3Box4Text { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3Box4TextEmail { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3Box4TextHost { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3Box4TextPort { get; set; }

		[Outlet]
		AppKit.NSButton Tab3Check1 { get; set; }

		[Outlet]
		AppKit.NSButton Tab3Check1BccCheck { get; set; }

		[Outlet]
		AppKit.NSButton Tab3Check1BccHelp { get; set; }

		[Outlet]
		AppKit.NSTextField Tab3Check1BccText { get; set; }

		[Outlet]
		AppKit.NSButton Tab3Check1BodyCheck { get; set; }

		[Outlet]
		AppKit.NSButton Tab3Check1BodyHelp { get; set; }

		/// <summary>
		/// Last outlet in this part of the class. Further controls for tab 3 are declared elsewhere
		/// in ViewController.
		/// </summary>
		[Outlet]
		AppKit.NSTextField Tab3Check1BodyText { get; set; }
	}

}
