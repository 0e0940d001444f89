// Stand-in for Aspose.Email's MailMessage and its parts (MailAddress(Collection), Attachment,
// LinkedResource, AlternateView, Mime.ContentType/ContentDisposition, SaveOptions, MsgSaveOptions,
// MailMessageSaveType, License; paid, not to be had), with the members the code calls only.
// Parsing and writing MIME is handed on to MimeKit, MSG to MsgKit's converter, HTML to text to
// HtmlAgilityPack. Load reads EML, EMLX and MSG; Save writes EML, EMLX, MSG, MHTML and HTML.
// Date is UTC, as the header gives it.
// License.SetLicense refuses every key, so the code stays in its evaluation path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;
using Aspose.Email.Mapi;

namespace Aspose.Email.Mime
{
    public class ContentType
    {
        public string MediaType { get; set; } = "application/octet-stream";
        public string Name { get; set; }
        public override string ToString() => MediaType + (Name != null ? "; name=\"" + Name + "\"" : "");
    }

    public class ContentDisposition
    {
        public string FileName { get; set; }
        public bool Inline { get; set; }
        public DateTime ModificationDate { get; set; }
    }
}

namespace Aspose.Email
{
    using Aspose.Email.Mime;

    public class License
    {
        public void SetLicense(Stream stream) => SetLicense((string)null);
        public void SetLicense(string licenseName) =>
            throw new InvalidOperationException("The license is not valid for this product (stand-in: no key is accepted).");
    }

    public class MailAddress
    {
        public MailAddress(string address)
        {
            if (!MailboxAddress.TryParse(address ?? "", out var mb) || !mb.Address.Contains('@'))
                throw new FormatException("The specified string is not in the form required for an e-mail address.");
            Address = mb.Address; DisplayName = mb.Name ?? ""; OriginalAddressString = address;
        }
        public MailAddress(string address, string displayName) : this(address)
        {
            DisplayName = displayName ?? "";
            OriginalAddressString = DisplayName.Length > 0 ? "\"" + DisplayName + "\" <" + Address + ">" : Address;
        }
        internal MailAddress(MailboxAddress mb)
        {
            Address = mb.Address; DisplayName = mb.Name ?? ""; OriginalAddressString = mb.ToString();
        }
        public string Address { get; }
        public string DisplayName { get; set; }
        public string OriginalAddressString { get; }
        public string User => Address.Split('@')[0];
        // From is one address that the code also walks like a list.
        public int Count => 1;
        public MailAddress this[int index] => index == 0 ? this : throw new ArgumentOutOfRangeException(nameof(index));
        internal MailboxAddress Mb => new MailboxAddress(DisplayName, Address);
        public override string ToString() => DisplayName.Length > 0 ? "\"" + DisplayName + "\" <" + Address + ">" : Address;
        public static implicit operator MailAddress(string address) => new MailAddress(address);
    }

    public class MailAddressCollection : List<MailAddress>
    {
        public void Add(string addresses)
        {
            foreach (var mb in InternetAddressList.Parse(addresses).Mailboxes) Add(new MailAddress(mb));
        }
        public override string ToString() => string.Join(", ", this);
        public static implicit operator MailAddress(MailAddressCollection c) => c.Count > 0 ? c[0] : null;
        internal static MailAddressCollection Of(InternetAddressList l)
        {
            var c = new MailAddressCollection();
            foreach (var mb in l.Mailboxes) c.Add(new MailAddress(mb));
            return c;
        }
    }

