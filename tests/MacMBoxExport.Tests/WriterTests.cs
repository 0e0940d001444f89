using System.Buffers.Binary;
using System.Globalization;
using System.Text;
using System.Xml;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using MimeKit;
using Xunit;

namespace MacMBoxExport.Tests;

// Messages made here as .eml files and loaded as the window loads a source item: the MailMessage,
// then its MapiMessage.
public static class Mails
{
    public static readonly byte[] Report = Encoding.ASCII.GetBytes("%PDF-1.4 report bytes");

    public static (MailMessage mail, MapiMessage mapi) Eml(string dir, string from, string subject, int day, string text, string html = null,
        string cc = null, params (string name, byte[] data)[] atts)
    {
        var b = new BodyBuilder { TextBody = text, HtmlBody = html };
        foreach (var a in atts) b.Attachments.Add(a.name, a.data);
        var m = new MimeMessage { Subject = subject, Date = new DateTimeOffset(2024, 3, day, 9, 7, 2, TimeSpan.Zero), Body = b.ToMessageBody() };
        m.From.Add(MailboxAddress.Parse(from));
        m.To.Add(MailboxAddress.Parse("Bob Roe <bob@example.com>"));
        if (cc != null) m.Cc.Add(MailboxAddress.Parse(cc));
        string path = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".eml");
        m.WriteTo(path);
        var mail = MailMessage.Load(path);
        return (mail, MapiMessage.FromMailMessage(mail, MapiConversionOptions.UnicodeFormat));
    }

    // One with an attachment and a Cc, one with an empty subject (HTML only), one plain.
    public static (MailMessage mail, MapiMessage mapi)[] Three(string dir) => new[]
    {
        Eml(dir, "Ann Lee <ann@example.com>", "Q1: report", 5, "Hello Bob,\nthe report is attached.", cc: "cid@example.com", atts: ("report.pdf", Report)),
        Eml(dir, "bob@example.com", "", 6, null, "<p>No subject here</p>"),
        Eml(dir, "Cid Poe <cid@example.com>", "Lunch", 7, "Noon?\nFrom here on, the usual place."),
    };
}

