// Stand-in for Aspose.Email's contact, calendar and task items (Aspose.Email.Mapi MapiContact and
// its property sets, MapiCalendar, MapiTask, MapiRecipient(Collection), MapiElectronicAddress;
// Aspose.Email.Calendar Appointment; paid, not to be had), with the members the code calls only.
// Items keep the values given to them. Save writes vCard 3.0 and iCalendar (RFC 5545) as text,
// and MSG through MsgKit's Contact, Appointment and Task (an appointment's MSG also carries its
// iCalendar text as event.ics, which MapiMessage.Load brings back as a MapiCalendar).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Calendar;
using MK = MsgKit;

namespace Aspose.Email.Mapi
{
    public enum ContactSaveFormat { Msg, VCard }
    public enum TaskSaveFormat { Msg }
    public enum MapiRecipientType { MAPI_ORIG, MAPI_TO, MAPI_CC, MAPI_BCC }
    public enum MapiContactGender { Unspecified, Female, Male }

    public class MapiContactNamePropertySet
    {
        public string DisplayName { get; set; }
        public string GivenName { get; set; }
        public string Surname { get; set; }
        public string MiddleName { get; set; }
        public string Generation { get; set; }
        public string Initials { get; set; }
        public string Nickname { get; set; }
        public string FileUnder { get; set; }
        public string DisplayNamePrefix { get; set; }
    }

    public class MapiContactProfessionalPropertySet
    {
        public string Title { get; set; }
        public string CompanyName { get; set; }
        public string DepartmentName { get; set; }
        public string OfficeLocation { get; set; }
        public string Profession { get; set; }
        public string Assistant { get; set; }
        public string ManagerName { get; set; }
    }

    public class MapiContactPhysicalAddress
    {
        public string Street { get; set; }
        public string City { get; set; }
        public string StateOrProvince { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }

    public class MapiContactPhysicalAddressPropertySet
    {
        public MapiContactPhysicalAddress HomeAddress { get; set; } = new MapiContactPhysicalAddress();
        public MapiContactPhysicalAddress WorkAddress { get; set; } = new MapiContactPhysicalAddress();
        public MapiContactPhysicalAddress OtherAddress { get; set; } = new MapiContactPhysicalAddress();
    }

    public class MapiContactElectronicAddress
    {
        public MapiContactElectronicAddress() { }
        public MapiContactElectronicAddress(string displayName, string addressType, string emailAddress)
        {
            DisplayName = displayName; AddressType = addressType; EmailAddress = emailAddress;
        }
        public string DisplayName { get; set; }
        public string AddressType { get; set; }
        public string EmailAddress { get; set; }
        public string FaxNumber { get; set; }
    }

    public class MapiContactElectronicAddressPropertySet
    {
        public MapiContactElectronicAddress Email1 { get; set; }
        public MapiContactElectronicAddress Email2 { get; set; }
        public MapiContactElectronicAddress Email3 { get; set; }
        public MapiContactElectronicAddress BusinessFax { get; set; } = new MapiContactElectronicAddress { AddressType = "FAX" };
    }

    public class MapiContactTelephonePropertySet
    {
        public string HomeTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
    }

    public class MapiContactPersonalInfoPropertySet
    {
        public string Notes { get; set; }
        public string[] Children { get; set; }
        public string SpouseName { get; set; }
        public string BusinessHomePage { get; set; }
        public string InstantMessagingAddress { get; set; }
        public MapiContactGender Gender { get; set; }
    }

    public class MapiContactEventPropertySet
    {
        public DateTime Birthday { get; set; }
        public DateTime WeddingAnniversary { get; set; }
    }

    public class MapiContact : IMapiMessageItem
    {
        public MapiContactNamePropertySet NameInfo { get; set; } = new MapiContactNamePropertySet();
        public MapiContactProfessionalPropertySet ProfessionalInfo { get; set; } = new MapiContactProfessionalPropertySet();
        public MapiContactPhysicalAddressPropertySet PhysicalAddresses { get; set; } = new MapiContactPhysicalAddressPropertySet();
        public MapiContactElectronicAddressPropertySet ElectronicAddresses { get; set; } = new MapiContactElectronicAddressPropertySet();
        public MapiContactTelephonePropertySet Telephones { get; set; } = new MapiContactTelephonePropertySet();
        public MapiContactPersonalInfoPropertySet PersonalInfo { get; set; } = new MapiContactPersonalInfoPropertySet();
        public MapiContactEventPropertySet Events { get; set; } = new MapiContactEventPropertySet();
        public string[] Categories { get; set; }

