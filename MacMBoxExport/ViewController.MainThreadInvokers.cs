/*
 * Wraps each of the view controller's window-update, alert and Graph-fetch calls in its own
 * private method that takes no arguments, so each can be passed wherever an Action or a Func
 * returning a Task is expected. Most wrappers make a single call and add nothing to it. The
 * numeric suffixes only keep the names unique, so every UpdateExportStatus wrapper behaves exactly
 * like every other. The five Task-returning wrappers read the member iForIndex when they run, not
 * when they are created. They use it to pick folder IDs from lists on Constants and
 * Constants.exporter, pass those to exporter's fetch methods and return the task without
 * awaiting it.
 */
using System.Threading.Tasks;
using AppKit;
using Microsoft.Graph.Models;


namespace MacMBoxExport {
    public partial class ViewController : NSViewController {
        
        /// <summary>
        /// Calls IMAPLoginAlert; InvokeIMAPLoginAlert0, 1 and 2 make the identical call, so a
        /// change to what the alert does belongs in IMAPLoginAlert, not in any of these four
        /// wrappers.
        /// </summary>
        private void InvokeIMAPLoginAlert() {
	        IMAPLoginAlert();
        }

        /// <summary>
        /// Same target as InvokeIMAPLoginAlert above; the 0 suffix changes nothing about the call.
        /// </summary>
        private void InvokeIMAPLoginAlert0() {
	        IMAPLoginAlert();
        }

        /// <summary>
        /// Calls IMAPTimeOutAlert, a different method from IMAPLoginAlert and IMAPAlert;
        /// InvokeIMAPTimeOutAlert0 further down makes the same call.
        /// </summary>
        private void InvokeIMAPTimeOutAlert() {
	        IMAPTimeOutAlert();
        }

        /// <summary>
        /// Calls IMAPAlert, which is distinct from both the login and the time-out alert;
        /// InvokeIMAPAlert0 is its duplicate.
        /// </summary>
        private void InvokeIMAPAlert() {
	        IMAPAlert();
        }

        private void InvokeIMAPLoginAlert1() {
	        IMAPLoginAlert();
        }

        /// <summary>
        /// Fourth wrapper for IMAPLoginAlert; removing any one of them breaks only code that names
        /// that particular wrapper.
        /// </summary>
        private void InvokeIMAPLoginAlert2() {
	        IMAPLoginAlert();
        }

        private void InvokeIMAPTimeOutAlert0() {
	        IMAPTimeOutAlert();
        }

        private void InvokeIMAPAlert0() {
	        IMAPAlert();
        }
        
        /// <summary>
        /// InvokeBringWindowFront, 0 and 1 all call BringWindowFront with nothing else, so they are
        /// interchangeable.
        /// </summary>
        private void InvokeBringWindowFront() {
	        BringWindowFront();
        }

        private void InvokeBringWindowFront0() {
	        BringWindowFront();
        }

        private void InvokeBringWindowFront1() {
	        BringWindowFront();
        }

        /// <summary>
        /// The only wrapper for EnableHostBox in this part of the class.
        /// </summary>
        private void InvokeEnableHostBox() {
	        EnableHostBox();
        }

        /// <summary>
        /// The target is spelled updateGUI in lower camel case, unlike the other targets, and the
        /// call must keep that spelling to compile.
        /// </summary>
        private void InvokeUpdateGUI() {
	        updateGUI();
        }

        /// <summary>
        /// The only wrapper for MboxErrorAlert.
        /// </summary>
        private void InvokeMboxErrorAlert() {
	        MboxErrorAlert();
        }

        /// <summary>
        /// DisableStartBackupButton has three wrappers (this one, 0 and 2) and
        /// EnableStartBackupButton has twelve further down; each side's wrappers are identical to
        /// one another.
        /// </summary>
        private void InvokeDisableStartBackupButton() {
	        DisableStartBackupButton();
        }

