// Stand-in for the macOS side of a Xamarin.Mac program (the storyboard loader, the Objective-C
// runtime's outlet and action wiring and the main event loop), which Linux does not have.
// NSApplication.Main calls Run: it loads Main.storyboard (this stand-in's own plain XML, described
// at its top), makes the initial controller and its controls, sets the [Outlet]
// properties, connects the actions, runs ViewDidLoad and then reads the user's actions from
// standard input, one a line, until `quit` or the end of input:
//   type OUTLET TEXT    sets a text field's StringValue
//   click OUTLET        clicks a button (a checkbox flips its State first) and sends its action
//   pick OUTLET TITLE   selects a popup or combo box item, or a table row, and sends the action
//   cell OUTLET ROW     clicks the checkbox in the view the table's delegate makes for ROW (from 0)
//   answer TEXT         queues the answer for the next modal: a button number or a path
//   show                prints the visible controls, and the rows of each table
//   wait                runs main-thread work until the queue and the thread pool stay idle 300 ms
//   segue NAME          performs a storyboard segue from the front controller
//   quit
// BeginInvokeOnMainThread work runs as it comes, also while the next line is awaited. A hidden or disabled
// control does not take input, as on screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
    static class Host
    {
        class Scene
        {
            public NSViewController Controller;
            public readonly List<(string name, NSObject obj)> Controls = new List<(string, NSObject)>();
            public readonly Dictionary<NSObject, string> Segues = new Dictionary<NSObject, string>();
        }

        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        internal static readonly ConcurrentQueue<string> Answers = new ConcurrentQueue<string>();
        static readonly ConcurrentQueue<Action> work = new ConcurrentQueue<Action>();
        static readonly List<Scene> shown = new List<Scene>(); // the controllers on screen, front last
        static XElement board;

        static readonly AutoResetEvent posted = new AutoResetEvent(false);
        internal static void Post(Action action) { work.Enqueue(action); posted.Set(); }

        internal static void Run()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Main.storyboard");
            if (!File.Exists(path)) { Console.WriteLine($"Main.storyboard is not in {AppContext.BaseDirectory}"); return; }
            board = XElement.Load(path);
            string name = (string)board.Attribute("initialController");
            var type = ObjCRuntime.Runtime.GetType(name);
            if (type == null) { Console.WriteLine($"Main.storyboard names the controller {name}, which is not in the build yet"); return; }
            shown.Clear();
            idle = InUse();
            Present(Create(type));
            // As a run loop does, main-thread work runs as it comes while the next line is awaited. Each
            // line is read (on a thread of its own) once the one before it is done.
            var input = Console.In;
            while (true)
            {
                string line = null;
                var read = new ManualResetEventSlim();
                new Thread(() => { line = input.ReadLine(); read.Set(); }) { IsBackground = true }.Start();
                do Drain(); while (WaitHandle.WaitAny(new[] { read.WaitHandle, posted }) == 1);
                Drain();
                if (line == null || line.Trim() == "quit") break;
                Try(() => Do(line.Trim()));
            }
        }

        static NSViewController Create(Type t)
        {
            var plain = t.GetConstructor(All, null, Type.EmptyTypes, null);
            return (NSViewController)(plain != null ? plain.Invoke(null)
                : t.GetConstructor(All, null, new[] { typeof(IntPtr) }, null).Invoke(new object[] { IntPtr.Zero }));
        }

        static string Name(NSObject o) => o.GetType().GetCustomAttribute<RegisterAttribute>(false)?.Name ?? o.GetType().Name;

        static XElement SceneOf(NSViewController vc) =>
            board.Elements("viewController").FirstOrDefault(e => (string)e.Attribute("customClass") == Name(vc));

        // Loads the controller's view from its scene (outlets, actions, segues), then shows it.
        static void Present(NSViewController vc)
        {
            var scene = new Scene { Controller = vc };
            var xml = SceneOf(vc);
            if (xml != null)
            {
                foreach (var e in xml.Elements().Where(e => e.Name != "segue")) Load(scene, e, null);
                foreach (var s in xml.Elements("segue").Where(s => s.Attribute("source") != null))
                {
                    var from = scene.Controls.FirstOrDefault(c => c.name == (string)s.Attribute("source")).obj;
                    if (from != null) scene.Segues[from] = (string)s.Attribute("identifier");
                }
            }
            shown.Add(scene);
            vc.ViewDidLoad();
            vc.ViewWillAppear();
        }

        static void Load(Scene s, XElement e, NSObject parent)
        {
            string title = (string)e.Attribute("title");
            if (e.Name == "item")
            {
                // A popup's or combo box's item, or a row of a custom list class with AddItem(string).
                if (parent is NSComboBox cb) cb.Add(new NSString(title)); else parent.GetType().GetMethod("AddItem", new[] { typeof(string) }).Invoke(parent, new object[] { title });
                return;
            }
            string custom = (string)e.Attribute("customClass"), outlet = (string)e.Attribute("outlet"), action = (string)e.Attribute("action");
            var type = custom == null ? null : ObjCRuntime.Runtime.GetType(custom);
            if (custom != null && type == null) Console.WriteLine($"Unknown class {custom} in Main.storyboard, {outlet} is a plain {e.Name}");
            var o = (NSObject)Activator.CreateInstance(type ?? (e.Name == "NSObject" ? typeof(NSObject) : typeof(Host).Assembly.GetType("AppKit." + e.Name.LocalName, true)));
            foreach (var a in e.Attributes()) Set(o, a);
            switch (parent)
            {
                case NSTableView t when o is NSTableColumn c: t.Columns.Add(c); break;
                case NSTabView t when o is NSTabViewItem i: t.Items.Add(i); t.Selected ??= i; break;
                case NSView v when o is NSView child: v.AddSubview(child); break;
            }
            foreach (var c in e.Elements()) Load(s, c, o);
            if (outlet != null)
            {
                s.Controls.Add((outlet, o));
                var p = s.Controller.GetType().GetProperty(outlet, All);
                if (p == null || !p.IsDefined(typeof(OutletAttribute))) Console.WriteLine($"{Name(s.Controller)} has no outlet {outlet}");
                else if (p.PropertyType.IsInstanceOfType(o)) p.SetValue(s.Controller, o);
                else Console.WriteLine($"outlet {outlet} is a {p.PropertyType.Name}, not a {o.GetType().Name}");
            }
            if (action != null)
            {
                var t = s.Controller.GetType();
                var m = t.GetMethods(All).FirstOrDefault(x => x.GetCustomAttribute<ActionAttribute>()?.Selector == action)
                    ?? t.GetMethod(action.TrimEnd(':'), All, null, new[] { typeof(NSObject) }, null);
                if (m == null) Console.WriteLine($"{Name(s.Controller)} has no action {action}");
                else ((NSControl)o).SendAction = sender => m.Invoke(s.Controller, new object[] { sender });
            }
        }

        // An attribute sets the property of its name (title, state, hidden, enabled, stringValue ...).
        static void Set(NSObject o, XAttribute a)
        {
            switch (a.Name.LocalName)
            {
                case "outlet": case "action": case "customClass": return;
                case "buttonType": ((NSButton)o).SetButtonType(Enum.Parse<NSButtonType>(a.Value)); return;
            }
            var p = o.GetType().GetProperty(a.Name.LocalName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            p.SetValue(o, p.PropertyType.IsEnum ? Enum.Parse(p.PropertyType, a.Value) : Convert.ChangeType(a.Value, p.PropertyType, CultureInfo.InvariantCulture));
        }

        internal static void PerformSegue(NSViewController source, string identifier, NSObject sender)
        {
            var segue = SceneOf(source)?.Elements("segue").FirstOrDefault(x => (string)x.Attribute("identifier") == identifier);
            if (segue == null) { Console.WriteLine($"{Name(source)} has no segue {identifier}"); return; }
            string dest = (string)segue.Attribute("destination");
            var type = ObjCRuntime.Runtime.GetType(dest);
            if (type == null) { Console.WriteLine($"segue {identifier}: its controller {dest} is not in the build yet"); return; }
            var vc = Create(type);
            vc.PresentingViewController = source;
            source.PrepareForSegue(new NSStoryboardSegue(identifier, source, vc), sender);
            Console.WriteLine($"{dest} shown");
            Present(vc);
        }

        internal static void Dismiss(NSViewController vc)
        {
            if (shown.RemoveAll(s => s.Controller == vc) > 0) Console.WriteLine($"{Name(vc)} closed");
        }

        static void Do(string line)
        {
            int i = line.IndexOf(' ');
            string cmd = i < 0 ? line : line[..i], rest = i < 0 ? "" : line[(i + 1)..];
            int j = rest.IndexOf(' ');
            string name = j < 0 ? rest : rest[..j], arg = j < 0 ? "" : rest[(j + 1)..];
            switch (cmd)
            {
                case "": return;
                case "answer": Answers.Enqueue(rest); return;
                case "show": Show(); return;
                case "wait": Wait(); return;
                case "segue": PerformSegue(shown[^1].Controller, rest, shown[^1].Controller); return;
                case "type": case "click": case "pick": case "cell": break;
                default: Console.WriteLine($"unknown command {cmd}: type, click, pick, cell, answer, show, wait, segue or quit"); return;
            }
            var scene = Enumerable.Reverse(shown).FirstOrDefault(s => s.Controls.Any(c => c.name == name));
            var o = scene?.Controls.First(c => c.name == name).obj;
            if (o == null) { Console.WriteLine($"no outlet {name}"); return; }
            if (o is NSView v && !v.Visible) { Console.WriteLine($"{name} is hidden"); return; }
            if (o is NSControl c && !c.Enabled) { Console.WriteLine($"{name} is disabled"); return; }
            switch (cmd, o)
            {
                case ("type", NSTextField t): t.StringValue = arg; break;
                case ("click", NSButton b):
                    b.Click();
                    if (scene.Segues.TryGetValue(b, out var id)) PerformSegue(scene.Controller, id, b);
                    break;
                case ("pick", NSPopUpButton p):
                    int k = p.Items.FindIndex(m => m.Title == arg);
                    if (k < 0) Console.WriteLine($"{name} has no item {arg}"); else { p.SelectItem(k); p.Send(); }
                    break;
                case ("pick", NSComboBox cb):
                    k = cb.Items.FindIndex(m => m.ToString() == arg);
                    if (k < 0) Console.WriteLine($"{name} has no item {arg}"); else { cb.SelectItem(k); cb.Send(); }
                    break;
                case ("pick", NSTableView t): // selects the row whose first cell reads TITLE
                    var rows = (t as NSOutlineView)?.Rows();
                    k = Enumerable.Range(0, RowCount(t, rows)).FirstOrDefault(r => CellText(t, r, t.Columns.FirstOrDefault(), rows) == arg, -1);
                    if (k < 0) Console.WriteLine($"{name} has no row {arg}"); else { t.SelectedRow = k; t.Send(); }
                    break;
                case ("cell", NSTableView t):
                    rows = (t as NSOutlineView)?.Rows();
                    if (!int.TryParse(arg, out int row) || row < 0 || row >= RowCount(t, rows)) { Console.WriteLine($"{name} has no row {arg}"); break; }
                    var view = CellView(t, row, t.Columns.FirstOrDefault(), rows);
                    var box = view as NSButton ?? view?.Subviews.OfType<NSButton>().FirstOrDefault();
                    if (box == null) Console.WriteLine($"{name} row {row} has no checkbox"); else box.Click();
                    break;
                default: Console.WriteLine($"{name} is a {o.GetType().Name}; {cmd} does not apply"); break;
            }
        }

        // An outline view's rows are taken once (ROWS) and read from there, as workers may add rows meanwhile.
        static int RowCount(NSTableView t, List<(NSObject item, int depth)> rows) =>
            rows?.Count ?? (int)((t.DataSource as NSTableViewDataSource)?.GetRowCount(t) ?? 0);

        static NSView CellView(NSTableView t, int row, NSTableColumn col, List<(NSObject item, int depth)> rows) =>
            t is NSOutlineView ov ? ov.Delegate?.GetView(ov, col, rows[row].item) : t.Delegate?.GetViewForItem(t, col, row);

        static string Check(NSButton b) => b.State == NSCellStateValue.On ? "[x]" : b.State == NSCellStateValue.Off ? "[ ]" : "[-]";

        static string CellText(NSTableView t, int row, NSTableColumn col, List<(NSObject item, int depth)> rows)
        {
            switch (CellView(t, row, col, rows))
            {
                case NSTextField f: return f.StringValue;
                case NSTableCellView v:
                    var box = v.Subviews.OfType<NSButton>().FirstOrDefault();
                    return (box != null ? Check(box) + " " : "") + v.TextField?.StringValue;
                case NSButton b: return Check(b);
            }
            return t is NSOutlineView ov ? ov.DataSource.GetObjectValue(ov, col, rows[row].item)?.ToString() : "";
        }

        static void Show()
        {
            foreach (var s in shown)
            {
                if (shown.Count > 1) Console.WriteLine($"== {Name(s.Controller)}");
                if (s.Controller.View.Window.Title != "") Console.WriteLine($"window: {s.Controller.View.Window.Title}");
                foreach (var (name, o) in s.Controls)
                {
                    if (o is NSView v && !v.Visible) continue;
                    string off = o is NSControl c && !c.Enabled ? " (disabled)" : "";
                    switch (o)
                    {
                        case NSTableView t:
                            Console.WriteLine($"{name}: {string.Join(" | ", t.Columns.Select(x => x.Title))}{off}");
                            var rows = (t as NSOutlineView)?.Rows();
                            for (int r = 0, n = RowCount(t, rows); r < n; r++)
                                Console.WriteLine($"{(r == t.SelectedRow ? ">" : " ")} {r}: {new string(' ', 2 * (rows?[r].depth ?? 0))}{string.Join(" | ", t.Columns.Select(x => CellText(t, r, x, rows)))}");
                            break;
                        case NSPopUpButton p: Console.WriteLine($"{name}: <{p.SelectedItem?.Title}>{off}"); break;
                        case NSButton b when b.ButtonType == NSButtonType.Switch: Console.WriteLine($"{name}: {Check(b)} {b.Title}{off}"); break;
                        case NSButton b: Console.WriteLine($"{name}: [{b.Title}]{off}"); break;
                        case NSTextField f: Console.WriteLine($"{name}: \"{f.StringValue}\"{off}"); break;
                        case NSProgressIndicator pi: Console.WriteLine($"{name}: {pi.DoubleValue}{(pi.Animating ? " (busy)" : "")}"); break;
                        case NSTabView tv: Console.WriteLine($"{name}: {s.Controls.FirstOrDefault(x => x.obj == tv.Selected).name}"); break;
                    }
                }
            }
        }

        // There is no hook on BackgroundWorker or Task, so `wait` watches what it can: the main
        // queue and the thread pool (where BackgroundWorker and Task.Run work runs). It returns
        // once both have stayed idle for 300 ms. Threads made with `new Thread` are not seen; pool
        // threads already busy when the window loaded (a test host's own) count as idle.
        static void Wait()
        {
            var quiet = DateTime.UtcNow;
            while (DateTime.UtcNow - quiet < TimeSpan.FromMilliseconds(300))
            {
                if (Drain() | Busy()) quiet = DateTime.UtcNow;
                posted.WaitOne(20);
            }
        }

        static int idle;
        static bool Busy() => InUse() > idle || ThreadPool.PendingWorkItemCount > 0;
        static int InUse()
        {
            ThreadPool.GetMaxThreads(out int max, out _);
            ThreadPool.GetAvailableThreads(out int free, out _);
            return max - free - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
        }

        static bool Drain()
        {
            bool any = false;
            while (work.TryDequeue(out var action)) { any = true; Try(action); }
            return any;
        }

        // An exception in an action or in queued work is printed and the loop goes on.
        static void Try(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.WriteLine($"error: {(e as TargetInvocationException)?.InnerException ?? e}"); }
        }
    }
}
