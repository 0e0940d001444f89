// Stand-in for Aspose.Email's IMAP client (Aspose.Email.Clients.Imap.ImapClient, ImapFolderInfo,
// ImapMessageInfo, ImapPageInfo, PageSettings, and Aspose.Email.Clients.SecurityOptions and
// IConnection; paid, not to be had), with the members the code calls only. The IMAP work is handed
// on to MailKit; messages cross to the Aspose.Email MailMessage stand-in as EML. The client
// connects and logs in on first use (CurrentConnection is the code's connection test). It shares
// the MailBee stand-in's helpers (stubs/MailBee/Imap.cs): a self-signed certificate is taken from a
// loopback host only, and a folder is created under its parent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using MailKit;
using MailKit.Security;
using MimeKit;
using MK = MailKit.Net.Imap.ImapClient;

namespace Aspose.Email.Clients
{
    public enum SecurityOptions { Auto, SSLExplicit }
    public interface IConnection { }
}

namespace Aspose.Email.Clients.Imap
{
    public class ImapClient : IConnection, IDisposable
    {
        readonly MK c = new MK();
        readonly string host, user, pass;
        readonly int port;
        IMailFolder sel;

        public ImapClient(string host, int port, string username, string password) { this.host = host; this.port = port; user = username; pass = password; }

        public int Timeout { get => c.Timeout; set => c.Timeout = value; }
        public SecurityOptions SecurityOptions { get; set; }
        public string AccessToken { get; set; }
        public IConnection CurrentConnection { get { Open(); return this; } }
        public string Delimiter => Open().PersonalNamespaces[0].DirectorySeparator.ToString();
        public ImapFolderInfo CurrentFolder => sel == null ? null : new ImapFolderInfo(sel);

        MK Open()
        {
            if (!c.IsConnected)
            {
                c.ServerCertificateValidationCallback = (s, x, ch, e) => e == SslPolicyErrors.None || MailBee.ImapMail.Imap.Loopback(host);
                c.Connect(host, port, SecurityOptions == SecurityOptions.SSLExplicit ? SecureSocketOptions.StartTls : SecureSocketOptions.Auto);
            }
            if (!c.IsAuthenticated) c.Authenticate(user, pass);
            return c;
        }

        public bool ExistFolder(string name)
        {
            try { Open().GetFolder(name); return true; }
            catch (FolderNotFoundException) { return false; }
        }
        public void CreateFolder(string name) => MailBee.ImapMail.Imap.CreateIn(Open(), name);
        public void SelectFolder(string name) { var f = Open().GetFolder(name); f.Open(FolderAccess.ReadWrite); sel = f; }
        public ImapFolderInfo GetFolderInfo(string name) { var f = Open().GetFolder(name); f.Status(StatusItems.Count); return new ImapFolderInfo(f); }

        // The top-level folders, or the folders right under the one named.
        public ImapFolderInfoCollection ListFolders() => List(Open().GetFolder(c.PersonalNamespaces[0]));
        public ImapFolderInfoCollection ListFolders(string folderName, bool x) => List(Open().GetFolder(folderName));
        static ImapFolderInfoCollection List(IMailFolder p) { var l = new ImapFolderInfoCollection(); l.AddRange(p.GetSubfolders().Select(f => new ImapFolderInfo(f))); return l; }

        // A page of the selected folder, oldest first when AscendingSorting is set.
        public ImapPageInfo ListMessagesByPage(int itemsPerPage, PageSettings settings) => ListMessagesByPage(new ImapPageInfo { Offset = 0, Size = itemsPerPage }, settings);
        public ImapPageInfo ListMessagesByPage(ImapPageInfo page, PageSettings settings)
        {
            int n = sel.Count, a = Math.Min(page.Offset, n), b = Math.Min(page.Offset + page.Size, n);
            var idx = Enumerable.Range(a, b - a).Select(i => settings?.AscendingSorting == true ? i : n - 1 - i).ToList();
            var l = new ImapMessageInfoCollection();
            l.AddRange(sel.Fetch(idx, MessageSummaryItems.Envelope | MessageSummaryItems.UniqueId).OrderBy(s => idx.IndexOf(s.Index)).Select(s => new ImapMessageInfo
            {
                Subject = s.Envelope.Subject, From = s.Envelope.From.ToString(), Date = s.Envelope.Date?.LocalDateTime ?? default, UniqueId = s.UniqueId.ToString()
            }));
            return new ImapPageInfo { Offset = page.Offset, Size = page.Size, Total = n, Items = l };
        }

        public MailMessage FetchMessage(string uniqueId)
        {
            var ms = new MemoryStream();
            sel.GetMessage(UniqueId.Parse(uniqueId)).WriteTo(ms);
            ms.Position = 0;
            return MailMessage.Load(ms);
        }
        public void AppendMessages(string folderName, MailMessage message)
        {
            var ms = new MemoryStream();
            message.Save(ms, SaveOptions.DefaultEml);
            ms.Position = 0;
            Open().GetFolder(folderName).Append(MimeMessage.Load(ms));
        }

        public void Dispose() => c.Dispose();
    }

    public class ImapFolderInfo
    {
        internal ImapFolderInfo(IMailFolder f) { Name = f.FullName; TotalMessageCount = f.Count; }
        public string Name { get; }
        public int TotalMessageCount { get; }
    }
    public class ImapFolderInfoCollection : List<ImapFolderInfo> { }

    public class ImapMessageInfo
    {
        public string Subject { get; internal set; }
        public string From { get; internal set; }
        public DateTime Date { get; internal set; }
        public string UniqueId { get; internal set; }
    }
    public class ImapMessageInfoCollection : List<ImapMessageInfo> { }

    public class PageSettings { public bool AscendingSorting { get; set; } }

    public class ImapPageInfo
    {
        internal int Offset, Size, Total;
        public ImapMessageInfoCollection Items { get; internal set; }
        public bool LastPage => Offset + Size >= Total;
        public ImapPageInfo NextPage => LastPage ? null : new ImapPageInfo { Offset = Offset + Size, Size = Size, Total = Total };
    }
}
