/*
 * Disposes every interface object the view controller holds in its outlet fields and clears each
 * field afterwards. The single method ReleaseDesignerOutlets does all of this with 219 guarded
 * blocks, each of which reads and writes only its own field, so no block depends on any block
 * before it. Because every field it reaches ends as null, a second run disposes nothing and raises
 * nothing. No block catches exceptions, so a Dispose call that throws ends the sweep there and
 * leaves every field after it still set.
 */
using AppKit;
using Foundation;
using System.Security.Cryptography;
using Dropbox.Api;
using NReco.Csv;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients;


namespace MacMBoxExport {
	public partial class ViewController : NSViewController {

		#region CleanUp

		/// <summary>
		/// Takes no arguments and returns nothing; with no access modifier it is private, so only
		/// code inside this class can call it. A normal return means every field listed below is
		/// null, whether it started null or not.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			// The null test covers an outlet that was never connected or was already cleared by an
			// earlier run; without it, Dispose on a null field would throw NullReferenceException
			// and stop the sweep at this point.
			if (ActLic != null) {
				ActLic.Dispose ();
				// Clearing the field is what makes the method repeatable: first call, ActLic set,
				// so the check passes, Dispose runs and the field becomes null; second call, the
				// check fails and the block is skipped, so this method never disposes the same
				// object twice.
				ActLic = null;
			}

			// The blocks run in roughly alphabetical order of field name from here down. That
			// order is only a listing order, since each block touches nothing but its own field.
			if (AdminCsv != null) {
				AdminCsv.Dispose ();
				AdminCsv = null;
			}

			if (AdminCSVHelp != null) {
				AdminCSVHelp.Dispose ();
				AdminCSVHelp = null;
			}

			if (AdminCsvL1 != null) {
				AdminCsvL1.Dispose ();
				AdminCsvL1 = null;
			}

			if (AdminCsvL2 != null) {
				AdminCsvL2.Dispose ();
				AdminCsvL2 = null;
			}

			if (AdminLabel != null) {
				AdminLabel.Dispose ();
				AdminLabel = null;
			}

			// The Auth combo, help, reset and text controls are separate fields. Disposing one
			// changes no other field here, so each needs its own block.
			if (AuthCombo != null) {
				AuthCombo.Dispose ();
				AuthCombo = null;
			}

			if (AuthHelp != null) {
				AuthHelp.Dispose ();
				AuthHelp = null;
			}

			if (AuthReset != null) {
				AuthReset.Dispose ();
				AuthReset = null;
			}

			if (AuthText != null) {
				AuthText.Dispose ();
				AuthText = null;
			}

			if (BackButton != null) {
				BackButton.Dispose ();
				BackButton = null;
			}

			// Box1 to Box3 are released as standalone fields. If a box holds other controls, those
			// controls' fields are cleared only by their own blocks, never through the box.
			if (Box1 != null) {
				Box1.Dispose ();
				Box1 = null;
			}

			if (Box2 != null) {
				Box2.Dispose ();
				Box2 = null;
			}

			if (Box3 != null) {
				Box3.Dispose ();
				Box3 = null;
			}

			if (ChangeLangCheck != null) {
				ChangeLangCheck.Dispose ();
				ChangeLangCheck = null;
			}

			if (ChangeLangPopup != null) {
				ChangeLangPopup.Dispose ();
				ChangeLangPopup = null;
			}

			// The field names differ in case: CheckPST1, CheckPst2, CheckPST3. C# names are case
			// sensitive, so each block has to match its field's exact spelling or it will not
			// compile.
			if (CheckPST1 != null) {
				CheckPST1.Dispose ();
				CheckPST1 = null;
			}

			if (CheckPst2 != null) {
				CheckPst2.Dispose ();
				CheckPst2 = null;
			}

			if (CheckPST3 != null) {
				CheckPST3.Dispose ();
				CheckPST3 = null;
			}

			if (ComboExportType != null) {
				ComboExportType.Dispose ();
				ComboExportType = null;
			}

			if (ComboNameCon != null) {
				ComboNameCon.Dispose ();
				ComboNameCon = null;
			}

			// The Dest path, popup and third party button fields follow the same check, dispose
			// and clear steps. None of them reads another field, so they can be reordered without
			// changing the result.
			if (DestPathField != null) {
				DestPathField.Dispose ();
				DestPathField = null;
			}

			if (DestPopup != null) {
				DestPopup.Dispose ();
				DestPopup = null;
			}

