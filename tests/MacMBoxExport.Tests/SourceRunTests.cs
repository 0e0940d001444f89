using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Aspose.Email.Storage.Pst;
using Xunit;

namespace MacMBoxExport.Tests;

// The Office 365 (own mailbox and administrator) and Exchange Server sources, and the cloud sign-ins, from the
// start (MainClass.Main with lines on standard input): the Graph replacement (started here) over mailboxes made
// here, whose first user the MSAL stand-in signs in; the internet check reads a listener started here.
[Collection("HOME")]
public class SourceRunTests : IDisposable
{
    const string U = "user1@example.test", U2 = "user2@example.test";
    readonly string tmp = Directory.CreateTempSubdirectory("mbx-src-").FullName;
    readonly string[] names = { "HOME", "XDG_DATA_HOME", "PATH", "MACMBOX_GRAPH_URL", "MACMBOX_MSAL_ACCOUNT", "MACMBOX_INTERNET_CHECK_URL", "MACMBOX_DROPBOX_DIR", "MACMBOX_DRIVE_URL" };
    readonly string[] old;
    readonly string eml = ConstantsDll.EML; // the sign-in keeps the address there; it is also the .eml extension
    readonly string efl = ConstantsDll.efl;
    Stubs.GraphServer graph;

    public SourceRunTests() => old = names.Select(Environment.GetEnvironmentVariable).ToArray();

    public void Dispose()
    {
        graph?.Stop();
        ConstantsDll.EML = eml;
        ConstantsDll.efl = efl;
        for (int i = 0; i < names.Length; i++) Environment.SetEnvironmentVariable(names[i], old[i]);
    }