        public void Save(string fileName) => Save(fileName, ContactSaveFormat.VCard);
        public void Save(string fileName, ContactSaveFormat format) { using var fs = File.Create(fileName); Save(fs, format); }

        public void Save(Stream stream, ContactSaveFormat format)
        {
            var n = NameInfo; var p = ProfessionalInfo; var t = Telephones; var e = ElectronicAddresses;
            if (format == ContactSaveFormat.Msg)
            {
                var c = new MK.Contact(new MK.Sender(e.Email1?.EmailAddress ?? "", n.DisplayName ?? ""), n.DisplayName ?? "", false, false)
                {
                    GivenName = n.GivenName, SurName = n.Surname, MiddleName = n.MiddleName, Generation = n.Generation, Initials = n.Initials,
                    NickName = n.Nickname, FileUnder = n.FileUnder, Title = p.Title, DepartmentName = p.DepartmentName, Profession = p.Profession,
                    OfficeLocation = p.OfficeLocation, ManagerName = p.ManagerName, MobileTelephoneNumber = t.MobileTelephoneNumber,
                    OfficeTelephoneNumber = t.BusinessTelephoneNumber, SpouseName = PersonalInfo.SpouseName, BodyText = PersonalInfo.Notes,
                    InstantMessagingAddress = PersonalInfo.InstantMessagingAddress
                };
                if (e.Email1 != null) c.Email1 = new MK.Address(e.Email1.EmailAddress, e.Email1.DisplayName);
                if (e.Email2 != null) c.Email2 = new MK.Address(e.Email2.EmailAddress, e.Email2.DisplayName);
                if (e.Email3 != null) c.Email3 = new MK.Address(e.Email3.EmailAddress, e.Email3.DisplayName);
                c.Save(stream);
                return;
            }
            var v = new StringBuilder("BEGIN:VCARD\r\nVERSION:3.0\r\n");
            void L(string name, params string[] vals) { if (vals.Any(x => !string.IsNullOrEmpty(x))) v.Append(name + ":" + string.Join(";", vals.Select(Ics.Esc)) + "\r\n"); }
            L("N", n.Surname, n.GivenName, n.MiddleName, n.DisplayNamePrefix, n.Generation);
            v.Append("FN:" + Ics.Esc(n.DisplayName ?? string.Join(" ", new[] { n.GivenName, n.Surname }.Where(x => !string.IsNullOrEmpty(x)))) + "\r\n");
            L("NICKNAME", n.Nickname);
            L("ORG", p.CompanyName, p.DepartmentName);
            L("TITLE", p.Title);
            L("ROLE", p.Profession);
            foreach (var a in new[] { e.Email1, e.Email2, e.Email3 }) L("EMAIL;TYPE=INTERNET", a?.EmailAddress);
            L("TEL;TYPE=HOME", t.HomeTelephoneNumber); L("TEL;TYPE=HOME", t.Home2TelephoneNumber);
            L("TEL;TYPE=WORK", t.BusinessTelephoneNumber); L("TEL;TYPE=WORK", t.Business2TelephoneNumber);
            L("TEL;TYPE=CELL", t.MobileTelephoneNumber); L("TEL", t.OtherTelephoneNumber); L("TEL;TYPE=WORK,FAX", e.BusinessFax?.FaxNumber);
            foreach (var (k, a) in new[] { ("WORK", PhysicalAddresses.WorkAddress), ("HOME", PhysicalAddresses.HomeAddress), ("POSTAL", PhysicalAddresses.OtherAddress) })
                if (a != null) L("ADR;TYPE=" + k, "", "", a.Street, a.City, a.StateOrProvince, a.PostalCode, a.Country);
            if (Events.Birthday != default) v.Append("BDAY:" + Events.Birthday.ToString("yyyy-MM-dd") + "\r\n");
            if (Events.WeddingAnniversary != default) v.Append("ANNIVERSARY:" + Events.WeddingAnniversary.ToString("yyyy-MM-dd") + "\r\n");
            L("URL", PersonalInfo.BusinessHomePage);
            L("X-SPOUSE", PersonalInfo.SpouseName);
            L("IMPP", PersonalInfo.InstantMessagingAddress);
            L("NOTE", PersonalInfo.Notes);
            if (Categories?.Length > 0) v.Append("CATEGORIES:" + string.Join(",", Categories.Select(Ics.Esc)) + "\r\n");
            v.Append("END:VCARD\r\n");
            stream.Write(Encoding.UTF8.GetBytes(v.ToString()));
        }
    }

