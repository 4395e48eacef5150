/*
 * Serves page 2's outline view a tree of path entries and draws each entry as a tick box. The data
 * source treats a null item as the root and answers with the top-level list; for any other item it
 * uses that entry's own list. The delegate makes a new switch button for each entry every time it
 * is asked, with a click handler bound to that entry. The entry's State field is what the outline
 * shows and what the rest of the program reads.
 */
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    // Page 2: the MBOX files found, a folder row holding the files found under it, each with a tick box.
    public class Tab2Table : NSObject
    {
        public Tab2Table(string files) { Files = files; }
        public string Files { get; }
        public bool State { get; set; } = true;
        public List<Tab2Table> Tab2TableList = new List<Tab2Table>();
        /// <summary>
        /// An entry counts as a folder only while its list has children, so a folder with none
        /// shows as a leaf.
        /// </summary>
        public bool IsItemGroup => Tab2TableList.Count > 0;
    }

    public class Tab2TableDataSource : NSOutlineViewDataSource
    {
        public List<Tab2Table> Tab2TableList = new List<Tab2Table>();

        List<Tab2Table> Children(NSObject item) => item == null ? Tab2TableList : ((Tab2Table)item).Tab2TableList;

        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item) => Children(item).Count;

        /// <summary>
        /// The index must be below the count GetChildrenCount gave for the same item, or the list
        /// indexer throws.
        /// </summary>
        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) => Children(item)[(int)childIndex];

        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item) => ((Tab2Table)item).IsItemGroup;
    }

    public class Tab2TableDelegate : NSOutlineViewDelegate
    {
        public Tab2TableDelegate(Tab2TableDataSource dataSource) { }

        // A tick box titled with the path; ticking a folder ticks the files under it.
        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            var entry = (Tab2Table)item;
            var box = new NSButton { Title = entry.Files, State = entry.State ? NSCellStateValue.On : NSCellStateValue.Off };
            box.SetButtonType(NSButtonType.Switch);
            box.Activated += (sender, e) =>
            {
                entry.State = box.State == NSCellStateValue.On;
                // Only direct children are set; entries deeper down keep their own state.
                entry.Tab2TableList.ForEach(child => child.State = entry.State);
                outlineView.ReloadItem(entry, true);
            };
            return box;
        }
    }
}