    static string FreeUrl() { var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); var u = $"http://127.0.0.1:{((IPEndPoint)t.LocalEndpoint).Port}/"; t.Stop(); return u; }

    void Put(string user, string coll, string id, string json) =>
        File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(tmp, "store", user, coll)).FullName, id + ".json"), "{\"id\":\"" + id + "\"," + json.Substring(1));

    // USER's mailbox: Inbox with two messages (subjects "USER 1", "USER 2"), two contacts; the worker reads a kind from
    // the first three characters of a folder id.
    void Mailbox(string user)
    {
        Put(user, "contacts", "c1", """{"parentFolderId":"contacts","displayName":"Ann Lee","givenName":"Ann","surname":"Lee"}""");
        Put(user, "contacts", "c2", """{"parentFolderId":"contacts","displayName":"Bo Chan","givenName":"Bo","surname":"Chan"}""");
        Put(user, "mailFolders", "inbox", """{"displayName":"Inbox","parentFolderId":"msgfolderroot"}""");
        for (int i = 1; i <= 2; i++)
            Put(user, "messages", "m" + i, $$$"""{"parentFolderId":"inbox","subject":"{{{user}}} {{{i}}}","sentDateTime":"2024-05-0{{{i}}}T10:00:00Z","from":{"emailAddress":{"address":"bob@example.test"}},"body":{"contentType":"text","content":"Body {{{i}}}"}}""");
    }

    // Stdin for the start (read on the host's input thread while the main thread prints): "until TEXT" gives a
    // `show` every 200 ms until TEXT is printed; an Action runs in place of a line.
    sealed class Lines(StringWriter o, object[] items) : TextReader
    {
        int i, from; readonly DateTime end = DateTime.UtcNow.AddSeconds(25);
        public override string ReadLine()
        {
            if (i == items.Length || DateTime.UtcNow > end) return null;
            if (items[i] is Action a) { i++; a(); return ""; }
            lock (Console.Out)
            {
                string item = (string)items[i];
                if (!item.StartsWith("until ")) { from = o.GetStringBuilder().Length; i++; return item; }
                if (o.ToString()[from..].Contains(item[6..])) { i++; return ""; }
            }
            Thread.Sleep(200);
            return "show";
        }
    }

    // Runs the start over the lines; gives what it printed.
    string Run(params object[] lines)
    {
        foreach (var d in new[] { "Desktop", "Documents", ".config", ".local/share", "out" }) Directory.CreateDirectory(Path.Combine(tmp, d));
        Environment.SetEnvironmentVariable("HOME", tmp);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
        var main = typeof(AppDelegate).Assembly.GetType("MacMBoxExport.MainClass")!.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!;
        var oldIn = Console.In; var oldOut = Console.Out; var output = new StringWriter();
        try
        {
            Console.SetIn(new Lines(output, lines));
            Console.SetOut(output);
            main.Invoke(null, new object[] { new string[0] });
        }
        finally { Console.SetIn(oldIn); Console.SetOut(oldOut); }
        return output.ToString();
    }

    // The replacements (Graph, the internet check; for an administrator, stubs/macos on PATH and the tenant helper
    // that ConstantsDll.efl names), then the start over LINES.
    string Start(params string[] lines)
    {
        graph = new Stubs.GraphServer(Path.Combine(tmp, "store"));
        Environment.SetEnvironmentVariable("MACMBOX_GRAPH_URL", graph.Start());
        Environment.SetEnvironmentVariable("MACMBOX_MSAL_ACCOUNT", U);
        Environment.SetEnvironmentVariable("PATH", Path.Combine(Repo, "stubs", "macos") + ":" + Environment.GetEnvironmentVariable("PATH"));
        ConstantsDll.efl = Path.Combine(Repo, "stubs", "TenantLookup", "efl");
        string check = FreeUrl();
        var l = new HttpListener(); l.Prefixes.Add(check); l.Start();
        new Thread(() => { try { while (true) l.GetContext().Response.Close(); } catch { } }) { IsBackground = true }.Start();
        Environment.SetEnvironmentVariable("MACMBOX_INTERNET_CHECK_URL", check);
        try { return Run(lines); }
        finally { l.Close(); }
    }

    static string Repo
    {
        get
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "macos", "open"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    // The subjects in a PST file (the stand-in's, stubs/Aspose.Email/PersonalStorage.cs), all folders, and the names
    // of its contacts (its vCards).
    static (string[] subjects, string[] contacts) Read(string file)
    {
        IEnumerable<string> All(FolderInfo f) => f.EnumerateMapiMessages().Select(m => m.Subject).Concat(f.GetSubFolders().SelectMany(All));
        var vcards = File.ReadLines(file).Select(l => l.Split('\t')).Where(f => f[0] == "M" && f[2] == "vcf").Select(f => System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(f[4])));
        return (All(PersonalStorage.FromFile(file).RootFolder).ToArray(), vcards.Select(v => v.Split("\r\n").First(l => l.StartsWith("FN:"))[3..]).ToArray());
    }

    // U's mailbox, then login, tree, "My Calendars" unticked, Browse, Start: the output and the PST. "My Calendars"
    // holds no items and comes after the first folder: InsertFolderSlots (MailboxExporter.DestinationImapLoginFolderSetup.cs) stops the run at such a folder, as
    // the export types it compares with are hidden numbers.
    (string output, string[] subjects, string[] contacts) Export(params string[] login)
    {
        Mailbox(U);
        string output = Start(login.Concat(new[] { "type Tab1Email " + U, "click Tab1LoginButton", "until Folder analysis is complete.", "cell Tab2OutlineView 3", "answer " + Path.Combine(tmp, "out"),
            "click Tab2Box1DestPathBrowseBT", "click Tab2StartBackup", "until alert: Trial version", "show" }).ToArray());
        var (subjects, contacts) = Read(Directory.GetFiles(Directory.GetDirectories(Path.Combine(tmp, "out")).Single()).Single());
        return (output, subjects, contacts);
    }

    // An administrator's sign-in (Office 365, SourceAdminFlag ticked), as ADMIN: the consent through the `open` and
    // `osascript` stand-ins, the tenant ID through the helper, the users' tree.
    static readonly string[] AdminLogin = { "pick SourceList Office 365", "type Tab1Host outlook.office365.com", "type Tab1Port 993", "click SourceAdminFlag" };

    // The host and port boxes stay shown (what the source does to them is hidden), so they are filled.
    [Fact]
    public void Office365OwnMailboxSignsInFillsTheTreeAndExportsToPst()
    {
        var (output, subjects, contacts) = Export("pick SourceList Office 365", "type Tab1Host outlook.office365.com", "type Tab1Port 993");

        Assert.Contains("[x] Inbox(2)", output);
        Assert.Contains("[x] Contacts(2)", output);
        Assert.Equal(new[] { "Ann Lee", "Bo Chan" }, contacts.Order());
        Assert.Contains("Tab4Table: Folders | Total Counts | Converted Counts | Failed Counts | Status", output);
        Assert.Contains($"{U}/Inbox | 2 | 2 | 0 | Completed", output);
        Assert.Equal(new[] { U + " 1", U + " 2" }, subjects.Order());
    }

    // The code signs the Exchange Server source in through Microsoft's sign-in and reads it through Graph,
    // as Office 365 (IMAPLogin, Tab1NextThread_FillTreeData, Tab2StartBackupClick).
    [Fact]
    public void ExchangeServerSignsInFillsTheTreeAndExportsToPst()
    {
        var (output, subjects, _) = Export("pick SourceList Exchange Server", "type Tab1Pass pass1", "type HostExServer mail.example.test");

        Assert.Contains($"{U}/Inbox | 2 | 2 | 0 | Completed", output);
        Assert.Equal(new[] { U + " 1", U + " 2" }, subjects.Order());
    }

    // The administrator's tree holds every user of the tenant; the export writes a PST for each user, named after them.
    [Fact]
    public void Office365AdministratorSignsInAndExportsEveryUser()
    {
        Mailbox(U);
        Mailbox(U2);
        string output = Start(AdminLogin.Concat(new[] { "type Tab1Email " + U, "click Tab1LoginButton", "until User analysis is complete.", "click Tab2StartBackup",
            "until Folder analysis is complete.", "cell Tab2OutlineView 4", "cell Tab2OutlineView 8", "answer " + Path.Combine(tmp, "out"), "click Tab2Box1DestPathBrowseBT",
            "click Tab2StartBackup", "until alert: Trial version", "show" }).ToArray());

        Assert.Contains("Tab1ConnectionStatusText: \"Connected\"", output);
        Assert.Contains($"  0: [x] Admin ({U})\n  1:   [x] {U}\n", output);
        Assert.Contains($"  5:   [x] {U2}\n", output);
        foreach (var user in new[] { U, U2 })
        {
            var (subjects, contacts) = Read(Directory.GetFiles(Directory.GetDirectories(Path.Combine(tmp, "out")).Single(), user + "*").Single());
            Assert.Equal(new[] { user + " 1", user + " 2" }, subjects.Order());
            Assert.Equal(new[] { "Ann Lee", "Bo Chan" }, contacts.Order());
        }
    }

    // The tenant helper answers "Error" for a domain that the sign-in service does not serve.
    [Fact]
    public void AnAdministratorOfAnUnknownDomainCannotConnect()
    {
        Mailbox(U);
        string output = Start(AdminLogin.Concat(new[] { "type Tab1Email admin@unknown.test", "click Tab1LoginButton", "until Unable to connect." }).ToArray());

        Assert.Contains("Tab1ConnectionStatusText: \"Unable to connect.\"", output);
        Assert.DoesNotContain("Admin (", output);
    }

    // After the administrator's sign-in AdminCsv shows; a CSV of users (Email, First Name, Last Name) fills the user list.
    [Fact]
    public void AdminCsvLoadsTheUsersOfTheFile()
    {
        Mailbox(U);
        string csv = Path.Combine(tmp, "users.csv");
        File.WriteAllText(csv, $"Email,First Name,Last Name\n{U},User,One\n{U2},User,Two\n");
        string output = Start(AdminLogin.Concat(new[] { "type Tab1Email " + U, "click Tab1LoginButton", "until User analysis is complete.", "answer " + csv, "click AdminCsv", "show" }).ToArray());

        Assert.Contains($"open panel (csv) -> {csv}", output);
        Assert.Equal(new[] { U, U2 }, Constants.exporter.OfficeAdminUserList);
    }

    // The `open` stand-in (stubs/macos) plays the browser; the token becomes DAccessCode and the button locks.
    [Fact]
    public void DropboxSignsInThroughDestPopupAuth()
    {
        Environment.SetEnvironmentVariable("PATH", Path.Combine(Repo, "stubs", "macos") + ":" + Environment.GetEnvironmentVariable("PATH"));
        Environment.SetEnvironmentVariable("MACMBOX_DROPBOX_DIR", Path.Combine(tmp, "dropbox"));
        ConstantsDll.LoopbackHost = FreeUrl();
        ConstantsDll.DAccessCode = "none";

        string output = Run("pick Tab2Combo Dropbox", "click DestPopupAuth", "show");

        Assert.Contains("DestPopupAuth: [Authenticate Dropbox] (disabled)", output);
        Assert.NotEqual("none", ConstantsDll.DAccessCode);
    }

    // Google Drive profiles: the sign-in stand-in writes an account's token where the sign-in keeps it; after a
    // sign-in the window tags it with the profile and gives it back when that profile is chosen again. `see` lists
    // the drive root as the signed-in account (each drive holds one file named after its account).
    [Fact]
    public void GoogleDriveProfilesSignInWithTheirOwnTokens()
    {
        var drive = new Stubs.GoogleDriveServer(Path.Combine(tmp, "drive"));
        Environment.SetEnvironmentVariable("MACMBOX_DRIVE_URL", drive.Start());
        foreach (var a in new[] { "a", "b" }) File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(tmp, "drive", a + "@example.test")).FullName, a), "");
        string store = Path.Combine(tmp, ConstantsDll.PRODUCTROOTDIR, ConstantsDll.PRODUCTNAMEDIR, ConstantsDll.TokFile);
        Action SignIn(string account) => () => Stubs.GoogleDriveServer.SignIn(Path.Combine(tmp, "Desktop", ConstantsDll.PRODUCTNAMEDIR, ConstantsDll.CredFile), store, account);
        var seen = new List<string>();
        Action see = () => { var l = ConstantsDll.driveServiceG.Files.List(); l.Q = "'root' in parents"; seen.Add(l.Execute().Files.Single().Name); };
        const string locked = "until DestPopupAuth: [Authenticate Google Drive] (disabled)";
        try
        {
            Run(SignIn("a@example.test"), "pick Tab2Combo Google Drive", "type AuthCombo p1", "click DestPopupAuth", locked, see,
                "click AuthReset", SignIn("b@example.test"), "type AuthCombo p2", "click DestPopupAuth", locked, see,
                "click AuthReset", "pick AuthCombo p1", "click DestPopupAuth", locked, see);
        }
        finally { drive.Stop(); }

        Assert.Equal(new[] { "a", "b", "a" }, seen);
        string token = "Google.Apis.Auth.OAuth2.Responses.TokenResponse-user";
        Assert.Equal(new[] { "p1___" + token, "p2___" + token }, Directory.GetFiles(store).Select(Path.GetFileName).Order());
        Assert.DoesNotContain("DPAC", string.Concat(Directory.GetFiles(tmp, "*ERROR_Log.txt", SearchOption.AllDirectories).Select(File.ReadAllText)));
    }
}
