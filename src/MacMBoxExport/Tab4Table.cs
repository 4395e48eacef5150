/*
 * Page 4's table: each row's four values arrive as ready-made strings, the data source's list sets
 * the row count, and the delegate, sharing that list, picks the value for each cell by its
 * column's identifier.
 */
using System.Collections.Generic;
using AppKit;

namespace MacMBoxExport
{
    // Page 4: one row a file: total mails, converted mails, status.
    public class Tab4Table
    {
        public Tab4Table(string file, string total, string exported, string status)
        {
            File = file; Total = total; Exported = exported; Status = status;
        }
        public string File { get; }
        public string Total { get; }
        public string Exported { get; }
        public string Status { get; }
    }

    public class Tab4TableDataSource : NSTableViewDataSource
    {
        public List<Tab4Table> Tab4TableList = new List<Tab4Table>();

        public override nint GetRowCount(NSTableView tableView) => Tab4TableList.Count;
    }

    public class Tab4TableDelegate : NSTableViewDelegate
    {
        readonly Tab4TableDataSource dataSource;

        public Tab4TableDelegate(Tab4TableDataSource dataSource) { this.dataSource = dataSource; }

        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            var entry = dataSource.Tab4TableList[(int)row];
            // Only Total, Converted and Status match; any other identifier, even a misspelled one,
            // shows the file, and Converted maps to Exported.
            string text = tableColumn.Identifier switch
            {
                "Total" => entry.Total,
                "Converted" => entry.Exported,
                "Status" => entry.Status,
                _ => entry.File
            };
            // A fresh text field per cell, with no view reuse.
            return new NSTextField { StringValue = text };
        }
    }
}
