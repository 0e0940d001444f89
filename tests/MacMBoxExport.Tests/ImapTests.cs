using Aspose.Email.Clients.Imap;
using MailBee.ImapMail;
using MailKit;
using MailKit.Security;
using System.Text;
using MimeKit;
using Xunit;
using MK = MailKit.Net.Imap.ImapClient;

namespace MacMBoxExport.Tests;

// The Dovecot that .ci/run starts (stubs/dovecot, 127.0.0.1:1143). Mail stays there between runs, so each
// run puts its mail under a folder of its own: user1 gets ROOT (Hello 1, Hello 2 with note.txt) and ROOT/Sub
// (Hello 3), put there with MailKit.
public class ImapMail
{
    internal const string Host = "127.0.0.1", Port = "1143", U1 = "user1@localhost", P1 = "pass1", U2 = "user2@localhost", P2 = "pass2";
    internal readonly string Root = "Run" + Guid.NewGuid().ToString("N")[..8];

    public ImapMail()
    {
        using var c = Open(U1, P1);
        var top = c.GetFolder(c.PersonalNamespaces[0]).Create(Root, true);
        top.Append(Msg("Hello 1"));
        top.Append(Msg("Hello 2", true));
        top.Create("Sub", true).Append(Msg("Hello 3"));
    }

    internal static MimeMessage Msg(string subject, bool att = false)
    {
        var b = new BodyBuilder { TextBody = "Body of " + subject };
        if (att) b.Attachments.Add("note.txt", "a note"u8.ToArray());
        return new MimeMessage(new[] { new MailboxAddress("Carol", "carol@example.test") }, new[] { MailboxAddress.Parse(U1) }, subject, b.ToMessageBody());
    }

    // Short, but above the 15 s Dovecot may wait after wrong passwords from 127.0.0.1.
    internal static MK Open(string user, string pass)
    {
        var c = new MK { Timeout = 20000 };
        try { c.Connect(Host, int.Parse(Port), SecureSocketOptions.None); }
        catch (Exception e) { throw new InvalidOperationException($"No Dovecot on {Host}:{Port}: start it with `sh stubs/dovecot/start.sh`", e); }
        c.Authenticate(user, pass);
        return c;
    }
}

// The IMAP sources and destinations through MailboxExporter, called as the window calls them, with the source
// "IMAP Server" and the host and port the user types.
public class ImapTests : IClassFixture<ImapMail>
{
    const string Host = ImapMail.Host, Port = ImapMail.Port, U1 = ImapMail.U1, P1 = ImapMail.P1, U2 = ImapMail.U2, P2 = ImapMail.P2;
    readonly string root;
    readonly MailboxExporter x = new MailboxExporter();
    public ImapTests(ImapMail mail) => root = mail.Root;

    Imap MailBeeSource() { Imap imap = null; Assert.Equal(0, x.Tab1NextThread_LoginForLib1(ref imap, U1, P1, Host, Port, ConstantsDll.SMI)); return imap; }

    [Fact]
    public void MailBeeSourceLoginTakesTheRightPasswordAndRefusesAWrongOne()
    {
        Imap imap = null;
        Assert.Equal(1, x.Tab1NextThread_LoginForLib1(ref imap, U1, "wrong", Host, Port, ConstantsDll.SMI));
        Assert.Contains(MailBeeSource().DownloadFolders(), f => f.Name == root);
    }

    // A refused login shows in the connection test: 5, "connection problem".
    [Fact]
    public void AsposeSourceLoginTakesTheRightPasswordAndRefusesAWrongOne()
    {
        ImapClient c = null;
        Assert.Equal(5, x.Tab1NextThread_LoginDll(ref c, U1, "wrong", Host, Port, ConstantsDll.SMI));
        Assert.Equal(0, x.Tab1NextThread_LoginDll(ref c, U1, P1, Host, Port, ConstantsDll.SMI));
        Assert.Equal(2, c.GetFolderInfo(root).TotalMessageCount);
    }