    public abstract class AttachmentBase
    {
        public Stream ContentStream { get; set; } = new MemoryStream();
        public ContentType ContentType { get; set; } = new ContentType();
        public string ContentId { get; set; }
        internal byte[] Bytes()
        {
            var ms = new MemoryStream();
            if (ContentStream.CanSeek) ContentStream.Position = 0;
            ContentStream.CopyTo(ms);
            if (ContentStream.CanSeek) ContentStream.Position = 0;
            return ms.ToArray();
        }
        internal void Fill(MimeEntity e)
        {
            var ms = new MemoryStream();
            if (e is MimePart p) p.Content?.DecodeTo(ms);
            else if (e is MessagePart mp) mp.Message.WriteTo(ms);
            ms.Position = 0;
            ContentStream = ms;
            ContentType = new ContentType { MediaType = e.ContentType.MimeType, Name = e.ContentType.Name };
            ContentId = e.ContentId;
        }
        internal MimePart ToPart(bool inline, string fileName, DateTime modified)
        {
            var p = new MimePart(ContentType.MediaType)
            {
                Content = new MimeContent(new MemoryStream(Bytes())),
                ContentTransferEncoding = ContentEncoding.Base64,
                ContentDisposition = new MimeKit.ContentDisposition(inline ? "inline" : "attachment"),
                ContentId = ContentId
            };
            if (ContentType.Name != null) p.ContentType.Name = ContentType.Name;
            if (fileName != null) p.FileName = fileName;
            if (modified != default) p.ContentDisposition.ModificationDate = modified;
            return p;
        }
    }

    public class Attachment : AttachmentBase
    {
        internal Attachment() { }
        // Reads the named file when it is there, as the real one does.
        public Attachment(string fileName, string mediaType)
        {
            Name = Path.GetFileName(fileName);
            if (File.Exists(fileName)) ContentStream = new MemoryStream(File.ReadAllBytes(fileName));
            ContentType = new ContentType { MediaType = mediaType, Name = Name };
            ContentDisposition.FileName = Name;
        }
        public Attachment(Stream contentStream, string name, string mediaType)
        {
            Name = name;
            ContentStream = contentStream;
            ContentType = new ContentType { MediaType = mediaType, Name = Name };
            ContentDisposition.FileName = Name;
        }
        public string Name { get; set; }
        public ContentDisposition ContentDisposition { get; } = new ContentDisposition();
        public bool IsEmbeddedMessage => ContentType.MediaType == "message/rfc822";
        public void Save(string fileName) => File.WriteAllBytes(fileName, Bytes());
    }

    public class LinkedResource : AttachmentBase
    {
        public ContentDisposition ContentDisposition { get; } = new ContentDisposition { Inline = true };
    }

    public class AlternateView : AttachmentBase
    {
        public LinkedResourceCollection LinkedResources { get; } = new LinkedResourceCollection();
        internal string Text => Encoding.UTF8.GetString(Bytes());
    }

    public class AttachmentCollection : List<Attachment> { }
    public class LinkedResourceCollection : List<LinkedResource> { }
    public class AlternateViewCollection : List<AlternateView> { }

    public enum MailMessageSaveType { EmlFormat, EmlxFormat, OutlookMessageFormatUnicode, MHtmlFromat, HtmlFormat }

