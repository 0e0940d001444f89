// Stand-in for Aspose.Words (paid, not to be had): Document, DocumentBuilder, the load options with their
// resource-loading callback, SaveFormat and License, as far as MacMBoxExport calls them. The document keeps
// only its text paragraphs and pictures (Stubs.OfficeText): it loads HTML, MHTML/e-mail, RTF, DOCX and
// plain text. Save as Pdf writes that text on pages (PDFsharp), a plain stand-in and not a renderer; as
// Docx a real OpenXML document of the paragraphs (no pictures); as Doc an RTF file, which Word opens under
// a .doc name (no served package writes the binary .doc format). License refuses every licence.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Stubs;

namespace Aspose.Words
{
    // Unknown (0) picks the format from the file name's extension.
    public enum SaveFormat { Unknown = 0, Doc = 10, Docx = 20, Pdf = 40 }

    public class License
    {
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("The licence is not valid: this stand-in accepts no licence.");
        }
    }

    public class Document
    {
        internal List<object> Blocks = new List<object>();

        public Loading.IResourceLoadingCallback ResourceLoadingCallback { get; set; }

        public Document() { }

        public Document(Stream stream, Loading.LoadOptions loadOptions)
        {
            var html = loadOptions as Loading.HtmlLoadOptions;
            Blocks = OfficeText.Load(stream, loadOptions?.Encoding, html != null, html?.ResourceLoadingCallback);
        }

        public Saving.SaveOutputParameters Save(string fileName, SaveFormat saveFormat)
        {
            string ext = Path.GetExtension(fileName).ToLowerInvariant();
            if (saveFormat == SaveFormat.Unknown) saveFormat = ext == ".pdf" ? SaveFormat.Pdf : ext == ".doc" ? SaveFormat.Doc : SaveFormat.Docx;
            if (saveFormat == SaveFormat.Pdf)
                using (var pdf = OfficeText.ToPdf(Blocks)) pdf.Save(fileName);
            else if (saveFormat == SaveFormat.Doc) OfficeText.ToRtf(Blocks, fileName);
            else OfficeText.ToDocx(Blocks, fileName);
            return new Saving.SaveOutputParameters();
        }
    }

    public class DocumentBuilder
    {
        readonly Document doc;

        public DocumentBuilder(Document doc) { this.doc = doc; }

        public Drawing.Shape InsertImage(string fileName)
        {
            doc.Blocks.Add(File.ReadAllBytes(fileName));
            return new Drawing.Shape();
        }
    }
}

namespace Aspose.Words.Drawing
{
    public class Shape { }
}

namespace Aspose.Words.Saving
{
    public class SaveOutputParameters { }
}

namespace Aspose.Words.Loading
{
    public class LoadOptions
    {
        public Encoding Encoding { get; set; }
    }

    public class HtmlLoadOptions : LoadOptions
    {
        public IResourceLoadingCallback ResourceLoadingCallback { get; set; }
    }

    // Asked for each picture of an HTML document while it loads; Default loads an inline data: URI or
    // a file on disk, Skip leaves the picture out.
    public interface IResourceLoadingCallback
    {
        ResourceLoadingAction ResourceLoading(ResourceLoadingArgs args);
    }

    public enum ResourceLoadingAction { Default, Skip }

    public class ResourceLoadingArgs
    {
        internal ResourceLoadingArgs(string uri) { Uri = uri; }

        public string Uri { get; }
    }
}
