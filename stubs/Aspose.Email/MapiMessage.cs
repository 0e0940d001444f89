// Stand-in for Aspose.Email.Mapi's MapiMessage and MapiAttachment (with their property bag,
// MapiPropertyTag, BodyContentType, MapiMessageFlags, the conversion options, ContainerClass and
// AddressTypes; paid, not to be had), with the members the code calls only. A MapiMessage keeps
// the MailMessage stand-in it was made from plus its own attachment list, flags and body type;
// Load reads MSG (through MsgKit's converter) or EML. ToMapiMessageItem gives a MapiCalendar for
// a message that carries a text/calendar part, else the message itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Aspose.Email.Mapi
{
    public enum BodyContentType { PlainText, Html, Rtf }

    [Flags]
    public enum MapiMessageFlags { None = 0, msgflagRead = 1, Read = 1, MSGFLAG_READ = 1, msgflagUnmodified = 2, msgflagUnsent = 8 }

    public static class MapiPropertyTag
    {
        public const long PR_ATTACH_METHOD = 0x37050003, PR_ATTACH_FLAGS = 0x37140003,
            PR_ATTACH_MIME_TAG = 0x370E001E, PR_ATTACH_MIME_TAG_W = 0x370E001F,
            PR_ATTACH_CONTENT_ID = 0x3712001E, PR_ATTACH_CONTENT_ID_W = 0x3712001F,
            PR_CONTENT_BASE = 0x3711001E, PR_CONTENT_LOCATION = 0x3713001E;
    }

    public static class ContainerClass
    {
        public const string Contact = "IPF.Contact", Appointment = "IPF.Appointment", Task = "IPF.Task", Note = "IPF.Note";
    }

    public static class AddressTypes
    {
        public const string Email = "SMTP";
    }

    public class MapiConversionOptions
    {
        public static MapiConversionOptions UnicodeFormat => new MapiConversionOptions();
    }

    public class MailConversionOptions
    {
        public bool ConvertAsTnef { get; set; }
    }

    public class MapiProperty
    {
        readonly object value;
        public MapiProperty(object value) { this.value = value; }
        public string GetString() => value?.ToString();
        public long GetLong() => Convert.ToInt64(value);
    }

    public class MapiPropertyCollection : Dictionary<long, MapiProperty> { }

    public interface IMapiMessageItem { }

    public class MapiAttachment
    {
        internal byte[] Data = new byte[0];
        internal bool Inline;
        internal string ContentId, MediaType;

        public string LongFileName { get; set; }
        public string FileName { get; set; }
        public string DisplayName { get; set; }
        public string Extension => LongFileName != null ? Path.GetExtension(LongFileName) : null;
        public string MimeTag => MediaType;
        public MapiPropertyCollection Properties { get; } = new MapiPropertyCollection();

        internal static MapiAttachment Of(AttachmentBase a, string name, bool inline, string location)
        {
            var r = new MapiAttachment { Data = a.Bytes(), Inline = inline, ContentId = a.ContentId, MediaType = a.ContentType.MediaType };
            r.LongFileName = r.FileName = r.DisplayName = string.IsNullOrEmpty(name) ? null : name;
            r.Properties[MapiPropertyTag.PR_ATTACH_METHOD] = new MapiProperty(a.ContentType.MediaType == "message/rfc822" ? 5L : 1L);
            r.Properties[MapiPropertyTag.PR_ATTACH_FLAGS] = new MapiProperty(inline ? 4L : 0L);
            r.Properties[MapiPropertyTag.PR_ATTACH_MIME_TAG_W] = new MapiProperty(r.MediaType);
            if (a.ContentId != null) r.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID_W] = new MapiProperty(a.ContentId);
            if (location != null) r.Properties[MapiPropertyTag.PR_CONTENT_LOCATION] = new MapiProperty(location);
            return r;
        }

        public long? GetPropertyLong(long tag) => Properties.TryGetValue(tag, out var p) ? p.GetLong() : null;
        public void Save(string fileName) => File.WriteAllBytes(fileName, Data);
        public void Save(Stream stream) => stream.Write(Data, 0, Data.Length);
    }

    public class MapiAttachmentCollection : List<MapiAttachment> { }

    public class MapiMessage : IMapiMessageItem
    {
        MailMessage m = new MailMessage();
        BodyContentType? bodyType;

        public MapiAttachmentCollection Attachments { get; } = new MapiAttachmentCollection();
        public MapiMessageFlags Flags { get; private set; }
        public string Subject => m.Subject;
        public string Body { get => m.Body; set => m.Body = value; }
        public string BodyHtml => m.HtmlBody ?? "";
        public BodyContentType BodyType => bodyType ?? m.BodyType;
        public DateTime DeliveryTime => m.Date;
        public string SenderEmailAddress => m.From?.Address;
        public string DisplayTo => Names(m.To);
        public string DisplayCc => Names(m.CC);
        static string Names(MailAddressCollection c) => string.Join("; ", c.Select(a => a.DisplayName.Length > 0 ? a.DisplayName : a.Address));

        public void SetMessageFlags(MapiMessageFlags flags) => Flags = flags;

        public void SetBodyContent(string content, BodyContentType type)
        {
            bodyType = type;
            if (type == BodyContentType.Html) m.HtmlBody = content; else m.Body = content;
        }

        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options)
        {
            var r = new MapiMessage { m = message.Clone() };
            foreach (var a in r.m.Attachments) r.Attachments.Add(MapiAttachment.Of(a, a.Name, a.ContentDisposition.Inline, null));
            foreach (var l in r.m.LinkedResources) r.Attachments.Add(MapiAttachment.Of(l, l.ContentDisposition.FileName ?? l.ContentType.Name, true, null));
            return r;
        }

        public static MapiMessage Load(string fileName) => FromMailMessage(MailMessage.Load(fileName), null);
        public static MapiMessage Load(Stream stream) => FromMailMessage(MailMessage.Load(stream), null);

        public MailMessage ToMailMessage(MailConversionOptions options)
        {
            var r = m.Clone();
            r.Attachments.Clear();
            r.LinkedResources.Clear();
            foreach (var a in Attachments)
            {
                var ct = new Mime.ContentType { MediaType = a.MediaType ?? "application/octet-stream", Name = a.LongFileName };
                if (a.Inline && a.ContentId != null)
                {
                    var l = new LinkedResource { ContentStream = new MemoryStream(a.Data), ContentType = ct, ContentId = a.ContentId };
                    l.ContentDisposition.FileName = a.LongFileName;
                    r.LinkedResources.Add(l);
                }
                else
                {
                    var x = new Attachment { Name = a.LongFileName, ContentStream = new MemoryStream(a.Data), ContentType = ct, ContentId = a.ContentId };
                    x.ContentDisposition.FileName = a.LongFileName;
                    r.Attachments.Add(x);
                }
            }
            return r;
        }

        public IMapiMessageItem ToMapiMessageItem()
        {
            var cal = m.AlternateViews.Cast<AttachmentBase>().Concat(m.Attachments)
                .FirstOrDefault(a => a.ContentType.MediaType == "text/calendar");
            return cal == null ? this : MapiCalendar.FromIcs(Encoding.UTF8.GetString(cal.Bytes()), m);
        }
    }
}
