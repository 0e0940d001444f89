// Stand-in for MailBee.NET's message (MailBee.Mime.MailMessage, Attachment; AfterLogic's paid
// library, not served), with the members the code calls only, kept as a MimeKit MimeMessage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;

namespace MailBee.Mime
{
    public class MailMessage
    {
        internal MimeMessage m = new MimeMessage();

        public DateTime Date => m.Date.LocalDateTime;
        public string Subject => m.Subject;
        public EmailAddress From => new EmailAddress { DisplayName = m.From.Mailboxes.FirstOrDefault()?.Name ?? "", Email = m.From.Mailboxes.FirstOrDefault()?.Address ?? "" };
        public AttachmentCollection Attachments
        {
            get { var l = new AttachmentCollection { m = m }; foreach (var a in m.Attachments) l.Add(new Attachment { Filename = a.ContentDisposition?.FileName ?? a.ContentType.Name ?? "" }); return l; }
        }

        public void LoadMessage(byte[] data) => m = MimeMessage.Load(new MemoryStream(data));
        public void SaveMessage(Stream stream) => m.WriteTo(stream);
    }

    public class EmailAddress
    {
        public string DisplayName { get; internal set; }
        public string Email { get; internal set; }
    }

    public class Attachment { public string Filename { get; internal set; } }

    // A CollectionBase as in MailBee (callers cast it so).
    public class AttachmentCollection : System.Collections.CollectionBase
    {
        internal MimeMessage m;
        internal void Add(Attachment a) => List.Add(a);
        // Takes the attachments of that file name out of the message.
        public void Remove(string filename)
        {
            var hits = new List<(Multipart, MimeEntity)>();
            for (var it = new MimeIterator(m); it.MoveNext();)
                if (it.Current is MimePart p && p.IsAttachment && (p.FileName ?? "") == filename && it.Parent is Multipart mp) hits.Add((mp, p));
            foreach (var (mp, p) in hits) mp.Remove(p);
            for (int i = Count - 1; i >= 0; i--) if (((Attachment)List[i]).Filename == filename) RemoveAt(i);
        }
    }
}
