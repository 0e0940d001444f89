// Shared part of the Aspose.Words, Syncfusion and iText stand-ins (not a library of its own). It reads
// the text and pictures of a document and writes them out again. It is a plain stand-in, not a renderer:
// no layout, styles or fonts are kept. A document is a list of blocks: a string is a paragraph, a byte[]
// is a picture and null is a page break. HTML text comes out through HtmlAgilityPack, MHTML/e-mail bodies
// through MimeKit, DOCX through DocumentFormat.OpenXml. PDF pages are written with PDFsharp (A4, 10 pt,
// line by line), DOCX with OpenXml (paragraphs only), DOC as RTF (no served package writes binary .doc).
// PDFsharp finds no fonts by itself on Linux: SystemFonts serves a TrueType file from /usr/share/fonts
// (Debian package fonts-dejavu-core).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Words.Loading;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using HtmlAgilityPack;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Stubs
{
    internal static class OfficeText
    {
        internal static List<object> Load(Stream stream, Encoding encoding, bool html, IResourceLoadingCallback callback)
        {
            if (stream.CanSeek) stream.Position = 0;
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            byte[] b = ms.ToArray();
            ms.Position = 0;
            if (b.Length > 1 && b[0] == 'P' && b[1] == 'K')
                using (var w = WordprocessingDocument.Open(ms, false))
                    return w.MainDocumentPart.Document.Body.Descendants<W.Paragraph>().Select(p => (object)Clean(p.InnerText)).ToList();
            if (b.Length > 1 && b[0] == 0xD0 && b[1] == 0xCF)
                throw new NotSupportedException("Binary Office files (.doc, .xls, .ppt, .msg) cannot be read by this stand-in.");
            string t = new StreamReader(ms, encoding ?? Encoding.UTF8, true).ReadToEnd();
            if (t.StartsWith(@"{\rtf")) return Lines(Rtf(t));
            if (!html && Regex.IsMatch(t, @"\A[\w-]+:") && Regex.IsMatch(t, @"(?im)^(mime-version|content-type):"))
            {
                var m = MimeKit.MimeMessage.Load(new MemoryStream(b));
                return m.HtmlBody != null ? Html(m.HtmlBody, callback) : Lines(m.TextBody ?? "");
            }
            return html || Regex.IsMatch(t, @"<(html|body|div|p|br|table)\b", RegexOptions.IgnoreCase) ? Html(t, callback) : Lines(t);
        }

        static string Clean(string s) => Regex.Replace(s, @"[\x00-\x08\x0B\x0C\x0E-\x1F]", "");

        internal static List<object> Lines(string t) => t.Split('\n').Select(l => (object)Clean(l.TrimEnd('\r'))).ToList();

        static string Rtf(string t)
        {
            t = Regex.Replace(t, @"\{\\(\*|fonttbl|colortbl|stylesheet|info)([^{}]|\{[^{}]*\})*\}", "");
            t = Regex.Replace(t, @"\\par(?![a-z])", "\n");
            t = Regex.Replace(t, @"\\u(-?\d+)\??", m => ((char)(short)int.Parse(m.Groups[1].Value)).ToString());
            t = Regex.Replace(t, @"\\'([0-9a-fA-F]{2})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
            t = Regex.Replace(t, @"\\[a-z]+-?\d* ?|[{}\r\n]", "");
            return Regex.Replace(t, @"\\([\\{}])", "$1");
        }

        internal static List<object> Html(string t, IResourceLoadingCallback callback)
        {
            var d = new HtmlDocument();
            d.LoadHtml(t);
            var blocks = new List<object>();
            var sb = new StringBuilder();
            void Flush()
            {
                string s = Clean(Regex.Replace(sb.ToString(), @"\s+", " ").Trim());
                if (s.Length > 0) blocks.Add(s);
                sb.Clear();
            }
            void Walk(HtmlNode n)
            {
                foreach (var c in n.ChildNodes)
                {
                    if (c is HtmlTextNode tn) sb.Append(HtmlEntity.DeEntitize(tn.Text));
                    else if (c.NodeType != HtmlNodeType.Element || c.Name == "script" || c.Name == "style" || c.Name == "head") continue;
                    else if (c.Name == "img")
                    {
                        var args = new ResourceLoadingArgs(c.GetAttributeValue("src", ""));
                        if (args.Uri.Length == 0 || (callback != null && callback.ResourceLoading(args) == ResourceLoadingAction.Skip)) continue;
                        byte[] data = args.Uri.StartsWith("data:") && args.Uri.Contains(";base64,") ? Convert.FromBase64String(args.Uri.Substring(args.Uri.IndexOf(',') + 1))
                            : File.Exists(args.Uri) ? File.ReadAllBytes(args.Uri) : null;
                        if (data != null) { Flush(); blocks.Add(data); }
                    }
                    else
                    {
                        bool block = Regex.IsMatch(c.Name, "^(p|div|br|tr|li|h[1-6]|hr|table|blockquote|pre|ul|ol)$");
                        if (block) Flush();
                        Walk(c);
                        if (block) Flush();
                    }
                }
            }
            Walk(d.DocumentNode);
            Flush();
            return blocks;
        }

        internal static PdfSharp.Pdf.PdfDocument ToPdf(List<object> blocks)
        {
            SystemFonts.Use();
            var doc = new PdfSharp.Pdf.PdfDocument();
            var font = new XFont("Sans", 10);
            double lh = font.GetHeight(), M = 50, y = 0;
            XGraphics g = null;
            PdfSharp.Pdf.PdfPage page = null;
            void NewPage()
            {
                g?.Dispose();
                page = doc.AddPage();
                page.Size = PdfSharp.PageSize.A4;
                g = XGraphics.FromPdfPage(page);
                y = M;
            }
            NewPage();
            double W = page.Width.Point - 2 * M, H = page.Height.Point - M;
            foreach (var b in blocks)
            {
                if (b == null) NewPage();
                else if (b is byte[] img)
                {
                    XImage x;
                    try { x = XImage.FromStream(new MemoryStream(img)); } catch (Exception) { continue; }
                    double w = Math.Min(W, x.PointWidth), h = x.PointHeight * w / x.PointWidth;
                    if (h > H - M) { w *= (H - M) / h; h = H - M; }
                    if (y + h > H) NewPage();
                    g.DrawImage(x, M, y, w, h);
                    y += h;
                }
                else foreach (var line in Wrap((string)b, g, font, W))
                {
                    if (y + lh > H) NewPage();
                    g.DrawString(line, font, XBrushes.Black, M, y, XStringFormats.TopLeft);
                    y += lh;
                }
            }
            g.Dispose();
            return doc;
        }

        static IEnumerable<string> Wrap(string s, XGraphics g, XFont f, double width)
        {
            string line = "";
            foreach (var word in s.Replace("\t", "    ").Split(' '))
            {
                string next = line.Length == 0 ? word : line + " " + word;
                if (g.MeasureString(next, f).Width <= width) { line = next; continue; }
                if (line.Length > 0) yield return line;
                line = word;
                for (double lw; line.Length > 1 && (lw = g.MeasureString(line, f).Width) > width;)
                {
                    int n = Math.Max(1, (int)(line.Length * width / lw));
                    while (n > 1 && g.MeasureString(line.Substring(0, n), f).Width > width) n--;
                    yield return line.Substring(0, n);
                    line = line.Substring(n);
                }
            }
            yield return line;
        }

        internal static void ToDocx(List<object> blocks, string path)
        {
            using (var w = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document))
                w.AddMainDocumentPart().Document = new W.Document(new W.Body(blocks.OfType<string>()
                    .Select(p => new W.Paragraph(new W.Run(new W.Text(p) { Space = SpaceProcessingModeValues.Preserve })))));
        }

        internal static void ToRtf(List<object> blocks, string path)
        {
            var sb = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs20 ");
            foreach (var p in blocks.OfType<string>())
            {
                foreach (char c in p)
                    sb.Append(c == '\\' || c == '{' || c == '}' ? "\\" + c : c > 127 ? @"\u" + (short)c + "?" : c.ToString());
                sb.Append("\\par\n");
            }
            File.WriteAllText(path, sb.Append('}').ToString(), Encoding.ASCII);
        }
    }

    // Serves PDFsharp one TrueType face for every font name (DejaVu Sans where it is installed).
    internal class SystemFonts : IFontResolver
    {
        static readonly SystemFonts Instance = new SystemFonts();

        // PDFsharp takes one resolver for the whole program; setting the same instance again is allowed.
        internal static void Use()
        {
            if (GlobalFontSettings.FontResolver == null) GlobalFontSettings.FontResolver = Instance;
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic) => new FontResolverInfo("Sans", bold, italic);

        public byte[] GetFont(string faceName)
        {
            var files = Directory.Exists("/usr/share/fonts") ? Directory.GetFiles("/usr/share/fonts", "*.ttf", SearchOption.AllDirectories) : new string[0];
            string f = files.FirstOrDefault(p => Path.GetFileName(p) == "DejaVuSans.ttf") ?? files.FirstOrDefault(p => p.Contains("Sans")) ?? files.FirstOrDefault();
            if (f == null) throw new FileNotFoundException("No TrueType font under /usr/share/fonts (Debian: fonts-dejavu-core).");
            return File.ReadAllBytes(f);
        }
    }
}
