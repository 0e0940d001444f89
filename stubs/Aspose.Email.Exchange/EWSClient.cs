// Stand-in for Aspose.Email's Exchange Web Services client (Aspose.Email.Clients.Exchange.WebService EWSClient,
// IEWSClient, ItemChoice; Aspose.Email.Clients.Exchange ExchangeFolderInfo(Collection), ExchangeMailboxInfo,
// ExchangeMessageInfo(Collection), ExchangeMessagePageInfo, ExchangeFolderType, MessageInfoType;
// Aspose.Email.Clients.OAuthNetworkCredential; paid, not to be had), with the members the code calls only.
// No Exchange server can be had: the client works over the mailbox store that the Graph replacement serves
// (stubs/GraphServer: DIR/USER/COLLECTION/ID.json), DIR being MACMBOX_MAILSTORE_DIR. DIR/hosts names the
// server hosts the store answers for, one a line; DIR/USER/password holds a user's password. An OAuth token
// must be the MSAL stand-in's unexpired "msal-standin|ACCOUNT|EXPIRES|NONCE". Folder URIs are the store's
// ids, with msgfolderroot (the root) and the default folders contacts, calendar and tasks; a message
// appended here keeps its MIME in ID.eml beside ID.json, which the Graph replacement serves as $value.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using System.Threading;
using Aspose.Email.Calendar;
using Aspose.Email.Mapi;
using MimeKit;

namespace Aspose.Email.Clients
{
    public class OAuthNetworkCredential : NetworkCredential
    {
        internal readonly string Token;
        public OAuthNetworkCredential(string accessToken) { Token = accessToken; }
    }
}

namespace Aspose.Email.Clients.Exchange
{
    public enum ExchangeFolderType { Contacts, Calendar }
    // In the order of the stand-in's folder kinds: mail, contacts, calendar, tasks.
    public enum MessageInfoType { EMail, Contact, Appointment, Task }

    public class ExchangeFolderInfo
    {
        public string Uri { get; set; }
        public string DisplayName { get; set; }
        // Counted when asked.
        public int TotalCount => Count?.Invoke() ?? 0;
        internal int Kind;
        internal Func<int> Count;
    }
    public class ExchangeFolderInfoCollection : List<ExchangeFolderInfo> { }

    public class ExchangeMailboxInfo
    {
        public string RootUri { get; set; }
        public string InboxUri { get; set; }
        public string ContactsUri { get; set; }
        public string CalendarUri { get; set; }
        public string TasksUri { get; set; }
    }

    public class ExchangeMessageInfo
    {
        public string UniqueUri { get; set; }
        public MessageInfoType MessageInfoType { get; set; }
        public bool IsRead { get; set; }
    }
    public class ExchangeMessageInfoCollection : List<ExchangeMessageInfo> { }

    // PageOffset counts pages of ItemsPerPage items; NextPage is null on the last page.
    public class ExchangeMessagePageInfo
    {
        public ExchangeMessageInfoCollection Items { get; set; }
        public int TotalCount { get; set; }
        public int PageOffset { get; set; }
        public ExchangeMessagePageInfo NextPage { get; set; }
        internal int ItemsPerPage;
    }
}

namespace Aspose.Email.Clients.Exchange.WebService
{
    public enum ItemChoice { SmtpAddress, PrimarySmtpAddress }

