/*
 * The window's own classes that no first-commit file defines: the source list (its selected row is
 * the source name the window works with) and the two batch-mode dialogs that the window opens
 * through the segues BatchModeDlg and DestBatchModeDlg (PrepareForSegue in ViewController.ExportCompletion.cs).
 * A dialog raises StartProcessing on Start and OffTab1CheckBox on Cancel, then closes itself
 * through Presentor, as CustomDialogController does. Before StartProcessing, Start fills the account
 * lists the batch workers run over from the accounts file the user names, one "email,password" a line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    [Register("SourceListView")]
    public class SourceListView : NSOutlineView
    {
        readonly List<string> sources = new List<string>();
        public SourceListView() { DataSource = new Source(sources); }
        public void AddItem(string title) => sources.Add(title);
        public string SelectedSource => SelectedRow < 0 ? null : sources[(int)SelectedRow];

        class Source : NSOutlineViewDataSource
        {
            readonly List<string> list;
            public Source(List<string> list) { this.list = list; }
            public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item) => item == null ? list.Count : 0;
            public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) => new NSString(list[(int)childIndex]);
            public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => item;
        }
    }

    public partial class ViewController
    {
        // The host and port the user typed for the source, or for the destination, which the batch dialogs take.
        internal string[] TypedServer(bool dest) => dest ? new[] { Tab2Box3HostEdit.StringValue.Trim(), Tab2Box3PortEdit.StringValue.Trim() } : new[] { Tab1Host.StringValue.Trim(), Tab1Port.StringValue.Trim() };
    }

    public class BatchDialog : NSViewController
    {
        public event EventHandler OffTab1CheckBox, StartProcessing;
        public NSViewController Presentor { get; set; }
        [Outlet] protected NSButton Start { get; set; }
        [Outlet] protected NSButton Cancel { get; set; }
        [Outlet] protected NSTextField AccountsFile { get; set; }
        public BatchDialog(IntPtr handle) : base(handle) { }

        protected virtual void Fill(string[][] accounts)
        {
            ConstantsDll.BatchModeEmailList = accounts.Select(a => a[0].Trim()).ToList();
            ConstantsDll.BatchModePassList = accounts.Select(a => a[1].Trim()).ToList();
            ConstantsDll.BatchModeFlagList = accounts.Select(a => true).ToList();
            ConstantsDll.bBatchModeFlag = true;
            var typed = ((ViewController)PresentingViewController).TypedServer(false);
            ConstantsDll.BatchModeHost = typed[0];
            ConstantsDll.BatchModePort = typed[1];
        }

        [Action("StartClick:")]
        protected void StartClick(NSObject sender)
        {
            Fill(System.IO.File.ReadLines(AccountsFile.StringValue.Trim()).Select(l => l.Split(',')).Where(a => a.Length > 1).ToArray());
            StartProcessing?.Invoke(this, EventArgs.Empty); Presentor?.DismissViewController(this);
        }

        [Action("CancelClick:")]
        protected void CancelClick(NSObject sender) { OffTab1CheckBox?.Invoke(this, EventArgs.Empty); Presentor?.DismissViewController(this); }
    }

    [Register("BatchModeDlg")]
    public class BatchModeDlg : BatchDialog { public BatchModeDlg(IntPtr handle) : base(handle) { } }

    [Register("DestBatchModeDlg")]
    public class DestBatchModeDlg : BatchDialog
    {
        public DestBatchModeDlg(IntPtr handle) : base(handle) { }
        protected override void Fill(string[][] accounts)
        {
            ConstantsDll.BatchModeEmailListDest = accounts.Select(a => a[0].Trim()).ToList();
            ConstantsDll.BatchModePassListDest = accounts.Select(a => a[1].Trim()).ToList();
            ConstantsDll.bBatchModeFlagDest = true;
            var typed = ((ViewController)PresentingViewController).TypedServer(true);
            ConstantsDll.BatchModeHostDest = typed[0];
            ConstantsDll.BatchModePortDest = typed[1];
        }
    }
}