    // The tree filling of both libraries: a folder's full name split on the delimiter into the tree's levels.
    [Fact]
    public void SourceFoldersSplitIntoTheTreeLevels()
    {
        var f = MailBeeSource().DownloadFolders().Single(f => f.Name.StartsWith(root + "/"));
        Assert.Equal(new[] { root, "Sub" }, x.getSubDirInfoTree("", f.Name, f.Delimiter));
        ImapClient c = null;
        x.Tab1NextThread_LoginDll(ref c, U1, P1, Host, Port, ConstantsDll.SMI);
        Assert.Equal(new[] { root, "Sub" }, x.getSubDirInfoTree("", c.ListFolders(root, true).Single().Name, c.Delimiter));
    }

    [Fact]
    public void FolderCountThenMailBeeMessageToAsposeMessage()
    {
        var imap = MailBeeSource();
        int n = 0;
        x.SelectMailBeeFolderAndCount(ref imap, ref n, root);
        Assert.Equal(2, n);
        var mb = imap.DownloadEntireMessage(2, false);
        Aspose.Email.MailMessage m = null;
        var ms = new MemoryStream();
        x.ConvertMailBeeToAsposeMessage(ref mb, ref m, ref ms);
        Assert.Equal(("Hello 2", "note.txt"), (m.Subject, m.Attachments.Single().Name));
    }

    // Tab2MailBeeLoginReDLL answers hidden numbers on success and failure alike; the delimiter it records tells
    // them apart. ind 1 is "other destinations", as the window's own re-login sets it on a server with an INBOX.
    [Fact]
    public void MailBeeDestinationLoginThenFolderMadeAndMessageUploaded()
    {
        Imap dest = null;
        int ind = 0;
        x.Tab2MailBeeLoginReDLL(ref dest, U2, "wrong", Host, Port, ref ind);
        Assert.Null(x.MailBeeDelimeterDest);
        x.Tab2MailBeeLoginReDLL(ref dest, U2, P2, Host, Port, ref ind);
        Assert.Equal("/", x.MailBeeDelimeterDest);
        Assert.Equal(new[] { "Sent", "Drafts", "Trash", "Junk", "Inbox" }, Enumerable.Range(0, 5).Select(i => x.GetFolder(dest, i)));

        string dir = root + "/Backup/Inbox";
        Assert.Equal(1, x.CreateIMAPFolderMailBee(ref dir, dest, 1));
        var m = new MailBee.Mime.MailMessage();
        m.LoadMessage(Encoding.UTF8.GetBytes(ImapMail.Msg("Copied").ToString()));
        Assert.True(dest.UploadMessage(m, dir, MessageFlagSet.SystemFlagsToString(SystemMessageFlags.Seen), m.Date));

        using var c = ImapMail.Open(U2, P2);
        var f = c.GetFolder(dir);
        f.Open(FolderAccess.ReadOnly);
        Assert.Equal("Copied", f.GetMessage(0).Subject);
        Assert.True(f.Fetch(0, 0, MessageSummaryItems.Flags)[0].Flags.Value.HasFlag(MessageFlags.Seen));
    }

    [Fact]
    public void AsposeDestinationFolderMadeAndMessageAppended()
    {
        ImapClient dest = null;
        x.Tab1NextThread_LoginDll(ref dest, U2, P2, Host, Port, ConstantsDll.SMI);
        string dir = root + "/Aspose/Inbox";
        Assert.Equal(1, x.CreateIMAPFolder(ref dir, dest));
        dest.AppendMessages(dir, Aspose.Email.MailMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(ImapMail.Msg("Appended").ToString()))));

        using var c = ImapMail.Open(U2, P2);
        var f = c.GetFolder(dir);
        f.Open(FolderAccess.ReadOnly);
        Assert.Equal("Appended", f.GetMessage(0).Subject);
    }
}
