/*
 * Page 1's table: the data source's list gives the row count, and the delegate, sharing that data
 * source, shows each row's path.
 */
using System.Collections.Generic;
using AppKit;

namespace MacMBoxExport
{
    // Page 1: the chosen files and folders, one path a row.
    public class Tab1Table
    {
        public Tab1Table(string path) { Path = path; }
        public string Path { get; }
    }

    public class Tab1TableDataSource : NSTableViewDataSource
    {
        public List<Tab1Table> Tab1TableList = new List<Tab1Table>();

        public override nint GetRowCount(NSTableView tableView) => Tab1TableList.Count;
    }

    public class Tab1TableDelegate : NSTableViewDelegate
    {
        readonly Tab1TableDataSource dataSource;

        public Tab1TableDelegate(Tab1TableDataSource dataSource) { this.dataSource = dataSource; }

        /// <summary>
        /// A new text field is made on every call, not reused; a row past the list's end throws.
        /// </summary>
        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) =>
            new NSTextField { StringValue = dataSource.Tab1TableList[(int)row].Path };
    }
}