    public class MapiRecipient
    {
        public string EmailAddress { get; set; }
        public string DisplayName { get; set; }
        public MapiRecipientType RecipientType { get; set; }
    }

    public class MapiRecipientCollection : List<MapiRecipient>
    {
        public void Add(string emailAddress, string displayName, MapiRecipientType type) =>
            Add(new MapiRecipient { EmailAddress = emailAddress, DisplayName = displayName, RecipientType = type });
    }

    public class MapiElectronicAddress
    {
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
    }

    public class MapiCalendarAttendees
    {
        public MapiRecipientCollection AppointmentRecipients { get; set; } = new MapiRecipientCollection();
        public bool ResponseRequested { get; set; }
    }

    public class MapiCalendarTimeZone
    {
        public string KeyName { get; set; }
    }

    // RecurrencePattern holds the RRULE value, null when the item does not repeat.
    public class MapiCalendarEventRecurrence
    {
        public string RecurrencePattern { get; set; }
    }

    public class MapiCalendar : IMapiMessageItem
    {
        public string Subject { get; set; }
        public string Location { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsAllDay { get; set; }
        public string Body { get; private set; }
        public string BodyHtml { get; private set; }
        public BodyContentType BodyType { get; private set; }
        public MapiElectronicAddress Organizer { get; set; }
        public MapiCalendarAttendees Attendees { get; set; } = new MapiCalendarAttendees();
        public MapiRecipientCollection Recipients { get; } = new MapiRecipientCollection();
        public string[] Categories { get; set; } = new string[0];
        public MapiCalendarTimeZone StartDateTimeZone { get; set; } = new MapiCalendarTimeZone();
        public MapiCalendarTimeZone EndDateTimeZone { get; set; } = new MapiCalendarTimeZone();
        public bool ReminderSet { get; set; }
        public int ReminderDelta { get; set; }
        public string ReminderFileParameter { get; set; }
        public string Billing { get; set; }
        public string Mileage { get; set; }
        public MapiCalendarEventRecurrence Recurrence { get; set; } = new MapiCalendarEventRecurrence();

        public void SetBodyContent(string content, BodyContentType type)
        {
            BodyType = type;
            if (type == BodyContentType.Html) { BodyHtml = content; Body = MailMessage.HtmlText(content); }
            else Body = content;
        }

        internal string ToIcs(string method) => Ics.Write(method, Subject, Location, Body, StartDate, EndDate, IsAllDay, Organizer?.DisplayName,
            Organizer?.EmailAddress, Attendees.AppointmentRecipients.Select(r => (r.DisplayName, r.EmailAddress)), Categories,
            Recurrence?.RecurrencePattern, ReminderSet ? ReminderDelta : -1);

        internal static MapiCalendar FromIcs(string ics, MailMessage m)
        {
            var p = Ics.Read(ics);
            var c = new MapiCalendar
            {
                Subject = Ics.Get(p, "SUMMARY") ?? m?.Subject, Location = Ics.Get(p, "LOCATION"),
                StartDate = Ics.Date(p, "DTSTART", out bool allDay), EndDate = Ics.Date(p, "DTEND", out _), IsAllDay = allDay
            };
            c.SetBodyContent(Ics.Get(p, "DESCRIPTION") ?? m?.Body, BodyContentType.PlainText);
            var org = p.GetValueOrDefault("ORGANIZER")?.FirstOrDefault();
            if (org != null) c.Organizer = new MapiElectronicAddress { DisplayName = Ics.Param(org.Value.prm, "CN"), EmailAddress = Ics.Mailto(org.Value.val) };
            foreach (var a in p.GetValueOrDefault("ATTENDEE") ?? new List<(string, string)>())
                c.Attendees.AppointmentRecipients.Add(Ics.Mailto(a.val), Ics.Param(a.prm, "CN"), MapiRecipientType.MAPI_TO);
            c.Recipients.AddRange(c.Attendees.AppointmentRecipients);
            var cat = Ics.Get(p, "CATEGORIES");
            if (cat != null) c.Categories = cat.Split(',');
            c.Recurrence.RecurrencePattern = Ics.Get(p, "RRULE");
            var trig = Ics.Get(p, "TRIGGER");
            if (trig != null) { c.ReminderSet = true; c.ReminderDelta = (int)Math.Abs(System.Xml.XmlConvert.ToTimeSpan(trig.TrimStart('-')).TotalMinutes); }
            return c;
        }

        public void Save(string fileName) => Save(fileName, AppointmentSaveFormat.Ics);
        public void Save(string fileName, AppointmentSaveFormat format) { using var fs = File.Create(fileName); Save(fs, format); }

        public void Save(Stream stream, AppointmentSaveFormat format)
        {
            var ics = Encoding.UTF8.GetBytes(ToIcs(null));
            if (format == AppointmentSaveFormat.Ics) { stream.Write(ics); return; }
            var a = new MK.Appointment(new MK.Sender(Organizer?.EmailAddress ?? "", Organizer?.DisplayName ?? ""), Subject ?? "", false)
            {
                Location = Location, AllDay = IsAllDay, MeetingStart = StartDate, MeetingEnd = EndDate, BodyText = Body, BodyHtml = BodyHtml
            };
            foreach (var r in Attendees.AppointmentRecipients) a.Recipients.AddTo(r.EmailAddress, r.DisplayName);
            a.Attachments.Add(new MemoryStream(ics), "event.ics", -1, false, null);
            a.Save(stream);
        }
    }

