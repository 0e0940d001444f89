using System.Net;
using Aspose.Email;
using Aspose.Email.Calendar;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Xunit;

namespace MacMBoxExport.Tests;

// The Exchange (EWS) sources and targets: the calls the window's Exchange workers make, through the
// EWSClient stand-in (stubs/Aspose.Email.Exchange) over a mailbox store of two users made here in a temp
// folder (MACMBOX_MAILSTORE_DIR, laid out as the Graph replacement keeps it), read back from the store.
[Collection("HOME")]
public class EwsTests : IDisposable
{
    const string Ann = "ann@example.test", Bob = "bob@example.test";
    readonly string dir = Directory.CreateTempSubdirectory("mbx-ews-").FullName;
    readonly string old = Environment.GetEnvironmentVariable("MACMBOX_MAILSTORE_DIR");
    // The address the window makes of the server name the user types.
    readonly string url = "https://mail.example.test" + ConstantsDll.TWOONE;

    void Put(string user, string coll, string id, string json) =>
        File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(dir, user, coll)).FullName, id + ".json"), "{\"id\":\"" + id + "\"," + json.Substring(1));

    public EwsTests()
    {
        Environment.SetEnvironmentVariable("MACMBOX_MAILSTORE_DIR", dir);
        File.WriteAllText(Path.Combine(dir, "hosts"), "mail.example.test\n");
        foreach (var u in new[] { Ann, Bob })
        {
            Put(u, "mailFolders", "in-" + u[0], """{"displayName":"Inbox","parentFolderId":"msgfolderroot"}""");
            File.WriteAllText(Path.Combine(dir, u, "password"), u[0] + "-pw");
        }
        for (int i = 1; i <= 3; i++)
            Put(Ann, "messages", "m" + i, $$$"""{"parentFolderId":"in-a","subject":"Hello {{{i}}}","from":{"emailAddress":{"name":"Bob","address":"{{{Bob}}}"}},"sentDateTime":"2024-05-0{{{i}}}T10:00:00Z","body":{"contentType":"text","content":"Body {{{i}}}"}}""");
        Put(Bob, "messages", "b1", """{"parentFolderId":"in-b","subject":"For Bob","sentDateTime":"2024-05-04T10:00:00Z"}""");
        Put(Ann, "contacts", "c1", """{"parentFolderId":"contacts","displayName":"Cid Poe","emailAddresses":[{"name":"Cid","address":"cid@example.test"}],"mobilePhone":"555"}""");
        Put(Ann, "events", "e1", """{"subject":"Standup","start":{"dateTime":"2024-05-06T09:00:00","timeZone":"UTC"},"end":{"dateTime":"2024-05-06T09:15:00","timeZone":"UTC"},"location":{"displayName":"Room 1"}}""");
        Put(Ann, "tasks", "t1", """{"title":"File report","dueDateTime":{"dateTime":"2024-05-10T00:00:00","timeZone":"UTC"}}""");
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("MACMBOX_MAILSTORE_DIR", old);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void ExchangeSourceListsFoldersPageByPageAndFetchesMessagesContactsAppointmentsAndTasks()
    {
        // DOMAIN\ann as the window splits it: user name, password, domain.
        var c = EWSClient.GetEWSClient(url, "ann", "a-pw", "EXAMPLE");
        var mi = c.GetMailboxInfo();
        var folders = c.ListSubFolders(c.GetFolderInfo(mi.RootUri));
        Assert.Equal(new[] { "Inbox", "Contacts", "Calendar", "Tasks" }, folders.Select(f => f.DisplayName));
        Assert.True(c.FolderExists(mi.RootUri, "Inbox", out var inbox));

        var subjects = new List<string>();
        for (var page = c.ListMessagesByPage(inbox.Uri, 2); page != null; page = page.NextPage == null ? null : c.ListMessagesByPage(inbox.Uri, page.NextPage))
            subjects.AddRange(page.Items.Select(i => c.FetchMessage(i.UniqueUri).Subject));
        Assert.Equal(new[] { "Hello 1", "Hello 2", "Hello 3" }, subjects);
        Assert.Equal("Body 2", c.FetchMessage("m2").Body.Trim());

        Assert.Equal(MessageInfoType.Contact, c.ListMessagesByPage(mi.ContactsUri, 30).Items[0].MessageInfoType);
        var contact = c.GetContact(c.ListItems(mi.ContactsUri)[0]);
        Assert.Equal(("Cid Poe", "cid@example.test", "555"), (contact.NameInfo.DisplayName, contact.ElectronicAddresses.Email1.EmailAddress, contact.Telephones.MobileTelephoneNumber));
        var app = c.FetchAppointment(c.ListItems(mi.CalendarUri)[0]);
        Assert.Equal(("Standup", "Room 1", new DateTime(2024, 5, 6, 9, 0, 0)), (app.Summary, app.Location, app.StartDate));
        Assert.Equal("File report", c.FetchMapiTasks(c.ListItems(mi.TasksUri))[0].Subject);
    }

    [Fact]
    public void ExchangeTargetCreatesFoldersAppendsMessagesAndAppointments()
    {
        IEWSClient c = EWSClient.GetEWSClient(url, new NetworkCredential(Ann, "a-pw"));
        c.UseSlashAsFolderSeparator = true;
        var mi = c.GetMailboxInfo(Ann);
        ExchangeFolderInfo f = null, again = null;
        Assert.Equal(RetValue.ADD_NEW_FOLDER_SUCCESS, new MailboxExporter().CreateEWSFolder(ref c, "Backup/2024", mi.RootUri, ref f));
        Assert.Equal(RetValue.ADD_NEW_FOLDER_SUCCESS, new MailboxExporter().CreateEWSFolder(ref c, "Backup/2024", mi.RootUri, ref again));
        Assert.Equal(f.Uri, again.Uri);
        Assert.Equal("2024", c.GetFolderInfo("Backup/2024").DisplayName);

        var m = new MailMessage { Subject = "Copied", From = new MailAddress(Bob), Body = "Hi" };
        m.To.Add(Ann);
        var id = c.AppendMessage(f.Uri, m);
        c.SetReadFlag(id, true);
        var item = Assert.Single(c.ListMessagesByPage(f.Uri, 30).Items);
        Assert.True(item.IsRead);
        Assert.Equal(("Copied", Bob), (c.FetchMessage(id).Subject, c.FetchMessage(id).From.Address));
        Assert.True(File.Exists(Path.Combine(dir, Ann, "messages", id + ".eml")));

        c.CreateAppointment(new Appointment("Room 2", new DateTime(2024, 6, 1, 8, 0, 0, DateTimeKind.Utc), new DateTime(2024, 6, 1, 9, 0, 0, DateTimeKind.Utc), new MailAddress(Ann), new MailAddressCollection()) { Summary = "Review" });
        Assert.Contains("Review", c.ListItems(mi.CalendarUri).Select(u => c.FetchAppointment(u).Summary));
    }

    [Fact]
    public void AdminImpersonatesTheSecondUser()
    {
        var c = EWSClient.GetEWSClient(url, Ann, "a-pw");
        Assert.Equal(new[] { Ann, Bob }, c.GetMailboxes().Order());
        c.ImpersonateUser(ItemChoice.PrimarySmtpAddress, Bob);
        var inbox = c.GetFolderInfo(c.GetMailboxInfo(Bob).InboxUri);
        Assert.Equal(1, inbox.TotalCount);
        Assert.Equal("For Bob", c.FetchMessage(c.ListMessagesByPage(inbox.Uri, 30).Items[0].UniqueUri).Subject);
        Assert.ThrowsAny<Exception>(() => c.GetMailboxInfo("nobody@example.test"));
    }

    [Fact]
    public void WrongAddressPasswordOrTokenFailAsTheCallersExpect()
    {
        Assert.Contains("could not be resolved", Assert.Throws<WebException>(() => EWSClient.GetEWSClient("https://other.example.test" + ConstantsDll.TWOONE, Ann, "a-pw")).Message);
        // A 401 is what the Office 365 source takes for an expired token, and renews it.
        Assert.Contains("401", Assert.Throws<WebException>(() => EWSClient.GetEWSClient(url, Ann, "wrong")).Message);
        string Token(long exp) => "msal-standin|" + Ann + "|" + exp + "|n";
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Assert.NotNull(EWSClient.GetEWSClient(url, new OAuthNetworkCredential(Token(now + 600))).GetMailboxInfo(Ann).InboxUri);
        Assert.Contains("401", Assert.Throws<WebException>(() => EWSClient.GetEWSClient(url, new OAuthNetworkCredential(Token(now - 1)))).Message);
        Environment.SetEnvironmentVariable("MACMBOX_MAILSTORE_DIR", null);
        Assert.Throws<WebException>(() => EWSClient.GetEWSClient(url, Ann, "a-pw"));
    }
}