			if (DestPopupAuth != null) {
				DestPopupAuth.Dispose ();
				DestPopupAuth = null;
			}

			if (DestPopupText != null) {
				DestPopupText.Dispose ();
				DestPopupText = null;
			}

			if (DestThrdPartyButton != null) {
				DestThrdPartyButton.Dispose ();
				DestThrdPartyButton = null;
			}

			// The EDate, EMonth and EYear blocks are not adjacent. EDLabel, EmailBkReports and
			// EmptyFolder sort between them, so a search for the whole date group has to go past
			// the first block.
			if (EDate != null) {
				EDate.Dispose ();
				EDate = null;
			}

			if (EDLabel != null) {
				EDLabel.Dispose ();
				EDLabel = null;
			}

			if (EmailBkReports != null) {
				EmailBkReports.Dispose ();
				EmailBkReports = null;
			}

			if (EMonth != null) {
				EMonth.Dispose ();
				EMonth = null;
			}

			if (EmptyFolder != null) {
				EmptyFolder.Dispose ();
				EmptyFolder = null;
			}

			if (EYear != null) {
				EYear.Dispose ();
				EYear = null;
			}

			if (FilterOptions != null) {
				FilterOptions.Dispose ();
				FilterOptions = null;
			}

			// The progress bar is disposed whether or not work is still running. Nothing here
			// checks its state, so the caller decides when it is acceptable to run this method.
			if (FirstProgressBar != null) {
				FirstProgressBar.Dispose ();
				FirstProgressBar = null;
			}

			if (Help1 != null) {
				Help1.Dispose ();
				Help1 = null;
			}

			if (HostExServer != null) {
				HostExServer.Dispose ();
				HostExServer = null;
			}

			if (HostTextExSer != null) {
				HostTextExSer.Dispose ();
				HostTextExSer = null;
			}

			// NextButton is cleared like every other field. Any later code that reads it has to
			// allow for null once this method has run.
			if (NextButton != null) {
				NextButton.Dispose ();
				NextButton = null;
			}

			if (PopupCellExportType != null) {
				PopupCellExportType.Dispose ();
				PopupCellExportType = null;
			}

			if (PopupExportType != null) {
				PopupExportType.Dispose ();
				PopupExportType = null;
			}

			if (PopupNameCon != null) {
				PopupNameCon.Dispose ();
				PopupNameCon = null;
			}

			if (ProdNameLabelText1 != null) {
				ProdNameLabelText1.Dispose ();
				ProdNameLabelText1 = null;
			}

			if (ProdNameLabelText2 != null) {
				ProdNameLabelText2.Dispose ();
				ProdNameLabelText2 = null;
			}

			// SDate, SMonth and SYear match the E date fields above and are likewise split up by
			// spelling order, with SDLabel and SelectEmailBkSource falling between them.
			if (SDate != null) {
				SDate.Dispose ();
				SDate = null;
			}

			if (SDLabel != null) {
				SDLabel.Dispose ();
				SDLabel = null;
			}

			if (SelectEmailBkSource != null) {
				SelectEmailBkSource.Dispose ();
				SelectEmailBkSource = null;
			}

			if (SMonth != null) {
				SMonth.Dispose ();
				SMonth = null;
			}

			// The three SourceAdminFlag fields, the control, its help and its text, are released
			// one by one. A null in one of them does not stop the others from being disposed.
			if (SourceAdminFlag != null) {
				SourceAdminFlag.Dispose ();
				SourceAdminFlag = null;
			}

			if (SourceAdminFlagHelp != null) {
				SourceAdminFlagHelp.Dispose ();
				SourceAdminFlagHelp = null;
			}

			if (SourceAdminFlagText != null) {
				SourceAdminFlagText.Dispose ();
				SourceAdminFlagText = null;
			}

			if (SourceList != null) {
				SourceList.Dispose ();
				SourceList = null;
			}

			if (StartEmailBk != null) {
				StartEmailBk.Dispose ();
				StartEmailBk = null;
			}

			// StopButton here and Tab2StopButton further down are different fields, each with its
			// own block. Clearing one leaves the other in place until its block runs.
			if (StopButton != null) {
				StopButton.Dispose ();
				StopButton = null;
			}

			if (SYear != null) {
				SYear.Dispose ();
				SYear = null;
			}

