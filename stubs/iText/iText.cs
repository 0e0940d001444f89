// Stand-in for iText 7 and pdfHTML (not served): the members MailboxExporter.PdfWatermarkAndHtmlSave (watermark) and the window
// (ViewController 9, 13, 16: HTML to PDF, PDF file attachments) call. PdfDocument opens the reader's PDF
// with PDFsharp and writes it to the writer's file on Close; AddFileAttachment embeds the file (PDFsharp
// AddEmbeddedFile); Canvas.ShowTextAligned draws the text on the canvas's page in the canvas's colour and
// opacity, turned by the angle in radians as iText takes it. HtmlConverter is a plain stand-in, not a
// renderer: it writes the HTML's text (and inline pictures) into the PDF through Stubs.OfficeText.
using System;
using System.IO;
using System.Text;
using PdfSharp.Drawing;
using Stubs;

namespace iText.Kernel.Pdf
{
    public class PdfReader
    {
        internal readonly string Path;

        public PdfReader(string filename) { Path = filename; }
    }

    public class PdfVersion
    {
        public static readonly PdfVersion PDF_2_0 = new PdfVersion(20);
        internal readonly int Number;

        PdfVersion(int number) { Number = number; }
    }

    public class WriterProperties
    {
        internal PdfVersion Version;

        public WriterProperties SetPdfVersion(PdfVersion version) { Version = version; return this; }
    }

    public class PdfWriter
    {
        internal readonly string Path;
        internal readonly WriterProperties Properties;

        public PdfWriter(string filename) : this(filename, null) { }

        public PdfWriter(string filename, WriterProperties properties) { Path = filename; Properties = properties; }
    }

    public class PdfStream { }

    public class PdfResources { }

    public class PdfPage
    {
        internal PdfSharp.Pdf.PdfPage Page;

        public PdfStream NewContentStreamBefore() => new PdfStream();
    }

    public class PdfDocument
    {
        internal readonly PdfSharp.Pdf.PdfDocument Doc;
        readonly PdfWriter writer;

        public PdfDocument(PdfReader reader, PdfWriter writer)
        {
            Doc = PdfSharp.Pdf.IO.PdfReader.Open(reader.Path, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Modify);
            this.writer = writer;
        }

        public PdfPage GetPage(int pageNum) => new PdfPage { Page = Doc.Pages[pageNum - 1] };

        public PdfPage GetFirstPage() => GetPage(1);

        public int GetNumberOfPages() => Doc.PageCount;

        // The canvas area is taken from the page itself when drawing.
        public Geom.PageSize GetDefaultPageSize() => new Geom.PageSize();

        public void AddFileAttachment(string key, Filespec.PdfFileSpec fs) => Doc.AddEmbeddedFile(key, new MemoryStream(fs.Data));

        public void Close()
        {
            if (writer.Properties?.Version != null) Doc.Version = writer.Properties.Version.Number;
            Doc.Save(writer.Path);
            Doc.Dispose();
        }
    }
}

namespace iText.Kernel.Pdf.Filespec
{
    public class PdfFileSpec
    {
        internal byte[] Data;

        // The last three (MIME type, file parameters, relationship) are passed as null by every caller.
        public static PdfFileSpec CreateEmbeddedFileSpec(PdfDocument doc, byte[] fileStore, string description, string fileDisplay,
            object mimeType, object fileParameter, object afRelationshipValue) => new PdfFileSpec { Data = fileStore };
    }
}

namespace iText.Kernel.Geom
{
    public class PageSize { }
}

namespace iText.Kernel.Colors
{
    public class Color
    {
        internal readonly int R, G, B;

        internal Color(int r, int g, int b) { R = r; G = g; B = b; }
    }

    public class ColorConstants
    {
        public static readonly Color RED = new Color(255, 0, 0);
    }
}

namespace iText.Kernel.Pdf.Extgstate
{
    public class PdfExtGState
    {
        internal float FillOpacity = 1;

        public PdfExtGState SetFillOpacity(float fillingAlpha) { FillOpacity = fillingAlpha; return this; }
    }
}

