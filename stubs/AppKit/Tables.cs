// Stand-in for Xamarin.Mac's AppKit table and outline views (macOS only, not to be had on
// Linux): the views hold their columns, data source and delegate and make no rows of their own.
// The host asks the data source and the delegate for the rows, as AppKit does, when the user
// types `show` or `cell` (Host.cs).
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    public class NSTableColumn : NSObject
    {
        public string Title { get; set; } = "";
    }

    public class NSTableCellView : NSView
    {
        public NSTextField TextField { get; set; }
        public NSImageView ImageView { get; set; }
    }

    public interface INSTableViewDataSource { }

    public class NSTableViewDataSource : NSObject, INSTableViewDataSource
    {
        public virtual nint GetRowCount(NSTableView tableView) => 0;
    }

    public class NSTableViewDelegate : NSObject
    {
        public virtual bool ShouldSelectRow(NSTableView tableView, nint row) => true;
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
    }

    public class NSTableView : NSControl
    {
        internal readonly List<NSTableColumn> Columns = new List<NSTableColumn>();
        public INSTableViewDataSource DataSource { get; set; }
        public NSTableViewDelegate Delegate { get; set; }
        public nint SelectedRow { get; internal set; } = -1; // the row the user picked (Host.cs)
        public NSTableColumn[] TableColumns() => Columns.ToArray();
        // Cells are made afresh on each showing, so there is nothing to reload or reuse.
        public void ReloadData() { }
        public NSView MakeView(string identifier, NSObject owner) => null;
        public void ScrollRowToVisible(nint row) { }
    }

    public class NSOutlineViewDataSource : NSObject
    {
        public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item) => 0;
        public virtual bool ItemExpandable(NSOutlineView outlineView, NSObject item) => false;
        public virtual NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
        public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) => null;
    }

    public class NSOutlineViewDelegate : NSObject
    {
        public virtual NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
    }

    public class NSOutlineView : NSTableView
    {
        internal readonly HashSet<NSObject> Expanded = new HashSet<NSObject>(), ExpandedAll = new HashSet<NSObject>();
        public new NSOutlineViewDataSource DataSource { get; set; }
        public new NSOutlineViewDelegate Delegate { get; set; }
        public void ExpandItem(NSObject item, bool expandChildren) => (expandChildren ? ExpandedAll : Expanded).Add(item);

        // The visible rows: top-level items, and the children of each expanded item, depth first.
        internal List<(NSObject item, int depth)> Rows()
        {
            var rows = new List<(NSObject, int)>();
            if (DataSource != null) Add(rows, null, 0, false);
            return rows;
        }

        void Add(List<(NSObject, int)> rows, NSObject parent, int depth, bool all)
        {
            nint n = DataSource.GetChildrenCount(this, parent);
            for (nint i = 0; i < n; i++)
            {
                var item = DataSource.GetChild(this, i, parent);
                rows.Add((item, depth));
                bool deep = all || ExpandedAll.Contains(item);
                if ((deep || Expanded.Contains(item)) && DataSource.ItemExpandable(this, item)) Add(rows, item, depth + 1, deep);
            }
        }
    }
}