			// Tab1 is disposed before its Tab1 controls, and that order is harmless here.
			// Disposing Tab1 assigns no other field, so each later Tab1 block still finds its own
			// field set and disposes it itself.
			if (Tab1 != null) {
				Tab1.Dispose ();
				Tab1 = null;
			}

			if (Tab1AddFiles != null) {
				Tab1AddFiles.Dispose ();
				Tab1AddFiles = null;
			}

			if (Tab1AddFolder != null) {
				Tab1AddFolder.Dispose ();
				Tab1AddFolder = null;
			}

			if (Tab1BatchModeCheck != null) {
				Tab1BatchModeCheck.Dispose ();
				Tab1BatchModeCheck = null;
			}

			if (Tab1BatchModeCheckLabel != null) {
				Tab1BatchModeCheckLabel.Dispose ();
				Tab1BatchModeCheckLabel = null;
			}

			if (Tab1Box1 != null) {
				Tab1Box1.Dispose ();
				Tab1Box1 = null;
			}

			if (Tab1Box1PassHelp != null) {
				Tab1Box1PassHelp.Dispose ();
				Tab1Box1PassHelp = null;
			}

			if (Tab1Box2HostText != null) {
				Tab1Box2HostText.Dispose ();
				Tab1Box2HostText = null;
			}

			if (Tab1Box2PortText != null) {
				Tab1Box2PortText.Dispose ();
				Tab1Box2PortText = null;
			}

			// The busy cursor and connection status fields are released no matter what they
			// currently show. The method only checks for null and never reads any other state.
			if (Tab1BusyCursor != null) {
				Tab1BusyCursor.Dispose ();
				Tab1BusyCursor = null;
			}

			if (Tab1ConnectionStatusText != null) {
				Tab1ConnectionStatusText.Dispose ();
				Tab1ConnectionStatusText = null;
			}

			if (Tab1Email != null) {
				Tab1Email.Dispose ();
				Tab1Email = null;
			}

			if (Tab1EmailText != null) {
				Tab1EmailText.Dispose ();
				Tab1EmailText = null;
			}

			if (Tab1Help1 != null) {
				Tab1Help1.Dispose ();
				Tab1Help1 = null;
			}

			if (Tab1Host != null) {
				Tab1Host.Dispose ();
				Tab1Host = null;
			}

			if (Tab1HostBox != null) {
				Tab1HostBox.Dispose ();
				Tab1HostBox = null;
			}

			if (Tab1HostHelp != null) {
				Tab1HostHelp.Dispose ();
				Tab1HostHelp = null;
			}

			if (Tab1LeftPane != null) {
				Tab1LeftPane.Dispose ();
				Tab1LeftPane = null;
			}

			if (Tab1LoginButton != null) {
				Tab1LoginButton.Dispose ();
				Tab1LoginButton = null;
			}

			// The password control goes through the same block as every other field. This method
			// calls only Dispose and clears the reference, with no separate step that overwrites
			// the control's content.
			if (Tab1Pass != null) {
				Tab1Pass.Dispose ();
				Tab1Pass = null;
			}

			if (Tab1PassText != null) {
				Tab1PassText.Dispose ();
				Tab1PassText = null;
			}

			if (Tab1Port != null) {
				Tab1Port.Dispose ();
				Tab1Port = null;
			}

			if (Tab1ProgressBar != null) {
				Tab1ProgressBar.Dispose ();
				Tab1ProgressBar = null;
			}

			if (Tab1Remove != null) {
				Tab1Remove.Dispose ();
				Tab1Remove = null;
			}

			if (Tab1RemoveAll != null) {
				Tab1RemoveAll.Dispose ();
				Tab1RemoveAll = null;
			}

			if (Tab1ResetButton != null) {
				Tab1ResetButton.Dispose ();
				Tab1ResetButton = null;
			}

			// Tab1RightPAne is written with a capital A. It has to stay spelled that way to match
			// its field, and renaming it means changing the declaration as well.
			if (Tab1RightPAne != null) {
				Tab1RightPAne.Dispose ();
				Tab1RightPAne = null;
			}

			if (Tab1SplitView != null) {
				Tab1SplitView.Dispose ();
				Tab1SplitView = null;
			}

			// The table and its first column have separate blocks. Clearing the table field leaves
			// the column field set until the next block disposes and clears it.
			if (Tab1Table != null) {
				Tab1Table.Dispose ();
				Tab1Table = null;
			}