    public class MapiTask : IMapiMessageItem
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }

        public void Save(string fileName, TaskSaveFormat format)
        {
            var t = new MK.Task(new MK.Sender("", ""), Subject ?? "", false) { BodyText = Body };
            if (StartDate != default) t.StartDate = StartDate;
            if (DueDate != default) t.DueDate = DueDate;
            t.Save(fileName);
        }
    }

    // iCalendar text, written and read for the few properties the items keep.
    static class Ics
    {
        internal static string Esc(string s) => (s ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        static string Unesc(string s) => s.Replace("\\n", "\n").Replace("\\N", "\n").Replace("\\;", ";").Replace("\\,", ",").Replace("\\\\", "\\");
        static string D(DateTime d, bool allDay) => allDay ? ";VALUE=DATE:" + d.ToString("yyyyMMdd") : ":" + d.ToString("yyyyMMdd'T'HHmmss") + (d.Kind == DateTimeKind.Utc ? "Z" : "");

        internal static string Write(string method, string summary, string location, string description, DateTime start, DateTime end, bool allDay,
            string orgName, string orgAddr, IEnumerable<(string name, string addr)> attendees, string[] categories, string rrule, int reminder)
        {
            var s = new StringBuilder("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//MacMBoxExport//Aspose.Email stand-in//EN\r\n");
            if (method != null) s.Append("METHOD:" + method + "\r\n");
            s.Append("BEGIN:VEVENT\r\nUID:" + Guid.NewGuid() + "\r\nDTSTAMP:" + DateTime.UtcNow.ToString("yyyyMMdd'T'HHmmss'Z'") + "\r\n");
            s.Append("DTSTART" + D(start, allDay) + "\r\nDTEND" + D(end, allDay) + "\r\n");
            s.Append("SUMMARY:" + Esc(summary) + "\r\n");
            if (location != null) s.Append("LOCATION:" + Esc(location) + "\r\n");
            if (description != null) s.Append("DESCRIPTION:" + Esc(description) + "\r\n");
            if (orgAddr != null) s.Append("ORGANIZER" + (string.IsNullOrEmpty(orgName) ? "" : ";CN=\"" + orgName + "\"") + ":mailto:" + orgAddr + "\r\n");
            foreach (var a in attendees)
                s.Append("ATTENDEE" + (string.IsNullOrEmpty(a.name) ? "" : ";CN=\"" + a.name + "\"") + ";ROLE=REQ-PARTICIPANT;RSVP=TRUE:mailto:" + a.addr + "\r\n");
            if (categories?.Length > 0) s.Append("CATEGORIES:" + string.Join(",", categories.Select(Esc)) + "\r\n");
            if (rrule != null) s.Append("RRULE:" + rrule + "\r\n");
            if (reminder >= 0) s.Append("BEGIN:VALARM\r\nACTION:DISPLAY\r\nTRIGGER:-PT" + reminder + "M\r\nEND:VALARM\r\n");
            return s.Append("END:VEVENT\r\nEND:VCALENDAR\r\n").ToString();
        }

        // The properties of the first VEVENT, by name, each with its parameters and value.
        internal static Dictionary<string, List<(string prm, string val)>> Read(string text)
        {
            var r = new Dictionary<string, List<(string, string)>>();
            bool inEvent = false;
            foreach (var line in text.Replace("\r\n ", "").Replace("\r\n\t", "").Replace("\n ", "").Split('\n').Select(x => x.TrimEnd('\r')))
            {
                if (line == "BEGIN:VEVENT") { inEvent = true; continue; }
                if (line == "END:VEVENT") break;
                int q = 0, colon = -1;
                for (int i = 0; i < line.Length && colon < 0; i++) { if (line[i] == '"') q ^= 1; else if (line[i] == ':' && q == 0) colon = i; }
                if (!inEvent || colon < 0) continue;
                var head = line.Substring(0, colon); int semi = head.IndexOf(';');
                var name = (semi < 0 ? head : head.Substring(0, semi)).ToUpperInvariant();
                if (!r.ContainsKey(name)) r[name] = new List<(string, string)>();
                r[name].Add((semi < 0 ? "" : head.Substring(semi + 1), line.Substring(colon + 1)));
            }
            return r;
        }

        internal static string Get(Dictionary<string, List<(string prm, string val)>> p, string name) =>
            p.TryGetValue(name, out var l) ? Unesc(l[0].val) : null;

        internal static DateTime Date(Dictionary<string, List<(string prm, string val)>> p, string name, out bool dateOnly)
        {
            var v = p.TryGetValue(name, out var l) ? l[0].val : null;
            dateOnly = v?.Length == 8;
            if (v == null) return default;
            var d = DateTime.ParseExact(v.TrimEnd('Z'), dateOnly ? "yyyyMMdd" : "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture);
            return v.EndsWith("Z") ? DateTime.SpecifyKind(d, DateTimeKind.Utc) : d;
        }

        internal static string Param(string prms, string key) =>
            prms.Split(';').Select(x => x.Split('=', 2)).Where(x => x.Length == 2 && x[0].Equals(key, StringComparison.OrdinalIgnoreCase))
                .Select(x => x[1].Trim('"')).FirstOrDefault();

        internal static string Mailto(string v) => v.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? v.Substring(7) : v;
    }
}

namespace Aspose.Email.Calendar
{
    using Aspose.Email.Mapi;

