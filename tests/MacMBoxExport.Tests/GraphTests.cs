using Aspose.Email.Mapi;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Xunit;

namespace MacMBoxExport.Tests;

// The Graph replacement (stubs/GraphServer) started here over two mailboxes made here: alice (12 folders,
// 12 messages, contacts, a calendar) and bob (Inbox, Archive, a calendar).
public class GraphMailboxes : IDisposable
{
    readonly Stubs.GraphServer server;
    public GraphMailboxes()
    {
        var dir = Path.Combine(Path.GetTempPath(), "graph-" + Guid.NewGuid().ToString("N"));
        foreach (var u in new[] { GraphTests.A, GraphTests.B }) Directory.CreateDirectory(Path.Combine(dir, u));
        server = new Stubs.GraphServer(dir);
        Environment.SetEnvironmentVariable("MACMBOX_GRAPH_URL", server.Start());
        GraphTests.Seed().Wait();
    }
    public void Dispose() => server.Stop();
}

// In the HOME collection: the sources run from the start (SourceRunTests) point the same settings elsewhere.
[Collection("HOME")]
public class GraphTests : IClassFixture<GraphMailboxes>
{
    internal const string A = "alice@contoso.test", B = "bob@contoso.test";
    static readonly MailboxExporter c = new MailboxExporter();
    public GraphTests(GraphMailboxes mailboxes) { }

    static Recipient R(string a) => new Recipient { EmailAddress = new EmailAddress { Address = a, Name = a } };
    static DateTimeTimeZone T(string t) => new DateTimeTimeZone { DateTime = t, TimeZone = "UTC" };

    static GraphServiceClient SignIn(string user)
    {
        Environment.SetEnvironmentVariable("MACMBOX_MSAL_ACCOUNT", user);
        ConstantsDll.tokenProvider = new GraphTokenProvider(new AccessParameters());
        ConstantsDll.tokenProvider.GetRefreshAccessTokenAsync();
        c.CreateMSGraphObj();
        return ConstantsDll.graphClient;
    }
    static GraphServiceClient SignInTar(string user)
    {
        Environment.SetEnvironmentVariable("MACMBOX_MSAL_ACCOUNT", user);
        ConstantsDll.tokenProviderTar = new GraphTokenProviderTar(new AccessParameters());
        ConstantsDll.tokenProviderTar.GetRefreshAccessTokenAsync();
        c.CreateMSGraphObjTar();
        return ConstantsDll.graphClientTar;
    }

    internal static async Task Seed()
    {
        {
            var g = SignIn(A);
            for (int i = 0; i < 12; i++) await g.Me.MailFolders.PostAsync(new MailFolder { DisplayName = "F" + i.ToString("00") });
            var f0 = (await g.Me.MailFolders.GetAsync()).Value.First(f => f.DisplayName == "F00");
            for (int i = 0; i < 12; i++)
            {
                var m = await g.Me.MailFolders[f0.Id].Messages.PostAsync(new Message { Subject = "M" + i, From = R("carol@fabrikam.test"), ToRecipients = new List<Recipient> { R(A) }, Body = new ItemBody { ContentType = BodyType.Html, Content = "<p>Body " + i + "</p>" } });
                if (i == 0) await g.Me.MailFolders[f0.Id].Messages[m.Id].Attachments.PostAsync(new FileAttachment { Name = "note.txt", ContentType = "text/plain", ContentBytes = "a note"u8.ToArray() });
            }
            await g.Me.Contacts.PostAsync(new Contact { GivenName = "Ann", Surname = "Lee", EmailAddresses = new List<EmailAddress> { new EmailAddress { Address = "ann@fabrikam.test", Name = "Ann Lee" } }, CompanyName = "Fabrikam" });
            await g.Me.Contacts.PostAsync(new Contact { GivenName = "Ben", Surname = "Ray" });
            var friends = await g.Me.ContactFolders.PostAsync(new ContactFolder { DisplayName = "Friends" });
            await g.Me.ContactFolders[friends.Id].Contacts.PostAsync(new Contact { GivenName = "Cy" });
            var cal = await g.Me.Calendars.PostAsync(new Calendar { Name = "Calendar" });
            await g.Me.Calendars[cal.Id].Events.PostAsync(new Event { Subject = "Review", Start = T("2024-03-01T10:00:00"), End = T("2024-03-01T11:00:00"), Location = new Location { DisplayName = "Room 1" } });
            g = SignIn(B);
            var inbox = await g.Me.MailFolders.PostAsync(new MailFolder { DisplayName = "Inbox" });
            await g.Me.MailFolders[inbox.Id].Messages.PostAsync(new Message { Subject = "Hello Bob", From = R(A), ToRecipients = new List<Recipient> { R(B) }, Body = new ItemBody { ContentType = BodyType.Text, Content = "Hello Bob" } });
            var archive = await g.Me.MailFolders.PostAsync(new MailFolder { DisplayName = "Archive" });
            await g.Me.MailFolders[archive.Id].ChildFolders.PostAsync(new MailFolder { DisplayName = "2023" });
            await g.Me.Calendars.PostAsync(new Calendar { Name = "Calendar" });
        }
    }

