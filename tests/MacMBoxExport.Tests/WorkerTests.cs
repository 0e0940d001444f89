using System.Collections;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using Aspose.Email.Storage.Pst;
using MailKit;
using MimeKit;
using Xunit;

namespace MacMBoxExport.Tests;

// The export workers (ViewController.Workers.cs) from the start, as in the README's walk-through: the
// "IMAP Server" source in batch mode over Dovecot's users, only this test's folder ticked in the tree,
// the destination folder chosen with Browse, Start, then the report page. Each test puts its mail with
// MailKit into a folder of its own (subject "FOLDER i", from bob for even i, carol for odd i) and
// deletes it at the end. The internet check reads an HTTP listener started here.
[Collection("HOME")]
public class WorkerTests : IDisposable
{
    const string U1 = ImapMail.U1, P1 = ImapMail.P1, U2 = ImapMail.U2, P2 = ImapMail.P2;
    static readonly string CheckUrl = Listen();
    readonly string home = Directory.CreateTempSubdirectory("mbx-wk-").FullName, folder = "Wk" + Guid.NewGuid().ToString("N")[..8];
    string Out => Path.Combine(home, "out");

    static string Listen()
    {
        var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); string url = $"http://127.0.0.1:{((IPEndPoint)t.LocalEndpoint).Port}/"; t.Stop();
        var l = new HttpListener(); l.Prefixes.Add(url); l.Start();
        new Thread(() => { while (true) l.GetContext().Response.Close(); }) { IsBackground = true }.Start();
        return url;
    }

    // Fails at once, saying so, when Dovecot is down (ImapMail.Open).
    void Seed(string user, string pass, int n)
    {
        using var c = ImapMail.Open(user, pass);
        var f = c.GetFolder(c.PersonalNamespaces[0]).Create(folder, true);
        for (int i = 0; i < n; i++)
            f.Append(new MimeMessage(new[] { MailboxAddress.Parse(i % 2 == 0 ? "bob@example.test" : "carol@example.test") }, new[] { MailboxAddress.Parse(user) }, $"{folder} {i}", new TextPart("plain") { Text = "Body " + i }));
    }

    public void Dispose()
    {
        Directory.Delete(home, true);
        foreach (var (u, p) in new[] { (U1, P1), (U2, P2) })
        {
            using var c = ImapMail.Open(u, p);
            foreach (var f in c.GetFolders(c.PersonalNamespaces[0]).Where(f => f.Name == folder)) f.Delete();
        }
    }

    // Stdin for the start: strings are lines; an Action runs in place of a line, on the host's input thread,
    // while the main thread runs its queue.
    sealed class Lines(IEnumerable<object> items) : TextReader
    {
        readonly IEnumerator<object> e = items.GetEnumerator();
        public override string ReadLine() { if (!e.MoveNext()) return null; if (e.Current is Action a) { a(); return ""; } return (string)e.Current; }
    }

    static readonly Type host = typeof(AppKit.NSApplication).Assembly.GetType("AppKit.Host")!;
    const BindingFlags Own = BindingFlags.NonPublic | BindingFlags.Instance;

    static ViewController Window()
    {
        var shown = (IList)host.GetField("shown", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null);
        return (ViewController)shown[0].GetType().GetField("Controller")!.GetValue(shown[0]);
    }

    // In place of the stand-in's `wait`, which waits for an idle thread pool and so never returns under
    // the test host (whose own threads stay busy in the pool): waits until done, failing after a minute.
    static Action Until(Func<bool> done, string what) => () =>
    {
        for (var end = DateTime.Now.AddMinutes(1); !done(); Thread.Sleep(20))
            if (DateTime.Now > end) throw new TimeoutException("no end of the " + what);
    };

    Action Exported(int runs) => Until(() => Regex.Matches(Printed(), "alert: Conversion ").Count >= runs, "export");

    readonly StringWriter o = new();
    string Printed() { lock (Console.Out) return o.ToString(); } // the main thread prints meanwhile
    int runs = 1;

    IEnumerable<object> Script(string accounts, object[] start)
    {
        string file = Path.Combine(home, "accounts.csv");
        File.WriteAllText(file, accounts);
        foreach (var l in new[] { "pick SourceList IMAP Server", "type Tab1Host " + ImapMail.Host, "type Tab1Port " + ImapMail.Port, "click Tab1BatchModeCheck",
            "type AccountsFile " + file, "click Start" }) yield return l;
        yield return Until(() => ((AppKit.NSTextField)typeof(ViewController).GetProperty("Tab2WaitMessage2", Own)!.GetValue(Window())).StringValue.Contains("analysis"), "analysis");
        yield return "show";
        yield return "cell Tab2OutlineView 0";
        // the tree's rows of this test's folder (read from the `show` above), ticked alone
        foreach (Match m in Regex.Matches(Printed(), $@"^ +(\d+): +\[.\] {folder}\(", RegexOptions.Multiline)) yield return "cell Tab2OutlineView " + m.Groups[1].Value;
        yield return "answer " + Out;
        yield return "click Tab2Box1DestPathBrowseBT";
        foreach (var l in start) yield return l;
        yield return Exported(runs);
        yield return "click EmailBkReports";
        yield return "show";
    }

    // Runs the start over the script; gives the output and the run's log file.
    (string output, string log) Run(string accounts, params object[] start)
    {
        string oldHome = Environment.GetEnvironmentVariable("HOME");
        foreach (var d in new[] { "Desktop", "Documents", ".config", ".local/share", "out" }) Directory.CreateDirectory(Path.Combine(home, d));
        var main = typeof(AppDelegate).Assembly.GetType("MacMBoxExport.MainClass")!.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!;
        var oldIn = Console.In; var oldOut = Console.Out;
        try
        {
            Environment.SetEnvironmentVariable("HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Environment.SetEnvironmentVariable("MACMBOX_INTERNET_CHECK_URL", CheckUrl);
            Console.SetIn(new Lines(Script(accounts, start)));
            Console.SetOut(o);
            main.Invoke(null, new object[] { new string[0] });
        }
        finally
        {
            Console.SetIn(oldIn); Console.SetOut(oldOut); Environment.SetEnvironmentVariable("HOME", oldHome);
            Environment.SetEnvironmentVariable("MACMBOX_INTERNET_CHECK_URL", null);
            ConstantsDll.bBatchModeFlag = ConstantsDll.bBatchModeFlagDest = false;
        }
        return (o.ToString(), File.ReadAllText(Directory.GetFiles(home, "Log.txt", SearchOption.AllDirectories).Single()));
    }

    // The PST file in the dated folder under the chosen folder, read back: the subjects of USER/FOLDER.
    string[] Pst(string user) =>
        PersonalStorage.FromFile(Directory.GetFiles(Directory.GetDirectories(Out).Single()).Single()).RootFolder
            .GetSubFolder(user)?.GetSubFolder(folder)?.EnumerateMapiMessages().Select(m => m.Subject).ToArray() ?? [];

    string[] Subjects(params int[] i) => i.Select(n => $"{folder} {n}").ToArray();

    // bkThreadTab4Next_DoWork_BatchMode and bkThreadTab4Next_DoWork: PST over two users.
    [Fact]
    public void BatchRunOverTwoUsersWritesThePstTheReportAndTheLog()
    {
        Seed(U1, P1, 3);
        Seed(U2, P2, 2);
        var (output, log) = Run($"{U1},{P1}\n{U2},{P2}\n", "click Tab2StartBackup");

        Assert.Equal(Subjects(0, 1, 2), Pst(U1));
        Assert.Equal(Subjects(0, 1), Pst(U2));
        Assert.Contains("alert: Conversion Complete", output);
        Assert.Contains($"{U1}/{folder} | 3 | 3 | 0 | Completed", output);
        Assert.Contains($"{U2}/{folder} | 2 | 2 | 0 | Completed", output);
        Assert.Contains($"Folder: {folder}\nConverted Emails: 3\nFailed Emails: 0\nTotal Emails: 3", log);
        Assert.Contains("Total Messages Converted : 5", log);
        Assert.Contains("Conversion completed successfully", log);
    }

    // Ok on "Conversion Complete" and then "Show Report" open the run's log (a recording `open` on PATH;
    // the export folder is opened too).
    [Fact]
    public void TheEndPromptAndShowReportOpenTheRunsLog()
    {
        Seed(U1, P1, 1);
        string bin = Directory.CreateDirectory(Path.Combine(home, "bin")).FullName, opened = WindowTests.RecordingOpen(bin), path = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
        try { Run($"{U1},{P1}\n", "click Tab2StartBackup", Exported(1), "click StopButton", Until(() => File.Exists(opened) && File.ReadAllLines(opened).Length == 3, "opens")); }
        finally { Environment.SetEnvironmentVariable("PATH", path); }

        var logs = File.ReadAllLines(opened).Where(l => !l.StartsWith(Out)).ToArray();
        Assert.Equal(2, logs.Length);
        Assert.All(logs, l => Assert.Contains($"Folder: {folder}\nConverted Emails: 1", File.ReadAllText(l)));
    }

    // A second export in the same minute (the dated folder's name) gets a PST of its own. The first
    // message is deleted, so the folder's UIDs (which the worker hands on) are not its positions.
    [Fact]
    public void ASecondExportInTheSameMinuteKeepsTheFirstPst()
    {
        Seed(U1, P1, 3);
        using (var c = ImapMail.Open(U1, P1))
        {
            var f = c.GetFolder(c.PersonalNamespaces[0]).GetSubfolder(folder);
            f.Open(FolderAccess.ReadWrite);
            f.AddFlags(0, MessageFlags.Deleted, true);
            f.Expunge();
        }
        runs = 2;
        Run($"{U1},{P1}\n", "click Tab2StartBackup", Exported(1), "click Tab2StartBackup");

        var files = Directory.GetFiles(Out, "*", SearchOption.AllDirectories);
        Assert.Equal(2, files.Length);
        foreach (var file in files)
            Assert.Equal(Subjects(1, 2), PersonalStorage.FromFile(file).RootFolder.GetSubFolder(U1).GetSubFolder(folder).EnumerateMapiMessages().Select(m => m.Subject));
    }

    [Fact]
    public void TheTrialStopsAFolderAt25()
    {
        Seed(U1, P1, 30);
        var (output, _) = Run($"{U1},{P1}\n", "click Tab2StartBackup");

        Assert.Equal(25, Pst(U1).Length);
        Assert.Contains("alert: Trial version", output);
        Assert.Contains($"{U1}/{folder} | 30 | 25 | 0 | Completed", output);
    }

    [Fact]
    public void ASenderFilterKeepsOnlyTheSendersMessages()
    {
        Seed(U1, P1, 4);
        var (output, _) = Run($"{U1},{P1}\n", "click FilterOptions", "click Tab3Check1", "click Tab3Check1FromCheck", "type Tab3Check1FromText bob@example.test", "click Tab3StartBackup");

        Assert.Equal(Subjects(0, 2), Pst(U1));
        Assert.Contains($"{U1}/{folder} | 4 | 2 | 0 | Completed", output);
    }

    // Stop is clicked (and confirmed) right after Start, long before 30 messages are through.
    [Fact]
    public void StopEndsTheRunEarlyAndSaysSo()
    {
        Seed(U1, P1, 30);
        var (output, log) = Run($"{U1},{P1}\n", "click Tab2StartBackup", "answer 1000", "click StopButton");

        Assert.Contains("alert: Conversion Aborted", output);
        Assert.Contains("Conversion aborted.", log);
        Assert.True(Pst(U1).Length < 25);
    }

    // The batch list's login check says the code's own alert and leaves the account out of the tree.
    [Fact]
    public void AWrongPasswordGivesTheAlertAndTheOtherUserIsExported()
    {
        Seed(U2, P2, 2);
        var (output, _) = Run($"{U1},wrong\n{U2},{P2}\n", "click Tab2StartBackup");

        Assert.Contains("alert: Authentication failed", output);
        Assert.DoesNotContain($"[x] {U1}", output);
        Assert.Equal(Subjects(0, 1), Pst(U2));
    }

    // The destination batch dialog takes the typed destination host and port and its accounts file.
    // Every destination title gives export type 0 (the types are hidden), so its Start runs a PST
    // export; then the test sets type 13 for the IMAP account, as the window would, with the host
    // and port that Start (ViewController.BatchModeStartBackup.cs) gives that type, and starts
    // bkThreadTab4Next_DoWork_BatchModeDest as it does: user1's folder goes into user2's account. The
    // retry worker uploads to "INBOX." + path when the destination has exactly one folder named with
    // INBOX (ind 1, a server with its folders under INBOX), so user2 gets a second one, INBOX/FOLDER.
    [Fact]
    public void DestinationBatchCopiesTheFolderIntoTheDestinationAccount()
    {
        Seed(U1, P1, 3);
        using (var c2 = ImapMail.Open(U2, P2)) c2.Inbox.Create(folder, true);
        string dest = Path.Combine(home, "dest.csv");
        File.WriteAllText(dest, $"{U2},{P2}\n");
        Action imapDest = () =>
        {
            var vc = Window();
            foreach (var (f, v) in new (string, object)[] { ("iExportType", 13), ("IMAPHostDest", ConstantsDll.BatchModeHostDest), ("IMAPPortDest", ConstantsDll.BatchModePortDest) })
                typeof(ViewController).GetField(f, Own)!.SetValue(vc, v);
            var w = new BackgroundWorker();
            w.DoWork += (DoWorkEventHandler)Delegate.CreateDelegate(typeof(DoWorkEventHandler), vc, "bkThreadTab4Next_DoWork_BatchModeDest");
            w.RunWorkerAsync();
        };
        runs = 2;
        var (output, log) = Run($"{U1},{P1}\n", "pick Tab2Combo IMAP", "type Tab2Box3HostEdit " + ImapMail.Host, "type Tab2Box3PortEdit " + ImapMail.Port,
            "click Tab2BatchModeCheck", "type AccountsFile " + dest, "click Start", Exported(1), imapDest);

        using var c = ImapMail.Open(U2, P2);
        var copy = c.GetFolders(c.PersonalNamespaces[0]).Single(f => f.FullName.EndsWith($"/{U1}/{folder}"));
        copy.Open(FolderAccess.ReadOnly);
        Assert.Equal(Subjects(0, 1, 2), Enumerable.Range(0, copy.Count).Select(i => copy.GetMessage(i).Subject));
        Assert.Contains($"{U1}/{folder} | 3 | 3 | 0 | Completed", output);
        Assert.Contains($"Destination Path : {U2}/{copy.ParentFolder.ParentFolder.FullName}", log);
        copy.Close();
        void Drop(IMailFolder f) { foreach (var s in f.GetSubfolders()) Drop(s); f.Delete(); }
        Drop(copy.ParentFolder.ParentFolder);
    }
}
