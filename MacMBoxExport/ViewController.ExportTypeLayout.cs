/*
 * Rearranges the settings tabs to match the destination or action chosen in Tab2Combo, and keeps
 * the start-day popup within the chosen month's length. PopupExportTypeClick first puts every
 * control it manages back into one default layout. An if/else chain keyed on the combo's selected
 * title then shows the controls for that one destination. A run of independent checks after the
 * chain adds changes that override the chain's result. SDateClick reads the month, year and day
 * popups and moves the day selection back when the day is beyond the month's limit.
 */
using AppKit;
using System;
using Foundation;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Runs whenever the destination popup changes and rebuilds the visibility, enabled state
        /// and titles of the tab 2 and tab 3 controls from the selected title alone. It never looks
        /// at the layout the previous selection left behind. Because of that, every control that
        /// any branch below touches has to be given its default in the reset block first. A control
        /// left out of the reset keeps whatever a previous choice set.
        /// </summary>
        [Action("PopupExportTypeClick:")]
        void PopupExportTypeClick(NSObject sender)
		{
            // Any exception, such as a missing selected item, is only logged by the catch at the
            // end. Controls set before the failure keep their new state and the rest keep their
            // old one.
            try
            {
                // Tab2DefaultFolder is made visible here but disabled further down in the reset.
                // Only the destination branches that call for it turn it back on.
                Tab2DefaultFolder.Hidden = false;

                Tab2Box2.Hidden = false;
                Tab2Combo2.Hidden = false;
                Tab2Combo2Label.Hidden = false;

                // Tab2Box3 holds the email, password, host and port fields. It starts hidden and
                // is shown only for the mail-server style destinations in the chain below.
                Tab2Box3.Hidden = true;
                Tab2Box3EmailText.Hidden = true;
                Tab2Box3PassText.Hidden = true;
                Tab2Box3PassEdit.Hidden = true;
                Tab2Box3EmailEdit.Hidden = true;
                Tab2Box3HostText.Hidden = true;
                Tab2Box3HostEdit.Hidden = true;
                Tab2Box3PortText.Hidden = true;
                Tab2Box3PortEdit.Hidden = true;
                Tab2Box3HostHelp.Hidden = true;

                // The local destination path row is the default. Destinations that send mail to a
                // remote service or cloud drive hide it again.
                Tab2Box1DestPathText.Hidden = false;
                Tab2Box1DestPathEdit.Hidden = false;
                Tab2Box1DestPathHelp.Hidden = false;
                Tab2Box1DestPathBrowseBT.Hidden = false;

                DestPopupAuth.Hidden = true;
                AuthCombo.Hidden = true;
                AuthHelp.Hidden = true;
                AuthText.Hidden = true;
                AuthReset.Hidden = true;
                // Every branch that needs Tab2DefaultFolder must re-enable it. Otherwise it stays
                // disabled from this line.
                Tab2DefaultFolder.Enabled = false;

                Tab2AdminRadio.Hidden = true;
                Tab2AMailBox.Hidden = true;
                Tab2PMailBox.Hidden = true;

                Tab2Box4.Hidden = true;
                Tab2Box4EmailText.Hidden = true;
                Tab2Box4EmailEdit.Hidden = true;
                Tab2Box4PassText.Hidden = true;
                Tab2Box4PassEdit.Hidden = true;
                Tab2Box4ServerText.Hidden = true;
                Tab2Box4ServerEdit.Hidden = true;

                Tab2Box4AdminCheck.Hidden = true;
                Tab2Box4ACheck.Hidden = true;
                Tab2Box4PCheck.Hidden = true;

                ChangeLangPopup.Hidden = true;
                ChangeLangCheck.Hidden = true;

                Tab3AttCheck.Hidden = true;
                Tab3AttExtCheck.Hidden = true;  
                Tab3AttDocCheck.Hidden = true;
                Tab3AttXlsCheck.Hidden = true;
                Tab3AttPdfCheck.Hidden = true;
                Tab3AttUserDefinedExtCheck.Hidden = true;
                Tab3AttUserDefinedExtCheckEdit.Hidden = true;
                Tab3AttSaveCheck.Hidden = true;
                Tab3AttSizeCheck.Hidden = true;
                Tab3AttSizeEdit.Hidden = true;
                Tab3AttSizeLabel.Hidden = true;
                Tab3AttExtHelp.Hidden = true;
                Tab3Check2.Hidden = false;
                Tab3Check21.Hidden = false;
                Tab3Check22.Hidden = false;
                EmptyFolder.Hidden = false;

                // The batch-mode IMAP flag is cleared on every change, so it stays true only while
                // the selection is in the branch that sets it.
                Tab2BatchModeCheck.Hidden = true;
                Tab2BatchModeCheckLabel.Hidden = true;
                ConstantsDll.bBatModeIMAPFlagDest = false;
                Tab2PdfCheck1.Hidden = true;
                Tab2PdfCheck2Label.Hidden = true;
                Tab2PdfCheck2.Hidden = true;
                Tab2PdfCheck3Label.Hidden = true;

                Tab3ExtractEmailCheck.Hidden = true;
                Tab3ExtractEmailCheck1.Hidden = true;

                DestThrdPartyButton.Hidden = true;

                // The tab 3 filter fields are shown by default, and the extraction branch further
                // down hides all of them. Showing them here brings them back after the user moves
                // away from that selection.
                Tab3Check1FromText.Hidden = false;
                Tab3Check1FromHelp.Hidden = false;
                Tab3Check1ToText.Hidden = false;
                Tab3Check1ToHelp.Hidden = false;
                Tab3Check1CcText.Hidden = false;
                Tab3Check1CcHelp.Hidden = false;
                Tab3Check1BccText.Hidden = false;
                Tab3Check1BccHelp.Hidden = false;
                Tab3Check1SubText.Hidden = false;
                Tab3Check1SubHelp.Hidden = false;
                Tab3Check1BodyText.Hidden = false;
                Tab3Check1BodyHelp.Hidden = false;
                Tab3Check1SizeText.Hidden = false;
                Tab3Check1SizePopup.Hidden = false;
                Tab3Check1SizeLabel.Hidden = false;
                Tab3Check1SizeHelp.Hidden = false;
                Tab3Check1SizeCheck.Hidden = false;
               

                // This default column pair is applied on every change. The delete and extraction
                // branches below call ChangeColumnName again with their own pairs, so leaving
                // those selections goes back to this one.
                ChangeColumnName(ConstantsDll.COLUMN_CONVERTED, ConstantsDll.COLUMN_FAILED);

                // The labels are reset to their backup wording first so that the later delete and
                // extraction branches can replace them. These two are set unconditionally, unlike
                // the start buttons.
                StartEmailBk.Title = "Start Email Backup";
                EmailBkReports.Title = "Email Backup Reports";
                Tab3Check1.Title = "Use advance settings for selective backup";
                // The start buttons are renamed only while Tab2StartBackup is enabled. While it is
                // disabled, their titles stay as they were, and the later branches follow the same
                // rule.
                if (Tab2StartBackup.Enabled)
                {
                    Tab2StartBackup.Title = "Start Backup";
                    Tab3StartBackup.Title = "Start Backup";
                }

                // Exactly one branch of this chain runs, picked by comparing the combo's title
                // with the ConstantsDll values. A title that matches none of them falls to the
                // final else.
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.SP || Tab2Combo.SelectedItem.Title == ConstantsDll.MLO)
                {
                    Tab2Box2.Hidden = true;
                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.SC || Tab2Combo.SelectedItem.Title == ConstantsDll.BM)
                {
                    Tab2Box2.Hidden = true;
                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.BT)
                {
                    Tab2Box2.Hidden = true;
                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.MI)
                {
                    // In the branches that show the language controls, they are enabled only while
                    // Tab2DefaultFolder is checked. If it is off, they are visible but disabled.
                    ChangeLangPopup.Hidden = false;
                    ChangeLangCheck.Hidden = false;

                    if (Tab2DefaultFolder.State == NSCellStateValue.Off)
                    {
                        ChangeLangPopup.Enabled = false;
                        ChangeLangCheck.Enabled = false;
                    }
                    else
                    {
                        ChangeLangPopup.Enabled = true;
                        ChangeLangCheck.Enabled = true;
                    }

                    // This destination uses the server login box, so Tab2Box2 and the secondary
                    // combo are hidden and every Tab2Box3 field is shown, host and port included.
                    Tab2Box2.Hidden = true;
                    Tab2Combo2.Hidden = true;
                    Tab2Combo2Label.Hidden = true;

                    Tab2Box3.Hidden = false;
					Tab2Box3EmailText.Hidden = false;
					Tab2Box3PassText.Hidden = false;
					Tab2Box3PassEdit.Hidden = false;
					Tab2Box3EmailEdit.Hidden = false;
					Tab2Box3HostText.Hidden = false;
					Tab2Box3HostEdit.Hidden = false;
					Tab2Box3PortText.Hidden = false;
					Tab2Box3PortEdit.Hidden = false;
					Tab2Box3HostHelp.Hidden = false;

					Tab2Box1DestPathText.Hidden = true;
					Tab2Box1DestPathEdit.Hidden = true;
					Tab2Box1DestPathHelp.Hidden = true;
					Tab2Box1DestPathBrowseBT.Hidden = true;

					DestPopupAuth.Hidden = true;
					Tab2Box1DestPathText.Hidden = true;
					Tab2Box1DestPathEdit.Hidden = true;
					Tab2Box1DestPathBrowseBT.Hidden = true;

                    // The label is set back to plain "Email" because the next branch rewrites the
                    // same label with a prefix taken from the selected title.
                    Tab2Box3EmailText.StringValue = "Email";
                    Tab2DefaultFolder.Enabled = true;
                    // Batch mode is offered only when the global batch flag is on and
                    // strProductType is not "2". Only this branch also raises
                    // bBatModeIMAPFlagDest, which the reset above cleared.
                    if (ConstantsDll.bBatchModeFlag && strProductType != "2")
                    {
                        Tab2BatchModeCheck.Hidden = false;
                        Tab2BatchModeCheckLabel.Hidden = false;
                        ConstantsDll.bBatModeIMAPFlagDest = true;
                    }


                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.MG ||
                    Tab2Combo.SelectedItem.Title == ConstantsDll.SG ||
                    Tab2Combo.SelectedItem.Title == ConstantsDll.AY ||
                    Tab2Combo.SelectedItem.Title == ConstantsDll.ER ||
                    Tab2Combo.SelectedItem.Title == ConstantsDll.UO ||
                    Tab2Combo.SelectedItem.Title == ConstantsDll.MH)
                {
                    // These destinations share the Tab2Box3 email field but never show the host
                    // and port fields.
                    ChangeLangPopup.Hidden = false;
                    ChangeLangCheck.Hidden = false;

                    if (Tab2DefaultFolder.State == NSCellStateValue.Off)
                    {
                        ChangeLangPopup.Enabled = false;
                        ChangeLangCheck.Enabled = false;
                    }
                    else
                    {
                        ChangeLangPopup.Enabled = true;
                        ChangeLangCheck.Enabled = true;
                    }

                    Tab2Box2.Hidden = true;
                    Tab2Combo2.Hidden = true;
                    Tab2Combo2Label.Hidden = true;

                    Tab2Box3.Hidden = false;
                    Tab2Box3EmailText.Hidden = false;

                    // UO and MH get only the email field, while the other four in this group also
                    // get the password pair.
                    if (Tab2Combo.SelectedItem.Title != ConstantsDll.UO &&
                        Tab2Combo.SelectedItem.Title != ConstantsDll.MH)
                    {
                        Tab2Box3PassEdit.Hidden = false;
                        Tab2Box3PassText.Hidden = false;
                    }

                    // The label is built from the combo title. For example, a selected title "X"
                    // makes it read "X Email".
                    Tab2Box3EmailText.StringValue = Tab2Combo.SelectedItem.Title + " Email";
                    Tab2Box3EmailEdit.Hidden = false;
                    Tab2Box3HostText.Hidden = true;
                    Tab2Box3HostEdit.Hidden = true;
                    Tab2Box3PortText.Hidden = true;
                    Tab2Box3PortEdit.Hidden = true;
                    Tab2Box3HostHelp.Hidden = true;

                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;

                    DestPopupAuth.Hidden = true;
                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;

                    Tab2DefaultFolder.Enabled = true;
                    // Only the batch-mode controls are shown here; bBatModeIMAPFlagDest stays
                    // false as the reset left it.
                    if (ConstantsDll.bBatchModeFlag && strProductType != "2")
                    {
                        Tab2BatchModeCheck.Hidden = false;
                        Tab2BatchModeCheckLabel.Hidden = false;
                    }
                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.FOS ||
                    Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN ||
                    Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY)
                {
                    ChangeLangPopup.Hidden = false;
                    ChangeLangCheck.Hidden = false;
                    if (Tab2DefaultFolder.State == NSCellStateValue.Off)
                    {
                        ChangeLangPopup.Enabled = false;
                        ChangeLangCheck.Enabled = false;
                    }
                    else
                    {
                        ChangeLangPopup.Enabled = true;
                        ChangeLangCheck.Enabled = true;
                    }

                    Tab2Box2.Hidden = true;
                    Tab2Combo2.Hidden = true;
                    Tab2Combo2Label.Hidden = true;

                    // This group hides the Tab2Box3 fields altogether and uses the Tab2Box4 box,
                    // shown below, for its login instead.
                    Tab2Box3.Hidden = true;
                    Tab2Box3EmailText.Hidden = true;
                    Tab2Box3PassText.Hidden = true;

                    Tab2Box3EmailText.StringValue = Tab2Combo.SelectedItem.Title + " Email";
                    Tab2Box3PassEdit.Hidden = true;
                    Tab2Box3EmailEdit.Hidden = true;
                    Tab2Box3HostText.Hidden = true;
                    Tab2Box3HostEdit.Hidden = true;
                    Tab2Box3PortText.Hidden = true;
                    Tab2Box3PortEdit.Hidden = true;
                    Tab2Box3HostHelp.Hidden = true;

                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;

                    DestPopupAuth.Hidden = true;
                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;

					Tab2AMailBox.Hidden = true;
                    Tab2PMailBox.Hidden = true;
                    // Tab2DefaultFolder is enabled only while Tab2Box4ACheck is off. Its current
                    // state is read here, so the option stays disabled while that box is checked.
                    if (Tab2Box4ACheck.State == NSCellStateValue.Off)
                    {
                        Tab2DefaultFolder.Enabled = true;
                    }
                    else
                    {
                        Tab2DefaultFolder.Enabled = false;
                    }

                    Tab2Box4.Hidden = false;
                    Tab2Box4EmailText.Hidden = false;
                    Tab2Box4EmailEdit.Hidden = false;
                    // FOS shows only the email field. NINETEEN and TWENTY add the password and
                    // server fields, and each of the three gets its own email label.
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN)
					{
						Tab2Box4PassText.Hidden = false;
						Tab2Box4PassEdit.Hidden = false;
						Tab2Box4ServerText.Hidden = false;
						Tab2Box4ServerEdit.Hidden = false;
						Tab2Box4EmailText.StringValue = ConstantsDll.TENTWOONE;
                    }
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY)
                    {
						Tab2Box4PassText.Hidden = false;
						Tab2Box4PassEdit.Hidden = false;
						Tab2Box4ServerText.Hidden = false;
						Tab2Box4ServerEdit.Hidden = false;
                        Tab2Box4EmailText.StringValue = "Email Address";
                    }
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.FOS)
					{
						Tab2Box4EmailText.StringValue = ConstantsDll.FOS + " Email";
                    }

                    // Both Tab2Box4 check boxes are shown for all three destinations in this
                    // group.
                    Tab2Box4ACheck.Hidden = false;
                    Tab2Box4PCheck.Hidden = false;
                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENEIGHTEEN)
                {
                    // The auth button is disabled once bDropBoxAuth is true, so a finished
                    // authorisation can't be started again from here.
                    DestPopupAuth.Hidden = false;
                    if (bDropBoxAuth)
                    {
                        DestPopupAuth.Enabled = false;
                    }
                    else
                    {
                        DestPopupAuth.Enabled = true;
                    }

                    Tab2Box2.Hidden = true;

                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;
					// The button's title joins two ConstantsDll values with a space between them.
					DestPopupAuth.Title = ConstantsDll.TENTWENTY + " " + ConstantsDll.TENEIGHTEEN;
                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENSEVENTEEN)
                {
                    Tab2Box2.Hidden = true;

                    // This branch works like the one above but reads bGoogleDriveAuth. It also
                    // shows the AuthCombo group, which every other selection hides through the
                    // reset.
                    DestPopupAuth.Hidden = false;
                    if (bGoogleDriveAuth)
                    {
                        DestPopupAuth.Enabled = false;
                    }
                    else
                    {
                        DestPopupAuth.Enabled = true;
                    }

                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;
                    DestPopupAuth.Title = ConstantsDll.TENTWENTY + " " + ConstantsDll.TENSEVENTEEN;

                    AuthCombo.Hidden = false;
                    AuthHelp.Hidden = false;
                    AuthText.Hidden = false;
                    AuthReset.Hidden = false;
                }
                else
                {
                    // Any title not matched above keeps Tab2Box2 visible, which is the same state
                    // the reset already gave it.
                    Tab2Box2.Hidden = false;
                }

                // The destination path is worked out after the chain on every change. Any path the
                // user typed or browsed earlier is replaced each time this handler runs.
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.BT)
                {
                    try
                    {
                        // FindThunderbirdPath returns ConstantsDll.TWOTHREE when it has no path to
                        // give. Any other result is used as both the stored destination and the
                        // shown one.
                        string getTben = Constants.exporter.FindThunderbirdPath();
                        if (getTben != ConstantsDll.TWOTHREE)
                        {
                            strDestFilePathTab3 = getTben;
                            DestPathField.StringValue = getTben;
                            Tab2Box1DestPathHelp.Hidden = true;
                        }
                        else
                        {
                            // When no path is found, the field is cleared and the help text is
                            // shown. The modal warning stops the handler until the user dismisses
                            // it.
                            strDestFilePathTab3 = "";
                            DestPathField.StringValue = "";
                            Tab2Box1DestPathHelp.Hidden = false;
                            NSAlert customAlert23 = new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = ConstantsDll.TAB3_TB_HELP_TEXT
                            };
                            customAlert23.RunModal();
                        }
                    }
                    catch (Exception e)
                    {
                        // If the lookup throws, the error is logged and the Desktop folder is used
                        // instead, so the field is never left holding an old value.
                        string err = String.Format(ConstantsDll.ERROR_FORMAT, e);
                        LogDll.WriteErrorLog(" " + err + " in VC.FindFileInInputList func");
                        strDestFilePathTab3 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                        DestPathField.StringValue = strDestFilePathTab3;
                    }
                }
                else
                {
                    // Every other selection resets the destination to the user's Desktop folder.
                    Tab2Box1DestPathHelp.Hidden = true;
                    strDestFilePathTab3 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                    DestPathField.StringValue = strDestFilePathTab3;
                }
                // The checks from here down are separate ifs that run after the chain. They can
                // hide controls the chain has just shown, such as Tab2Box2.
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFOUR)
                {
                    // This action reuses the attachment controls for deletion. It shows the full
                    // attachment filter, including the save-before-delete option, and hides the
                    // tab 3 options that the reset made visible.
                    Tab3AttCheck.Hidden = false;
                    Tab3AttCheck.Title = "Use selective delete settings for deleting attachments";
                    Tab3AttExtCheck.Hidden = false;
                    Tab3AttDocCheck.Hidden = false;
                    Tab3AttXlsCheck.Hidden = false;
                    Tab3AttPdfCheck.Hidden = false;
                    Tab3AttUserDefinedExtCheck.Hidden = false;
                    Tab3AttUserDefinedExtCheckEdit.Hidden = false;
                    Tab3AttSaveCheck.Hidden = false;
                    Tab3AttSaveCheck.Title = "Save attachment before deleting";
                    Tab3AttSizeCheck.Hidden = false;
                    Tab3AttSizeEdit.Hidden = false;
                    Tab3AttSizeLabel.Hidden = false;
                    Tab3AttExtHelp.Hidden = false;
					Tab3Check2.Hidden = true;
					Tab3Check21.Hidden = true;
					Tab3Check22.Hidden = true;
					EmptyFolder.Hidden = true;

                    Tab2Box2.Hidden = true;
                    Tab2DefaultFolder.Hidden = true;
                    Tab3Check1.Title = "Use advance settings for selective email attachments deletion";
                    // The action wording for the buttons and labels follows the same enabled-only
                    // rule as the backup titles above.
                    if (Tab2StartBackup.Enabled)
                    {
                        Tab2StartBackup.Title = "Delete";
                        Tab3StartBackup.Title = "Delete";
						StartEmailBk.Title = "Start Email Deletion";
						EmailBkReports.Title = "Deletion Reports";
					}
                    // This replaces the default column pair with the one for this action.
                    ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_ATT_REMOVED);
                    
                }
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFIVE)
                {
                    // Extraction hides every per-field filter in the advanced settings and shows
                    // the two extract-email check boxes instead.
                    Tab3Check1FromText.Hidden = true;
                    Tab3Check1FromHelp.Hidden = true;
                    Tab3Check1ToText.Hidden = true;
                    Tab3Check1ToHelp.Hidden = true;
                    Tab3Check1CcText.Hidden = true;
                    Tab3Check1CcHelp.Hidden = true;
                    Tab3Check1BccText.Hidden = true;
                    Tab3Check1BccHelp.Hidden = true;
                    Tab3Check1SubText.Hidden = true;
                    Tab3Check1SubHelp.Hidden = true;
                    Tab3Check1BodyText.Hidden = true;
                    Tab3Check1BodyHelp.Hidden = true;
                    Tab3Check1SizeText.Hidden = true;
                    Tab3Check1SizePopup.Hidden = true;
                    Tab3Check1SizeLabel.Hidden = true;
                    Tab3Check1SizeHelp.Hidden = true;
                    Tab3Check1SizeCheck.Hidden = true;
                    Tab3Check1.Title = "Use advance settings for selective email address extraction";
                    if (Tab2StartBackup.Enabled)
					{
						Tab2StartBackup.Title = "Start Extraction";
						Tab3StartBackup.Title = "Start Extraction";
						StartEmailBk.Title = "Start Extraction";
						EmailBkReports.Title = "Extraction Reports";
					}

                    Tab3ExtractEmailCheck.Hidden = false;
                    Tab3ExtractEmailCheck1.Hidden = false;

					Tab3Check2.Hidden = true;
					Tab3Check21.Hidden = true;
					Tab3Check22.Hidden = true;
					EmptyFolder.Hidden = true;

					Tab2Box2.Hidden = true;
                    Tab2DefaultFolder.Hidden = true;
                    // Both this branch and the deletion one pass ConstantsDll.COLUMN_PROCESSED as the
                    // first argument, but the second value differs.
                    ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_ATT_EXTRACTED);

                }
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.ONEONEONE)
                {
                    // This is the same attachment filter as the deletion branch, except that
                    // Tab3AttSaveCheck stays hidden, as the reset left it.
                    Tab3AttCheck.Hidden = false;
                    Tab3AttCheck.Title = "Use selective extraction settings for extraction of attachments";
                    Tab3AttExtCheck.Hidden = false;
                    Tab3AttDocCheck.Hidden = false;
                    Tab3AttXlsCheck.Hidden = false;
                    Tab3AttPdfCheck.Hidden = false;
                    Tab3AttUserDefinedExtCheck.Hidden = false;
                    Tab3AttUserDefinedExtCheckEdit.Hidden = false;
                    Tab3AttSizeCheck.Hidden = false;
                    Tab3AttSizeEdit.Hidden = false;
                    Tab3AttSizeLabel.Hidden = false;
                    Tab3AttExtHelp.Hidden = false;
					Tab3Check2.Hidden = true;
					Tab3Check21.Hidden = true;
					Tab3Check22.Hidden = true;
					EmptyFolder.Hidden = true;

					Tab2Box2.Hidden = true;
                    Tab2DefaultFolder.Hidden = true;
                    Tab3Check1.Title = "Use advance settings for selective email attachments extraction";
                    if (Tab2StartBackup.Enabled)
					{
						Tab2StartBackup.Title = "Start Extraction";
						Tab3StartBackup.Title = "Start Extraction";
						StartEmailBk.Title = "Start Extraction";
						EmailBkReports.Title = "Extraction Reports";
					}
                    ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_EMAIL_IDS_EXTRACTED);
                    
                }

                //for pdf checkbox
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOTWO)
                {
                    // TENTWOTWO shows all four PDF option controls.
                    Tab2PdfCheck1.Hidden = false;
                    Tab2PdfCheck2Label.Hidden = false;
                    Tab2PdfCheck2.Hidden = false;
                    Tab2PdfCheck3Label.Hidden = false;
                }
				

                if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOTHREE)
                {
                    // TENTWOTHREE shows only the second PDF check box and the third label, and the
                    // other two stay hidden.
                    Tab2PdfCheck2.Hidden = false;
                    Tab2PdfCheck3Label.Hidden = false;
                }

                if (Tab2Combo.SelectedItem.Title == ConstantsDll.MG)
                {
                    // MG is also in the email group of the chain, so it gets those fields together
                    // with this extra button.
                    DestThrdPartyButton.Hidden = false;
                }
			}
			catch (Exception e)
            {
                // The exception text is formatted with ConstantsDll.ERROR_FORMAT and logged with this
                // handler's tag, and nothing is shown to the user.
                string err = String.Format(ConstantsDll.ERROR_FORMAT, e);
                LogDll.WriteErrorLog(" " + err + " in PUETC.001 ");
            }
		}

        //Limits the day selection for months with fewer days.
        [Action("SDateClick:")]
        void SDateClick(NSObject sender)
		{
			// The month, year and day popups must all have a selected item whose title fits each
			// comparison. The year and day titles must parse as integers, and a title that doesn't
			// throws from Int32.Parse, which this method doesn't catch.
			if (SMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN)
			{
				int iYear = Int32.Parse(SYear.SelectedItem.Title);
				// The year counts as leap when it divides by 4 but not by ConstantsDll.ONHUDL, or
				// when it divides by 400. For example, 2000 passes on the 400 test whatever the
				// first part gives.
				if ((((iYear % 4 == 0) && (iYear % ConstantsDll.ONHUDL != 0)) || (iYear % 400 == 0)))
				{
					// Each limit check compares the parsed day number. SelectItem, however, takes
					// a zero-based position in the popup, not a day number.
					if (Int32.Parse(SDate.SelectedItem.Title) > ConstantsDll.TWNIDL)
					{
						// A day past the leap-year limit is moved to the item at index
						// ConstantsDll.TWEIDL.
						SDate.SelectItem((nint)ConstantsDll.TWEIDL);
					}
				}
				else {
					if (Int32.Parse(SDate.SelectedItem.Title) > ConstantsDll.TWEIDL)
					{
						// In a common year, the limit is ConstantsDll.TWEIDL and an oversized day
						// moves to the item at position 27.
						SDate.SelectItem(27);
					}
				}
			}

			// The four 30-day months each get their own check, and at most one matches. For
			// example, Apr with day "31" fails 31 > 30 and moves to the item at index
			// ConstantsDll.TWNIDL. Months not listed here, or handled above, are left as chosen.
			if ((SMonth.SelectedItem.Title == "Apr") && Int32.Parse(SDate.SelectedItem.Title) > 30)
			{
				SDate.SelectItem((nint)ConstantsDll.TWNIDL);
			}
			if ((SMonth.SelectedItem.Title == "Jun") && Int32.Parse(SDate.SelectedItem.Title) > 30)
			{
				SDate.SelectItem((nint)ConstantsDll.TWNIDL);
			}
			if ((SMonth.SelectedItem.Title == "Sep") && Int32.Parse(SDate.SelectedItem.Title) > 30)
			{
				SDate.SelectItem((nint)ConstantsDll.TWNIDL);
			}
			if ((SMonth.SelectedItem.Title == "Nov") && Int32.Parse(SDate.SelectedItem.Title) > 30)
			{
				SDate.SelectItem((nint)ConstantsDll.TWNIDL);
			}
		}
    }
}
