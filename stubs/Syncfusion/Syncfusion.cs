// Stand-in for Syncfusion Essential PDF, DocIO, XlsIO and Presentation (paid, not to be had): the members
// MailboxExporter.PdfAttachmentMerge and MailboxExporter.HtmlConversionAttachmentSave call. PdfDocument.Merge appends a PDF's pages with PDFsharp. The Word, Excel
// and PowerPoint to PDF converters are plain stand-ins, not renderers: they write the file's text into
// the PDF through Stubs.OfficeText (Word paragraphs; Excel rows, one sheet a page; PowerPoint text, one
// slide a page), reading .docx/.xlsx/.pptx with DocumentFormat.OpenXml; binary .doc/.xls/.ppt are refused.
// SyncfusionLicenseProvider.RegisterLicense keeps no key, so the callers stay in their trial path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using Stubs;

namespace Syncfusion.Pdf
{
    public class PdfDocumentBase
    {
        internal PdfSharp.Pdf.PdfDocument Doc = new PdfSharp.Pdf.PdfDocument();

        public void Save(Stream stream) => Doc.Save(stream, false);

        public void Close() => Doc.Dispose();
    }

    public class PdfDocument : PdfDocumentBase
    {
        public static PdfDocumentBase Merge(PdfDocumentBase dest, Stream src)
        {
            using (src)
            using (var s = PdfSharp.Pdf.IO.PdfReader.Open(src, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                foreach (var page in s.Pages) dest.Doc.AddPage(page);
            return dest;
        }
    }
}

namespace Syncfusion.Licensing
{
    public class SyncfusionLicenseProvider
    {
        // No key is taken: this stand-in knows no valid licence.
        public static void RegisterLicense(string licenseKey) { }
    }
}

namespace Syncfusion.DocIO
{
    public enum FormatType { Word2003, Automatic }
}

namespace Syncfusion.DocIO.DLS
{
    public class WordDocument : IDisposable
    {
        internal readonly List<object> Blocks;

        public WordDocument(Stream stream, FormatType type) { Blocks = OfficeText.Load(stream, null, false, null); }

        public void Dispose() { }
    }
}

namespace Syncfusion.DocIORenderer
{
    public class DocIORenderer : IDisposable
    {
        public Syncfusion.Pdf.PdfDocument ConvertToPDF(Syncfusion.DocIO.DLS.WordDocument document) =>
            new Syncfusion.Pdf.PdfDocument { Doc = OfficeText.ToPdf(document.Blocks) };

        public void Dispose() { }
    }
}

namespace Syncfusion.XlsIORenderer
{
    using DocumentFormat.OpenXml.Spreadsheet;

    public class XlsIORenderer
    {
        public Syncfusion.Pdf.PdfDocument ConvertToPDF(Stream stream)
        {
            var blocks = new List<object>();
            using (var x = SpreadsheetDocument.Open(stream, false))
            {
                var wb = x.WorkbookPart;
                var strings = wb.SharedStringTablePart?.SharedStringTable.Elements<SharedStringItem>().Select(i => i.InnerText).ToList();
                foreach (var sheet in wb.Workbook.Sheets.Elements<Sheet>())
                {
                    if (blocks.Count > 0) blocks.Add(null);
                    blocks.Add(sheet.Name.Value);
                    foreach (var row in ((WorksheetPart)wb.GetPartById(sheet.Id)).Worksheet.Descendants<Row>())
                        blocks.Add(string.Join(" | ", row.Elements<Cell>().Select(c =>
                            c.DataType != null && c.DataType.Value == CellValues.SharedString ? strings[int.Parse(c.InnerText)] : c.InnerText)));
                }
            }
            return new Syncfusion.Pdf.PdfDocument { Doc = OfficeText.ToPdf(blocks) };
        }
    }
}

namespace Syncfusion.Presentation
{
    using A = DocumentFormat.OpenXml.Drawing;

    public interface IPresentation : IDisposable { }

    public class Presentation : IPresentation
    {
        internal readonly List<object> Blocks = new List<object>();

        public void Dispose() { }

        public static IPresentation Open(string fileName)
        {
            var p = new Presentation();
            using (var x = PresentationDocument.Open(fileName, false))
                foreach (var id in x.PresentationPart.Presentation.SlideIdList.Elements<DocumentFormat.OpenXml.Presentation.SlideId>())
                {
                    if (p.Blocks.Count > 0) p.Blocks.Add(null);
                    p.Blocks.AddRange(((SlidePart)x.PresentationPart.GetPartById(id.RelationshipId)).Slide.Descendants<A.Paragraph>().Select(a => a.InnerText));
                }
            return p;
        }
    }
}

namespace Syncfusion.PresentationToPdfConverter
{
    public class PresentationToPdfConverter
    {
        public static Syncfusion.Pdf.PdfDocument Convert(Syncfusion.Presentation.IPresentation presentation) =>
            new Syncfusion.Pdf.PdfDocument { Doc = OfficeText.ToPdf(((Syncfusion.Presentation.Presentation)presentation).Blocks) };
    }
}