			if (Tab1TableColumn1 != null) {
				Tab1TableColumn1.Dispose ();
				Tab1TableColumn1 = null;
			}

			// The Tab2 group starts here. As with Tab1, the tab is disposed before its controls
			// without clearing any of them, so each control below still needs its own block.
			if (Tab2 != null) {
				Tab2.Dispose ();
				Tab2 = null;
			}

			if (Tab2AdminRadio != null) {
				Tab2AdminRadio.Dispose ();
				Tab2AdminRadio = null;
			}

			if (Tab2AMailBox != null) {
				Tab2AMailBox.Dispose ();
				Tab2AMailBox = null;
			}

			if (Tab2BatchModeCheck != null) {
				Tab2BatchModeCheck.Dispose ();
				Tab2BatchModeCheck = null;
			}

			if (Tab2BatchModeCheckLabel != null) {
				Tab2BatchModeCheckLabel.Dispose ();
				Tab2BatchModeCheckLabel = null;
			}

			// The four destination path fields, the browse button, edit, help and text, are
			// independent. A failure in an earlier block stops these from running at all, because
			// no block catches exceptions.
			if (Tab2Box1DestPathBrowseBT != null) {
				Tab2Box1DestPathBrowseBT.Dispose ();
				Tab2Box1DestPathBrowseBT = null;
			}

			if (Tab2Box1DestPathEdit != null) {
				Tab2Box1DestPathEdit.Dispose ();
				Tab2Box1DestPathEdit = null;
			}

			if (Tab2Box1DestPathHelp != null) {
				Tab2Box1DestPathHelp.Dispose ();
				Tab2Box1DestPathHelp = null;
			}

			if (Tab2Box1DestPathText != null) {
				Tab2Box1DestPathText.Dispose ();
				Tab2Box1DestPathText = null;
			}

			if (Tab2Box2 != null) {
				Tab2Box2.Dispose ();
				Tab2Box2 = null;
			}

			if (Tab2Box3 != null) {
				Tab2Box3.Dispose ();
				Tab2Box3 = null;
			}

			// The Tab2Box3 email, host, password and port fields each pair an edit with a text
			// field. Both halves of each pair have their own guarded block, so either one can be
			// null on its own.
			if (Tab2Box3EmailEdit != null) {
				Tab2Box3EmailEdit.Dispose ();
				Tab2Box3EmailEdit = null;
			}

			if (Tab2Box3EmailText != null) {
				Tab2Box3EmailText.Dispose ();
				Tab2Box3EmailText = null;
			}

			if (Tab2Box3HostEdit != null) {
				Tab2Box3HostEdit.Dispose ();
				Tab2Box3HostEdit = null;
			}

			if (Tab2Box3HostHelp != null) {
				Tab2Box3HostHelp.Dispose ();
				Tab2Box3HostHelp = null;
			}

			if (Tab2Box3HostText != null) {
				Tab2Box3HostText.Dispose ();
				Tab2Box3HostText = null;
			}

			if (Tab2Box3PassEdit != null) {
				Tab2Box3PassEdit.Dispose ();
				Tab2Box3PassEdit = null;
			}

			if (Tab2Box3PassText != null) {
				Tab2Box3PassText.Dispose ();
				Tab2Box3PassText = null;
			}

			if (Tab2Box3PortEdit != null) {
				Tab2Box3PortEdit.Dispose ();
				Tab2Box3PortEdit = null;
			}

			if (Tab2Box3PortText != null) {
				Tab2Box3PortText.Dispose ();
				Tab2Box3PortText = null;
			}

			if (Tab2Box3Server != null) {
				Tab2Box3Server.Dispose ();
				Tab2Box3Server = null;
			}

			// The Tab2Box4 checks, edits and text fields all follow the same pattern. The null
			// checks let this run safely when only some of these outlets were ever connected.
			if (Tab2Box4 != null) {
				Tab2Box4.Dispose ();
				Tab2Box4 = null;
			}

			if (Tab2Box4ACheck != null) {
				Tab2Box4ACheck.Dispose ();
				Tab2Box4ACheck = null;
			}

			if (Tab2Box4AdminCheck != null) {
				Tab2Box4AdminCheck.Dispose ();
				Tab2Box4AdminCheck = null;
			}

			if (Tab2Box4EmailEdit != null) {
				Tab2Box4EmailEdit.Dispose ();
				Tab2Box4EmailEdit = null;
			}