// The part-001 writers, called as the window calls them, each output opened and read back. The writers log
// their failures under HOME (LogDll), so they run apart from the tests that move HOME.
[Collection("HOME")]
public class WriterTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("mbx-w-").FullName;
    readonly MailboxExporter ex = new MailboxExporter();
    readonly (MailMessage mail, MapiMessage mapi)[] m;

    public WriterTests()
    {
        m = Mails.Three(dir);
        Directory.CreateDirectory(Path.Combine(dir, "Inbox"));
    }

    public void Dispose() => Directory.Delete(dir, true);

    string In(params string[] parts) => Path.Combine(new[] { dir }.Concat(parts).ToArray());

    [Fact]
    public void EmlAndEmlxGoToFreeNamesAndReadBack()
    {
        string a = null, b = null, c = null, staging = null;
        ex.ResolveEmlFilePath(ref a, dir, "Inbox", "same", 0, ref staging, 1);
        ex.SaveMessageAsEmlOrEmlx(1, ref m[0].mail, a, staging);
        ex.ResolveEmlFilePath(ref b, dir, "Inbox", "same", 0, ref staging, 1);
        ex.SaveMessageAsEmlOrEmlx(1, ref m[2].mail, b, staging);
        ex.ResolveEmlFilePath(ref c, dir, "Inbox", "empty", 0, ref staging, 2);
        ex.SaveMessageAsEmlOrEmlx(2, ref m[1].mail, c, staging);

        Assert.Equal(new[] { In("Inbox", "same.eml"), In("Inbox", "same_1.eml"), In("Inbox", "empty.emlx") }, new[] { a, b, c });
        var first = MimeMessage.Load(a);
        Assert.Equal("Q1: report", first.Subject);
        var ms = new MemoryStream();
        ((MimePart)first.Attachments.Single()).Content.DecodeTo(ms);
        Assert.Equal(Mails.Report, ms.ToArray());
        Assert.Equal("Lunch", MimeMessage.Load(b).Subject);
        // EMLX: a byte-count line, the message, then Apple's property list; the staging MSG is gone.
        var x = File.ReadAllBytes(c);
        int nl = Array.IndexOf(x, (byte)'\n');
        var emlx = MimeMessage.Load(new MemoryStream(x, nl + 1, int.Parse(Encoding.ASCII.GetString(x, 0, nl))));
        Assert.Contains("No subject here", emlx.HtmlBody);
        Assert.Equal(3, Directory.GetFiles(In("Inbox")).Length);

        // A name too long for the folder is shortened; the EMLX's staging MSG is shortened with it.
        string d = null;
        ex.ResolveEmlFilePath(ref d, dir, "Inbox", new string('n', 300), 0, ref staging, 2);
        ex.SaveMessageAsEmlOrEmlx(2, ref m[1].mail, d, staging);
        Assert.True(File.Exists(d));
    }

    [Fact]
    public void MsgReadsBackWithOpenMcdf()
    {
        string p = null;
        ex.ResolveMsgFilePath(ref p, dir, "Inbox", "q1", 4);
        ex.SaveMessageAsMsg(ref m[0].mail, p);
        Assert.Equal(In("Inbox", "q1.msg"), p);
        using var root = OpenMcdf.RootStorage.OpenRead(p);
        string U(OpenMcdf.Storage s, string name)
        {
            using var st = s.OpenStream(name);
            var b = new byte[st.Length];
            st.ReadExactly(b);
            return Encoding.Unicode.GetString(b).TrimEnd('\0');
        }
        Assert.Equal("Q1: report", U(root, "__substg1.0_0037001F"));
        Assert.Equal("report.pdf", U(root.OpenStorage("__attach_version1.0_#00000000"), "__substg1.0_3707001F"));
    }

    [Fact]
    public void VCardHoldsTheContact()
    {
        var c = new MapiContact { NameInfo = { GivenName = "Ann", Surname = "Lee", DisplayName = "Ann Lee" }, Telephones = { MobileTelephoneNumber = "+1 555 0100" } };
        c.ElectronicAddresses.Email1 = new MapiContactElectronicAddress("Ann Lee", "SMTP", "ann@example.com");
        ex.SaveContactAsVCard(ref c, In("ann.vcf"));
        var lines = File.ReadAllLines(In("ann.vcf"));
        Assert.Equal(new[] { "BEGIN:VCARD", "END:VCARD" }, new[] { lines[0], lines[^1] });
        Assert.Contains("FN:Ann Lee", lines);
        Assert.Contains("EMAIL;TYPE=INTERNET:ann@example.com", lines);
        Assert.Contains("TEL;TYPE=CELL:+1 555 0100", lines);
    }

    [Fact]
    public void CsvRowsOfMailContactAndCalendar()
    {
        static string[] Fields(string row)
        {
            using var r = CsvHelper.CsvReader.Create(new StringReader(row), new CsvHelper.CsvReaderOptions { HasHeader = false, AllowLineBreaksInQuotes = true });
            r.Read();
            return Enumerable.Range(0, r.FieldCount).Select(r.GetString).ToArray();
        }
        string att = Directory.CreateDirectory(In("Inbox_Attachments")).FullName;
        var r0 = Fields(ex.GetCSVStringFromEmail(m[0].mapi, m[0].mail, att));
        var r1 = Fields(ex.GetCSVStringFromEmail(m[1].mapi, m[1].mail, att));
        // date, subject, body, sender, To, Cc, attachments, [attachment folder], and the row's closing comma
        Assert.Equal(new[] { "Q1: report", "ann@example.com", "Bob Roe", "cid@example.com", "report.pdf|", att, "" }, r0.Where((_, i) => i != 0 && i != 2));
        Assert.StartsWith("Hello Bob,", r0[2]);
        Assert.Equal(Mails.Report, File.ReadAllBytes(Path.Combine(att, "report.pdf")));
        Assert.Equal(new[] { "", "bob@example.com", "" }, new[] { r1[1], r1[3], r1[6] });
        Assert.Equal(9, r1.Length);

        var contact = new MapiContact { NameInfo = { GivenName = "Ann", Surname = "Lee" }, ProfessionalInfo = { CompanyName = "Example" } };
        contact.ElectronicAddresses.Email1 = new MapiContactElectronicAddress("Ann Lee", "SMTP", "ann@example.com");
        var c = Fields(ex.GetCSVString(contact));
        Assert.Equal(new[] { "Ann", "Lee", "Example" }, new[] { c[1], c[3], c[5] });
        Assert.Contains("ann@example.com", c);

        // The calendar row writes each value as ,value," (its own form, not CSV quoting).
        var cal = new MapiCalendar { Subject = "Team sync", Location = "Room 1", StartDate = new DateTime(2024, 3, 5, 9, 0, 0), EndDate = new DateTime(2024, 3, 5, 10, 0, 0), Categories = new[] { "Work" } };
        Assert.Equal(",Team sync,\"," + cal.StartDate + ",\"," + cal.EndDate + ",\",False,\",false,\",,\"\"\",,\",Work,\",Room 1,\",,\"", ex.GetCalendarCSVString(cal));
    }

    [Fact]
    public void XmlFileIsFilledFromTheShippedTemplateAndLoads()
    {
        string olm = Directory.CreateDirectory(In("olm")).FullName;
        XmlDocument Xml(int i)
        {
            string p = Path.Combine(olm, "message_" + i + ".xml");
            ex.CreateXMLFile(m[i].mail, m[i].mapi, p, olm, dir);
            var d = new XmlDocument();
            d.Load(p);
            return d;
        }
        var a = Xml(0);
        var b = Xml(1);
        string V(XmlDocument d, string path) => d.SelectSingleNode(path).InnerText;
        Assert.Equal("Q1: report", V(a, "//subject/value"));
        Assert.Equal("ann@example.com", V(a, "//fromcolumns/entity/address/value"));
        Assert.Equal("bob@example.com", V(a, "//senttocolumns/entity/address/value"));
        Assert.Equal("cid@example.com", V(a, "//cccolumns/entity/address/value"));
        Assert.Equal("2024-3-5T9:7:2", V(a, "//sentTime/value"));
        Assert.StartsWith("Hello Bob,", V(a, "//mail_body/field_values"));
        Assert.Equal("", V(b, "//subject/value"));
        Assert.Contains("No subject here", V(b, "/cdoc/field_values"));
    }

    [Fact]
    public void OlmContainerHoldsEachEntryWithNameSizeAndCrc()
    {
        string src = Directory.CreateDirectory(In("ann@example.com", "Local")).Parent.FullName, olm = In("archive.olm");
        File.WriteAllText(Path.Combine(src, "a.txt"), "123456789");
        File.WriteAllText(Path.Combine(src, "Local", "message_0.xml"), "<x/>");
        File.WriteAllText(Path.Combine(src, "Local", "résumé.txt"), "x");
        ex.CreateOLMFile(src, olm);

        // Each entry: 0x100 + 0x14 zero bytes, CRC-32 (big-endian), 0x14 zeros, name length (little-endian),
        // a zero, the name, two zeros, size, 4 zeros, size, 4 zeros, data. The trailer gives the count and
        // where the entry table starts.
        var b = File.ReadAllBytes(olm);
        long table = BinaryPrimitives.ReadInt64BigEndian(b.AsSpan(b.Length - 37));
        var found = new Dictionary<string, (uint crc, string data)>();
        for (int p = 0; p < table;)
        {
            int n = b[p + 0x12C] | b[p + 0x12D] << 8, size = BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(p + 0x131 + n));
            found[Encoding.UTF8.GetString(b, p + 0x12F, n)] = (BinaryPrimitives.ReadUInt32BigEndian(b.AsSpan(p + 0x114)), Encoding.UTF8.GetString(b, p + 0x141 + n, size));
            p += 0x141 + n + size;
        }
        Assert.Equal(4, BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(b.Length - 53)));
        Assert.Equal((0xCBF43926u, "123456789"), found["a.txt"]);
        Assert.Equal("<x/>", found["Local/message_0.xml"].data);
        Assert.Equal("x", found["Local/résumé.txt"].data);
        Assert.Equal((0u, ""), found["Local/"]);
    }

    [Fact]
    public void PstKeepsTheFolderTreeAndItems()
    {
        PersonalStorage pst = null;
        FolderInfo root = null;
        Assert.Equal(RetValue.MSGTOPST_SUCCESS, ex.CreatePstStore(ref pst, In("out.pst"), ref root, "05-03-2024"));
        ex.InsertFolderSlots(0, 0);
        FolderInfo work = root, contacts = root, archive = root;
        ex.GetOrCreatePstFolderPath("Inbox/Work", ref work, false);
        work.AddMessage(m[0].mapi);
        work.AddMessage(m[2].mapi);
        ex.GetOrCreateTypedPstSubFolder("Contacts", ref contacts, "IPF.Contact");
        contacts.AddMapiMessageItem(new MapiContact { NameInfo = { DisplayName = "Ann Lee" } });
        ex.GetOrCreatePstFolderPathByDelimiter("Archive/2024", ref archive);
        pst.Dispose();

        var back = PersonalStorage.FromFile(In("out.pst"));
        Assert.Equal("05-03-2024_TalsaTix", back.Store.DisplayName);
        Assert.Equal(new[] { "Inbox", "Contacts" }, back.RootFolder.GetSubFolders().Select(f => f.DisplayName));
        Assert.Equal(new[] { "Q1: report", "Lunch" }, back.RootFolder.GetSubFolder("Inbox").GetSubFolder("Work").EnumerateMapiMessages().Select(x => x.Subject));
        Assert.Equal(("IPF.Contact", 1), (back.RootFolder.GetSubFolder("Contacts").ContainerClass, back.RootFolder.GetSubFolder("Contacts").ContentCount));
        Assert.Equal(new[] { ConstantsDll.FIFTEEN }, ex.ExportedStatusList);
        // GetOrCreatePstFolderPathByDelimiter's loop bounds are hidden numbers (IntLookup answers 0), so it walks nothing and adds no folder.
        Assert.Same(root, archive);
    }

    [Fact]
    public void MboxAndThunderbirdFilesHoldEveryMessage()
    {
        string mbox = null, tb = In("Inbox", "Lunch.mbox");
        FileStream fs = null, tfs = null;
        MboxrdStorageWriter w = null, tw = null;
        ex.ResolveMboxFilePath(ref mbox, "Inbox/Work", dir);
        Assert.Equal(In("Inbox", "Work", "Work.mbox"), mbox);
        Assert.Equal(0, ex.OpenMboxWriter(ref fs, mbox, ref w));
        foreach (var x in m) w.WriteMessage(x.mail);
        fs.Close();
        Assert.Equal(0, ex.OpenThunderbirdMboxWriter(ref tfs, tb, ref tw));
        tw.WriteMessage(m[2].mail);
        tfs.Close();

        static List<MimeMessage> Read(string f)
        {
            using var s = File.OpenRead(f);
            var p = new MimeParser(s, MimeFormat.Mbox);
            var l = new List<MimeMessage>();
            while (!p.IsEndOfStream) l.Add(p.ParseMessage());
            return l;
        }
        var all = Read(mbox);
        Assert.Equal(new[] { "Q1: report", "", "Lunch" }, all.Select(x => x.Subject ?? ""));
        Assert.Equal("report.pdf", all[0].Attachments.Single().ContentDisposition.FileName);
        Assert.Single(Read(tb));
        Assert.Contains("\n>From here on", File.ReadAllText(tb));
    }

    [Fact]
    public void MhtmlAndHtmlPagesCarryHeaderBodyAndAttachments()
    {
        string mht = In("Inbox", "empty.mht"), html = In("Inbox", "q1.html"), att = Directory.CreateDirectory(In("Inbox_ATTACHMENTS")).FullName;
        ex.SaveMessageAsMhtml(m[1].mail, mht);
        Assert.Contains("No subject here", MimeMessage.Load(mht).HtmlBody);

        ex.SaveMessageAsHtml(m[0].mail, html);
        ex.WrapMessageFileAsHtmlPage(html, m[0].mapi, m[0].mail, att);
        string page = File.ReadAllText(html);
        Assert.Contains("Subject: Q1: report<br/>", page);
        Assert.Contains("Attachments: report.pdf; <br/>", page);
        Assert.Contains("Hello Bob,", page);
        Assert.Equal(Mails.Report, File.ReadAllBytes(Path.Combine(att, "report.pdf")));
    }

    [Fact]
    public void AttachmentsAreSavedUnderTheirNames()
    {
        string att = Directory.CreateDirectory(In("att")).FullName, body = In("body.html"), parsed = "", page = "";
        File.WriteAllText(body, "<p>original</p>");
        Assert.Equal(1, ex.SaveAttachmentsAndBody(att, m[0].mapi, ref parsed, m[0].mail, body, ref page));
        Assert.Equal(Mails.Report, File.ReadAllBytes(Path.Combine(att, "report.pdf")));
        // The header's labels are hidden strings (""), and Replace("", "") throws, so From and To drop out.
        Assert.EndsWith("Q1: reportreport.pdf<p>original</p>", File.ReadAllText(body));

        // Graph attachments: a second one of the same name gets a counter; a name with a folder part is refused.
        byte[] note = Encoding.ASCII.GetBytes("a note");
        ex.SaveGraphAttachmentToItemFolder(dir, "Sent", "note.txt", new Microsoft.Graph.Models.FileAttachment { ContentBytes = note });
        ex.SaveGraphAttachmentToItemFolder(dir, "Sent", "note.txt", new Microsoft.Graph.Models.FileAttachment { ContentBytes = note });
        ex.SaveGraphAttachmentToItemFolder(dir, "Sent", "../up.txt", new Microsoft.Graph.Models.FileAttachment { ContentBytes = note });
        Assert.Equal(new[] { "note.txt", "note_0.txt" }, Directory.GetFiles(In("Sent")).Select(Path.GetFileName).Order(StringComparer.Ordinal));
        Assert.False(File.Exists(In("up.txt")));
        // The size limit's factors are hidden numbers (0), so no attachment counts as too big.
        Assert.False(ex.CheckSizeAgainstAttachmentLimit(50 << 20, 1));
    }

    [Fact]
    public void AddressesAreAppendedOneLineEach()
    {
        ex.writeEmailAddr(dir, "From.csv", m[0].mail.From);
        ex.writeEmailAddr(dir, "From.csv", m[2].mail.From);
        Assert.Equal(new[] { "", "ann@example.com\"Ann Lee\"Ann Lee <ann@example.com>", "cid@example.com\"Cid Poe\"Cid Poe <cid@example.com>" },
            File.ReadAllLines(In("From.csv")));
    }

    // S = the subject with ':' made a space, F = the sender's text with '"', '<', '>' made spaces.
    [Theory]
    [InlineData(0, 0, "S-05-03-2024")]
    [InlineData(0, 1, "F-05-03-2024")]
    [InlineData(0, 2, "F-S-05-03-2024")]
    [InlineData(0, 3, "S-F-05-03-2024")]
    [InlineData(0, 4, "05-03-2024")]
    [InlineData(0, 5, "2024-03-05-09-07-02")]
    [InlineData(0, 6, "2024-03-05-09-07-02-F-S")]
    [InlineData(0, 7, "2024-03-05-09-07-02-S-F")]
    [InlineData(0, 8, "05-03-2024-F-S")]
    [InlineData(0, 9, "05-03-2024-S-F")]
    [InlineData(0, 10, "7")]
    [InlineData(0, 11, "")]
    [InlineData(1, 3, "-bob@example.com-06-03-2024")]
    public void SavingNameFollowsTheLayout(int i, int layout, string expected)
    {
        Assert.Equal(expected.Replace("S", "Q1  report").Replace("F", " Ann Lee   ann@example.com "), ex.GetSavingName(m[i].mapi, m[i].mail, 7, layout));
    }

    // Every ticked rule must match; the date range runs from its first day through its last.
    [Theory]
    [InlineData(0, "", "", "", 0, true)]
    [InlineData(0, "2024-03-05/2024-03-06", "", "", 0, true)]
    [InlineData(0, "2024-03-01/2024-03-05", "", "", 0, true)]
    [InlineData(0, "2024-03-01/2024-03-04", "", "", 0, false)]
    [InlineData(0, "", "ANN LEE", "", 0, true)]
    [InlineData(0, "", "bob", "", 0, false)]
    [InlineData(0, "", "", "REPORT", 0, true)]
    [InlineData(0, "", "", "Q1: report", 0, true)]
    [InlineData(1, "", "", "report", 0, false)]
    [InlineData(0, "", "", "", 100000, true)]
    [InlineData(0, "", "", "", 100, false)]
    [InlineData(0, "2024-03-05/2024-03-06", "bob", "", 0, false)]
    public void FilterRules(int i, string range, string from, string subject, double size, bool expected)
    {
        var d = range.Split('/').Select(x => x == "" ? default : DateTime.Parse(x, CultureInfo.InvariantCulture)).ToArray();
        Assert.Equal(expected, ex.CheckMessageSave(m[i].mail, range != "", d[0], d[^1], from != "", from, false, subject != "", false, false, false,
            size > 0, subject, size, 0));
    }

    [Fact]
    public void ToFilterMatchesTheTypedAddress()
    {
        ex.ToEmailAddress("bob@example.com");
        Assert.True(ex.CheckMessageSave(m[0].mail, false, default, default, false, "", true, false, false, false, false, false, "", 0, 0));
        ex.ToEmailAddress("ann@example.com");
        Assert.False(ex.CheckMessageSave(m[0].mail, false, default, default, false, "", true, false, false, false, false, false, "", 0, 0));
    }

    [Fact]
    public void AddressListsFindAnEntryHoldingTheAddress()
    {
        ex.ToListF.Add("\"Bob Roe\" <bob@example.com>");
        Assert.True(ex.FindFileInToFList("bob@example.com"));
        Assert.False(ex.FindFileInToFList("ann@example.com"));
        Assert.False(ex.FindFileInFromFList("bob@example.com"));
    }
}