    public class SaveOptions
    {
        internal MailMessageSaveType Type;
        public static SaveOptions DefaultEml => new SaveOptions { Type = MailMessageSaveType.EmlFormat };
        public static SaveOptions DefaultMhtml => new SaveOptions { Type = MailMessageSaveType.MHtmlFromat };
        public static SaveOptions DefaultHtml => new SaveOptions { Type = MailMessageSaveType.HtmlFormat };
        public static MsgSaveOptions DefaultMsg => new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormatUnicode);
        public static SaveOptions CreateSaveOptions(MailMessageSaveType type) =>
            type == MailMessageSaveType.OutlookMessageFormatUnicode ? new MsgSaveOptions(type) : new SaveOptions { Type = type };
    }

    public class MsgSaveOptions : SaveOptions
    {
        public MsgSaveOptions(MailMessageSaveType type) { Type = type; }
        // MsgKit's converter keeps the message's own dates in any case.
        public bool PreserveOriginalDates { get; set; }
    }

    public class MailMessage
    {
        HeaderList hdrs = new HeaderList();
        string text;

        public MailAddress From { get; set; }
        public MailAddressCollection To { get; set; } = new MailAddressCollection();
        public MailAddressCollection CC { get; set; } = new MailAddressCollection();
        public MailAddressCollection Cc => CC;
        public MailAddressCollection Bcc { get; set; } = new MailAddressCollection();
        public MailAddressCollection ReplyToList { get; set; } = new MailAddressCollection();
        public string Subject { get; set; }
        public DateTime Date { get; set; }
        public string HtmlBody { get; set; }
        // With no text part, the text is made from the HTML part.
        public string Body
        {
            get => text ?? (HtmlBody != null ? HtmlText(HtmlBody) : null);
            set => text = value;
        }
        internal static string HtmlText(string html)
        {
            var d = new HtmlAgilityPack.HtmlDocument();
            d.LoadHtml(html ?? "");
            foreach (var n in d.DocumentNode.Descendants().Where(n => n.Name is "script" or "style" or "head").ToList()) n.Remove();
            return WebUtility.HtmlDecode(d.DocumentNode.InnerText).Trim();
        }
        public BodyContentType BodyType => string.IsNullOrEmpty(HtmlBody) ? BodyContentType.PlainText : BodyContentType.Html;
        public Encoding BodyEncoding { get; set; } = Encoding.UTF8;
        public Encoding SubjectEncoding { get; set; } = Encoding.UTF8;
        public AttachmentCollection Attachments { get; } = new AttachmentCollection();
        public LinkedResourceCollection LinkedResources { get; } = new LinkedResourceCollection();
        public AlternateViewCollection AlternateViews { get; } = new AlternateViewCollection();

        public void SetHtmlBody(string html) => HtmlBody = html;
        public void SetHtmlBody(string html, bool isBodyHtml) => HtmlBody = html;
        public void AddAlternateView(AlternateView view) => AlternateViews.Add(view);
        public void AddAttachment(Attachment attachment) => Attachments.Add(attachment);

        public static MailMessage Load(string fileName) => Load(new MemoryStream(File.ReadAllBytes(fileName)));

        // A stream its writer left at its end is read from its start.
        public static MailMessage Load(Stream stream)
        {
            if (stream.CanSeek && stream.Position == stream.Length) stream.Position = 0;
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            var b = ms.ToArray();
            ms.Position = 0;
            if (b.Length > 8 && BitConverter.ToUInt64(b, 0) == 0xE11AB1A1E011CFD0)
                return FromMime(FromMsg(b));
            int nl = Array.IndexOf(b, (byte)'\n');
            if (nl > 0 && nl < 12 && int.TryParse(Encoding.ASCII.GetString(b, 0, nl).Trim(), out int n) && nl + 1 + n <= b.Length)
                ms = new MemoryStream(b, nl + 1, n);
            return FromMime(MimeMessage.Load(ms));
        }

        // MsgKit's converter rebuilds the headers from the MSG's properties; the original header
        // block, where the MSG keeps one (PR_TRANSPORT_MESSAGE_HEADERS), is put back in their place.
        static MimeMessage FromMsg(byte[] b)
        {
            var eml = new MemoryStream();
            MsgKit.Converter.ConvertMsgToEml(new MemoryStream(b), eml);
            eml.Position = 0;
            var m = MimeMessage.Load(eml);
            using var root = OpenMcdf.RootStorage.Open(new MemoryStream(b), OpenMcdf.StorageModeFlags.None);
            if (!root.ContainsEntry("__substg1.0_007D001F")) return m;
            var s = root.OpenStream("__substg1.0_007D001F");
            var t = new byte[s.Length];
            s.ReadExactly(t);
            var h = MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(Encoding.Unicode.GetString(t).TrimEnd('\0').TrimEnd() + "\r\n\r\n"))).Headers;
            bool Own(Header x) => !x.Field.StartsWith("Content-", StringComparison.OrdinalIgnoreCase) && x.Id != HeaderId.MimeVersion;
            foreach (var x in m.Headers.Where(Own).ToList()) m.Headers.Remove(x);
            foreach (var x in h.Where(Own)) m.Headers.Add(x.Clone());
            return m;
        }

        internal static MailMessage FromMime(MimeMessage m)
        {
            var r = new MailMessage
            {
                hdrs = m.Headers,
                From = m.From.Mailboxes.Select(x => new MailAddress(x)).FirstOrDefault(),
                To = MailAddressCollection.Of(m.To),
                CC = MailAddressCollection.Of(m.Cc),
                Bcc = MailAddressCollection.Of(m.Bcc),
                ReplyToList = MailAddressCollection.Of(m.ReplyTo),
                Subject = m.Subject,
                Date = m.Headers.Contains(HeaderId.Date) ? m.Date.UtcDateTime : default
            };
            if (m.Body != null) r.Walk(m.Body, null);
            return r;
        }

        void Walk(MimeEntity e, Multipart parent)
        {
            if (e is Multipart mp) { foreach (var c in mp) Walk(c, mp); return; }
            bool att = e.ContentDisposition?.Disposition == "attachment";
            if (e is TextPart t && !att)
            {
                if (t.IsHtml && HtmlBody == null) { HtmlBody = t.Text; return; }
                if (t.IsPlain && text == null && parent?.ContentType.MediaSubtype != "related") { text = t.Text; return; }
                if (parent is MultipartAlternative)
                {
                    var v = new AlternateView(); v.Fill(e); AlternateViews.Add(v); return;
                }
            }
            if (parent is MultipartRelated && !att && (e.ContentId != null || e.ContentLocation != null))
            {
                var l = new LinkedResource(); l.Fill(e);
                l.ContentDisposition.FileName = (e as MimePart)?.FileName ?? e.ContentType.Name;
                LinkedResources.Add(l);
                return;
            }
            var a = new Attachment(); a.Fill(e);
            a.Name = (e as MimePart)?.FileName ?? e.ContentType.Name ?? (e is MessagePart m ? (m.Message?.Subject ?? "message") + ".eml" : null);
            a.ContentDisposition.FileName = a.Name;
            a.ContentDisposition.Inline = e.ContentDisposition?.Disposition == "inline";
            if (e.ContentDisposition?.ModificationDate is DateTimeOffset md) a.ContentDisposition.ModificationDate = md.DateTime;
            Attachments.Add(a);
        }

        internal MimeMessage ToMime()
        {
            var m = new MimeMessage();
            foreach (var h in hdrs)
                if (!(h.Field.StartsWith("Content-", StringComparison.OrdinalIgnoreCase) || h.Id is HeaderId.From or HeaderId.To or HeaderId.Cc
                      or HeaderId.Bcc or HeaderId.ReplyTo or HeaderId.Subject or HeaderId.Date or HeaderId.MimeVersion))
                {
                    if (h.Id == HeaderId.MessageId) m.Headers.Remove(HeaderId.MessageId);
                    m.Headers.Add(h.Clone());
                }
            if (From != null) m.From.Add(From.Mb);
            m.To.AddRange(To.Select(x => x.Mb)); m.Cc.AddRange(CC.Select(x => x.Mb));
            m.Bcc.AddRange(Bcc.Select(x => x.Mb)); m.ReplyTo.AddRange(ReplyToList.Select(x => x.Mb));
            if (Subject != null) m.Subject = Subject;
            if (Date != default) m.Date = new DateTimeOffset(DateTime.SpecifyKind(Date, DateTimeKind.Utc));
            MimeEntity body = text != null || HtmlBody == null ? new TextPart("plain") { Text = text ?? "" } : null;
            if (HtmlBody != null)
            {
                MimeEntity h = new TextPart("html") { Text = HtmlBody };
                if (LinkedResources.Count > 0)
                {
                    var rel = new MultipartRelated { h };
                    foreach (var l in LinkedResources) rel.Add(l.ToPart(true, l.ContentDisposition.FileName, default));
                    h = rel;
                }
                body = body == null ? h : new MultipartAlternative { body, h };
            }
            foreach (var v in AlternateViews)
            {
                var p = new TextPart(v.ContentType.MediaType.Split('/').Last()) { Text = v.Text };
                if (body is MultipartAlternative alt) alt.Add(p); else body = new MultipartAlternative { body, p };
            }
            if (Attachments.Count > 0)
            {
                var mixed = new Multipart("mixed") { body };
                foreach (var a in Attachments)
                    mixed.Add(a.ToPart(a.ContentDisposition.Inline, a.Name ?? a.ContentDisposition.FileName, a.ContentDisposition.ModificationDate));
                body = mixed;
            }
            m.Body = body;
            return m;
        }

        internal byte[] ToEml(bool unix = false)
        {
            var ms = new MemoryStream();
            ToMime().WriteTo(Fo(unix), ms);
            return ms.ToArray();
        }

        static FormatOptions Fo(bool unix)
        {
            var fo = FormatOptions.Default.Clone();
            fo.NewLineFormat = unix ? NewLineFormat.Unix : NewLineFormat.Dos;
            return fo;
        }

        internal MailMessage Clone() => FromMime(MimeMessage.Load(new MemoryStream(ToEml())));

        public void Save(string fileName, SaveOptions options)
        {
            using var fs = File.Create(fileName);
            Save(fs, options);
        }

        public void Save(Stream stream, SaveOptions options)
        {
            byte[] b;
            switch (options.Type)
            {
                case MailMessageSaveType.OutlookMessageFormatUnicode:
                    MsgKit.Converter.ConvertEmlToMsg(new MemoryStream(ToEml()), stream);
                    return;
                case MailMessageSaveType.EmlxFormat:
                    b = ToEml(true);
                    var plist = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<!DOCTYPE plist PUBLIC \"-//Apple//DTD PLIST 1.0//EN\" " +
                        "\"http://www.apple.com/DTDs/PropertyList-1.0.dtd\">\n<plist version=\"1.0\">\n<dict>\n\t<key>date-received</key>\n\t<integer>" +
                        (Date == default ? 0 : new DateTimeOffset(DateTime.SpecifyKind(Date, DateTimeKind.Utc)).ToUnixTimeSeconds()) +
                        "</integer>\n\t<key>flags</key>\n\t<integer>0</integer>\n\t<key>subject</key>\n\t<string>" +
                        WebUtility.HtmlEncode(Subject ?? "") + "</string>\n</dict>\n</plist>\n";
                    stream.Write(Encoding.ASCII.GetBytes(b.Length.ToString().PadRight(10) + "\n"));
                    stream.Write(b);
                    stream.Write(Encoding.UTF8.GetBytes(plist));
                    return;
                case MailMessageSaveType.MHtmlFromat:
                    var m = new MimeMessage();
                    if (From != null) m.From.Add(From.Mb);
                    m.To.AddRange(To.Select(x => x.Mb));
                    m.Subject = Subject ?? "";
                    if (Date != default) m.Date = new DateTimeOffset(DateTime.SpecifyKind(Date, DateTimeKind.Utc));
                    var rel = new MultipartRelated { new TextPart("html") { Text = Page(false) } };
                    foreach (var l in LinkedResources) rel.Add(l.ToPart(true, l.ContentDisposition.FileName, default));
                    m.Body = rel;
                    m.WriteTo(Fo(false), stream);
                    return;
                case MailMessageSaveType.HtmlFormat:
                    stream.Write(Encoding.UTF8.GetBytes(Page(true)));
                    return;
                default:
                    b = ToEml();
                    stream.Write(b);
                    return;
            }
        }

        // The HTML page of HTML and MHTML output: a header block, then the body; inline images
        // become data: URIs in plain HTML, which has no place for them otherwise.
        string Page(bool inlineImages)
        {
            string E(string s) => WebUtility.HtmlEncode(s ?? "");
            var head = new StringBuilder("<div><b>From:</b> " + E(From?.ToString()) + "<br>\n<b>Sent:</b> " + (Date == default ? "" : Date.ToString("R")) +
                "<br>\n<b>To:</b> " + E(To.ToString()) + "<br>\n");
            if (CC.Count > 0) head.Append("<b>Cc:</b> " + E(CC.ToString()) + "<br>\n");
            head.Append("<b>Subject:</b> " + E(Subject) + "</div><hr>\n");
            var html = HtmlBody ?? "<pre>" + E(text) + "</pre>";
            if (inlineImages)
                foreach (var l in LinkedResources.Where(x => x.ContentId != null))
                    html = html.Replace("cid:" + l.ContentId, "data:" + l.ContentType.MediaType + ";base64," + Convert.ToBase64String(l.Bytes()));
            var body = Regex.Match(html, "<body[^>]*>", RegexOptions.IgnoreCase);
            return body.Success ? html.Insert(body.Index + body.Length, head.ToString())
                : "<html><head><meta charset=\"utf-8\"><title>" + E(Subject) + "</title></head><body>" + head + html + "</body></html>";
        }
    }
}