    public interface IEWSClient : IDisposable
    {
        bool UseSlashAsFolderSeparator { get; set; }
        ExchangeMailboxInfo GetMailboxInfo();
        ExchangeMailboxInfo GetMailboxInfo(string mailbox);
        string[] GetMailboxes();
        void ImpersonateUser(ItemChoice choice, string address);
        ExchangeFolderInfo GetFolderInfo(string folderUri);
        ExchangeFolderInfoCollection ListSubFolders(ExchangeFolderInfo folder);
        bool FolderExists(string parentUri, string name);
        bool FolderExists(string parentUri, string name, out ExchangeFolderInfo folder);
        ExchangeFolderInfo CreateFolder(string parentUri, string name);
        ExchangeFolderInfo CreateFolder(string parentUri, string name, ExchangeFolderType type);
        ExchangeMessagePageInfo ListMessagesByPage(string folder, int itemsPerPage);
        ExchangeMessagePageInfo ListMessagesByPage(string folder, ExchangeMessagePageInfo page);
        string[] ListItems(string folder);
        MailMessage FetchMessage(string uri);
        Appointment FetchAppointment(string uri);
        MapiTask[] FetchMapiTasks(string[] uris);
        MapiContact GetContact(string uri);
        string AppendMessage(string folderUri, MailMessage message);
        string AppendMessage(string folderUri, MapiMessage message, bool flag);
        string CreateAppointment(Appointment appointment);
        void SetReadFlag(string uri, bool isRead);
    }

    public static class EWSClient
    {
        public static IEWSClient GetEWSClient(string url, string username, string password) => new StoreClient(url, new NetworkCredential(username, password));
        public static IEWSClient GetEWSClient(string url, string username, string password, string domain) => new StoreClient(url, new NetworkCredential(username, password, domain));
        public static IEWSClient GetEWSClient(string url, ICredentials credentials) => new StoreClient(url, (NetworkCredential)credentials);
    }

    class StoreClient : IEWSClient
    {
        // Folder kinds: folder collection, item collection, default folder's URI and name.
        static readonly string[][] kinds = { new[] { "mailFolders", "messages", "msgfolderroot", "Top of Information Store" },
            new[] { "contactFolders", "contacts", "contacts", "Contacts" }, new[] { "calendars", "events", "calendar", "Calendar" }, new[] { "taskFolders", "tasks", "tasks", "Tasks" } };
        static long seq;
        readonly string dir = Environment.GetEnvironmentVariable("MACMBOX_MAILSTORE_DIR");
        string box;
        long expires = long.MaxValue;
        public bool UseSlashAsFolderSeparator { get; set; }

        internal StoreClient(string url, NetworkCredential c)
        {
            var host = new Uri(url).Host;
            if (dir == null || !File.Exists(Path.Combine(dir, "hosts")) || !File.ReadLines(Path.Combine(dir, "hosts")).Any(h => h.Trim().Equals(host, StringComparison.OrdinalIgnoreCase)))
                throw new WebException("The remote name could not be resolved: '" + host + "'", WebExceptionStatus.NameResolutionFailure);
            var t = (c as OAuthNetworkCredential)?.Token.Split('|');
            if (t?.Length == 4 && t[0] == "msal-standin") { box = User(t[1]); expires = long.Parse(t[2]); }
            else if (c is not OAuthNetworkCredential && (box = User(c.UserName)) != null)
            {
                var pw = Path.Combine(dir, box, "password");
                if (!File.Exists(pw) || File.ReadLines(pw).FirstOrDefault() != c.Password) box = null;
            }
            _ = B;
        }

        // The signed-in (or impersonated) mailbox; a refused sign-in or an expired token answers 401.
        string B => box != null && DateTimeOffset.UtcNow.ToUnixTimeSeconds() < expires ? box : throw new WebException("The request failed with HTTP status 401: Unauthorized.");
        // A user's folder by address, or by the user name of a DOMAIN\user sign-in.
        string User(string name) => Directory.GetDirectories(dir).Select(Path.GetFileName).FirstOrDefault(d => d.Equals(name, StringComparison.OrdinalIgnoreCase) || d.StartsWith(name + "@", StringComparison.OrdinalIgnoreCase));
        string P(string coll, string file = "") => Path.Combine(dir, B, coll, file);
        IEnumerable<JsonObject> All(string coll) => Directory.Exists(P(coll)) ? Directory.GetFiles(P(coll), "*.json").OrderBy(f => f, StringComparer.Ordinal).Select(f => JsonNode.Parse(File.ReadAllText(f)).AsObject()) : Enumerable.Empty<JsonObject>();
        JsonObject Load(string coll, string id) => File.Exists(P(coll, id + ".json")) ? JsonNode.Parse(File.ReadAllText(P(coll, id + ".json"))).AsObject() : throw new Exception("The specified object was not found in the store.");
        string Save(string coll, JsonObject o)
        {
            var id = (string)(o["id"] ??= DateTime.UtcNow.Ticks.ToString("x16") + Interlocked.Increment(ref seq).ToString("x6"));
            Directory.CreateDirectory(P(coll));
            File.WriteAllText(P(coll, id + ".json"), o.ToJsonString());
            return id;
        }
        static string Parent(JsonObject o, int k) => (string)o["parentFolderId"] ?? kinds[k][2];
        IEnumerable<JsonObject> Items(ExchangeFolderInfo f) => All(kinds[f.Kind][1]).Where(o => Parent(o, f.Kind) == f.Uri);
        ExchangeFolderInfo Info(int k, JsonObject o)
        {
            var f = new ExchangeFolderInfo { Uri = (string)o["id"], DisplayName = (string)o["displayName"], Kind = k };
            f.Count = () => Items(f).Count();
            return f;
        }

