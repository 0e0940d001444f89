/*
 * Drives the sidebar and first-tab controls of the export window. The sidebar handlers switch
 * between the left panes and tab pages. Picking a source reconfigures the login form: hints from
 * Constants.exporter come first, then per-source overrides, then colouring. The login handler runs
 * a chain of checks, each of which can stop it early, before it queues the internet-connection
 * check. Other handlers keep the start-date popups consistent with month length, open help pages
 * with the macOS `open` command, and keep the Tab2 checkbox pair mutually exclusive. All of them
 * share view-controller state such as selectedSource, strProductType, HostHideFlag and bDF.
 */
using System;
using AppKit;
using Foundation;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Linq;
using System.Diagnostics;
using Dropbox.Api;
using System.Net.Mail;
using System.Net.Mime;
using Dropbox;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		/// <summary>
		/// Sidebar handler: the clicked button loses its border and gets the blue fill, the other
		/// three regain borders, Tab2LeftPane is shown and tab page 0 is selected. Only the clicked
		/// button's background is set here; StartEmailBackupClick mirrors this for page 1.
		/// </summary>
		partial void SelectEmailBackUpClick(NSObject sender)
		{
			SelectEmailBkSource.Bordered = false;
			StartEmailBk.Bordered = true;
			FilterOptions.Bordered = true;
			EmailBkReports.Bordered = true;

			SelectEmailBkSource.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
			Tab2LeftPane.Hidden = false;
			Tab1LeftPane.Hidden = true;
			NSTabViewItem selectedTab = TabView.Item(0);
			TabView.Select(selectedTab);
		}

		/// <summary>
		/// Clamps the selected day when the month changes so the date stays valid. SDate is changed
		/// through SelectItem with an index, while its title is parsed as the day number. Only
		/// Feb-like (TENNINETEEN) and the four listed 30-day months are checked; other months leave
		/// the day as is.
		/// </summary>
		partial void SMonthClick(NSObject sender)
		{
			if (SMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN)
			{
				// Parses the year popup's title, so the year drives how many days the TENNINETEEN
				// month may have. A non-numeric title throws here.
				int febDaysCheckYear = int.Parse(SYear.SelectedItem.Title);

				// A year divisible by 4 but not by ConstantsDll.ONHUDL, or divisible by 400, takes
				// the first branch. For example, 2024 qualifies through the first clause and 2000
				// through the second.
				if ((febDaysCheckYear % 4 == 0 && febDaysCheckYear % ConstantsDll.ONHUDL != 0) || febDaysCheckYear % 400 == 0)
				{
					if (int.Parse(SDate.SelectedItem.Title) > ConstantsDll.TWNIDL)
					{
						SDate.SelectItem(ConstantsDll.TWEIDL);
						return;
					}
				}
				else
				{
					if (int.Parse(SDate.SelectedItem.Title) > ConstantsDll.TWEIDL)
					{
						// Index 27 is the 28th popup entry, used in the non-leap branch; the leap
						// branch uses ConstantsDll.TWEIDL instead.
						SDate.SelectItem(27);
						return;
					}
				}
			}
			else
			{
				// Each of these four checks is independent, and only the one matching the month
				// title can fire. For example, "Sep" with day 31 moves the selection to index
				// TWNIDL.
				if (SMonth.SelectedItem.Title == "Apr" && int.Parse(SDate.SelectedItem.Title) > 30)
				{
					SDate.SelectItem(ConstantsDll.TWNIDL);
				}
				if (SMonth.SelectedItem.Title == "Jun" && int.Parse(SDate.SelectedItem.Title) > 30)
				{
					SDate.SelectItem(ConstantsDll.TWNIDL);
				}
				if (SMonth.SelectedItem.Title == "Sep" && int.Parse(SDate.SelectedItem.Title) > 30)
				{
					SDate.SelectItem(ConstantsDll.TWNIDL);
				}
				if (SMonth.SelectedItem.Title == "Nov" && int.Parse(SDate.SelectedItem.Title) > 30)
				{
					SDate.SelectItem(ConstantsDll.TWNIDL);
				}
			}
		}

		/// <summary>
		/// Opens the admin help target through the `open` command; a failure is only logged with
		/// the tag VC.SAFHC.001.
		/// </summary>
		partial void SourceAdminFlagHelpClick(NSObject sender)
		{
			try
			{
				System.Diagnostics.Process.Start("open", ConstantsDll.ADMIN_HELP);
				return;
			}
			catch (Exception ex)
			{
				var st = string.Format(ConstantsDll.ERROR_FORMAT, ex);
				LogDll.WriteErrorLog(" " + st + " in VC.SAFHC.001");
			}
		}

		/// <summary>
		/// Rebuilds the login panel for the newly picked source. Defaults are reset first so that
		/// settings from the previous source don't leak through. Later steps can override them, so
		/// the order matters: hints, then the switch, then colouring.
		/// </summary>
		partial void SourceListViewClick(NSObject sender)
		{
			try
			{
				// Falls back to ConstantsDll.SMI when the list reports no selection, so the switch
				// below always receives a string.
				selectedSource = SourceList.SelectedSource ?? ConstantsDll.SMI;
				// The password-help title is cleared here, so an empty hint leaves it blank.
				// Tab1Help1 is not cleared, so an empty strHelpLC keeps whatever title the
				// previous source set.
				Tab1Box1PassHelp.Title = "";
				Tab1Box1PassHelp.SizeToFit();
				Tab1Pass.Hidden = false;
				Tab1PassText.Hidden = false;
				Tab1EmailText.StringValue = "Email Address";
				SourceAdminFlag.Hidden = true;
				SourceAdminFlagText.Hidden = true;
				SourceAdminFlagHelp.Hidden = true;
				// Product type "2" never touches the batch-mode checkbox in this method. Only
				// other product types reset it to visible and clear bBatModeIMAPFlag.
				if (strProductType != "2")
				{
					Tab1BatchModeCheck.Hidden = false;
					Tab1BatchModeCheckLabel.Hidden = false;
					ConstantsDll.bBatModeIMAPFlag = false;
				}

				int iHPFlagLC = 0, iMPFlagLC = 0;
				string strHelpLC = string.Empty, strPassHelpLC = string.Empty;
				// Fills the four outputs with per-source UI hints. Both flags are tested
				// separately, so if both come back as 1 the host box ends up shown, because
				// UnHideHostBox runs second.
				Constants.exporter.GetSourceLoginUiHints(selectedSource, ref iHPFlagLC, ref iMPFlagLC, ref strHelpLC, ref strPassHelpLC);
				if (iHPFlagLC == 1)
				{
					HideHostBox();
				}
				if (iMPFlagLC == 1)
				{
					UnHideHostBox();
				}
				try
				{
					if (strHelpLC.Length > 0)
					{
						Tab1Help1.Title = strHelpLC;
						Tab1Help1.SizeToFit();
					}
				}
				catch
				{ }
				try
				{
					if (strPassHelpLC.Length > 0)
					{
						Tab1Box1PassHelp.Title = strPassHelpLC;
						Tab1Box1PassHelp.SizeToFit();
					}
				}
				catch { }

				// Per-source overrides run after the hints, so they win. For example, "Zoho Mail"
				// hides the host box and replaces any hint text in Tab1Help1.
				switch (selectedSource)
				{
					case "Exchange Server":
						if (strProductType != "2")
						{
							Tab1BatchModeCheck.Hidden = true;
							Tab1BatchModeCheckLabel.Hidden = true;
						}
						ShowHostBoxForExchangeServer();
						break;

					case "Hosted Exchange Server":
						if (strProductType != "2")
						{
							Tab1BatchModeCheck.Hidden = true;
							Tab1BatchModeCheckLabel.Hidden = true;
						}
						ShowHostBoxForExchangeServer();
						Tab1EmailText.StringValue = "Email Address";
						break;

					case "FTP Email Accounts":
					case "ISP (Internet Service Provider)":
					case "Webmail":
					case "IMAP Server":
						Tab1Host.StringValue = "";
						Tab1Port.StringValue = ConstantsDll.IMAP_PORT;
						// Set for these IMAP-style sources regardless of product type, whereas the
						// reset to false above happens only when the product type is not "2".
						ConstantsDll.bBatModeIMAPFlag = true;
						break;

					case "Proton Mail":
						Tab1Host.StringValue = ConstantsDll.PROTON_HOST;
						Tab1Port.StringValue = ConstantsDll.IMAP_PORT_PROTON;
						break;

					// Office 365 needs no password field. The admin-flag controls are shown only
					// when the product type is not "2".
					case "Office 365":
						if (strProductType != "2")
						{
							Tab1BatchModeCheck.Hidden = true;
							Tab1BatchModeCheckLabel.Hidden = true;
						}

						Tab1Pass.Hidden = true;
						Tab1PassText.Hidden = true;
						if (strProductType == "2")
						{
							SourceAdminFlag.Hidden = true;
							SourceAdminFlagText.Hidden = true;
							SourceAdminFlagHelp.Hidden = true;
							SourceAdminFlagHelp.Title = "?";
						}
						else
						{
							SourceAdminFlag.Hidden = false;
							SourceAdminFlagText.Hidden = false;
							SourceAdminFlagHelp.Hidden = false;
							SourceAdminFlagHelp.Title = "?";
						}
						break;

					case "Hotmail":
					case "Outlook":
						if (strProductType != "2")
						{
							Tab1BatchModeCheck.Hidden = true;
							Tab1BatchModeCheckLabel.Hidden = true;
						}
						Tab1Pass.Hidden = true;
						Tab1PassText.Hidden = true;
						break;

					case "Yeah":
					case "Zimbra Cloud":
					case "Zoho Mail":
						HideHostBox();
						Tab1Help1.Title = "[ Visit settings and troubleshooting tutorial ]";
						Tab1Help1.SizeToFit();
						break;

					default:

						break;
				}
				// Colouring runs last because it rebuilds each button's attributed title from its
				// current Cell.Title. Running it earlier would lose titles set above. For any
				// other iBKMode value, darkmode() styles the controls instead.
				if (iBKMode == 1)
				{
					var colorHover1 = NSColor.Blue;
					var textHover1 = new NSMutableAttributedString(Tab1Box1PassHelp.Cell.Title);
					var textRangeHover1 = new NSRange(0, Tab1Box1PassHelp.Cell.Title.Length);
					textHover1.AddAttribute(NSStringAttributeKey.ForegroundColor, colorHover1, textRangeHover1);
					Tab1Box1PassHelp.Cell.AttributedTitle = textHover1;

					var colorHover2 = NSColor.Blue;
					var textHover2 = new NSMutableAttributedString(Tab1Help1.Cell.Title);
					var textRangeHover2 = new NSRange(0, Tab1Help1.Cell.Title.Length);
					textHover2.AddAttribute(NSStringAttributeKey.ForegroundColor, colorHover2, textRangeHover2);
					Tab1Help1.Cell.AttributedTitle = textHover2;

					var colorHover3 = NSColor.Blue;
					var textHover3 = new NSMutableAttributedString(SourceAdminFlagHelp.Cell.Title);
					var textRangeHover3 = new NSRange(0, SourceAdminFlagHelp.Cell.Title.Length);
					textHover3.AddAttribute(NSStringAttributeKey.ForegroundColor, colorHover3, textRangeHover3);
					SourceAdminFlagHelp.Cell.AttributedTitle = textHover3;
				}
				else
				{
					darkmode();
				}
			}
			catch (Exception ex)
			{
				var st = string.Format(ConstantsDll.ERROR_FORMAT, ex);
				LogDll.WriteErrorLog(" " + st + " in VC.SLVC01");
			}
		}

		/// <summary>
		/// Counterpart of SelectEmailBackUpClick: the start button gets the blue fill, Tab1LeftPane
		/// is shown and tab page 1 is selected.
		/// </summary>
		partial void StartEmailBackupClick(NSObject sender)
		{
			SelectEmailBkSource.Bordered = true;
			StartEmailBk.Bordered = false;
			FilterOptions.Bordered = true;
			EmailBkReports.Bordered = true;
			StartEmailBk.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
			Tab2LeftPane.Hidden = true;
			Tab1LeftPane.Hidden = false;
			NSTabViewItem selectedTab = TabView.Item(1);
			TabView.Select(selectedTab);
		}

		/// <summary>
		/// One button with two roles chosen by its title. "Stop" asks for confirmation and only
		/// raises StopFlag; nothing here halts work directly. "Show Report" opens the log file. Any
		/// other title does nothing.
		/// </summary>
		partial void StopButtonClick(NSObject sender)
		{
			try
			{
				if (StopButton.Title == "Stop")
				{
					NSAlert alert = new NSAlert
					{
						AlertStyle = NSAlertStyle.Informational,
						InformativeText = "Are you sure, you want to stop ?",
						Icon = NSImage.ImageNamed(NSImageName.Caution),
						MessageText = "Abort"
					};
					alert.AddButton("Ok");
					alert.AddButton("Cancel");
					// RunModal returns a code for the button pressed; only a result equal to
					// ConstantsDll.ONTHDL sets the flag, and any other result leaves StopFlag
					// unchanged.
					if (alert.RunModal() == ConstantsDll.ONTHDL)
					{
						StopFlag = true;
					}
				}
				else if (StopButton.Title == "Show Report")
				{
					string strReportPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
					// The log path is built as
					// LocalApplicationData/PRODUCTROOTDIR/PRODUCTNAMEDIR/Log.txt, joined with
					// ConstantsDll.SLASH.
					strReportPath = strReportPath + ConstantsDll.SLASH + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.SLASH + ConstantsDll.PRODUCTNAMEDIR + "/Log.txt";
					System.Diagnostics.Process.Start("open", strReportPath);
				}
			}
			catch (Exception ec)
			{
				var st = string.Format(ConstantsDll.ERROR_FORMAT, ec);
				LogDll.WriteErrorLog(" " + st + " in VC.T4StopButtonClick func");
			}
		}

		/// <summary>
		/// Year-change counterpart of SMonthClick. It applies the same divisibility test and index
		/// choices, but only the TENNINETEEN month is clamped. Parse failures are logged with the
		/// tag SYC01.
		/// </summary>
		partial void SYearClick(NSObject sender)
		{
			try
			{
				int febDaysCheckYear = int.Parse(SYear.SelectedItem.Title);

				if ((febDaysCheckYear % 4 == 0 && febDaysCheckYear % ConstantsDll.ONHUDL != 0) || febDaysCheckYear % 400 == 0)
				{
					if (SMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN)
					{
						if (int.Parse(SDate.SelectedItem.Title) > ConstantsDll.TWNIDL)
						{
							try
							{
								SDate.SelectItem(ConstantsDll.TWEIDL);
							}
							catch
							{
							}
						}
					}
					else
					{
						// Re-selects the currently selected index, so months other than
						// TENNINETEEN keep their day when the year changes.
						var SI = SDate.IndexOfSelectedItem;
						SDate.SelectItem(SI);
					}
				}
				else
				{
					if (SMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN)
					{
						if (int.Parse(SDate.SelectedItem.Title) > ConstantsDll.TWEIDL)
						{
							SDate.SelectItem(27);
						}
					}
					else
					{
						var SI = SDate.IndexOfSelectedItem;
						SDate.SelectItem(SI);
					}
				}
				DateTime.IsLeapYear(febDaysCheckYear);
				return;
			}
			catch (Exception ex)
			{
				var st = string.Format(ConstantsDll.ERROR_FORMAT, ex);
				LogDll.WriteErrorLog(" " + st + " in SYC01");
			}
		}

		/// <summary>
		/// Opens a password-help page chosen by selectedSource; any source not listed gets
		/// ConstantsDll.IMAPHELPURL.
		/// </summary>
		partial void Tab1Box1PassHelpClick(NSObject sender)
		{
			try
			{
				switch (selectedSource)
				{
					case "AOL":
						Process.Start("open", ConstantsDll.AOL_HELP_LINK);
						break;
					case "Proton Mail":
						Process.Start("open", ConstantsDll.PROTON_HELP_LINK);
						break;
					case "Yahoo Mail":
						Process.Start("open", ConstantsDll.YAHOO_HELP_LINK);
						break;
					case "Yahoo Small Business Mail":
						Process.Start("open", ConstantsDll.YAHOO_HELP_LINK);
						break;
					case "Yandex":
						Process.Start("open", ConstantsDll.YANDEX_HELP_LINK);
						break;
					case "Gmail":
						Process.Start("open", ConstantsDll.GMAIL_HELP_LINK);
						break;
					default:
						Process.Start("open", ConstantsDll.IMAPHELPURL);
						break;
				}
			}
			catch (Exception ex)
			{
				var st = string.Format(ConstantsDll.ERROR_FORMAT, ex);
				LogDll.WriteErrorLog(" " + st + " in VC.T1B1PHC01");
			}
		}

		/// <summary>
		/// Same pattern as the password help, with a longer source list. The grouped sources share
		/// IMAPHELPURL_NEW, and anything else gets IMAPHELPURL.
		/// </summary>
		partial void Tab1Help1Click(NSObject sender)
		{
			try
			{
				switch (selectedSource)
				{
					case "GMX":
						Process.Start("open", ConstantsDll.GMX_HELP_LINK);
						break;
					case "AOL":
						Process.Start("open", ConstantsDll.AOL_HELP_LINK);
						break;
					case "G Suite":
					case "Gmail":
						Process.Start("open", ConstantsDll.GMAIL_HELP_LINK);
						break;
					case "Proton Mail":
						Process.Start("open", ConstantsDll.PROTON_HELP_LINK);
						break;
					case "Yahoo Mail":
						Process.Start("open", ConstantsDll.YAHOO_HELP_LINK);
						break;
					case "Yahoo Small Business Mail":
						Process.Start("open", ConstantsDll.YAHOO_HELP_LINK);
						break;
					case "Yandex":
						Process.Start("open", ConstantsDll.YANDEX_HELP_LINK);
						break;
					case "Office 365":
					case "Hotmail":
					case "Outlook":
					case "AT&T":
					case "Comcast":
					case "FastMail":
					case "Zoho Mail":
					case "iCloud":
					case "Exchange Server":
					case "Hosted Exchange Server":
						Process.Start("open", ConstantsDll.IMAPHELPURL_NEW);
						break;
					default:
						Process.Start("open", ConstantsDll.IMAPHELPURL);
						break;
				}
			}
			catch (Exception ex)
			{
				var st = string.Format(ConstantsDll.ERROR_FORMAT, ex);
				LogDll.WriteErrorLog(" " + st + " in VC.T1H1C01");
			}
		}

		partial void Tab1HostClick(NSObject sender)
		{
			try
			{
				Process.Start("open", ConstantsDll.IMAPHELPURL);
			}
			catch (Exception ex)
			{
				var st = string.Format(ConstantsDll.ERROR_FORMAT, ex);
				LogDll.WriteErrorLog(" " + st + " in VC.T1HC01");
			}
		}

		/// <summary>
		/// Validates the login form in a fixed order: email, '@' for listed hosts, password, '@'
		/// for UO/MH, host, port. Each failure shows a modal alert, queues EnableTab1LoginButton
		/// and returns. The button is disabled first, so a second click can't start a parallel
		/// attempt during validation.
		/// </summary>
		partial void Tab1LoginClick(NSObject sender)
		{
			ConstantsDll.batch_mode = ConstantsDll.ZEDL;
			DisableTab1LoginButton();
			iAdminCSVButtonClickFlagG = ConstantsDll.ZEDL;

			if (Tab1Email.StringValue.Length == ConstantsDll.ZEDL)
			{
				NSAlert alert = new NSAlert
				{
					AlertStyle = NSAlertStyle.Warning,
					InformativeText = "You have not entered email address.",
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = "Email is missing"
				};
				alert.RunModal();
				BeginInvokeOnMainThread(() =>
				{
					EnableTab1LoginButton();
				});
				return;
			}

			// These hosting and webmail sources need the full address. The test only looks for an
			// '@', so "user@" passes while "user" fails.
			if (selectedSource == "EarthLink" || selectedSource == "BlueHost" || selectedSource == "HostGator" || selectedSource == "HostMonster" || selectedSource == "DreamHost" || selectedSource == "SiteGround" || selectedSource == "IceWarp Cloud" || selectedSource == "Roundcube Webmail" || selectedSource == "SquirrelMail Webmail" || selectedSource == "Zimbra Cloud" || selectedSource == "Axigen" || selectedSource == "SmarterMail" || selectedSource == "Network Solutions" || selectedSource == "NameCheap")
			{
				if (Tab1Email.StringValue.LastIndexOf("@") == -1)
				{
					NSAlert alert = new NSAlert
					{
						AlertStyle = NSAlertStyle.Warning,
						InformativeText = "Please enter full email address along with domain name (@yourdomain.com).",
						Icon = NSImage.ImageNamed(NSImageName.Caution),
						MessageText = "Incorrect Email"
					};
					alert.RunModal();
					BeginInvokeOnMainThread(() =>
					{
						EnableTab1LoginButton();
					});
					return;
				}
			}

			// FO, UO and MH are exempt from the password check. All other sources need a non-empty
			// password.
			if (selectedSource != ConstantsDll.FO && selectedSource != ConstantsDll.UO && selectedSource != ConstantsDll.MH && Tab1Pass.StringValue.Length == ConstantsDll.ZEDL)
			{
				NSAlert alert = new NSAlert
				{
					AlertStyle = NSAlertStyle.Warning,
					InformativeText = "You have not entered password.",
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = "Password is missing"
				};
				alert.RunModal();
				BeginInvokeOnMainThread(() =>
				{
					EnableTab1LoginButton();
				});
				return;
			}
			if (selectedSource == ConstantsDll.UO || selectedSource == ConstantsDll.MH)
			{
				if (Tab1Email.StringValue.LastIndexOf("@") == -1)
				{
					NSAlert alert = new NSAlert
					{
						AlertStyle = NSAlertStyle.Warning,
						InformativeText = "Please enter valid email id.",
						Icon = NSImage.ImageNamed(NSImageName.Caution),
						MessageText = "Wrong Email"
					};
					alert.RunModal();
					BeginInvokeOnMainThread(() =>
					{
						EnableTab1LoginButton();
					});
					return;
				}
			}
			// Host and port are checked only while the host box is visible, that is, while
			// HostHideFlag is false.
			if (!HostHideFlag)
			{
				string strHost = "";
				// Sources NINETEEN and TWENTY take their host from the separate HostExServer
				// field; every other source uses Tab1Host.
				if (selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
				{
					strHost = HostExServer.StringValue;
				}
				else
				{
					strHost = Tab1Host.StringValue;
				}

				if (strHost.Length == ConstantsDll.ZEDL)
				{
					NSAlert alert = new NSAlert
					{
						AlertStyle = NSAlertStyle.Warning,
						InformativeText = "You have not entered host details.",
						Icon = NSImage.ImageNamed(NSImageName.Caution),
						MessageText = "Host is missing"
					};
					alert.RunModal();
					BeginInvokeOnMainThread(() =>
					{
						EnableTab1LoginButton();
					});
					return;
				}

				if (Tab1Port.StringValue.Length == ConstantsDll.ZEDL)
				{
					NSAlert alert = new NSAlert
					{
						AlertStyle = NSAlertStyle.Warning,
						InformativeText = "You have not entered port details.",
						Icon = NSImage.ImageNamed(NSImageName.Caution),
						MessageText = "Port is missing"
					};
					alert.RunModal();
					BeginInvokeOnMainThread(() =>
					{
						EnableTab1LoginButton();
					});
					return;
				}
			}
			Tab1ProgressBar.Hidden = false;
			Tab1ConnectionStatusText.Hidden = false;
			Tab1ConnectionStatusText.StringValue = "Connecting. Please wait...";
			Tab1ProgressBar.StartAnimation(this);
			// The connection check is queued rather than called directly, so this handler returns
			// first with the progress bar already started.
			BeginInvokeOnMainThread(() =>
			{
				CheckForInternetConnection();
			});
		}

		/// <summary>
		/// Clears the entered credentials and their cached Tab1Source* copies. Tab1Port is left as
		/// it is.
		/// </summary>
		partial void Tab1ResetClick(NSObject sender)
		{
			try
			{
				Tab1Email.StringValue = "";
				Tab1Pass.StringValue = "";
				Tab1Host.StringValue = "";
				Tab1SourceEmail = "";
				Tab1SourcePass = "";
				Tab1SourceHost = "";
			}
			catch (Exception ex)
			{
				var st = string.Format(ConstantsDll.ERROR_FORMAT, ex);
				LogDll.WriteErrorLog(" " + st + " in VC.T1RC01");
			}
		}

		partial void Tab2Box3HostHelpClick(NSObject sender)
		{
			try
			{
				Process.Start("open", ConstantsDll.IMAPHELPURL);
			}
			catch (Exception ex)
			{
				var st = string.Format(ConstantsDll.ERROR_FORMAT, ex);
				LogDll.WriteErrorLog(" " + st + " in VC.T1H1C01");
			}
		}

		/// <summary>
		/// Tab2Box4ACheck and Tab2Box4PCheck act as a pair: turning one off turns the other on.
		/// Tab2DefaultFolder is enabled only while the P box is on, and it is cleared whenever the
		/// A box is on.
		/// </summary>
		partial void Tab2Box4ACheckClick(NSObject sender)
		{
			if (Tab2Box4ACheck.State == NSCellStateValue.On)
			{
				Tab2Box4PCheck.State = NSCellStateValue.Off;
				Tab2DefaultFolder.State = NSCellStateValue.Off;
				Tab2DefaultFolder.Enabled = false;
			}
			else
			{
				Tab2Box4PCheck.State = NSCellStateValue.On;
				Tab2DefaultFolder.Enabled = true;
			}
		}

		partial void Tab2Box4PCheckClick(NSObject sender)
		{
			if (Tab2Box4PCheck.State == NSCellStateValue.On)
			{
				Tab2Box4ACheck.State = NSCellStateValue.Off;
				Tab2DefaultFolder.Enabled = true;
			}
			else
			{
				Tab2Box4ACheck.State = NSCellStateValue.On;
				Tab2DefaultFolder.State = NSCellStateValue.Off;
				Tab2DefaultFolder.Enabled = false;
			}
		}

		/// <summary>
		/// State 0 is NSCellStateValue.Off, so bDF mirrors the checkbox. The language controls
		/// change only for the listed Tab2Combo titles; for any other title they keep their current
		/// enabled state.
		/// </summary>
		partial void Tab2DefaultFolderClick(NSObject sender)
		{
			if (Tab2DefaultFolder.State == 0)
			{
				bDF = false;

				if (Tab2Combo.SelectedItem.Title == ConstantsDll.MI || Tab2Combo.SelectedItem.Title == ConstantsDll.FOS || Tab2Combo.SelectedItem.Title == ConstantsDll.UO || Tab2Combo.SelectedItem.Title == ConstantsDll.MH || Tab2Combo.SelectedItem.Title == ConstantsDll.MG || Tab2Combo.SelectedItem.Title == ConstantsDll.SG || Tab2Combo.SelectedItem.Title == ConstantsDll.ER || Tab2Combo.SelectedItem.Title == ConstantsDll.AY || Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN || Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY)
				{
					ChangeLangCheck.Enabled = false;
					ChangeLangPopup.Enabled = false;
				}
			}
			else
			{
				bDF = true;
				if (Tab2Combo.SelectedItem.Title == ConstantsDll.MI || Tab2Combo.SelectedItem.Title == ConstantsDll.FOS || Tab2Combo.SelectedItem.Title == ConstantsDll.UO || Tab2Combo.SelectedItem.Title == ConstantsDll.MH || Tab2Combo.SelectedItem.Title == ConstantsDll.MG || Tab2Combo.SelectedItem.Title == ConstantsDll.SG || Tab2Combo.SelectedItem.Title == ConstantsDll.ER || Tab2Combo.SelectedItem.Title == ConstantsDll.AY || Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN || Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY)
				{
					ChangeLangCheck.Enabled = true;
					ChangeLangPopup.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Delegates to FilterOptionsClick, passing this controller as the sender.
		/// </summary>
		partial void Tab2FilterOptionButtonClick(NSObject sender)
		{
			FilterOptionsClick(this);
		}
	}
}