    public enum AppointmentSaveFormat { Ics, Msg }

    public class Appointment
    {
        public Appointment(string location, DateTime startDate, DateTime endDate, MailAddress organizer, MailAddressCollection attendees)
        {
            Location = location; StartDate = startDate; EndDate = endDate; Organizer = organizer; Attendees = attendees ?? new MailAddressCollection();
        }
        public string Location { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public MailAddress Organizer { get; set; }
        public MailAddressCollection Attendees { get; set; }
        // The RRULE value, null when the appointment does not repeat.
        public string Recurrence { get; set; }

        public static Appointment Load(string fileName)
        {
            var c = MapiCalendar.FromIcs(File.ReadAllText(fileName), null);
            var a = new Appointment(c.Location, c.StartDate, c.EndDate, c.Organizer?.EmailAddress is string o ? new MailAddress(o, c.Organizer.DisplayName) : null,
                new MailAddressCollection()) { Summary = c.Subject, Description = c.Body, Recurrence = c.Recurrence.RecurrencePattern };
            foreach (var r in c.Attendees.AppointmentRecipients) a.Attendees.Add(new MailAddress(r.EmailAddress, r.DisplayName));
            return a;
        }

        public AlternateView RequestApointment()
        {
            var ics = Ics.Write("REQUEST", Summary, Location, Description, StartDate, EndDate, false, Organizer?.DisplayName, Organizer?.Address,
                Attendees.Select(a => (a.DisplayName, a.Address)), null, Recurrence, -1);
            return new AlternateView
            {
                ContentStream = new MemoryStream(Encoding.UTF8.GetBytes(ics)),
                ContentType = new Mime.ContentType { MediaType = "text/calendar" }
            };
        }
    }
}