        // A folder by URI, else by its path of names from the root.
        ExchangeFolderInfo Folder(string uri)
        {
            for (int k = 0; k < kinds.Length; k++)
                if (uri == kinds[k][2] || File.Exists(P(kinds[k][0], uri + ".json")))
                    return Info(k, uri == kinds[k][2] ? new JsonObject { ["id"] = uri, ["displayName"] = kinds[k][3] } : Load(kinds[k][0], uri));
            return Walk(kinds[0][2], uri, false) ?? throw new Exception("The specified folder could not be found in the store.");
        }

        // Finds NAME under PARENT (a path when slashes separate folders); create makes the missing folders,
        // of the parent's kind, and refuses a folder that is there.
        ExchangeFolderInfo Walk(string parent, string name, bool create)
        {
            var f = Folder(parent);
            var names = UseSlashAsFolderSeparator ? name.Split('/') : new[] { name };
            for (int i = 0; i < names.Length; i++)
            {
                var n = ListSubFolders(f).FirstOrDefault(s => string.Equals(s.DisplayName, names[i], StringComparison.OrdinalIgnoreCase));
                if (n != null && create && i == names.Length - 1) throw new Exception("A folder with the specified name already exists.");
                if (n == null && !create) return null;
                f = n ?? Folder(Save(kinds[f.Kind][0], new JsonObject { ["displayName"] = names[i], ["parentFolderId"] = f.Uri }));
            }
            return f;
        }

        public ExchangeFolderInfoCollection ListSubFolders(ExchangeFolderInfo folder)
        {
            var c = new ExchangeFolderInfoCollection();
            c.AddRange(All(kinds[folder.Kind][0]).Where(o => Parent(o, folder.Kind) == folder.Uri).Select(o => Info(folder.Kind, o)));
            if (folder.Uri == kinds[0][2]) c.AddRange(kinds.Skip(1).Select(k => Folder(k[2])));
            return c;
        }
        public ExchangeFolderInfo GetFolderInfo(string folderUri) => Folder(folderUri);
        public bool FolderExists(string parentUri, string name) => FolderExists(parentUri, name, out _);
        public bool FolderExists(string parentUri, string name, out ExchangeFolderInfo folder) => (folder = Walk(parentUri, name, false)) != null;
        public ExchangeFolderInfo CreateFolder(string parentUri, string name) => Walk(parentUri, name, true);
        // The kind of a new folder is its parent's: the code makes contact and calendar folders under ContactsUri and CalendarUri.
        public ExchangeFolderInfo CreateFolder(string parentUri, string name, ExchangeFolderType type) => Walk(parentUri, name, true);