    [Fact]
    public void OwnMailboxFoldersAndMessagesPageAndConvert()
    {
        SignIn(A); ConstantsDll.folderEmailId = A;
        var page = c.GetMailFoldersRoot().Result;
        var next = c.GetMailFolsersRootNextPage(page).Result;
        Assert.Equal(new[] { 10, 2 }, new[] { page.Value.Count, next.Value.Count });
        Assert.Null(c.GetMailFolsersRootNextPage(next).Result);
        var f0 = page.Value.Single(f => f.DisplayName == "F00");
        var msgs = c.GetMailFromFolders(f0.Id).Result;
        var all = msgs.Value.Concat(c.GetMailFromFoldersNextPage(msgs, f0.Id).Result.Value).ToList();
        Assert.Equal(12, all.Count);
        var m = all.Single(x => x.HasAttachments == true);
        var mime = MimeKit.MimeMessage.Load(c.GetMessageContent(m.Id).Result);
        Assert.Equal("M0", mime.Subject);
        Assert.Equal("note.txt", mime.Attachments.Single().ContentDisposition.FileName);
        Assert.Equal("note.txt", c.GetAtt(m.Id).Result.Value.Single().Name);
        var converted = c.MessageToMapiMessage(m);
        Assert.Equal(("M0", "carol@fabrikam.test"), (converted.Subject, converted.SenderEmailAddress));
    }

    [Fact]
    public void OwnContactsAndEventsConvert()
    {
        SignIn(A); ConstantsDll.folderEmailId = A;
        var ann = c.GetContactsFromRoot().Result.Value.Single(x => x.GivenName == "Ann");
        var mc = new MapiContact();
        c.CreateMapiContactFromGraph(ref mc, ann);
        Assert.Equal(("Ann", "Lee", "ann@fabrikam.test", "Fabrikam"), (mc.NameInfo.GivenName, mc.NameInfo.Surname, mc.ElectronicAddresses.Email1.EmailAddress, mc.ProfessionalInfo.CompanyName));
        var friends = c.GetContactsFoldersRoot().Result.Value.Single();
        Assert.Equal("Cy", c.GetContactsFromFolders(friends.Id).Result.Value.Single().GivenName);
        var cal = c.GetCalendarFoldersRoot().Result.Value.Single();
        var mcal = new MapiCalendar();
        Assert.True(c.CreateMapiCalendarFromGraph(ref mcal, c.GetCalendarsFromFolders(cal.Id).Result.Value.Single()));
        Assert.Equal(("Review", "Room 1", new DateTime(2024, 3, 1, 10, 0, 0)), (mcal.Subject, mcal.Location, mcal.StartDate));
        Assert.Equal("No zone", c.CreateSingleCalendar(new MapiCalendar { Subject = "No zone", StartDateTimeZone = null, EndDateTimeZone = null }).Subject);

        // A contact folder of more than one page: the next page holds the rest, as the signed-in user and as admin.
        var g = SignIn(B); ConstantsDll.folderEmailId = B;
        var many = g.Me.ContactFolders.PostAsync(new ContactFolder { DisplayName = "Many" }).Result;
        for (int i = 0; i < 11; i++) g.Me.ContactFolders[many.Id].Contacts.PostAsync(new Contact { GivenName = "P" + i }).Wait();
        var first = c.GetContactsFromFolders(many.Id).Result;
        Assert.Equal("P10", c.GetContactsFromFoldersNextPage(first, many.Id).Result.Value.Single().GivenName);
        Assert.Equal("P10", c.GetContactsFromFoldersNextPageAdmin(first, many.Id, B).Result.Value.Single().GivenName);
        Assert.Equal("P10", c.MyGetContactsNext(B, many.Id, first).Result.Value.Single().GivenName);
    }