namespace iText.Kernel.Pdf.Canvas
{
    using iText.Kernel.Colors;

    public class PdfCanvas
    {
        internal PdfPage Page;
        internal Color Fill = new Color(0, 0, 0);
        internal float Opacity = 1;
        Color savedFill;
        float savedOpacity;

        public PdfCanvas(PdfPage page) { Page = page; }

        public PdfCanvas(PdfStream contentStream, PdfResources resources, PdfDocument document) { }

        public PdfCanvas SetFillColor(Color color) { Fill = color; return this; }

        public PdfCanvas SaveState() { savedFill = Fill; savedOpacity = Opacity; return this; }

        public PdfCanvas SetExtGState(Extgstate.PdfExtGState extGState) { Opacity = extGState.FillOpacity; return this; }

        public PdfCanvas RestoreState() { Fill = savedFill; Opacity = savedOpacity; return this; }
    }
}

namespace iText.IO.Font
{
    public class FontProgram
    {
        internal string Name;
    }

    public class FontProgramFactory
    {
        public static FontProgram CreateFont(string fontProgram) => new FontProgram { Name = fontProgram };
    }
}

namespace iText.IO.Font.Constants
{
    public class StandardFonts
    {
        public const string HELVETICA = "Helvetica";
    }
}

namespace iText.Kernel.Font
{
    public class PdfFont
    {
        internal string Name;
    }

    public class PdfFontFactory
    {
        public static PdfFont CreateFont(iText.IO.Font.FontProgram fontProgram) => new PdfFont { Name = fontProgram.Name };
    }
}

namespace iText.Layout.Element
{
    public class Paragraph
    {
        internal readonly string Text;
        internal iText.Kernel.Font.PdfFont Font;
        internal float FontSize = 12;

        public Paragraph(string text) { Text = text; }

        public Paragraph SetFont(iText.Kernel.Font.PdfFont font) { Font = font; return this; }

        public Paragraph SetFontSize(float fontSize) { FontSize = fontSize; return this; }
    }
}

namespace iText.Layout.Properties
{
    public enum TextAlignment { LEFT, CENTER, RIGHT }

    public enum VerticalAlignment { TOP, MIDDLE, BOTTOM }
}

namespace iText.Layout
{
    using iText.Layout.Properties;

    public class Document
    {
        public Document(iText.Kernel.Pdf.PdfDocument pdfDoc) { }
    }

    public class Canvas
    {
        readonly iText.Kernel.Pdf.Canvas.PdfCanvas canvas;

        public Canvas(iText.Kernel.Pdf.Canvas.PdfCanvas pdfCanvas, iText.Kernel.Geom.PageSize rootArea) { canvas = pdfCanvas; }

        // (x, y) is measured from the page's lower left corner; the alignments say which point of the text lies there.
        public Canvas ShowTextAligned(Element.Paragraph p, float x, float y, int pageNumber, TextAlignment textAlign, VerticalAlignment vertAlign, float radAngle)
        {
            SystemFonts.Use();
            var page = canvas.Page.Page;
            using (var g = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
            {
                var at = new XPoint(x, page.Height.Point - y);
                g.RotateAtTransform(-radAngle * 180 / Math.PI, at);
                var c = canvas.Fill;
                var format = new XStringFormat { Alignment = (XStringAlignment)textAlign, LineAlignment = (XLineAlignment)vertAlign };
                g.DrawString(p.Text, new XFont(p.Font?.Name ?? "Helvetica", p.FontSize), new XSolidBrush(XColor.FromArgb((int)(canvas.Opacity * 255), c.R, c.G, c.B)), at, format);
            }
            return this;
        }
    }
}

namespace iText.Html2pdf
{
    public class ConverterProperties { }

    public class HtmlConverter
    {
        public static void ConvertToPdf(Stream htmlStream, Stream pdfStream, ConverterProperties converterProperties)
        {
            string html = new StreamReader(htmlStream, Encoding.UTF8, true).ReadToEnd();
            using (var pdf = OfficeText.ToPdf(OfficeText.Html(html, null))) pdf.Save(pdfStream, true);
        }
    }
}