        public ExchangeMailboxInfo GetMailboxInfo() => new ExchangeMailboxInfo
        {
            RootUri = kinds[0][2], InboxUri = Walk(kinds[0][2], "Inbox", false)?.Uri, ContactsUri = kinds[1][2], CalendarUri = kinds[2][2], TasksUri = kinds[3][2]
        };
        public ExchangeMailboxInfo GetMailboxInfo(string mailbox) => User(mailbox) == B ? GetMailboxInfo() : throw new Exception("The SMTP address has no mailbox associated with it.");
        public string[] GetMailboxes() => Directory.GetDirectories(dir).Select(Path.GetFileName).ToArray();
        public void ImpersonateUser(ItemChoice choice, string address) { _ = B; box = User(address) ?? throw new Exception("The SMTP address has no mailbox associated with it."); }

        public ExchangeMessagePageInfo ListMessagesByPage(string folder, int itemsPerPage) => ListMessagesByPage(folder, new ExchangeMessagePageInfo { ItemsPerPage = itemsPerPage });
        public ExchangeMessagePageInfo ListMessagesByPage(string folder, ExchangeMessagePageInfo page)
        {
            var f = Folder(folder);
            var all = Items(f).ToList();
            int n = page.ItemsPerPage, o = page.PageOffset;
            var r = new ExchangeMessagePageInfo { ItemsPerPage = n, PageOffset = o, TotalCount = all.Count, Items = new ExchangeMessageInfoCollection() };
            r.Items.AddRange(all.Skip(o * n).Take(n).Select(m => new ExchangeMessageInfo { UniqueUri = (string)m["id"], MessageInfoType = (MessageInfoType)f.Kind, IsRead = m["isRead"]?.GetValue<bool>() == true }));
            if (n > 0 && (o + 1) * n < all.Count) r.NextPage = new ExchangeMessagePageInfo { ItemsPerPage = n, PageOffset = o + 1 };
            return r;
        }
        public string[] ListItems(string folder) => Items(Folder(folder)).Select(o => (string)o["id"]).ToArray();

