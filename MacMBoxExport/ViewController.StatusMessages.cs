/*
 * Gives the export view many parameterless private methods, each of which forwards to exactly one
 * call. The call is one of these: a status-text update through UpdateExportStatus, a progress-bar
 * refresh, enabling or disabling the start button, an alert, a column rename through
 * ChangeColumnName, or a Microsoft Graph fetch on Constants.exporter. All but three return void;
 * xh, xn and xt return the Graph task for contacts, calendar events or mail. The status literals
 * come from a small fixed set, such as "Error!", "Fetching item count..." and "Exporting email
 * content...", and the same literal is repeated in many bodies. The three fetch methods read the
 * shared iForIndex field and Constants.inputListFinFID when they run, so iForIndex must already
 * point at the wanted entry before each one is invoked.
 */
using System.Threading.Tasks;
using AppKit;
using CoreGraphics;
using Foundation;
using Microsoft.Graph.Models;
using System.Net.Sockets;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// This is the only numbered step text here, and the "(2/6)" prefix is written into the
        /// literal. Nothing computes it, so a change in the step count means editing this string by
        /// hand.
        /// </summary>
        private void ql()
        {
            UpdateExportStatus("(2/6) Starting backup using connection 1.");
        }

        /// <summary>
        /// qm, qn and qo are identical: each passes the same "Error!" literal, so the status text
        /// alone cannot show which of them ran.
        /// </summary>
        private void qm()
        {
            UpdateExportStatus("Error!");
        }

        private void qn()
        {
            UpdateExportStatus("Error!");
        }

        private void qo()
        {
            UpdateExportStatus("Error!");
        }

        /// <summary>
        /// qp, qq and qr pass the same "Fetching item count..." text. They share no constant, so
        /// changing the wording means editing all three bodies.
        /// </summary>
        private void qp()
        {
            UpdateExportStatus("Fetching item count...");
        }

        private void qq()
        {
            UpdateExportStatus("Fetching item count...");
        }

        private void qr()
        {
            UpdateExportStatus("Fetching item count...");
        }

        /// <summary>
        /// qs, qt and qu each make one of three calls: the Tab2 failure text, stopping the Tab2
        /// progress bar, and enabling the start button. None of them calls another, so each of the
        /// three effects happens only if its own wrapper is invoked.
        /// </summary>
        private void qs()
        {
            ChangeTab2StatusTextFailure();
        }

        private void qt()
        {
            StopTab2ProgressBar();
        }

        private void qu()
        {
            EnableStartBackupButton();
        }

        private void qv()
        {
            UpdateExportStatus("Error!");
        }

        private void qw()
        {
            UpdateExportStatus("Error!");
        }

        private void qx()
        {
            UpdateExportStatus("Error!");
        }

        private void qy()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void qz()
        {
            UpdateExportStatus("Exporting email content...");
        }

        /// <summary>
        /// ra passes nothing to IMAPAppendAlert, so anything the alert shows comes from the alert
        /// method itself, not from this wrapper.
        /// </summary>
        private void ra()
        {
            IMAPAppendAlert();
        }

        private void rb()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void rc()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void rd()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void re()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void rf()
        {
            UpdateExportStatus("Error!");
        }

        private void rg()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void rh()
        {
            UpdateExportStatus("Error!");
        }

        private void ri()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void rj()
        {
            UpdateExportStatus("Exporting email content...");
        }

        /// <summary>
        /// rk and rl call UpdateIntermediateProgressBar, while rr, rt and others call
        /// UpdateProgressBar. These are two distinct methods, so changing a wrapper's target
        /// changes which update runs.
        /// </summary>
        private void rk()
        {
            UpdateIntermediateProgressBar();
        }

        private void rl()
        {
            UpdateIntermediateProgressBar();
        }

        /// <summary>
        /// rm and rn carry the completion and clean-up texts. Apart from vj and vk later on, these
        /// are the only places where those two literals appear.
        /// </summary>
        private void rm()
        {
            UpdateExportStatus("Export process completed...");
        }

        private void rn()
        {
            UpdateExportStatus("Cleaning up...");
        }

        private void ro()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void rp()
        {
            UpdateExportStatus("Error!");
        }

        private void rq()
        {
            UpdateExportStatus("Error!");
        }

        /// <summary>
        /// rr and rt are identical UpdateProgressBar wrappers with the intermediate update rs
        /// between them. The same progress, intermediate, progress pattern recurs as tv/tw/tx,
        /// vo/vp/vq and ya/yb/yc.
        /// </summary>
        private void rr()
        {
            UpdateProgressBar();
        }

        private void rs()
        {
            UpdateIntermediateProgressBar();
        }

        private void rt()
        {
            UpdateProgressBar();
        }

        /// <summary>
        /// From ru to sn every wrapper except so passes "Error!". They have the same effect, and
        /// changing the error text has to be done in each body separately.
        /// </summary>
        private void ru()
        {
            UpdateExportStatus("Error!");
        }

        private void rv()
        {
            UpdateExportStatus("Error!");
        }

        private void rw()
        {
            UpdateExportStatus("Error!");
        }

        private void rx()
        {
            UpdateExportStatus("Error!");
        }

        private void ry()
        {
            UpdateExportStatus("Error!");
        }

        private void rz()
        {
            UpdateExportStatus("Error!");
        }

        private void sa()
        {
            UpdateExportStatus("Error!");
        }

        private void sb()
        {
            UpdateExportStatus("Error!");
        }

        private void sc()
        {
            UpdateExportStatus("Error!");
        }

        private void sd()
        {
            UpdateExportStatus("Error!");
        }

        private void se()
        {
            UpdateExportStatus("Error!");
        }

        private void sf()
        {
            UpdateExportStatus("Error!");
        }

        private void sg()
        {
            UpdateExportStatus("Error!");
        }

        private void sh()
        {
            UpdateExportStatus("Error!");
        }

        private void si()
        {
            UpdateExportStatus("Error!");
        }

        private void sj()
        {
            UpdateExportStatus("Error!");
        }

        private void sk()
        {
            UpdateExportStatus("Error!");
        }

        private void sl()
        {
            UpdateExportStatus("Error!");
        }

        private void sm()
        {
            UpdateExportStatus("Error!");
        }

        private void sn()
        {
            UpdateExportStatus("Error!");
        }

        /// <summary>
        /// so is the second of four IMAPAppendAlert wrappers; ra comes before it, and vb and wl
        /// come after.
        /// </summary>
        private void so()
        {
            IMAPAppendAlert();
        }

        private void sp()
        {
            UpdateExportStatus("Error!");
        }

        private void sq()
        {
            UpdateExportStatus("Error!");
        }

        private void sr()
        {
            UpdateExportStatus("Error!");
        }

        private void ss()
        {
            UpdateExportStatus("Error!");
        }

        private void st()
        {
            UpdateExportStatus("Error!");
        }

        private void su()
        {
            UpdateExportStatus("Error!");
        }

        private void sv()
        {
            UpdateExportStatus("Error!");
        }

        private void sw()
        {
            UpdateExportStatus("Error!");
        }

        private void sx()
        {
            UpdateExportStatus("Error!");
        }

        private void sy()
        {
            UpdateIntermediateProgressBar();
        }

        private void sz()
        {
            UpdateProgressBar();
        }

        /// <summary>
        /// ta, wx and zl are the three wrappers around MainThreadCompleteProc. Each is followed by
        /// one or two EnableStartBackupButton wrappers, but none of them calls those, so enabling
        /// the button needs its own invocation.
        /// </summary>
        private void ta()
        {
            MainThreadCompleteProc();
        }

        private void tb()
        {
            EnableStartBackupButton();
        }

        private void tc()
        {
            EnableStartBackupButton();
        }

        /// <summary>
        /// td and xb are the only wrappers that call DisableStartBackupButton, the counterpart of
        /// the many enable wrappers.
        /// </summary>
        private void td()
        {
            DisableStartBackupButton();
        }

        /// <summary>
        /// te, tf, tg, th and tm call Connection1Alert1, while to calls Connection1Alert without
        /// the suffix. These are different methods, so the choice of wrapper decides which alert
        /// runs.
        /// </summary>
        private void te()
        {
            Connection1Alert1();
        }

        private void tf()
        {
            Connection1Alert1();
        }

        private void tg()
        {
            Connection1Alert1();
        }

        private void th()
        {
            Connection1Alert1();
        }

        /// <summary>
        /// The constant pairs are fixed from ConstantsDll. COLUMN_CONVERTED goes with COLUMN_FAILED
        /// here and in xc, and COLUMN_PROCESSED goes with ATT_REMOVED in tj/xd and with
        /// ATT_EXTRACTED in tk/xe. Argument order matters, because the first and second parameters
        /// of ChangeColumnName receive different constants.
        /// </summary>
        private void ti()
        {
            ChangeColumnName(ConstantsDll.COLUMN_CONVERTED, ConstantsDll.COLUMN_FAILED);
        }

        private void tj()
        {
            ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_ATT_REMOVED);
        }

        private void tk()
        {
            ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_ATT_EXTRACTED);
        }

        private void tl()
        {
            UpdateExportStatus("Error!");
        }

        private void tm()
        {
            Connection1Alert1();
        }

        private void tn()
        {
            UpdateExportStatus("Error!");
        }

        private void to()
        {
            Connection1Alert();
        }

        private void tp()
        {
            UpdateExportStatus("Error!");
        }

        private void tq()
        {
            UpdateExportStatus("Error!");
        }

        private void tr()
        {
            UpdateExportStatus("Error!");
        }

        private void ts()
        {
            UpdateExportStatus("Error!");
        }

        private void tt()
        {
            UpdateExportStatus("Error!");
        }

        private void tu()
        {
            UpdateExportStatus("Error!");
        }

        private void tv()
        {
            UpdateProgressBar();
        }

        private void tw()
        {
            UpdateIntermediateProgressBar();
        }

        private void tx()
        {
            UpdateProgressBar();
        }

        private void ty()
        {
            UpdateExportStatus("Error!");
        }

        private void tz()
        {
            UpdateExportStatus("Error!");
        }

        private void ua()
        {
            UpdateExportStatus("Error!");
        }

        private void ub()
        {
            UpdateExportStatus("Error!");
        }

        private void uc()
        {
            UpdateExportStatus("Error!");
        }

        private void ud()
        {
            UpdateExportStatus("Error!");
        }

        private void ue()
        {
            UpdateExportStatus("Error!");
        }

        private void uf()
        {
            UpdateExportStatus("Error!");
        }

        private void ug()
        {
            UpdateExportStatus("Error!");
        }

        private void uh()
        {
            UpdateExportStatus("Error!");
        }

        private void ui()
        {
            UpdateExportStatus("Error!");
        }

        private void uj()
        {
            UpdateExportStatus("Error!");
        }

        private void uk()
        {
            UpdateExportStatus("Error!");
        }

        private void ul()
        {
            UpdateExportStatus("Error!");
        }

        private void um()
        {
            UpdateExportStatus("Error!");
        }

        private void un()
        {
            UpdateExportStatus("Error!");
        }

        private void uo()
        {
            UpdateExportStatus("Error!");
        }

        private void up()
        {
            UpdateExportStatus("Error!");
        }

        private void uq()
        {
            UpdateExportStatus("Error!");
        }

        private void ur()
        {
            UpdateExportStatus("Error!");
        }

        private void us()
        {
            UpdateExportStatus("Error!");
        }

        /// <summary>
        /// ut, uu and uv repeat qs, qt and qu call for call. A change made to one trio is not
        /// carried into the other.
        /// </summary>
        private void ut()
        {
            ChangeTab2StatusTextFailure();
        }

        private void uu()
        {
            StopTab2ProgressBar();
        }

        private void uv()
        {
            EnableStartBackupButton();
        }

        private void uw()
        {
            UpdateExportStatus("Error!");
        }

        private void ux()
        {
            UpdateExportStatus("Error!");
        }

        private void uy()
        {
            UpdateExportStatus("Error!");
        }

        /// <summary>
        /// uz through vl use the same calls as qy through ro in a shorter run: content texts, one
        /// IMAPAppendAlert in vb, two intermediate updates, then the completion text, the clean-up
        /// text and one more content text.
        /// </summary>
        private void uz()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void va()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void vb()
        {
            IMAPAppendAlert();
        }

        private void vc()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void vd()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void ve()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void vf()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void vg()
        {
            UpdateExportStatus("Error!");
        }

        private void vh()
        {
            UpdateIntermediateProgressBar();
        }

        private void vi()
        {
            UpdateIntermediateProgressBar();
        }

        private void vj()
        {
            UpdateExportStatus("Export process completed...");
        }

        private void vk()
        {
            UpdateExportStatus("Cleaning up...");
        }

        private void vl()
        {
            UpdateExportStatus("Exporting email content...");
        }

        private void vm()
        {
            UpdateExportStatus("Error!");
        }

        private void vn()
        {
            UpdateExportStatus("Error!");
        }

        private void vo()
        {
            UpdateProgressBar();
        }

        private void vp()
        {
            UpdateIntermediateProgressBar();
        }

        private void vq()
        {
            UpdateProgressBar();
        }

        private void vr()
        {
            UpdateExportStatus("Error!");
        }

        private void vs()
        {
            UpdateExportStatus("Error!");
        }

        private void vt()
        {
            UpdateExportStatus("Error!");
        }

        private void vu()
        {
            UpdateExportStatus("Error!");
        }

        private void vv()
        {
            UpdateExportStatus("Error!");
        }

        private void vw()
        {
            UpdateExportStatus("Error!");
        }

        private void vx()
        {
            UpdateExportStatus("Error!");
        }

        private void vy()
        {
            UpdateExportStatus("Error!");
        }

        private void vz()
        {
            UpdateExportStatus("Error!");
        }

        private void wa()
        {
            UpdateExportStatus("Error!");
        }

        private void wb()
        {
            UpdateExportStatus("Error!");
        }

        private void wc()
        {
            UpdateExportStatus("Error!");
        }

        private void wd()
        {
            UpdateExportStatus("Error!");
        }

        private void we()
        {
            UpdateExportStatus("Error!");
        }

        private void wf()
        {
            UpdateExportStatus("Error!");
        }

        private void wg()
        {
            UpdateExportStatus("Error!");
        }

        private void wh()
        {
            UpdateExportStatus("Error!");
        }

        private void wi()
        {
            UpdateExportStatus("Error!");
        }

        private void wj()
        {
            UpdateExportStatus("Error!");
        }

        private void wk()
        {
            UpdateExportStatus("Error!");
        }

        /// <summary>
        /// wl is the last IMAPAppendAlert wrapper. Like the others it passes nothing, so the alert
        /// call is the same whichever wrapper made it.
        /// </summary>
        private void wl()
        {
            IMAPAppendAlert();
        }

        private void wm()
        {
            UpdateExportStatus("Error!");
        }

        private void wn()
        {
            UpdateExportStatus("Error!");
        }

        private void wo()
        {
            UpdateExportStatus("Error!");
        }

        private void wp()
        {
            UpdateExportStatus("Error!");
        }

        private void wq()
        {
            UpdateExportStatus("Error!");
        }

        private void wr()
        {
            UpdateExportStatus("Error!");
        }

        private void ws()
        {
            UpdateExportStatus("Error!");
        }

        private void wt()
        {
            UpdateExportStatus("Error!");
        }

        private void wu()
        {
            UpdateExportStatus("Error!");
        }

        /// <summary>
        /// wv and ww pair an intermediate update with a full progress update, as sy and sz do. They
        /// are separate calls, so the order in which a caller invokes them decides the order of the
        /// two updates.
        /// </summary>
        private void wv()
        {
            UpdateIntermediateProgressBar();
        }

        private void ww()
        {
            UpdateProgressBar();
        }

        private void wx()
        {
            MainThreadCompleteProc();
        }

        private void wy()
        {
            EnableStartBackupButton();
        }

        private void wz()
        {
            EnableStartBackupButton();
        }

        /// <summary>
        /// xa is the only wrapper around OnExportCompleteInCaseOfError. It does not call
        /// MainThreadCompleteProc as ta, wx and zl do, so which completion path runs depends on
        /// which wrapper is invoked.
        /// </summary>
        private void xa()
        {
            OnExportCompleteInCaseOfError();
        }

        private void xb()
        {
            DisableStartBackupButton();
        }

        private void xc()
        {
            ChangeColumnName(ConstantsDll.COLUMN_CONVERTED, ConstantsDll.COLUMN_FAILED);
        }

        private void xd()
        {
            ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_ATT_REMOVED);
        }

        private void xe()
        {
            ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_ATT_EXTRACTED);
        }

        /// <summary>
        /// xf is the only wrapper that passes COLUMN_EMAIL_IDS_EXTRACTED, and unlike the other
        /// column renames it has no twin.
        /// </summary>
        private void xf()
        {
            ChangeColumnName(ConstantsDll.COLUMN_PROCESSED, ConstantsDll.COLUMN_EMAIL_IDS_EXTRACTED);
        }

        private void xg()
        {
            UpdateExportStatus("Error!");
        }

        /// <summary>
        /// Reads iForIndex when the method runs, not when a delegate to it is created. If the field
        /// moves on before the call, the contacts for a different entry of
        /// Constants.inputListFinFID are requested. The task is returned without being awaited
        /// here, so the caller decides when to await it and receives any exception it completes
        /// with.
        /// </summary>
        private Task<Microsoft.Graph.Models.ContactCollectionResponse> xh()
        {
            return Constants.exporter.GetContactsFromFolders(Constants.inputListFinFID[iForIndex]);
        }

        /// <summary>
        /// The "Error!" wrappers between the fetch methods (xg, xi to xm, xo to xs, xu to xy) make
        /// no Graph call; they only set the status text.
        /// </summary>
        private void xi()
        {
            UpdateExportStatus("Error!");
        }

        private void xj()
        {
            UpdateExportStatus("Error!");
        }

        private void xk()
        {
            UpdateExportStatus("Error!");
        }

        private void xl()
        {
            UpdateExportStatus("Error!");
        }

        private void xm()
        {
            UpdateExportStatus("Error!");
        }

        /// <summary>
        /// Works like xh but for calendar events. The entry selected by iForIndex goes to
        /// GetCalendarsFromFolders, and the EventCollectionResponse task is returned unawaited. For
        /// example, with iForIndex at 2, the entry at index 2 is the argument.
        /// </summary>
        private Task<Microsoft.Graph.Models.EventCollectionResponse> xn()
        {
            return Constants.exporter.GetCalendarsFromFolders(Constants.inputListFinFID[iForIndex]);
        }

        private void xo()
        {
            UpdateExportStatus("Error!");
        }

        private void xp()
        {
            UpdateExportStatus("Error!");
        }

        private void xq()
        {
            UpdateExportStatus("Error!");
        }

        private void xr()
        {
            UpdateExportStatus("Error!");
        }

        private void xs()
        {
            UpdateExportStatus("Error!");
        }

        /// <summary>
        /// Mail counterpart of xh and xn. All three read the same iForIndex and
        /// Constants.inputListFinFID, so if the field is not changed between calls, contacts,
        /// events and mail are requested for one and the same entry.
        /// </summary>
        private Task<Microsoft.Graph.Models.MessageCollectionResponse> xt()
        {
            return Constants.exporter.GetMailFromFolders(Constants.inputListFinFID[iForIndex]);
        }

        private void xu()
        {
            UpdateExportStatus("Error!");
        }

        private void xv()
        {
            UpdateExportStatus("Error!");
        }

        private void xw()
        {
            UpdateExportStatus("Error!");
        }

        private void xx()
        {
            UpdateExportStatus("Error!");
        }

        private void xy()
        {
            UpdateExportStatus("Error!");
        }

        /// <summary>
        /// xz is the only wrapper with the attachment status text, which is distinct from the
        /// "Exporting email content..." text used elsewhere.
        /// </summary>
        private void xz()
        {
            UpdateExportStatus("Exporting email attachment...");
        }

        private void ya()
        {
            UpdateProgressBar();
        }

        private void yb()
        {
            UpdateIntermediateProgressBar();
        }

        private void yc()
        {
            UpdateProgressBar();
        }

        /// <summary>
        /// yd through zh form the longest unbroken run of "Error!" wrappers, and each must be
        /// edited on its own to change the text.
        /// </summary>
        private void yd()
        {
            UpdateExportStatus("Error!");
        }

        private void ye()
        {
            UpdateExportStatus("Error!");
        }

        private void yf()
        {
            UpdateExportStatus("Error!");
        }

        private void yg()
        {
            UpdateExportStatus("Error!");
        }

        private void yh()
        {
            UpdateExportStatus("Error!");
        }

        private void yi()
        {
            UpdateExportStatus("Error!");
        }

        private void yj()
        {
            UpdateExportStatus("Error!");
        }

        private void yk()
        {
            UpdateExportStatus("Error!");
        }

        private void yl()
        {
            UpdateExportStatus("Error!");
        }

        private void ym()
        {
            UpdateExportStatus("Error!");
        }

        private void yn()
        {
            UpdateExportStatus("Error!");
        }

        private void yo()
        {
            UpdateExportStatus("Error!");
        }

        private void yp()
        {
            UpdateExportStatus("Error!");
        }

        private void yq()
        {
            UpdateExportStatus("Error!");
        }

        private void yr()
        {
            UpdateExportStatus("Error!");
        }

        private void ys()
        {
            UpdateExportStatus("Error!");
        }

        private void yt()
        {
            UpdateExportStatus("Error!");
        }

        private void yu()
        {
            UpdateExportStatus("Error!");
        }

        private void yv()
        {
            UpdateExportStatus("Error!");
        }

        private void yw()
        {
            UpdateExportStatus("Error!");
        }

        private void yx()
        {
            UpdateExportStatus("Error!");
        }

        private void yy()
        {
            UpdateExportStatus("Error!");
        }

        private void yz()
        {
            UpdateExportStatus("Error!");
        }

        private void za()
        {
            UpdateExportStatus("Error!");
        }

        private void zb()
        {
            UpdateExportStatus("Error!");
        }

        private void zc()
        {
            UpdateExportStatus("Error!");
        }

        private void zd()
        {
            UpdateExportStatus("Error!");
        }

        private void ze()
        {
            UpdateExportStatus("Error!");
        }

        private void zf()
        {
            UpdateExportStatus("Error!");
        }

        private void zg()
        {
            UpdateExportStatus("Error!");
        }

        private void zh()
        {
            UpdateExportStatus("Error!");
        }

        /// <summary>
        /// zi and zj both call UpdateIntermediateProgressBar, and zk then calls UpdateProgressBar.
        /// Each runs only when it is invoked, so two intermediate updates happen only if both
        /// wrappers are called.
        /// </summary>
        private void zi()
        {
            UpdateIntermediateProgressBar();
        }

        private void zj()
        {
            UpdateIntermediateProgressBar();
        }

        private void zk()
        {
            UpdateProgressBar();
        }

        /// <summary>
        /// zl is the last MainThreadCompleteProc wrapper. Enabling the start button is done
        /// separately by zm and is not part of this call.
        /// </summary>
        private void zl()
        {
            MainThreadCompleteProc();
        }

        private void zm()
        {
            EnableStartBackupButton();
        }
    }
}