    [Fact]
    public void AdminReadsUsersFoldersAndItems()
    {
        Environment.SetEnvironmentVariable("MACMBOX_MSAL_ACCOUNT", A); ConstantsDll.AdminTenantID = "contoso.test";
        Assert.Equal(0, c.Tab1ELogin1Admin().Result);
        var users = c.GetUsersAdmin().Result;
        Assert.Equal(new[] { A, B }, users.Value.Select(u => u.Mail));
        Assert.Null(c.GetUsersNextAdmin(users).Result);
        var page = c.GetMailFoldersRootAdmin(A).Result;
        Assert.Equal(new[] { 10, 2 }, new[] { page.Value.Count, c.GetMailFolsersRootNextPageAdmin(page, A).Result.Value.Count });
        var inbox = c.GetMailFoldersRootAdmin(B).Result.Value.Single(f => f.DisplayName == "Inbox");
        var m = c.GetMailFromFoldersAdmin(inbox.Id, B).Result.Value.Single();
        Assert.Contains("Hello Bob", new StreamReader(c.GetMessageContentAdmin(m.Id, B).Result).ReadToEnd());
        Assert.Equal("2023", c.GetMailFoldersInPlaceArchiveAdmin(B).Result.Value.Single().DisplayName);
        Assert.Equal(2, c.GetContactsFromRootAdmin(A).Result.Value.Count);
        Assert.Single(c.GetCalendarFoldersRootAdmin(B).Result.Value);
    }

    [Fact]
    public void TargetSideWritesFoldersMessagesContactsEvents()
    {
        SignIn(A); var tar = SignInTar(B); ConstantsDll.targetName = B;
        var fid = c.CreateFolderOut("Backup/Mail");
        Assert.Equal("Mail", tar.Me.MailFolders[fid].GetAsync().Result.DisplayName);
        var file = Path.Combine(Path.GetTempPath(), "report.txt"); File.WriteAllText(file, "quarterly report");
        var mm = new Aspose.Email.MailMessage { Subject = "Copied", HtmlBody = "<p>copied</p>", From = new Aspose.Email.MailAddress(A, "Alice") };
        mm.To.Add(new Aspose.Email.MailAddress(B, "Bob"));
        mm.Attachments.Add(new Aspose.Email.Attachment(file, "text/plain"));
        var posted = c.CreateMessageMSGraph(mm, true, fid).Result;
        var att = (FileAttachment)tar.Me.Messages[posted.Id].Attachments.GetAsync().Result.Value.Single();
        Assert.Equal(("report.txt", "quarterly report"), (att.Name, System.Text.Encoding.UTF8.GetString(att.ContentBytes)));
        var copy = c.doOnlineCopyMsg(fid, mm, false).Result;
        Assert.Equal(new[] { "Copied", "Copied" }, tar.Me.MailFolders[fid].Messages.GetAsync().Result.Value.Select(x => x.Subject));
        Assert.Equal("report.txt", tar.Me.Messages[copy.Id].Attachments.GetAsync().Result.Value.Single().Name);
        mm.Date = new DateTime(2024, 4, 2, 9, 5, 7);
        var kept = c.CopyMessageToOTarGraphFolder(mm, fid, false).Result.SingleValueExtendedProperties;
        Assert.Equal(new[] { ("SystemTime", "2024-04-02T09:05:07"), ("SystemTime", "2024-04-02T09:05:07") }, kept.Select(p => (p.Id.Split(' ')[0], p.Value)));
        var mc = new MapiContact();
        mc.NameInfo.GivenName = "Dee"; mc.ElectronicAddresses.Email1 = new MapiContactElectronicAddress { EmailAddress = "dee@fabrikam.test" };
        c.CreateSingleContact(mc, "", true).Wait();
        Assert.Equal("dee@fabrikam.test", tar.Me.Contacts.GetAsync().Result.Value.Single().EmailAddresses[0].Address);
        var calId = c.FindCalendarFolder("Calendar").Result;
        c.CreateEventInTarget(new Event { Subject = "Planning", ICalUId = "u1", Start = T("2024-04-02T09:00:00"), End = T("2024-04-02T10:00:00"), Attendees = new List<Attendee> { new Attendee { EmailAddress = new EmailAddress { Address = A } } } }, calId).Wait();
        Assert.Null(c.CreateEventInTarget(new Event { Subject = "Planning", ICalUId = "u1" }, calId).Result);
        Assert.Equal("Planning", tar.Me.Calendars[calId].Events.GetAsync().Result.Value.Single().Subject);
    }

    [Fact]
    public void ExpiredTargetTokenIsRefreshed()
    {
        SignInTar(B);
        Assert.NotEmpty(c.CreateFolderOut("Expiry"));
        Environment.SetEnvironmentVariable("MACMBOX_MSAL_LIFETIME", "1");
        var old = SignInTar(B);
        Environment.SetEnvironmentVariable("MACMBOX_MSAL_LIFETIME", null);
        Thread.Sleep(1500);
        Assert.Equal("Expiry", c.FindFolderOut("Expiry", "").DisplayName);
        Assert.NotSame(old, ConstantsDll.graphClientTar);
    }
}