        static JsonObject Addr(MailAddress a) => new JsonObject { ["emailAddress"] = new JsonObject { ["name"] = a.DisplayName, ["address"] = a.Address } };
        static JsonArray Addrs(IEnumerable<MailAddress> l) => new JsonArray(l.Select(a => (JsonNode)Addr(a)).ToArray());
        static MailAddress Addr(JsonNode r) => new MailAddress((string)r["emailAddress"]["address"], (string)r["emailAddress"]["name"]);
        static DateTime Date(JsonNode d) => d == null ? default : DateTime.Parse((string)d["dateTime"], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        static JsonObject Date(DateTime d) => new JsonObject { ["dateTime"] = d.ToUniversalTime().ToString("s"), ["timeZone"] = "UTC" };

        // A message's MIME is its ID.eml, else it is made from its JSON and attachments as the Graph replacement makes it.
        public MailMessage FetchMessage(string uri)
        {
            if (File.Exists(P("messages", uri + ".eml"))) return MailMessage.Load(P("messages", uri + ".eml"));
            var m = Load("messages", uri);
            var mm = new MimeMessage { Subject = (string)m["subject"] ?? "" };
            var b = new BodyBuilder();
            MailboxAddress A(JsonNode r) => new MailboxAddress((string)r["emailAddress"]["name"], (string)r["emailAddress"]["address"]);
            if (m["from"] != null) mm.From.Add(A(m["from"]));
            foreach (var (k, l) in new[] { ("toRecipients", mm.To), ("ccRecipients", mm.Cc), ("bccRecipients", mm.Bcc) })
                l.AddRange(m[k]?.AsArray().Select(A) ?? new MailboxAddress[0]);
            if (m["sentDateTime"] != null) mm.Date = DateTimeOffset.Parse((string)m["sentDateTime"], CultureInfo.InvariantCulture);
            if (((string)m["body"]?["contentType"])?.ToLowerInvariant() == "html") b.HtmlBody = (string)m["body"]["content"]; else b.TextBody = (string)m["body"]?["content"] ?? "";
            foreach (var a in All("attachments").Where(a => (string)a["parentFolderId"] == uri))
                b.Attachments.Add((string)a["name"], Convert.FromBase64String((string)a["contentBytes"] ?? ""));
            mm.Body = b.ToMessageBody();
            return MailMessage.FromMime(mm);
        }

        public string AppendMessage(string folderUri, MailMessage message)
        {
            var d = (message.Date == default ? DateTime.UtcNow : message.Date.ToUniversalTime()).ToString("s") + "Z";
            var id = Save("messages", new JsonObject
            {
                ["parentFolderId"] = Folder(folderUri).Uri, ["subject"] = message.Subject, ["from"] = message.From == null ? null : Addr(message.From),
                ["toRecipients"] = Addrs(message.To), ["ccRecipients"] = Addrs(message.CC), ["bccRecipients"] = Addrs(message.Bcc), ["replyTo"] = Addrs(message.ReplyToList),
                ["categories"] = new JsonArray(), ["sentDateTime"] = d, ["receivedDateTime"] = d, ["hasAttachments"] = message.Attachments.Count > 0
            });
            File.WriteAllBytes(P("messages", id + ".eml"), message.ToEml());
            return id;
        }
        // The code passes false as the third argument; the message is stored as it is.
        public string AppendMessage(string folderUri, MapiMessage message, bool flag) => AppendMessage(folderUri, message.ToMailMessage(null));
        public void SetReadFlag(string uri, bool isRead) { var m = Load("messages", uri); m["isRead"] = isRead; Save("messages", m); }

        public string CreateAppointment(Appointment a) => Save("events", new JsonObject
        {
            ["subject"] = a.Summary, ["body"] = new JsonObject { ["contentType"] = "text", ["content"] = a.Description }, ["start"] = Date(a.StartDate), ["end"] = Date(a.EndDate),
            ["location"] = new JsonObject { ["displayName"] = a.Location }, ["organizer"] = a.Organizer == null ? null : Addr(a.Organizer),
            ["attendees"] = Addrs(a.Attendees), ["categories"] = new JsonArray()
        });
        public Appointment FetchAppointment(string uri)
        {
            var e = Load("events", uri);
            var a = new Appointment((string)e["location"]?["displayName"], Date(e["start"]), Date(e["end"]), e["organizer"] == null ? null : Addr(e["organizer"]), new MailAddressCollection())
            { Summary = (string)e["subject"], Description = (string)e["body"]?["content"] };
            a.Attendees.AddRange(e["attendees"]?.AsArray().Select(Addr) ?? new MailAddress[0]);
            return a;
        }

        // Tasks keep Microsoft To Do's fields: title, body, startDateTime, dueDateTime.
        public MapiTask[] FetchMapiTasks(string[] uris) => uris.Select(u => Load("tasks", u)).Select(t => new MapiTask
        {
            Subject = (string)t["title"], Body = (string)t["body"]?["content"], StartDate = Date(t["startDateTime"]), DueDate = Date(t["dueDateTime"])
        }).ToArray();

        public MapiContact GetContact(string uri)
        {
            var o = Load("contacts", uri);
            string S(string k) => o[k] is JsonArray a ? (string)a.FirstOrDefault() : (string)o[k];
            var c = new MapiContact();
            c.NameInfo.DisplayName = S("displayName"); c.NameInfo.GivenName = S("givenName"); c.NameInfo.Surname = S("surname");
            c.ProfessionalInfo.CompanyName = S("companyName"); c.ProfessionalInfo.Title = S("jobTitle"); c.PersonalInfo.Notes = S("personalNotes");
            c.Telephones.MobileTelephoneNumber = S("mobilePhone"); c.Telephones.BusinessTelephoneNumber = S("businessPhones"); c.Telephones.HomeTelephoneNumber = S("homePhones");
            var e = o["emailAddresses"]?.AsArray().Select(x => new MapiContactElectronicAddress((string)x["name"], "SMTP", (string)x["address"])).ToArray() ?? new MapiContactElectronicAddress[0];
            c.ElectronicAddresses.Email1 = e.ElementAtOrDefault(0); c.ElectronicAddresses.Email2 = e.ElementAtOrDefault(1); c.ElectronicAddresses.Email3 = e.ElementAtOrDefault(2);
            return c;
        }

        public void Dispose() { }
    }
}
