// Stand-in for Xamarin.Mac's AppKit namespace (macOS can't be had here): headless controls that hold
// their state, with only the members that the MBOX Converter calls, under Xamarin.Mac's names and
// signatures. Host.cs loads the storyboard, runs the main loop and reads the typed commands.
using System;
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    public enum NSAlertStyle { Warning = 0, Informational = 1, Critical = 2 }
    public enum NSAlertButtonReturn { First = 1000, Second = 1001, Third = 1002 }
    public enum NSCellStateValue { Off = 0, On = 1 }
    public enum NSWindowButton { CloseButton = 0 }
    public enum NSButtonType { Switch = 3 }
    public enum NSImageName { Caution, InfoFreestanding, StatusAvailable }

    public static class NSApplication
    {
        public static void Init() { }
        /// <summary>
        /// Hands control to Host.Run, which reads typed commands from standard input, where
        /// Xamarin.Mac starts the Cocoa event loop.
        /// </summary>
        public static void Main(string[] args) => Host.Run();
    }

    public class NSImage : NSObject
    {
        /// <summary>
        /// Every name gives a new empty image, where AppKit looks up the named system image.
        /// </summary>
        public static NSImage ImageNamed(NSImageName name) => new NSImage();
    }

    public class NSColor : NSObject
    {
        public static NSColor Red { get; } = new NSColor();
    }

    public static class NSStringAttributeKey
    {
        public static NSString ForegroundColor { get; } = new NSString("NSColor");
    }

    public class NSWindow : NSObject
    {
        readonly NSButton closeButton = new NSButton();
        public string Title { get; set; } = "";
        /// <summary>
        /// Any button kind gives the same single button, where AppKit returns a different button
        /// for each kind.
        /// </summary>
        public NSButton StandardWindowButton(NSWindowButton button) => closeButton;
    }

    public class NSView : NSObject
    {
        NSWindow window;
        public bool Hidden { get; set; }
        public string ToolTip { get; set; }
        internal NSView Superview { get; set; }
        public NSWindow Window { get => window ?? Superview?.Window; internal set => window = value; }
    }

    public class NSControl : NSView
    {
        public bool Enabled { get; set; } = true;
        public virtual string StringValue { get; set; } = "";
        public double DoubleValue { get => double.TryParse(StringValue, out double d) ? d : 0; set => StringValue = value.ToString(); }
        public event EventHandler Activated;
        internal (NSObject Target, string Selector) Action;
        internal void SendAction() => Activated?.Invoke(this, EventArgs.Empty);
    }

    public class NSButtonCell : NSObject
    {
        public string Title { get; set; } = "";
        public NSAttributedString AttributedTitle { get; set; }
    }

    public class NSButton : NSControl
    {
        public NSButtonCell Cell { get; } = new NSButtonCell();
        public string Title { get => Cell.Title; set => Cell.Title = value; }
        public NSCellStateValue State { get; set; }
        internal bool IsCheckBox;
        public void SetButtonType(NSButtonType type) => IsCheckBox = type == NSButtonType.Switch;
    }

    public class NSTextField : NSControl { }
    public class NSSecureTextField : NSTextField { }
    public class NSComboBox : NSTextField { }

    public class NSMenuItem : NSObject
    {
        public NSMenuItem(string title) { Title = title; }
        public string Title { get; set; }
    }

    public class NSPopUpButton : NSButton
    {
        internal readonly List<NSMenuItem> Items = new List<NSMenuItem>();
        public nint IndexOfSelectedItem { get; private set; } = -1;
        public NSMenuItem SelectedItem => IndexOfSelectedItem >= 0 ? Items[(int)IndexOfSelectedItem] : null;
        public void AddItem(string title)
        {
            Items.Add(new NSMenuItem(title));
            if (IndexOfSelectedItem < 0) IndexOfSelectedItem = 0;
        }
        public void RemoveAllItems() { Items.Clear(); IndexOfSelectedItem = -1; }
        public void SelectItem(nint index) => IndexOfSelectedItem = index;
    }

    public class NSPopUpButtonCell : NSButtonCell { }

    public class NSBox : NSView
    {
        public string Title { get; set; } = "";
    }

    public class NSProgressIndicator : NSView
    {
        public double DoubleValue { get; set; }
        internal bool Animating;
        public void StartAnimation(NSObject sender) => Animating = true;
        public void StopAnimation(NSObject sender) => Animating = false;
    }

    public class NSTabViewItem : NSObject
    {
        public string Label { get; set; } = "";
        public NSView View { get; set; }
        internal NSTabView TabView;
    }

    public class NSTabView : NSView
    {
        internal readonly List<NSTabViewItem> Items = new List<NSTabViewItem>();
        public NSTabViewItem Selected { get; private set; }
        public NSTabViewItem Item(nint index) => Items[(int)index];
        public void Select(NSTabViewItem item) => Selected = item;
    }

    public class NSTableColumn : NSObject
    {
        public string Identifier { get; set; } = "";
        public string Title { get; set; } = "";
    }

    public class NSTableViewDataSource : NSObject
    {
        public virtual nint GetRowCount(NSTableView tableView) => 0;
    }

    public class NSTableViewDelegate : NSObject
    {
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
    }

    public class NSOutlineViewDataSource : NSObject
    {
        public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item) => 0;
        public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) => null;
        public virtual bool ItemExpandable(NSOutlineView outlineView, NSObject item) => false;
    }

    public class NSOutlineViewDelegate : NSObject
    {
        public virtual NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
    }

    public class NSTableView : NSControl
    {
        internal readonly List<NSTableColumn> Columns = new List<NSTableColumn>();
        public NSTableViewDataSource DataSource { get; set; }
        public NSTableViewDelegate Delegate { get; set; }
        public NSIndexSet SelectedRows { get; internal set; } = new NSIndexSet(new nuint[0]);
        /// <summary>
        /// Here reloading only clears the selection; rows are asked for afresh whenever they are
        /// shown.
        /// </summary>
        public void ReloadData() => SelectedRows = new NSIndexSet(new nuint[0]);
        public void ScrollRowToVisible(nint row) { }
    }

    public class NSOutlineView : NSTableView
    {
        public new NSOutlineViewDataSource DataSource { get; set; }
        public new NSOutlineViewDelegate Delegate { get; set; }
        // Each show asks the delegate for fresh views, so there is nothing cached to reload.
        public void ReloadItem(NSObject item, bool reloadChildren) { }
    }

    public class NSViewController : NSObject
    {
        public NSViewController() { }
        public NSViewController(IntPtr handle) : base(handle) { }
        public NSView View { get; set; }
        public virtual NSObject RepresentedObject { get; set; }
        public virtual void AwakeFromNib() { }
        public virtual void ViewDidLoad() { }
        public virtual void ViewWillAppear() { }
        public virtual void ViewWillDisappear() { }
        public virtual void PrepareForSegue(NSStoryboardSegue segue, NSObject sender) { }
    }

    public class NSStoryboardSegue : NSObject
    {
        public NSStoryboardSegue(string identifier, NSObject sourceController, NSObject destinationController)
        {
            Identifier = identifier; SourceController = sourceController; DestinationController = destinationController;
        }
        public string Identifier { get; }
        public NSObject SourceController { get; }
        public NSObject DestinationController { get; }
    }

    // A modal alert: prints itself and takes the next typed line as the button pressed.
    public class NSAlert : NSObject
    {
        readonly List<string> buttons = new List<string>();
        public NSAlertStyle AlertStyle { get; set; }
        public string MessageText { get; set; } = "";
        public string InformativeText { get; set; } = "";
        public NSImage Icon { get; set; }

        public NSButton AddButton(string title)
        {
            buttons.Add(title);
            return new NSButton { Title = title };
        }

        public nint RunModal()
        {
            var titles = buttons.Count == 0 ? new List<string> { "OK" } : buttons;
            Host.Print($"ALERT {AlertStyle}: {MessageText}");
            if (InformativeText.Length > 0) Host.Print("  " + InformativeText);
            for (int i = 0; i < titles.Count; i++) Host.Print($"  [{1000 + i}] {titles[i]}");
            // A typed title, a typed number or an empty line picks the result: with buttons Yes
            // and No, typing No gives 1001 and an empty line gives 1000. A number is returned as
            // typed even if no button has it, where AppKit only returns the codes of buttons that
            // exist.
            string answer = Host.ReadAnswer().Trim();
            int index = titles.IndexOf(answer);
            if (answer.Length == 0) return 1000;
            if (index >= 0) return 1000 + index;
            return int.TryParse(answer, out int number) ? number : 1000;
        }
    }

    // A modal open panel: prints what it asks for and takes the next typed line as the chosen paths
    // (separated by ';'); an empty line cancels.
    public class NSOpenPanel : NSObject
    {
        public static NSOpenPanel OpenPanel => new NSOpenPanel();
        public bool CanChooseFiles { get; set; } = true;
        public bool CanChooseDirectories { get; set; }
        public bool AllowsMultipleSelection { get; set; }
        public NSUrl[] Urls { get; private set; } = new NSUrl[0];
        public NSUrl Url => Urls.Length > 0 ? Urls[0] : null;

        public nint RunModal()
        {
            string what = CanChooseDirectories && !CanChooseFiles ? "folder" : "file";
            Host.Print($"OPEN PANEL: choose {(AllowsMultipleSelection ? "one or several " + what + "s" : "one " + what)} (paths separated by ';', empty line cancels)");
            var urls = new List<NSUrl>();
            foreach (string path in Host.ReadAnswer().Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                urls.Add(new NSUrl(path));
            if (urls.Count == 0) return 0;
            // With single selection only the first typed path is kept.
            Urls = AllowsMultipleSelection ? urls.ToArray() : new[] { urls[0] };
            return 1;
        }
    }
}
