/*
 * Validates the user's choices on the second tab and then starts the backup on a BackgroundWorker.
 * It clears the shared selection lists on Constants.exporter and copies checkbox and combo states
 * into fields. It then collects the selected tree items and checks the destination login details
 * or destination path. The DoWork handler is chosen by export type, source and the batch-mode
 * flags in ConstantsDll. The other methods support that run: UpdateLog writes per-folder counts by
 * index from the parallel lists, the token helpers keep the Dropbox access code under the user
 * profile and trigger Google Drive authentication, and the two refresh methods dispose an EWS
 * client and rebuild it with a forced new OAuth token, replacing the shared fields Client,
 * credentialsSource, credentialsTarget and mailboxInfo.
 */
using System;
using System.IO;
using AppKit;
using Foundation;
using Dropbox.Api;
using System.ComponentModel;
using System.Linq;
using Microsoft.Identity.Client;

using MailBee.ImapMail;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using System.Net.Mail;


namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		/// <summary>
		/// Starts a run in one of two ways. Mail-account destinations (the titles tested below)
		/// need login fields and a host and port. Every other destination needs a folder path and
		/// gets a dated subfolder. At the first missing input a modal alert is shown and the method
		/// returns without starting any worker.
		/// </summary>
		public void Tab2StartBackupClickBatchMode()
		{
			// These lists must be cleared together before GetSelectedItemsBatchMode refills them,
			// because UpdateLog reads inputListFin, inputListAEmail and the count lists by one
			// shared index; a leftover entry from an earlier run would shift every later folder.
			Constants.exporter.inputListFin.Clear();
			Constants.inputListFinFID.Clear();
			Constants.exporter.inputListAEmail.Clear();
			Constants.exporter.inputListFidAd.Clear();
			Constants.exporter.inputListFinRoot.Clear();

			Constants.exporter.TotEMailsPerFolderCountList.Clear();

			Constants.exporter.inputListFinArchFlag.Clear();
			Constants.exporter.inputListFinUserEmail.Clear();

			// Checkbox states are copied into fields so later code can use them without the
			// controls, for example RefreshOfficeToken choosing the root folder by bPMailBox.
			if (this.Tab2DefaultFolder.State == NSCellStateValue.Off)
			{
				bDF = false;
			}
			else
			{
				bDF = true;
			}

			if (this.Tab2AdminRadio.State == NSCellStateValue.Off)
			{
				bAdminFlag = false;
			}
			else
			{
				bAdminFlag = true;
			}

			// With the language override off, selectedLang takes ConstantsDll.NINEONE instead of
			// the popup title.
			if (this.ChangeLangCheck.State == NSCellStateValue.On)
			{
				ChangeLangFlag = true;
				selectedLang = this.ChangeLangPopup.SelectedItem.Title;
			}
			else
			{
				ChangeLangFlag = false;
				selectedLang = ConstantsDll.NINEONE;
			}

			if (this.Tab2Box4PCheck.State != NSCellStateValue.Off)
			{
				bPMailBox = true;
			}
			else
			{
				bPMailBox = false;
			}

			if (this.Tab2Box4ACheck.State != NSCellStateValue.Off)
			{
				bAMailBox = true;
			}
			else
			{
				bAMailBox = false;
			}
			// Fills inputListFin and its companion lists from nodeTree; the count check below and
			// the ProgressValue division rely on this call having run first.
			GetSelectedItemsBatchMode(nodeTree);

			// When nothing is selected, only the alert is shown and the method ends.
			if (Constants.exporter.inputListFin.Count <= ConstantsDll.ZEDL)
			{
				NSAlert alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = "You have not selected any files or folders.",
					MessageText = "Missing User Input"
				};
				alert.RunModal();
			}
			else
			{
				// iExportType is the numeric form of the combo title; the host, port and handler
				// choices below branch on this number, while the login-field checks branch on the
				// title string itself.
				iExportType = Constants.exporter.GetSelectedExportType(
					this.Tab2Combo.SelectedItem.Title
					);
				// Only the TENTWOFOUR and ONEONEONE titles read the attachment settings.
				if (this.Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFOUR
					|| this.Tab2Combo.SelectedItem.Title == ConstantsDll.ONEONEONE)
				{
					GetAttSettings();
				}

				// These titles mark a mail-account destination; any other title falls to the
				// file-export branch further down.
				if (this.Tab2Combo.SelectedItem.Title == ConstantsDll.MI
					|| this.Tab2Combo.SelectedItem.Title == ConstantsDll.MG
					|| this.Tab2Combo.SelectedItem.Title == ConstantsDll.SG
					|| this.Tab2Combo.SelectedItem.Title == "Outlook"
					|| this.Tab2Combo.SelectedItem.Title == "Rediffmail"
					|| this.Tab2Combo.SelectedItem.Title == "Yahoo"
					|| this.Tab2Combo.SelectedItem.Title == ConstantsDll.FOS
					|| this.Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN
					|| this.Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY
					|| this.Tab2Combo.SelectedItem.Title == ConstantsDll.MH
					)
				{
					// IMAP-style titles are checked against the Box3 fields; FOS, NINETEEN and
					// TWENTY use the Box4 fields in the else branch.
					if (this.Tab2Combo.SelectedItem.Title != ConstantsDll.FOS
					&& this.Tab2Combo.SelectedItem.Title != ConstantsDll.NINETEEN
					&& this.Tab2Combo.SelectedItem.Title != ConstantsDll.TWENTY
					)
					{
						// When bBatchModeFlagDest is set, the destination details are not read
						// from the form, so every field check here is skipped.
						if (!ConstantsDll.bBatchModeFlagDest)
						{
							if (this.Tab2Box3EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
							{
								NSAlert alert = new NSAlert()
								{
									AlertStyle = NSAlertStyle.Warning,
									Icon = NSImage.ImageNamed(NSImageName.Caution),
									InformativeText = "You have not entered " + this.Tab2Combo.SelectedItem.Title + " email address.",
									MessageText = "Missing Email"
								};
								alert.RunModal();
								return;
							}
							if (this.Tab2Box3PassEdit.StringValue.Length == ConstantsDll.ZEDL)
							{
								NSAlert alert = new NSAlert()
								{
									AlertStyle = NSAlertStyle.Warning,
									Icon = NSImage.ImageNamed(NSImageName.Caution),
									InformativeText = "You have not entered " + this.Tab2Combo.SelectedItem.Title + " password.",
									MessageText = "Missing Password"
								};
								alert.RunModal();
								return;
							}
							// Only MI asks the user for host and port; the other titles get a
							// fixed host and port from iExportType below.
							if (this.Tab2Combo.SelectedItem.Title == ConstantsDll.MI)
							{
								if (this.Tab2Box3HostEdit.StringValue.Length == ConstantsDll.ZEDL)
								{
									NSAlert alert = new NSAlert()
									{
										AlertStyle = NSAlertStyle.Warning,
										Icon = NSImage.ImageNamed(NSImageName.Caution),
										InformativeText = "You have not entered " + this.Tab2Combo.SelectedItem.Title + " host.",
										MessageText = "Missing Host"
									};
									alert.RunModal();
									return;
								}
								if (this.Tab2Box3PortEdit.StringValue.Length == ConstantsDll.ZEDL)
								{
									NSAlert alert = new NSAlert()
									{
										AlertStyle = NSAlertStyle.Warning,
										Icon = NSImage.ImageNamed(NSImageName.Caution),
										InformativeText = "You have not entered " + this.Tab2Combo.SelectedItem.Title + " port.",
										MessageText = "Missing Port"
									};
									alert.RunModal();
									return;
								}
								IMAPHostDest = this.Tab2Box3HostEdit.StringValue.Trim();
								IMAPPortDest = this.Tab2Box3PortEdit.StringValue.Trim();
							}

							// For MI the host and port fields are copied above; for the other
							// titles IMAPHostDest and IMAPPortDest are assigned from iExportType after this block.
							IMAPEmailDest = this.Tab2Box3EmailEdit.StringValue.Trim();
							IMAPPassDest = this.Tab2Box3PassEdit.StringValue.Trim();
						}
					}
					else
					{
						if (!ConstantsDll.bBatchModeFlagDest)
						{
							if (this.Tab2Combo.SelectedItem.Title == ConstantsDll.FOS)
							{
								if (this.Tab2Box4EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
								{
									NSAlert alert = new NSAlert()
									{
										AlertStyle = NSAlertStyle.Warning,
										Icon = NSImage.ImageNamed(NSImageName.Caution),
										InformativeText = "You have not entered " + this.Tab2Combo.SelectedItem.Title + " email address",
										MessageText = "Missing Server"
									};

									alert.RunModal();
									return;
								}

								// FOS needs only an email address; server and password are set
								// empty so values from an earlier run do not carry over.
								EWSServer = "";
								EWSEmail = this.Tab2Box4EmailEdit.StringValue.Trim();
								EWSPass = "";
							}
							else if (this.Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN
								|| this.Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY)
							{
								// The else-if chain stops at the first empty field, in the order
								// email, password, server, so only one alert is ever shown.
								if (this.Tab2Box4EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
								{
									NSAlert alert = new NSAlert()
									{
										AlertStyle = NSAlertStyle.Warning,
										Icon = NSImage.ImageNamed(NSImageName.Caution),
										InformativeText = "You have not entered " + this.Tab2Combo.SelectedItem.Title + " login details",
										MessageText = "Missing Server"
									};

									alert.RunModal();
									return;
								}
								else if (this.Tab2Box4PassEdit.StringValue.Length == ConstantsDll.ZEDL)
								{
									NSAlert alert = new NSAlert()
									{
										AlertStyle = NSAlertStyle.Warning,
										Icon = NSImage.ImageNamed(NSImageName.Caution),
										InformativeText = "You have not entered " + this.Tab2Combo.SelectedItem.Title + " password",
										MessageText = "Missing Server"
									};

									alert.RunModal();
									return;
								}
								else if (this.Tab2Box4ServerEdit.StringValue.Length == ConstantsDll.ZEDL)
								{
									NSAlert alert = new NSAlert()
									{
										AlertStyle = NSAlertStyle.Warning,
										Icon = NSImage.ImageNamed(NSImageName.Caution),
										InformativeText = "You have not entered " + this.Tab2Combo.SelectedItem.Title + " server name.",
										MessageText = "Missing Server"
									};

									alert.RunModal();
									return;
								}
								EWSServer = this.Tab2Box4ServerEdit.StringValue.Trim();
								EWSEmail = this.Tab2Box4EmailEdit.StringValue.Trim();
								EWSPass = this.Tab2Box4PassEdit.StringValue.Trim();
							}
						}
					}

					// A fixed host and port are chosen per export type: 14 and 15 both get
					// GMAIL_HOST with IMAP_PORT, 13 takes the batch-mode values in batch mode, and 16 copies
					// only EWSEmail. Types not listed keep whatever IMAPHostDest and IMAPPortDest
					// already held.
					if (iExportType == 14)
					{
						IMAPHostDest = ConstantsDll.GMAIL_HOST;
						IMAPPortDest = ConstantsDll.IMAP_PORT;
					}
					else if (iExportType == 15)
					{
						IMAPHostDest = ConstantsDll.GMAIL_HOST;
						IMAPPortDest = ConstantsDll.IMAP_PORT;
					}
					else if (iExportType == 16)
					{
						EWSEmail = this.Tab2Box4EmailEdit.StringValue.Trim();
					}
					else if (iExportType == 17)
					{
						IMAPHostDest = ConstantsDll.OUTLOOK_HOST;
						IMAPPortDest = ConstantsDll.IMAP_PORT;
					}
					else if (iExportType == 18)
					{
						IMAPHostDest = ConstantsDll.REDIFF_HOST;
						IMAPPortDest = ConstantsDll.IMAP_PORT;
					}
					else if (iExportType == 19)
					{
						IMAPHostDest = ConstantsDll.YAHOO_HOST;
						IMAPPortDest = ConstantsDll.IMAP_PORT;
					}
					else if (iExportType == 13 && ConstantsDll.bBatchModeFlagDest)
					{
						IMAPHostDest = ConstantsDll.BatchModeHostDest;
						IMAPPortDest = ConstantsDll.BatchModePortDest;
					}
					else if (iExportType == 23)
					{
						IMAPHostDest = ConstantsDll.OUTLOOK_HOST;
						IMAPPortDest = ConstantsDll.IMAP_PORT;
					}

					// A false result from GetTab3Filters abandons the start before the wait cursor
					// appears; an exception is only logged and the start goes on.
					try
					{
						if (GetTab3Filters() == false)
						{
							return;
						}
					}
					catch (Exception exp)
					{
						string stlogMessage = string.Format(ConstantsDll.ERROR_FORMAT, exp);
						LogDll.WriteErrorLog(" " + stlogMessage + " in VC.T2SBC02.001");
					}
					this.Tab2WaitCursor.Hidden = false;
					this.Tab2WaitCursor.StartAnimation(this);

					// Types 22 and 26 get the waiting message without the word server.
					if (iExportType == 22
						|| iExportType == 26)
					{
						this.Tab2WaitMessage2.StringValue = "Connecting to " + this.Tab2Combo.SelectedItem.Title + ". Please wait...";
					}
					else
					{
						this.Tab2WaitMessage2.StringValue = "Connecting to " + this.Tab2Combo.SelectedItem.Title + " server. Please wait...";
					}
					this.Tab2WaitMessage.StringValue = "";
					this.Tab2WaitMessage.Hidden = true;

					this.Tab2StopButton.Hidden = true;

					// SelectedNamingCon stores the index of the chosen naming option, not its
					// title.
					SelectedNamingCon = (int)this.Tab2Combo2.IndexOfSelectedItem;

					// StopFlag is reset before the worker starts so a stop request left from a
					// previous run does not end this one.
					StopFlag = false;
					HideXButton();

					Tab4ProgressBar.DoubleValue = ConstantsDll.ZEDL;
					// ProgressValue is the bar step for each selected folder: ONHUDL divided by
					// the number of entries in inputListFin.
					ProgressValue = ConstantsDll.ONHUDL / Constants.exporter.inputListFin.Count;

					BackgroundWorker bkThreadTab4Next = new BackgroundWorker();

					// Types 16, 17, 22, 23 and 26 log in through Tab2_EWSLoginThread, and the
					// others through Tab2_IMAPLoginThread. In batch mode with destination details
					// already supplied, the non-EWS path uses
					// bkThreadTab4Next_DoWork_BatchModeDest instead of a login thread.
					if (iExportType == 16
						|| iExportType == 17
						|| iExportType == 22
						|| iExportType == 23
						|| iExportType == 26
						)
					{
						if (ConstantsDll.bBatchModeFlag)
						{
							if (!ConstantsDll.bBatchModeFlagDest)
							{
								bkThreadTab4Next.DoWork += new DoWorkEventHandler(Tab2_EWSLoginThread);
							}
						}
						else
						{
							bkThreadTab4Next.DoWork += new DoWorkEventHandler(Tab2_EWSLoginThread);
						}
					}
					else
					{
						if (ConstantsDll.bBatchModeFlag)
						{
							if (ConstantsDll.bBatchModeFlagDest)
							{
								bkThreadTab4Next.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork_BatchModeDest);
							}
							else
							{
								bkThreadTab4Next.DoWork += new DoWorkEventHandler(Tab2_IMAPLoginThread);
							}
						}
						else
						{
							bkThreadTab4Next.DoWork += new DoWorkEventHandler(Tab2_IMAPLoginThread);
						}
					}
					bkThreadTab4Next.RunWorkerAsync();
				}
				else
				{
					// This is the file-export branch; an empty destination path stops the start
					// with an alert.
					if (this.DestPathField.StringValue.Length == ConstantsDll.ZEDL)
					{
						NSAlert alert = new NSAlert()
						{
							AlertStyle = NSAlertStyle.Warning,
							Icon = NSImage.ImageNamed(NSImageName.Caution),
							InformativeText = "You have not selected destination path.",
							MessageText = "Missing Path"
						};

						alert.RunModal();
					}
					else
					{
						// The result table is emptied and rebound before the run so rows from an
						// earlier run are not shown.
						Tab4DataSourceObj.Tab4TableList.Clear();
						Tab4Table.DataSource = Tab4DataSourceObj;
						Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);
						this.Tab4Table.ReloadData();
						Tab4ProgressBar.DoubleValue = ConstantsDll.ZEDL;

						iExportType = Constants.exporter.GetSelectedExportType(
							this.Tab2Combo.SelectedItem.Title
							);
						SelectedNamingCon = (int)this.Tab2Combo2.IndexOfSelectedItem;
						this.StopButton.Title = "Stop";
						// EmailBackupReportsClick runs on the main thread before StopFlag is reset
						// and before the worker starts.
						EmailBackupReportsClick(this);
						StopFlag = false;

						//today date
						DateTime dateTime = DateTime.Now;
						// The subfolder name is entry 15 of the current culture's DateTime
						// formats, joined to strDestFilePathTab3 with ConstantsDll.SLASH.
						string formattedDateTime = dateTime.GetDateTimeFormats()[15];
						DFP = strDestFilePathTab3 + ConstantsDll.SLASH + formattedDateTime;
						// No folder is created for the account titles listed here. For any other
						// title the dated folder is made, except that TENTWOFOUR makes it only
						// when bFilter8 is set and leaves filePathExportEmail unchanged.
						if (this.Tab2Combo.SelectedItem.Title != ConstantsDll.MI && this.Tab2Combo.SelectedItem.Title != ConstantsDll.BT &&
							this.Tab2Combo.SelectedItem.Title != ConstantsDll.MG && this.Tab2Combo.SelectedItem.Title != ConstantsDll.SG
							&& this.Tab2Combo.SelectedItem.Title != ConstantsDll.FOS && this.Tab2Combo.SelectedItem.Title != "Outlook"
							&& this.Tab2Combo.SelectedItem.Title != "Rediffmail" && this.Tab2Combo.SelectedItem.Title != "Yahoo"
							&& this.Tab2Combo.SelectedItem.Title != ConstantsDll.NINETEEN && this.Tab2Combo.SelectedItem.Title != ConstantsDll.MH
							&& this.Tab2Combo.SelectedItem.Title != ConstantsDll.TWENTY)
						{
							try
							{
								if (this.Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFOUR)
								{
									if (bFilter8)
									{
										Directory.CreateDirectory(DFP);
									}
								}
								else
								{
									Directory.CreateDirectory(DFP);
									filePathExportEmail = DFP;
								}
							}
							catch (Exception exp)
							{
								// If creating the dated folder throws, DFP falls back to the plain
								// destination path so the export still has a target folder.
								string stlogMessage = string.Format(ConstantsDll.ERROR_FORMAT, exp);
								LogDll.WriteErrorLog(" " + stlogMessage + " in VC.NextButtonClick03 func");
								DFP = strDestFilePathTab3;
							}
						}

						HideXButton();

						try
						{
							if (GetTab3Filters() == false)
							{
								return;
							}
						}
						catch (Exception exp)
						{
							string stlogMessage = string.Format(ConstantsDll.ERROR_FORMAT, exp);
							LogDll.WriteErrorLog(" " + stlogMessage + " in VC.T2SBC02");
						}
						BackgroundWorker bkThreadTab4Next = new BackgroundWorker();
						// The source is tested before the export type: sources FO, UO, MH,
						// NINETEEN and TWENTY get bkThreadTab4Next_DoWorkSourceOffice365 even when
						// iExportType matches the next test.
						if (selectedSource == ConstantsDll.FO || selectedSource == ConstantsDll.UO || selectedSource == ConstantsDll.MH || selectedSource == ConstantsDll.NINETEEN ||
							selectedSource == ConstantsDll.TWENTY)
						{
							if (ConstantsDll.bBatchModeFlag)
							{

							}
							else
							{
								bkThreadTab4Next.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSourceOffice365);
							}
						}
						else if (iExportType == 16
							|| iExportType == 17 ||
							iExportType == 22
							|| iExportType == 23
							|| iExportType == 26
							)
						{
							if (ConstantsDll.bBatchModeFlag)
							{

							}
							else
							{
								bkThreadTab4Next.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkOffice365);
							}
						}
						else
						{
							if (ConstantsDll.bBatchModeFlag)
							{
								bkThreadTab4Next.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork_BatchMode);
							}
							else
							{
								bkThreadTab4Next.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
							}
						}
						bkThreadTab4Next.RunWorkerAsync();
					}
				}
			}
		}



		/// <summary>
		/// Writes one folder's summary, using the index in the ThreadParam argument; every list
		/// read here must hold an entry at that index. For example, index 2 logs inputListFin[2]
		/// together with ConvertedEMailsPerFolderCountList[2], FailedEMailsPerFolderCountList[2]
		/// and TotEMailsPerFolderCountList[2].
		/// </summary>
		public void UpdateLog(object data, DoWorkEventArgs eArgs)
		{
			int index = ((ThreadParam)eArgs.Argument).index;
			// For an FO source run with bIAmAdminFlagS set, the mailbox address from
			// inputListAEmail is logged before the folder name.
			if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
			{
				LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListAEmail[index] + ConstantsDll.SLASH + Constants.exporter.inputListFin[index]);
			}
			else
			{
				LogDll.WriteLog(ConstantsDll.LOG_FOLDER + Constants.exporter.inputListFin[index]);
			}
			LogDll.WriteLog(ConstantsDll.LOG_CONVERTED_EMAILS + Constants.exporter.ConvertedEMailsPerFolderCountList[index].ToString());
			LogDll.WriteLog(ConstantsDll.LOG_FAILED_EMAILS + Constants.exporter.FailedEMailsPerFolderCountList[index].ToString());
			LogDll.WriteLog(ConstantsDll.LOG_TOTAL_EMAILS + Constants.exporter.TotEMailsPerFolderCountList[index].ToString());
			LogDll.WriteLog(ConstantsDll.CRLF);
		}


		/// <summary>
		/// Writes ConstantsDll.DAccessCode to the DTokFile path under PRODUCTROOTDIR and
		/// PRODUCTNAMEDIR in the user profile. An existing file is never overwritten, so a newer
		/// code is not saved while that file exists. Errors, such as a missing product folder, are
		/// only logged.
		/// </summary>
		public void SaveDropboxToken()
		{
			try
			{
				string loadPath1 = System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				string finalSavePath = loadPath1 + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + ConstantsDll.DTokFile;
				if (!File.Exists(finalSavePath))
				{
					File.WriteAllText(finalSavePath, ConstantsDll.DAccessCode);
				}
			}
			catch (Exception exp)
			{
				string stlogMessage = string.Format(ConstantsDll.ERROR_FORMAT, exp);
				LogDll.WriteErrorLog(" " + stlogMessage + " in VC.SDBT01");
			}
		}
		/// <summary>
		/// Reads the file written by SaveDropboxToken from the same path. If the file is absent,
		/// DAccessCode keeps its current value; on a read error it is set to "none".
		/// </summary>
		public void LoadDropboxToken()
		{
			try
			{
				string loadPath1 = System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				string finalSavePath = loadPath1 + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + ConstantsDll.DTokFile;

				if (File.Exists(finalSavePath))
				{
					ConstantsDll.DAccessCode = File.ReadAllText(finalSavePath);
				}
			}
			catch (Exception exp)
			{
				string stlogMessage = string.Format(ConstantsDll.ERROR_FORMAT, exp);
				LogDll.WriteErrorLog(" " + stlogMessage + " in VC.LDBT01");
				ConstantsDll.DAccessCode = "none";
			}
		}

		/// <summary>
		/// GoogleDriveAPIV3Dll.GetAuth is called only when Directory.Exists is true for the TokFile
		/// path under the product folder. A false result shows a warning and nothing is retried.
		/// </summary>
		public void LoaGDToken()
		{
			try
			{
				string loadPath1 = System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				if (System.IO.Directory.Exists(loadPath1 + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.SLASH + ConstantsDll.TokFile) == true)
				{
					bool bFlag = GoogleDriveAPIV3Dll.GetAuth();
					if (bFlag == false)
					{
						NSAlert alert = new NSAlert()
						{
							AlertStyle = NSAlertStyle.Warning,
							InformativeText = ConstantsDll.TENFOURTEEN,
							MessageText = ConstantsDll.STATUS_FAILED,
							Icon = NSImage.ImageNamed(NSImageName.Caution)
						};
						alert.RunModal();
					}

				}
			}
			catch (Exception exp)
			{
				string stlogMessage = string.Format(ConstantsDll.ERROR_FORMAT, exp);
				LogDll.WriteErrorLog(" " + stlogMessage + " in VC.LDBT01");
			}
		}

		/// <summary>
		/// Replaces the source EWS client passed by ref. The old client is disposed first; a
		/// dispose error is logged and ignored so a new client can still be made. FO sources get a
		/// new token, while other sources reuse credentialsSource when set, or else Tab1SourceEmail
		/// and Tab1SourcePass.
		/// </summary>
		private void RefreshOffice365SourceToken(ref IEWSClient objImapClient, string strUserEmailAdd)
		{
			try
			{
				try
				{
					if (objImapClient != null)
					{
						objImapClient.Dispose();
					}
				}
				catch (Exception exp)
				{
					string stlogMessage = string.Format(ConstantsDll.ERROR_FORMAT, exp);
					LogDll.WriteErrorLog(" " + stlogMessage + " in VC.ROST01");
				}
				if (selectedSource == ConstantsDll.FO)
				{
					string[] allScopes = { ConstantsDll.EIGHTEEN };
					// .Result blocks until MSAL returns; WithForceRefresh(true) makes MSAL fetch a
					// new token instead of the cached one. If there is no cached account,
					// FirstOrDefault gives null, AcquireTokenSilent throws, the outer catch logs
					// it and no new client is assigned.
					var cachedAccounts = publicClientAppBkpSource.GetAccountsAsync().Result;
					string oAuthToken = publicClientAppBkpSource.AcquireTokenSilent(allScopes, cachedAccounts.FirstOrDefault()).WithForceRefresh(true).ExecuteAsync().Result.AccessToken;
					credentialsSource = new OAuthNetworkCredential(oAuthToken);
				}

				if (credentialsSource != null)
				{
					objImapClient = EWSClient.GetEWSClient(strOffice365URINameSource, credentialsSource);
				}
				else
				{
					objImapClient = EWSClient.GetEWSClient(strOffice365URINameSource, Tab1SourceEmail, Tab1SourcePass);
				}
			}
			catch (Exception exp)
			{
				string stlogMessage = string.Format(ConstantsDll.ERROR_FORMAT, exp);
				LogDll.WriteErrorLog(" " + stlogMessage + " in VC.ROST01");
			}
		}

		///<summary>
		///function to refresh token for offce 365
		///</summary>
		private void RefreshOfficeToken(int iSavingType, string strExchangeUserName, ref ExchangeFolderInfo exchangeFolderInfo, string newDefName, string strFolderOffice365, string strPathFwSlash, bool blCalendarEntry, bool blContactEntry)
		{
			// Rebuilds the shared target Client with a forced new token from
			// publicClientAppBkpTarget. It then reloads mailboxInfo for EWSEmail and looks up
			// newDefName again, so the caller's exchangeFolderInfo refers to the new client. The
			// lookup root is mailboxInfo.RootUri when bPMailBox is set, otherwise
			// ConstantsDll.EIGHT.
			try
			{
				try
				{
					Client.Dispose();
				}
				catch (Exception exp)
				{
					string stlogMessage = string.Format(ConstantsDll.ERROR_FORMAT, exp);
					LogDll.WriteErrorLog(" " + stlogMessage + " in VC.ROT01");
				}

				string[] allScopes = { ConstantsDll.EIGHTEEN };
				var cachedAccounts = publicClientAppBkpTarget.GetAccountsAsync().Result;
				string oAuthToken = publicClientAppBkpTarget.AcquireTokenSilent(allScopes, cachedAccounts.FirstOrDefault()).WithForceRefresh(true).ExecuteAsync().Result.AccessToken;

				credentialsTarget = new OAuthNetworkCredential(oAuthToken);
				if (credentialsTarget != null)
				{
					Client = EWSClient.GetEWSClient(strOffice365URINameTarget, credentialsTarget);
				}
				else
				{
					Client = EWSClient.GetEWSClient(strOffice365URINameTarget, EWSEmail, EWSPass);
				}
				// The new client starts with default settings, so the slash separator must be set
				// again before the folder lookup below.
				Client.UseSlashAsFolderSeparator = true;
				mailboxInfo = Client.GetMailboxInfo(EWSEmail);
				string statusMessage = string.Empty;
				if (bPMailBox)
				{
					statusMessage = mailboxInfo.RootUri;
				}
				else
				{
					statusMessage = ConstantsDll.EIGHT;
				}

				// exchangeFolderInfo is filled through out and reaches the caller through the ref
				// parameter.
				Client.FolderExists(statusMessage, newDefName, out exchangeFolderInfo);
			}
			catch (Exception exp)
			{
				string stlogMessage = string.Format(ConstantsDll.ERROR_FORMAT, exp);
				LogDll.WriteErrorLog(" " + stlogMessage + " in VC.ROT05");
			}
		}

		/// <summary>
		/// Shows a blocking critical alert for a folder-creation failure; the method only shows the
		/// alert and changes no run state.
		/// </summary>
		public void CreatFolderFailedAlert()
		{
			NSAlert xalert = new NSAlert()
			{
				AlertStyle = NSAlertStyle.Critical,
				InformativeText = "Create folder failed. Error code: ErrorFolderNotFound",
				MessageText = ConstantsDll.STATUS_FAILED,
				Icon = NSImage.ImageNamed(NSImageName.Caution)
			};
			xalert.RunModal();
		}
	}
}