			if (Tab2Box4EmailText != null) {
				Tab2Box4EmailText.Dispose ();
				Tab2Box4EmailText = null;
			}

			if (Tab2Box4PassEdit != null) {
				Tab2Box4PassEdit.Dispose ();
				Tab2Box4PassEdit = null;
			}

			if (Tab2Box4PassText != null) {
				Tab2Box4PassText.Dispose ();
				Tab2Box4PassText = null;
			}

			if (Tab2Box4PCheck != null) {
				Tab2Box4PCheck.Dispose ();
				Tab2Box4PCheck = null;
			}

			if (Tab2Box4ServerEdit != null) {
				Tab2Box4ServerEdit.Dispose ();
				Tab2Box4ServerEdit = null;
			}

			if (Tab2Box4ServerText != null) {
				Tab2Box4ServerText.Dispose ();
				Tab2Box4ServerText = null;
			}

			if (Tab2Combo != null) {
				Tab2Combo.Dispose ();
				Tab2Combo = null;
			}

			if (Tab2Combo2 != null) {
				Tab2Combo2.Dispose ();
				Tab2Combo2 = null;
			}

			if (Tab2Combo2Label != null) {
				Tab2Combo2Label.Dispose ();
				Tab2Combo2Label = null;
			}

			if (Tab2DefaultFolder != null) {
				Tab2DefaultFolder.Dispose ();
				Tab2DefaultFolder = null;
			}

			if (Tab2FilterOptionButton != null) {
				Tab2FilterOptionButton.Dispose ();
				Tab2FilterOptionButton = null;
			}

			if (Tab2LeftPane != null) {
				Tab2LeftPane.Dispose ();
				Tab2LeftPane = null;
			}

			// The outline view is disposed as a single field. Any items it showed are not fields
			// here and are not cleared by this method.
			if (Tab2OutlineView != null) {
				Tab2OutlineView.Dispose ();
				Tab2OutlineView = null;
			}

			if (Tab2PdfCheck1 != null) {
				Tab2PdfCheck1.Dispose ();
				Tab2PdfCheck1 = null;
			}

			if (Tab2PdfCheck2 != null) {
				Tab2PdfCheck2.Dispose ();
				Tab2PdfCheck2 = null;
			}

			if (Tab2PdfCheck2Label != null) {
				Tab2PdfCheck2Label.Dispose ();
				Tab2PdfCheck2Label = null;
			}

			if (Tab2PdfCheck3Label != null) {
				Tab2PdfCheck3Label.Dispose ();
				Tab2PdfCheck3Label = null;
			}

			if (Tab2PMailBox != null) {
				Tab2PMailBox.Dispose ();
				Tab2PMailBox = null;
			}

			if (Tab2SplitView != null) {
				Tab2SplitView.Dispose ();
				Tab2SplitView = null;
			}

			if (Tab2StartBackup != null) {
				Tab2StartBackup.Dispose ();
				Tab2StartBackup = null;
			}

			if (Tab2StopButton != null) {
				Tab2StopButton.Dispose ();
				Tab2StopButton = null;
			}

			if (Tab2Table != null) {
				Tab2Table.Dispose ();
				Tab2Table = null;
			}

			if (Tab2TableColumn1 != null) {
				Tab2TableColumn1.Dispose ();
				Tab2TableColumn1 = null;
			}

			// The wait cursor and both wait messages are released in turn. A field that was
			// already cleared by an earlier call is skipped by its null check.
			if (Tab2WaitCursor != null) {
				Tab2WaitCursor.Dispose ();
				Tab2WaitCursor = null;
			}

			if (Tab2WaitMessage != null) {
				Tab2WaitMessage.Dispose ();
				Tab2WaitMessage = null;
			}

			if (Tab2WaitMessage2 != null) {
				Tab2WaitMessage2.Dispose ();
				Tab2WaitMessage2 = null;
			}

			// Tab3 is released before its many controls and, as with the other tabs, clears none
			// of them. Every Tab3 field below is still disposed by its own block.
			if (Tab3 != null) {
				Tab3.Dispose ();
				Tab3 = null;
			}

			// The Tab3Att check, edit, help and label fields each have a block of their own.
			// Disposing one check has no effect on any related edit or label field.
			if (Tab3AttCheck != null) {
				Tab3AttCheck.Dispose ();
				Tab3AttCheck = null;
			}

			if (Tab3AttDocCheck != null) {
				Tab3AttDocCheck.Dispose ();
				Tab3AttDocCheck = null;
			}