        /// <summary>
        /// Passes the pair ConstantsDll.COLUMN_CONVERTED and ConstantsDll.COLUMN_FAILED; InvokeChangeColumnName3
        /// passes the very same pair, so either one gives the same result.
        /// </summary>
        private void InvokeChangeColumnName() {
	        ChangeColumnName(ConstantsDll.COLUMN_CONVERTED, ConstantsDll.COLUMN_FAILED);
        }

        /// <summary>
        /// First argument ConstantsDll.COLUMN_PROCESSED, second ConstantsDll.COLUMN_ATT_REMOVED;
        /// InvokeChangeColumnName4 repeats this pair exactly.
        /// </summary>
        private void InvokeChangeColumnName0() {
	        ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_ATT_REMOVED);
        }

        /// <summary>
        /// Keeps COLUMN_PROCESSED as the first argument and passes COLUMN_ATT_EXTRACTED as the second;
        /// InvokeChangeColumnName5 repeats this pair.
        /// </summary>
        private void InvokeChangeColumnName1() {
	        ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_ATT_EXTRACTED);
        }

        /// <summary>
        /// The only wrapper that passes COLUMN_EMAIL_IDS_EXTRACTED as the second argument, still with COLUMN_PROCESSED
        /// first; no later wrapper duplicates it.
        /// </summary>
        private void InvokeChangeColumnName2() {
	        ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_EMAIL_IDS_EXTRACTED);
        }

        /// <summary>
        /// UpdateExportStatus takes no argument, so whatever it reflects must already be stored
        /// where it reads it before this wrapper runs.
        /// </summary>
        private void InvokeUpdateExportStatus() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// Uses only the inputListFidAd entry, unlike the folder variant below, which also reads
        /// Constants.inputListFinFID. With iForIndex at 2 it passes
        /// Constants.exporter.inputListFidAd[2]. The index lookup runs before the fetch and
        /// outside any async method, so an index outside the list throws straight to the caller and
        /// is not stored in the returned task.
        /// </summary>
        private Task<ContactCollectionResponse> InvokeGetContactsFromRootAdmin() {
            return Constants.exporter.GetContactsFromRootAdmin(
                Constants.exporter.inputListFidAd[iForIndex]);
        }

        /// <summary>
        /// Reads both lists at the same index, so they must be parallel: entry i of
        /// Constants.inputListFinFID goes with entry i of inputListFidAd. With iForIndex at 0 the
        /// call gets inputListFinFID[0] and inputListFidAd[0]. If one list is shorter, any index
        /// past its end throws before the fetch starts.
        /// </summary>
        private Task<ContactCollectionResponse> InvokeGetContactsFromFoldersAdmin() {
            return Constants.exporter.GetContactsFromFoldersAdmin(
                Constants.inputListFinFID[iForIndex], Constants.exporter.inputListFidAd[iForIndex]);
        }

        /// <summary>
        /// InvokeUpdateExportStatus0 through 7 are the same single call as
        /// InvokeUpdateExportStatus; the digits only keep the method names distinct.
        /// </summary>
        private void InvokeUpdateExportStatus0() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus1() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus2() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus3() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus4() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus5() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus6() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus7() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// Takes its two arguments the same way as InvokeGetContactsFromFoldersAdmin, with both
        /// lists read at iForIndex. It returns an EventCollectionResponse task instead of contacts,
        /// and the response is not awaited or inspected here.
        /// </summary>
        private Task<EventCollectionResponse> InvokeGetCalendarsFromFoldersAdmin() {
            return Constants.exporter.GetCalendarsFromFoldersAdmin(
                Constants.inputListFinFID[iForIndex], Constants.exporter.inputListFidAd[iForIndex]);
        }

        /// <summary>
        /// Numbers 8 to 20 continue the identical UpdateExportStatus calls.
        /// </summary>
        private void InvokeUpdateExportStatus8() {
	        UpdateExportStatus();
        }
        
        private void InvokeUpdateExportStatus9() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus10() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus11() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus12() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus13() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus14() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus15() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus16() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus17() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus18() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus19() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus20() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// UpdateProgressBar and UpdateIntermediateProgressBar are separate methods, so wrappers of
        /// the two kinds are not interchangeable even though their names are close.
        /// </summary>
        private void InvokeUpdateProgressBar() {
	        UpdateProgressBar();
        }

        /// <summary>
        /// First of eleven wrappers (this one and 0 to 9) for UpdateIntermediateProgressBar; all
        /// make the same call.
        /// </summary>
        private void InvokeUpdateIntermediateProgressBar() {
	        UpdateIntermediateProgressBar();
        }

        /// <summary>
        /// Same call as InvokeUpdateProgressBar; six more numbered copies follow further down.
        /// </summary>
        private void InvokeUpdateProgressBar0() {
	        UpdateProgressBar();
        }

        /// <summary>
        /// Numbers 21 to 62 are all one-line calls to UpdateExportStatus with no state or checks of
        /// their own.
        /// </summary>
        private void InvokeUpdateExportStatus21() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus22() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus23() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus24() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus25() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus26() {
	        UpdateExportStatus();
        }
        
        private void InvokeUpdateExportStatus27() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus28() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus29() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus30() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus31() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus32() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus33() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus34() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus35() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus36() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus37() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus38() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus39() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus40() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus41() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus42() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus43() {
	        UpdateExportStatus();
        }
        
        /// <summary>
        /// Like every other UpdateExportStatus wrapper, this one adds no logic, so status behavior
        /// can only be changed inside UpdateExportStatus itself.
        /// </summary>
        private void InvokeUpdateExportStatus44() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus45() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus46() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus47() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus48() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus49() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus50() {
	        UpdateExportStatus();
        }
        
        private void InvokeUpdateExportStatus51() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus52() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus53() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus54() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus55() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus56() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus57() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus58() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus59() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus60() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus61() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// Last of the unbroken run of UpdateExportStatus wrappers; the numbering resumes at 63
        /// further down.
        /// </summary>
        private void InvokeUpdateExportStatus62() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateProgressBar1() {
	        UpdateProgressBar();
        }

        /// <summary>
        /// MainThreadCompleteProc has six wrappers (this one and 0 to 4, plus 5). Each is declared
        /// next to an EnableStartBackupButton wrapper, but neither one calls the other.
        /// </summary>
        private void InvokeMainThreadCompleteProc() {
	        MainThreadCompleteProc();
        }

        private void InvokeEnableStartBackupButton() {
	        EnableStartBackupButton();
        }

        private void InvokeMainThreadCompleteProc0() {
	        MainThreadCompleteProc();
        }

        private void InvokeEnableStartBackupButton0() {
	        EnableStartBackupButton();
        }

        /// <summary>
        /// ShowXButton is reached through three identical wrappers: this one, 0 and 1.
        /// </summary>
        private void InvokeShowXButton() {
	        ShowXButton();
        }

        /// <summary>
        /// The target name is spelled CreatFolderFailedAlert, and the call must keep that spelling;
        /// wrappers 0 and 2 make the same call.
        /// </summary>
        private void InvokeCreatFolderFailedAlert() {
	        CreatFolderFailedAlert();
        }

        private void InvokeShowXButton0() {
	        ShowXButton();
        }

        private void InvokeEnableStartBackupButton1() {
	        EnableStartBackupButton();
        }

        /// <summary>
        /// Second DisableStartBackupButton wrapper, identical to InvokeDisableStartBackupButton.
        /// </summary>
        private void InvokeDisableStartBackupButton0() {
	        DisableStartBackupButton();
        }

        private void InvokeUpdateExportStatus63() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// Uses only Constants.inputListFinFID at iForIndex, so unlike the admin variants it needs
        /// nothing from exporter.inputListFidAd. iForIndex is read when this runs, so a loop that
        /// changes it before a stored delegate is invoked sends the newer folder.
        /// </summary>
        private Task<ContactCollectionResponse> InvokeGetContactsFromFolders() {
            return Constants.exporter.GetContactsFromFolders(
                Constants.inputListFinFID[iForIndex]);
        }

        private void InvokeUpdateExportStatus64() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// Calendar counterpart of InvokeGetContactsFromFolders; it takes the same single index
        /// lookup and returns an EventCollectionResponse task.
        /// </summary>
        private Task<EventCollectionResponse> InvokeGetCalendarsFromFolders() {
            return Constants.exporter.GetCalendarsFromFolders(
                Constants.inputListFinFID[iForIndex]);
        }

        private void InvokeUpdateExportStatus65() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// The only mail-fetch wrapper here. It draws its folder from Constants.inputListFinFID at
        /// iForIndex and returns a MessageCollectionResponse task unawaited, so any error from the
        /// fetch surfaces only where that task is awaited.
        /// </summary>
        private Task<MessageCollectionResponse> InvokeGetMailFromFolders() {
            return Constants.exporter.GetMailFromFolders(
                Constants.inputListFinFID[iForIndex]);
        }

        private void InvokeUpdateExportStatus66() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus67() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus68() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus69() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus70() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus71() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus72() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus73() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// Same UpdateIntermediateProgressBar call as the unnumbered wrapper.
        /// </summary>
        private void InvokeUpdateIntermediateProgressBar0() {
	        UpdateIntermediateProgressBar();
        }

        private void InvokeUpdateIntermediateProgressBar1() {
	        UpdateIntermediateProgressBar();
        }

        private void InvokeUpdateExportStatus74() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// Calls Connection1Alert, which differs from Connection1Alert1 by one digit; check which
        /// one a wrapper targets before reusing it.
        /// </summary>
        private void InvokeConnection1Alert() {
	        Connection1Alert();
        }

        private void InvokeUpdateExportStatus75() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus76() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus77() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus78() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus79() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus80() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus81() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateIntermediateProgressBar2() {
	        UpdateIntermediateProgressBar();
        }

        private void InvokeUpdateIntermediateProgressBar3() {
	        UpdateIntermediateProgressBar();
        }

        private void InvokeUpdateProgressBar2() {
	        UpdateProgressBar();
        }

        private void InvokeMainThreadCompleteProc1() {
	        MainThreadCompleteProc();
        }

        private void InvokeEnableStartBackupButton2() {
	        EnableStartBackupButton();
        }

        private void InvokeCreatFolderFailedAlert0() {
	        CreatFolderFailedAlert();
        }

        private void InvokeMainThreadCompleteProc2() {
	        MainThreadCompleteProc();
        }

        private void InvokeEnableStartBackupButton3() {
	        EnableStartBackupButton();
        }

        private void InvokeCreatFolderFailedAlert1() {
	        CreatFolderFailedAlert();
        }

        private void InvokeShowXButton1() {
	        ShowXButton();
        }

        private void InvokeEnableStartBackupButton4() {
	        EnableStartBackupButton();
        }

        /// <summary>
        /// Unlike InvokeConnection1Alert, this wrapper calls Connection1Alert1; the 1 belongs to
        /// the target name, not to a numbering suffix.
        /// </summary>
        private void InvokeConnection1Alert1() {
	        Connection1Alert1();
        }

        private void InvokeDisableStartBackupButton1() {
	        DisableStartBackupButton();
        }

        private void InvokeUpdateExportStatus82() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// The _0 suffix marks the first duplicate of the Connection1Alert1 wrapper, and the call
        /// is unchanged.
        /// </summary>
        private void InvokeConnection1Alert1_0() {
	        Connection1Alert1();
        }

        private void InvokeUpdateExportStatus83() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// Despite sitting among the Connection1Alert1 wrappers, this one calls Connection1Alert;
        /// the names before the underscore tell the two families apart.
        /// </summary>
        private void InvokeConnection1Alert_0() {
	        Connection1Alert();
        }

        private void InvokeUpdateExportStatus84() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus85() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus86() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus87() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus88() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus89() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus90() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus91() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus92() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// UpdateIntermediateProgressBar wrappers 4 and 5 sit together and make the same call.
        /// </summary>
        private void InvokeUpdateIntermediateProgressBar4() {
	        UpdateIntermediateProgressBar();
        }

        private void InvokeUpdateIntermediateProgressBar5() {
	        UpdateIntermediateProgressBar();
        }

        private void InvokeUpdateExportStatus93() {
	        UpdateExportStatus();
        }

        private void InvokeConnection1Alert_1() {
	        Connection1Alert();
        }

        private void InvokeUpdateExportStatus94() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus95() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus96() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus97() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus98() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus99() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus100() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus101() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus102() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateIntermediateProgressBar6() {
	        UpdateIntermediateProgressBar();
        }

        private void InvokeUpdateIntermediateProgressBar7() {
	        UpdateIntermediateProgressBar();
        }

        private void InvokeUpdateExportStatus103() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus104() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus105() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus106() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus107() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus108() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus109() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// The only wrapper for IMAPAppendAlert, an alert separate from the login, time-out and
        /// general IMAP alerts above.
        /// </summary>
        private void InvokeIMAPAppendAlert() {
	        IMAPAppendAlert();
        }

        private void InvokeUpdateIntermediateProgressBar8() {
	        UpdateIntermediateProgressBar();
        }

        private void InvokeUpdateProgressBar3() {
	        UpdateProgressBar();
        }

        private void InvokeMainThreadCompleteProc3() {
	        MainThreadCompleteProc();
        }

        private void InvokeEnableStartBackupButton5() {
	        EnableStartBackupButton();
        }

        private void InvokeCreatFolderFailedAlert2() {
	        CreatFolderFailedAlert();
        }

        private void InvokeMainThreadCompleteProc4() {
	        MainThreadCompleteProc();
        }

        private void InvokeEnableStartBackupButton6() {
	        EnableStartBackupButton();
        }

        /// <summary>
        /// The only wrapper for OnExportCompleteInCaseOfError. It is distinct from
        /// MainThreadCompleteProc, so routing one path through the other would run a different
        /// method.
        /// </summary>
        private void InvokeOnExportCompleteInCaseOfError() {
	        OnExportCompleteInCaseOfError();
        }

        private void InvokeDisableStartBackupButton2() {
	        DisableStartBackupButton();
        }

        /// <summary>
        /// A further Connection1Alert1 wrapper, with the same call as InvokeConnection1Alert1.
        /// </summary>
        private void InvokeConnection1Alert1_1() {
	        Connection1Alert1();
        }

        /// <summary>
        /// ChangeTab2StatusTextFailure has four wrappers (this one, 0, 1 and 2), and each sits next
        /// to a StopTab2ProgressBar wrapper and an EnableStartBackupButton wrapper.
        /// </summary>
        private void InvokeChangeTab2StatusTextFailure() {
	        ChangeTab2StatusTextFailure();
        }
        
        /// <summary>
        /// StopTab2ProgressBar is wrapped four times (this one and 0 to 3), all the same.
        /// </summary>
        private void InvokeStopTab2ProgressBar() {
	        StopTab2ProgressBar();
        }

        private void InvokeEnableStartBackupButton7() {
	        EnableStartBackupButton();
        }

        private void InvokeChangeTab2StatusTextFailure0() {
	        ChangeTab2StatusTextFailure();
        }

        private void InvokeStopTab2ProgressBar0() {
	        StopTab2ProgressBar();
        }

        private void InvokeEnableStartBackupButton8() {
	        EnableStartBackupButton();
        }

        private void InvokeChangeTab2StatusTextFailure1() {
	        ChangeTab2StatusTextFailure();
        }

        private void InvokeStopTab2ProgressBar1() {
	        StopTab2ProgressBar();
        }

        private void InvokeEnableStartBackupButton9() {
	        EnableStartBackupButton();
        }

        /// <summary>
        /// The only wrapper for ChangeTab2StatusTextSuccess, the counterpart of the four failure
        /// wrappers.
        /// </summary>
        private void InvokeChangeTab2StatusTextSuccess() {
	        ChangeTab2StatusTextSuccess();
        }

        private void InvokeStopTab2ProgressBar2() {
	        StopTab2ProgressBar();
        }

        /// <summary>
        /// The only wrapper for ShowStopButton.
        /// </summary>
        private void InvokeShowStopButton() {
	        ShowStopButton();
        }

        /// <summary>
        /// The only wrapper for CallTab4.
        /// </summary>
        private void InvokeCallTab4() {
	        CallTab4();
        }

        private void InvokeMainThreadCompleteProc5() {
	        MainThreadCompleteProc();
        }

        private void InvokeEnableStartBackupButton10() {
	        EnableStartBackupButton();
        }

        private void InvokeConnection1Alert1_2() {
	        Connection1Alert1();
        }

        private void InvokeChangeTab2StatusTextFailure2() {
	        ChangeTab2StatusTextFailure();
        }

        private void InvokeStopTab2ProgressBar3() {
	        StopTab2ProgressBar();
        }

        private void InvokeEnableStartBackupButton11() {
	        EnableStartBackupButton();
        }

        /// <summary>
        /// Duplicates InvokeChangeColumnName exactly, with the COLUMN_CONVERTED and COLUMN_FAILED pair.
        /// </summary>
        private void InvokeChangeColumnName3() {
	        ChangeColumnName(ConstantsDll.COLUMN_CONVERTED, ConstantsDll.COLUMN_FAILED);
        }

        /// <summary>
        /// Duplicates InvokeChangeColumnName0, with the COLUMN_PROCESSED and COLUMN_ATT_REMOVED pair.
        /// </summary>
        private void InvokeChangeColumnName4() {
	        ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_ATT_REMOVED);
        }

        /// <summary>
        /// Duplicates InvokeChangeColumnName1, with the COLUMN_PROCESSED and COLUMN_ATT_EXTRACTED pair.
        /// </summary>
        private void InvokeChangeColumnName5() {
	        ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_ATT_EXTRACTED);
        }

        private void InvokeUpdateExportStatus110() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// Calls Connection1Alert1, the same as InvokeConnection1Alert1_0 to _2.
        /// </summary>
        private void InvokeConnection1Alert1_3() {
	        Connection1Alert1();
        }

        private void InvokeUpdateExportStatus111() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// Calls Connection1Alert, the same as InvokeConnection1Alert and _0 to _1.
        /// </summary>
        private void InvokeConnection1Alert_2() {
	        Connection1Alert();
        }

        private void InvokeUpdateExportStatus112() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus113() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus114() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus115() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus116() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus117() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// UpdateProgressBar wrappers 4 and 5 are separated only by an intermediate-bar wrapper,
        /// and both make the plain UpdateProgressBar call.
        /// </summary>
        private void InvokeUpdateProgressBar4() {
	        UpdateProgressBar();
        }

        private void InvokeUpdateIntermediateProgressBar9() {
	        UpdateIntermediateProgressBar();
        }

        private void InvokeUpdateProgressBar5() {
	        UpdateProgressBar();
        }

        /// <summary>
        /// Numbers 118 onward close the file with more identical UpdateExportStatus calls.
        /// </summary>
        private void InvokeUpdateExportStatus118() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus119() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus120() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus121() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus122() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus123() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus124() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus125() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus126() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus127() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus128() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus129() {
	        UpdateExportStatus();
        }

        private void InvokeUpdateExportStatus130() {
	        UpdateExportStatus();
        }

        /// <summary>
        /// The highest-numbered UpdateExportStatus wrapper; a new one needs only a fresh unused
        /// suffix, since none of them carries any logic of its own.
        /// </summary>
        private void InvokeUpdateExportStatus131() {
	        UpdateExportStatus();
        }
    }
}
