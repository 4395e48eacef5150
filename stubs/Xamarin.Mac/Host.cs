// Stand-in for the macOS host that runs a Xamarin.Mac program: loads Main.storyboard from the program's
// folder, creates its controllers and controls, connects outlets, actions and segues, and runs the main
// loop. The user's mouse and keyboard are lines typed on standard input (show, click, type, select, wait,
// close); what the screen would show is printed on standard output.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
    static class Host
    {
        class Element
        {
            public string Name, Kind;
            public object Obj;
            public Element Parent;
            public readonly List<string> Names = new List<string>();
            public string Segue;
        }

        class Scene
        {
            public NSViewController Controller;
            public string Title;
            public readonly List<Element> Elements = new List<Element>();
        }

        static readonly object EndOfInput = new object();
        static readonly LinkedList<object> queue = new LinkedList<object>();
        static readonly StringBuilder printed = new StringBuilder();
        static readonly List<Scene> windows = new List<Scene>();
        static XDocument storyboard;

        public static void Print(string line)
        {
            lock (printed)
            {
                Console.WriteLine(line);
                printed.AppendLine(line);
            }
        }

        public static void Post(object item)
        {
            lock (queue)
            {
                queue.AddLast(item);
                Monitor.PulseAll(queue);
            }
        }

        // Takes the next queued item (a typed line or main-thread work); with actionsOnly, typed lines
        // stay queued. Returns null when nothing came before the deadline.
        static object Take(bool actionsOnly, DateTime deadline)
        {
            lock (queue)
            {
                while (true)
                {
                    var node = queue.First;
                    while (node != null && actionsOnly && !(node.Value is Action)) node = node.Next;
                    if (node != null)
                    {
                        queue.Remove(node);
                        return node.Value;
                    }
                    var left = deadline - DateTime.Now;
                    if (left <= TimeSpan.Zero) return null;
                    Monitor.Wait(queue, left < TimeSpan.FromSeconds(1) ? left : TimeSpan.FromSeconds(1));
                }
            }
        }

        // The main loop's and a modal's wait: runs queued main-thread work until a line is typed.
        public static string ReadAnswer()
        {
            while (true)
            {
                // When standard input ends, the process exits instead of returning, so a modal
                // waiting for an answer never gets one.
                object item = Take(false, DateTime.MaxValue);
                if (item is Action action) action();
                else if (item == EndOfInput) Environment.Exit(0);
                else return (string)item;
            }
        }

        public static void Run()
        {
            storyboard = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Main.storyboard"));
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) Post(line);
                Post(EndOfInput);
            }) { IsBackground = true }.Start();
            var main = Load(storyboard.Root.Attribute("initialViewController").Value);
            // Only the initial scene gets a window. A dialog shown by a segue has none, so its
            // views' Window is null.
            main.Controller.View.Window = new NSWindow();
            windows.Add(main);
            Appear(main.Controller);
            while (true) Execute(ReadAnswer());
        }

        static void Appear(NSViewController controller)
        {
            controller.AwakeFromNib();
            controller.ViewDidLoad();
            controller.ViewWillAppear();
        }

        // Creates the scene of the view controller with that id: the controller (its class found by its
        // [Register] name, made with its IntPtr constructor), its views and controls, its connections.
        static Scene Load(string id)
        {
            var xml = storyboard.Descendants("viewController").First(e => (string)e.Attribute("id") == id);
            string className = (string)xml.Attribute("customClass") ?? "NSViewController";
            var type = Assembly.GetEntryAssembly().GetTypes()
                .FirstOrDefault(t => t.GetCustomAttribute<RegisterAttribute>()?.Name == className) ?? typeof(NSViewController);
            var scene = new Scene { Title = className };
            // Every controller is made with a zero handle, where Xamarin.Mac passes the native
            // object's handle.
            scene.Controller = (NSViewController)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { IntPtr.Zero }, null);
            var ids = new Dictionary<string, Element>();
            Create(xml, null, scene, ids);
            foreach (var owner in xml.DescendantsAndSelf().Where(e => e.Element("connections") != null))
            {
                var source = ids[(string)owner.Attribute("id")];
                foreach (var c in owner.Element("connections").Elements())
                {
                    string destination = (string)c.Attribute("destination");
                    switch (c.Name.LocalName)
                    {
                        case "outlet":
                            string property = (string)c.Attribute("property");
                            ids[destination].Names.Add(property);
                            source.Obj.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                                .SetValue(source.Obj, ids[destination].Obj);
                            break;
                        case "action":
                            ((NSControl)source.Obj).Action = ((NSObject)ids[(string)c.Attribute("target")].Obj, (string)c.Attribute("selector"));
                            break;
                        case "segue":
                            source.Segue = (string)c.Attribute("identifier") + "|" + destination;
                            break;
                    }
                }
            }
            return scene;
        }

        static void Create(XElement xml, Element parent, Scene scene, Dictionary<string, Element> ids)
        {
            var element = parent;
            string id = (string)xml.Attribute("id");
            string key = (string)xml.Attribute("key");
            string kind = xml.Name.LocalName;
            object obj = null;
            // An element gets an object only if it has an id and its XML name, with the first
            // letter raised, names an AppKit type here. Cells and header cells give their title
            // and check type to the control that holds them and are never made.
            if (kind == "viewController") obj = scene.Controller;
            else if (id != null && key != "cell" && key != "headerCell")
            {
                var type = typeof(NSView).Assembly.GetType("AppKit.NS" + char.ToUpper(kind[0]) + kind.Substring(1));
                if (type != null) obj = Activator.CreateInstance(type);
            }
            if (obj != null)
            {
                element = new Element { Name = id, Kind = kind, Obj = obj, Parent = parent };
                element.Names.Add(id);
                scene.Elements.Add(element);
                ids[id] = element;
                var cell = xml.Elements().FirstOrDefault(e => (string)e.Attribute("key") == "cell" || (string)e.Attribute("key") == "headerCell");
                string title = (string)xml.Attribute("title") ?? (string)cell?.Attribute("title") ?? "";
                switch (obj)
                {
                    case NSButton button:
                        button.Title = title;
                        button.IsCheckBox = (string)cell?.Attribute("type") == "check";
                        break;
                    case NSTextField field: field.StringValue = title; break;
                    case NSBox box: box.Title = title; break;
                    case NSTableColumn column:
                        column.Title = title;
                        column.Identifier = (string)xml.Attribute("identifier") ?? id;
                        ((NSTableView)parent.Obj).Columns.Add(column);
                        break;
                    case NSTabViewItem item:
                        item.Label = (string)xml.Attribute("label") ?? "";
                        item.TabView = (NSTabView)parent.Obj;
                        item.TabView.Items.Add(item);
                        if (item.TabView.Selected == null) item.TabView.Select(item);
                        break;
                }
                if (obj is NSView view)
                {
                    view.Hidden = (string)xml.Attribute("hidden") == "YES";
                    view.Superview = parent?.Obj as NSView;
                    // A view with key view becomes its controller's or tab item's View, so later
                    // outlets can reach it through that property.
                    if (key == "view" && parent?.Obj is NSViewController controller) controller.View = view;
                    if (key == "view" && parent?.Obj is NSTabViewItem tab) tab.View = view;
                }
                if (obj is NSControl control) control.Enabled = (string)xml.Attribute("enabled") != "NO";
            }
            foreach (var child in xml.Elements()) Create(child, element, scene, ids);
        }

        static Scene Front => windows[windows.Count - 1];

        static Element Find(string name)
        {
            var found = Front.Elements.FirstOrDefault(e => e.Names.Contains(name));
            if (found == null) Print($"no control named {name}");
            return found;
        }

        static void Execute(string line)
        {
            string[] words = line.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "": break;
                case "show": Print(Render()); break;
                case "wait": Wait(rest); break;
                case "close": Close(); break;
                case "click": Click(rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)); break;
                case "type":
                    {
                        string[] parts = rest.Split(' ', 2);
                        if (Find(parts[0])?.Obj is NSTextField field) field.StringValue = parts.Length > 1 ? parts[1] : "";
                        break;
                    }
                case "select":
                    {
                        string[] parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        var target = Find(parts[0]);
                        var indexes = parts.Skip(1).Select(int.Parse).ToList();
                        if (target?.Obj is NSPopUpButton popup)
                        {
                            popup.SelectItem(indexes[0]);
                            Send(popup);
                        }
                        else if (target?.Obj is NSTableView table) table.SelectedRows = new NSIndexSet(indexes.Select(i => (nuint)i));
                        break;
                    }
                default: Print($"unknown command: {line}"); break;
            }
        }

        static void Wait(string text)
        {
            int start;
            lock (printed) start = printed.Length;
            // Gives up after 120 seconds. Meanwhile it runs queued main-thread work but leaves
            // typed lines queued for the main loop.
            var deadline = DateTime.Now.AddSeconds(120);
            while (true)
            {
                string since;
                lock (printed) since = printed.ToString(start, printed.Length - start);
                // The text may show up in anything printed since the wait began, such as alerts,
                // or in the rendered window.
                if (since.Contains(text) || Render().Contains(text)) return;
                if (Take(true, deadline) is Action action) action();
                else if (DateTime.Now >= deadline)
                {
                    Print("wait: timed out");
                    return;
                }
            }
        }

        static void Close()
        {
            if (windows.Count > 1)
            {
                Print($"closed {Front.Title}");
                windows.RemoveAt(windows.Count - 1);
                return;
            }
            var controller = Front.Controller;
            // Closing the main window only turns its close button on and calls ViewWillDisappear,
            // and the loop goes on. A dialog is dropped from the stack without ViewWillDisappear
            // being called.
            controller.View.Window.StandardWindowButton(NSWindowButton.CloseButton).State = NSCellStateValue.On;
            controller.ViewWillDisappear();
        }

        static void Click(string[] args)
        {
            var target = args.Length > 0 ? Find(args[0]) : null;
            if (target == null) return;
            if (target.Obj is NSTableView table)
            {
                var rows = Rows(table);
                int row = int.Parse(args[1]), column = args.Length > 2 ? int.Parse(args[2]) : 0;
                // A table click needs a row number and may name a column (column 0 if none is
                // given); it sends the control in that cell. A row past the end does nothing, and
                // the table's hidden or disabled state is not checked.
                if (row < rows.Count && rows[row].View(column) is NSControl view) Send(view);
                return;
            }
            if (!Visible(target) || target.Obj is NSControl { Enabled: false })
            {
                Print($"{args[0]} can't be clicked: it is hidden or disabled");
                return;
            }
            if (target.Obj is NSControl control) Send(control);
            if (target.Segue != null)
            {
                string[] segue = target.Segue.Split('|');
                var dialog = Load(segue[1]);
                // PrepareForSegue runs before the dialog's lifecycle calls, so the source can set
                // up the new controller first.
                Front.Controller.PrepareForSegue(new NSStoryboardSegue(segue[0], Front.Controller, dialog.Controller), (NSObject)target.Obj);
                windows.Add(dialog);
                Appear(dialog.Controller);
                Print($"segue {segue[0]}: showing {dialog.Title}");
            }
        }

        // What a click does to a control: a check box toggles, then its action is sent.
        static void Send(NSControl control)
        {
            if (control is NSButton button && button.IsCheckBox)
                button.State = button.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
            control.SendAction();
            var (target, selector) = control.Action;
            if (target == null) return;
            var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .First(m => m.GetCustomAttribute<ActionAttribute>()?.Selector == selector);
            try { method.Invoke(target, new object[] { control }); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        class Row
        {
            public int Depth;
            public Func<int, NSView> View;
        }

        // A table's rows through its data source and delegate; an outline's items all shown expanded.
        static List<Row> Rows(NSTableView table)
        {
            var rows = new List<Row>();
            if (table is NSOutlineView outline)
            {
                void Add(NSObject parent, int depth)
                {
                    if (outline.DataSource == null) return;
                    nint count = outline.DataSource.GetChildrenCount(outline, parent);
                    for (nint i = 0; i < count; i++)
                    {
                        var item = outline.DataSource.GetChild(outline, i, parent);
                        rows.Add(new Row { Depth = depth, View = c => outline.Delegate?.GetView(outline, outline.Columns[c], item) });
                        if (outline.DataSource.ItemExpandable(outline, item)) Add(item, depth + 1);
                    }
                }
                Add(null, 0);
            }
            else if (table.DataSource != null)
            {
                nint count = table.DataSource.GetRowCount(table);
                for (nint r = 0; r < count; r++)
                {
                    nint row = r;
                    rows.Add(new Row { View = c => table.Delegate?.GetViewForItem(table, table.Columns[c], row) });
                }
            }
            return rows;
        }

        static string Text(NSView view) => view switch
        {
            NSButton b when b.IsCheckBox => (b.State == NSCellStateValue.On ? "[x] " : "[ ] ") + b.Title,
            NSButton b => b.Title,
            NSTextField f => f.StringValue,
            _ => ""
        };

        static bool Visible(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                if (e.Obj is NSView v && v.Hidden) return false;
                if (e.Obj is NSTabViewItem item && item.TabView.Selected != item) return false;
            }
            return true;
        }

        // The front window as the screen would show it.
        static string Render()
        {
            var scene = Front;
            var s = new StringBuilder();
            s.AppendLine(windows.Count > 1 ? $"dialog {scene.Title}" : $"window \"{scene.Controller.View.Window.Title}\"");
            foreach (var e in scene.Elements.Where(Visible))
            {
                string state = e.Obj is NSControl c && !c.Enabled ? " disabled" : "";
                switch (e.Obj)
                {
                    case NSTabView tabs: s.AppendLine($"tab \"{tabs.Selected?.Label}\""); break;
                    case NSPopUpButton p:
                        s.AppendLine($"{e.Name} popUpButton \"{p.SelectedItem?.Title}\" items: {string.Join(" | ", p.Items.Select(i => i.Title))}{state}");
                        break;
                    case NSButton b when b.IsCheckBox: s.AppendLine($"{e.Name} checkbox \"{Text(b)}\"{state}"); break;
                    case NSButton b: s.AppendLine($"{e.Name} button \"{b.Title}\"{state}"); break;
                    // A secure field shows one star per character.
                    case NSSecureTextField f: s.AppendLine($"{e.Name} secureTextField \"{new string('*', f.StringValue.Length)}\"{state}"); break;
                    case NSTableView t:
                        var rows = Rows(t);
                        s.AppendLine($"{e.Name} {e.Kind} ({rows.Count} rows) {string.Join(" | ", t.Columns.Select(col => col.Title))}");
                        for (int r = 0; r < rows.Count; r++)
                            s.AppendLine($"  {r}: {new string(' ', 2 * rows[r].Depth)}{string.Join(" | ", t.Columns.Select((col, i) => Text(rows[r].View(i))))}");
                        break;
                    case NSTextField f: s.AppendLine($"{e.Name} {e.Kind} \"{f.StringValue}\"{state}"); break;
                    case NSProgressIndicator p: s.AppendLine($"{e.Name} progressIndicator {p.DoubleValue}{(p.Animating ? " animating" : "")}"); break;
                    case NSBox b: s.AppendLine($"{e.Name} box \"{b.Title}\""); break;
                }
            }
            return s.ToString().TrimEnd();
        }
    }
}