			if (Tab3AttExtCheck != null) {
				Tab3AttExtCheck.Dispose ();
				Tab3AttExtCheck = null;
			}

			if (Tab3AttExtHelp != null) {
				Tab3AttExtHelp.Dispose ();
				Tab3AttExtHelp = null;
			}

			if (Tab3AttPdfCheck != null) {
				Tab3AttPdfCheck.Dispose ();
				Tab3AttPdfCheck = null;
			}

			if (Tab3AttSaveCheck != null) {
				Tab3AttSaveCheck.Dispose ();
				Tab3AttSaveCheck = null;
			}

			if (Tab3AttSizeCheck != null) {
				Tab3AttSizeCheck.Dispose ();
				Tab3AttSizeCheck = null;
			}

			if (Tab3AttSizeEdit != null) {
				Tab3AttSizeEdit.Dispose ();
				Tab3AttSizeEdit = null;
			}

			if (Tab3AttSizeLabel != null) {
				Tab3AttSizeLabel.Dispose ();
				Tab3AttSizeLabel = null;
			}

			if (Tab3AttUserDefinedExtCheck != null) {
				Tab3AttUserDefinedExtCheck.Dispose ();
				Tab3AttUserDefinedExtCheck = null;
			}

			if (Tab3AttUserDefinedExtCheckEdit != null) {
				Tab3AttUserDefinedExtCheckEdit.Dispose ();
				Tab3AttUserDefinedExtCheckEdit = null;
			}

			if (Tab3AttXlsCheck != null) {
				Tab3AttXlsCheck.Dispose ();
				Tab3AttXlsCheck = null;
			}

			if (Tab3Box1 != null) {
				Tab3Box1.Dispose ();
				Tab3Box1 = null;
			}

			if (Tab3Box2 != null) {
				Tab3Box2.Dispose ();
				Tab3Box2 = null;
			}

			// The Tab3Box2 destination browse, edit, text and help fields are cleared one at a
			// time. Each can be null without affecting the others.
			if (Tab3Box2DestBrowseButton != null) {
				Tab3Box2DestBrowseButton.Dispose ();
				Tab3Box2DestBrowseButton = null;
			}

			if (Tab3Box2DestEdit != null) {
				Tab3Box2DestEdit.Dispose ();
				Tab3Box2DestEdit = null;
			}

			if (Tab3Box2DestText != null) {
				Tab3Box2DestText.Dispose ();
				Tab3Box2DestText = null;
			}

			if (Tab3Box2THelp != null) {
				Tab3Box2THelp.Dispose ();
				Tab3Box2THelp = null;
			}

			if (Tab3Box3 != null) {
				Tab3Box3.Dispose ();
				Tab3Box3 = null;
			}

			if (Tab3Box3C2 != null) {
				Tab3Box3C2.Dispose ();
				Tab3Box3C2 = null;
			}

			if (Tab3Box3Text != null) {
				Tab3Box3Text.Dispose ();
				Tab3Box3Text = null;
			}

			if (Tab3Box4 != null) {
				Tab3Box4.Dispose ();
				Tab3Box4 = null;
			}

			if (Tab3Box4EditEmail != null) {
				Tab3Box4EditEmail.Dispose ();
				Tab3Box4EditEmail = null;
			}

			if (Tab3Box4EditHost != null) {
				Tab3Box4EditHost.Dispose ();
				Tab3Box4EditHost = null;
			}

			if (Tab3Box4EditPassword != null) {
				Tab3Box4EditPassword.Dispose ();
				Tab3Box4EditPassword = null;
			}

			if (Tab3Box4EditPort != null) {
				Tab3Box4EditPort.Dispose ();
				Tab3Box4EditPort = null;
			}

			// Tab3Box4TeaxPass keeps its spelling as declared. Like every other block, it has to
			// name its field exactly or the build fails.
			if (Tab3Box4TeaxPass != null) {
				Tab3Box4TeaxPass.Dispose ();
				Tab3Box4TeaxPass = null;
			}

			if (Tab3Box4Text != null) {
				Tab3Box4Text.Dispose ();
				Tab3Box4Text = null;
			}

			if (Tab3Box4TextEmail != null) {
				Tab3Box4TextEmail.Dispose ();
				Tab3Box4TextEmail = null;
			}

			if (Tab3Box4TextHost != null) {
				Tab3Box4TextHost.Dispose ();
				Tab3Box4TextHost = null;
			}

