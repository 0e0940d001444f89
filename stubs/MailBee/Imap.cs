// Stand-in for MailBee.NET's IMAP client (MailBee.ImapMail.Imap and its folder, envelope and flag
// types; AfterLogic's paid library, not served), with the members the code calls only. The IMAP
// work is handed on to MailKit. A server's NO (bad password, no such folder) comes back as false;
// a network fault throws. A self-signed certificate is taken from a loopback host only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Security;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MK = MailKit.Net.Imap.ImapClient;

namespace MailBee
{
    // Stand-in for MailBee.Global: no key is had here, so the setter refuses every key; the caller
    // logs it and the library goes on unlicensed.
    public static class Global
    {
        public static string LicenseKey { set { throw new InvalidOperationException("MailBee licence key refused: no licence is had here"); } }
    }
}

namespace MailBee.ImapMail
{
    public class Imap : IDisposable
    {
        readonly MK c = new MK();
        IMailFolder sel;
        internal static bool Loopback(string h) => h is "127.0.0.1" or "localhost" or "::1";

        public int Timeout { get => c.Timeout; set => c.Timeout = value <= 0 ? -1 : value; }
        public int MessageCount => sel?.Count ?? 0;

        public bool Connect(string host, int port)
        {
            c.ServerCertificateValidationCallback = (s, x, ch, e) => e == SslPolicyErrors.None || Loopback(host);
            c.Connect(host, port, SecureSocketOptions.Auto);
            return true;
        }
        public bool Login(string user, string pass) => Ok(() => c.Authenticate(user, pass));
        public bool Disconnect() { sel = null; if (c.IsConnected) c.Disconnect(true); return true; }
        public void Dispose() => c.Dispose();

        public FolderCollection DownloadFolders()
        {
            var l = new FolderCollection();
            l.AddRange(c.GetFolders(c.PersonalNamespaces[0]).Select(f => new Folder { Name = f.FullName, RawName = f.FullName, Delimiter = f.DirectorySeparator.ToString(), Flags = (FolderFlags)f.Attributes }));
            return l;
        }
        public Folder GetSpecialFolder(FolderCollection folders, FolderFlags flag) => folders.FirstOrDefault(f => f.Flags.HasFlag(flag));

        public bool SelectFolder(string name) => Open(name, FolderAccess.ReadWrite);
        public bool ExamineFolder(string name) => Open(name, FolderAccess.ReadOnly);
        bool Open(string name, FolderAccess a) => Ok(() => { var f = c.GetFolder(name); f.Open(a); sel = f; });
        public bool CreateFolder(string name) => Ok(() => CreateIn(c, name));
        internal static void CreateIn(MK c, string name)
        {
            var ns = c.PersonalNamespaces[0];
            int i = name.LastIndexOf(ns.DirectorySeparator);
            (i < 0 ? c.GetFolder(ns) : c.GetFolder(name.Substring(0, i))).Create(name.Substring(i + 1), true);
        }

        public EnvelopeCollection DownloadEnvelopes(string messageIndexSet, bool indexIsUid)
        {
            UniqueIdSet.TryParse(messageIndexSet, out var ids);
            var items = MessageSummaryItems.Flags | MessageSummaryItems.UniqueId;
            var r = indexIsUid ? sel.Fetch(ids, items) : sel.Fetch(ids.Select(u => (int)u.Id - 1).ToList(), items);
            var l = new EnvelopeCollection();
            l.AddRange(r.Select(m => new Envelope { Flags = new MessageFlagSet { f = m.Flags ?? MessageFlags.None }, Uid = m.UniqueId.Id }));
            return l;
        }
        public Mime.MailMessage DownloadEntireMessage(long index, bool indexIsUid) =>
            new Mime.MailMessage { m = indexIsUid ? sel.GetMessage(new UniqueId((uint)index)) : sel.GetMessage((int)index - 1) };
        public bool UploadMessage(Mime.MailMessage msg, string folderName, string flags, DateTime dateTime) =>
            Ok(() => c.GetFolder(folderName).Append(msg.m, MessageFlagSet.Parse(flags), new DateTimeOffset(dateTime)));

        static bool Ok(Action a)
        {
            try { a(); return true; }
            catch (Exception e) when (e is ImapCommandException or FolderNotFoundException or AuthenticationException) { return false; }
        }
    }

    // RawName is the full name as SelectFolder takes it here (MailKit hands names over decoded).
    public class Folder
    {
        public string Name { get; internal set; }
        public string RawName { get; internal set; }
        public string Delimiter { get; internal set; }
        internal FolderFlags Flags;
    }
    public class FolderCollection : List<Folder> { }

    // The special-use marks, valued as MailKit's folder attributes.
    [Flags]
    public enum FolderFlags
    {
        Sent = FolderAttributes.Sent, Drafts = FolderAttributes.Drafts, Trash = FolderAttributes.Trash, Junk = FolderAttributes.Junk,
        All = FolderAttributes.All, Archive = FolderAttributes.Archive, Flagged = FolderAttributes.Flagged,
        Important = FolderAttributes.Important, Inbox = FolderAttributes.Inbox
    }

    public class Envelope { public MessageFlagSet Flags { get; internal set; } public long Uid { get; internal set; } }
    public class EnvelopeCollection : List<Envelope> { }

    public enum SystemMessageFlags { Seen = MessageFlags.Seen }

    // System flags written the IMAP way, e.g. "\Seen \Flagged".
    public class MessageFlagSet
    {
        internal MessageFlags f;
        public override string ToString() => string.Join(" ", Enum.GetValues<MessageFlags>().Where(x => x is not (MessageFlags.None or MessageFlags.UserDefined) && f.HasFlag(x)).Select(x => "\\" + x));
        public static string SystemFlagsToString(SystemMessageFlags flags) => new MessageFlagSet { f = (MessageFlags)flags }.ToString();
        internal static MessageFlags Parse(string s) => (s ?? "").Split(' ', '(', ')').Aggregate(MessageFlags.None, (a, w) => Enum.TryParse(w.TrimStart('\\'), true, out MessageFlags x) ? a | x : a);
    }
}
