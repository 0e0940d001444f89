// Stand-in for Xamarin.Mac's NSAlert and NSOpenPanel (macOS only, not to be had on Linux): a
// modal prints its texts to standard output and answers with the next `answer` line the user
// queued (Host.cs): a button number for an alert, a path (or paths split by ';') for an open
// panel. With nothing queued an alert answers its first button and an open panel Cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace AppKit
{
    public enum NSAlertStyle : ulong { Warning = 0, Informational = 1, Critical = 2 }

    public class NSAlert : NSObject
    {
        readonly List<string> buttons = new List<string>();
        public NSAlertStyle AlertStyle { get; set; }
        public NSImage Icon { get; set; }
        public string MessageText { get; set; } = "";
        public string InformativeText { get; set; } = "";
        public NSButton AddButton(string title) { buttons.Add(title); return new NSButton { Title = title }; }

        // AppKit numbers the buttons from 1000 (first) and shows one OK button if none was added.
        public nint RunModal()
        {
            var names = buttons.Count > 0 ? buttons : new List<string> { "OK" };
            nint answer = Host.Answers.TryPeek(out var a) && int.TryParse(a, out var n) && Host.Answers.TryDequeue(out _) ? n : 1000;
            Console.WriteLine($"alert: {MessageText}");
            if (InformativeText != "") Console.WriteLine($"  {InformativeText}");
            Console.WriteLine($"  [{string.Join(", ", names.Select((b, i) => $"{1000 + i} {b}"))}] -> {answer}");
            return answer;
        }
    }

    public class NSOpenPanel : NSObject
    {
        public static NSOpenPanel OpenPanel => new NSOpenPanel();
        public bool CanChooseFiles { get; set; } = true;
        public bool CanChooseDirectories { get; set; }
        public bool AllowsMultipleSelection { get; set; }
        public string[] AllowedFileTypes { get; set; }
        public NSUrl[] Urls { get; private set; } = new NSUrl[0];
        public NSUrl Url => Urls.FirstOrDefault();

        // 1 is OK, 0 is Cancel.
        public nint RunModal()
        {
            if (Host.Answers.TryDequeue(out var paths))
                Urls = paths.Split(';').Select(p => new NSUrl(p.Trim())).ToArray();
            Console.WriteLine($"open panel ({(CanChooseDirectories ? "folder" : string.Join(",", AllowedFileTypes ?? new[] { "file" }))}) -> {(Urls.Length > 0 ? string.Join("; ", Urls.Select(u => u.Path)) : "Cancel")}");
            return Urls.Length > 0 ? 1 : 0;
        }
    }
}
