using System.Text;
using Aspose.Email;
using Aspose.Email.Mapi;
using DocumentFormat.OpenXml.Packaging;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Writer;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Xunit;

namespace MacMBoxExport.Tests;

// PDF, DOCX and DOC output of MailboxExporter, called as the window calls them and read back with PdfPig and OpenXml.
// The writers log their failures under HOME (LogDll), so they run apart from the tests that move HOME.
[Collection("HOME")]
public class PdfWordTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("mbx-p-").FullName;
    readonly MailboxExporter ex = new MailboxExporter();

    public void Dispose() => Directory.Delete(dir, true);

    static byte[] Pdf(string text, int pages)
    {
        var b = new PdfDocumentBuilder();
        var font = b.AddStandard14Font(UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font.Helvetica);
        for (int i = 1; i <= pages; i++) b.AddPage(UglyToad.PdfPig.Content.PageSize.A4).AddText(text + " " + i, 12, new UglyToad.PdfPig.Core.PdfPoint(50, 700), font);
        return b.Build();
    }

    static byte[] Docx(string text)
    {
        var ms = new MemoryStream();
        using (var w = WordprocessingDocument.Create(ms, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            w.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text(text)))));
        return ms.ToArray();
    }

    // A message with a two-page PDF and a .docx attachment.
    (MailMessage mail, MapiMessage mapi) Message() => Mails.Eml(dir, "Ann Lee <ann@example.com>", "Q1: report", 5, "Hello Bob,\nsee both files.",
        atts: new[] { ("report.pdf", Pdf("Attached page", 2)), ("notes.docx", Docx("Docx paragraph")) });

    static string[] Pages(string pdf)
    {
        using var d = PdfDocument.Open(pdf);
        return d.GetPages().Select(p => p.Text).ToArray();
    }

    [Fact]
    public void SevenAppendsThePagesOfEachAttachmentToTheMessagePdf()
    {
        var (mail, mapi) = Message();
        Directory.CreateDirectory(Path.Combine(dir, "Inbox"));
        ex.ConvertedEMailsPerFolderCountList.Add(0);
        string stage = null, html = null, pdf = null, names = "", page = "";
        // The window's PDF path: names (PrepareHtmlAndPdfFileNames), HTML, attachments staged (SaveAttachmentsAndBody), the
        // message PDF through Aspose.Words, then MergeAttachmentsIntoPdf.
        ex.PrepareHtmlAndPdfFileNames(ref stage, ref html, "Q1 report", dir, "Inbox", ref pdf, 0);
        mail.Save(html, SaveOptions.DefaultHtml);
        ex.SaveAttachmentsAndBody(stage, mapi, ref names, mail, html, ref page);
        new Aspose.Words.Document(new MemoryStream(Encoding.UTF8.GetBytes(page)), new Aspose.Words.Loading.HtmlLoadOptions()).Save(pdf, Aspose.Words.SaveFormat.Pdf);
        ex.MergeAttachmentsIntoPdf(pdf, stage);

        var text = Pages(pdf);
        Assert.Equal(Path.Combine(dir, "Inbox", "Q1 report.pdf"), pdf);
        Assert.Equal(4, text.Length);
        Assert.Contains("Hello Bob", text[0]);
        Assert.Equal(new[] { "Attached page 1", "Attached page 2", "Docx paragraph" }, text.Skip(1).Order());
        Assert.Empty(Directory.GetFiles(stage));
    }

    [Fact]
    public void WaterMarkIsStampedOnTheFirstPage()
    {
        string pdf = Path.Combine(dir, "m.pdf");
        File.WriteAllBytes(pdf, Pdf("Body page", 2));
        ex.WaterMarkPdf(pdf);
        var text = Pages(pdf);
        Assert.Contains("DEMO VERSION - PLEASE BUY", text[0]);
        Assert.Equal("Body page 2", text[1]);
    }

    [Fact]
    public void EightNamesAFreePdfPathOrFallsBackToTheCount()
    {
        Directory.CreateDirectory(Path.Combine(dir, "Inbox"));
        string a = null, b = null, c = null;
        ex.ResolveUniquePdfFileName(ref a, dir, "Q1 report", "Inbox", 3);
        File.WriteAllText(a, "");
        ex.ResolveUniquePdfFileName(ref b, dir, "Q1 report", "Inbox", 3);
        ex.ResolveUniquePdfFileName(ref c, dir, "Q1 report", "Sent", 3);
        Assert.Equal(new[] { "Inbox/Q1 report.pdf", "Inbox/Q1 report_2.pdf", "3.pdf" }, new[] { a, b, c }.Select(x => Path.GetRelativePath(dir, x)));
    }

    [Fact]
    public void TwoEightWritesADocxWithHeaderAndBodyAndSavesTheAttachments()
    {
        var (mail, mapi) = Message();
        string att = Directory.CreateDirectory(Path.Combine(dir, "att")).FullName, html = Path.Combine(dir, "q1.html"), docx = Path.Combine(dir, "q1.docx");
        ex.SaveMessageAsHtml(mail, html);
        Assert.Equal(ConstantsDll.NINE_THREE, ex.ExportMessageAsDocx(mapi, att, mail, html, docx));
        using (var w = WordprocessingDocument.Open(docx, false))
        {
            string text = w.MainDocumentPart.Document.Body.InnerText;
            Assert.Contains("Q1: report", text);
            Assert.Contains("report.pdf, notes.docx", text);
            Assert.Contains("Hello Bob,", text);
        }
        Assert.Equal(new[] { "notes.docx", "report.pdf" }, Directory.GetFiles(att).Select(Path.GetFileName).Order());
    }

    [Fact]
    public void ThirtyWritesADocWithSubjectAndBody()
    {
        var (mail, mapi) = Message();
        string att = Directory.CreateDirectory(Path.Combine(dir, "att")).FullName, html = Path.Combine(dir, "q1.html"), doc = Path.Combine(dir, "q1.doc");
        ex.SaveMessageAsHtml(mail, html);
        ex.ExportMessageAsHtmlDocument(mapi, att, mail, html, doc);
        // The stand-in writes .doc as RTF; the return codes are hidden numbers (all 0).
        string rtf = File.ReadAllText(doc);
        Assert.StartsWith(@"{\rtf", rtf);
        Assert.Contains("Q1: report", rtf);
        Assert.Contains("Hello Bob,", rtf);
        Assert.Equal(new[] { "notes.docx", "report.pdf" }, Directory.GetFiles(att).Select(Path.GetFileName).Order());
        // A name too long for the folder is shortened and keeps its extension.
        string longDoc = null;
        ex.BuildDocFileName(ref longDoc, Path.Combine(dir, new string('q', 300) + ".eml"));
        Assert.EndsWith("." + ConstantsDll.DOC, longDoc);
    }
}