			if (Tab3Box4TextPort != null) {
				Tab3Box4TextPort.Dispose ();
				Tab3Box4TextPort = null;
			}

			// The Tab3Check1 blocks cover a long set of check, help and text fields for several
			// criteria. Every one is disposed and cleared separately, in spelling order.
			if (Tab3Check1 != null) {
				Tab3Check1.Dispose ();
				Tab3Check1 = null;
			}

			if (Tab3Check1BccCheck != null) {
				Tab3Check1BccCheck.Dispose ();
				Tab3Check1BccCheck = null;
			}

			if (Tab3Check1BccHelp != null) {
				Tab3Check1BccHelp.Dispose ();
				Tab3Check1BccHelp = null;
			}

			if (Tab3Check1BccText != null) {
				Tab3Check1BccText.Dispose ();
				Tab3Check1BccText = null;
			}

			if (Tab3Check1BodyCheck != null) {
				Tab3Check1BodyCheck.Dispose ();
				Tab3Check1BodyCheck = null;
			}

			if (Tab3Check1BodyHelp != null) {
				Tab3Check1BodyHelp.Dispose ();
				Tab3Check1BodyHelp = null;
			}

			if (Tab3Check1BodyText != null) {
				Tab3Check1BodyText.Dispose ();
				Tab3Check1BodyText = null;
			}

			if (Tab3Check1CcCheck != null) {
				Tab3Check1CcCheck.Dispose ();
				Tab3Check1CcCheck = null;
			}

			if (Tab3Check1CcHelp != null) {
				Tab3Check1CcHelp.Dispose ();
				Tab3Check1CcHelp = null;
			}

			if (Tab3Check1CcText != null) {
				Tab3Check1CcText.Dispose ();
				Tab3Check1CcText = null;
			}

			// Tab3Check1Date1 and Tab3Check1Date2 come before Tab3Check1DateRangeCheck only
			// because of their spelling. Reordering them changes nothing, since the blocks share
			// no state.
			if (Tab3Check1Date1 != null) {
				Tab3Check1Date1.Dispose ();
				Tab3Check1Date1 = null;
			}

			if (Tab3Check1Date2 != null) {
				Tab3Check1Date2.Dispose ();
				Tab3Check1Date2 = null;
			}

			if (Tab3Check1DateRangeCheck != null) {
				Tab3Check1DateRangeCheck.Dispose ();
				Tab3Check1DateRangeCheck = null;
			}

			if (Tab3Check1FromCheck != null) {
				Tab3Check1FromCheck.Dispose ();
				Tab3Check1FromCheck = null;
			}

			if (Tab3Check1FromHelp != null) {
				Tab3Check1FromHelp.Dispose ();
				Tab3Check1FromHelp = null;
			}

			if (Tab3Check1FromText != null) {
				Tab3Check1FromText.Dispose ();
				Tab3Check1FromText = null;
			}

			if (Tab3Check1SizeCheck != null) {
				Tab3Check1SizeCheck.Dispose ();
				Tab3Check1SizeCheck = null;
			}

			if (Tab3Check1SizeHelp != null) {
				Tab3Check1SizeHelp.Dispose ();
				Tab3Check1SizeHelp = null;
			}

			if (Tab3Check1SizeLabel != null) {
				Tab3Check1SizeLabel.Dispose ();
				Tab3Check1SizeLabel = null;
			}

			if (Tab3Check1SizePopup != null) {
				Tab3Check1SizePopup.Dispose ();
				Tab3Check1SizePopup = null;
			}

			if (Tab3Check1SizeText != null) {
				Tab3Check1SizeText.Dispose ();
				Tab3Check1SizeText = null;
			}

			if (Tab3Check1SubCheck != null) {
				Tab3Check1SubCheck.Dispose ();
				Tab3Check1SubCheck = null;
			}

			if (Tab3Check1SubHelp != null) {
				Tab3Check1SubHelp.Dispose ();
				Tab3Check1SubHelp = null;
			}

			if (Tab3Check1SubText != null) {
				Tab3Check1SubText.Dispose ();
				Tab3Check1SubText = null;
			}

			if (Tab3Check1ToCheck != null) {
				Tab3Check1ToCheck.Dispose ();
				Tab3Check1ToCheck = null;
			}

			if (Tab3Check1ToHelp != null) {
				Tab3Check1ToHelp.Dispose ();
				Tab3Check1ToHelp = null;
			}

