/*
 * The window's own classes that no first-commit file defines: the source list (its selected row is
 * the source name the window works with) and the two batch-mode dialogs that the window opens
 * through the segues BatchModeDlg and DestBatchModeDlg (PrepareForSegue in ViewController.17.cs).
 * A dialog raises StartProcessing on Start and OffTab1CheckBox on Cancel, then closes itself
 * through Presentor, as CustomDialogController does.
 */
using System;
using System.Collections.Generic;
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

    public class BatchDialog : NSViewController
    {
        public event EventHandler OffTab1CheckBox, StartProcessing;
        public NSViewController Presentor { get; set; }
        [Outlet] protected NSButton Start { get; set; }
        [Outlet] protected NSButton Cancel { get; set; }
        public BatchDialog(IntPtr handle) : base(handle) { }

        [Action("StartClick:")]
        protected void StartClick(NSObject sender) { StartProcessing?.Invoke(this, EventArgs.Empty); Presentor?.DismissViewController(this); }

        [Action("CancelClick:")]
        protected void CancelClick(NSObject sender) { OffTab1CheckBox?.Invoke(this, EventArgs.Empty); Presentor?.DismissViewController(this); }
    }

    [Register("BatchModeDlg")]
    public class BatchModeDlg : BatchDialog { public BatchModeDlg(IntPtr handle) : base(handle) { } }

    [Register("DestBatchModeDlg")]
    public class DestBatchModeDlg : BatchDialog { public DestBatchModeDlg(IntPtr handle) : base(handle) { } }
}