			if (Tab3Check1ToText != null) {
				Tab3Check1ToText.Dispose ();
				Tab3Check1ToText = null;
			}

			// Tab3Check2, Tab3Check21 and Tab3Check22 are three distinct fields. Tab3Check21 is
			// not an element of Tab3Check2, and each is cleared by its own block.
			if (Tab3Check2 != null) {
				Tab3Check2.Dispose ();
				Tab3Check2 = null;
			}

			if (Tab3Check21 != null) {
				Tab3Check21.Dispose ();
				Tab3Check21 = null;
			}

			if (Tab3Check22 != null) {
				Tab3Check22.Dispose ();
				Tab3Check22 = null;
			}

			// The two extract email checks and the single VCF check are disposed in turn. After
			// this method, code that reads them has to handle null.
			if (Tab3ExtractEmailCheck != null) {
				Tab3ExtractEmailCheck.Dispose ();
				Tab3ExtractEmailCheck = null;
			}

			if (Tab3ExtractEmailCheck1 != null) {
				Tab3ExtractEmailCheck1.Dispose ();
				Tab3ExtractEmailCheck1 = null;
			}

			if (Tab3SingleVCF != null) {
				Tab3SingleVCF.Dispose ();
				Tab3SingleVCF = null;
			}

			if (Tab3StartBackup != null) {
				Tab3StartBackup.Dispose ();
				Tab3StartBackup = null;
			}

			// The Tab4 status texts, file count and progress bar are released whatever they
			// currently show. This method never reads their values.
			if (Tab4 != null) {
				Tab4.Dispose ();
				Tab4 = null;
			}

			if (Tab4FileCount != null) {
				Tab4FileCount.Dispose ();
				Tab4FileCount = null;
			}

			if (Tab4FileCountStatusText != null) {
				Tab4FileCountStatusText.Dispose ();
				Tab4FileCountStatusText = null;
			}

			if (Tab4FolderCountStatusText != null) {
				Tab4FolderCountStatusText.Dispose ();
				Tab4FolderCountStatusText = null;
			}

			if (Tab4ItemCountStatusText != null) {
				Tab4ItemCountStatusText.Dispose ();
				Tab4ItemCountStatusText = null;
			}

			if (Tab4ProgressBar != null) {
				Tab4ProgressBar.Dispose ();
				Tab4ProgressBar = null;
			}

			if (Tab4StatusText != null) {
				Tab4StatusText.Dispose ();
				Tab4StatusText = null;
			}

			if (Tab4StatusText2 != null) {
				Tab4StatusText2.Dispose ();
				Tab4StatusText2 = null;
			}

			if (Tab4StatusText3 != null) {
				Tab4StatusText3.Dispose ();
				Tab4StatusText3 = null;
			}

			// The Tab4 table and its four columns are cleared as five separate fields, first the
			// table and then columns 1 to 4. Clearing the table leaves the column fields for their
			// own blocks.
			if (Tab4Table != null) {
				Tab4Table.Dispose ();
				Tab4Table = null;
			}

			if (Tab4TableColumn1 != null) {
				Tab4TableColumn1.Dispose ();
				Tab4TableColumn1 = null;
			}

			if (Tab4TableColumn2 != null) {
				Tab4TableColumn2.Dispose ();
				Tab4TableColumn2 = null;
			}

			if (Tab4TableColumn3 != null) {
				Tab4TableColumn3.Dispose ();
				Tab4TableColumn3 = null;
			}

			if (Tab4TableColumn4 != null) {
				Tab4TableColumn4.Dispose ();
				Tab4TableColumn4 = null;
			}

			// TabNew, TabObj and TabView are disposed after all the tab content above. Disposing
			// them assigns no other field, so this late position carries no dependency.
			if (TabNew != null) {
				TabNew.Dispose ();
				TabNew = null;
			}

			if (TabObj != null) {
				TabObj.Dispose ();
				TabObj = null;
			}

			if (TabView != null) {
				TabView.Dispose ();
				TabView = null;
			}

			// Tab3IncBackup comes after TabView, outside the Tab3 run, so a search through the
			// Tab3 blocks will not find it there. It is also the last block, so if any earlier
			// Dispose throws, this field keeps its reference.
			if (Tab3IncBackup != null) {
				Tab3IncBackup.Dispose ();
				Tab3IncBackup = null;
			}
		}

		#endregion
	}
}
